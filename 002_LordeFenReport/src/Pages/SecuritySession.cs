/*
 * Exposes three static properties, each reading and writing one value under its own fixed session
 * key through the inherited GetFromSession and SetInSession helpers.
 */
using LordeFen.Report.SessionHelper;

namespace LordeFen.Report.Pages
{
    public class SecuritySession : SessionWrapper
    {
        public static ReportDetail ReportDetailSession
        {
            get { return GetFromSession<ReportDetail>("ReportSession_ReportDetail"); }
            set { SetInSession("ReportSession_ReportDetail", value); }
        }
        /// <summary>
        /// Renaming a key string means values already stored under the old key are no longer read.
        /// </summary>
        public static string OrgId
        {
            get { return GetFromSession<string>("Security_OrgId"); }
            set { SetInSession("Security_OrgId", value); }
        }
        public static string TaskId
        {
            get { return GetFromSession<string>("Security_TaskId"); }
            set { SetInSession("Security_TaskId", value); }
        }

    }
}
