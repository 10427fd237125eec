/*
 * Carries one audit record: the organisation, user and session that performed an activity on a
 * screen, with the affected record's id, detail and source type.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class AuditActivityLogEntity
    {
        public int OrgId { get; set; }
        public long UserId { get; set; }
        public string SessionId { get; set; }
        public int ScreenId { get; set; }
        public string Activity { get; set; }
        public long RecordSourceId { get; set; }
        public string RecordDetail { get; set; }
        public int SourceTypeId { get; set; }
    }
}
