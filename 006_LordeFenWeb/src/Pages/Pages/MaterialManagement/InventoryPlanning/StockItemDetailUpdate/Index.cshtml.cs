/*
 * A Razor page model for filtering stock items and running an update for one main group. The
 * constructor resolves the connection options, the screen title and the edit permission. OnGet
 * copies two configuration flags into bound properties and fills the dropdown lists through
 * LoadDropDowns. The AJAX post handlers read their JSON body as a dynamic JObject and run SQL
 * scoped to the session user's organisation. Each returns the first result table as a JSON array,
 * or the string "Error" after logging an exception, and all handlers except OnPostSearchDatas call
 * LoadDropDowns again afterwards.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemDetailUpdate
{
    public partial class IndexModel : MasterPageModel
    {
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options argument, which is passed only to the base constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        [BindProperty]
        public int StockItemId { get; set; }
        [BindProperty]
        public string NameLike { get; set; }
        [BindProperty]
        public string HiddenValue { get; set; }
        [BindProperty]
        public string CodeLike { get; set; }
        [BindProperty]
        public string Vendor { get; set; }

        [BindProperty]
        public int ddlMainGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMainGroupList { get; set; }

        [BindProperty]
        public int ddlSubGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubGroupList { get; set; }

        [BindProperty]
        public int ddlItemCategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlItemCategoryList { get; set; }

        [BindProperty]
        public int ddlUOMId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlUOMList { get; set; }
        [BindProperty]
        public bool IsDrug { get; set; }
        [BindProperty]
        public bool IsFirstAid { get; set; }
        [BindProperty]
        public bool IsCritical { get; set; }
        [BindProperty]
        public bool IsInActive { get; set; }
        [BindProperty]
        public bool IsBatchwise { get; set; }
        [BindProperty]
        public bool IsBlockForOPD { get; set; }
        [BindProperty]
        public bool IsNotInStore { get; set; }
        [BindProperty]
        public bool IsBatchwiseTracking1 { get; set; }
        [BindProperty]
        public bool IsNotInStore1 { get; set; }
        [BindProperty]
        public int ddlSearchByColumnId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSearchByColumnList { get; set; }
        public string ValueForApplyAll { get; set; }
        public string MandatoryTextSpan { get; set; }
        /// <summary>
        /// Read from the user configuration each time it is accessed, so reading it twice costs two
        /// lookups, and a value that Convert.ToBoolean cannot read throws at the point of access.
        /// </summary>
        public bool IsBatchwiseTrackingConfig
        {
            get
            {
                return Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("InventoryManagement.IsBatchwiseTracking"));
            }
        }
        public bool IsNotInStoreConfig
        {
            get
            {
                return Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("InventoryManagement.IsNotInStoreRequired"));
            }
        }
        /// <summary>
        /// Each access builds a new clConn, so one handler touching clConnObj several times
        /// (GetSqlParam, getDataSetAsync, DataTableToJSONArray) works on separate instances that
        /// share only the connection options.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// The connection options must be assigned before SetScreenTitle, which receives them.
        /// Permission is computed here, so every handler in the same request sees the same
        /// AllowEdit.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
             ScreenName = SetScreenTitle(BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.StockItemDetailUpdate, strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// Only AllowEdit is set here, and OnPostSaveDatas checks it before running its query.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.InventoryManagement.StockItemDetailUpdate, BaseFrameworkBE.PermissionType.Update);
        }
        /// <summary>
        /// Copies the configuration flags into the bound properties so the page can show or hide
        /// the batch-wise and not-in-store options.
        /// </summary>
        public async Task OnGet()
        {
            IsBatchwiseTracking1 = IsBatchwiseTrackingConfig;
            IsNotInStore1 = IsNotInStoreConfig;
            await LoadDropDowns();
        }
        /// <summary>
        /// Fills four dropdown lists, each row needing "Value" and "Text" columns, plus a fixed
        /// search-by list. The first call sends two queries joined into one command, so its dataset
        /// has two tables: table 0 becomes the unit-of-measure list and table 1 the item-category
        /// list.
        /// </summary>
        public async Task LoadDropDowns()
        {
            string strSql = Queries.UnitOfMeasurement.sqlGetUnitOfMeasurementDetailByGridAsync;
            strSql += Queries.MaterialManagement.InventoryManagement.sqlGetItemCategoryAOAsync;
            // @rIsObsolete is given the text "False" for a bit parameter, limiting the lists to
            // non-obsolete rows of the user's organisation.
            DataSet dsMasterDetails = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,1, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
                
            });
            List<SelectListItem> MasterLists = new List<SelectListItem>();
            for (int i = 0; i < dsMasterDetails.Tables[0].Rows.Count; i++)
            {
                MasterLists.Add(new SelectListItem { Value = dsMasterDetails.Tables[0].Rows[i]["Value"].ToString(), Text = dsMasterDetails.Tables[0].Rows[i]["Text"].ToString() });
            }
            ddlUOMList = MasterLists;

            List<SelectListItem> MaterLists = new List<SelectListItem>();
            for (int i = 0; i < dsMasterDetails.Tables[1].Rows.Count; i++)
            {
                MaterLists.Add(new SelectListItem { Value = dsMasterDetails.Tables[1].Rows[i]["Value"].ToString(), Text = dsMasterDetails.Tables[1].Rows[i]["Text"].ToString() });
            }
            ddlItemCategoryList = MaterLists;
            // The item-category query is run again on its own, and its first table fills the
            // main-group list.
            string strSql1 = Queries.MaterialManagement.InventoryManagement.sqlGetItemCategoryAOAsync;
            DataSet dsDropDowns = await clConnObj.getDataSetAsync(strSql1, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,1, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
                
            });
            List<SelectListItem> Lists = new List<SelectListItem>();
            for (int i = 0; i < dsDropDowns.Tables[0].Rows.Count; i++)
            {
                Lists.Add(new SelectListItem { Value = dsDropDowns.Tables[0].Rows[i]["Value"].ToString(), Text = dsDropDowns.Tables[0].Rows[i]["Text"].ToString() });
            }
            ddlMainGroupList = Lists;
            List<SelectListItem> dataLists = new List<SelectListItem>();
            // These Value strings must match the case labels in OnPostSearchDatas exactly;
            // "--All--" is skipped there and adds no condition.
            dataLists.Add(new SelectListItem { Value = "--All--", Text = "--All--" });
            dataLists.Add(new SelectListItem { Value = "Drug", Text = "Drug" });
            dataLists.Add(new SelectListItem { Value = "Batch Wise", Text = "Batch Wise" });
            dataLists.Add(new SelectListItem { Value = "Blocked For Issue", Text = "Blocked For Issue" });
            dataLists.Add(new SelectListItem { Value = "Critical", Text = "Critical" });
            dataLists.Add(new SelectListItem { Value = "First Aid", Text = "First Aid" });
            dataLists.Add(new SelectListItem { Value = "Not in Store", Text = "Not in Store" });
            dataLists.Add(new SelectListItem { Value = "Active", Text = "Active" });
            dataLists.Add(new SelectListItem { Value = "Issue In SingleUnit", Text = "Issue In SingleUnit" });

            ddlSearchByColumnList = dataLists;
        }
        /// <summary>
        /// Expects a JSON body with ddlMainGroupId and returns the rows of the query's first table.
        /// Any exception is logged, a message is placed in TempData and the JSON string "Error" is
        /// returned, which the client has to test for.
        /// </summary>
        public async Task<IActionResult> OnPostVendorchanged([FromBody] object Obj)
        {
            try
            {
            // If ddlMainGroupId is absent from the body, calling ToString on it below fails, and
            // the failure is reported through the catch block.
            dynamic jsonData = JObject.Parse(Obj.ToString()!);
            string Sql = Queries.pharmacyStockItemDetailVendorChanged;
            DataSet GetStockItemDetails = await clConnObj.getDataSetAsync(Sql, CommandType.Text, new SqlParameter[]
            {
                        clConnObj.GetSqlParam("@rMainGroupId",SqlDbType.BigInt,8, jsonData.ddlMainGroupId.ToString())
                        ,
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4, SecuritySession.UserProfile.OrgId.ToString())
            });

            await LoadDropDowns();
            return new JsonResult(clConnObj.DataTableToJSONArray(GetStockItemDetails.Tables[0], false));
            }
            catch (Exception ex)
            {
                 Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error In Saving";
                return new JsonResult("Error");
            }
        }
        public async Task<IActionResult> OnPostSearchDatas([FromBody] object Obj)
        {
            try
            {
            dynamic jsonData = JObject.Parse(Obj.ToString()!);
            QueryBuilderHelper objSQL = new QueryBuilderHelper(Queries.StockItemMaster.sqlGetStockItemMasterDatas);
            List<SqlParameter> searchParams = new List<SqlParameter>();
            // This condition is always added: a true cbInActive gives IsObsolete = 1 and a false
            // one gives IsObsolete = 0, so each search covers only one of the two states.
            objSQL.WhereCondition.Add("StockItem.IsObsolete = " + Convert.ToInt32(jsonData.cbInActive));
            // An empty text box adds no filter. Text values are passed as parameters and matched
            // as prefixes, and a % or _ typed by the user still acts as a LIKE wildcard.
            if (Convert.ToString(jsonData.txtName) != "")
            {
                objSQL.WhereCondition.Add("StockItem.Name LIKE @rNameLike + '%'");
                searchParams.Add(clConnObj.GetSqlParam("@rNameLike", SqlDbType.NVarChar, 4000, (string)Convert.ToString(jsonData.txtName)));
            }
            if (Convert.ToString(jsonData.txtCode) != "")
            {
                objSQL.WhereCondition.Add("StockItem.Code LIKE @rCodeLike + '%'");
                searchParams.Add(clConnObj.GetSqlParam("@rCodeLike", SqlDbType.NVarChar, 4000, (string)Convert.ToString(jsonData.txtCode)));
            }
            if (Convert.ToString(jsonData.txtVendor) != "")
            {
                objSQL.WhereCondition.Add("Vendor.Value LIKE @rVendorLike + '%'");
                searchParams.Add(clConnObj.GetSqlParam("@rVendorLike", SqlDbType.NVarChar, 4000, (string)Convert.ToString(jsonData.txtVendor)));
            }
            // Zero or a negative id adds no filter. The test converts to Int16, so an id above
            // 32767 throws OverflowException and the handler returns "Error"; the value placed in
            // the SQL is converted separately with Convert.ToInt32.
            if (Convert.ToInt16(jsonData.ddlMainGroupId) > 0)
            {
                objSQL.WhereCondition.Add("StockItem.ItemMainGroupId = " + Convert.ToInt32(jsonData.ddlMainGroupId) + "");
            }
            if (Convert.ToInt16(jsonData.ddlSubGroupId) > 0)
            {
                objSQL.WhereCondition.Add("StockItem.ItemSubGroupId = " + Convert.ToInt32(jsonData.ddlSubGroupId) + "");
            }
            if (Convert.ToInt16(jsonData.ddlItemCategoryId) > 0)
            {
                objSQL.WhereCondition.Add("StockItem.ItemCategoryId = " + Convert.ToInt32(jsonData.ddlItemCategoryId) + "");
            }
            if (Convert.ToInt16(jsonData.ddlUOMId) > 0)
            {
                objSQL.WhereCondition.Add("StockItem.UOMId = " + Convert.ToInt32(jsonData.ddlUOMId) + "");
            }
            // A checked box requires the flag to be 1, but an unchecked one adds nothing, so there
            // is no way to search for items whose flag is 0.
            if (Convert.ToBoolean(jsonData.chkIsDrug))
            {
                objSQL.WhereCondition.Add("StockItem.IsDrug = " + 1 + "");
            }
            if (Convert.ToBoolean(jsonData.chkIsFirstAid))
            {
                objSQL.WhereCondition.Add("StockItem.IsFirstAid = " + 1 + "");
            }
            if (Convert.ToBoolean(jsonData.chkIsCritical))
            {
                objSQL.WhereCondition.Add("StockItem.IsCritical = " + 1 + "");
            }
            if (Convert.ToBoolean(jsonData.chkIsBatchwise))
            {
                objSQL.WhereCondition.Add("StockItem.IsBatchwise = " + 1 + "");
            }
            if (Convert.ToBoolean(jsonData.cbBlockForOPD))
            {
                objSQL.WhereCondition.Add("StockItem.IsBlockForOPD = " + 1 + "");
            }
            // Adds one flag condition for the chosen search-by column. It can repeat a checkbox
            // condition (chkIsDrug plus "Drug" both add IsDrug = 1), and a value matching no case
            // label adds nothing.
            if (!string.IsNullOrEmpty((string)Convert.ToString(jsonData.ddlSearchByColumnId)) && (string)Convert.ToString(jsonData.ddlSearchByColumnId) != "--All--")
            {
                switch (jsonData.ddlSearchByColumnId.ToString())
                {
                    case "Drug":
                        objSQL.WhereCondition.Add("StockItem.IsDrug = 1");
                        break;
                    case "Batch Wise":
                        objSQL.WhereCondition.Add("StockItem.IsBatchwise = 1");
                        break;
                    case "Blocked For Issue":
                        objSQL.WhereCondition.Add("StockItem.IsBlockForOPD = 1");
                        break;
                    case "Critical":
                        objSQL.WhereCondition.Add("StockItem.IsCritical = 1");
                        break;
                    case "First Aid":
                        objSQL.WhereCondition.Add("StockItem.IsFirstAid = 1");
                        break;
                    case "Not in Store":
                        objSQL.WhereCondition.Add("StockItem.IsNotInStore = 1");
                        break;
                    case "Active":
                        objSQL.WhereCondition.Add("StockItem.IsObsolete = 0");
                        break;
                    case "Issue In SingleUnit":
                        objSQL.WhereCondition.Add("StockItem.IsIssueInSingleUnit = 1");
                        break;
                }
            }
            // searchParams holds only the parameters whose LIKE conditions were added, so each
            // parameter named in the SQL has a matching value.
            DataSet ds = await clConnObj.getDataSetAsync(objSQL.GetSelect, CommandType.Text, searchParams.ToArray());
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                 Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error In Saving";
                return new JsonResult("Error");
            }
        }
        /// <summary>
        /// Without edit permission it returns an empty JSON string before reading the body.
        /// Otherwise it runs the stock-item detail update query for the posted main group and the
        /// user's organisation, and returns the first table of the query's result.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDatas([FromBody] object Obj)
        {
            if (!AllowEdit)
            {
                return new JsonResult("");
            }
            try
            {
            dynamic jsonData = JObject.Parse(Obj.ToString()!);
            string strSql = Queries.StockItemMaster.sqlStockItemDetailUpdate;
            DataSet ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rItemMainGroupId",SqlDbType.BigInt,8,Convert.ToInt32(jsonData.ddlMainGroupId).ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
            });

            await LoadDropDowns();
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                 Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error In Saving";
                return new JsonResult("Error");
            }
        }
        /// <summary>
        /// Runs the formulary query for the posted main group, limited to non-obsolete rows of the
        /// user's organisation, and returns its first table as a JSON array.
        /// </summary>
        public async Task<IActionResult> OnPostMainChanged([FromBody] object Obj)
        {
            try
            {
            dynamic jsonData = JObject.Parse(Obj.ToString()!);
            string strSql1 = Queries.sqlDrugFormulary;
            DataSet ds = await clConnObj.getDataSetAsync(strSql1, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,1, false.ToString()),
                clConnObj.GetSqlParam("@rItemMainGroupId",SqlDbType.Int,jsonData.ddlMainGroupId.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
            );
            await LoadDropDowns();
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                 Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error In Saving";
                return new JsonResult("Error");
            }
        }
    }
}
