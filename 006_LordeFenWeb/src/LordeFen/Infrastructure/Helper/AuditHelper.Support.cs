namespace LordeFen.Infrastructure.Helper
{
    /// <summary>
    /// The form in which the health counselling save calls CreateAuditActivityLog (ids as long); it writes the same row.
    /// </summary>
    public static partial class AuditHelper
    {
        public static Task CreateAuditActivityLog(int OrgId, long UserId, string SessionId, long ScreenId, string Activity, long RecordSourceId, string RecordDetail, long OSType, long SourceTypeId, bool _IsEnable, bool isMobile)
            => CreateAuditActivityLog(OrgId, UserId, SessionId, (int)ScreenId, Activity, RecordSourceId, RecordDetail, (int)OSType, (int)SourceTypeId, _IsEnable, isMobile);
    }
}
