/*
 * Keeps one ReportDetail in a static property shared by all requests, outside session storage.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.SessionHelper
{
    public class ReportSession
    {
        public static ReportDetail ReportDetail { get; set; }
    }
}
