/*
 * Serves the stock item planning page's AJAX and export handlers, mostly by calling stored
 * procedures through clConnObj and turning rows into JSON. Each JSON handler parses its raw body
 * into a dynamic JObject, reads fields from it, and takes org, location, store and user ids from
 * SecuritySession.UserProfile. Search filters such as ItemNameLike, CodeLike, the group and
 * category ids and the critical/first-aid flags come from page members rather than the body.
 * SearchByCode and SearchDatas write to the shared Result member before returning it. On any
 * exception the JSON handlers log and return an empty JSON string, while Export redirects to Index
 * with a TempData message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LazyCache;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Authorization;
using Serilog;


namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemPlanning
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Expects contextKey and prefixText in the body. When contextKey is "User", nothing is
        /// fetched and whatever Result already holds is returned. Otherwise the organisation's full
        /// code list is cached and then filtered in memory. The filter is a case-insensitive
        /// substring match: a prefixText of " ab " becomes "AB" and matches a code "XAB1".
        /// </summary>
        public async Task<IActionResult> OnPostSearchByCode([FromBody] Object Obj)
        {

            try
            {
                dynamic childObj = JObject.Parse(Obj.ToString());

                
                // The cache key carries OrgId, so each organisation gets its own entry. The
                // factory below runs only when the key is missing, so the cached list reflects the
                // ObsoletedId and ExcludingIds values of the request that filled it.
                IAppCache cache = new CachingService();
                if (childObj.contextKey.Value != "User")
                {
                    Result = (await cache.GetOrAddAsync("Ip.StockItemMasterCode." + SecuritySession.UserProfile.OrgId, async () =>
                    {
                        // An empty prefix makes the procedure return every code for the org, and
                        // the prefix filter is applied later over the cached list. The optional
                        // arguments become null when ObsoletedId is "0" or ExcludingIds is empty.
                        // ExcludingIds is wrapped in parentheses, so "3,7" is sent as "(3,7)".
                        var Codes = await clConnObj.ExecuteSQLAsync<object>("sCommon.pAutoCompleteMasterGetNew", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rContextKey", SqlDbType.NVarChar, "Ip.StockItemMasterCode"),
                        clConnObj.GetSqlParam("@rPrefixText", SqlDbType.NVarChar, ""),
                        clConnObj.GetSqlParam("@rSearchCondition", SqlDbType.NVarChar, " AND OrgId = " + SecuritySession.UserProfile.OrgId),
                        (ObsoletedId != "0") ? clConnObj.GetSqlParam("@rObsoletedId", SqlDbType.NVarChar, ObsoletedId.Trim()) : null,
                        (!string.IsNullOrEmpty(ExcludingIds)) ? clConnObj.GetSqlParam("@rExcludingIds", SqlDbType.NVarChar, "(" + ExcludingIds.Trim() + ")") : null);

                        return Codes;
                    })).ToList();

                    // Each cached row is read dynamically through its Code property. Only
                    // prefixText is trimmed; codes are compared as stored, upper-cased.
                    Result = Result.Where(e => ((dynamic)e).Code.ToUpper().Contains(childObj.prefixText.Value.ToUpper().Trim())).ToList();
                }

                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                // The client receives an empty string instead of a list, so callers must handle
                // both shapes.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Resolves a stock item id from the body into its id, code and name, with the name
        /// returned as Title. An id of 0, a null dataset check or an empty first table all fall
        /// through to the same object with empty strings.
        /// </summary>
        public async Task<IActionResult> OnPostGetTitleByCode([FromBody] Object Obj)
        {
            try
            {
                dynamic childObj = JObject.Parse(Obj.ToString());

                
                if (childObj.id != 0)
                {
                    // The current user id is passed with the item id, so the procedure can apply
                    // user-specific rules to the lookup.
                    DataSet LocationDS = await clConnObj.getDataSetAsync("sIp.pRetrieveStockItemById", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, childObj.id.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()));

                    // Only a true result from CheckDsIsNull lets the code read Tables[0]; the row
                    // count is then checked before Rows[0] is indexed.
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(LocationDS))
                    {
                        if (LocationDS.Tables[0].Rows.Count > 0)
                            return new JsonResult(new
                            {
                                id = LocationDS.Tables[0].Rows[0]["StockItemId"].ToString(),
                                Code = LocationDS.Tables[0].Rows[0]["Code"].ToString(),
                                Title = LocationDS.Tables[0].Rows[0]["Name"].ToString(),
                            });
                    }
                }
                // Keeps the same three property names as a successful match, so callers can read
                // id, Code and Title without checking which branch ran.
                return new JsonResult(new
                {
                    id = "",
                    Code = "",
                    Title = "",
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Unlike SearchByCode, the trimmed prefix is passed to the procedure and no cache is used,
        /// so matching is done by the procedure and each call reflects current data. The org
        /// condition and the optional obsolete/excluding parameters are built the same way.
        /// </summary>
        public async Task<IActionResult> OnPostGetCodeByTitle([FromBody] Object Obj)
        {
            try
            {
                dynamic childObj = JObject.Parse(Obj.ToString());
                var Result = await clConnObj.ExecuteSQLAsync<object>("sCommon.pAutoCompleteMasterGetNew", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rContextKey", SqlDbType.NVarChar, "Ip.StockItemMasterCode"),
                clConnObj.GetSqlParam("@rPrefixText", SqlDbType.NVarChar, childObj.prefixText.Value.ToString().Trim()),
                clConnObj.GetSqlParam("@rSearchCondition", SqlDbType.NVarChar, " AND OrgId = " + SecuritySession.UserProfile.OrgId),
                (ObsoletedId != "0") ? clConnObj.GetSqlParam("@rObsoletedId", SqlDbType.NVarChar, ObsoletedId.Trim()) : null,
                (!string.IsNullOrEmpty(ExcludingIds)) ? clConnObj.GetSqlParam("@rExcludingIds", SqlDbType.NVarChar, "(" + ExcludingIds.Trim() + ")") : null);

                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// ButtonClickType decides how the body is used. With "Code", Title is sent as the item id
        /// and prefixText as the code. With "Name", prefixText is sent as the name and the id is 0.
        /// Any other value sends id 0 with empty code and name. For example,
        /// {ButtonClickType:"Code", Title:"42", prefixText:"AB1"} sends id 42, code "AB1" and name
        /// "".
        /// </summary>
        public async Task<IActionResult> OnPostSearchDatas([FromBody] Object Obj)
        {
            try
            {
                dynamic childObj = JObject.Parse(Obj.ToString());

                // Group, sub-group and category ids of zero or below are sent as 0. The two flags
                // become bit 1 only when they equal true.
                DataSet DS = await clConnObj.getDataSetAsync("sIp.pStockItemPlanningGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, childObj.ButtonClickType.ToString() == "Code" ? childObj.Title.ToString() : "0"),
                    clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, childObj.ButtonClickType.ToString() == "Code" ? childObj.prefixText.ToString() : ""),
                    clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, childObj.ButtonClickType.ToString() == "Name" ? childObj.prefixText.ToString() : ""),
                    clConnObj.GetSqlParam("@rStockItemlike", SqlDbType.NVarChar, ItemNameLike == "" || ItemNameLike == null ? "" : ItemNameLike),
                    clConnObj.GetSqlParam("@rStockCodelike", SqlDbType.NVarChar, CodeLike == "" || CodeLike == null ? "" : CodeLike),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                    clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, ddlMainGroupId > 0 ? ddlMainGroupId : 0),
                    clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, ddlSubGroupId > 0 ? ddlSubGroupId : 0),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, (IsCritical == true) ? 1 : 0),
                    clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, (IsFirstAid == true) ? 1 : 0),
                    clConnObj.GetSqlParam("@rItemCatagory", SqlDbType.Int, ddlItemCategoryId > 0 ? ddlItemCategoryId : 0)
                    );

                // Result is replaced before filling, so a call that finds no dataset returns an
                // empty list rather than earlier content.
                Result = new List<object>();

                if (LordeFen.Core.Common.Common.CheckDsIsNull(DS))
                {
                    // Every column is read by name. If the procedure omits one, the indexer
                    // throws, the outer catch runs and the client gets an empty string. Values are
                    // passed through as raw objects with no type conversion.
                    Result.AddRange((from DataRow m in DS.Tables[0].Rows
                                     select new
                                     {
                                         OrgId = m["OrgId"],
                                         StockItemId = m["StockItemId"],
                                         ID = m["ID"],
                                         RackNameId = m["RackNameId"],
                                         MainGroupID = m["MainGroupID"],
                                         SubGroupID = m["SubGroupID"],
                                         ItemCategoryId = m["ItemCategoryId"],
                                         MinStock = m["MinStock"],
                                         MaxStock = m["MaxStock"],
                                         ReOrderStock = m["ReOrderStock"],
                                         MinQtyAllowed = m["MinQtyAllowed"],
                                         MaxQtyAllowed = m["MaxQtyAllowed"],
                                         ExpMonths = m["ExpMonths"],
                                         ThresholdRequired = m["ThresholdRequired"],
                                         ItemNumber = m["ItemNumber"],
                                         RackDetails = m["RackDetails"],
                                         ABCCategoryId = m["ABCCategoryId"],
                                         StockItemCode = m["StockItemCode"],
                                         StockItemName = m["StockItemName"],
                                         DefShelfLifeIndent = m["DefShelfLifeIndent"],
                                         DefShelfLifeFormula = m["DefShelfLifeFormula"],
                                         DefShelfLifeType = m["DefShelfLifeType"],
                                         TransDate = m["TransDate"],
                                         VersionStamp = m["VersionStamp"],
                                         Critical = m["Critical"],
                                         FirstAid = m["FirstAid"],
                                         LocationId = m["LocationId"],
                                         StoreLocationId = m["StoreLocationId"],
                                         StoreLocationName = m["StoreLocationName"],

                                         LastModifiedUserId = m["LastModifiedUserId"],
                                         LastModified = m["LastModified"],
                                         Status = m["Status"],
                                         ReviewPeriodStock = m["ReviewPeriodStock"],
                                         LeadTime = m["LeadTime"],
                                         LeadTimeRecomendedStockLevel = m["LeadTimeRecomendedStockLevel"],
                                         LeadTimeRecomendedStockAvailable = m["LeadTimeRecomendedStockAvailable"],

                                         SortNumber = m["SortNumber"],
                                     }
                                   ));
                }
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Builds a save DTO from session values plus body fields: ButtonClickType, ddlMainGroupId,
        /// ddlSubGroupId, ItemCategoryId, ThreContol, IsCritical and IsFirstAdd. It hands the DTO
        /// to the planning service, writes an audit entry and reports the service outcome.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDatas([FromBody] Object Obj)
        {
            try
            {
                dynamic childObj = JObject.Parse(Obj.ToString());

                // The service is built per request from the page's unit of work and hosting
                // environment.
                IStockItemPlanningServices stockitemplanningServices = new StockItemPlanningServicesImpl(_unitOfWork, _webHostEnvironment);

                StockItemPlanningSaveDTO mainObj = new StockItemPlanningSaveDTO();

                mainObj.OrgId = SecuritySession.UserProfile.OrgId;
                // StockItemId is always 0 here and Status always 1; which rows are saved is driven
                // by ButtonClickType and the group/category filters rather than a single item.
                mainObj.StockItemId = 0;
                mainObj.LocationId = SecuritySession.UserProfile.LocationId;
                mainObj.ActiveYear = SecuritySession.UserProfile.ActiveYear;
                mainObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                mainObj.UserId = SecuritySession.UserProfile.UserId;
                mainObj.Description = "";
                // These assignments convert dynamic JSON values to the DTO property types at run
                // time. A missing or mismatched field throws and ends in the catch below.
                mainObj.ButtonClickType = childObj.ButtonClickType;
                mainObj.MainGroupId = childObj.ddlMainGroupId;
                mainObj.SubGroupId = childObj.ddlSubGroupId;
                mainObj.ItemCategoryId = childObj.ItemCategoryId;
                mainObj.Status = 1;
                mainObj.OpenDate = DateTime.Now;
                mainObj.ThreshHoldRequired = childObj.ThreContol;
                mainObj.LastModifiedUserId = SecuritySession.UserProfile.UserId;
                mainObj.IsCritical = childObj.IsCritical;
                mainObj.IsFirstAdd = childObj.IsFirstAdd;

                // The save result supplies RecordId, SavingStatus, ErrorStatus and ErrorMessage
                // for both the audit call and the response.
                var Result = await stockitemplanningServices.SaveAllDatas(mainObj);
                // Runs after the save whatever SavingStatus is. The action is Modified when the
                // body ID is above 0, otherwise Create, and the saved RecordId is logged as text.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20272, (Convert.ToInt64(childObj.ID) > 0) ? EntityHelper.AUDIT_ACTION_MODIFIED : EntityHelper.AUDIT_ACTION_CREATE, Convert.ToInt64(childObj.ID), Convert.ToInt64(Result.RecordId).ToString(), 0, 0, 0);
                // CheckNullInt normalises the two status values, while msg and RcdId are passed
                // through unchanged.
                return new JsonResult(new
                {
                    result = LordeFen.Core.Common.Common.CheckNullInt(Result.SavingStatus),
                    msg = Result.ErrorMessage,
                    Err = LordeFen.Core.Common.Common.CheckNullInt(Result.ErrorStatus),
                    RcdId = Result.RecordId
                });

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Uses the same procedure as SearchDatas, but takes code and name from the bound ItemCode
        /// and ItemName members and always sends item id 0. The export therefore has the search
        /// columns minus three internal ids.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("sIp.pStockItemPlanningGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, ItemCode),
                    clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, ItemName),
                    clConnObj.GetSqlParam("@rStockItemlike", SqlDbType.NVarChar, ItemNameLike == "" || ItemNameLike == null ? "" : ItemNameLike),
                    clConnObj.GetSqlParam("@rStockCodelike", SqlDbType.NVarChar, CodeLike == "" || CodeLike == null ? "" : CodeLike),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                    clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, ddlMainGroupId > 0 ? ddlMainGroupId : 0),
                    clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, ddlSubGroupId > 0 ? ddlSubGroupId : 0),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, (IsCritical == true) ? 1 : 0),
                    clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, (IsFirstAid == true) ? 1 : 0),
                    clConnObj.GetSqlParam("@rItemCatagory", SqlDbType.Int, ddlItemCategoryId > 0 ? ddlItemCategoryId : 0)
                    );

                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    try
                    {
                        // Removing a column that the table lacks throws. The inner catch then
                        // redirects with an error message instead of returning a file.
                        ds.Tables[0].Columns.Remove("Id");
                        ds.Tables[0].Columns.Remove("StoreLocationId");
                        ds.Tables[0].Columns.Remove("StockItemId");

                        var bytecontent = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);

                        // The audit entry in the else branch is written only when this content
                        // check fails. Both paths then return a file with the same name pattern.
                        if (LordeFen.Core.Common.Common.CheckNullString(bytecontent) != "" && bytecontent.Length > 0)
                            return File(bytecontent, "application/text", "StockItemPlanning-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        else
                            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20272, "Export", 0, "", 3, 2023);

                        // The name uses hh, a 12-hour hour, so a time of 14:05:09 appears as
                        // 02_05_09 in the file name.
                        return File(bytecontent, "application/text", "StockItemPlanning-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                    
                }
                else
                {
                    // Reached when CheckDsIsNull rejects the dataset. The user is sent back to
                    // Index with a message instead of an empty file.
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the procedure call itself, which sits outside the inner
                // try.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }
    }
}
