/*
 * Razor Pages handlers that add stock items and their opening inward entries in one pass. The data
 * comes either from an uploaded Excel sheet (OnPostImport) or from tab-separated text pasted into
 * the form (OnPostValidate, then LoadDataFromCopy). Both paths check the rows, build an item XML
 * with GetXmlString and save it through ImportStockItemDB.ImportStockItem. They then build an
 * inward XML with GetInwardXmlString and send it to pStockInwardAdd_New. The private Validate
 * field carries row errors between these steps, and each save step runs only while it is empty.
 * Three more handlers export the category, sub group and issue unit lists as .xls files.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.UploadFileDA;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using static LordeFen.Core.Framework.BaseFrameworkBE.BaseframeworkScreenId;
using CommonConvertor = LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportStockItemAndInward
{
    /// <summary>
    /// Razor Pages creates a new page model for each request, so Validate, ValidateGridmsg,
    /// RecordNo and the other fields start empty on every post. Only session values and TempData
    /// carry over between requests.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings read from configuration in the constructor. Every database helper on
        /// this page is built from these, not from the options passed to the base class.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Used for WebRootPath. Uploaded sheets are found under it at Content/{OrgId}/{session
        /// FileName}.
        /// </summary>
        private IWebHostEnvironment Env;
        private IHttpContextAccessor context;

        #region Properties
        /// <summary>
        /// Title text that SetScreenTitle returns for this screen id, set once in the constructor.
        /// </summary>
        public string ScreenName { get; set; }

        [BindProperty]
        public int _Id { get; set; }

        /// <summary>
        /// Raw text pasted into the form. PasteToGridView splits it on line breaks and tabs: the
        /// first line gives the column names and each later non-empty line becomes a row.
        /// </summary>
        [BindProperty]
        public string ValidateTemplate { get; set; }
        /// <summary>
        /// Selected item main group. Both import handlers reject 0 before reading any data, and the
        /// value goes to ImportStockItem as its last argument.
        /// </summary>
        [BindProperty]
        public int MainGroupId { get; set; }

        /// <summary>
        /// Filled by LoadDropDown. Every handler calls that first, so the list has options whenever
        /// the page is shown again.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlMainGroup { get; set; }
        /// <summary>
        /// Error text from the column and file checks in LoadDataFromCopy. If it is non-empty, that
        /// method stops before any XML is built.
        /// </summary>
        public string ValidateEmp { get; set; }
        /// <summary>
        /// Pasted data as a DataSet with one table. OnPostValidate sets it only after all its
        /// checks pass and then hands it to LoadDataFromCopy.
        /// </summary>
        [BindProperty]
        public DataSet dtExcelData { get; set; }
        /// <summary>
        /// Summary text shown after an item save that went through: the total rows in the table and
        /// RecordNo.
        /// </summary>
        [BindProperty]
        public string listrecord { get; set; }
        /// <summary>
        /// Set by GetXmlString to the number of the last row it wrote. This equals the count of
        /// rows before the first row that is blank in columns 0 to 4.
        /// </summary>
        [BindProperty]
        public int RecordNo { get; set; }
        /// <summary>
        /// Rows shown back after ImportStockItem returns a status outside the handled error list.
        /// It is the same DataTable object used to build the inward XML, so the name cleanup that
        /// GetInwardXmlString writes into column 1 also appears here.
        /// </summary>
        [BindProperty]
        public DataTable _dtStockItemObj { get; set; }
        #endregion Properties

        #region Variables
        /// <summary>
        /// Shared error text. GetXmlString, ValidateInwardDetails and GetInwardXmlString append
        /// lines to it, separated by Environment.NewLine. Both import paths go on to each save step
        /// only while it is empty.
        /// </summary>
        private string Validate = "";
        /// <summary>
        /// Messages from ValidateForGrid for the pasted grid. OnPostValidate stops and shows this
        /// text when it is non-empty.
        /// </summary>
        private string ValidateGridmsg = "";
        #endregion Variables

        #region Constructor
        /// <summary>
        /// The injected options go only to the base class; this page reads its own copy through
        /// getconnectionstring. If any step throws, the error is only logged and later assignments,
        /// such as context, stay unset.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString,
          IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                Env = _environment;
                strConnectionString = getconnectionstring(configuration);
                // SetScreenTitle uses the connection settings assigned just above, so these two
                // assignments must stay in this order.
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportStockItemAndInward, strConnectionString);
                context = httpContextAccessor;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion Constructor

        /// <summary>
        /// Each access builds a new clConn. A call such as the one in LoadDropDown, which uses
        /// clConnObj three times, therefore works with three separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Built fresh on each access from the page connection settings and the base class
        /// accessor. The export handlers use it to find a screen id from a menu id.
        /// </summary>
        public SecurityCommonFunctionsDB SecurityCommonFunctionsDBObj
        {
            get
            {
                return new SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
            }
        }

        /// <summary>
        /// Reads the InventoryManagement.IsNotInStoreRequired setting on every access and converts
        /// it with Convert.ToBoolean.
        /// </summary>
        public bool IsNotInStore
        {
            get
            {
                return Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("InventoryManagement.IsNotInStoreRequired"));
            }
        }

        #region Page Load Event
        /// <summary>
        /// This event calls at the time of page load.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // Only the main group list is needed for the first render. A failure is logged and
                // the page renders without options.
                await LoadDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        public async Task LoadDropDown()
        {
            try
            {
                var IsObsolete = false;
                var sql = AppDataQueryService.GetStockItemMainGroup;

                IEnumerable<SelectListItem> RecordCol = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                                                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                                                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
                ddlMainGroup = RecordCol.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Runs the whole upload path and always returns the page, with the outcome in TempData
        /// Message or ErrorMessage. It exits early when there is no main group, no file name in
        /// session, no file on disk, too many rows or an empty sheet. After that, two gates on
        /// Validate decide whether ImportStockItem runs and whether pStockInwardAdd_New runs.
        /// </summary>
        public async Task<ActionResult> OnPostImport()
        {
            DataTable _dt = new DataTable();
            // Upload path. It reads the file named in session from wwwroot/Content/{OrgId}/,
            // checks it, saves the items with ImportStockItem and then the inward rows with
            // pStockInwardAdd_New.
            try
            {
                await LoadDropDown();
                // int.Parse throws on a missing or non-numeric setting. That exception lands in
                // the catch at the end, which shows the generic message.
                int ImportStockInwardMAXLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("StockInward.ImportStockInwardMAXLimit"));
                if (CommonConvertor.CheckNullInt(MainGroupId) == 0)
                {
                    TempData["ErrorMessage"] = "Please select Main Group";
                    return Page();
                }
                var Status = string.Empty;
                // The session value names the uploaded file. With no name, the request ends with
                // "Please import a file first".
                if (HttpContext.Session.GetString("FileName") != null)
                {
                    // The file path uses the same wwwroot/Content/{OrgId}/ layout that
                    // DeleteUploadedFile and IsFileExistOrNot build.
                    string ExcelFilePath = Env.WebRootPath + @"/Content/" + SecuritySession.UserProfile.OrgId.ToString() + @"/" + HttpContext.Session.GetString("FileName");
                    // The path is rebuilt from the session name on each post, so the file must
                    // still be in the organisation's Content folder when Import is posted.
                    bool fileExists = System.IO.File.Exists(ExcelFilePath);
                    if (!fileExists)
                    {
                        TempData["ErrorMessage"] = "File not found!! Check file is uploaded to server and have proper permission to access it";
                        return Page();
                    }

                    if (fileExists == true)
                    {
                        string strXML = string.Empty;
                        string strInwardXML = string.Empty;
                        DataSet dsResult = new DataSet();
                        DataTable dt = new DataTable();
                        dsResult = ExportToExcelCommon.ReadExcelDataSet(ExcelFilePath);
                        dt = dsResult.Tables[0];
                        // The sheet is deleted right after it is read, before any check. Every
                        // later DeleteUploadedFile call in this request finds no file and does
                        // nothing, unless this first delete failed.
                        DeleteUploadedFile();
                        // Rows are counted on the whole first sheet, blank ones included. Example:
                        // with a limit of 500, a sheet of 501 rows stops here.
                        if (dsResult.Tables[0].Rows.Count > ImportStockInwardMAXLimit)
                        {
                            TempData["ErrorMessage"] = "Only " + ImportStockInwardMAXLimit.ToString() + " records allowed! please reduce the number of entries in the sheet";
                            return Page();
                        }
                        // An empty sheet also clears the session file name, so posting Import
                        // again asks for a new upload.
                        if (dsResult == null || dsResult.Tables.Count <= 0 || dsResult.Tables[0].Rows.Count == 0)
                        {
                            TempData["ErrorMessage"] = "No Record Found";
                            HttpContext.Session.Remove("FileName");
                            return Page();
                        }


                        else
                        {
                            if (dsResult.Tables[0].Rows.Count > 0)
                            {
                                // The field list stored for the "ImportStockAndInward"
                                // functionality and the read sheet go to ValidateImportFields, and
                                // ValidateImportFile's text is appended. The item XML is built
                                // only when both return empty text.
                                var sql = AppDataQueryService.GetImportScreenFields;
                                DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                                clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.NVarChar, "ImportStockAndInward"));
                                Validate = ExportToExcelCommon.ValidateImportFields(ds, dsResult);
                                Validate += ExportToExcelCommon.ValidateImportFile(dt);
                                if (Validate == "")
                                {
                                    // GetXmlString appends row errors to Validate and, through
                                    // ValidateInwardDetails, inward column errors too. Validate
                                    // must therefore be tested again after this call, which the
                                    // test below does.
                                    strXML = GetXmlString(dt);
                                    _dt = dt;
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = Validate;
                                }
                            }
                            ImportStockItemDB ImportStockItemObj = new ImportStockItemDB(strConnectionString);
                            DataTable dt1 = new DataTable();

                            // Status becomes "1" only when neither the column checks nor
                            // GetXmlString found anything. Otherwise the Validate text is shown in
                            // the else at the end of this block and nothing is saved.
                            if (Validate == null || Validate == "")
                            {
                                Status = "1";
                            }
                            else
                            {
                                Status = "Validate";
                            }

                            if (string.IsNullOrEmpty(Status) || Status == "1")
                            {
                                StatusInfo objstatus = new StatusInfo();

                                // CheckNullInt gives the bound id as an int. The value 0 cannot
                                // arrive here because the top of the handler rejects it.
                                var sInteger = CommonConvertor.CheckNullInt(MainGroupId);

                                // Saves the item XML with the user's organisation, user and
                                // location and the chosen main group. The returned StatusInfo has
                                // a StatusId that picks the message below.
                                StatusInfo objstatus1 = await ImportStockItemObj.ImportStockItem(SecuritySession.UserProfile.OrgId,
                                                       SecuritySession.UserProfile.UserId, strXML,
                                                       SecuritySession.UserProfile.LocationId, sInteger);
                                objstatus = objstatus1;

                                if (Convert.ToInt64(objstatus.StatusId) == -101)
                                {
                                    // StatusText is cleaned for display: it is trimmed, "&#160;"
                                    // and the no-break character become spaces, each space is
                                    // marked as "<>", "><" is dropped so neighbouring markers
                                    // merge, and the remaining marker becomes a space. Example:
                                    // "Pen  Red" becomes "Pen<><>Red", then "Pen<>Red", then "Pen
                                    // Red".
                                    TempData["ErrorMessage"] = "Stock data duplicate Item Found Item Name Like " + objstatus.StatusText.ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                    strXML = "";
                                    DeleteUploadedFile();
                                }
                                if (Convert.ToInt64(objstatus.StatusId) == -105)
                                {
                                    // Same cleanup, but the last step removes the marker instead
                                    // of turning it into a space. So "Pen  Red" ends as "PenRed".
                                    TempData["ErrorMessage"] = "Stock data duplicate code Found code Like " + objstatus.StatusText.ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", "");
                                    strXML = "";
                                    DeleteUploadedFile();
                                }

                                if (Convert.ToInt64(objstatus.StatusId) == -106)
                                {
                                    // From this code on, the first step matches " &#160;"
                                    // including the space before it. The rest of the chain is the
                                    // same as for -101.
                                    TempData["ErrorMessage"] = "Duplicate Name Found of Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                    strXML = "";
                                    DeleteUploadedFile();
                                }
                                if (Convert.ToInt64(objstatus.StatusId) == -107)
                                {
                                    TempData["ErrorMessage"] = "Duplicate Code Found of Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                    strXML = "";
                                    DeleteUploadedFile();
                                }
                                // -108 and -109 share this message text.
                                if (Convert.ToInt64(objstatus.StatusId) == -108)
                                {
                                    TempData["ErrorMessage"] = "IsBatch must be true for Duplicate Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                    strXML = "";
                                    DeleteUploadedFile();
                                }
                                if (Convert.ToInt64(objstatus.StatusId) == -109)
                                {
                                    TempData["ErrorMessage"] = "IsBatch must be true for Duplicate Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                    strXML = "";
                                    DeleteUploadedFile();
                                }
                                // -110 and -111 share this message text.
                                if (Convert.ToInt64(objstatus.StatusId) == -110)
                                {
                                    TempData["ErrorMessage"] = "code, name and subgroup Must be same for Duplicate Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                    strXML = "";
                                    DeleteUploadedFile();
                                }
                                if (Convert.ToInt64(objstatus.StatusId) == -111)
                                {
                                    TempData["ErrorMessage"] = "code, name and subgroup Must be same for Duplicate Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                    strXML = "";
                                    DeleteUploadedFile();
                                }
                                if (Convert.ToInt64(objstatus.StatusId) == -112)
                                {
                                    // -112 reports a repeated batch, and its name is cleaned the
                                    // same way.
                                    TempData["ErrorMessage"] = "Duplicate Batch for Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                    strXML = "";
                                    DeleteUploadedFile();
                                }
                                // Any StatusId outside this list, success included, continues to
                                // the inward step. -201 and -301 are in the list but have no
                                // message of their own, so for them only the else branch's file
                                // delete runs.
                                if (Convert.ToInt64(objstatus.StatusId) != -201 && Convert.ToInt64(objstatus.StatusId) != -106 && Convert.ToInt64(objstatus.StatusId) != -105 && Convert.ToInt64(objstatus.StatusId) != -301
                                     && Convert.ToInt64(objstatus.StatusId) != -101 && Convert.ToInt64(objstatus.StatusId) != -107 && Convert.ToInt64(objstatus.StatusId) != -108
                                     && Convert.ToInt64(objstatus.StatusId) != -109 && Convert.ToInt64(objstatus.StatusId) != -110 && Convert.ToInt64(objstatus.StatusId) != -111
                                     && Convert.ToInt64(objstatus.StatusId) != -112)
                                {
                                    _dtStockItemObj = dsResult.Tables[0];
                                    // Both branches build the same text apart from spacing.
                                    // Example: a sheet of 5 rows with RecordNo 5 gives "List-
                                    // Total Record of Rows : 5 , Total No Records Import : 5".
                                    if (Convert.ToInt32(dsResult.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                                    {
                                        listrecord = "List- Total Record of Rows : " + dsResult.Tables[0].Rows.Count.ToString() + "   ,  Total No Records Import : " + RecordNo.ToString() + "";
                                    }
                                    else
                                    {
                                        listrecord = "List- Total Record of Rows : " + dsResult.Tables[0].Rows.Count.ToString() + "  ,  Total No Records Import : " + RecordNo.ToString() + "";
                                    }

                                    if (Validate == null || Validate == "")
                                    {
                                        // Runs after ImportStockItem, so items written by that
                                        // call can be found by code. A code with no match adds
                                        // "Name Cannot be found." to Validate and blocks the
                                        // inward save below.
                                        strInwardXML = await GetInwardXmlString(dt);
                                    }
                                    else
                                    {
                                        TempData["ErrorMessage"] = Validate;
                                    }
                                    // Tested again because GetInwardXmlString can add errors to
                                    // Validate.
                                    if (Validate == null || Validate == "")
                                    {
                                        DataSet ds = new DataSet();
                                        try
                                        {
                                            // The inward header uses fixed values: remark
                                            // "ItemAndInward", vendor 0, and empty PO and invoice
                                            // references. The inward-by name, store location and
                                            // user come from the session profile, and @rDetail
                                            // carries the inward XML.
                                            var sql1 = "[sProcurement].[pStockInwardAdd_New]";
                                            DataSet DSresult = await clConnObj.getDataSetAsync(sql1, CommandType.StoredProcedure,
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                                clConnObj.GetSqlParam("@rInwardByName", SqlDbType.NVarChar, SecuritySession.UserProfile.DisplayTitle.ToString()),
                                                clConnObj.GetSqlParam("@rToStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, "ItemAndInward"),
                                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, strInwardXML.ToString()),
                                                clConnObj.GetSqlParam("@rPOReference", SqlDbType.NVarChar, string.Empty),
                                                clConnObj.GetSqlParam("@rInvoiceReference", SqlDbType.NVarChar, string.Empty),
                                                clConnObj.GetSqlParam("@rLocationId", SqlDbType.DateTime, SecuritySession.UserProfile.LocationId),
                                                clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, 0)
                                                );
                                            ds = DSresult;
                                        }
                                        catch (Exception ex)
                                        {
                                            Serilog.Log.Error(ex, ex.Message);
                                        }

                                        // The procedure's answer is the first cell of the first
                                        // row. "1" means success; "-300", "-501" and "-502" have
                                        // their own messages; anything else gives "Error on
                                        // Inward". Each non-success branch returns at once, so on
                                        // this path the audit entry below is written only after
                                        // success.
                                        if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "1")
                                        {
                                            TempData["Message"] = "Stock data Successfully imported into system";
                                            strInwardXML = "";
                                            DeleteUploadedFile();
                                        }
                                        else if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-300")
                                        {
                                            TempData["ErrorMessage"] = "Prefix For Stock Inward  has not beed created";
                                            strInwardXML = "";
                                            DeleteUploadedFile();
                                            return Page();
                                        }
                                        else if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-501")
                                        {
                                            TempData["ErrorMessage"] = "Status Quantity not match with Transaction Closing Quantity";
                                            strInwardXML = "";
                                            DeleteUploadedFile();
                                            return Page();
                                        }
                                        else if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-502")
                                        {
                                            // For -502 the message shown is the procedure's own
                                            // text, taken from the second cell.
                                            TempData["ErrorMessage"] = ds.Tables[0].Rows[0][1].ToString();
                                            strInwardXML = "";
                                            DeleteUploadedFile();
                                            return Page();
                                        }
                                        else
                                        {
                                            TempData["ErrorMessage"] = "Error on Inward";
                                            strInwardXML = "";
                                            DeleteUploadedFile();
                                            return Page();
                                        }

                                        // Reached only after the success branch; it sets the same
                                        // message again.
                                        TempData["Message"] = "Stock data Successfully imported into system";
                                    }
                                    else
                                    {
                                        TempData["ErrorMessage"] = Validate;
                                    }
                                    // Audit Log API
                                    if (SecuritySession.UserProfile != null)
                                    {
                                        await AuditHelper.CreateAuditActivityLog(
        SecuritySession.UserProfile.OrgId,
        SecuritySession.UserProfile.UserId,
        SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward, "Import");
                                    }
                                    //Audit Log API
                                }
                                else
                                {
                                    // Reached for the listed error codes. The sheet was already
                                    // deleted right after reading, unless that delete failed, so
                                    // this call usually finds nothing.
                                    DeleteUploadedFile();
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = Validate;
                            }
                            return Page();
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Please upload file";
                        return Page();
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please import a file first";
                    return Page();
                }
            }
            catch (Exception ex)
            {
                // Any exception not handled above ends here with a generic message, including a
                // failed parse of the row limit.
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
                return Page();
            }
        }
        /// <summary>
        /// Removes the uploaded file named in session under wwwroot/Content/{OrgId}/ if it still
        /// exists. A failure is logged, and its message replaces any ErrorMessage already set.
        /// </summary>
        private void DeleteUploadedFile()
        {
            try
            {
                string FullfilePath = Env.WebRootPath + @"/Content/";
                // With no FileName in session the path ends in "/", which names the folder.
                // File.Exists is false for a folder, so nothing is deleted.
                if (System.IO.File.Exists(FullfilePath + SecuritySession.UserProfile.OrgId.ToString() + @"/" + HttpContext.Session.GetString("FileName")) == true)
                {
                    System.IO.File.Delete(FullfilePath + SecuritySession.UserProfile.OrgId.ToString() + @"/" + HttpContext.Session.GetString("FileName"));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Delete uploded file";
            }
        }

        #endregion Page Load Event

        #region Validate Event
        /// <summary>
        /// This event calls at the time of Validate.
        /// </summary>
        public async Task<IActionResult> OnPostValidate()
        {
            // Paste path. It checks the main group and pasted text, turns the text into a table,
            // runs the column and per-row checks and then the row limit. Only when all pass does
            // it hand the data to LoadDataFromCopy, which saves it. Check failures show on the
            // page, while an exception redirects back to Index.
            try
            {
                // The list is reloaded first so that every return below renders with its options.
                await LoadDropDown();
                int ImportExaminationMAXLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("StockInward.ImportStockInwardMAXLimit"));
                // Cleared so that no grid is shown unless LoadDataFromCopy sets it again.
                _dtStockItemObj = null;
                if (CommonConvertor.CheckNullInt(MainGroupId) == 0)
                {
                    TempData["ErrorMessage"] = "Please select Main Group";
                    return Page();
                }
                if (CommonConvertor.CheckNullString(ValidateTemplate) == "")
                {
                    TempData["ErrorMessage"] = "No Data Found Please Copy  Paste Here";
                    return Page();
                }
                // PasteToGridView always returns a DataSet with exactly one table, so dt is not
                // null here even for pasted text without data rows.
                DataSet ds = PasteToGridView(ValidateTemplate);
                DataTable dt = ds.Tables[0];
                string Status = string.Empty;
                if (dt != null)
                {
                    var sql = AppDataQueryService.GetImportScreenFields;
                    DataSet ds1 = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "ImportStockAndInward"));
                    DataSet ds2 = new DataSet();
                    // This local Validate hides the field of the same name. The field, which
                    // GetXmlString fills and LoadDataFromCopy tests, is not touched anywhere in
                    // this method, including the reset to empty further down.
                    string Validate = ExportToExcelCommon.ValidateImportFields(ds1, ds);

                    if (ds != null && ds.Tables.Count > 0 && ds.Tables.Count > 0)
                    {
                        Validate = ExportToExcelCommon.ValidateImportFields(ds1, ds);
                        Validate += ExportToExcelCommon.ValidateImportFile(dt);
                        // Row checks run before the row limit test. Each row costs up to two
                        // database queries: one when it has a code and one when it has a name.
                        await ValidateForGrid(dt);
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "No Data Found Please Copy Paste Here";
                        return Page();
                    }
                    // Column and file errors are shown first. ValidateGridmsg is looked at only
                    // after the row limit passes.
                    if (Validate != "")
                    {
                        TempData["ErrorMessage"] = Validate;
                        return Page();
                    }
                    if (dt.Rows.Count > 0)
                    {
                        // Example: with a limit of 500, 501 pasted data rows stop here. The header
                        // line is not counted.
                        if (dt.Rows.Count > ImportExaminationMAXLimit)
                        {
                            TempData["ErrorMessage"] = "Please " + ImportExaminationMAXLimit.ToString() + " records allowed! please reduce the number of entries while copy and paste.";
                            return Page();
                        }
                        if (ValidateGridmsg != "")
                        {
                            TempData["ErrorMessage"] = ValidateGridmsg;
                            return Page();
                        }
                        else
                        {
                            // The checked data goes to the bound property and then to
                            // LoadDataFromCopy, which saves it.
                            dtExcelData = ds;
                            if (CommonConvertor.CheckNullInt(MainGroupId) > 0)
                            {
                                _dtStockItemObj = null;
                                Validate = "";
                                await LoadDataFromCopy(dtExcelData);
                            }
                            else if (CommonConvertor.CheckNullInt(MainGroupId) == 0)
                            {
                                TempData["ErrorMessage"] = "Please select Main Group.";
                            }
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "No Record Found.";
                    }
                }
                return Page();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }
        /// <summary>
        /// Checks each pasted row against the item rules and two existence lookups, and builds
        /// ValidateGridmsg. Column positions are fixed: 0 code, 1 name, 2 sub group, 3 issue unit,
        /// 11 GST. The messages built here carry no row numbers.
        /// </summary>
        public async Task ValidateForGrid(DataTable dt)
        {
            ValidateGridmsg = "";
            bool isEnableGST = false;
            Helper Helper = new Helper(strConnectionString);

            // The GST rule is read once for the user's organisation and store location. When it is
            // true, the table must have a column named GST and column 11 must be filled in every
            // row.
            isEnableGST = Convert.ToBoolean(Helper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId,
                        Convert.ToInt64(0), "Examination.IsAppliedGST", SecuritySession.UserProfile.StoreLocationId));
            int rowCnt = 0;

            while (rowCnt < dt.Rows.Count)
            {

                string errormsg = "";

                // Only an empty value or exactly one space counts as blank. A value of two spaces
                // goes into the checks below and, after trimming, reaches the lookup as an empty
                // code.
                if (dt.Rows[rowCnt][0].ToString() != "" && dt.Rows[rowCnt][0].ToString() != " ")
                {
                    // Length is measured after Trim, so surrounding spaces do not count toward the
                    // 20-character limit.
                    if (dt.Rows[rowCnt][0].ToString().Trim().Length > 20)
                    {
                        if (errormsg != "")
                        {
                            errormsg = errormsg + Environment.NewLine + "You cannot Enter Code More then 20 character.";
                        }
                        else
                        {
                            errormsg = "You cannot Enter Code More then 20 character.";
                        }

                    }
                    // pGetItemDetailsIsExist is asked by @rCode for the user's location. A first
                    // cell above 0 means a match, and the second cell gives the item name for the
                    // message.
                    var sql = AppDataQueryService.pGetItemDetailsIsExist;
                    DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, dt.Rows[rowCnt][0].ToString().Trim().Replace("&#160;", " ")), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()));
                    if (ds != null && ds.Tables[0].Rows.Count > 0 && Convert.ToDecimal(ds.Tables[0].Rows[0][0]) > 0)
                    {
                        if (errormsg != "")
                        {
                            errormsg = errormsg + Environment.NewLine + "Duplicate Code Found of Item " + ds.Tables[0].Rows[0][1].ToString();
                        }
                        else
                        {
                            errormsg = " Duplicate Code Found of Item " + ds.Tables[0].Rows[0][1].ToString();
                        }
                    }
                    // CheckSpecialChar answers with the strings "true" or "false", not a bool.
                    var result = CheckSpecialChar(dt.Rows[rowCnt][0].ToString().Trim());
                    if (result == "true")
                    {
                        if (errormsg != "")
                        {
                            errormsg = errormsg + Environment.NewLine + " Special characters are not allowed in Item code.";
                        }
                        else
                        {
                            errormsg = " Special characters are not allowed in Item code.";
                        }
                    }
                }
                else
                {
                    if (errormsg != "")
                    {
                        errormsg = errormsg + Environment.NewLine + "Code Cannot be blank.";
                    }
                    else
                    {
                        errormsg = "Code Cannot be blank.";
                    }
                }

                // Column 1, the name, follows the code rules with a 100-character limit but has no
                // special-character check.
                if (dt.Rows[rowCnt][1].ToString() != "" && dt.Rows[rowCnt][1].ToString() != " ")
                {
                    if (dt.Rows[rowCnt][1].ToString().Trim().Length > 100)
                    {
                        if (errormsg != "")
                        {
                            errormsg = errormsg + Environment.NewLine + "You cannot Enter Name More then 100 character.";
                        }
                        else
                        {
                            errormsg = "You cannot Enter Name More then 100 character.";
                        }

                    }
                    // Same query, now by @rTitle, so an existing item with the same name is
                    // reported.
                    var sql = AppDataQueryService.pGetItemDetailsIsExist;
                    DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, dt.Rows[rowCnt][1].ToString().Trim().Replace("&#160;", " ")), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()));
                    if (ds != null && ds.Tables[0].Rows.Count > 0 && Convert.ToDecimal(ds.Tables[0].Rows[0][0]) > 0)
                    {
                        if (errormsg != "")
                        {
                            errormsg = errormsg + Environment.NewLine + "Duplicate Name Found of Item " + ds.Tables[0].Rows[0][1].ToString();
                        }
                        else
                        {
                            errormsg = " Duplicate Name Found of Item " + ds.Tables[0].Rows[0][1].ToString();
                        }
                    }
                }
                else
                {
                    if (errormsg != "")
                    {
                        errormsg = errormsg + Environment.NewLine + "Name Cannot be blank.";
                    }
                    else
                    {
                        errormsg = "Name Cannot be blank.";
                    }
                }

                // Column 2, the sub group, has only blank and length checks and no lookup.
                if (dt.Rows[rowCnt][2].ToString() != "" && dt.Rows[rowCnt][2].ToString() != " ")
                {
                    if (dt.Rows[rowCnt][2].ToString().Trim().Length > 100)
                    {
                        if (errormsg != "")
                        {
                            errormsg = errormsg + Environment.NewLine + "You cannot Enter Sub Group  More then 100 character.";
                        }
                        else
                        {
                            errormsg = "You cannot Enter Sub Group  More then 100 character.";
                        }
                    }
                }
                else
                {
                    if (errormsg != "")
                    {
                        errormsg = errormsg + Environment.NewLine + "Sub Group Cannot be blank.";
                    }
                    else
                    {
                        errormsg = "Sub Group Cannot be blank.";
                    }
                }

                // Unlike columns 0 to 2, a single space here counts as filled, because
                // IsNullOrEmpty is tested before trimming.
                if (!string.IsNullOrEmpty(dt.Rows[rowCnt][3].ToString()))
                {
                    if (dt.Rows[rowCnt][3].ToString().Trim().Length > 100)
                    {
                        if (errormsg != "")
                        {
                            errormsg = errormsg + Environment.NewLine + "You cannot Enter Issue Uom More then 100 character.";
                        }
                        else
                        {
                            errormsg = "You cannot Enter Issue Uom More then 100 character.";
                        }
                    }
                }
                else
                {
                    if (errormsg != "")
                    {
                        errormsg = errormsg + Environment.NewLine + "Issue Uom Cannot be blank.";
                    }
                    else
                    {
                        errormsg = "Issue Uom Cannot be blank.";
                    }
                }

                if (isEnableGST == true)
                {
                    if (!dt.Columns.Contains("GST"))
                    {
                        if (errormsg != "")
                        {
                            errormsg = errormsg + Environment.NewLine + "GST Column must be required !";
                        }
                        else
                        {
                            errormsg = "GST Column must be required !";
                        }
                    }
                    else
                    {
                        // Presence is checked by the column name, but the value is read by
                        // position 11. The GST column must therefore be the twelfth column.
                        if (string.IsNullOrEmpty(dt.Rows[rowCnt][11].ToString()))
                        {
                            if (!string.IsNullOrEmpty(errormsg))
                            {
                                errormsg = errormsg + Environment.NewLine + "GST cannot be blank.";
                            }
                            else
                            {
                                errormsg = "GST cannot be blank.";
                            }
                        }
                    }
                }

                // ValidateGridmsg is replaced, not appended. After the loop it holds the messages
                // of the last row that had any, and it is non-empty whenever any row failed, which
                // is what OnPostValidate tests.
                if (errormsg != "")
                {
                    ValidateGridmsg = errormsg;
                }

                rowCnt++;
            }
        }
        #endregion Validate Event


        #region Upload/Import Event
        /// <summary>
        /// This event calls at the time of Upload.
        /// </summary>
        public async Task LoadDataFromCopy(DataSet dtExcelData)
        {
            // Save step of the paste path, called by OnPostValidate after its checks. It follows
            // the same sequence as OnPostImport: column checks, item XML, ImportStockItem, then
            // inward XML and pStockInwardAdd_New, with results reported through TempData. It
            // returns early on column errors or a failed inward save. Exceptions are logged and
            // shown as a generic message.
            try
            {
                string Status = string.Empty;
                string strInwardXML = string.Empty;
                string strXML = string.Empty;
                DataTable dt = new DataTable();
                dt = dtExcelData.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    var sql = AppDataQueryService.GetImportScreenFields;
                    DataSet ds1 = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "ImportStockAndInward"));
                    // ValidateImportFields gets the whole DataSet and ValidateImportFile its first
                    // table, as in OnPostImport.
                    ValidateEmp = ExportToExcelCommon.ValidateImportFields(ds1, dtExcelData);
                    ValidateEmp += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                    if (ValidateEmp == "")
                    {
                        strXML = GetXmlString(dt);
                    }
                    else
                    {
                        TempData["ErrorMessage"] = ValidateEmp;
                        // Only the parameter is cleared; the bound dtExcelData property keeps the
                        // pasted data.
                        dtExcelData = null;
                        return;
                    }
                }
                ImportStockItemDB ImportStockItemObj = new ImportStockItemDB(strConnectionString);
                DataTable dt1 = new DataTable();

                // Validate here is the field, which starts empty for this request and has just
                // been filled by GetXmlString with row and inward errors.
                if (Validate == null || Validate == "")
                {
                    Status = "1";
                }
                else
                {
                    Status = "Validate";
                }

                // Status is "1" only when GetXmlString found no errors. Otherwise the errors are
                // shown in the else at the end.
                if (string.IsNullOrEmpty(Status) || Status == "1")
                {
                    StatusInfo objstatus = new StatusInfo();
                    var sInteger = CommonConvertor.CheckNullInt(MainGroupId);

                    StatusInfo objstatus1 = await ImportStockItemObj.ImportStockItem(SecuritySession.UserProfile.OrgId,
                                           SecuritySession.UserProfile.UserId, strXML,
                                           SecuritySession.UserProfile.LocationId, sInteger);
                    objstatus = objstatus1;

                    // Status codes and the message cleanup are the same as in OnPostImport.
                    if (Convert.ToInt64(objstatus.StatusId) == -101)
                    {
                        TempData["ErrorMessage"] = "Stock data duplicate Item Found Item Name Like " + objstatus.StatusText.ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";
                        DeleteUploadedFile();
                    }
                    if (Convert.ToInt64(objstatus.StatusId) == -105)
                    {
                        TempData["ErrorMessage"] = "Stock data duplicate code Found code Like " + objstatus.StatusText.ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", "");
                        strXML = "";
                        DeleteUploadedFile();
                    }

                    if (Convert.ToInt64(objstatus.StatusId) == -106)
                    {
                        TempData["ErrorMessage"] = "Duplicate Name Found of Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";
                        DeleteUploadedFile();
                    }
                    if (Convert.ToInt64(objstatus.StatusId) == -107)
                    {
                        TempData["ErrorMessage"] = "Duplicate Code Found of Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";
                        DeleteUploadedFile();
                    }
                    if (Convert.ToInt64(objstatus.StatusId) == -108)
                    {
                        TempData["ErrorMessage"] = "IsBatch must be true for Duplicate Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";
                        DeleteUploadedFile();
                    }
                    if (Convert.ToInt64(objstatus.StatusId) == -109)
                    {
                        TempData["ErrorMessage"] = "IsBatch must be true for Duplicate Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";
                        DeleteUploadedFile();
                    }
                    if (Convert.ToInt64(objstatus.StatusId) == -110)
                    {
                        TempData["ErrorMessage"] = "code, name and subgroup Must be same for Duplicate Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";
                        DeleteUploadedFile();
                    }
                    if (Convert.ToInt64(objstatus.StatusId) == -111)
                    {
                        TempData["ErrorMessage"] = "code, name and subgroup Must be same for Duplicate Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";
                        DeleteUploadedFile();
                    }
                    if (Convert.ToInt64(objstatus.StatusId) == -112)
                    {
                        TempData["ErrorMessage"] = "Duplicate Batch for Item " + objstatus.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";
                        DeleteUploadedFile();
                    }
                    // Statuses outside this list go on to the inward step, and _dtStockItemObj
                    // then shows the pasted rows.
                    if (Convert.ToInt64(objstatus.StatusId) != -201 && Convert.ToInt64(objstatus.StatusId) != -106 && Convert.ToInt64(objstatus.StatusId) != -105 && Convert.ToInt64(objstatus.StatusId) != -301
                         && Convert.ToInt64(objstatus.StatusId) != -101 && Convert.ToInt64(objstatus.StatusId) != -107 && Convert.ToInt64(objstatus.StatusId) != -108
                         && Convert.ToInt64(objstatus.StatusId) != -109 && Convert.ToInt64(objstatus.StatusId) != -110 && Convert.ToInt64(objstatus.StatusId) != -111
                         && Convert.ToInt64(objstatus.StatusId) != -112)
                    {
                        _dtStockItemObj = dtExcelData.Tables[0];
                        if (Convert.ToInt32(dtExcelData.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                        {
                            listrecord = "List- Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count.ToString() + "   ,  Total No Records Import : " + RecordNo.ToString() + "";

                        }
                        else
                        {
                            listrecord = "List- Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count.ToString() + "  ,  Total No Records Import : " + RecordNo.ToString() + "";
                        }
                        if (Validate == null || Validate == "")
                        {
                            // Called after ImportStockItem, so codes saved by that call can be
                            // found by the lookup inside.
                            strInwardXML = await GetInwardXmlString(dt);
                        }
                        else
                        {
                            TempData["ErrorMessage"] = Validate;
                        }
                        if (Validate == null || Validate == "")
                        {
                            DataSet ds = new DataSet();
                            try
                            {
                                var sql1 = "[sProcurement].[pStockInwardAdd_New]";
                                // Same header values as in OnPostImport.
                                DataSet DSresult = await clConnObj.getDataSetAsync(sql1, CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                    clConnObj.GetSqlParam("@rInwardByName", SqlDbType.NVarChar, SecuritySession.UserProfile.DisplayTitle.ToString()),
                                    clConnObj.GetSqlParam("@rToStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, "ItemAndInward"),
                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                    clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, strInwardXML.ToString()),
                                    clConnObj.GetSqlParam("@rPOReference", SqlDbType.NVarChar, string.Empty),
                                    clConnObj.GetSqlParam("@rInvoiceReference", SqlDbType.NVarChar, string.Empty),
                                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.DateTime, SecuritySession.UserProfile.LocationId),
                                    clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, 0)
                                    );
                                ds = DSresult;
                            }
                            catch (Exception ex)
                            {
                                Serilog.Log.Error(ex, ex.Message);
                            }

                            // As in OnPostImport, a failed inward save returns at once and skips
                            // the audit entry.
                            if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "1")
                            {
                                TempData["Message"] = "Stock data Successfully imported into system";
                                strInwardXML = "";
                                DeleteUploadedFile();
                            }
                            else if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-300")
                            {
                                TempData["ErrorMessage"] = "Prefix For Stock Inward  has not beed created";
                                strInwardXML = "";
                                DeleteUploadedFile();
                                return;
                            }
                            else if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-501")
                            {
                                TempData["ErrorMessage"] = "Status Quantity not match with Transaction Closing Quantity";
                                strInwardXML = "";
                                DeleteUploadedFile();
                                return;
                            }
                            else if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-502")
                            {
                                TempData["ErrorMessage"] = ds.Tables[0].Rows[0][1].ToString();
                                strInwardXML = "";
                                DeleteUploadedFile();
                                return;
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "Error on Inward";
                                strInwardXML = "";
                                DeleteUploadedFile();
                                return;
                            }

                            TempData["Message"] = "Stock data Successfully imported into system";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = Validate;
                        }
                        // Audit Log API
                        if (SecuritySession.UserProfile != null)
                        {
                            await AuditHelper.CreateAuditActivityLog(
SecuritySession.UserProfile.OrgId,
SecuritySession.UserProfile.UserId,
SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward, "Import");
                        }
                        //Audit Log API
                    }
                    else
                    {
                        // Deletes the file named in session if one still exists; this path itself
                        // read no file.
                        DeleteUploadedFile();
                    }
                }
                else
                {
                    // Shows the row errors collected by GetXmlString and ValidateInwardDetails.
                    TempData["ErrorMessage"] = Validate;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }
        #endregion

        #region Convert DataTable into XML string
        /// <summary>
        /// Builds the item XML, one ImportStockItem element per row, and appends row errors to
        /// Validate. Column positions are fixed: 0 code, 1 name, 2 sub group, 3 issue unit, 4 drug
        /// flag, 5 batch flag, 8 batch number, 11 GST. A field that fails a check is left out of
        /// its element, but the element is still written. The callers' test of Validate keeps such
        /// XML from being saved. The method also sets RecordNo and ends by running
        /// ValidateInwardDetails.
        /// </summary>
        private string GetXmlString(DataTable dt)
        {
            string _loginId = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder StrXmlDoc = new StringBuilder();
            bool isEnableGST = false;
            Helper Helper = new Helper(strConnectionString);
            isEnableGST = Convert.ToBoolean(Helper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId,
                      Convert.ToInt64(0), "Examination.IsAppliedGST", SecuritySession.UserProfile.StoreLocationId));

            // Row numbers in messages start at 1 for the first data row; the header is not
            // counted.
            int rowCnt = 1;
            String strKeyColumn = "ImportStockItem";
            StrXmlDoc.Append("<Table>\r\n");
            if (dt != null)
            {
                string FirstColumnName = dt.Columns[0].ToString();
                // Column-level errors are appended before any row errors.
                Validate += ExportToExcelCommon.ValidateImportFile(dt);
                foreach (DataRow row in dt.Rows)
                {
                    // The first row with columns 0 to 4 all blank ends the loop, and later rows
                    // are neither written nor counted in RecordNo. Example: rows 1 to 3 filled and
                    // row 4 blank give three elements and RecordNo 3, even if row 5 is filled.
                    if (string.IsNullOrEmpty(row[0].ToString().Trim()) &&
                        string.IsNullOrEmpty(row[1].ToString().Trim()) &&
                        string.IsNullOrEmpty(row[2].ToString().Trim()) &&
                        string.IsNullOrEmpty(row[3].ToString().Trim()) &&
                        string.IsNullOrEmpty(row[4].ToString().Trim()))
                    {
                        break;
                    }
                    // Attribute values are single-quoted. Each value from the sheet passes through
                    // ReplaceSpecialChar, which leaves no apostrophe, double quote, angle bracket
                    // or ampersand in it.
                    StrXmlDoc.Append("<" + strKeyColumn + " ");
                    if (row[0].ToString().Trim() != null && row[0].ToString().Trim() != "")
                    {
                        if (row[0].ToString().Trim().Length > 20)
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " You cannot Enter Code More then 20 character.";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + " You cannot Enter Code More then 20 character.";
                            }
                        }
                        else
                        {
                            // The code is trimmed, "&#160;" becomes a space, and any "><" or "<>"
                            // pair is removed before escaping. Example: "A<>1" becomes "A1".
                            StrXmlDoc.Append("Code = '" + ReplaceSpecialChar(row[0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("><", "").Replace("<>", "")) + "' ");
                        }
                    }
                    else
                    {
                        if (Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Code Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + rowCnt.ToString() + " Code Cannot be blank.";
                        }
                    }
                    // Column 1, the name, may hold up to 100 characters after trimming.
                    if (row[1].ToString().Trim() != null && row[1].ToString().Trim() != "")
                    {
                        if (row[1].ToString().Trim().Length > 100)
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + "You cannot Enter Name More then 100 character.";
                            }
                            else
                            {
                                Validate = "  Line No  " + rowCnt.ToString() + " You cannot Enter Name More then 100 character.";
                            }
                        }
                        else
                        {
                            // Raw apostrophes are removed first. The entity forms of quote and
                            // apostrophe are decoded after that, so those characters survive and
                            // are then escaped by ReplaceSpecialChar. Runs of two or more
                            // whitespace characters collapse to one. Example: "Tom&amp;#39;s  Kit"
                            // becomes "Tom#39;s Kit".
                            StrXmlDoc.Append("Name = '" + Regex.Replace(ReplaceSpecialChar(row[1].ToString().Trim().Replace("&amp;#160;", "").Replace("&amp;amp;#160;", "").Replace("\u00A0", " ").Replace("'", "").Replace("&amp;amp;quot;", "\"").Replace("&amp;amp;#39;", "'").Replace("&amp;quot;", "\"").Replace("&amp;#39;", "'").Replace("&amp;amp;", "&")), @"\s{2,}", " ") + "' ");
                        }
                    }
                    else
                    {
                        if (Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Name Cannot be blank.";
                        }
                        else
                        {
                            Validate = "  Line No  " + rowCnt.ToString() + " Name Cannot be blank.";
                        }
                    }

                    // Column 2, the sub group, is escaped but not otherwise cleaned.
                    if (row[2].ToString().Trim() != null && row[2].ToString().Trim() != "")
                    {
                        if (row[2].ToString().Trim().Length > 100)
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + "You cannot Enter Sub Group  More then 100 character.";
                            }
                            else
                            {
                                Validate = "  Line No  " + rowCnt.ToString() + " You cannot Enter Sub Group More then 100 character.";
                            }
                        }
                        else
                        {
                            StrXmlDoc.Append("SubGroup = '" + ReplaceSpecialChar(row[2].ToString().Trim()) + "' ");
                        }
                    }
                    else
                    {
                        if (Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line  No  " + rowCnt.ToString() + " Sub Group Cannot be blank.";
                        }
                        else
                        {
                            Validate = "  Line No  " + rowCnt.ToString() + " Sub Group Cannot be blank.";
                        }
                    }

                    // Category and the other constant attributes are fixed for every row. Only
                    // code, name, sub group, issue unit, the two flags, batch and GST come from
                    // the sheet.
                    StrXmlDoc.Append("StockItemCategory = '' ");

                    // Column 3, the issue unit, is tested with IsNullOrEmpty after Trim, so
                    // whitespace alone counts as blank.
                    if (!string.IsNullOrEmpty(row[3].ToString().Trim()))
                    {
                        if (row[3].ToString().Trim().Length > 100)
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + "You cannot Enter Issue Uom More then 100 character.";
                            }
                            else
                            {
                                Validate = "  Line No  " + rowCnt.ToString() + " You cannot Enter Issue Uom More then 100 character.";
                            }
                        }
                        else
                        {
                            StrXmlDoc.Append("IssueUom = '" + ReplaceSpecialChar(row[3].ToString().Trim()) + "' ");
                        }
                    }

                    else
                    {
                        if (Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Issue Uom Cannot be blank.";
                        }
                        else
                        {
                            Validate = "  Line No  " + rowCnt.ToString() + " Issue Uom Cannot be blank.";
                        }
                    }

                    // Yes/no cells accept "Y" or "YES" in any letter case, or "1". Anything else,
                    // blank included, counts as no.
                    if (row[4].ToString().ToUpper() == "Y" || row[4].ToString().ToUpper() == "YES" || row[4].ToString() == "1")
                    {
                        StrXmlDoc.Append("IsDrug = '1' ");
                        StrXmlDoc.Append("DrugInstruction = '' ");
                        StrXmlDoc.Append("PatentDrugName = '' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("IsDrug = '0' ");
                        StrXmlDoc.Append("DrugInstruction = '' ");
                        StrXmlDoc.Append("PatentDrugName = '' ");
                    }
                    StrXmlDoc.Append("IsAllowDirectIssue = '0' ");
                    StrXmlDoc.Append("IsNotInStore = '0' ");
                    StrXmlDoc.Append("IsFirstAdd = '0' ");
                    StrXmlDoc.Append("Remark = '' ");
                    // With the batch flag set, column 8 gives the batch number, or an empty one.
                    // ValidateInwardDetails then reports the blank.
                    if (row[5].ToString().ToUpper() == "Y" || row[5].ToString().ToUpper() == "YES" || row[5].ToString() == "1")
                    {
                        StrXmlDoc.Append("IsBatch = '1' ");
                        if (row[8].ToString().Trim() != null && row[8].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("ItemBatch = '" + ReplaceSpecialChar(row[8].ToString().Trim()) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("ItemBatch = '' ");
                        }
                    }
                    else
                    {
                        StrXmlDoc.Append("IsBatch = '0' ");
                        StrXmlDoc.Append("ItemBatch = '' ");
                    }

                    #region GST Column
                    if (isEnableGST == true)
                    {
                        if (!dt.Columns.Contains("GST"))
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + "GST Column must be required !";
                            }
                            else
                            {
                                Validate = "GST Column must be required !";
                            }
                        }
                        else
                        {
                            // As in ValidateForGrid, presence is checked by name and the value is
                            // read at position 11.
                            if (row[11].ToString().Trim() != null && row[11].ToString().Trim() != "")
                            {
                                StrXmlDoc.Append("GST = '" + ReplaceSpecialChar(row[11].ToString().Trim()) + "' ");
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(Validate))
                                {
                                    Validate = Validate + Environment.NewLine + "GST cannot be blank.";
                                }
                                else
                                {
                                    Validate = "GST cannot be blank.";
                                }
                            }
                        }
                    }
                    #endregion

                    StrXmlDoc.Append("IsIssueInSingleUnit = '0' ");
                    StrXmlDoc.Append("/>\r\n");

                    // RecordNo is set once per written row, so it ends as the number of the last
                    // row written.
                    RecordNo = rowCnt;
                    rowCnt = rowCnt + 1;
                }
            }
            StrXmlDoc.Append("</Table>");
            rowCnt = 0;
            // The inward checks run after the XML is complete and add their errors to the same
            // Validate text.
            ValidateInwardDetails(dt);

            return StrXmlDoc.ToString();
        }
        /// <summary>
        /// Appends errors for the inward columns (6 to 10) of each row to Validate. It walks every
        /// row of dt; the blank-row stop in GetXmlString does not apply here. An exception is
        /// logged, shown through TempData and added to Validate, so the save steps do not run.
        /// </summary>
        private void ValidateInwardDetails(DataTable dt)
        {
            try
            {
                // Row numbers count from 1 over every row. They match GetXmlString's numbers only
                // up to the first blank row, where GetXmlString stops.
                int rowCnt = 1;
                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {

                        // Column 6, the inward quantity, must be a whole number above 0. Example:
                        // "5" passes, while "2.5" and "0" fail with the same message.
                        if (row[6].ToString().Trim() != null && row[6].ToString().Trim() != "")
                        {
                            int i;
                            bool Parse = int.TryParse(row[6].ToString().Trim(), out i);
                            if (Parse == false)
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Please Enter valid value for Inward Quantity.";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Please Enter valid value for Inward Quantity.";
                                }
                            }
                            else if (Convert.ToInt32(row[6].ToString().Trim()) <= 0)
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Please Enter valid value for Inward Quantity.";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Please Enter valid value for Inward Quantity.";
                                }
                            }
                        }
                        else
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Inward Quantity Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + " Inward Quantity Cannot be blank.";
                            }
                        }
                        // Column 7, the inward value, may have decimals but must be above 0.
                        // Example: "12.50" passes and "-1" fails.
                        if (row[7].ToString().Trim() != null && row[7].ToString().Trim() != "")
                        {
                            float i;
                            bool Parse = float.TryParse(row[7].ToString().Trim(), out i);
                            if (Parse == false)
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Please Enter valid value for Inward Value.";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Please Enter valid value for Inward Value.";
                                }
                            }
                            else if (Convert.ToDouble(row[7].ToString().Trim()) <= 0)
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Please Enter valid value for Inward Value.";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Please Enter valid value for Inward Value.";
                                }
                            }
                        }
                        else
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Inward Value Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + " Inward Value Cannot be blank.";
                            }
                        }
                        // With the batch flag set (the same Y/YES/1 rule as in GetXmlString), a
                        // batch number of at most 30 characters and an expiry date are required.
                        // Without the flag, both must be blank.
                        if (row[5].ToString().ToUpper() == "Y" || row[5].ToString().ToUpper() == "YES" || row[5].ToString() == "1")
                        {
                            if (row[8].ToString().Trim() != null && row[8].ToString().Trim() != "")
                            {
                                // A length over 30 after trimming is an error, and so is an empty
                                // batch when the flag is set.
                                if (row[8].ToString().Trim().Length > 30)
                                {
                                    if (Validate != "")
                                    {
                                        Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + "You cannot Enter Batch No More then 30 characters.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + rowCnt.ToString() + " You cannot Enter Batch No More than 30 characters.";
                                    }
                                }
                            }
                            else
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Batch No Cannot be blank when IsBatch is True.";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Batch No Cannot be blank when IsBatch is True.";
                                }
                            }
                            if (row[9].ToString().Trim() != null && row[9].ToString().Trim() != "")
                            {
                                DateTime expirydate;
                                // The expiry date must match dd/MM/yyyy exactly. Example:
                                // "31/12/2030" passes, while "12/31/2030" fails because 31 is not
                                // a month.
                                bool ExpiryDateParse = DateTime.TryParseExact(row[9].ToString().Trim(),
                                "dd/MM/yyyy",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out expirydate);
                                if (ExpiryDateParse == false)
                                {
                                    if (Validate != "")
                                    {
                                        Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Expiry Date.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Expiry Date.";
                                    }
                                }
                                else
                                {
                                    string _Date = row[9].ToString().Trim();
                                    // The parsed expiry is compared with today's date, without
                                    // the time of day. An expiry equal to today passes; only
                                    // earlier dates fail.
                                    if (!String.IsNullOrEmpty(_Date))
                                    {
                                        // Expiry date must not be earlier than today.
                                        DateTime dtExpInDate = expirydate;
                                        DateTime dtCurrInDate = DateTime.Today;
                                        if (dtExpInDate < dtCurrInDate)
                                        {
                                            if (Validate != "")
                                            {
                                                Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Expiry Date.";
                                            }
                                            else
                                            {
                                                Validate = "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Expiry Date.";
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Expiry Date Cannot be blank when IsBatch is True.";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Expiry Date Cannot be blank when IsBatch is True.";
                                }
                            }
                        }
                        else
                        {
                            // Without the batch flag, a filled batch or expiry cell is itself an
                            // error.
                            if (row[8].ToString().Trim() != null && row[8].ToString().Trim() != "")
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Batch No Should be blank when IsBatch is False.";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Batch No Should be blank when IsBatch is False.";
                                }
                            }
                            if (row[9].ToString().Trim() != null && row[9].ToString().Trim() != "")
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Expiry Date Should be blank when IsBatch is False.";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Expiry Date Should be blank when IsBatch is False.";
                                }
                            }
                        }
                        // Column 10, the manufacturing date, is optional. When given, it must be
                        // dd/MM/yyyy and not later than today.
                        if (row[10].ToString().Trim() != null && row[10].ToString().Trim() != "")
                        {
                            DateTime manufacturingdate;
                            bool MFGDateparse = DateTime.TryParseExact(row[10].ToString().Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out manufacturingdate);
                            if (MFGDateparse == false)
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Manufacturing Date.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Manufacturing Date.";
                                }
                            }
                            else if (manufacturingdate > DateTime.Today)
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Manufacturing Date.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Manufacturing Date.";
                                }
                            }
                            else
                            {
                                // The year is formatted to four digits and its leading characters
                                // are tested, which rejects years below 1000. Each test that
                                // matches adds its own line. Example: year 999 gives "0999", where
                                // only the one-zero test matches, so one line is added. Year 5
                                // gives "0005", where all three tests match, so three lines are
                                // added.
                                String MDateFormat = manufacturingdate.ToString("dd/MM/yyyy");
                                var getYear = MDateFormat.Split("/")[2];
                                if (getYear.Substring(0, getYear.Length - 1) == "000")
                                {
                                    if (Validate != "")
                                    {
                                        Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Manufacturing Date.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Manufacturing Date.";
                                    }
                                }
                                if (getYear.Substring(0, getYear.Length - 2) == "00")
                                {
                                    if (Validate != "")
                                    {
                                        Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Manufacturing Date.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Manufacturing Date.";
                                    }
                                }
                                if (getYear.Substring(0, getYear.Length - 3) == "0")
                                {
                                    if (Validate != "")
                                    {
                                        Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Manufacturing Date.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + rowCnt.ToString() + " Please Enter valid value for Manufacturing Date.";
                                    }
                                }
                            }
                        }
                        rowCnt++;
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Import Stock Inward Error is : " + ex.Message;
                Validate += (Validate != "" ? Environment.NewLine : "") + "Error on Import Stock Inward Error is : " + ex.Message;

                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds the inward XML for pStockInwardAdd_New, one StockInward element per row. Each
        /// row's code is looked up to get its stock item id. Both callers run it only while
        /// Validate is empty, so the date and number parses below rely on ValidateInwardDetails
        /// having accepted those cells. Unlike GetXmlString, it does not stop at a blank row.
        /// </summary>
        private async Task<string> GetInwardXmlString(DataTable dt)
        {
            StringBuilder StrXmlDoc = new StringBuilder();
            string isStockInward = String.Empty;
            bool isEnableGST = false;

            Helper Helper = new Helper(strConnectionString);
            isEnableGST = Convert.ToBoolean(Helper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId,
                        Convert.ToInt64(0), "Examination.IsAppliedGST", SecuritySession.UserProfile.StoreLocationId));
            StrXmlDoc.Append("<Table>\r\n");
            int rowCnt = 1;

            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    string strKeyColumn = "StockInward";
                    StrXmlDoc.Append("<" + strKeyColumn + " ");

                    // The code is cleaned for the lookup. "#160;" and the no-break character
                    // become spaces, "#39;" becomes an apostrophe, and then every apostrophe is
                    // removed. Example: "AB#39;C" becomes "ABC".
                    string Code = row[0].ToString().Trim().Replace("#160;", " ").Replace("\u00A0", " ").Replace("#39;", "'").Replace("'", "");
                    // The cleaned name is written back into the table itself, so it changes the
                    // rows that _dtStockItemObj shows. The steps match the name cleanup in
                    // GetXmlString, without the escaping and the whitespace collapse.
                    row[1] = row[1].ToString().Trim().Replace("&amp;#160;", "").Replace("&amp;amp;#160;", "").Replace("\u00A0", " ").Replace("'", "").Replace("&amp;amp;quot;", "\"").Replace("&amp;amp;#39;", "'").Replace("&amp;quot;", "\"").Replace("&amp;#39;", "'").Replace("&amp;amp;", "&");

                    // pGetStockListSearchByName is queried with the cleaned code after
                    // UndoReplace, @rIsObsolete false and the user's location. The Id column of
                    // the first returned row becomes StockItemId.
                    var sql = AppDataQueryService.pGetStockListSearchByName;
                    DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rInput", SqlDbType.VarChar, UndoReplace(Code).Trim().ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()));
                    if (ds.Tables[0] != null && ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        StrXmlDoc.Append("StockItemId = '" + int.Parse(ds.Tables[0].Rows[0]["Id"].ToString()) + "' ");
                        StrXmlDoc.Append("StockItemName = '" + ReplaceSpecialChar(row[1].ToString().Trim()) + "' ");

                    }
                    else
                    {
                        // When no row comes back, the element gets no item attributes, and the
                        // error stops the inward save.
                        if (Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Name Cannot be found.";
                        }
                        else
                        {
                            Validate = "  Line No  " + rowCnt.ToString() + " Name Cannot be found.";
                        }
                    }
                    // Batch and expiry go into the XML only for batch rows. Other rows get empty
                    // values for both.
                    if (row[5].ToString().ToUpper() == "Y" || row[5].ToString().ToUpper() == "YES" || row[5].ToString() == "1")
                    {
                        if (row[8].ToString().Trim() != null && row[8].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("ItemBatch = '" + ReplaceSpecialChar(row[8].ToString().Trim()) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("ItemBatch = '' ");
                        }
                        if (row[9].ToString().Trim() != null && row[9].ToString().Trim() != "")
                        {
                            // Dates arrive as dd/MM/yyyy and are written as MM/dd/yyyy. Example:
                            // "25/12/2030" becomes "12/25/2030".
                            StrXmlDoc.Append("ItemExpiryDate = '" + DateTime.ParseExact(row[9].ToString().Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("MM/dd/yyyy") + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("ItemExpiryDate = '' ");
                        }
                    }
                    else
                    {
                        StrXmlDoc.Append("ItemBatch = '' ");
                        StrXmlDoc.Append("ItemExpiryDate = '' ");
                    }

                    if (row[10].ToString().Trim() != null && row[10].ToString().Trim() != "")
                    {
                        // The manufacturing date is reformatted the same way, for every row that
                        // has one.
                        StrXmlDoc.Append("ItemManufacturingDate = '" + DateTime.ParseExact(row[10].ToString().Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("MM/dd/yyyy") + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("ItemManufacturingDate = '' ");
                    }

                    // With GST on, a missing GST column or a blank cell adds to Validate, which
                    // stops the inward save.
                    if (isEnableGST == true)
                    {
                        if (!dt.Columns.Contains("GST"))
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + "GST Column must be required !";
                            }
                            else
                            {
                                Validate = "GST Column must be required !";
                            }
                        }
                        else
                        {
                            if (row[11].ToString().Trim() != null && row[11].ToString().Trim() != "")
                            {
                                StrXmlDoc.Append("GST = '" + ReplaceSpecialChar(row[11].ToString().Trim()) + "' ");
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(Validate))
                                {
                                    Validate = Validate + Environment.NewLine + "GST cannot be blank.";
                                }
                                else
                                {
                                    Validate = "GST cannot be blank.";
                                }
                            }
                        }
                    }
                    else
                    {
                        // With GST off but a GST column present, column 11 is still written, and a
                        // blank cell becomes "0".
                        if (dt.Columns.Contains("GST"))
                        {
                            if (row[11].ToString().Trim() != null && row[11].ToString().Trim() != "")
                            {
                                StrXmlDoc.Append("GST = '" + ReplaceSpecialChar(row[11].ToString().Trim()) + "' ");
                            }
                            else
                            {
                                StrXmlDoc.Append("GST = '0' ");
                            }
                        }
                    }

                    // Quantity and value are parsed as decimal and written back as text.
                    // RequestedQuantity is always 0.
                    StrXmlDoc.Append("InwardQuantity = '" + decimal.Parse(row[6].ToString().Trim()).ToString() + "' ");
                    StrXmlDoc.Append("RequestedQuantity = '0' ");
                    StrXmlDoc.Append("InwardValue = '" + decimal.Parse(row[7].ToString().Trim()).ToString() + "' ");

                    StrXmlDoc.Append("/>\r\n");
                    rowCnt = rowCnt + 1;
                }
                StrXmlDoc.Append("</Table>");
            }

            rowCnt = 0;
            return StrXmlDoc.ToString();
        }
        #endregion

        #region Undo Replace XML String
        /// <summary>
        /// This function undo replaces XML string
        /// </summary>
        /// <param name="str">XML string</param>
        /// <returns str">Replace XML string</returns>
        private string UndoReplace(string str)
        {
            // "&amp;" is replaced first, so a double-encoded "&amp;lt;" becomes "&lt;" and then
            // "<".
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            // "&39;" and "#39;" both become an apostrophe, and "#quot;" becomes a double quote.
            // These are the # forms that ReplaceSpecialChar writes for those two characters.
            str = str.Replace("&39;", "'");
            str = str.Replace("#39;", "'");
            str = str.Replace("#quot;", "\"");
            return str;
        }
        #endregion

        #region Replace XML string
        /// <summary>
        /// This function replaces string.
        /// </summary>
        /// <param name="str">xml string.</param>
        /// <returns> Replace XML string</returns>
        private string ReplaceSpecialChar(string str)
        {
            // Each of the five characters becomes a # form that contains none of them, so a later
            // replacement cannot alter an earlier result. Example: A&B "X" becomes A#amp;B
            // #quot;X#quot;.
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        #endregion

        #region Check file exist or not
        /// <summary>
        /// This function checks whether file is exist or not.
        /// </summary>
        /// <returns>returns true if file is exist otherwise false.</returns>
        private bool IsFileExistOrNot()
        {
            // Returns true when no file name is in session as well. It returns false only when a
            // name is set but its file is missing, and then it also sets ErrorMessage.
            if (HttpContext.Session.GetString("FileName") != null)
            {
                string ExcelFilePath = Env.WebRootPath + @"/Content/" + SecuritySession.UserProfile.OrgId.ToString() + @"/" + HttpContext.Session.GetString("FileName");
                bool fileExists = System.IO.File.Exists(ExcelFilePath);
                if (!fileExists)
                {
                    TempData["ErrorMessage"] = "Please upload New_StockItem_Import.xls file.";
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Special Character Filter
        /// <summary>
        /// Returns the string "true" when the value holds any of &amp; $ % @ ^ ) &gt; &lt; a double
        /// quote or an apostrophe, and "false" otherwise. Example: "AB(1)" gives "true" because of
        /// the ")".
        /// </summary>
        private static string CheckSpecialChar(string Val)
        {
            string result = "false";
            if (Val.Contains("&") || Val.Contains("$") || Val.Contains("%") || Val.Contains("@") || Val.Contains("^") || Val.Contains(")") || Val.Contains(">") || Val.Contains("\"") || Val.Contains("<") || Val.Contains("'"))
            {
                result = "true";
            }
            return result;
        }
        #endregion

        #region getDataSet
        /// <summary>
        /// Turns pasted tab-separated text into a DataSet with one table. Carriage returns are
        /// removed and the text is split on line feeds. The first line names the columns, and every
        /// later non-empty line becomes a row whose cells fill the columns by position. Example:
        /// "Code\tName\r\nA1\tPen\r\n" gives columns Code and Name and one row A1, Pen; the empty
        /// piece after the last line feed is skipped.
        /// </summary>
        public DataSet PasteToGridView(string _str)
        {
            DataTable dt = new DataTable();
            int _count = 0;

            foreach (string row_string in _str.Replace("\r", "").Split('\n'))
            {
                // Only the first line is used for headers: _count becomes 1 after it, whether or
                // not it was empty. An empty first line leaves the table without columns.
                if (_count == 0)
                {
                    if (!string.IsNullOrEmpty(row_string))
                    {
                        int col = 0;
                        foreach (string cell_string in row_string.Split('\t'))
                        {
                            // Columns.Add throws on a repeated header name, because column names
                            // in a DataTable must be unique.
                            dt.Columns.Add(cell_string);
                            col++;
                        }
                    }
                    _count++;
                }
            }
            int row1 = 0;
            foreach (string row_string2 in _str.Replace("\r", "").Split('\n'))
            {
                if (row1 > 0 && !string.IsNullOrEmpty(row_string2))
                {

                    dt.Rows.Add();
                    int cell2 = 0;

                    foreach (string cell_string in row_string2.Split('\t'))
                    {

                        // A line with more cells than there are header columns throws here. Fewer
                        // cells leave the rest of the row as DBNull, which reads as an empty
                        // string through ToString().
                        dt.Rows[dt.Rows.Count - 1][cell2] = cell_string;
                        cell2++;
                    }

                }
                row1++;

            }
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;

        }
        #endregion

        #region Export To Excel

        /// <summary>
        /// This event exports StockItemCategory details in Export To Excel format.
        /// </summary>
        public async Task<IActionResult> OnPostExportStockItemCategory()
        {
            // Exports the stock item category list. The screen for the category masters menu gives
            // the master definition, which is queried with "*" for code and description. The list
            // is assigned to CommonSession, one Title column is filled from each item's
            // RemarkField, and the table is returned as an .xls download. Any failure, or a
            // missing definition, redirects back to Index.
            try
            {
                IList<CommonMaster> lstCommonMaster = new List<CommonMaster>();
                CommonMasterDB CommonMasterService = new CommonMasterDB(strConnectionString);
                CommonMaster cSearch = new CommonMaster();
                // GetScreenByMenuId is waited on with .Result, so the request thread blocks until
                // it completes.
                Screen ObjScreen = SecurityCommonFunctionsDBObj.GetScreenByMenuId((int)BaseframeworkMenuId.StockItemCategoryMasters, 0).Result;
                cSearch.MenuID = ObjScreen.ScreenId;
                CommonMaster CommonMasterObject = await CommonMasterService.GetMasterDetails(cSearch);
                if (CommonMasterObject != null)
                {
                    CommonMasterObject.OrgId = SecuritySession.UserProfile.OrgId;
                    CommonMasterObject.MasterCode = "*";
                    CommonMasterObject.MasterDescription = "*";
                    IList<CommonMaster> list = await CommonMasterService.BuildQuery(CommonMasterObject);
                    lstCommonMaster = (IList<CommonMaster>)list;
                    CommonSession.CommonMasterListObject = lstCommonMaster;
                    try
                    {
                        var sortedList = lstCommonMaster.ToList();
                        DataSet dataSet = new DataSet();
                        DataTable dtMaster = new DataTable();
                        dtMaster.Columns.Add("Title");
                        foreach (CommonMaster obj in sortedList)
                        {
                            // Only RemarkField goes into the sheet, under the heading Title.
                            dtMaster.Rows.Add(new object[] { obj.RemarkField });
                        }
                        dataSet.Tables.Add(dtMaster);
                        // CheckDsIsNull decides between the download and "No Records Found".
                        if (CommonConvertor.CheckDsIsNull(dataSet))
                        {
                            try
                            {
                                byte[] byteData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dataSet);
                                // The export is audited before the file is returned.
                                await AuditHelper.CreateAuditActivityLog(
       SecuritySession.UserProfile.OrgId,
       SecuritySession.UserProfile.UserId,
       SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward, "Export");
                                // Every branch returns the same bytes under the name
                                // StockItemCategory-dd_MM_yyyy_hh_mm_ss.xls, built from the
                                // server's local time with hh as a 12-hour hour.
                                if (CommonConvertor.CheckNullString(byteData) != "")
                                {
                                    if (byteData.Length > 0)
                                    {
                                        return File(byteData, "application/text", "StockItemCategory" + "-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                    }
                                    else
                                    {
                                        return File(byteData, "application/text", "StockItemCategory" + "-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                    }
                                }
                                else
                                {
                                    return File(byteData, "application/text", "StockItemCategory" + "-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                }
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
                            TempData["ErrorMessage"] = "No Records Found";
                            return RedirectToPage("./Index");
                        }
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
                    // Without a master definition, the page redirects without setting any message.
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }


        /// <summary>
        /// Exports every item sub group. The search uses "*" for code and name and 0 for the main
        /// group, and the sheet has the sub group name and its main group name. Download, audit and
        /// error handling follow the category export.
        /// </summary>
        public async Task<IActionResult> OnPostExportStockItemSubGroup()
        {
            try
            {
                ItemSubGroup itemSubGroupSearch = new ItemSubGroup();
                itemSubGroupSearch.Code = "*";
                itemSubGroupSearch.Name = "*";
                itemSubGroupSearch.ItemMainGroupId = 0;
                IList<ItemSubGroup> itemSubGroupList = new List<ItemSubGroup>();
                ItemSubGroupDB itemSubGroupObj = new ItemSubGroupDB(strConnectionString);
                // The list is requested for the user's organisation, with true passed as the third
                // argument.
                IList<ItemSubGroup> CommonMasterObject = await itemSubGroupObj.GetItemSubGroupList(SecuritySession.UserProfile.OrgId, itemSubGroupSearch, true);
                itemSubGroupList = CommonMasterObject;
                // A null list redirects without a message, while an empty one still reaches
                // CheckDsIsNull.
                if (itemSubGroupList != null)
                {
                    try
                    {
                        var sortedList = itemSubGroupList.ToList();
                        DataSet dataSet = new DataSet();
                        DataTable dtMaster = new DataTable();
                        dtMaster.Columns.Add("Name");
                        dtMaster.Columns.Add("Item Main Group");
                        foreach (ItemSubGroup obj in sortedList)
                        {
                            dtMaster.Rows.Add(new object[] { obj.Name, obj.ItemMainGroupName });
                        }
                        dataSet.Tables.Add(dtMaster);
                        if (CommonConvertor.CheckDsIsNull(dataSet))
                        {
                            try
                            {
                                byte[] byteData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dataSet);
                                await AuditHelper.CreateAuditActivityLog(
SecuritySession.UserProfile.OrgId,
SecuritySession.UserProfile.UserId,
SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward, "Export");
                                // Every branch returns the same file under the name
                                // ItemSubGoup-dd_MM_yyyy_hh_mm_ss.xls.
                                if (CommonConvertor.CheckNullString(byteData) != "")
                                {
                                    if (byteData.Length > 0)
                                    {
                                        return File(byteData, "application/text", "ItemSubGoup" + "-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                    }
                                    else
                                    {
                                        return File(byteData, "application/text", "ItemSubGoup" + "-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                    }
                                }
                                else
                                {
                                    return File(byteData, "application/text", "ItemSubGoup" + "-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                }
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
                            TempData["ErrorMessage"] = "No Records Found";
                            return RedirectToPage("./Index");
                        }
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
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }
        /// <summary>
        /// Same steps as the category export, but for the issue unit masters menu, and the file is
        /// named IssueUOMMaster-dd_MM_yyyy_hh_mm_ss.xls.
        /// </summary>
        public async Task<IActionResult> OnPostExportIssueUOM()
        {
            try
            {
                IList<CommonMaster> lstCommonMaster = new List<CommonMaster>();
                CommonMasterDB CommonMasterService = new CommonMasterDB(strConnectionString);
                CommonMaster cSearch = new CommonMaster();
                Screen ObjScreen = SecurityCommonFunctionsDBObj.GetScreenByMenuId((int)BaseframeworkMenuId.UOMMasters, 0).Result;
                cSearch.MenuID = ObjScreen.ScreenId;
                CommonMaster CommonMasterObject = await CommonMasterService.GetMasterDetails(cSearch);
                if (CommonMasterObject != null)
                {
                    CommonMasterObject.OrgId = SecuritySession.UserProfile.OrgId;
                    CommonMasterObject.MasterCode = "*";
                    CommonMasterObject.MasterDescription = "*";
                    IList<CommonMaster> list = await CommonMasterService.BuildQuery(CommonMasterObject);
                    lstCommonMaster = (IList<CommonMaster>)list;
                    CommonSession.CommonMasterListObject = lstCommonMaster;
                    try
                    {
                        var sortedList = lstCommonMaster.ToList();
                        DataSet dataSet = new DataSet();
                        DataTable dtMaster = new DataTable();
                        dtMaster.Columns.Add("Title");
                        foreach (CommonMaster obj in sortedList)
                        {
                            // As in the category export, only RemarkField is written, under Title.
                            dtMaster.Rows.Add(new object[] { obj.RemarkField});
                        }
                        dataSet.Tables.Add(dtMaster);
                        if (CommonConvertor.CheckDsIsNull(dataSet))
                        {
                            try
                            {
                                byte[] byteData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dataSet);
                                await AuditHelper.CreateAuditActivityLog(
       SecuritySession.UserProfile.OrgId,
       SecuritySession.UserProfile.UserId,
       SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward, "Export");
                                if (CommonConvertor.CheckNullString(byteData) != "")
                                {
                                    if (byteData.Length > 0)
                                    {
                                        return File(byteData, "application/text", "IssueUOMMaster" + "-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                    }
                                    else
                                    {
                                        return File(byteData, "application/text", "IssueUOMMaster" + "-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                    }
                                }
                                else
                                {
                                    return File(byteData, "application/text", "IssueUOMMaster" + "-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                }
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
                            TempData["ErrorMessage"] = "No Records Found";
                            return RedirectToPage("./Index");
                        }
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
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }
        #endregion
    }

}
