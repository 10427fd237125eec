namespace LordeFen.Infrastructure.Helper
{
    /// <summary>
    /// The forms in which the asset master and BI finding pages call CreateAuditActivityLog; each writes the same row.
    /// </summary>
    public static partial class AuditHelper
    {
        public static Task CreateAuditActivityLog(int OrgId, long UserId, string SessionId, int ScreenId, string Activity, DateTime ActivityTime, string RecordDetail, int OSType, int SourceTypeId, bool _IsEnable, bool isMobile, object ScreenDetails)
            => CreateAuditActivityLog(OrgId, UserId, SessionId, ScreenId, Activity, 0, RecordDetail, OSType, SourceTypeId, _IsEnable, isMobile, ScreenDetails as string);

        public static Task CreateAuditActivityLog(int OrgId, long UserId, string SessionId, long ScreenId, string Activity, long RecordSourceId, string RecordDetail, long OSType, long SourceTypeId)
            => CreateAuditActivityLog(OrgId, UserId, SessionId, (int)ScreenId, Activity, RecordSourceId, RecordDetail, (int)OSType, (int)SourceTypeId);
    }
}
