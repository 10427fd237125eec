/*
 * Carries one report definition between the pages and the stored procedures, both as a row read
 * from pReportMasterGet and as the bound form model for saving.
 */
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ReportMaster
{
    public class ReportMasterModel
    {
        public int ReportId { get; set; }
        /// <summary>
        /// Not passed to the save procedure; the pages use it to reload the task dropdown.
        /// </summary>
        public int ModuleId { get; set; }
        /// <summary>
        /// ModuleTitle and TaskTitle are not sent by CreateAndUpdateReportMaster; only their ids
        /// are used.
        /// </summary>
        public string? ModuleTitle { get; set; }
        public int TaskId { get; set; }
        public string? TaskTitle { get; set; }
        public int ReportGroup { get; set; }
        public int ReportFormatGroup { get; set; }
        public string? ReportTitle { get; set; }
        public string? ReportName { get; set; }
        public string? ReportPath { get; set; }
        public int OrderIndex { get; set; }
        public bool InActive { get; set; }
    }
}
