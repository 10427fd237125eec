/*
 * Declares, inside the partial page model, a private nested class holding one report enum whose
 * members carry fixed integer codes.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using LordeFen.Portal;
using System.Text.Json.Serialization;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ArchivedCaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Being private and nested, it can only be referenced from code in IndexModel.
        /// </summary>
        private static class ExaminationDetailCommonReportCriteria
        {

            /// <summary>
            /// Every member has an explicit, non-consecutive value, so adding or reordering members
            /// leaves existing codes unchanged.
            /// </summary>
            public enum Report
            {
                DiseaseCaseList = 20495,

                MedicineConsumptionEmployeeWiseWithBatch = 20496,

                EmployeeTypeWiseCaseList = 20497,

                EmployeeTypeWiseSummaryList = 20500,

                DiseaseWiseCaseSummary = 20501,

                EmployeeMainTypeWiseSummaryList = 20503,
                EmployeeWiseCaseCost = 20504
            }
        }
    }
}
