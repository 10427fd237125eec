/*
 * Adds a private SQL text constant to the partial FirstAidInspectionCommon class.
 */
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.FirstAidInspection
{
    public partial class FirstAidInspectionCommon
    {
        private const string GetReportSetting = "";
    }
}
