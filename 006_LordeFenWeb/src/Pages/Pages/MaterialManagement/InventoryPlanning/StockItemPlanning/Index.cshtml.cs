/*
 * Page model for the stock item planning screen. The constructor resolves the connection string,
 * the screen title and the edit permission. OnGet fills the dropdowns from one batched text
 * command plus a fixed list of column choices. OnPostSearchByTitle serves autocomplete: it caches
 * each organisation's stock item code list on first use and filters it in memory by the typed
 * prefix.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemPlanning
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the autocomplete rows built by OnPostSearchByTitle, which returns it as JSON.
        /// </summary>
        List<dynamic> Result;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }
        [BindProperty]
        public int HiddenId { get; set; }
        [BindProperty]
        public int HiddenStockItemId { get; set; }
        [BindProperty]
        public int HiddenItemCode { get; set; }
        [BindProperty]
        public int HiddenItemName { get; set; }
        [BindProperty]
        public int StockItemId { get; set; }
        [BindProperty]
        public string? ItemNameLike { get; set; }
        [BindProperty]
        public string? ItemCode { get; set; }
        [BindProperty]
        public string? ItemName { get; set; }
        [BindProperty]
        public int ddlMainGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMainGroupList { get; set; }
        [BindProperty]
        public int ddlSubGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubGroupList { get; set; }
        [BindProperty]
        public int ddlDId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDList { get; set; }
        [BindProperty]
        public int ddlItemCategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlItemCategoryList { get; set; }
        [BindProperty]
        public string? CodeLike { get; set; }
        [BindProperty]
        public bool IsCritical { get; set; }
        [BindProperty]
        public bool IsFirstAid { get; set; }
        [BindProperty]
        public int ddlSearchByColumnId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSearchByColumnList { get; set; }
        public string ValueForApplyAll { get; set; }
        public string MandatoryTextSpan { get; set; }
        [BindProperty]
        public string? FromSerialNo { get; set; }
        [BindProperty]
        public string? ToSerialNo { get; set; }
        /// <summary>
        /// Set in the constructor from configuration; the injected options go only to the base
        /// class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Expression-bodied, so each access builds a new clConn from the current connection
        /// string.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        private readonly string ObsoletedId = "";
        private readonly string ExcludingIds = "";
      
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before the screen title lookup, which uses this connection string.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.StockItemPlanning, strConnectionString);
            GetPermission();           
        }
        private void GetPermission()
        {
            // AllowEdit follows the Update permission on the stock item planning task.
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.InventoryManagement.StockItemPlanning, PermissionType.Update);
        }
        public async Task OnGet()
        {
            await LoadDropDowns();
        }
        public async Task LoadDropDowns()
        {
            // The three procedure-name constants are joined into one text command, so the DataSet
            // holds their result sets in this order.
            string Query = StoreProcedureNames.pGetMainGroup;
            Query += StoreProcedureNames.pGetItemCategory;
            Query += StoreProcedureNames.pGetItemCareer;
            // Both parameters go to the whole batch, so each procedure receives the same
            // non-obsolete flag and the session's organisation id.
            var parms = new[] {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                    };
            DataSet ds = await clConnObj.getDataSetAsync(Query, CommandType.Text, parms);

            List<SelectListItem> obj = new List<SelectListItem>();
            // Each row must expose Value and Text columns, or the indexer throws.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                obj.Add(new SelectListItem() { Value = ds.Tables[0].Rows[i]["Value"].ToString(), Text = ds.Tables[0].Rows[i]["Text"].ToString() });
            }
            ddlMainGroupList = obj;

            List<SelectListItem> obj2 = new List<SelectListItem>();
            // Table 1 is the second result set in the batch.
            for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
            {
                obj2.Add(new SelectListItem() { Value = ds.Tables[1].Rows[i]["Value"].ToString(), Text = ds.Tables[1].Rows[i]["Text"].ToString() });
            }
            ddlItemCategoryList = obj2;

            List<SelectListItem> obj1 = new List<SelectListItem>();
            // The first entry is a placeholder. The other values are column-like keys the client
            // uses to pick which planning field the search-by-column choice targets.
            obj1.Add(new SelectListItem() { Value = "--Select--", Text = "-Select-" });
            obj1.Add(new SelectListItem() { Value = "StandardPrice", Text = "Standard Price" });
            obj1.Add(new SelectListItem() { Value = "MaximumInventory", Text = "Maximum Inventory Price" });
            obj1.Add(new SelectListItem() { Value = "ReOrderPoint", Text = "Re Order Point" });
            obj1.Add(new SelectListItem() { Value = "ReOrderQuantity", Text = "Re Order Quantity" });
            obj1.Add(new SelectListItem() { Value = "SafetyStock", Text = "Safety Stock" });
            obj1.Add(new SelectListItem() { Value = "DQAL", Text = "Dispense Qty Limit" });
            ddlSearchByColumnList = obj1;
        }
        public async Task<IActionResult> OnPostMainChanged([FromBody] dynamic Obj)
        {
            return new JsonResult(null);
        }
        public async Task<IActionResult> OnPostSearchByTitle([FromBody] dynamic Obj)
        {
            IAppCache cache = new CachingService();
            try
            {
                dynamic Param1 = JObject.Parse(Obj.ToString());
                // When contextKey is "User", nothing is loaded and Result is returned as it
                // stands.
                if (Param1.contextKey.Value != "User")
                {
                    // The key includes the organisation id, so each organisation gets its own
                    // cached list. The stored procedure runs only on a cache miss. It is called
                    // with an empty prefix, so the whole list is cached and later requests filter
                    // in memory.
                    Result = (await cache.GetOrAddAsync("Ip.StockItemMasterCode." + SecuritySession.UserProfile.OrgId, async () =>
                    {
                        var obj = await clConnObj.ExecuteSQLAsync<dynamic>("sCommon.pAutoCompleteMasterGetNew", CommandType.StoredProcedure, [
                            clConnObj.GetSqlParam("@rContextKey", SqlDbType.NVarChar, "Ip.StockItemMasterCode"),
                            clConnObj.GetSqlParam("@rPrefixText", SqlDbType.NVarChar, ""),
                            clConnObj.GetSqlParam("@rSearchCondition", SqlDbType.NVarChar, " AND OrgId = "+ SecuritySession.UserProfile.OrgId),
                       (ObsoletedId != "0" ? clConnObj.GetSqlParam("@rObsoletedId", SqlDbType.NVarChar, ObsoletedId.Trim()) : null!),
                       (!string.IsNullOrEmpty(ExcludingIds) ? clConnObj.GetSqlParam("@rExcludingIds", SqlDbType.NVarChar, "(" + ExcludingIds.Trim() + ")") : null!)
                                ]);
                        return obj;
                    })).ToList();
                    // Case-insensitive substring match on Title: a prefixText of " ab " becomes
                    // "AB" and matches a Title of "Cable". A missing Title or prefixText makes
                    // this throw, which the catch below handles.
                    Result = Result.Where(e => e.Title.ToUpper().Contains(Param1.prefixText.Value.Trim().ToUpper())).ToList();
                }

                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                // Any parse, database or filter failure is logged, and the client receives an
                // empty string instead of a list.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
