/*
 * Serves the page for creating an other-stock-location record: a code, a title, two flag strings
 * and a list of stock items. Items are added one at a time through the item lookup, or in bulk by
 * pasting tab-separated text that is validated before it is loaded. Pasted text is turned into a
 * DataTable by PasteToGridView. Its first column is checked for duplicates and matched by name
 * against the stock item set from GetStockItem. AddData then resolves the matched rows to ids and
 * codes. The save handler posts the whole record in one call and, when the returned status is
 * positive, writes an audit entry.
 */
#region Using Directives

using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;

#endregion Using Directives

namespace LordeFen.Web.Pages.Pages.Common.Master.OtherStockLocationMaster
{
    #region Class Definition

    public class CreateModel : MasterPageModel
    {
        #region Private Fields

        private readonly IOptions<ConnectionStrings> strConnectionString;

        #endregion Private Fields

        #region Protected Fields

        public string ScreenName { get; set; }

        #endregion Protected Fields

        #region Public Constructors

        /// <summary>
        /// The injected options go only to the base class; this page's own connection string is
        /// re-read from configuration. The screen title, the navigation id from the query string
        /// and the create permission are all resolved here, so they are set before any handler
        /// runs.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.OtherStockLocationMaster, strConnectionString);

            hdnNavId = System.Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        #endregion Public Constructors

        #region Public Properties

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        public bool AllowCreate { get; set; }

        #endregion Public Properties

        #region Bind Properties

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [Required]
        [BindProperty]
        public string Code { get; set; }

        [Required]
        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public string IsObsolete { get; set; }

        [BindProperty]
        public string IdValidateTemplate { get; set; }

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
        public short Copy { get; set; }

        [BindProperty]
        public int RowCount { get; set; }

        [BindProperty]
        public string IsUplodedData { get; set; }

        [BindProperty]
        public static string ErrorValidation { get; set; }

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

        [BindProperty]
        public List<ImportOtherStock> ValidateList { get; set; }

        #endregion Bind Properties

        #region Private Properties

        /// <summary>
        /// Each read of this property, and of the two below, builds a new data-access object over
        /// the same connection string; nothing is cached between calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public OtherStockLocationMasterCommon _Common
        {
            get { return new(strConnectionString); }
        }

        public StockTransferRequestDB stockTransferRequestDB { get { return new StockTransferRequestDB(strConnectionString); } }

        #endregion Private Properties

        #region Private Methods

