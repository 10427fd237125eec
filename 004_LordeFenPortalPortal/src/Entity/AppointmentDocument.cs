/*
 * Holds one document linked to an appointment and organisation, with the temporary folder name
 * that locates the file and an obsolete flag.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class AppointmentDocument
    {
        public int Id { get; set; }
        public long AppointmentId { get; set; }
        public int OrgId { get; set; }
        public string FileName { get; set; }
        public string TempFolderName { get; set; }
        public int ConfigurationTypeId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
    }
}
