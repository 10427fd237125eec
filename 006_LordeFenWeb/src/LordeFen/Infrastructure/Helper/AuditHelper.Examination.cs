namespace LordeFen.Infrastructure.Helper
{
    /// <summary>
    /// The forms in which the Examination pages call CreateAuditActivityLog; each writes the same row.
    /// </summary>
    public static partial class AuditHelper
    {
        public static Task CreateAuditActivityLog(int OrgId, long UserId, string SessionId, int ScreenId, string remarks)
            => CreateAuditActivityLog(OrgId, UserId, SessionId, ScreenId, remarks, 0, "");

        public static Task CreateAuditActivityLog(int orgId, long userId, string sessionId, int taskId, string activity, string displayText, int apId, long referenceId = 0)
            => CreateAuditActivityLog(orgId, userId, sessionId, taskId, activity, referenceId, displayText, apId);

        public static Task CreateAuditActivityLog(int orgId, long userId, string sessionId, int activityId, string activityType, string description, long recordId, int module, int action)
            => CreateAuditActivityLog(orgId, userId, sessionId, activityId, activityType, recordId, description, module, action);

        public static Task CreateAuditActivityLog(int OrgId, long UserId, string SessionId, int ScreenId, string Activity, long RecordSourceId, string RecordDetail, int OSType, int SourceTypeId, bool _IsEnable, bool isMobile, object _hubContext)
            => CreateAuditActivityLog(OrgId, UserId, SessionId, ScreenId, Activity, RecordSourceId, RecordDetail, OSType, SourceTypeId, _IsEnable, isMobile);
    }

    // The module the audiometry export logs under; its id is not in the repository: a value below 0 matches none.
    public enum ApplicationModule { AudiometryTest = -1 }
}
