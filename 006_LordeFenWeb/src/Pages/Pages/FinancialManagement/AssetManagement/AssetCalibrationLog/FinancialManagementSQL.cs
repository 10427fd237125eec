/*
 * Holds EXEC texts for the calibration log's location, status and asset dropdowns. Callers must
 * bind every parameter named in a text, such as @rOrgId and @rIsObsolete.
 */
namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetCalibrationLog
{
    internal static class FinancialManagementSQL
    {
        internal const string LoadSubLocation = "Exec [dbo].[pGetStoreLocation] @rIsObsolete,@rOrgId,@rUSerId,@rLocationId";
        internal const string CalibrationCheckStatusGetDropDown = "Exec [pGetStoreWrittenOffStatus] @rIsObsolete";
        internal const string AssetNameGetDropDown = "Exec [sAssetManagement].[pAssetRefForAssetCheckGet] @rOrgId,@rIsCalibrationRequired,@rStoreLocationId,@rIsObsolete,@rUserId";
    }
}
