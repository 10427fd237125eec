/*
 * Holds fixed numeric codes, named after examination report kinds and weight categories, in an
 * enum reachable only from inside the IndexModel page model.
 */
using Autofac;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        private static class ExaminationDetailCommonReportCriteria
        {
            /// <summary>
            /// Every member has an explicit value, so declaration order does not matter, but
            /// changing a number changes what casting to or from int yields.
            /// </summary>
            public enum Report
            {
                ExposureList = 10012,
                ExposureSummary = 10013,
                HabitList = 10015,
                HabitSummary = 10016,
                HabitChart = 10017,
                DiseaseList = 10009,
                DiseaseSummary = 10010,
                PastHIstoryList = 10019,
                PastHistorySummary = 10020,
                BmiList = 10005,
                BmiSummary = 10006,
                BMIChart = 10007,
                BloodPressureList = 10001,
                BloodPressureSummary = 10002,
                BloodPressureChart = 10003,
                /// <summary>
                /// These five members use small values from 1 to 5, outside the five-digit range of
                /// the other members.
                /// </summary>
                Normal = 2,
                Underweight = 1,
                Overweight = 3,
                Obese = 4,
                MorbidlyObese = 5,

                /// <summary>
                /// Each age-group-wise code takes the number just after its topic's last code
                /// above. For example, 10008 follows BMIChart's 10007.
                /// </summary>
                BMIAgeGroupWise = 10008,
                HabitAgeGroupWise = 10018,
                DiseaseAgeGroupWise = 10011,
                BloodPressureAgeGroupWise = 10004,
                ExposureAgeGroupWise = 10014,
                TobacoAgeGroupWise = 10105,
                DiseaseDetail = 20474,
                PastHistoryDetail = 20475,
                BloodPressureClassification = 20688,
            }
        }
    }
}
