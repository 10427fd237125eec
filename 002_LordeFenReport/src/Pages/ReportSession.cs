/*
 * Keeps one ReportDetail per user session, read and written through the inherited SessionWrapper
 * helpers under one fixed key.
 */
namespace LordeFen.Report.Pages
{
    using LordeFen.Report.SessionHelper;

    public class ReportSession : SessionWrapper
    {
        public static ReportDetail ReportDetail
        {
            get
            {
                return GetFromSession<ReportDetail>("ReportSession_ReportDetail");
            }
            set
            {
                SetInSession<ReportDetail>("ReportSession_ReportDetail", value);
            }
        } 
    }
}
