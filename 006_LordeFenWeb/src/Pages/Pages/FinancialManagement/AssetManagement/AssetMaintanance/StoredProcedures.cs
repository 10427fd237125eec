/*
 * Holds the maintenance search query under StoredProcedures.sAssetManagement.
 */
namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaintanance
{
    internal static class StoredProcedures
    {
        internal static class sAssetManagement
        {
            internal const string spAssetMaintananceSearch = "select M.Id, M.Number, M.AssetId, AM.Title as AssetName, AM.Code as AssetCode, M.MaintenenceDate, M.MaintenenceBy, M.MaintenenceReason, M.MaintenenceCost, M.NextMaintenenceDate, M.Remark from sAssetManagement.tMaintenence M inner join sAssetManagement.tAssetMaster AM on AM.Id = M.AssetId where M.OrgId = @rOrgId and AM.StoreLocationId = @rStoreLocationId and (M.Number like @rCode + '%' or @rCode = '') order by M.Id desc";
        }
    }
}
