/*
 * Gives the pulmonary report criteria page model a private enum that maps report kinds to fixed
 * integer codes.
 */
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{


    public partial class IndexModel
    {
        private static class ExaminationDetailCommonReportCriteria
        {
            /// <summary>
            /// Every value is explicit, so reordering members keeps the existing codes; the values
            /// are neither contiguous nor in declaration order.
            /// </summary>
            public enum Report
            {
                ObstructiveLungDisease = 10032
                ,
                RestrictiveLungDisease = 10031
                ,
                MixLungDisease = 10030
                ,
                ReversibilityList = 10029
                ,

                LFTDone = 10033
                ,
                LFTNormal = 10034
                ,
                LFTDetail = 10035

                ,
                /// <summary>
                /// The summary members sit in a separate, lower code range.
                /// </summary>
                ObstructiveLungDiseaseSummary = 1161
                ,
                RestrictiveLungDiseaseSummary = 1162
                ,
                MixLungDiseaseSummary = 1163
                ,
                LFTList = 10036
                ,
                LFTNotDone = 20472
                ,
                PulmonaryChart = 20682
            }
        }
    }
}
