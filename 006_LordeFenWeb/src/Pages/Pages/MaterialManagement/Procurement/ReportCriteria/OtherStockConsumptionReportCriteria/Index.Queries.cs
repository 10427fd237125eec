/*
 * Adds private SQL text constants to the partial IndexModel class. Being private, they are visible
 * in every part of IndexModel and nowhere else.
 */
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.OtherStockConsumptionReportCriteria
{
    public partial class IndexModel
    {
        private const string HRM_QRY_1011 = "";
        private const string PRC_QRY_13773 = "";
        private const string PRC_QRY_13774 = "";
        private const string PRC_QRY_13775 = "";
        private const string PRC_QRY_13776 = "";
        private const string PRC_QRY_13777 = "";
        private const string HSS_QRY_3016 = "";
        private const string SP_MM_Procurement_32358 = "";
    }
}
