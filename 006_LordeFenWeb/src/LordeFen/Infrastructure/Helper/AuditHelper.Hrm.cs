namespace LordeFen.Infrastructure.Helper
{
    /// <summary>
    /// The form in which the Hrm family screen calls CreateAuditActivityLog, its task id cast to
    /// long; it writes the same row.
    /// </summary>
    public static partial class AuditHelper
    {
        public static Task CreateAuditActivityLog(int OrgId, long UserId, string SessionId, long ScreenId, string Activity, long RecordSourceId, string RecordDetail, int OSType, int SourceTypeId, bool _IsEnable, bool isMobile, object _hubContext)
            => CreateAuditActivityLog(OrgId, UserId, SessionId, (int)ScreenId, Activity, RecordSourceId, RecordDetail, OSType, SourceTypeId, _IsEnable, isMobile);
    }
}
