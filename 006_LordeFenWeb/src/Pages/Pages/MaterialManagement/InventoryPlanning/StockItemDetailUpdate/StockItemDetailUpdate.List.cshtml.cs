/*
 * Serves the stock item list for this page on POST. The client sends a JSON array, and only its
 * first element carries the filter values. Those filters are combined with the org, location and
 * store ids from the user's session and passed to a stored procedure. Only the first table of its
 * result is returned, as a JSON array. Any failure is logged and answered with an empty JSON
 * string.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Authorization;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemDetailUpdate;
public partial class IndexModel : MasterPageModel
{
    //OnPost Method start
    [HttpPost]
    public async Task<IActionResult> OnPostList(string Obj)
    {
        // A bad or incomplete payload makes parsing or conversion throw, which lands in the catch
        // below.
        try
        {
            // Parsed as dynamic, so a missing property only fails at runtime when it is read.
            dynamic DataObj = JsonConvert.DeserializeObject(Obj);
            // Convert.ToInt32 throws on an empty or non-numeric string. Zero and negative ids are
            // later sent as "0", so "-1" becomes "0" while "7" stays 7.
            dynamic ddlMainGroup = Convert.ToInt32(DataObj[0].ddlMainGroup.ToString());
            dynamic ddlSubGroup = Convert.ToInt32(DataObj[0].ddlSubGroup.ToString());
            dynamic ddlUOM = Convert.ToInt32(DataObj[0].ddlUOM.ToString());
            dynamic ddlItemCategory = Convert.ToInt32(DataObj[0].ddlItemCategory.ToString());
            // Each flag is 0 only when its text is exactly "False", so "True", "false" or any
            // other value sends 1. Paging is fixed at page 1 with 500 rows, so rows past the first
            // 500 are never returned.
            DataSet dataSet = await clConnObj.getDataSetAsync("sIp.pStockItemBulkListGet", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rVendor", SqlDbType.Int, DataObj[0].txtReference.ToString() == "" || DataObj[0].txtReference.ToString() == null ? "" : DataObj[0].txtReference.ToString()),
                clConnObj.GetSqlParam("@rDose", SqlDbType.NVarChar, ""),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, DataObj[0].NameLike.ToString() == "" || DataObj[0].NameLike.ToString() == null ? "" : DataObj[0].NameLike.ToString()),
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, DataObj[0].CodeLike.ToString() == "" || DataObj[0].CodeLike.ToString() == null ? "" : DataObj[0].CodeLike.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int, ddlMainGroup > 0 ? ddlMainGroup : "0"),
                clConnObj.GetSqlParam("@rItemSubGroupId", SqlDbType.Int, ddlSubGroup > 0 ? ddlSubGroup : "0"),
                clConnObj.GetSqlParam("@rUOM", SqlDbType.Int, ddlUOM > 0 ? ddlUOM : "0"),
                clConnObj.GetSqlParam("@rDrugInstruction", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, DataObj[0].IsCritical.ToString() == "False" ? 0 : 1),
                clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, DataObj[0].IsFirstAid.ToString() == "False" ? 0 : 1),
                clConnObj.GetSqlParam("@rIsDrug", SqlDbType.Bit, DataObj[0].IsDrug.ToString() == "False" ? 0 : 1),
                clConnObj.GetSqlParam("@rIsBatchWise", SqlDbType.Bit, DataObj[0].IsBatchwise.ToString() == "False" ? 0 : 1),
                clConnObj.GetSqlParam("@rIsBlockForOPD", SqlDbType.Bit, DataObj[0].IsBlockForOPD.ToString() == "False" ? 0 : 1),
                clConnObj.GetSqlParam("@rInActive", SqlDbType.Bit, DataObj[0].IsInActive.ToString() == "False" ? 0 : 1),
                clConnObj.GetSqlParam("@rNotInStore", SqlDbType.Bit, DataObj[0].IsNotInStore.ToString() == "False" ? 0 : 1),
                clConnObj.GetSqlParam("@rStockItemCategoryId", SqlDbType.Int, ddlItemCategory > 0 ? ddlItemCategory : "0"),
                clConnObj.GetSqlParam("@rPI", SqlDbType.Int, "1"),
                clConnObj.GetSqlParam("@rPS", SqlDbType.Int, "500"));
            await LoadDropDowns();
            // Any further tables in the data set are ignored.
            return new JsonResult(clConnObj.DataTableToJSONArray(dataSet.Tables[0], false));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // The client receives an empty string rather than an array when this path is taken.
            return new JsonResult("");
        }
    }
}