        /// <summary>
        /// Sets only AllowCreate; AllowEdit and AllowDelete keep their default of false. If the
        /// permission lookup throws, the error is logged and AllowCreate stays false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.InventoryManagement.OtherStockLocationMaster + 126, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Answers the item lookup with a JSON object {ID, Item, Title}, or with the number 0 in
        /// three cases: both arguments are null, no item matches, or the lookup throws. The query
        /// is scoped to the signed-in user's organisation, store location and location. If only one
        /// of code or title is given, that value is still passed on.
        /// </summary>
        public async Task<IActionResult> OnGetItemCode(String ItemCode, String ItemTitle)
        {
            try
            {
                if (ItemCode == null && ItemTitle == null)
                {
                    return new JsonResult(0);
                }
                else
                {
                    StockTransferRequestDetail? stockItem = await stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, ItemCode, ItemTitle, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                    if (stockItem != null)
                    {
                        var item = new
                        {
                            ID = stockItem.Id,
                            Item = stockItem.ItemCode,
                            Title = stockItem.ItemTitle
                        };

                        return new JsonResult(item);
                    }
                    else
                    {
                        return new JsonResult(0);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }

        #region Save New Location
        /// <summary>
        /// Expects a body of the form {Code, Title, IsObsolete, IsIntegrateOPD, Datalist:
        /// [[{StockItemId, StockItemCode, StockItemName}, ...]]}. Only the first element of
        /// Datalist is read as the detail rows. Returns the status from the create call, or 0 if
        /// any step throws, because status keeps its initial value.
        /// </summary>
        public async Task<IActionResult> OnPostSaveOrUpdate([FromBody] object DataList)
        {
            long status = 0;
            OtherStockLocation create = new OtherStockLocation();
            try
            {
                dynamic data = JsonConvert.DeserializeObject(DataList.ToString());
                {
                    dynamic detailData = data.Datalist[0];
                    create.Code = data.Code;
                    create.Title = data.Title;
                    create.IsObsolete = data.IsObsolete;
                    create.IsIntegrateOPD = data.IsIntegrateOPD;
                    List<OtherDetailDataList> OtherDetailDataLists = new List<OtherDetailDataList>();
                    foreach (var item in detailData)
                    {
                        OtherDetailDataList ODataList = new OtherDetailDataList();
                        ODataList.StockItemId = item.StockItemId;
                        ODataList.StockItemCode = item.StockItemCode;
                        ODataList.StockItemName = item.StockItemName;
                        // Every detail row of a new location is saved as not deleted.
                        ODataList.IsDeleted = false;
                        OtherDetailDataLists.Add(ODataList);
                    }
                    create.OtherDetailDataList = OtherDetailDataLists;
                }
                status = await _Common.CreateOtherStockLocation(create);

                // A positive status counts as success. Only then is the cached item-title list
                // dropped, the audit entry written with the code and name, and the success message
                // queued.
                if (status > 0)
                {
                    Cache.Remove("Common.ItemTitleAll");
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.TaskId.InventoryManagement.OtherStockLocationMaster + 126, "Create", 0, "Code-" + System.Convert.ToString(data.Code) + ",Name-" + System.Convert.ToString(data.Title));
                    TempData["Message"] = "Created Successfully";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(status);
        }
        #endregion

        /// <summary>
        /// Splits pasted spreadsheet text on newlines into rows and on tabs into cells. The first
        /// non-skipped line becomes the column headers and every later non-empty line becomes a
        /// data row. Example: "Name\nBolt\nNut" gives one column "Name" with rows "Bolt" and "Nut".
        /// </summary>
        private DataSet PasteToGridView(string copiedContent)
        {
            DataTable tempTable = new DataTable();
            DataSet mainDataSet = new DataSet(); // Initialize a new DataSet

            try
            {
                int splitLength = 0;
                foreach (string line in copiedContent.Split('\n'))
                {
                    // The first line is always consumed as the header line. If it is empty, the
                    // table gets no columns, and the first data cell then throws.
                    if (splitLength == 0)
                    {
                        if (!string.IsNullOrEmpty(line))
                        {
                            int colItem = 0;
                            foreach (string item in line.Split('\t'))
                            {
                                // Empty header cells are skipped. A data row with more cells than
                                // there are named headers then throws on the extra cell, which
                                // lands in the catch below.
                                if (!string.IsNullOrEmpty(item))
                                {
                                    tempTable.Columns.Add(item);
                                    colItem++;
                                }
                            }
                        }
                        splitLength++;
                    }
                }

                int rowItem = 0;
                foreach (string row in copiedContent.Split('\n'))
                {
                    // The header line is skipped by its position (rowItem 0), not by its content,
                    // so this matches the line used for columns above.
                    if (rowItem > 0 && !string.IsNullOrEmpty(row)) // Skip the first row (header row)
                    {
                        tempTable.Rows.Add();
                        int rowcellItem = 0;
                        foreach (string cell in row.Split('\t'))
                        {
                            tempTable.Rows[tempTable.Rows.Count - 1][rowcellItem] = cell;
                            rowcellItem++;
                        }
                    }
                    rowItem++;
                }

                mainDataSet.Tables.Add(tempTable); // Add the populated DataTable to the DataSet
            }
            catch (Exception ex)
            {

                // On failure the table is never added. The returned DataSet then has no tables,
                // and the shared MainDS and MainXmlString are cleared.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Invalid Sheet, Please Import Proper Sheet";
                MainDS = null;
                MainXmlString = null;

            }


            return mainDataSet;

        }

        #region Copy Validate
        /// <summary>
        /// Validates pasted item names before they are loaded. The body carries a CopyData string.
        /// Accepted sizes are 1 to 100 data rows; an empty paste answers "No Record Found", and
        /// more than 100 answers the limit message. When every row passes, the reply is
        /// {ValidateResult: resolved items, PropertyMasterList: null}. Otherwise it is
        /// {ValidateResult: null, PropertyMasterList: every row with its error text}, so the client
        /// tells the two apart by which field is null.
        /// </summary>
        public async Task<IActionResult> OnPostValidateCopyData([FromBody] object DataList)
        {
            List<ImportOtherStock> _ValidateList = new List<ImportOtherStock>();
            try
            {
                Boolean checkValidate = false;
                dynamic CopyDataArray = JsonConvert.DeserializeObject(DataList.ToString());
                DataSet ds = PasteToGridView(CopyDataArray.CopyData.ToString());
                DataTable dt = ds.Tables[0];
                // Loads the full stock item set once; every pasted row is matched against it by
                // exact StockItemName.
                DataSet dsEmployee = await _Common.GetStockItem();


                if (dt != null)
                {
                    string sqlquery = StoredProceduresConstantsOCC.SpGetCommonMaster;
                    DataSet ds1 = await clConnObj.getDataSetAsync(sqlquery, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "ImportOtherlocation") });

                    DataSet dsColumnConfig = ds1;

                    if (dt.Rows.Count > 0)
                    {
                        if (dt.Rows.Count <= 100)
                        {
                            for (int k = 0; k < dt.Rows.Count; k++)
                            {
                                ImportOtherStock IoSt = new ImportOtherStock();
                                string ErrMsg = "";
                                if (dt.Rows[k][0].ToString().Trim() != "" || dt.Rows[k][0].ToString().Trim() != "&nbsp;")
                                {
                                    string colSI = ds.Tables[0].Columns[0].ColumnName.ToString();
                                    string colNr = ds.Tables[0].Columns[0].ColumnName.ToString();
                                    // Looks for rows whose first-column value equals this one
                                    // after entity undoing and trimming. The column name is
                                    // bracket-escaped and quotes are doubled so the filter
                                    // expression stays valid. More than one hit means the name
                                    // appears twice or more in the paste. Example: "Bolt" pasted
                                    // on two rows matches 2 and both are flagged.
                                    DataRow[] dtrw = ds.Tables[0].Select("[" + colSI.Replace("\\", "\\\\").Replace("]", "\\]") + "] = '" + UndoReplace(dt.Rows[k][0].ToString().Trim()).Replace("'", "''") + "'");

                                    // Single quotes are doubled because the name is embedded in a
                                    // DataTable filter string, so a name like O'Ring still filters
                                    // correctly.
                                    DataRow[] dtrwEmployee = dsEmployee.Tables[0].Select("StockItemName = '" + UndoReplace(dt.Rows[k][0].ToString().Trim()).Replace("'", "''") + "'");

                                    IoSt.StockItemName = dt.Rows[k][0].ToString();
                                    if (dtrw.ToString() != null && dtrw.Length > 1)
                                    {
                                        IoSt.StockItemName = dt.Rows[k][0].ToString();
                                        checkValidate = true;
                                        ErrMsg += "Duplicate Stock Item Name found in sheet, ";
                                    }
                                    if (dtrwEmployee.ToString() != null && dtrwEmployee.Length > 0)
                                    {
                                        IoSt.StockItemName = dt.Rows[k][0].ToString();
                                    }
                                    else
                                    {
                                        IoSt.StockItemName = dt.Rows[k][0].ToString();
                                        ErrMsg += "Stock Item Name not found, ";
                                        checkValidate = true;
                                    }
                                }

                                // Messages are built as "text, " pairs. Remove drops only the last
                                // character, so "Stock Item Name not found, " is stored as "Stock
                                // Item Name not found,". Rows without errors are still added, with
                                // an empty message.
                                if (ErrMsg != "")
                                {
                                    IoSt.ErrorMessage = ErrMsg.Remove(ErrMsg.Length - 1);
                                    _ValidateList.Add(IoSt);
                                }
                                else
                                {
                                    IoSt.ErrorMessage = "";
                                    _ValidateList.Add(IoSt);
                                }
                            }
                        }
                        else
                        {
                            message = "Please Copy and Paste only 100 Records.";
                            return new JsonResult(message);
                        }
                    }
                    else
                    {
                        message = "No Record Found";
                        return new JsonResult(message);
                    }
                    // checkValidate is set whenever any row gets an error. If none did, the list
                    // is emptied so the count test below takes the success branch.
                    if (checkValidate == false)
                    {
                        _ValidateList.Clear();
                    }
                    JsonResult ValidateResult = null;
                    if (_ValidateList.Count == 0)
                    {
                        // Runs only when every name was found in the stock item set, which is what
                        // makes the first-match indexing in AddData hold.
                        var PropertyMasterlist = await AddData(ds, dt);

                        ValidateResult = new JsonResult(PropertyMasterlist);
                        JsonResult Masterlist = null;

                        var item = new
                        {
                            ValidateResult = ValidateResult,
                            PropertyMasterList = Masterlist
                        };

                        return new JsonResult(item);
                    }
                    else
                    {
                        ValidateResult = null;
                        JsonResult Masterlist = new JsonResult(_ValidateList);

                        var item = new
                        {
                            ValidateResult = ValidateResult,
                            PropertyMasterList = Masterlist,
                        };

                        return new JsonResult(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";

            }
            // Reached when an exception was caught, with the error message queued, or when the
            // parsed table is null.
            return Page();
        }

        /// <summary>
        /// Builds one OtherStockLocation per pasted row from the first stock item whose name
        /// matches the row's first cell. Columns 0, 1 and 2 of that match are read as id, code and
        /// name. Every row must have a match, or indexing [0] throws. The ds argument is not read;
        /// the stock item set is fetched again.
        /// </summary>
        public async Task<List<OtherStockLocation>> AddData(DataSet? ds, DataTable dt)
        {
            List<OtherStockLocation> otherStockLocations = new List<OtherStockLocation>();
            DataSet dsEmployee = await _Common.GetStockItem();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                OtherStockLocation otherobj = new OtherStockLocation();


                DataRow[] dtrwEmployee = dsEmployee.Tables[0].Select("StockItemName = '" + UndoReplace(dt.Rows[i][0].ToString().Trim()).Replace("'", "''") + "'");
                otherobj.StockItemId = Convert.ToInt32(dtrwEmployee[0][0]);
                otherobj.StockItemCode = Convert.ToString(dtrwEmployee[0][1]);
                otherobj.StockItemName = Convert.ToString(dtrwEmployee[0][2]);
                otherStockLocations.Add(otherobj);
            }

            return otherStockLocations;

        }

        #endregion Copy Validate

        /// <summary>
        /// Reads the posted form field whose name is held in IdValidateTemplate and splits it the
        /// same way as PasteToGridView. Here, though, empty header cells are kept as columns.
        /// IdValidateTemplate is then cleared.
        /// </summary>
        public void onchangedata()
        {
            DataTable tempTable = new DataTable();
            string copiedContent = (string)Request.Form[IdValidateTemplate];
            int splitLength = 0;
            foreach (string line in copiedContent.Split('\n'))
            {
                if (splitLength == 0)
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        int colItem = 0;
                        foreach (string item in line.Split('\t'))
                        {
                            tempTable.Columns.Add(item);
                            colItem++;
                        }
                    }
                    splitLength++;
                }
            }
            int rowItem = 0;
            foreach (string row in copiedContent.Split('\n'))
            {
                if (rowItem > 0 && !string.IsNullOrEmpty(row)) // Skip the first row (header row)
                {
                    tempTable.Rows.Add();
                    int rowcellItem = 0;
                    foreach (string cell in row.Split('\t'))
                    {
                        tempTable.Rows[tempTable.Rows.Count - 1][rowcellItem] = cell;
                        rowcellItem++;
                    }
                }
                rowItem++;
            }
            DataSet mainDataSet = new DataSet(); // Initialize a new DataSet
            mainDataSet.Tables.Add(tempTable); // Add the populated DataTable to the DataSet

            IdValidateTemplate = "";
        }

        /// <summary>
        /// Turns HTML entities in pasted text back into characters before names are compared. The
        /// "&amp;amp;" replacement runs first, so "&amp;amp;lt;" becomes "&amp;lt;" and then
        /// "&lt;". The last replacement uses the literal token "&amp;39;" exactly as written.
        /// </summary>
        private string UndoReplace(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            return str;
        }

        #endregion Private Methods

        /// <summary>
        /// One row of validation feedback: the pasted name and its comma-joined error text, which
        /// is empty when the row passed.
        /// </summary>
        public class ImportOtherStock
        {
            public string Validation { get; set; }
            public string ErrorMessage { get; set; }
            public string StockItemName { get; set; }
        }

        #region Member Variables

        /// <summary>
        /// Holds the text returned for rejected pastes, either too many rows or none.
        /// </summary>
        public string message = "";
        /// <summary>
        /// A new CachingService is created for each page instance; the save handler uses it only to
        /// remove the item-title entry.
        /// </summary>
        private IAppCache Cache = new CachingService();//Cache vairable

        #endregion Member Variables
    }

    #endregion Class Definition
}
