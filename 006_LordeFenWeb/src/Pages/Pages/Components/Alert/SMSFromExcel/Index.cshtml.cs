/*
 * Backs a page that collects alert recipients in two ways and then sends SMS and/or email to them.
 * In the first way, a spreadsheet of names, mobile numbers and email ids is uploaded and read back
 * into rows. In the second, a cascade of organisational dropdowns is filtered down: OnGet fills
 * the first level of each chain, and the client calls the matching OnGet...Id handler to load each
 * dependent level as JSON. OnPostUploadExcel must run before OnGetImportFile, because the first
 * saves the file under a fixed name in the org's folder and the second reads it and then deletes
 * it. OnPostCreateotherGroup stores posted rows as a named group through an XML string.
 * OnPostSearch and the two send handlers call the same stored procedure for recipients and pass
 * the resulting DataSet to AlertNotification. A fresh database helper is built from the
 * constructor's connection string on every access.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using System;
using static LordeFen.SessionHelper.SecuritySession;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Hosting;
using Serilog;
using System.Data;
using ExcelDataReader;
using System.Data.OleDb;
using System.IO;
using OfficeOpenXml;
using System.IO.Compression;
using System.Linq;
using System.Text;
using static LordeFen.Core.Common.Common;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Core.Components.AlertBE;
using static LordeFen.Infrastructure.Helper.AuditHelper;
using Newtonsoft.Json;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel
{
    public class IndexModel : MasterPageModel
    {
        public bool AllowEdit = false; 
        public string ScreenName { get; set; }
        /// <summary>
        /// Assigned once in the constructor from IConfiguration through getconnectionstring, not
        /// from the injected options; DBObject and clConnObj both read it, so if the constructor
        /// fails before this assignment it stays null for the whole request.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Set from the formno query value in OnGet and from the posted formid in both send
        /// handlers; in those handlers only the value 4 causes recipients to be loaded.
        /// </summary>
        [BindProperty]
        public int _Id { get; set; }

        [BindProperty]
        public int rdId { get; set; }
        /// <summary>
        /// Subject, Message and the employee fields bind on form posts, but the JSON handlers below
        /// read the same data from their request bodies rather than from these properties.
        /// </summary>
        [BindProperty]

        public string Subject { get; set; }
        [BindProperty]

        public string Message { get; set; }

        [BindProperty]

        public string EmailId { get; set; }
        [BindProperty]

        public string MobileNo { get; set; }
        [BindProperty]

        public string EmpCode { get; set; }
        [BindProperty]

        public string EmpFName { get; set; }
        [BindProperty]

        public string EmpLName { get; set; }

        /// <summary>
        /// The send handlers choose channels from the posted SMS and EmailChk values, not from
        /// these bound flags.
        /// </summary>
        [BindProperty]
        public bool IsSMS_Custom { get; set; }
        [BindProperty]
        public bool IsEmail_Custom { get; set; }
        [BindProperty]
        public bool IsSMS_filter { get; set; }
        [BindProperty]
        public bool IsEmail_filter { get; set; }


        [BindProperty]
        public bool IsCreateOtherGroup { get; set; }
        [BindProperty]
        public int OtherGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> OtherGroupList { get; set; }


        [BindProperty]
        public int SubLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> SubLocationList { get; set; }

        /// <summary>
        /// Each Id and List pair backs one dropdown. OnGet fills the root lists, and the dependent
        /// lists are filled only by the loader methods further down, which also return them for the
        /// JSON handlers.
        /// </summary>
        [BindProperty]
        public int BussinessId { get; set; }
        [BindProperty]
        public List<SelectListItem> BussinessList { get; set; }
        [BindProperty]
        public int VericalId { get; set; }
        [BindProperty]
        public List<SelectListItem> VerticalList { get; set; }
        [BindProperty]
        public int CompanyGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyGroupList { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyList { get; set; }

        [BindProperty]
        public int LocationMainId { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationMainList { get; set; }
        [BindProperty]
        public int LocSubGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> LocSubGroupList { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationList { get; set; }

        [BindProperty]
        public int FunctionId { get; set; }
        [BindProperty]
        public List<SelectListItem> FunctionList { get; set; }
        [BindProperty]
        public int DepartmentGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentGroupList { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentList { get; set; }
        /// <summary>
        /// Filled only by OnGetImportFile from spreadsheet rows; on a GET handler nothing binds
        /// into it, so it is null unless that import succeeds with at least one row.
        /// </summary>
        [BindProperty]
        public List<GetOtherGroup> ListOtherGroup { get; set; }
        public List<list> GetLists { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Components.AlertBE.OtherGroup> _OtherGroupMasterlist { get; set; }
        /// <summary>
        /// Every read constructs a new OtherGroupMasterDB over strConnectionString, so no instance
        /// or connection state carries over between calls.
        /// </summary>
        private OtherGroupMasterDB DBObject
        {
            get { return new OtherGroupMasterDB(strConnectionString); }
        }
        /// <summary>
        /// Passed together with _configuration into every AlertNotification that the send handlers
        /// create.
        /// </summary>
        public readonly IOptions<AppSettings> appSettings;

        /// <summary>
        /// Any exception here is logged and swallowed so the page can still be built. Because
        /// Environment, _configuration and appSettings are assigned after the connection string and
        /// title calls, a failure in either of those calls leaves all three unset as well.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _Environment, IOptions<AppSettings> _appSettings) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // SetScreenTitle receives the connection string read on the line above, so the two
                // statements must stay in this order.
                ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.ComponentsScreenId.Alert.SMSFromExcel, strConnectionString);

                Environment = _Environment;
                _configuration = configuration;
                appSettings = _appSettings;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            
        }
        /// <summary>
        /// Like DBObject, each access builds a new clConn. A call such as
        /// clConnObj.ExecuteSQLAsync(..., clConnObj.GetSqlParam(...)) therefore creates one
        /// instance per mention, and nothing is shared between them.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Supplies WebRootPath, which OnGetImportFile uses to find the uploaded spreadsheet.
        /// </summary>
        readonly IWebHostEnvironment Environment;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// formno is optional; Convert.ToInt32 on a null int? goes through the object overload and
        /// yields 0. Only the root of each dropdown chain is loaded here, and the dependent lists
        /// stay null until the client asks for them.
        /// </summary>
        public async Task OnGet(int? formno)
        {
            try
            {
                _Id = Convert.ToInt32(formno);
                // The loaders run one after another. Each catches and logs its own exception, so
                // one failing list leaves only its own property null and the later lists still
                // load.
                await GetOtherGroupList();
                await GetStoreLocationList();
                await GetBussinessList();
                await GetLocMainGroupList();
                await GetFunctionList();
            }
            catch (Exception ex)
            {
                TempData["Message"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Redirects to the GET handler with the form number, so the page is rebuilt and every root
        /// dropdown is queried again instead of being re-rendered from posted values.
        /// </summary>
        public ActionResult OnPostRefresh(int frmid)
        {
            return RedirectToPage("./Index", "", new { formno = frmid });
        }
        /// <summary>
        /// Returns the group dropdown as JSON. If the query fails, GetOtherGroupList returns
        /// whatever OtherGroupList already held, which on a fresh handler call is null, so the
        /// client receives JSON null.
        /// </summary>
        public async Task<JsonResult> OnGetOtherGroup()
        {
            try
            {
                var result = await GetOtherGroupList();
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// Returns the members of one saved group, read through the sAlert.pOtherGroupDetailGet
        /// stored procedure into GetOtherGroup objects; any failure is logged and answered with
        /// JSON null rather than an empty array.
        /// </summary>
        public async Task<JsonResult> OnGetOtherGroupList(int Otherid)
        {
            try
            {
                List<GetOtherGroup> GetLists = null;
                GetLists = (await clConnObj.ExecuteSQLAsync<GetOtherGroup>("sAlert.pOtherGroupDetailGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOtherGroupId", SqlDbType.Int, Otherid.ToString())
                )).ToList();
                return new JsonResult(GetLists);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// The dependent loaders form fixed chains: sector gives verticals, vertical gives company
        /// groups and company group gives companies. Location main group gives sub groups and sub
        /// group gives locations. Function gives department groups and department group gives
        /// departments. Each handler is named after the parent it receives.
        /// </summary>
        public async Task<JsonResult> OnGetBussinessId(int sectorid)
        {
            try
            {
                var result = await GetVerticalList(sectorid);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        public async Task<JsonResult> OnGetVerticalId(int verticalid)
        {
            try
            {
                var result = await GetCompanyGroupList(verticalid);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        public async Task<JsonResult> OnGetCGId(int companygroupid)
        {
            try
            {
                var result = await GetCompanyList(companygroupid);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        public async Task<JsonResult> OnGetLocMainId(int locmaingroupid)
        {
            try
            {
                var result = await GetLocationSubList(locmaingroupid);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }

        /// <summary>
        /// GetLocationList sends a locsubgroupid of 0 to the query as -1.
        /// </summary>
        public async Task<JsonResult> OnGetLocsubId(int locsubgroupid)
        {
            try
            {
                var result = await GetLocationList(locsubgroupid);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        public async Task<JsonResult> OnGetFuncId(int funcid)
        {
            try
            {
                var result = await GetDepartmentGroupList(funcid);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        public async Task<JsonResult> OnGetDepartGroupId(int departmentgroupid)
        {
            try
            {
                var result = await GetDepartmentList(departmentgroupid);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// Saves posted rows as a named group. A single header record holds the name and code, and
        /// every member row is packed into one XML string that travels on a single detail object.
        /// The stored result code is translated into a message for the client.
        /// </summary>
        public async Task<JsonResult> OnPostCreateotherGroup([FromBody] object str)
        {
            try
            {
                // This instance is replaced on each pass of the loop below, and only the last
                // replacement receives the XML. With an empty _list it is this original instance,
                // so a group with an empty <Table> is still sent.
                LordeFen.Core.Components.AlertBE.OtherGroup _OtherGroupMaster = new LordeFen.Core.Components.AlertBE.OtherGroup();
                List<LordeFen.Core.Components.AlertBE.OtherGroup> OtherGrouplist = new List<LordeFen.Core.Components.AlertBE.OtherGroup>();
                string xml = String.Empty;

                StringBuilder str_builder = new StringBuilder();
                // For two rows the finished string reads <Table>, then two <OtherGroupDetail
                // MobileNo = '…' Email = '…' Title = '…' /> lines, then </Table>, with each
                // element on its own line.
                str_builder.Append("<Table>" + "\r\n");
                // The body arrives as an untyped object, so its text is parsed a second time with
                // Newtonsoft; if that fails or yields null, the exception ends in the catch with
                // the "Error on Loading" reply.
                list GetData = Newtonsoft.Json.JsonConvert.DeserializeObject<list>(str.ToString());
                LordeFen.Core.Components.AlertBE.OtherGroup Dataobj = new LordeFen.Core.Components.AlertBE.OtherGroup();
                Dataobj.Id = 0;
                // ExcelName and ExcelCode from the request become the group's title and code; the
                // header always starts with Id 0 and IsObsolete false, owned by the current user
                // and org.
                Dataobj.Title = GetData.ExcelName;
                Dataobj.Code = GetData.ExcelCode;
                Dataobj.IsObsolete = false;
                Dataobj.OrgId = UserProfile.OrgId;
                Dataobj.CreatedUserId = UserProfile.UserId;


                for (int i = 0; i < GetData._list.Count; i++)
                {
                    _OtherGroupMaster = new LordeFen.Core.Components.AlertBE.OtherGroup();
                    // Trim throws on a null Title, MobileNo or Email, so every posted row needs
                    // all three values; a single gap aborts the whole save through the catch.
                    string Title = GetData._list[i].Title.Trim();
                    string MobileNo = GetData._list[i].MobileNo.Trim();
                    string Email = GetData._list[i].Email.Trim();
                    string tag = "OtherGroupDetail";
                    str_builder.Append("<" + tag + " ");
                    // Each value is escaped with SecurityElement.Escape because the attributes are
                    // single-quoted. A title such as O'Neil becomes O&apos;Neil, so the quote
                    // cannot end the attribute early and break the XML.
                    str_builder.Append("MobileNo = '" + System.Security.SecurityElement.Escape(MobileNo) + "' ");
                    str_builder.Append("Email = '" + System.Security.SecurityElement.Escape(Email) + "' ");
                    str_builder.Append("Title = '" + System.Security.SecurityElement.Escape(Title) + "' ");
                    str_builder.Append("/>" + "\r\n");
                }
                str_builder.Append("</Table>");
                xml = str_builder.ToString();
                _OtherGroupMaster.XMLString = xml;
               
                OtherGrouplist.Add(_OtherGroupMaster);
                 // The header and a one-item list carrying the whole XML go to
                 // CreateOtherGroupMaster together; its long result is the only status the client
                 // sees.
                 var Result = await DBObject.CreateOtherGroupMaster(Dataobj, OtherGrouplist);
                long Outvalue = Result;
                // -101, -102 and -103 map to the duplicate record, code and name messages below;
                // every other value, including 0, is reported as success with 1.
                if (Outvalue == -101)
                {
                    return new JsonResult("Duplicate Record");
                }
                else if (Outvalue == -102)
                {
                    return new JsonResult("Duplicate Code");
                }
                else if (Outvalue == -103)
                {
                    return new JsonResult("Duplicate Name");
                }
                else
                {
                    return new JsonResult(1);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error on Loading");
            }
        }
        /// <summary>
        /// Only saves the uploaded file; reading its rows is left to a later call to
        /// OnGetImportFile. The reply is a {retStatus, retResult} object when there is no file or
        /// the name is rejected, and a bare string otherwise.
        /// </summary>
        public async Task<JsonResult> OnPostUploadExcel(IFormFile postedFile)
        {
            string retresult = "";
            if (Request.Form.Files.Count > 0)
            {
                try
                {
                    HttpContext _httpContext = _httpContextAccessor.HttpContext;
                    // The bound postedFile argument is discarded here, so whatever form field name
                    // the client uses, the first file in the request is the one saved.
                    postedFile = Request.Form.Files[0];//Read the File data from Request.Form.Files collection. Index is 0 as we are uploading one file only
                    string filename = postedFile.FileName;

                    // If ValidateDefaultExtension accepts the name but the extension is neither
                    // .xls nor .xlsx, nothing is saved and the empty retresult is returned, which
                    // is the same reply as a successful save.
                    if (ValidateDefaultExtension(filename))
                    {
                        string fileExtension = Path.GetExtension(filename);
                        // This relative path is handed to UploadImage as is. OnGetImportFile
                        // builds the same file's path from WebRootPath, and DeleteUploadedFile
                        // builds it from the current directory, so all three must resolve to the
                        // same folder.
                        string existingPath = "wwwroot/Content/" + UserProfile.OrgId.ToString() + "/";
                        Core.Common.Common _Common = new Core.Common.Common(strConnectionString);
                        // The extension is lowered before comparing, so names such as Report.XLSX
                        // are accepted too.
                        if ((fileExtension.ToLower() == ".xls") || (fileExtension.ToLower() == ".xlsx"))
                        {
                            // Both .xls and .xlsx uploads are stored under the fixed name
                            // Send_Alert_Template.xls in the org's folder, the only file that
                            // OnGetImportFile and DeleteUploadedFile look for.
                            await _Common.UploadImage(@"Send_Alert_Template.xls", postedFile, existingPath);
                        }
                    }
                    else
                    {
                        return new JsonResult(new
                        {
                            retStatus = -1,
                            retResult = "File is not valid",
                        });
                    }

                }
                catch (Exception ex)
                {
                    // The exception is only logged, and control falls through to the final return,
                    // so the client receives the same empty string as on success.
                    Log.Error(ex, ex.Message);
                }
            }
            else
            {
                retresult = "Please Import File";
                return new JsonResult(new
                {
                    retStatus = -1,
                    retResult = retresult,
                });
            }
            return new JsonResult(retresult);
        }
        /// <summary>
        /// Turns the saved spreadsheet into GetOtherGroup rows for the client and removes the file.
        /// Nothing is written to the database here; saving happens later through
        /// OnPostCreateotherGroup.
        /// </summary>
        public JsonResult OnGetImportFile()
        {
            // Must point at the file that UploadImage wrote, under the web root's Content folder
            // and a subfolder named after the org id.
            string file = Environment.WebRootPath + "/Content/" + UserProfile.OrgId.ToString() + "/Send_Alert_Template.xls";
            bool status = System.IO.File.Exists(file);
            try
            {
                DataSet ds = ExportToExcelCommon.ReadExcelDataSet(file);
                // The file is deleted right after reading and before the rows are processed, so
                // each upload can be imported only once; importing again needs a new upload.
                DeleteUploadedFile();
                DataTable dt = ds.Tables[0];
                // An empty first sheet skips the conversion, so ListOtherGroup stays null and the
                // client receives JSON null, the same as after a read failure.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    List<GetOtherGroup> GetLists = new List<GetOtherGroup>();
                    List<LordeFen.Core.Components.AlertBE.OtherGroup> GetLists1 = new List<LordeFen.Core.Components.AlertBE.OtherGroup>();
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        GetOtherGroup data = new GetOtherGroup();
                        LordeFen.Core.Components.AlertBE.OtherGroup data1 = new LordeFen.Core.Components.AlertBE.OtherGroup();
                        // The first table must have Name, MobileNo and EmailId columns; a missing
                        // one throws from the row indexer, the catch deletes the file again, and
                        // nothing is returned. Empty cells hold DBNull, whose ToString gives an
                        // empty string.
                        data.Title = dt.Rows[i]["Name"].ToString();
                        data1.Title = dt.Rows[i]["Name"].ToString();
                        data.MobileNo = dt.Rows[i]["MobileNo"].ToString();
                        data1.MobileNo = dt.Rows[i]["MobileNo"].ToString();
                        data.Email = dt.Rows[i]["EmailId"].ToString();
                        data1.Email = dt.Rows[i]["EmailId"].ToString();
                        GetLists.Add(data);
                        GetLists1.Add(data1);
                    }
                    // Assigned only after every row has been converted, so a failure partway
                    // through never returns a partial list.
                    ListOtherGroup = GetLists;
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                DeleteUploadedFile();
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(ListOtherGroup);
        }
        /// <summary>
        /// Removes the org's uploaded spreadsheet if present. Its failures are logged and flagged
        /// in TempData but never rethrown, so the calling import still finishes and answers the
        /// client.
        /// </summary>
        private void DeleteUploadedFile()
        {
            try
            {
                string existingPath = Directory.GetCurrentDirectory() + "/wwwroot/Content/";
                if (System.IO.File.Exists(existingPath + UserProfile.OrgId.ToString() + "/Send_Alert_Template.xls"))
                {
                    System.IO.File.Delete(existingPath + UserProfile.OrgId.ToString() + "/Send_Alert_Template.xls");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Delete uploded file";
            }
        }
        /// <summary>
        /// Returns an empty string when the trimmed input is exactly 10 characters. Shorter input
        /// gets a single message. Longer input is split on commas, and each piece must be exactly
        /// 10 characters. For example, "9876543210,12345" yields "Plese check 1 Mobile No", because
        /// the index in the message is zero-based. A null MobNo throws on Trim.
        /// </summary>
        public string validateMobile(string MobNo)
        {
            string msg = "";
            if (MobNo.Trim().ToString().Length > 10)
            {
                // Pieces are not trimmed after splitting, so "9876543210, 9876543211" flags piece
                // 1, because its leading space makes it 11 characters long.
                string[] numbers = MobNo.Trim().ToString().Split(',');
                int ci = 0;
                for (int i = 0; i <= numbers.Length - 1; i++)
                {
                    // ci and i advance together, so numbers[ci] is always the same piece as
                    // numbers[i].
                    if (numbers[ci].Length != 10)
                    {
                        if (msg != "")
                        {
                            // Later failures are joined with a </br> break, so the text is meant
                            // to be rendered as HTML.
                            msg +="</br>Plese check "+ i.ToString() + " Mobile No";
                        }
                        else
                        {
                            msg = "Plese check " + i.ToString() + " Mobile No";
                        }
                    }
                    ci += 1;
                }
            }
            else if (MobNo.Trim().ToString().Length < 10)
            {
                msg = "Enter Proper Mobile Number.";
            }
            return (msg);
        }
        /// <summary>
        /// Sends SMS and/or email to the recipients chosen by the posted filters. Unlike
        /// OnPostSendEMailSmsData, it writes no audit entry, logs a send exception, and answers
        /// each failed precondition with its own message.
        /// </summary>
        public async Task<JsonResult> OnPostSaveOtherGroup([FromBody] object str)
        {
            try
            {
                StatusInfo StatusInfoData1 = new StatusInfo();
                StatusInfo StatusInfoData2 = new StatusInfo();
                AlertNotification HelperObject = new AlertNotification(strConnectionString, _configuration, appSettings);
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                dt.Columns.Add("MobileNo", typeof(string));
                dt.Columns.Add("MsgText", typeof(string));
                dt.Columns.Add("Subject", typeof(string));
                dt.Columns.Add("EmailId", typeof(string));
                // A null result from deserialising leads to "Please Select Contact"; a body that
                // fails to parse ends in the outer catch instead.
                list obj = Newtonsoft.Json.JsonConvert.DeserializeObject<list>(str.ToString());
                if (obj != null)
                {
                    var IsSMS = obj.SMS;
                    var IsEmail = obj.EmailChk;
                    _Id = obj.formid;
                    // The session key "Alert" must hold exactly the string "True"; it is set
                    // outside this page, and any other value or its absence blocks sending.
                    if (Microsoft.AspNetCore.Http.SessionExtensions.GetString(HttpContext.Session, "Alert") == "True")
                    {
                        if (IsSMS || IsEmail)
                        {
                            // Recipients are loaded only for form number 4, using the same filters
                            // and stored procedure as OnPostSearch.
                            if (_Id == 4)
                            {
                                ds = await GetDataset(obj);
                            }
                            // For any other formid, ds is still the empty DataSet created above,
                            // and CheckDsIsNull decides whether that counts as having records.
                            if (Core.Common.Common.CheckDsIsNull(ds))
                            {
                                try
                                {
                                    // Both channels read the same DataSet, and SMS goes first;
                                    // since both calls share one try, an exception from SendSMS
                                    // means SendEmail is never attempted.
                                    if (IsSMS) StatusInfoData1 = await HelperObject.SendSMS(ds, "Excel", 36, UserProfile.OrgId, UserProfile.UserId);
                                    if (IsEmail) StatusInfoData2 = await HelperObject.SendEmail(ds, "Excel", 36, UserProfile.OrgId, UserProfile.UserId);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex.ToString());
                                }
                                // Success requires every requested channel to report StatusId 1.
                                // With both requested, SMS at 1 and email at 1 return 1; SMS at 0
                                // returns the SMS error even if email also failed.
                                if (StatusInfoData1.StatusId == 1 || IsSMS == false)
                                {
                                    if (StatusInfoData2.StatusId == 1 || IsEmail == false)
                                    {
                                        return new JsonResult(1);
                                    }
                                }
                                if (StatusInfoData1.StatusId == 0)
                                {
                                    if (IsSMS)
                                        return new JsonResult("Error in SMS sending - " + StatusInfoData1.StatusText);
                                }
                                if (StatusInfoData2.StatusId == 0)
                                {
                                    if (IsEmail)
                                        return new JsonResult("Error in Email sending - " + StatusInfoData2.StatusText);
                                }
                                // A requested SMS whose StatusId is neither 0 nor 1 returns its
                                // StatusText. An email-only request whose StatusId is neither 0
                                // nor 1 passes every check and reaches the final "Error on
                                // loading".
                                if (IsSMS == true)
                                    return new JsonResult(StatusInfoData1.StatusText);
                            }
                            else
                            {
                                return new JsonResult("No Record Found");
                            }
                        }
                        else
                        {
                            return new JsonResult("Atleast one from SMS and Email should be checked");
                        }
                    }
                    else
                    {
                        return new JsonResult("Error on loading");
                    }
                }
                else
                {
                    return new JsonResult("Please Select Contact");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error on loading");
            }
            return new JsonResult("Error on loading");
        }
        /// <summary>
        /// Previews recipients for the chosen filters, using the same stored procedure the send
        /// handlers call, and returns the first result table as a JSON array.
        /// </summary>
        public async Task<JsonResult> OnPostSearch([FromBody] object str)
        {
            DataSet ds = new DataSet();
            dynamic data = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            try
            {
                // Each id arrives as text, and an empty string becomes 0; for example, BussinessId
                // "" gives 0, while "12" gives 12. A non-numeric value makes Convert.ToInt32 throw
                // into the catch.
                int sectorid = (data.BussinessId == "") ? 0 : Convert.ToInt32(data.BussinessId.ToString());
                int Verticalid = (data.VericalId == "") ? 0 : Convert.ToInt32(data.VericalId.ToString());
                int Groupid = (data.CompanyGroupId == "") ? 0 : Convert.ToInt32(data.CompanyGroupId.ToString());
                int Compid = (data.CompanyId == "") ? 0 : Convert.ToInt32(data.CompanyId.ToString());
                int locmainid = (data.LocationMainId == "") ? 0 : Convert.ToInt32(data.LocationMainId.ToString());
                int locsubid = (data.LocSubGroupId == "") ? 0 : Convert.ToInt32(data.LocSubGroupId.ToString());
                int locid = (data.LocationId == "") ? 0 : Convert.ToInt32(data.LocationId.ToString());
                int subloc = (data.SubLocationId == "") ? 0 : Convert.ToInt32(data.SubLocationId.ToString());
                int funid = (data.FunctionId == "") ? 0 : Convert.ToInt32(data.FunctionId.ToString());
                int depgroupid = (data.DepartmentGroupId == "") ? 0 : Convert.ToInt32(data.DepartmentGroupId.ToString());
                // The ?? "" applies only when a key is absent from the body, because the dynamic
                // JObject yields null for absent keys.
                string empcode = data.EmpCode ?? "";
                string emplname = data.EmpLName ?? "";
                string empfname = data.EmpFName ?? "";
                string subject = data.Subject ?? "";
                string message = data.Message ?? "";
                int depid = (data.DepartmentId == "") ? 0 : Convert.ToInt32(data.DepartmentId.ToString());

                // Here the ids are passed as ints and the subject and message come from top-level
                // body fields; GetDataset instead passes strings and reads the subject and message
                // from the first _list item.
                ds = await clConnObj.getDataSetAsync("[sAlert].[pSendMobileGetDataSetExcel]", CommandType.StoredProcedure,
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, sectorid),
                           clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, Verticalid),
                           clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, Groupid),
                           clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, Compid),
                           clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, locmainid),
                           clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, locsubid),
                           clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locid),
                           clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, subloc),
                           clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, funid),
                           clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, depgroupid),
                           clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, empcode),
                           clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, emplname),
                           clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, empfname),
                           clConnObj.GetSqlParam("@rSubject", SqlDbType.VarChar, subject),
                           clConnObj.GetSqlParam("@rMsgText", SqlDbType.VarChar, message),
                           clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, depid)
                           );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        /// <summary>
        /// Calls sAlert.pSendMobileGetDataSetExcel with the posted filters to get the recipient
        /// DataSet for sending. ExcelCode is sent as the employee code, and null first and last
        /// names become empty strings. Subject and Message come from _list[0], so a null or empty
        /// _list throws before the query runs.
        /// </summary>
        public async Task<DataSet> GetDataset(list questionMasterTypeobj)
        {
            DataSet ds = await clConnObj.getDataSetAsync("[sAlert].[pSendMobileGetDataSetExcel]", CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, questionMasterTypeobj.BussinessId.ToString()),
                          clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, questionMasterTypeobj.VericalId.ToString()),
                          clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, questionMasterTypeobj.CompanyGroupId.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, questionMasterTypeobj.CompanyId.ToString()),
                          clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, questionMasterTypeobj.LocationMainId.ToString()),
                          clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, questionMasterTypeobj.LocSubGroupId.ToString()),
                          clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, questionMasterTypeobj.LocationId.ToString()),
                          clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, questionMasterTypeobj.SubLocationId.ToString()),
                          clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, questionMasterTypeobj.FunctionId.ToString()),
                          clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, questionMasterTypeobj.DepartmentGroupId.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, questionMasterTypeobj.ExcelCode),
                          clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, questionMasterTypeobj.LName ?? ""),
                          clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, questionMasterTypeobj.FName ?? ""),
                          clConnObj.GetSqlParam("@rSubject", SqlDbType.VarChar, questionMasterTypeobj._list[0].Subject),
                          clConnObj.GetSqlParam("@rMsgText", SqlDbType.VarChar, questionMasterTypeobj._list[0].Message),
                          clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, questionMasterTypeobj.DepartmentId.ToString())
            );
            return ds;
        }
        /// <summary>
        /// Unlike the other loaders, this query is filtered only by IsObsolete and passes no org
        /// id. The result is kept in OtherGroupList for the page and also returned for the JSON
        /// handler.
        /// </summary>
        public async Task<List<SelectListItem>> GetOtherGroupList()
        {
            try
            {
                bool IsObsolete = false;
                String query = CommComponents.Alert_LoadOtherGroup;
                OtherGroupList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return (OtherGroupList);
        }
        public async Task GetStoreLocationList()
        {
            try
            {
                bool IsObsolete = false;
                String query = CommComponents.Alert_StoreLocation;
                SubLocationList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task GetBussinessList()
        {
            try
            {
                bool IsObsolete = false;
                String query = CommComponents.Alert_LoadSector;
                BussinessList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Every loader stores its result in the matching bound property and returns that property.
        /// On failure the exception is logged and the property keeps its earlier value, which is
        /// null on a fresh handler call, so callers must expect null.
        /// </summary>
        public async Task<List<SelectListItem>> GetVerticalList(int sectorid)
        {
            try
            {
                bool IsObsolete = false;
                String query = CommComponents.Alert_Vertical;
                VerticalList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, sectorid.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return (VerticalList);
        }
        public async Task<List<SelectListItem>> GetCompanyGroupList(int verticalid)
        {
            try
            {
                bool IsObsolete = false;
                String query = CommComponents.Alert_CompanyGroup;
                CompanyGroupList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, verticalid.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return (CompanyGroupList);
        }
        public async Task<List<SelectListItem>> GetCompanyList(int companygroupid)
        {
            try
            {

                bool IsObsolete = false;
                String query = CommComponents.Alert_EmployerCompany;
                CompanyList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, companygroupid.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return (CompanyList);
        }
        public async Task GetLocMainGroupList()
        {
            try
            {
                bool IsObsolete = false;
                string query = CommComponents.Alert_LoadLocationMain;
                LocationMainList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task<List<SelectListItem>> GetLocationSubList(int locmaingroupid)
        {
            try
            {
                bool IsObsolete = false;
                string query = CommComponents.Alert_LocationSubGroup;
                LocSubGroupList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, locmaingroupid.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return (LocSubGroupList);
        }
        public async Task<List<SelectListItem>> GetLocationList(int locsubgroupid)
        {
            try
            {
                // A sub group id of 0 is replaced by -1 before the query; which rows -1 matches is
                // decided by the query text in CommComponents.Alert_Location.
                if (locsubgroupid == 0)
                {
                    locsubgroupid = -1;
                }
                bool IsObsolete = false;
                String query = CommComponents.Alert_Location;
                LocationList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, locsubgroupid.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return (LocationList);
        }
        public async Task GetFunctionList()
        {
            try
            {

                bool IsObsolete = false;
                string query = CommComponents.Alert_Function;
                FunctionList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task<List<SelectListItem>> GetDepartmentGroupList(int funcid)
        {
            try
            {

                bool IsObsolete = false;
                String query = CommComponents.Alert_DepartmentGroup;
                DepartmentGroupList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, funcid.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return (DepartmentGroupList);
        }
        public async Task<List<SelectListItem>> GetDepartmentList(int departmentgroupid)
        {
            try
            {
                bool IsObsolete = false;
                String query = CommComponents.Alert_Department;
                DepartmentList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, departmentgroupid.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return (DepartmentList);
        }
        /// <summary>
        /// Same send flow as OnPostSaveOtherGroup, but an audit entry is written once the session
        /// and channel checks pass. Send exceptions are swallowed, and every failed precondition
        /// falls through to one generic reply.
        /// </summary>
        public async Task<JsonResult> OnPostSendEMailSmsData([FromBody] object str)
        {
            try
            {
                StatusInfo StatusInfoData1 = new StatusInfo();
                StatusInfo StatusInfoData2 = new StatusInfo();
                AlertNotification HelperObject = new AlertNotification(strConnectionString, _configuration, appSettings);
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                dt.Columns.Add("MobileNo", typeof(string));
                dt.Columns.Add("MsgText", typeof(string));
                dt.Columns.Add("Subject", typeof(string));
                dt.Columns.Add("EmailId", typeof(string));
                list questionMasterTypeobj = Newtonsoft.Json.JsonConvert.DeserializeObject<list>(str.ToString());
                if (questionMasterTypeobj != null)
                {
                    var IsSMS = questionMasterTypeobj.SMS;
                    var IsEmail = questionMasterTypeobj.EmailChk;
                    _Id = questionMasterTypeobj.formid;
                    if (Microsoft.AspNetCore.Http.SessionExtensions.GetString(HttpContext.Session, "Alert") == "True")
                    {
                        if (IsSMS || IsEmail)
                        {
                            // The audit entry is written before recipients are loaded, so an
                            // attempt is recorded even when no records are found or sending fails.
                            await CreateAuditActivityLog(UserProfile.OrgId, UserProfile.UserId, UserProfile.SessionId, 20140, "Send", 0, "", 3, 2023);

                            if (_Id == 4)
                            {
                                ds = await GetDataset(questionMasterTypeobj);
                            }
                            if (Core.Common.Common.CheckDsIsNull(ds))
                            {
                                try
                                {
                                    // An exception from either send is swallowed without logging;
                                    // the status objects keep their fresh values, and the checks
                                    // below decide the reply.
                                    if (IsSMS) StatusInfoData1 = await HelperObject.SendSMS(ds, "Excel", 36, UserProfile.OrgId, UserProfile.UserId);
                                    if (IsEmail) StatusInfoData2 = await HelperObject.SendEmail(ds, "Excel", 36, UserProfile.OrgId, UserProfile.UserId);
                                }
                                catch
                                {

                                }
                                if (StatusInfoData1.StatusId == 1 || IsSMS == false)
                                {
                                    if (StatusInfoData2.StatusId == 1 || IsEmail == false)
                                    {
                                        return new JsonResult(1);
                                    }
                                }
                                if (StatusInfoData1.StatusId == 0)
                                {
                                    if (IsSMS)
                                        return new JsonResult("Error in SMS sending - " + StatusInfoData1.StatusText);
                                }
                                if (StatusInfoData2.StatusId == 0)
                                {
                                    if (IsEmail)
                                        return new JsonResult("Error in Email sending - " + StatusInfoData2.StatusText);
                                }
                                if (IsSMS == true)
                                    return new JsonResult(StatusInfoData1.StatusText);
                            }
                            else
                            {
                                return new JsonResult("No Record Found");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Every path without an earlier return ends here: a null body, a failed session check,
            // no channel selected, or a caught exception.
            return new JsonResult("Error on loading");
        }

        /// <summary>
        /// Row shape shared by the spreadsheet import, the group detail query and the _list items
        /// in posted bodies; the import fills only Title, MobileNo and Email.
        /// </summary>
        public class GetOtherGroup
        {

            public bool IsCheck { get; set; }
            public string Title { get; set; }
            public string Subject { get; set; }
            public string Message { get; set; }
            public string MobileNo { get; set; }
            public string Email { get; set; }
        }
        /// <summary>
        /// Body shape that the POST handlers deserialise with Newtonsoft, which matches JSON keys
        /// to these names case-insensitively, so renaming a property changes which client key fills
        /// it.
        /// </summary>
        public class list : LordeFen.Core.DataTableSearchModel
        {
            /// <summary>
            /// Group creation turns every item into a member, while GetDataset reads only _list[0]
            /// for the subject and message, so send requests must carry at least one item.
            /// </summary>
            public List<GetOtherGroup> _list { get; set; }
            public bool SMS { get; set; }
            public bool IsCheck { get; set; }
            public bool EmailChk { get; set; }
            public bool MobileChk { get; set; }
            public bool WhatsAppChk { get; set; }
            public Int64 EmployeeId { get; set; }
            public String ExcelCode { get; set; }
            public string FName { get; set; }
            public string Subject { get; set; }
            public string Message { get; set; }
            public string LName { get; set; }
            public String ExcelName { get; set; }
            /// <summary>
            /// Copied into _Id by the send handlers, where only 4 triggers loading recipients.
            /// </summary>
            public int formid { get; set; }
            public int SubLocationId { get; set; }
            public int BussinessId { get; set; }
            public int VericalId { get; set; }
            public int CompanyGroupId { get; set; }
            public int CompanyId { get; set; }
            public int LocationMainId { get; set; }
            public int LocSubGroupId { get; set; }
            public int LocationId { get; set; }
            public int FunctionId { get; set; }
            public int DepartmentGroupId { get; set; }
            public int DepartmentId { get; set; }
        }
    }
}
