/*
 * Declares two private SQL text constants on the partial asset audit class.
 */
namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetAudit
{
    public partial class CommonAssetAudit
    {
        private const string getfpStatusRecords = "";
        private const string getAssetAuditNoList = "";
    }
}
