/*
 * Nests in the vision report criteria page model an enum that gives four examination reports fixed
 * integer values.
 */
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria;

public partial class IndexModel : MasterPageModel
{
    private static class ExaminationDetailCommonReportCriteria
    {
        /// <summary>
        /// The explicit values keep each code fixed, whatever the order of the members.
        /// </summary>
        public enum Report : int
        {
            Fundus = 10045,
            DepthPerceptionAbnormal = 10046,
            ColorVision = 10043,
            AcuityAbnormal = 10044,
        }
    }
}
