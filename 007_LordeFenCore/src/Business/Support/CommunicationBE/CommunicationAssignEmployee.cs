/*
 * Links a communication, by CommunicationId, to one assigned party given by a source type and id,
 * within an organisation.
 */
namespace LordeFen.Core.Business.Support.CommunicationBE
{
    public class CommunicationAssignEmployee
    {
        public int Id { get; set; }
        public int CommunicationId { get; set; }
        public short SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public long AssignId { get; set; }
        public short OrgId { get; set; }
    }
}
