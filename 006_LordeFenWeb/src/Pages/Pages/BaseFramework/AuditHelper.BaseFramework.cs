/*
 * Adapts the argument shapes the BaseFramework screens use to other CreateAuditActivityLog and
 * CreateAuditActivityLogsync overloads of the partial AuditHelper. It converts enum screen ids
 * with Convert.ToInt32 and narrows long and short values to int.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Infrastructure.Helper
{
    /// <summary>
    /// The forms in which the BaseFramework screens call CreateAuditActivityLog (a screen enum in
    /// place of its id); each writes the same row.
    /// </summary>
    public static partial class AuditHelper
    {
        /// <summary>
        /// Convert.ToInt32 yields the enum member's number; activity.ToString() gives its name, or
        /// digits for an undefined value.
        /// </summary>
        public static Task CreateAuditActivityLog(int orgId, long userId, string sessionId, Enum screenId, Enum activity, long recordId, string recordDetail, PermissionType permission, int taskId)
            => CreateAuditActivityLog(orgId, userId, sessionId, Convert.ToInt32(screenId), activity.ToString(), recordId, recordDetail);

        public static Task CreateAuditActivityLog(int orgId, long userId, string sessionId, Enum screenId, string activity, long recordId, string recordDetail, int osType, int sourceTypeId, bool isEnable, bool isMobile)
            => CreateAuditActivityLog(orgId, userId, sessionId, Convert.ToInt32(screenId), activity, recordId, recordDetail, osType, sourceTypeId, isEnable, isMobile);

        public static Task CreateAuditActivityLog(int orgId, long userProfileId, string sessionId, int taskId, string tableName, long tableRowId, string newValue, short syncDateTime)
            => CreateAuditActivityLog(orgId, userProfileId, sessionId, taskId, tableName, tableRowId, newValue, (int)syncDateTime);

        /// <summary>
        /// The int casts pick the int overload; without them the call would resolve to this method
        /// again. In an unchecked context a long above int.MaxValue wraps, so 2147483648 becomes
        /// -2147483648.
        /// </summary>
        public static void CreateAuditActivityLogsync(int orgId, long userId, string sessionId, long screenId, string activity, long recordId, string recordDetail, long sourceTypeId)
            => CreateAuditActivityLogsync(orgId, userId, sessionId, (int)screenId, activity, recordId, recordDetail, (int)sourceTypeId);
    }
}
