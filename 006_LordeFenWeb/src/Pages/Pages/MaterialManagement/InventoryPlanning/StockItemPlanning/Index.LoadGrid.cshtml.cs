/*
 * Loads the stock item planning grid from a posted JSON array and returns the rows with a total
 * count as JSON. Filters and paging come from element 0, and the session supplies the
 * organisation, location, store location and user id for sIp.pStockItemPlanningGet. When a
 * serial-number range is given, the rows are filtered by srno and then paged or trimmed in memory.
 * Exceptions are logged and answered with an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemPlanning
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostLoadGrid([FromBody] object Obj)
        {
            try
            {
                // The store location comes from the session on every call, not from the request;
                // zero or below is later sent as "0".
                ddlDId = SecuritySession.UserProfile.StoreLocationId;
                // Only element 0 of the posted array is read, and a missing id makes a conversion
                // throw into the catch.
                dynamic requestData = JsonConvert.DeserializeObject(Obj.ToString());
                var ddlMainGroup = Convert.ToInt32(requestData[0].ddlMainGroupId.ToString());
                var ddlSubGroup = Convert.ToInt32(requestData[0].ddlSubGroupId.ToString());
                var ddlItemCategory = Convert.ToInt32(requestData[0].ddlItemCategoryId.ToString());
                int pageNumber = Convert.ToInt32(requestData[0].pageNumber);
                // A null serial counts as 0, and both at 0 selects the unfiltered path below.
                int fromSerialNo = requestData[0].fromSerialNo != null ? Convert.ToInt32(requestData[0].fromSerialNo) : 0;
                int toSerialNo = requestData[0].toSerialNo != null ? Convert.ToInt32(requestData[0].toSerialNo) : 0;
                int displayRecord = Convert.ToInt32(requestData[0].DisplayRecord);
                // Group, subgroup and category ids of zero or below go as "0"; the critical and
                // first-aid bits are 0 only for the exact text "False".
                var results = await clConnObj.ExecuteSQLAsync<ItemUpdate>("sIp.pStockItemPlanningGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, requestData[0].ItemCode.ToString()),
                    clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, requestData[0].ItemName.ToString()),
                    clConnObj.GetSqlParam("@rStockItemlike", SqlDbType.NVarChar, requestData[0].ItemNameLike.ToString() == "" || requestData[0].ItemNameLike.ToString() == null ? "" : requestData[0].ItemNameLike.ToString()),
                    clConnObj.GetSqlParam("@rStockCodelike", SqlDbType.NVarChar, requestData[0].CodeLike.ToString() == "" || requestData[0].CodeLike.ToString() == null ? "" : requestData[0].CodeLike.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, (ddlDId <= 0) ? "0" : ddlDId.ToString()),
                    clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, (ddlMainGroup > 0) ? ddlMainGroup : "0"),
                    clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, (ddlSubGroup > 0) ? ddlSubGroup : "0"),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, requestData[0].IsCritical.ToString() == "False" ? 0 : 1),
                    clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, requestData[0].IsFirstAid.ToString() == "False" ? 0 : 1),
                    clConnObj.GetSqlParam("@rItemCatagory", SqlDbType.Int, (ddlItemCategory > 0) ? ddlItemCategory : "0"),
                    clConnObj.GetSqlParam("@PageNumber", SqlDbType.BigInt, pageNumber),
                    clConnObj.GetSqlParam("@FromValue", SqlDbType.BigInt, fromSerialNo),
                    clConnObj.GetSqlParam("@ToValue", SqlDbType.BigInt, toSerialNo),
                    clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, displayRecord));

                // TotalCount is read from the first row, so an empty result throws here and ends
                // in the catch's empty response.
                int Count = results[0].TotalCount;

                List<ItemUpdate> AllEntities = new List<ItemUpdate>();

                // With no range, the procedure has already paged the rows by PageNumber and
                // PageSize, so its rows and total go back unchanged.
                if (fromSerialNo == 0 && toSerialNo == 0)
                {
                    await LoadDropDowns();
                    AllEntities = results;
                    return new JsonResult(new { Count = Count, Summary = AllEntities });
                }

                // An empty end serial leaves the range open at the top.
                if (toSerialNo == 0)
                {
                    toSerialNo = int.MaxValue;
                }

                // The bounds are inclusive: for from 5 and to 8, srno 5, 6, 7 and 8 are kept.
                foreach (var item in results)
                {
                    if (item.srno >= fromSerialNo)
                    {
                        if (item.srno <= toSerialNo)
                        {
                            AllEntities.Add(item);
                        }
                    }
                }

                // An open range (int.MaxValue) or one ending past the page size is paged here;
                // pageNumber 2 with DisplayRecord 10 returns filtered rows 11 to 20, and Count is
                // the filtered total.
                if (toSerialNo > displayRecord)
                {
                    await LoadDropDowns();
                    var FilterEntities = AllEntities.Skip((pageNumber - 1) * displayRecord).Take(displayRecord).ToList();
                    return new JsonResult(new { Count = AllEntities.Count, Summary = FilterEntities });
                }
                else
                {
                    await LoadDropDowns();
                    // For from 5, to 8 and DisplayRecord 10, at most 4 rows are returned.
                    var data = AllEntities.Take(toSerialNo - fromSerialNo + 1).ToList();
                    return new JsonResult(new { Count = AllEntities.Count, Summary = data });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
    }
}
