/*
 * Holds pairs of procedure name and EXEC text for the asset movement lists.
 */
namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMovement
{
    // Each holder is { procedure name, text run }.
    internal static class StoreProcedure
    {
        internal static class sAssetManagement
        {
            internal static readonly string[] LibraryAssetLocationForAssetMovemntListGet = { "LibraryAssetLocationForAssetMovemntListGet", "" };
            internal static readonly string[] pLibraryAssetMovementListGet = { "[sAssetManagement].[pLibraryAssetMovementListGet]", "EXEC [sAssetManagement].[pLibraryAssetMovementListGet] @rOrgId = @rOrgId, @rStoreLocationId = @rStoreLocationId, @rCode = @rCode" };
        }
    }
}
