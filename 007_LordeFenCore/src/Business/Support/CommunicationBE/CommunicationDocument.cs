/*
 * Each row links a stored file name and folder to CommunicationId; FileSize is text and
 * ConfigurationTypeId an int.
 */
namespace LordeFen.Core.Business.Support.CommunicationBE
{
    /// <summary>
    /// A file attached to a communication.
    /// </summary>
    public class CommunicationDocument
    {
        public long Id { get; set; }
        public short OrgId { get; set; }
        public long CommunicationId { get; set; }
        public string FileName { get; set; }
        public string FolderName { get; set; }
        public string FileSize { get; set; }
        public int ConfigurationTypeId { get; set; }
    }
}
