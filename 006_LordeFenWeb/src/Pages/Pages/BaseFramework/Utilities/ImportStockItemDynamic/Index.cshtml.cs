/*
 * Imports stock items from an uploaded spreadsheet, and exports reference lists (stock item
 * categories, item sub groups and issue units) as downloadable sheets. OnPostImport finds the
 * uploaded file through the "FileName" session value, reads it into dtExcelData, deletes it, and
 * checks the row count and required columns against a configuration query. For an _Id of 0 or 1 it
 * first sends the codes and names to a database check in CheckEmployeeAvaliblity, which then calls
 * GetStockItemDatasResticative; any other _Id goes straight to that method.
 * GetStockItemDatasResticative turns each row into a StockItem, resolves titles against master
 * tables, and collects every row error in ValidateEmp. Only when ValidateEmp stays empty is the
 * list handed to ImportStockItemService, and every outcome reaches the page through TempData.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using ConfigurationHelper = LordeFen.Infrastructure.Helper.ConfigurationHelper;
using ConnectionStrings = LordeFen.Core.ConnectionStrings;
using ImportEmployees = LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees;
using ImportStockItemDB = LordeFen.Infrastructure.Application.UploadFileDA.ImportStockItemDB;
using ItemSubGroup = LordeFen.Core.Business.MaterialManagementBE.ItemSubGroup;
using XMLConversion = LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities.XMLConversion;
using SecuritySession = LordeFen.SessionHelper.SecuritySession;
using StockItem = LordeFen.Core.Business.MaterialManagementBE.StockItem;
using CommonMaster = LordeFen.Core.Framework.UtilityBE.CommonMaster;
using ExportToExcelCommon = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon;
using ItemSubGroupDB = LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA.ItemSubGroupDB;
using InventoryPlanningSession = LordeFen.SessionHelper.InventoryPlanningSession;
using CommonMasterDB = LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.UploadFileDA;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using BaseframeworkScreenId = LordeFen.Core.Framework.BaseFrameworkBE.BaseframeworkScreenId;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportStockItemDynamic
{
    using ImportEmployees = LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees;
    /// <summary>
    /// Razor page models are created per request, so dtExcelData, ValidateEmp and RecordNo only
    /// carry data between the handler methods within a single post.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the number of spreadsheet rows processed before the loop in
        /// GetStockItemDatasResticative stopped; it is compared with the sheet's row count to find
        /// a blank Code row and to build the import summary.
        /// </summary>
        private int RecordNo = 0;
        #region Constructor 
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Env;
        private readonly IHttpContextAccessor context;
        public string ScreenName { get; set; } = default!;
        /// <summary>
        /// The connection options kept in strConnectionString, which every service getter below
        /// uses, come from getconnectionstring over the configuration rather than from the options
        /// passed to the base constructor.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // A failure here is logged and swallowed, so the page model can still be created with
            // Env, strConnectionString, ScreenName or context left at their defaults.
            try
            {
                Env = _environment;
                strConnectionString = getconnectionstring(configuration);
                // SetScreenTitle takes the connection options assigned just above, so this step
                // must stay after that assignment.
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportStockItemDynamic, strConnectionString);
                context = httpContextAccessor;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion
        #region Service Creation
        /// <summary>
        /// Each getter in this region builds a new instance on every access, so nothing is shared
        /// or cached between calls; every clConnObj use in an import gets its own object.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Uses the base class's _httpContextAccessor, while SecurityService below uses the context
        /// field captured in the constructor.
        /// </summary>
        public SecurityCommonFunctionsDB SecurityCommonFunctionsDBObj
        {
            get
            {
                return new SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
            }
        }
        private CommonMasterDB CommonMasterService
        {
            get
            {
                return new CommonMasterDB(strConnectionString);
            }
        }
        private SecurityCommonFunctionsDB SecurityService
        {
            get
            {
                return new SecurityCommonFunctionsDB(strConnectionString, context);
            }
        }
        /// <summary>
        /// Uncached like the other getters; GetStockItemDatasResticative calls it once, only after
        /// every row has passed validation.
        /// </summary>
        public ImportStockItemDB ImportStockItemService
        {
            get
            {
                return new ImportStockItemDB(strConnectionString);
            }
        }
        /// <summary>
        /// Expression-bodied, so the user configuration is read again on every access, including
        /// once for each row in the import loop when the sheet has a NotInStore column.
        /// </summary>
        public bool IsNotInStore => Convert.ToBoolean(ConfigurationHelper
                .GetUserConfigurationValue("InventoryManagement.IsNotInStoreRequired"));
        #endregion
        #region Properties
        /// <summary>
        /// Posted from the form; 0, the value when nothing is posted, and 1 route OnPostImport
        /// through the database check in CheckEmployeeAvaliblity, and any other value skips that
        /// check.
        /// </summary>
        [BindProperty]
        public int _Id { get; set; } = default;
        [BindProperty]
        public string ValidateTemplate { get; set; }
        /// <summary>
        /// Collects every validation message for the current import; an empty string is what lets
        /// the import proceed, and OnPostImport resets it before the row checks append to it.
        /// </summary>
        [BindProperty]
        public string ValidateEmp { get; set; }
        /// <summary>
        /// Holds the parsed sheet; it is set back to null on most rejections, while a successful
        /// import copies it into ExcelData.
        /// </summary>
        [BindProperty]
        public DataSet dtExcelData { get; set; }
        [BindProperty]
        public string hdnSessionid { get; set; }
        /// <summary>
        /// Filled only after a successful import, with the same DataSet that was imported.
        /// </summary>
        [BindProperty]
        public DataSet ExcelData { get; set; }
        /// <summary>
        /// Summary text with the sheet's row count and the number of rows imported, set only on
        /// success.
        /// </summary>
        [BindProperty]
        public string listrecord { get; set; }
        [BindProperty]
        public DataTable _dtStockItemObj { get; set; }
        #endregion
        #region OnGet
        public void OnGet()
        {
            // Packs the organisation and current screen ids into one comma-separated value, for
            // example "12,345" for organisation 12 and screen 345.
            hdnSessionid = SecuritySession.UserProfile.OrgId.ToString() + "," + SecuritySession.UserProfile.CurrentScreenId.ToString();
        }
        #endregion
        #region Onpost events 
        /// <summary>
        /// Post Event for Import.
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPostImport()
        {
            // An exception below is only logged; no TempData message is set for it and the page is
            // returned as it stands.
            try
            {

                string ExceptionErrors = string.Empty;
                ImportEmployees objEmp = new ImportEmployees();
                List<ImportEmployees> ListobjEmp = new List<ImportEmployees>();
                // Parsed with int.Parse, so a missing or non-numeric setting throws and ends in
                // the catch below before any file is read.
                int importLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("StockInward.ImportStockInwardMAXLimit"));
                // The session file name is the only link to the upload; without it the user is
                // asked to select a file.
                if (HttpContext.Session.GetString("FileName") != null)
                {
                    // The upload is expected under the web root in Content/<OrgId>/, using the
                    // file name stored in the session during upload.
                    string sFileName = Env.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + HttpContext.Session.GetString("FileName");
                    // Checks the disk before reading; because a successful read deletes the file,
                    // posting again with the same session name ends in "File not exist".
                    bool FileExist = System.IO.File.Exists(sFileName);
                    if (FileExist && !string.IsNullOrEmpty(sFileName))
                    {
                        DataTable _dtdbtable = new DataTable();
                        // dtExcelData is the sheet that CheckEmployeeAvaliblity and
                        // GetStockItemDatasResticative read later in this request.
                        dtExcelData = ExportToExcelCommon.ReadExcelDataSet(sFileName);
                        // The file is deleted right after reading and before any validation, so
                        // every outcome from here on, a rejection included, needs a fresh upload
                        // to retry.
                        System.IO.File.Delete(sFileName);
                        string str1 = string.Empty;
                        // A null result, no tables, or no rows in the first table all count as an
                        // empty upload; only the first table is used anywhere in the import.
                        if (dtExcelData == null || dtExcelData.Tables.Count <= 0 || dtExcelData.Tables[0].Rows.Count <= 0)
                        {
                            TempData["ErrorMessage"] = "Data not found";
                            dtExcelData = null;
                            return Page();
                        }
                        // The limit is compared with the raw row count, trailing rows included;
                        // with a limit of 500, a sheet of 501 rows is rejected before any database
                        // work.
                        if (dtExcelData.Tables[0].Rows.Count > importLimit)
                        {
                            TempData["ErrorMessage"] = "Only " + importLimit.ToString() + " records allowed! please reduce the number of entries in the sheet";
                            dtExcelData = null;
                            return Page();
                        }
                        if (dtExcelData.Tables[0].Rows.Count > 0)
                        {
                            // Queries.query runs with the name "DynamicStockItemImport" to fetch
                            // this import's column definitions; ValidateImportFields reads each
                            // row's first column as a header name, along with its IsRequired flag.
                            string strSql = Queries.query;
                            var _dtMaster = await clConnObj.getDataSetAsync(strSql, CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "DynamicStockItemImport"));
                            DataSet dtdbtable = _dtMaster;
                            // Assigning rather than appending discards any posted value, so
                            // ValidateEmp starts each import with only the header errors.
                            ValidateEmp = ValidateImportFields(dtdbtable, dtExcelData);
                            // The generic file checks from ExportToExcelCommon are appended; any
                            // non-empty result stops the import before a single row is read.
                            ValidateEmp += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                            if (ValidateEmp != "")
                            {
                                TempData["ErrorMessage"] = ValidateEmp;
                                return Page();
                            }
                            else
                            {
                                // Values 0 and 1 go through CheckEmployeeAvaliblity, which itself
                                // runs the row import when its database check passes.
                                if (_Id == 1 || _Id == 0)
                                {
                                    await CheckEmployeeAvaliblity(dtExcelData);
                                    return Page();
                                }
                            }

                            // Reached only for other _Id values, which skip the database check and
                            // import the rows directly; ValidateEmp is already empty at this
                            // point.
                            if (ValidateEmp == "")
                            {
                                await GetStockItemDatasResticative(dtExcelData);
                                return Page();
                            }
                            else
                            {
                                TempData["ErrorMessage"] = ValidateEmp;
                            }
                        }
                    }
                    else
                    {
                        // Reached when the session holds a file name but no file with that name is
                        // under the organisation's Content folder.
                        TempData["ErrorMessage"] = "File not exist";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please Select File";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// Method for Validate import fields.
        /// </summary>
        /// <param name="dtdbtable">Input dataset</param>
        /// <param name="ds">Input dataset</param>
        /// <returns></returns>
        private string ValidateImportFields(DataSet dtdbtable, DataSet ds)
        {
            // Builds one message per missing required column, each starting with a newline; an
            // empty return means every required column is present.
            string ValidateString = "";
            for (int i = 0; i <= dtdbtable.Tables[0].Rows.Count - 1; i++)
            {
                // The flag is compared as text, so only a value whose ToString() is exactly
                // "True", as a boolean or bit column gives, marks a column required.
                if (dtdbtable.Tables[0].Rows[i]["IsRequired"].ToString() == "True")
                {
                    // The expected header is trimmed before the lookup, so spaces around names in
                    // the configuration do not matter, but the sheet's own headers are matched as
                    // they stand.
                    if (!ds.Tables[0].Columns.Contains((dtdbtable.Tables[0].Rows[i][0].ToString()).Trim()))
                    {

                        // For a missing required "Code" column this adds a newline followed by
                        // "Code Column must be required !".
                        ValidateString = ValidateString + Environment.NewLine + dtdbtable.Tables[0].Rows[i][0] + " Column must be required !";
                    }
                }
            }
            return ValidateString;
        }
        /// <summary>
        /// function for export Stock Item Category
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPostExportStockItemCategory()
        {

            // Errors from the lookups are caught below, which sets "Error on loading data" and
            // returns the page instead of a file.
            try
            {
                List<CommonMaster> Cmasters = new List<CommonMaster>();
                List<CommonMaster> Cmasterslist = new List<CommonMaster>();
                CommonMaster Cmaster = new CommonMaster();
                // The master to export is found through a fixed menu id; the returned ScreenId
                // becomes the MenuID that GetMasterDetails uses to load the master definition.
                var Scresns = await SecurityService.GetScreenByMenuId(15101055, 0);
                Cmaster.MenuID = Scresns.ScreenId;
                Cmaster = await CommonMasterService.GetMasterDetails(Cmaster);
                // A null definition means there is nothing to export, and the user sees "No Record
                // Found".
                if (Cmaster != null)
                {
                    // The organisation comes from the session, and code and description are set to
                    // "*", the same values GetAvailableItemSubGroup passes for its list query.
                    Cmaster.OrgId = SecuritySession.UserProfile.OrgId;
                    Cmaster.MasterCode = "*";
                    Cmaster.MasterDescription = "*";

                    // BuildQuery returns the master's entries; an empty list still produces a file
                    // holding only the Title header.
                    List<CommonMaster> objList = await CommonMasterService.BuildQuery(Cmaster);
                    string fileName = string.Empty;
                    fileName = "StockItemCategory.xls";
                    var sb = new StringBuilder();
                    DataSet ds = new DataSet();
                    DataTable dtTableEmp = new DataTable();
                    dtTableEmp.Columns.Add("Title");
                    foreach (CommonMaster obj in objList)
                    {
                        // Only RemarkField is written, one entry per row under the single Title
                        // column.
                        dtTableEmp.Rows.Add(obj.RemarkField);
                    }
                    ds.Tables.Add(dtTableEmp);
                    // The DataSet is turned into bytes and sent with the "application/text"
                    // content type under an .xls file name.
                    byte[] byeData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                    return File(byeData, "application/text", fileName);
                }
                else
                {
                    TempData["ErrorMessage"] = "No Record Found";
                }

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// function for export Stock Item SubGroup. 
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPostExportStockItemSubGroup()
        {
            try
            {
                // Fills InventoryPlanningSession.ItemSubGroupMaster_ItemSubGroupDataList, which
                // the lines below read back, so this call must come first.
                await GetAvailableItemSubGroup();
                string fileName = string.Empty;
                fileName = "StockItemSubGroup.xls";
                // The list is read from the session rather than returned, so it is the value
                // GetAvailableItemSubGroup has just stored.
                List<ItemSubGroup> objItemSubGroupList = InventoryPlanningSession.ItemSubGroupMaster_ItemSubGroupDataList;
                DataSet ds = new DataSet();
                DataTable dtTableEmp = new DataTable();
                dtTableEmp.Columns.Add("Name");
                dtTableEmp.Columns.Add("Item Main Group");

                // Each sub group becomes one row holding its name and its main group name.
                foreach (ItemSubGroup obj in objItemSubGroupList)
                {
                    dtTableEmp.Rows.Add(obj.Name, obj.ItemMainGroupName);
                }
                ds.Tables.Add(dtTableEmp);
                // Unlike the two master exports, an empty list here gives "No Records Found"
                // instead of a file with headers only.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // A failure while building the file is only logged; the method then falls
                    // through and returns the page with no message.
                    try
                    {
                        byte[] byeData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                        return File(byeData, "application/text", fileName);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, ex.Message);
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                }

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// function for export Issue UOM
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPostExportIssueUOM()
        {

            try
            {
                List<CommonMaster> Cmasters = new List<CommonMaster>();
                List<CommonMaster> Cmasterslist = new List<CommonMaster>();
                CommonMaster Cmaster = new CommonMaster();
                // Follows the same flow as OnPostExportStockItemCategory with a different fixed
                // menu id and file name, so the Title column is filled from this master's
                // RemarkField values.
                var Scresns = await SecurityService.GetScreenByMenuId(15101014, 0);
                Cmaster.MenuID = Scresns.ScreenId;
                Cmaster = await CommonMasterService.GetMasterDetails(Cmaster);
                if (Cmaster != null)
                {
                    Cmaster.OrgId = SecuritySession.UserProfile.OrgId;
                    Cmaster.MasterCode = "*";
                    Cmaster.MasterDescription = "*";

                    List<CommonMaster> objList = await CommonMasterService.BuildQuery(Cmaster);
                    string fileName = string.Empty;
                    fileName = "IssueUOMMaster.xls";
                    var sb = new StringBuilder();
                    DataSet ds = new DataSet();
                    DataTable dtTableEmp = new DataTable();
                    dtTableEmp.Columns.Add("Title");
                    foreach (CommonMaster obj in objList)
                    {
                        dtTableEmp.Rows.Add(obj.RemarkField);
                    }
                    ds.Tables.Add(dtTableEmp);
                    byte[] byeData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                    return File(byeData, "application/text", fileName);
                }
                else
                {
                    TempData["ErrorMessage"] = "No Record Found";
                }

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            return Page();
        }



        #endregion
        /// <summary>
        /// function to get available item group
        /// </summary>
        /// <returns></returns>
        private async Task GetAvailableItemSubGroup()
        {
            // Code and name of "*" and a main group of 0 are placed in the object given to
            // GetItemSubGroupList; the result is stored in the session rather than returned.
            ItemSubGroup objItemMaster = new ItemSubGroup();
            objItemMaster.Code = "*";
            objItemMaster.Name = "*";
            objItemMaster.ItemMainGroupId = 0;
            // A data access object is built here directly, not through a getter, but with the same
            // connection options.
            ItemSubGroupDB objItemsubgroup = new ItemSubGroupDB(strConnectionString);
            // The list is scoped to the organisation through the session's OrgId.
            InventoryPlanningSession.ItemSubGroupMaster_ItemSubGroupDataList = await objItemsubgroup.GetItemSubGroupList(SecuritySession.UserProfile.OrgId, objItemMaster, true);
        }
        /// <summary>
        /// method for checking Employee Availblity.
        /// </summary>
        /// <param name="objDs"></param>
        private async Task CheckEmployeeAvaliblity(DataSet objDs)
        {
            // Builds an XML text of the sheet's codes and titles, asks a stored procedure to check
            // it, and then either reports the procedure's message or continues with
            // GetStockItemDatasResticative.
            XMLConversion objconver = new XMLConversion();
            string Userid = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder s = new StringBuilder();
            string str = "ImportStockItemCheck";
            // For a sheet whose first two rows have codes, the text becomes <Table>, then one
            // ImportStockItemCheck element with Id = '0' and one with Id = '1', each carrying Code
            // and Title attributes, then </Table>.
            s.Append("<Table>");
            for (int i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
            {
                // Rows with an empty Code are left out, but Id still uses the zero-based row
                // index, so ids can skip numbers; the Name column is read without a check, so a
                // sheet without it throws.
                if (objDs.Tables[0].Rows[i]["Code"].ToString() != "" &&
                    objDs.Tables[0].Rows[i]["Code"].ToString().Length > 0)
                {
                    s.Append("<" + str + " ");
                    // Attribute values are wrapped in single quotes, after Code and Name are
                    // passed through ReplaceXMLSymbols.
                    s.Append("Id = '" + (i).ToString() + "' ");
                    s.Append("Code = '" + objconver.ReplaceXMLSymbols(objDs.Tables[0].Rows[i]["Code"].ToString()) + "' ");
                    s.Append("Title = '" + objconver.ReplaceXMLSymbols(objDs.Tables[0].Rows[i]["Name"].ToString()) + "' ");
                    s.Append("/>");
                }
            }
            s.Append("</Table>");
            s.ToString();
            string ValidatedEmployeeAvaliblity = "";
            if (s.ToString() != "" && s.ToString() != null)
            {
                // The XML is sent as VarChar together with the session's location id, which is
                // also sent as text.
                DataSet msg = await clConnObj.getDataSetAsync("[sHrm].[pImportStockItemValidateFordynamic]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rXml", SqlDbType.VarChar, s.ToString()),
                    clConnObj.GetSqlParam("@locationId", SqlDbType.VarChar, SecuritySession.UserProfile.LocationId.ToString()));
                // Only the first cell of the first result row is read; an empty string there means
                // the check passed.
                if (msg.Tables[0].Rows.Count > 0)
                {
                    // The procedure's "<br/>" separators become newlines, so the message matches
                    // the newline-separated style of ValidateEmp.
                    ValidatedEmployeeAvaliblity = msg.Tables[0].Rows[0][0].ToString().Replace("<br/>", Environment.NewLine);
                }
            }
            // Any message blocks the import, clears dtExcelData and is shown as an error.
            if (ValidatedEmployeeAvaliblity != "")
            {
                dtExcelData = null;
                TempData["ErrorMessage"] = ValidatedEmployeeAvaliblity;
            }
            else
            {
                // OnPostImport only calls this method with an empty ValidateEmp, so this branch
                // continues to the row import.
                if (ValidateEmp == "")
                {
                    await GetStockItemDatasResticative(dtExcelData);
                }
                else
                {
                    TempData["ErrorMessage"] = ValidateEmp;
                    dtExcelData = null;
                }
            }
        }
        /// <summary>
        /// Get Stock Item Datas:Resticative
        /// objDs: Input parameter Dataset
        /// </summary>
        private async Task GetStockItemDatasResticative(DataSet objDs)
        {
            // Loads every lookup table once, then walks the sheet row by row; each problem is
            // appended to ValidateEmp with its line number, and the import call runs only if no
            // row added a message.
            try
            {
                // The schedule and frequency masters are read for IsObsolete = false and are not
                // filtered by organisation, unlike the category, unit, drug instruction and sub
                // group tables.
                bool IsObsolete = false;
                DataSet dsCategory = new DataSet();
                List<StockItem> objEmp = new List<StockItem>();
                // LineNo is increased before each row is read, so the first data row is reported
                // as Line No 2, the spreadsheet row under the header.
                int LineNo = 1;
                int recordnum = 0;

                // Each lookup query returns Id and Title; the row checks match on Title with
                // DataTable.Select and take Id from the first match.
                var dsCategory1 = await clConnObj.getDataSetAsync("select Id,Title from sIp.tStockItemCategoryMaster where OrgId = @rOrgId", CommandType.Text,
                   new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()) });


                var dsUomMaster = await clConnObj.getDataSetAsync("select Id,Title from sFinanceCommon.tStockUomMaster where OrgId = @rOrgId", CommandType.Text,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()) });

                var dsDrugInstruction = await clConnObj.getDataSetAsync("select Id,Title from sExamination.tDrugInstructionMaster where OrgId = @rOrgId", CommandType.Text,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()) });

                var dsDrugSchedule = await clConnObj.getDataSetAsync("select id,Title as 'Title' from sIp.tDrugScheduleMaster where IsObsolete=@rIsObsolete", CommandType.Text, 
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()));
                
                var dsDrugFrequency = await clConnObj.getDataSetAsync("select id,Title as 'Title'  from sIp.tDrugDosageFrequencyMaster where IsObsolete=@rIsObsolete", CommandType.Text, 
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()));

                var dsSubGroup = await clConnObj.getDataSetAsync("select Id,Title from sIp.tItemSubGroupMaster where OrgId = @rOrgId", CommandType.Text, 
                    new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()) });


                // Both callers pass dtExcelData, so objDs and dtExcelData are the same DataSet
                // inside this loop.
                for (int i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
                {
                    // The first row whose trimmed Code is empty ends the loop, and rows after it
                    // are never read; the check after the loop turns this into an error. A sheet
                    // with no Code column throws here and ends in the catch below.
                    if(string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["Code"].ToString().Trim()))
                    {
                        break;
                    }
                    LineNo = LineNo + 1;
                    // recordnum counts the rows that reached this point and is copied into
                    // RecordNo at the end of each pass.
                    recordnum = recordnum + 1;
                    // Each row yields one StockItem, which is added to the list even when a field
                    // failed; the ValidateEmp check after the loop keeps such a list from being
                    // imported.
                    StockItem objImport = new StockItem();
                    objImport.OrgId = SecuritySession.UserProfile.OrgId;
                    objImport.CreatedUserId = SecuritySession.UserProfile.UserId;

                    // Codes longer than 10 characters are reported; accepted codes are stored with
                    // ReplaceSpecialChar applied, so "A&B" becomes "A#amp;B".
                    if (objDs.Tables[0].Columns.Contains("Code"))
                        if (objDs.Tables[0].Rows[i]["Code"].ToString() != "" &&
                           objDs.Tables[0].Rows[i]["Code"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["Code"].ToString().Length > 10)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + LineNo.ToString() + " You cannot Enter Stock Item code More then 10 character.";
                                else ValidateEmp = " Line No  " + LineNo.ToString() + " You cannot Enter Stock Item code More then 10 character.";
                            }
                            else
                                objImport.Code = ReplaceSpecialChar((objDs.Tables[0].Rows[i]["Code"].ToString()));
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + LineNo.ToString() + " Stock Item code Cannot be blank.";
                            else ValidateEmp = " Line No  " + LineNo.ToString() + " Stock Item code Cannot be blank.";
                        }

                    // Name is limited to 200 characters and encoded the same way; a sheet without
                    // a Name column gives every item an empty Title, while an empty cell is an
                    // error.
                    if (objDs.Tables[0].Columns.Contains("Name"))
                    {
                        if (objDs.Tables[0].Rows[i]["Name"].ToString() != "" &&
                              objDs.Tables[0].Rows[i]["Name"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["Name"].ToString().Length > 200)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + LineNo.ToString() + " You cannot Enter Name More then 200 character.";
                                else ValidateEmp = " Line No  " + LineNo.ToString() + " You cannot Enter Name More then 200 character.";
                            }
                            else
                                objImport.Title = ReplaceSpecialChar((objDs.Tables[0].Rows[i]["Name"].ToString()));

                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + LineNo.ToString() + " Name Cannot be blank.";
                            else ValidateEmp = " Line No  " + LineNo.ToString() + " Name Cannot be blank.";
                        }
                    }
                    else
                        objImport.Title = "";

                    // Sub group text is matched against the organisation's sub group titles; a
                    // missing column or an empty cell leaves ItemSubGroupId at its default with no
                    // message.
                    if (objDs.Tables[0].Columns.Contains("SubGroup"))
                        if (objDs.Tables[0].Rows[i]["SubGroup"].ToString() != "" &&
                            objDs.Tables[0].Rows[i]["SubGroup"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["SubGroup"].ToString().Length > 200)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + LineNo.ToString() + " You cannot Enter Sub Group More then 200 character.";
                                else ValidateEmp = " Line No  " + LineNo.ToString() + " You cannot Enter Name Sub Group then 200 character.";
                            }
                            else
                            {
                                // The trimmed text has its single quotes doubled so the Select
                                // filter stays valid, for example O'Neil becomes 'O''Neil', and
                                // ReplaceReverseSpecialChar then decodes forms such as &amp;.
                                DataRow[] dr = dsSubGroup.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar(objDs.Tables[0].Rows[i]["SubGroup"].ToString().Trim().Replace("'", "''")) + "'");
                                if (dr.Length != 0)
                                {
                                    // The untrimmed cell is compared again with the matched title,
                                    // ignoring case; a cell " Tablets" finds "Tablets" through the
                                    // trimmed filter but fails here because " TABLETS" differs
                                    // from "TABLETS", so it is reported as not found.
                                    if (ReplaceReverseSpecialChar(objDs.Tables[0].Rows[i]["SubGroup"].ToString()).ToUpper() != ReplaceReverseSpecialChar(dr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Sub Group Cannot be found.";
                                        else ValidateEmp = "  Line No  " + LineNo.ToString() + " Sub Group Cannot be found.";
                                    }
                                    else
                                        objImport.ItemSubGroupId = Convert.ToInt32(dr[0].ItemArray[0].ToString());
                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Sub Group Cannot be found.";
                                    else ValidateEmp = "  Line No  " + LineNo.ToString() + " Sub Group Cannot be found.";
                                }

                            }
                        }
                    // Category follows the sub group pattern, except that an empty cell sets
                    // StockItemCategoryId to 0 without a message.
                    if (objDs.Tables[0].Columns.Contains("StockItemCategory"))
                    {
                        if (objDs.Tables[0].Rows[i]["StockItemCategory"].ToString() != "" &&
                                 objDs.Tables[0].Rows[i]["StockItemCategory"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["StockItemCategory"].ToString().Length > 200)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + LineNo.ToString() + " You cannot Enter Stock Item Category More then 200 character.";
                                else ValidateEmp = " Line No  " + LineNo.ToString() + " You cannot Enter  Stock Item Category More then 200 character.";
                            }
                            else
                            {
                                DataRow[] dr = dsCategory1.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar(objDs.Tables[0].Rows[i]["StockItemCategory"].ToString().Trim().Replace("'", "''")) + "'");
                                if (dr.Length != 0)
                                {
                                    if (ReplaceReverseSpecialChar(objDs.Tables[0].Rows[i]["StockItemCategory"].ToString()).ToUpper() != ReplaceReverseSpecialChar(dr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Stock Item Category Cannot be found.";
                                        else ValidateEmp = "  Line No  " + LineNo.ToString() + " Stock Item Category Cannot be found.";
                                    }
                                    else
                                        objImport.StockItemCategoryId = Convert.ToInt32(dr[0].ItemArray[0].ToString());

                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Stock Item Category  Cannot be found.";
                                    else ValidateEmp = "  Line No  " + LineNo.ToString() + " Stock Item Category  Cannot be found.";
                                }
                            }
                        }
                        else
                            objImport.StockItemCategoryId = 0;
                    }

                    // Issue unit follows the same pattern against the organisation's unit master;
                    // an empty cell leaves IssueStockUomId unset.
                    if (objDs.Tables[0].Columns.Contains("IssueUOM"))
                    {
                        if (objDs.Tables[0].Rows[i]["IssueUOM"].ToString() != "" &&
                                 objDs.Tables[0].Rows[i]["IssueUOM"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["IssueUOM"].ToString().Length > 200)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + LineNo.ToString() + " You cannot Enter Stock Issue More then 200 character.";
                                else ValidateEmp = " Line No  " + LineNo.ToString() + " You cannot Enter Stock Issue More then 200 character.";
                            }
                            else
                            {
                                DataRow[] dr = dsUomMaster.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar(objDs.Tables[0].Rows[i]["IssueUOM"].ToString().Trim().Replace("'", "''")) + "'");
                                if (dr.Length != 0)
                                {
                                    if (ReplaceReverseSpecialChar(objDs.Tables[0].Rows[i]["IssueUOM"].ToString()).ToUpper() != ReplaceReverseSpecialChar(dr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Stock Issue Uom Cannot be found.";
                                        else ValidateEmp = "  Line No  " + LineNo.ToString() + " Stock Issue Uom Cannot be found.";
                                    }
                                    else
                                        objImport.IssueStockUomId = Convert.ToInt32(dr[0].ItemArray[0].ToString());

                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Stock Issue Uom Cannot be found.";
                                    else ValidateEmp = "  Line No  " + LineNo.ToString() + " Stock Issue Uom Cannot be found.";
                                }
                            }
                        }
                    }

                    // The flag columns take "YES", "1" or "Y" as "True" and "NO", "0" or "N" as
                    // "False", all matched exactly; anything else, such as "yes", becomes an empty
                    // string rather than an error.
                    if (objDs.Tables[0].Columns.Contains("IsDrug"))
                    {
                        if (objDs.Tables[0].Rows[i]["IsDrug"].ToString() != "" &&
                             objDs.Tables[0].Rows[i]["IsDrug"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["IsDrug"].ToString() == "YES" || objDs.Tables[0].Rows[i]["IsDrug"].ToString() == "1" || objDs.Tables[0].Rows[i]["IsDrug"].ToString() == "Y")
                                objImport.IsDrugdetailforDiynamic = "True";
                            else if (objDs.Tables[0].Rows[i]["IsDrug"].ToString() == "NO" || objDs.Tables[0].Rows[i]["IsDrug"].ToString() == "0" || objDs.Tables[0].Rows[i]["IsDrug"].ToString() == "N")
                                objImport.IsDrugdetailforDiynamic = "False";
                            else objImport.IsDrugdetailforDiynamic = "";
                        }
                        else objImport.IsDrugdetailforDiynamic = "";
                    }

                    // Remark allows up to 500 characters and is encoded with ReplaceSpecialChar;
                    // an empty cell stores an empty Reminder.
                    if (objDs.Tables[0].Columns.Contains("Remark"))
                    {
                        if (objDs.Tables[0].Rows[i]["Remark"].ToString() != "" &&
                             objDs.Tables[0].Rows[i]["Remark"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["Remark"].ToString().Length > 500)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + LineNo.ToString() + " You cannot Enter Remark More then 500 character.";
                                else ValidateEmp = " Line No  " + LineNo.ToString() + " You cannot Enter Remark More then 500 character.";
                            }
                            else
                                objImport.Reminder = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Remark"].ToString());
                        }
                        else
                        {
                            objImport.Reminder = "";
                        }
                    }

                    // Uses the same exact-match yes/no mapping as IsDrug.
                    if (objDs.Tables[0].Columns.Contains("AllowDirectIssue"))
                    {
                        if (objDs.Tables[0].Rows[i]["AllowDirectIssue"].ToString() != "" &&
                             objDs.Tables[0].Rows[i]["AllowDirectIssue"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["AllowDirectIssue"].ToString() == "YES" || objDs.Tables[0].Rows[i]["AllowDirectIssue"].ToString() == "1" || objDs.Tables[0].Rows[i]["AllowDirectIssue"].ToString() == "Y")
                                objImport.IsAllowDirectIssueforDiynamic = "True";
                            else if (objDs.Tables[0].Rows[i]["AllowDirectIssue"].ToString() == "NO" || objDs.Tables[0].Rows[i]["AllowDirectIssue"].ToString() == "0" || objDs.Tables[0].Rows[i]["AllowDirectIssue"].ToString() == "N")
                                objImport.IsAllowDirectIssueforDiynamic = "False";
                            else objImport.IsAllowDirectIssueforDiynamic = "";
                        }
                        else objImport.IsAllowDirectIssueforDiynamic = "";
                    }
                    // NotInStore is read only when the column exists and the configuration flag is
                    // on; otherwise the property stays unset even if the sheet has values.
                    if (objDs.Tables[0].Columns.Contains("NotInStore") && IsNotInStore) 
                    {
                        if (objDs.Tables[0].Rows[i]["NotInStore"].ToString() != "" &&
                             objDs.Tables[0].Rows[i]["NotInStore"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["NotInStore"].ToString() == "YES" || objDs.Tables[0].Rows[i]["NotInStore"].ToString() == "1" || objDs.Tables[0].Rows[i]["NotInStore"].ToString() == "Y")
                                objImport.IsNotInStoreforDiynamic = "True";
                            else if (objDs.Tables[0].Rows[i]["NotInStore"].ToString() == "NO" || objDs.Tables[0].Rows[i]["NotInStore"].ToString() == "0" || objDs.Tables[0].Rows[i]["NotInStore"].ToString() == "N")
                                objImport.IsNotInStoreforDiynamic = "False";
                            else objImport.IsNotInStoreforDiynamic = "";
                        }
                        else objImport.IsNotInStoreforDiynamic = "";
                    }
                    // FirstAid uses the same yes/no mapping as the other flag columns.
                    if (objDs.Tables[0].Columns.Contains("FirstAid"))
                    {
                        if (objDs.Tables[0].Rows[i]["FirstAid"].ToString() != "" &&
                             objDs.Tables[0].Rows[i]["FirstAid"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["FirstAid"].ToString() == "YES" || objDs.Tables[0].Rows[i]["FirstAid"].ToString() == "1" || objDs.Tables[0].Rows[i]["FirstAid"].ToString() == "Y")
                                objImport.IsFirstAddforDiynamic = "True";
                            else if (objDs.Tables[0].Rows[i]["FirstAid"].ToString() == "NO" || objDs.Tables[0].Rows[i]["FirstAid"].ToString() == "0" || objDs.Tables[0].Rows[i]["FirstAid"].ToString() == "N")
                                objImport.IsFirstAddforDiynamic = "False";
                            else objImport.IsFirstAddforDiynamic = "";
                        }
                        else objImport.IsFirstAddforDiynamic = "";
                    }
                    // DrawSize must parse as a decimal, so "2.5" is stored as 2.5 while "abc" adds
                    // an error; an empty cell stores 0.
                    if (objDs.Tables[0].Columns.Contains("DrawSize"))
                    {
                        if (objDs.Tables[0].Rows[i]["DrawSize"].ToString() != null &&
                          objDs.Tables[0].Rows[i]["DrawSize"].ToString().Length > 0)
                        {
                            decimal i2;
                            // TryParse only checks the text; the stored value comes from
                            // Convert.ToDecimal on the raw cell.
                            var result = decimal.TryParse(objDs.Tables[0].Rows[i]["DrawSize"].ToString(), out i2);
                            if (result == false)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
									ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " DrawSize must be int or decimal.";
								else ValidateEmp = "  Line No  " + LineNo.ToString() + " DrawSize must be int or decimal.";
							}
                            else
                                objImport.DrawSize = Convert.ToDecimal(objDs.Tables[0].Rows[i]["DrawSize"]);
                        }
                        else
                            objImport.DrawSize = 0.0m;
                    }
                    // DrugDosageQty follows the DrawSize rule, and its value is stored in
                    // DurgDosageQty.
                    if (objDs.Tables[0].Columns.Contains("DrugDosageQty"))
                    {
                        if (objDs.Tables[0].Rows[i]["DrugDosageQty"].ToString() != null &&
                         objDs.Tables[0].Rows[i]["DrugDosageQty"].ToString().Length > 0)
                        {
                            decimal i2;
                            var result = decimal.TryParse(objDs.Tables[0].Rows[i]["DrugDosageQty"].ToString(), out i2);
                            if (result == false)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Drug Dosage Qty must be int or decimal.";
                                else ValidateEmp = "  Line No  " + LineNo.ToString() + " Drug Dosage Qty  must be int or decimal.";
                            }
                            else
                                objImport.DurgDosageQty = Convert.ToDecimal(objDs.Tables[0].Rows[i]["DrugDosageQty"]);
                        }
                        else
                            objImport.DurgDosageQty = 0.0m;
                    }
                    // Frequency titles are matched like sub groups but without
                    // ReplaceReverseSpecialChar, and an empty cell sets DosageFrequencyId to 0.
                    if (objDs.Tables[0].Columns.Contains("DrugDosageFrequency"))
                    {
                        if (objDs.Tables[0].Rows[i]["DrugDosageFrequency"].ToString() != "" &&
                            objDs.Tables[0].Rows[i]["DrugDosageFrequency"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["DrugDosageFrequency"].ToString().Length > 200)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + LineNo.ToString() + " You cannot Enter Drug Dosage Frequency More then 200 character.";
                                else ValidateEmp = " Line No  " + LineNo.ToString() + " You cannot Enter Drug Dosage Frequency More then 200 character.";
                            }
                            else
                            {
                                DataRow[] dr = dsDrugFrequency.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["DrugDosageFrequency"].ToString().Trim().Replace("'", "''") + "'");
                                if (dr.Length != 0)
                                {
                                    // As with sub groups, leading or trailing spaces in the cell
                                    // make this case-insensitive comparison fail.
                                    if (objDs.Tables[0].Rows[i]["DrugDosageFrequency"].ToString().ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Drug Dosage Frequency Cannot be found.";
                                        else ValidateEmp = "  Line No  " + LineNo.ToString() + " Drug Dosage Frequency Cannot be found.";
                                    }
                                    else
                                        objImport.DosageFrequencyId = Convert.ToInt32(dr[0].ItemArray[0].ToString());
                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Drug Dosage Frequency Cannot be found.";
                                    else ValidateEmp = "  Line No  " + LineNo.ToString() + " Drug Dosage Frequency Cannot be found.";
                                }

                            }
                        }
                        else
                            objImport.DosageFrequencyId = 0;
                    }             
                    // Schedule follows the frequency rule against the schedule master, with 0 for
                    // an empty cell.
                    if (objDs.Tables[0].Columns.Contains("DrugDosageSchedule"))
                    {
                        if (objDs.Tables[0].Rows[i]["DrugDosageSchedule"].ToString() != "" &&
                          objDs.Tables[0].Rows[i]["DrugDosageSchedule"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["DrugDosageSchedule"].ToString().Length > 200)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + LineNo.ToString() + " You cannot Enter Drug Dosage Schedule More then 200 character.";
                                else ValidateEmp = " Line No  " + LineNo.ToString() + " You cannot Enter Drug Dosage Schedule More then 200 character.";
                            }
                            else
                            {
                                DataRow[] dr = dsDrugSchedule.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["DrugDosageSchedule"].ToString().Trim().Replace("'", "''") + "'");
                                if (dr.Length != 0)
                                {
                                    if (objDs.Tables[0].Rows[i]["DrugDosageSchedule"].ToString().ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Drug Dosage Schedule Cannot be found.";
                                        else ValidateEmp = "  Line No  " + LineNo.ToString() + " Drug Dosage Schedule Cannot be found.";
                                    }
                                    else
                                        objImport.DrugDosageScheduleId = Convert.ToInt32(dr[0].ItemArray[0].ToString());
                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line  No  " + LineNo.ToString() + " Drug Dosage Schedule Cannot be found.";
                                    else ValidateEmp = "  Line No  " + LineNo.ToString() + " Drug Dosage Schedule Cannot be found.";
                                }

                            }
                        }
                        else
                            objImport.DrugDosageScheduleId = 0;
                    }
                    if (objDs.Tables[0].Columns.Contains("IsBatch"))
                    {
                        if (objDs.Tables[0].Rows[i]["IsBatch"].ToString() != "" &&
                             objDs.Tables[0].Rows[i]["IsBatch"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["IsBatch"].ToString() == "YES" || objDs.Tables[0].Rows[i]["IsBatch"].ToString() == "1" || objDs.Tables[0].Rows[i]["IsBatch"].ToString() == "Y")
                                objImport.IsBatchWiseTrackingforDiynamic = "True";
                            else if (objDs.Tables[0].Rows[i]["IsBatch"].ToString() == "NO" || objDs.Tables[0].Rows[i]["IsBatch"].ToString() == "0" || objDs.Tables[0].Rows[i]["IsBatch"].ToString() == "N")
                                objImport.IsBatchWiseTrackingforDiynamic = "False";
                            else objImport.IsBatchWiseTrackingforDiynamic = "";
                        }
                        else objImport.IsBatchWiseTrackingforDiynamic = "";
                    }
                    if (objDs.Tables[0].Columns.Contains("IsIssueInSingleUnit"))
                    {
                        if (objDs.Tables[0].Rows[i]["IsIssueInSingleUnit"].ToString() != "" &&
                             objDs.Tables[0].Rows[i]["IsIssueInSingleUnit"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["IsIssueInSingleUnit"].ToString() == "YES" || objDs.Tables[0].Rows[i]["IsIssueInSingleUnit"].ToString() == "1" || objDs.Tables[0].Rows[i]["IsIssueInSingleUnit"].ToString() == "Y")
                                objImport.IsIssueInSingleUnitforDiynamic = "True";
                            else if (objDs.Tables[0].Rows[i]["IsIssueInSingleUnit"].ToString() == "NO" || objDs.Tables[0].Rows[i]["IsIssueInSingleUnit"].ToString() == "0" || objDs.Tables[0].Rows[i]["IsIssueInSingleUnit"].ToString() == "N")
                                objImport.IsIssueInSingleUnitforDiynamic = "False";
                            else objImport.IsIssueInSingleUnitforDiynamic = "";
                        }
                        else objImport.IsIssueInSingleUnitforDiynamic = "";
                    }
                    // Tags may be separated by '+' or ','; empty pieces are dropped, so "A+B,,C"
                    // gives three tags.
                    if (objDs.Tables[0].Columns.Contains("Tag") )
                    {
                        string tag = objDs.Tables[0].Rows[i]["Tag"].ToString().Trim();
                        string tagToSeperate = tag.Replace('+', ',');
                        string[] tags = tagToSeperate.Split(new char[] { ',' },StringSplitOptions.RemoveEmptyEntries);
                        int tagCount = tags.Length;
                        if (tagCount > 0)
                        {
                            string conjoinedTags = string.Join(",", tags);
                            string sqlQuery = "[sHrm].[pGetTagMaster]";
                            // The joined list, "A,B,C" in that example, is resolved by a stored
                            // procedure for the session's organisation and location.
                            var tagDataSet = await clConnObj.getDataSetAsync(sqlQuery, CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rseparatedString", SqlDbType.NVarChar, conjoinedTags),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));
                            // The row is accepted only when the procedure returns as many rows as
                            // there are tags, so three tags need three result rows.
                            if (tagCount == tagDataSet.Tables[0].Rows.Count)
                            {
                                // The returned rows are flattened by ConvertDataTableToJSON into
                                // the text stored in TagIdList.
                                objImport.TagIdList = ConvertDataTableToJSON(tagDataSet.Tables[0]);
                            }
                            else
                            {
                                // Unlike the other checks, this one tests only for an empty
                                // string, which is enough because OnPostImport sets ValidateEmp
                                // before calling here.
                                ValidateEmp = ValidateEmp == "" ? "  Line No  " + LineNo + " Tag is not Proper." : ValidateEmp + Environment.NewLine + "  Line No  " + LineNo + " Tag is not Proper.";
                            }
                        }
                    }
                    // The location comes from the session for every item, not from the sheet.
                    objImport.LocationId = SecuritySession.UserProfile.LocationId;
                    objEmp.Add(objImport);
                    // Assigned on every pass, so after the loop RecordNo equals the number of rows
                    // read before the loop ended.
                    RecordNo = recordnum;
                }

                // If the very first row has a blank Code, the list is empty and the method ends
                // without any message.
                if (objEmp.Count > 0)
                {
                    // A count mismatch means the loop stopped at a blank Code; with 10 rows and a
                    // blank fourth row, RecordNo is 3 and the message names Line No 5, the
                    // spreadsheet row of that blank, which also blocks the import.
                    if (dtExcelData.Tables[0].Rows.Count != RecordNo)
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + "" + (RecordNo + 2) + " canot be blank.";
                        else
                            ValidateEmp = " Line No  " + "" + (RecordNo + 2) + " canot be blank.";
                    }
                    // Nothing is saved unless every row passed every check, and the whole list is
                    // then imported in one call.
                    if (ValidateEmp == "")
                    {
                        await ImportStockItemService.ImportStockItemAddForDynamic(objEmp);
                        // Both branches write the sheet's row count and RecordNo, which the
                        // earlier check has already made equal here.
                        if (Convert.ToInt32(objDs.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                        {
                            listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count + "   ,  Total No Records Import : " + RecordNo.ToString();
                        }
                        else
                        {
                            listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count + "  ,  Total No Records Import : " + RecordNo.ToString();
                        }
                        // An audit entry is written only for a positive user id, with the fixed
                        // arguments shown.
                        if (SecuritySession.UserProfile.UserId > 0)
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                (int)BaseframeworkScreenId.Utilities.ImportStockItemDynamic, "Import", 0, "", 3, 2023, false, false);

                        // ExcelData receives the imported sheet, and the success message goes to
                        // TempData.
                        ExcelData = dtExcelData;
                        TempData["Message"] = "Imported Successfully";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = ValidateEmp;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing Code or Name column or a failed lookup query,
                // lands here with its message shown to the user.
                TempData["ErrorMessage"] = "Error on Import Employee Error is : " + ex.Message;
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Serialises each row's ItemArray, then strips the outer brackets and row separators; rows
        /// [5] and [7] serialise as [[5],[7]] and come out as "5,7", and a table with two columns
        /// gives all its values in one flat list.
        /// </summary>
        public string ConvertDataTableToJSON(DataTable dataTable)
        {
            List<object[]> rows = dataTable.AsEnumerable().Select(row => row.ItemArray).ToList();
            string json = JsonSerializer.Serialize(rows);

            // Remove unwanted square brackets and commas
            json = json.Replace("[[", "").Replace("]]", "").Replace("],[", ",");

            // A table with no rows serialises to "[]", which none of the replacements change.
            return json;
        }
        /// <summary>
        /// use for export excel function for replace the special character.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ReplaceSpecialChar(string str)
        {
            // Each character becomes a code starting with "#", so "A&B's" becomes "A#amp;B#39;s";
            // the order of the steps does not matter because no replacement code contains a
            // character that is being replaced.
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        /// <summary>
        /// use for export excel function for replace the reverse special character.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ReplaceReverseSpecialChar(string str)
        {
            // Decodes the "&"-prefixed forms in sequence, so "R&amp;D" becomes "R&D".
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            // This removes any "amp;" left after the first pass, which unwinds double encoding.
            // For example, "&amp;amp;" becomes "&amp;" after the first replace and then "&" here.
            str = str.Replace("amp;", "");
            return str;
        }
    }
}
