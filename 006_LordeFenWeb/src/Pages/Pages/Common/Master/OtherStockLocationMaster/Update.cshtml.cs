/*
 * Backs the edit page for one other stock location. GET only decodes the record id; AJAX handlers
 * then load the record, look up stock items by code or title, save, delete, and validate pasted
 * spreadsheet text. Posted JSON is read dynamically and mapped onto OtherStockLocation models for
 * OtherStockLocationMasterCommon, and its numeric result comes back as JSON alongside TempData
 * messages. Pasted text goes through PasteToGridView, then row checks against the stock-item list,
 * then AddData, which turns validated names into item id, code and name rows for the client grid.
 * The constructor sets up connection strings, screen title, nav id and permissions.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Framework;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Common.Master.OtherStockLocationMaster
{
    /// <summary>
    /// Page model for the update screen; it inherits MasterPageModel, which supplies the HTTP
    /// context accessor and connection-string helpers used in the constructor.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonUtilityDB commonUtilityDB;
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Navigation id read from the query string in the constructor and passed back to the Index
        /// page on redirect.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public long OtherStockLocationMasterId { get; set; }
        [BindProperty, Required]
        public string Code { get; set; }

        [BindProperty, Required]
        public string Title { get; set; }
        [BindProperty]
        public string IsObsolete { get; set; }
        [BindProperty]
        public string IsIntegrateOPD { get; set; }

        [BindProperty]
        public string ItemCode { get; set; }

        [BindProperty]
        public string ItemName { get; set; }
        [BindProperty]
        public string Entry { get; set; }
        [BindProperty]
        public string CopyData { get; set; }

        [BindProperty]
        public Int16 Copy { get; set; }
        [BindProperty]
        public int RowCount { get; set; }

        [BindProperty]
        public string IsUplodedData { get; set; }

        [BindProperty]
        public static string ImportValidation { get; set; }
        [BindProperty]
        public string ValidateTemplate { get; set; }

        [BindProperty]
        public List<ImportOtherStock> ImportOtherStockLocation { get; set; }
        [BindProperty]
        public string TotalNoImport { get; set; }
        [BindProperty]
        public int TotalNoRows { get; set; }
        [BindProperty]
        public int RecordNo { get; private set; }
        [BindProperty]
        public DataTable _dtImportOtherObj { get; private set; }
        [BindProperty]
        public static DataSet MainDS { get; private set; }
        [BindProperty]
        public string ErrorMessage { get; set; }
        [BindProperty]
        public string SuccessMessage { get; set; }
        [BindProperty]
        public bool IsErrorMsg { get; set; }
        [BindProperty]
        public static bool flag { get; set; }

        [BindProperty]
        public static JsonResult MainXmlString { get; set; }

        private readonly IAppCache Cache;
        /// <summary>
        /// Each read builds a new StockTransferRequestDB from the connection strings, so no
        /// instance is shared between handler calls.
        /// </summary>
        public StockTransferRequestDB stockTransferRequestDB
        {
            get
            {
                return new StockTransferRequestDB(strConnectionString);
            }
        }
        /// <summary>
        /// Also rebuilt on every read; this is the object that loads, saves and lists stock items
        /// for the page.
        /// </summary>
        public OtherStockLocationMasterCommon _Common
        {
            get
            {
                return new OtherStockLocationMasterCommon(strConnectionString);
            }
        }
        /// <summary>
        /// A new connection helper per read, used for the raw scalar and data set queries below.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public string message = "";

        /// <summary>
        /// Connection strings come from configuration rather than the injected options, and every
        /// data helper built later uses that value.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            commonUtilityDB = new CommonUtilityDB(strConnectionString);
            Cache = new CachingService();
            ScreenName = SetScreenTitle((int)MaterialManagementScreenId.InventoryPlanning.OtherStockLocationMaster, strConnectionString);
            // A missing or non-numeric query value makes Convert.ToInt32 throw here, while the
            // page model is being built.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        /// <summary>
        /// Sets only the edit and delete flags, both checked against the OtherStockLocationMaster
        /// task.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Procurement.OtherStockLocationMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Procurement.OtherStockLocationMaster, PermissionType.Delete);
        }
        /// <summary>
        /// Returns 0 when both search values are null, when no item matches, or on any error;
        /// otherwise it returns the item's id, code and title. The lookup is limited to the session
        /// user's organisation, store location and location.
        /// </summary>
        public async Task<IActionResult> OnGetItemCode(string ItemCode, string ItemTitle)
        {
            try
            {
                if (ItemCode == null && ItemTitle == null)
                    return new JsonResult(0);
                StockTransferRequestDetail? item = await stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, ItemCode, ItemTitle, SecuritySession.UserProfile.StoreLocationId,SecuritySession.UserProfile.LocationId);
                if (item != null)
                {
                    return new JsonResult(new { itemId = item.Id, itemCodeValue = item.ItemCode, itemTitleValue = item.ItemTitle });
                }
                return new JsonResult(0);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }



        /// <summary>
        /// The id arrives encoded; if decoding or conversion to long fails, the user is sent back
        /// to Index with a Record Not Found message instead of an empty form.
        /// </summary>
        public IActionResult OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                OtherStockLocationMasterId = Convert.ToInt64(Id);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            return Page();
        }

        /// <summary>
        /// Loads the record named by otherstocklocation_id in the posted JSON. On any error the
        /// empty list is still returned, so the client gets [] rather than a failure status.
        /// </summary>
        public async Task<IActionResult> OnPostAssignValuesToControl([FromBody] dynamic DataList)
        {
            List<OtherStockLocation> otherStockLocations = new List<OtherStockLocation>();
            try
            {
                dynamic Datalist = JsonConvert.DeserializeObject(DataList.ToString());
                OtherStockLocation Inputparm = new OtherStockLocation
                {
                    Id = Convert.ToInt32(Datalist.otherstocklocation_id)
                };
                otherStockLocations = await _Common.GetOtherStockLocation(Inputparm);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(otherStockLocations);
        }

        /// <summary>
        /// Result codes: a positive value means saved; -200 means the code already exists; -100
        /// means the name already exists. It stays 0 if anything throws, and that 0 is also what
        /// the client receives.
        /// </summary>
        public async Task<IActionResult> OnPostSaveOrUpdate([FromBody] dynamic DataList)
        {
            long Insert = 0;
            OtherStockLocation Inputparm = new OtherStockLocation();
            try
            {
                dynamic Datalist = JsonConvert.DeserializeObject(DataList.ToString());
                // The posted body holds the header fields at top level and the detail rows as the
                // first element of its nested Datalist array.
                dynamic detailList = Datalist.Datalist[0];
                Inputparm.Id = Convert.ToInt32(Datalist.Id);
                Inputparm.Code = Datalist.Code;
                Inputparm.Title = Datalist.Title;
                Inputparm.IsObsolete = Datalist.IsObsolete;
                Inputparm.IsIntegrateOPD = Datalist.IsIntegrateOPD;
                List<OtherDetailDataList> otherDetailDataLists = new List<OtherDetailDataList>();
                // Each detail row keeps its Id and IsDeleted flag, so one call can add, keep and
                // remove stock item links together.
                foreach (dynamic item in detailList)
                {
                    OtherDetailDataList otherDetailDataList = new OtherDetailDataList();
                    otherDetailDataList.Id = item.Id;
                    otherDetailDataList.StockItemId = item.StockItemId;
                    otherDetailDataList.StockItemCode = item.StockItemCode;
                    otherDetailDataList.StockItemName = item.StockItemName;
                    otherDetailDataList.IsDeleted = item.IsDeleted;
                    otherDetailDataLists.Add(otherDetailDataList);
                }
                Inputparm.OtherDetailDataList = otherDetailDataLists;
                Insert = await _Common.CreateOtherStockLocation(Inputparm);
                if (Insert > 0)
                {
                    // Clears the cached item-title list after a successful save so later reads
                    // reload it.
                    Cache.Remove("Common.ItemTitleAll");
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Procurement.OtherStockLocationMaster, "Update", Convert.ToInt64(Datalist.Id), "Id-" + Convert.ToString(Datalist.Id) + ",Code-" + Convert.ToString(Datalist.Code) + ",Name-" + Convert.ToString(Datalist.Title));
                    TempData["Message"] = "Updated Successfully";
                }
                else if (Insert == -200)
                    TempData["ErrorMessage"] = "Code Already Exists";
                else if (Insert == -100)
                    TempData["ErrorMessage"] = "Name Already Exists";
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(Insert);
        }

        /// <summary>
        /// Returns -101 when the record is referenced, 1 when it is deleted, 0 on failure, or 0 if
        /// an exception occurs before any value is set.
        /// </summary>
        public async Task<IActionResult> OnPostDelete([FromBody] dynamic DataList)
        {
            int IsDeletechk = 0;
            try
            {
                dynamic Datalist = JsonConvert.DeserializeObject(DataList.ToString());
                string strQuery = "";
                // The record id goes in as @rOtherLocationSourceId; a scalar result above zero is
                // treated as an existing reference.
                string ID = await clConnObj.ExecuteSQLScalarAsync(strQuery, CommandType.Text, clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.Int, Convert.ToInt32(Datalist.Id)));

                // Returning here skips DeleteRecord entirely, so a referenced row is never
                // touched.
                if (Convert.ToInt32(ID) > 0)
                {
                    IsDeletechk = -101;
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                    return new JsonResult(IsDeletechk);
                }
                IsDeletechk = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt32(Datalist.Id), "sProcurement.tOtherStockLocationMaster");

                if (IsDeletechk == 1)
                {
                    TempData["Message"] = "Deleted Successsfully";
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Procurement.OtherStockLocationMaster, "Delete", Convert.ToInt32(Datalist.Id), "OtherStockLocationMasterId-" + Datalist.Id.ToString());
                    }
                }
                else if (IsDeletechk == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (IsDeletechk == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(IsDeletechk);
        }

        /// <summary>
        /// Turns tab-separated pasted text into a single table. The first line supplies the column
        /// names and each later non-empty line becomes a row. For example, "Stock Item\nPen\nInk\n"
        /// gives one column named Stock Item with rows Pen and Ink; the trailing empty line is
        /// skipped.
        /// </summary>
        private DataSet PasteToGridView(string copiedContent)
        {
            DataTable dataTable = new DataTable();
            DataSet dsExcel = new DataSet();
            try
            {
                int count = 0;
                foreach (var Row in copiedContent.Split('\n'))
                {
                    // Only the first line is read in this loop; count stops every later line from
                    // adding columns.
                    if (count == 0)
                    {
                        if (!string.IsNullOrEmpty(Row))
                        {
                            int colCount = 0;
                            foreach (var Column in Row.Split('\t'))
                            {
                                // Empty header cells are skipped, so the table may end up with
                                // fewer columns than a data line has cells.
                                if (!string.IsNullOrEmpty(Column))
                                {
                                    dataTable.Columns.Add(Column);
                                    colCount = colCount + 1;
                                }
                            }
                        }
                        count = count + 1;
                    }
                    #region for existing code
                }
                #endregion
                int RowCount = 0;
                foreach (var Row in copiedContent.Split('\n'))
                {
                    // Skips the header line, which was already used for the column names.
                    if (RowCount > 0)
                    {
                        if (!string.IsNullOrEmpty(Row))
                        {
                            dataTable.Rows.Add();
                            int i = 0;
                            foreach (var Cell in Row.Split('\t'))
                            {
                                // Cells are placed by position, so the first cell of a line always
                                // fills the first column.
                                dataTable.Rows[dataTable.Rows.Count - 1][i] = Cell;
                                i = i + 1;
                            };
                        }
                    }
                    RowCount = RowCount + 1;
                }
                dsExcel.Tables.Add(dataTable);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Invalid Sheet, Please Import Proper Sheet";
                MainDS = null;
                MainXmlString = null;
            }
            return dsExcel;
        }
        /// <summary>
        /// Validates up to 100 pasted rows against the stock-item list. If any row fails, the
        /// response holds every row with its message and no data. If all rows pass, it holds the
        /// rows built by AddData and no validation list. The outer object always has both DataList
        /// and ValidateList, each either a JsonResult or null.
        /// </summary>
        public async Task<IActionResult> OnPostValidateCopyData([FromBody] dynamic DataList)
        {
            List<ImportOtherStock> ValidateList = new List<ImportOtherStock>();
            try
            {
                bool checkValidate = false;
                dynamic Datalist = JsonConvert.DeserializeObject(DataList.ToString());


                DataSet ds = this.PasteToGridView(Datalist["CopyData"].ToString());
                // Throws when the paste produced no table, and the outer catch then reports Error
                // on Loading.
                DataTable dt = ds.Tables[0];
                // The full stock item list; each pasted name is matched against its StockItemName
                // column.
                DataSet dsEmployee = await _Common.GetStockItem();





                if (dt != null)
                {


                    string storedProc = StoredProceduresConstantsOCC.SpGetCommonMaster;
                    DataSet functionality = await clConnObj.getDataSetAsync(storedProc, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "ImportOtherlocation") });

                    if (dt.Rows.Count > 0)
                    {
                        // More than 100 rows, or none at all, returns a plain message string
                        // instead of the DataList and ValidateList object.
                        if (dt.Rows.Count <= 100)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                ImportOtherStock import = new ImportOtherStock();
                                string strMessage = "";




                                if ((dt.Rows[i][0].ToString().Trim() != ("" ?? "")) || (dt.Rows[i][0].ToString().Trim() != ("&nbsp;" ?? "")))
                                {
                                    string filterExpressionItemName;
                                    string filterExpressionItemCode;
                                    filterExpressionItemName = ds.Tables[0].Columns[0].ColumnName.ToString();
                                    filterExpressionItemCode = ds.Tables[0].Columns[0].ColumnName.ToString();
                                    // Counts the sheet rows whose first column equals this row's
                                    // value; more than one means a duplicate, and each copy of it
                                    // gets flagged. The column name is bracket-escaped for the
                                    // Select syntax.
                                    DataRow[] dr = ds.Tables[0].Select("[" + filterExpressionItemName.Replace("\\", "\\\\").Replace("]", "\\]") + "] = '" + UndoReplace(dt.Rows[i][0].ToString().Trim()) + "'");
                                    // No match means the name is not a known stock item.
                                    DataRow[] drValiDateItemName = dsEmployee.Tables[0].Select("StockItemName = '" + UndoReplace(dt.Rows[i][0].ToString().Trim()) + "'");

                                    import.StockItemName = dt.Rows[i][0].ToString();
                                    // Messages build up as comma-separated text, so one row can
                                    // carry both the duplicate and the not-found message.
                                    if (dr != null && dr.Length > 1)
                                    {
                                        import.StockItemName = dt.Rows[i][0].ToString();
                                        checkValidate = true;
                                        strMessage += "Duplicate Stock Item Name found in sheet, ";
                                    }
                                    if (drValiDateItemName == null || drValiDateItemName.Length == 0)
                                    {

                                        import.StockItemName = dt.Rows[i][0].ToString();
                                        strMessage += "Stock Item Name not found, "; checkValidate = true;

                                    }

                                }
                                if (strMessage != "")
                                {
                                    import.ErrorMessage = strMessage.Remove(strMessage.Length - 1);
                                    ValidateList.Add(import);
                                }
                                else
                                {
                                    import.ErrorMessage = "";
                                    ValidateList.Add(import);
                                }
                            }
                        }
                        else { message = "Please Copy and Paste only 100 Records."; return new JsonResult(message); }
                    }
                    else { message = "No Record Found"; return new JsonResult(message); }


                    // Rows without errors were added with empty messages; when no row failed, the
                    // list is emptied so the data branch below runs.
                    if (checkValidate == false)
                    {
                        ValidateList.Clear();
                    }
                    JsonResult dataResult = null;
                    if (ValidateList.Count == 0)
                    {

                        // Only reached after every row has matched a stock item name.
                        var r = await AddData(ds, dt);
                        dataResult = new JsonResult(r);
                        JsonResult validateResult = null;
                        return new JsonResult(new { DataList = dataResult, ValidateList = validateResult });
                    }
                    else
                    {
                        JsonResult validateResult = new JsonResult(ValidateList);
                        return new JsonResult(new { DataList = dataResult, ValidateList = validateResult });
                    }





                }


            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }

            // Reached only after an exception, because every successful path returns earlier.
            return Page();
        }


        /// <summary>
        /// Reloads the stock-item list and maps each pasted name to its id, code and name, taken by
        /// column position 0, 1 and 2 of that table. It takes the first match and assumes one
        /// exists, which the validation step has already checked.
        /// </summary>
        public async Task<List<OtherStockLocation>> AddData(DataSet ds, DataTable dt)
        {
            List<OtherStockLocation> otherStockLocations = new List<OtherStockLocation>();

            DataSet dsEmployee = await _Common.GetStockItem();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                OtherStockLocation l = new OtherStockLocation();
                DataRow[] drsIte = dsEmployee.Tables[0].Select("StockItemName = '" + UndoReplace(dt.Rows[i][0].ToString().Trim()) + "'");

                l.StockItemId = Convert.ToInt32(drsIte[0][0]);
                l.StockItemCode = Convert.ToString(drsIte[0][1]);
                l.StockItemName = Convert.ToString(drsIte[0][2]);
                otherStockLocations.Add(l);
            }
            return otherStockLocations;
        }
        /// <summary>
        /// Escapes &amp;, &gt;, ", &lt; and ' into #-prefixed entities, so "A&amp;B's" becomes
        /// "A#amp;B#39;s". The result has no single quote and can sit inside the quoted Select
        /// filter literals; lookups compare this encoded text with the StockItemName column.
        /// </summary>
        private string UndoReplace(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        /// <summary>
        /// One row of validation feedback sent to the client: the pasted stock item name and its
        /// error text, which is empty when the row passed.
        /// </summary>
        public class ImportOtherStock
        {
            public string Validation { get; set; }
            public string ErrorMessage { get; set; }
            public string StockItemName { get; set; }
            public ImportOtherStock()
            {

            }
        }
    }
}
