/*
 * Serves the stock item update screen. Users can filter stock items, page through them, export
 * them to a spreadsheet and save edited item codes and names. OnGet fills the filter drop-downs,
 * and the browser then calls the JSON handlers for search, save, item lookup and sub group lists.
 * Every database call goes through a new clConn built from the connection string that the
 * constructor resolves. Organisation, location, store location and user always come from
 * SecuritySession, never from the request. After a save, cached item code and title entries are
 * removed so that later reads rebuild them.
 */
using LordeFen.Core;
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using System.Xml.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemUpdate
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Both cache fields are used only in OnPostSaveData, where they evict item code and title
        /// keys after a save.
        /// </summary>
        private LazyCache.IAppCache Cache = new LazyCache.CachingService();
        private LazyCache.IAppCache cashe = new LazyCache.CachingService();
        /// <summary>
        /// Assigned in the constructor from configuration rather than from the injected options,
        /// which go only to the base class; every clConn, StockTransferRequestDB and
        /// EmployeeUpdateDB in this class is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Worked out once in the constructor from the Update permission on the stock item update
        /// task.
        /// </summary>
        public bool AllowUpdate { get; set; }
        public string ScreenName { get; set; }
        [BindProperty]
        public int ItemId { get; set; }
        [BindProperty]
        public string? ItemNameLike { get; set; }

        [BindProperty]
        public string? ItemCode { get; set; }

        [BindProperty]
        public string? ItemName { get; set; }

        [BindProperty]
        public int MainGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMainGroup { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public int SubGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubGroup { get; set; }
        [BindProperty]
        public int ItemCategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlItemCategory { get; set; }

        [BindProperty]
        public string? CodeLike { get; set; }
        [BindProperty]
        public bool IsEmergency { get; set; }
        [BindProperty]
        public bool IsFirstAid { get; set; }

        [BindProperty]
        public List<ItemUpdate> LstItemUpdate { get; set; }
        public string MandatoryTextSpan { get; set; }
        [BindProperty]
        public string FromSerialNo { get; set; }
        [BindProperty]
        public string ToSerialNo { get; set; }
        // DB Service Class
        private clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Like clConnObj, this property builds a new instance on every access, so each use in a
        /// handler gets its own object.
        /// </summary>
        public LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA.StockTransferRequestDB stockTransferRequestDB => new LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA.StockTransferRequestDB(strConnectionString);
        /// <summary>
        /// Returns a new EmployeeUpdateDB bound to the same resolved connection string on each
        /// call.
        /// </summary>
        public EmployeeUpdateDB EmployeeDataUpdateService()
        {
            return new EmployeeUpdateDB(strConnectionString);
        }
        /// <summary>
        /// Screen title and update permission are resolved here, so both are set before any handler
        /// runs.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
             : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((long)MaterialManagementScreenId.InventoryPlanning.StockItemUpdate, strConnectionString);
            AllowUpdate = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.InventoryManagement.StockItemUpdate, PermissionType.Update);
        }
        /// <summary>
        /// If any drop-down query fails, the error is logged and the page still renders; lists not
        /// reached by then stay null.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await BindDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Full form post. It does work only when the form carries an "Export" field; any other
        /// post just re-renders the page with the bound filters.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (Request.Form["Export"].Count>0)
            {
                // Uses the same procedure and filters as OnPostSearchData but without the paging
                // and serial range parameters. Null text filters become empty strings, booleans go
                // in as "True" or "False", and ItemCategoryId is sent as text.
                DataSet dsExportData = await clConnObj.getDataSetAsync("sIp.pStockItemPlanningGet", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int,"0"),
                                    clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, this.ItemCode ?? ""),
                                    clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, this.ItemName ?? ""),
                                    clConnObj.GetSqlParam("@rStockItemlike", SqlDbType.NVarChar, this.ItemNameLike ?? ""),
                                    clConnObj.GetSqlParam("@rStockCodelike", SqlDbType.NVarChar, this.CodeLike ?? ""),
                                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                                    clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                    clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, this.MainGroupId.ToString()),
                                    clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, this.SubGroupId.ToString()),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                                    clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, this.IsEmergency.ToString()),
                                    clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, this.IsFirstAid.ToString()),
                                    clConnObj.GetSqlParam("@rItemCatagory", SqlDbType.NVarChar, this.ItemCategoryId.ToString())
                                    );
                // DataColumnCollection.Remove throws ArgumentException for a missing name, so the
                // procedure's first table must contain all three of these columns or the export
                // fails.
                dsExportData.Tables[0].Columns.Remove("Id");
                dsExportData.Tables[0].Columns.Remove("StoreLocationId");
                dsExportData.Tables[0].Columns.Remove("StockItemId");
                Byte[] result = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsExportData);
                // The export is audited with the action "Export" before the file is returned.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MaterialManagementScreenId.InventoryPlanning.StockItemUpdate, "Export", 0, "");
                return File(result, "application/text", "Stock Item Plannig.xls");
            }
            return Page();
        }
        // On Save
        public async Task<IActionResult> OnPostSaveData([FromBody] object DataList)
        {
            // The body is a JSON array of ItemUpdate rows. The reply is the Id/Value dictionary
            // serialized to a string and then wrapped in JsonResult, so the client receives a JSON
            // string it must parse again.
            Dictionary<string, string> collection = new Dictionary<string, string>();
            List<ItemUpdate> list = new List<ItemUpdate>();
            try
            {
                // ToString yields the body's raw JSON text for Newtonsoft to map. A body of "null"
                // leaves list null, and the Where below then throws into the catch.
                list = JsonConvert.DeserializeObject<List<ItemUpdate>>(DataList.ToString());

                int count = 0;
                string errmsg = string.Empty;
                foreach (ItemUpdate _obj in list.Where(x => x.IsChecked))
                {
                    if (_obj.IsChecked== true)
                    {
                        count++;
                        // Each checked row is sent in its own procedure call. A duplicate on one
                        // row does not stop the loop, so later rows are still sent.
                        DataSet ds = await clConnObj.getDataSetAsync("[sIp].[pStockItemUpdate]", CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                              clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, _obj.StockItemId.ToString()),
                              clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, _obj.StockItemCode),
                              clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, _obj.StockItemName));
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                        {
                            // The status is the first column of the first row: -102 marks a
                            // duplicate code and -103 a duplicate name, and any other value counts
                            // as success. Messages are appended directly, for example "Item Code
                            // Duplicate - A1Item Name Duplicate - Bolt"; a non-numeric status
                            // makes Parse throw into the catch.
                            if (Int32.Parse(ds.Tables[0].Rows[0][0].ToString()) == -102)
                            {
                                errmsg = errmsg + "Item Code Duplicate - " + _obj.StockItemCode;
                            }
                            else if (Int32.Parse(ds.Tables[0].Rows[0][0].ToString()) == -103)
                            {
                                errmsg = errmsg + "Item Name Duplicate - " + _obj.StockItemName;
                            }
                        }
                    }
                }
                // Eviction runs before the error check, so it happens even when some rows were
                // rejected. With OrgId 5, the keyed entry removed is "Ip.StockItemMasterCode|5||".
                Cache.Remove("InventoryPlanning.ItemTitleAll");
                cashe.Remove("Ip.StockItemMasterCode");
                cashe.Remove("Ip.StockItemMasterCode|" + SecuritySession.UserProfile.OrgId + "||");
                cashe.Remove("InventoryPlanning.ItemTitleAll");
                Cache.Remove($"Common.ItemTitleAll");
                // A rejected row returns here, so the save audit below is skipped.
                if (!string.IsNullOrEmpty(errmsg))
                {
                    collection.Add("Id", "-1");
                    collection.Add("Value", errmsg);
                    return new JsonResult(JsonConvert.SerializeObject(collection));
                }
                else
                {
                    collection.Add("Id", "1");
                    collection.Add("Value", "Save Successfully");
                }
                // The save is audited only when every checked row succeeded and a session id
                // exists.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MaterialManagementScreenId.InventoryPlanning.StockItemUpdate, "Save", 0, "");
                }
            }
            catch (Exception ex)
            {
                // For failures before the result keys are added (bad JSON, status parsing or
                // database errors), the client gets Id -1 with a generic message.
                Log.Error(ex, ex.Message);
                collection.Add("Id", "-1");
                collection.Add("Value", "Error on saving");
            }
            return new JsonResult(JsonConvert.SerializeObject(collection));
        }
        /// <summary>
        /// Expects a JSON object with pageNumber, DisplayRecord, the optional fromSerialNo and
        /// toSerialNo, and the filter keys itemCode, itemName, itemNameLike, codeLike, mainGroupId,
        /// subGroupId, isEmergency, isFirstAid and itemCategoryId. A missing filter key makes
        /// ToString fail on null and lands in the catch.
        /// </summary>
        public async Task<JsonResult> OnPostSearchData([FromBody] object obj)
        {
            try
            {
                string spName = "sIp.pStockItemPlanningGet";

                dynamic data = JObject.Parse(obj.ToString());
                int pageNumber = Convert.ToInt32(data.pageNumber);
                // An absent serial bound becomes 0, and 0 in both bounds means no serial range is
                // applied in memory below.
                int fromSerialNo = data.fromSerialNo != null ? Convert.ToInt32(data.fromSerialNo) : 0;
                int toSerialNo = data.toSerialNo != null ? Convert.ToInt32(data.toSerialNo) : 0;
                // Get Master Items
                int PageSize = Convert.ToInt32(data.DisplayRecord);

                // The procedure receives the page number, page size and serial range. Each result
                // row carries srno and the overall TotalCount.
                var lstItems = await clConnObj.ExecuteSQLAsync<ItemUpdate>(spName, CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int,"0"),
                                    clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, data.itemCode.ToString()),
                                    clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, data.itemName.ToString()),
                                    clConnObj.GetSqlParam("@rStockItemlike", SqlDbType.NVarChar, data.itemNameLike.ToString()),
                                    clConnObj.GetSqlParam("@rStockCodelike", SqlDbType.NVarChar, data.codeLike.ToString()),
                                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                                    clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                    clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, data.mainGroupId.ToString()),
                                    clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, data.subGroupId.ToString()),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                                    clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, data.isEmergency.ToString()),
                                    clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, data.isFirstAid.ToString()),
                                    clConnObj.GetSqlParam("@rItemCatagory", SqlDbType.NVarChar, data.itemCategoryId.ToString()),
                                    clConnObj.GetSqlParam("@PageNumber", SqlDbType.BigInt, pageNumber),
                                    clConnObj.GetSqlParam("@FromValue", SqlDbType.BigInt, fromSerialNo),
                                    clConnObj.GetSqlParam("@ToValue", SqlDbType.BigInt, toSerialNo),
                                    clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, PageSize));
                // An empty result makes this index throw, which the catch turns into TotalCount 0
                // with an empty list.
                int TotalCount = lstItems[0].TotalCount;
                List<ItemUpdate> displaylist = new List<ItemUpdate>();
                // With a serial range, rows are filtered again here by srno. If toSerialNo is left
                // at 0, only rows with srno ≤ 0 pass.
                if (fromSerialNo != 0 || toSerialNo != 0)
                {
                    foreach (var x in lstItems)
                    {
                        if (x.srno >= fromSerialNo && x.srno <= toSerialNo)
                        {
                            displaylist.Add(x);
                        }
                    }
                    List<ItemUpdate> finalList;
                    // Example: from 3 to 7 with PageSize 10 keeps srno 3–7, and Take(5) returns
                    // all five. From 1 to 25 with PageSize 10 on page 2 takes Skip(10).Take(10)
                    // from the rows this call returned.
                    if (toSerialNo <= PageSize)
                    {
                        finalList = displaylist.Take(toSerialNo - fromSerialNo + 1).ToList();
                        // In the range case, TotalCount is the count of filtered rows here, not
                        // the procedure's total.
                        return new JsonResult(new { TotalCount = displaylist.Count, LstItemUpdate = finalList });
                    }
                    else
                    {
                        finalList = displaylist.Skip((pageNumber - 1) * PageSize).Take(PageSize).ToList();
                        return new JsonResult(new { TotalCount = displaylist.Count, LstItemUpdate = finalList });
                    }
                }
                else
                {
                    // Without a range, rows and TotalCount are returned exactly as the procedure
                    // paged them.
                    displaylist = lstItems;
                    return new JsonResult(new { TotalCount = TotalCount, LstItemUpdate = displaylist });
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure, the reply keeps the same shape as a normal search so the client can
                // handle it the same way.
                return new JsonResult(new { TotalCount = 0, LstItemUpdate = new List<ItemUpdate>() });
            }
        }

        /// <summary>
        /// The queries run one after another. BindProperty does not bind on GET by default, so when
        /// called from OnGet MainGroupId is 0 and ddlSubGroup stays null.
        /// </summary>
        public async Task BindDropDownList()
        {
            ddlDepartment = await BindDepartmentDropDownList();
            ddlMainGroup = await BindMainGroupDropDownList();
            if (MainGroupId > 0)
            {
                ddlSubGroup = BindSubGroupDropDownList(MainGroupId);
            }
            ddlItemCategory = await BindItemCategoryDropDownList();
        }

        /// <summary>
        /// Loads non-obsolete departments for the current organisation, user and location; result
        /// columns are mapped onto SelectListItem.
        /// </summary>
        public async Task<List<SelectListItem>> BindDepartmentDropDownList()
        {
            Boolean IsObsolete = false;
            string query = mr.avaa.s;
            var lstDepartment = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
             clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
             clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()));
            var ddlDepartmentlist = lstDepartment.ToList();
            return ddlDepartmentlist.ToList();
        }


        /// <summary>
        /// Loads non-obsolete main groups for the current organisation only.
        /// </summary>
        public async Task<List<SelectListItem>> BindMainGroupDropDownList()
        {
            Boolean IsObsolete = false;
            string query = mr.auzf.s;
            var lstMainGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            var ddlMainGrouplist = lstMainGroup.ToList();
            return ddlMainGrouplist.ToList();
        }
        /// <summary>
        /// Synchronous: it waits on the query with .Result, so database errors surface wrapped in
        /// AggregateException. Called from BindDropDownList and OnGetSubGroupList.
        /// </summary>
        public List<SelectListItem> BindSubGroupDropDownList(int MainGroupId)
        {
            Boolean IsObsolete = false;
            string query = mr.auzm.s;
            var lstSubGroup = clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
             clConnObj.GetSqlParam("@rMainGroupId", SqlDbType.Int, MainGroupId.ToString())).Result;
            var ddlSubGrouplist = lstSubGroup.ToList();
            return ddlSubGrouplist;
        }

        /// <summary>
        /// Loads non-obsolete item categories for the current organisation.
        /// </summary>
        public async Task<List<SelectListItem>> BindItemCategoryDropDownList()
        {
            Boolean IsObsolete = false;
            string query = mr.auzw.s;
            var lstItemCategory = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            var ddlItemCategorylist = lstItemCategory.ToList();
            return ddlItemCategorylist.ToList();
        }

        // on change drop down show item title and code
        public async Task<IActionResult> OnGetItemCode(string? ItemCode, string? ItemTitle)
        {
            // Looks up one item by code or title within the user's organisation, store location
            // and location. The reply is JSON 0 when both inputs are null, when nothing is found
            // or when an error occurs, so callers must test for 0 before reading ItemId, ItemCode
            // and ItemTitle.
            try
            {
                // Only null counts as missing; an empty string is still passed on to the lookup.
                if (ItemCode == null && ItemTitle == null)
                {
                    return new JsonResult(0);
                }
                var item = await stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, ItemCode, ItemTitle, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                if (item != null)
                {
                    return new JsonResult(new
                    {
                        ItemId = item.Id,
                        ItemCode = item.ItemCode,
                        ItemTitle = item.ItemTitle

                    });
                }
                else
                {
                    return new JsonResult(0);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Returns the non-obsolete sub groups of the given main group as JSON and also stores them
        /// in ddlSubGroup.
        /// </summary>
        public JsonResult OnGetSubGroupList(int MainGroupId)
        {
            try
            {

                ddlSubGroup = BindSubGroupDropDownList(MainGroupId);
                return new JsonResult(ddlSubGroup);
            }
            catch
            {
                return null;
            }
        }

    }
}
