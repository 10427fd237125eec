/*
 * Declares, nested privately in the page model, an enum that maps report names to fixed integer
 * codes.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Linq.Expressions;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        private static class ExaminationDetailCommonReportCriteria
        {
            /// <summary>
            /// The values are explicit and not in numeric order, so members can be reordered
            /// freely; only changing a number alters what an int cast yields.
            /// </summary>
            public enum Report
            {
                AudiometryDiagnosis = 10040,
                DiminishHearing = 10042,
                AudiometryRequired = 10038,
                AudiometryDone = 10037,
                AudiometryResult = 10039,
                AbnormalityEar = 10041,
                AudiometryChart = 20681
            }
        }
    }
}
