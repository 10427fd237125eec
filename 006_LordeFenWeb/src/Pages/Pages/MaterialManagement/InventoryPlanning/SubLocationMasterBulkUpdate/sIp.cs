/*
 * Schema-qualified procedure names, with the schema and name each quoted in square brackets.
 */
namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.SubLocationMasterBulkUpdate
{
    internal static class sIp
    {
        internal const string pSub_comboboxChange_Get = "[sIp].[pSub_comboboxChange_Get]";
        internal const string pSub_ApplyAll_Get = "[sIp].[pSub_ApplyAll_Get]";
        internal const string pSubLocationBulkupdate = "[sIp].[pSubLocationBulkupdate]";
    }
}
