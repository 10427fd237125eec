/*
 * Declares report identifiers as an enum nested in a private class, so only IndexModel code,
 * including its other partial files, can use them.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Data.Common;


namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        private static class ExaminationStatusReportCriteria
        {
            /// <summary>
            /// Each member has an explicit value, so reordering or adding members leaves existing
            /// identifiers unchanged.
            /// </summary>
            public enum Report
            {
                ExaminationList = 10047, //Examination List Report
                ExaminationStatus = 10048, //Examination Status Report
                NotStartedExamination = 10049 //Not Started Examination Report
            }
        }
    }
}
