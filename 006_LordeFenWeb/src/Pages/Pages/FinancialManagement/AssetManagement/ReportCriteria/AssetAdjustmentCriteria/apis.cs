/*
 * Nests two named constants under apis.assetmngt for the asset adjustment report criteria.
 */
namespace LordeFen.Web.Resources
{
    internal static class apis
    {
        internal static class assetmngt
        {
            internal const string GetAssetCategoryForDropDown = "";
            internal const string GetReasonValueListByCategoryId = "";
        }
    }
}
