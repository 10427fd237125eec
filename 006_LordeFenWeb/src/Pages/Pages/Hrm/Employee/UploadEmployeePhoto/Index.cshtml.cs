/*
 * Lets users bulk-attach employee photos, signatures and certificate documents, matching each file
 * to an employee by the file name without its extension. Files are expected in per-organisation
 * staging folders under the web root, at Content/{OrgId}/TempEmployeePhotos, TempEmployeeSign or
 * TempEmployeecertificate. OnPostSetSession validates the names, sizes and extensions of a posted
 * file set. OnPostUpload then reads the staged files: images become byte arrays saved through
 * EmployeeDetailsDB.AddBulkPhoto, and documents are moved into
 * Content/{OrgId}/EmployeeAllDocuments/{EmployeeId} and registered through a stored procedure.
 * Other handlers list or delete staged files, remove saved photos, signatures or documents, and
 * search saved documents. Almost every path is chosen by the form number held in _Id, which each
 * handler must set from its own input before calling the shared helpers.
 */
using Microsoft.AspNetCore.Hosting;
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
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.EmployeeSearchMaster;
using
Serilog;
using
System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static LordeFen.Infrastructure.Helper.SecurityHelper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.UploadEmployeePhoto
{
    /// <summary>
    /// Each request gets a fresh instance, so _Id and the bound properties only live for one
    /// handler call; branches treat _Id 0 and 1 as photo, 2 as signature and 3 as certificate, and
    /// any other value finds no folder.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Filled from the Update permission of the upload task while the page model is
        /// constructed, so the view can read it before any handler runs.
        /// </summary>
        public bool AllowEdit = false;
        /// <summary>
        /// Filled from the Create permission of the same task in the same constructor call.
        /// </summary>
        public bool AllowCreate = false;
        /// <summary>
        /// One row per file found by GetEmployeeGrid; code is the file name without extension, and
        /// exactly one of photo, sign or certificate holds the file's URL, picked by _Id, while the
        /// other two stay null.
        /// </summary>
        public class GetEmployeeList
        {
            public Int64 EmployeeId { get; set; }
            public string code { get; set; }
            public string photo { get; set; }
            public string sign { get; set; }
            public string certificate { get; set; }
        }
        /// <summary>
        /// Built from configuration in the constructor rather than taken from the injected options,
        /// and passed to every clConn, EmployeeSearchMasterCommon and EmployeeDetailsDB this class
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Supplies WebRootPath; every staging and document folder is built under it, and public
        /// URLs are made by cutting this prefix off physical file paths.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Set once in the constructor from the screen id of the upload page.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Form selector shared by all handlers and helpers: OnGet fills it from the formno query
        /// value, the post handlers from frmid, and RemoveFile, GetEmployeeGrid and OnPostUpload
        /// branch on it.
        /// </summary>
        [BindProperty]
        public int _Id { get; set; }
        /// <summary>
        /// Bound form value that OnPostRemovePhoto hands to RemoveFile, so it may hold several
        /// comma-separated codes.
        /// </summary>
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public long UserId { get; set; }

        [BindProperty]
        public string CodeLike { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public string Contractor { get; set; }
        [BindProperty]
        public int ContractorId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployee { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public int StatusId { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public string SourceTypeCheckBoxList { get; set; }
        [BindProperty]
        public List<GetEmployeeList> Employeelist { get; set; }

        /// <summary>
        /// Runs for every request: the base class receives the injected options, while this class
        /// switches to the connection string derived from configuration, so that assignment must
        /// come before the screen title and permission lookups that use it.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            Environment = _environment;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.UploadEmployeePhoto, strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// A new clConn is built on every access, so each query in the handlers below goes through
        /// its own instance created from the current connection string.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                clConn _clConnObj = new clConn(strConnectionString);
                return _clConnObj;
            }
        }
        /// <summary>
        /// Also built anew on every access; only BindDropDownList uses it, for four dropdown lists
        /// in a row.
        /// </summary>
        public EmployeeSearchMasterCommon _Common
        {
            get
            {
                EmployeeSearchMasterCommon _oc = new EmployeeSearchMasterCommon(strConnectionString);
                return _oc;
            }
        }
        /// <summary>
        /// Returns a fresh EmployeeDetailsDB each call; OnPostUpload uses it once per batch for
        /// AddBulkPhoto.
        /// </summary>
        EmployeeDetailsDB dbObject()
        {
            EmployeeDetailsDB db = new EmployeeDetailsDB(strConnectionString);
            return db;
        }
        /// <summary>
        /// Both flags check the same upload task id, one for Update and one for Create, and are
        /// kept on the instance for the view.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = IsTaskPermissionAllowed(TaskId.EmployeeManagement.UploadEmployeePhoto, PermissionType.Update);
            AllowCreate = IsTaskPermissionAllowed(TaskId.EmployeeManagement.UploadEmployeePhoto, PermissionType.Create);
        }
        /// <summary>
        /// Checks a posted file set before it is uploaded and replies with JSON holding OrgId and
        /// Message; an empty Message means every file passed, and the first problem found ends the
        /// check with its message.
        /// </summary>
        public JsonResult OnPostSetSession(string _value)
        {
            if (SecuritySession.UserProfile != null)
            {
                // Extensions accepted for photo and signature forms; the comparison below uses
                // lower-cased extensions that include the leading dot.
                var allowedExtensions = new[] { ".png", ".jpeg", ".jpg" };
                // Wider list used only for the certificate form (formId 3), adding pdf, doc and
                // docx to the image types.
                var _Extensions = new[] { ".png", ".jpeg", ".jpg", ".pdf", ".doc", ".docx" };
                // Stored in session before any validation, so it is kept even when the checks
                // below reject the files.
                HttpContext.Session.SetString("UploadFor", _value);
                string mes = "";
                // With no files posted, all checks are skipped and the method falls through to the
                // empty-message reply.
                if (Request.Form != null && Request.Form.Files.Count > 0)
                {
                    // Builds one comma-separated list of employee codes from the file names; for
                    // example files E100.jpg and E101.png give "E100,E101".
                    string Codes = string.Join(",", Request.Form.Files.Select(f => System.IO.Path.GetFileNameWithoutExtension(f.FileName)));
                    // Hands the code list and org id to sCommon.fnSplit and joins its Item column
                    // back into one comma-separated string; STUFF drops the leading comma, and
                    // ISNULL turns an empty set into an empty string.
                    string spit1 = " SELECT ISNULL(STUFF(( SELECT ',' + S.Item FROM sCommon.fnSplit(@rCodes, @rOrgId) FOR XML PATH(''), TYPE).value('.', 'VARCHAR(MAX)'), 1, 1, ''),'')";


                    // The handler is synchronous, so it blocks on the async scalar call with
                    // GetAwaiter().GetResult(); Convert.ToString then turns a null result into an
                    // empty string.
                    string codes = Convert.ToString(clConnObj.ExecuteSQLScalarAsync(spit1, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rCodes", SqlDbType.NVarChar, Codes),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    }).GetAwaiter().GetResult());
                    // Any non-empty result is reported as codes that were not found, and no size
                    // or extension checks run.
                    if (!string.IsNullOrEmpty(codes))
                    {
                        mes = "The following employee code(s) were not found: " + codes;
                        return new JsonResult(new { OrgId = SecuritySession.UserProfile.OrgId.ToString(), Message = mes });
                    }
                    // formId picks the size setting: "2" is signature, "3" is certificate, and any
                    // other value, including a missing one, uses the photo setting.
                    string formno = Request.Form["formId"].ToString();
                    Helper hp = new Helper(strConnectionString);
                    // The limit is read per organisation from a configuration key and compared in
                    // KB below; a value that is not a whole number makes Convert.ToInt32 throw,
                    // and nothing here catches it.
                    int maxFileSize = 0;
                    if (formno == "2")
                    {
                        maxFileSize = Convert.ToInt32(hp.GetUserConfigurationValueDirect(int.Parse(SecuritySession.UserProfile.OrgId.ToString()), Convert.ToInt64(0), "Employee.SetUploadEmployeeSignSize", 0).ToString());
                    }
                    else if (formno == "3")
                    {
                        maxFileSize = Convert.ToInt32(hp.GetUserConfigurationValueDirect(int.Parse(SecuritySession.UserProfile.OrgId.ToString()), Convert.ToInt64(0), "Employee.SetUploadEmployeeCertificateSize", 0).ToString());
                    }
                    else
                    {
                        maxFileSize = Convert.ToInt32(hp.GetUserConfigurationValueDirect(int.Parse(SecuritySession.UserProfile.OrgId.ToString()), Convert.ToInt64(0), "Employee.SetUploadEmployeePhotoSize", 0).ToString());
                    }
                    // Files are checked in posted order, size before extension, and the first file
                    // that fails returns at once, so later files are not reported.
                    for (var i = 0; i < Request.Form.Files.Count; i++)
                    {
                        var fileLength = Request.Form.Files[i].Length;
                        decimal fileSizeInKB = 0;
                        if (fileLength > 0)
                        {
                            // fileLength is a long, so the division truncates before the result
                            // becomes decimal: 1500 bytes gives 1 and 1023 bytes gives 0; with a
                            // limit of 100, files up to 103423 bytes pass and 103424 bytes (101
                            // KB) fails.
                            fileSizeInKB = fileLength / 1024;
                        }
                        // With a configured limit of 0, any file of 1024 bytes or more is
                        // rejected, while smaller files still count as 0 KB and pass.
                        if (fileSizeInKB > maxFileSize)
                        {
                            mes = $"Maximum allowed file size is {maxFileSize} KB.";
                            return new JsonResult(new { OrgId = SecuritySession.UserProfile.OrgId.ToString(), Message = mes });
                        }
                        var file = Request.Form.Files[i];
                        // GetExtension keeps the dot and the checks lower-case it, so ".JPG"
                        // matches ".jpg"; a name with no extension gives an empty string and fails
                        // both lists.
                        var fileExtension = Path.GetExtension(file.FileName);

                        // 🔥 Validate file extension based on formno
                        if (formno == "3" && !_Extensions.Contains(fileExtension.ToLower()))
                        {
                            mes = $"Invalid file extension. Allowed file types: {string.Join(", ", _Extensions)}.";
                            return new JsonResult(new { OrgId = SecuritySession.UserProfile.OrgId.ToString(), Message = mes });
                        }

                        // Only formId values 0, 1 and 2 get the image-only check; a formId other
                        // than 0 to 3 passes with just the size check.
                        if (formno == "2" || formno == "1" || formno == "0")
                        {
                            if (!allowedExtensions.Contains(fileExtension.ToLower()))
                            {
                                mes = $"Invalid file extension. Allowed file types: {string.Join(", ", allowedExtensions)}.";
                                return new JsonResult(new { OrgId = SecuritySession.UserProfile.OrgId.ToString(), Message = mes });
                            }
                        }
                    }
                }
                // Success and failure replies have the same shape and differ only in Message.
                return new JsonResult(new { OrgId = SecuritySession.UserProfile.OrgId.ToString(), Message = mes });
            }
            else
            {
                // Without a user profile in the session, nothing is validated and the session
                // value is not written; the reply carries OrgId 0.
                return new JsonResult(new { OrgId = 0, Message = "" });
            }
        }
        /// <summary>
        /// formno comes from the query string; when it is missing, Convert.ToInt32 of the null int?
        /// gives 0, so the page opens in photo mode.
        /// </summary>
        public void OnGet(int? formno)
        {
            _Id = Convert.ToInt32(formno);
            BindDropDownList();
        }

        /// <summary>
        /// Lists the files in the folder for the current _Id as GetEmployeeList rows with absolute
        /// URLs, and stores them in Employeelist.
        /// </summary>
        public void GetEmployeeGrid()
        {
            try
            {
                List<GetEmployeeList> GetEmployeelist = new List<GetEmployeeList>();
                string dir = string.Empty;
                // Photo and signature modes list the staging folders, but certificate mode lists
                // the final EmployeeAllDocuments folder, not TempEmployeecertificate.
                if (_Id == 0 || _Id == 1) //Photo
                {
                    dir = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/TempEmployeePhotos";
                }
                else if (_Id == 2) //Sign
                {
                    dir = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/TempEmployeeSign";
                }
                else if (_Id == 3) //certificate
                {
                    dir = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/EmployeeAllDocuments";
                }

                // When _Id is not 0 to 3, dir stays empty, Directory.Exists returns false, and an
                // empty list is stored.
                if (Directory.Exists(dir))
                {
                    string[] Filearray = null;
                    // Only certificate mode searches subfolders, because saved documents sit in
                    // one subfolder per employee Id under EmployeeAllDocuments.
                    if (_Id == 3)
                        Filearray = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
                    else
                        Filearray = Directory.GetFiles(dir);
                    foreach (var file in Filearray)
                    {
                        var item = new GetEmployeeList();
                        item.code = Path.GetFileNameWithoutExtension(file);
                        // The URL is built by appending the request scheme, host and path base to
                        // the part of the physical path after WebRootPath, with backslashes turned
                        // into forward slashes.
                        item.photo = (_Id == 0 || _Id == 1) ? $"{Request.Scheme}://{Request.Host}{Request.PathBase}/{file.Substring(Environment.WebRootPath.Length).Replace("\\", "/")}" : null;
                        item.sign = _Id == 2 ? $"{Request.Scheme}://{Request.Host}{Request.PathBase}/{file.Substring(Environment.WebRootPath.Length).Replace("\\", "/")}" : null;
                        item.certificate = _Id == 3 ? $"{Request.Scheme}://{Request.Host}{Request.PathBase}/{file.Substring(Environment.WebRootPath.Length).Replace("\\", "/")}" : null;
                        GetEmployeelist.Add(item);
                    }
                }
                // Assigned only when no exception occurs; on an error the exception is logged and
                // Employeelist keeps its previous value, which is null on a fresh request.
                Employeelist = GetEmployeelist;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Takes the staged files whose base names appear in the ImageCode JSON array and saves
        /// them for the form frmid, then always redirects back to the page for that form, with the
        /// outcome in TempData.
        /// </summary>
        public async Task<ActionResult> OnPostUpload(int frmid, string ImageCode)
        {
            try
            {
                // A null or blank ImageCode skips all work and reaches the final redirect with no
                // message.
                if (!string.IsNullOrWhiteSpace(ImageCode))
                {
                    // Only gates whether any work is done, by counting comma-separated pieces of
                    // the raw JSON text: ["E1","E2"] gives 2 and "[]" gives 0; the real codes come
                    // from the JSON parse further down.
                    int count = string.IsNullOrWhiteSpace(ImageCode) || ImageCode.Trim() == "[]" ? 0 : ImageCode.Split(',', StringSplitOptions.RemoveEmptyEntries).Length;
                    if (count > 0)
                    {
                        // _Id must be set here, before the folder choice, because the later
                        // branches and the redirect all read it.
                        _Id = frmid;
                        List<Core.Business.Hrm.EmployeeBE.EmployeeDetails> EmployeeListData = new List<Core.Business.Hrm.EmployeeBE.EmployeeDetails>();
                        Core.Business.Hrm.EmployeeBE.EmployeeDetails EmployeeData = new Core.Business.Hrm.EmployeeBE.EmployeeDetails();
                        string dir = string.Empty;
                        string description = string.Empty;
                        // Certificates are staged in TempEmployeecertificate, unlike
                        // GetEmployeeGrid and RemoveFile, which use EmployeeAllDocuments for _Id
                        // 3.
                        if (_Id == 0 || _Id == 1) //Photo
                        {
                            description = "TempEmployeePhotos";
                            dir = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + description;
                        }
                        else if (_Id == 2) //Sign
                        {
                            description = "TempEmployeeSign";

                            dir = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + description;
                        }
                        else if (_Id == 3) //certificate
                        {
                            description = "TempEmployeecertificate";

                            dir = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + description;
                        }

                        // Photo and signature modes load every match into one batch and save it
                        // with a single AddBulkPhoto call; certificate mode, below, saves each
                        // file on its own.
                        if (_Id == 0 || _Id == 1 || _Id == 2)
                        {
                            // When the staging folder is missing, no message is set and the method
                            // reaches the final redirect.
                            if (Directory.Exists(dir))
                            {
                                var imgFiles = Directory.GetFiles(dir);
                                // Codes are matched exactly and case-sensitively against file base
                                // names, so "e100" does not select E100.jpg.
                                var lists = JsonConvert.DeserializeObject<List<string>>(ImageCode);
                                String[] Filearray = imgFiles.Where(x => lists.Contains(Path.GetFileNameWithoutExtension(x))).ToArray();
                                if (Filearray != null && Filearray.Length > 0)
                                {
                                    foreach (var fileb in Filearray)
                                    {
                                        var file = fileb;
                                        System.Drawing.Image image;

                                        // A file must pass ValidateDefaultExtension and then be
                                        // jpg, jpeg, gif or png; any other file is skipped without
                                        // a message.
                                        if (Core.Common.Common.ValidateDefaultExtension(file))
                                        {
                                            if (System.IO.Path.GetExtension(file).ToLower() == ".jpg" || System.IO.Path.GetExtension(file).ToLower() == ".jpeg" || System.IO.Path.GetExtension(file).ToLower() == ".gif" || System.IO.Path.GetExtension(file).ToLower() == ".png")
                                            {
                                                // The image is opened through a path relative to the
                                                // process working directory ("wwwroot" plus the part
                                                // after WebRootPath), so this works only when that
                                                // relative path points at the same file as the
                                                // staged one.
                                                image = System.Drawing.Image.FromFile("wwwroot" + file.Substring(Environment.WebRootPath.Length).Replace("\\", "/"));
                                                System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
                                                // The image is converted to bytes and disposed right
                                                // away, which releases the file before the delete a
                                                // few steps later may remove it.
                                                byte[] ImgArray = (byte[])converter.ConvertTo(image, typeof(byte[]));
                                                image.Dispose();
                                                EmployeeData = new Core.Business.Hrm.EmployeeBE.EmployeeDetails();
                                                EmployeeData.Code = Path.GetFileNameWithoutExtension(file).ToString();
                                                // Checks whether the code in the file name belongs
                                                // to an employee of the user's organisation.
                                                string mySql = "SELECT Count(*) FROM sHrm.tEmployeeMaster WHERE Code=@rCode AND OrgId=@rOrgId";
                                                // The scalar comes back as text, so only an exact
                                                // "0" counts as no matching employee.
                                                string res = await clConnObj.ExecuteSQLScalarAsync(mySql, CommandType.Text, new SqlParameter[]
                                                {
    clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,EmployeeData.Code),
    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SecuritySession.UserProfile.OrgId),
                                                });
                                                // With no matching employee, the staged file is
                                                // deleted, but the record below is still added to
                                                // the batch.
                                                if (res == "0")
                                                {
                                                    System.IO.File.Delete(dir + "/" + EmployeeData.Code + System.IO.Path.GetExtension(file).ToLower());
                                                }
                                                // The same bytes go to either the photo or the
                                                // signature field, and PhotoType carries the folder
                                                // name of the mode.
                                                if (_Id == 0 || _Id == 1)
                                                {
                                                    EmployeeData.EmployeePhoto = ImgArray;
                                                    EmployeeData.PhotoType = "TempEmployeePhotos";
                                                }
                                                else if (_Id == 2)
                                                {
                                                    EmployeeData.EmployeeSign = ImgArray;
                                                    EmployeeData.PhotoType = "TempEmployeeSign";
                                                }
                                                // OrgId comes from the session profile for every
                                                // record in the batch.
                                                EmployeeData.OrgId = SecuritySession.UserProfile.OrgId;
                                                EmployeeListData.Add(EmployeeData);
                                            }
                                        }
                                    }
                                    // EmployeeListData is never null here, so the real test is
                                    // whether at least one file passed the extension checks.
                                    if (EmployeeListData != null && EmployeeListData.Count > 0)
                                    {
                                        // Only the code of the last file processed is written to
                                        // the audit entry, even for a batch of several files.
                                        string filename = EmployeeData.Code;
                                        long result = dbObject().AddBulkPhoto(EmployeeListData);
                                        // AddBulkPhoto results are read as 1 for success and 101
                                        // for an unknown employee code; any other value shows the
                                        // generic upload error.
                                        if (result == 1)
                                        {
                                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.EmployeeManagement.UploadEmployeePhoto, "Upload", 0, filename, LogType.UpdateLog);
                                            TempData["Message"] = "Photo uploaded Successfully";
                                        }
                                        else if (result == 101)
                                        {
                                            TempData["ValidationMessage"] = "Employee Code Not Found";
                                        }
                                        else
                                        {
                                            TempData["ErrorMessage"] = "Error in uploading";
                                        }
                                    }
                                    else
                                    {
                                        // Matching files existed, but none had an accepted image
                                        // extension.
                                        TempData["ValidationMessage"] = "No matches found";
                                    }
                                }
                                else
                                {
                                    // No staged file had a base name in the requested code list.
                                    TempData["ErrorMessage"] = "Error in uploading";
                                }
                            }
                        }
                        else
                        {
                            // Reached for _Id 3 and also for any value above 3; for those other
                            // values dir is empty, so the folder test fails and "No matches found"
                            // is shown.
                            if (Directory.Exists(dir))
                            {
                                var imgFiles = Directory.GetFiles(dir);
                                var lists = JsonConvert.DeserializeObject<List<string>>(ImageCode);
                                String[] Filearray = imgFiles.Where(x => lists.Contains(Path.GetFileNameWithoutExtension(x))).ToArray();
                                // Each file is handled alone: it is looked up, moved and
                                // registered before the next one, so an early return leaves
                                // earlier files already saved.
                                if (Filearray != null && Filearray.Length > 0)
                                {
                                    foreach (var fileb in Filearray)
                                    {
                                        var file = fileb;
                                        if (Core.Common.Common.ValidateDefaultExtension(file))
                                        {
                                            // Certificate mode accepts the four image types plus
                                            // pdf, doc, docx, xls and xlsx; this is wider than the
                                            // list OnPostSetSession allows for formId 3.
                                            if (System.IO.Path.GetExtension(file).ToLower() == ".jpg" || System.IO.Path.GetExtension(file).ToLower() == ".jpeg" || System.IO.Path.GetExtension(file).ToLower() == ".gif" || System.IO.Path.GetExtension(file).ToLower() == ".png" || System.IO.Path.GetExtension(file).ToLower() == ".pdf" || System.IO.Path.GetExtension(file).ToLower() == ".doc" || System.IO.Path.GetExtension(file).ToLower() == ".docx" || System.IO.Path.GetExtension(file).ToLower() == ".xls" || System.IO.Path.GetExtension(file).ToLower() == ".xlsx")
                                            {
                                                var FileName = Path.GetFileNameWithoutExtension(file);
                                                EmployeeData = new Core.Business.Hrm.EmployeeBE.EmployeeDetails();
                                                EmployeeData.Code = Path.GetFileNameWithoutExtension(file).ToString();
                                                // The employee's Id is needed because documents are
                                                // stored in a subfolder named by it and registered
                                                // against it.
                                                string mySql = "SELECT Id FROM sHrm.tEmployeeMaster WHERE Code=@rCode AND OrgId=@rOrgId";
                                                DataSet ds1 = await clConnObj.getDataSetAsync(mySql, CommandType.Text, new SqlParameter[]
                                                {
                                                    clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,EmployeeData.Code),
                                                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SecuritySession.UserProfile.OrgId),
                                                });
                                                // An unknown code clears every file in the staging
                                                // folder, not only this one, and ends the request;
                                                // if the query returns no table at all, this test is
                                                // false and the indexing below throws into the
                                                // catch.
                                                if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count <= 0)
                                                {
                                                    TempData["ValidationMessage"] = "Please Enter the Vaild Code = " + EmployeeData.Code;
                                                    if (Directory.Exists(dir))
                                                    {
                                                        Filearray = Directory.GetFiles(dir);
                                                        foreach (var filec in Filearray)
                                                        {
                                                            if (System.IO.File.Exists(filec))
                                                            {
                                                                System.IO.File.Delete(filec);
                                                            }
                                                        }
                                                    }
                                                    return RedirectToPage("./Index", "", new { formno = _Id });
                                                }
                                                // Destination is
                                                // Content/{OrgId}/EmployeeAllDocuments/{EmployeeId},
                                                // created on first use.
                                                string ImageDirectory = @"/Content/" + SecuritySession.UserProfile.OrgId + "/EmployeeAllDocuments/" + ds1.Tables[0].Rows[0]["Id"].ToString();
                                                DirectoryInfo di1 = new DirectoryInfo(Environment.WebRootPath + ImageDirectory);
                                                if (!di1.Exists)
                                                {
                                                    di1.Create();
                                                }
                                                // extension1 is the extension without its dot; the
                                                // Replace on the base name changes nothing unless
                                                // the name itself contains that dotted extension
                                                // again.
                                                var extension1 = System.IO.Path.GetExtension(file).Replace(".", "");
                                                FileName = FileName.Replace("." + extension1, "");
                                                // The new name is code, underscore, a timestamp
                                                // (month, day, four-digit year, 12-hour time down to
                                                // six fractional second digits, AM/PM) and the
                                                // extension, e.g. E100.pdf becomes
                                                // E100_<timestamp>.pdf; CopyDirectory and RemoveFile
                                                // take the text before the first underscore as the
                                                // code.
                                                FileName = FileName + "_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + extension1.ToString();
                                                // Moves the staged file into the employee folder
                                                // under the timestamped name; a false result means
                                                // the staging folder was gone or an error was
                                                // logged, not that no file matched.
                                                bool resultcopy = CopyDirectory(FileName, dir, Environment.WebRootPath + ImageDirectory + "/", true);
                                                if (resultcopy)
                                                {
                                                    // The looked-up Id doubles as the EmployeeId
                                                    // parameter of the stored procedure.
                                                    long _employeedocumentId = Convert.ToInt64(ds1.Tables[0].Rows[0]["Id"].ToString());
                                                    // Registers the new document name for the employee;
                                                    // by this point the file has already been moved, so
                                                    // a failure here leaves it in the employee folder.
                                                    DataSet ds = await clConnObj.getDataSetAsync("[sHrm].[pEmployeeBulkDocumentsAdd]",
                                                    CommandType.StoredProcedure,
                                                        new SqlParameter[]
                                                        {
                                        clConnObj.GetSqlParam("@rEmployeeId",  SqlDbType.BigInt, _employeedocumentId.ToString()),
                                        clConnObj.GetSqlParam("@rDocumentName",  SqlDbType.VarChar, FileName),
                                        clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId",  SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),

                                                        });
                                                    // Success is a first result cell of exactly "1"; any
                                                    // other value stops the loop at this file.
                                                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                                                    {
                                                        if (ds.Tables[0].Rows[0][0].ToString() == "1")
                                                        {
                                                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.EmployeeManagement.UploadEmployeePhoto, "Certificate Upload", 0, "", LogType.UpdateLog);
                                                            TempData["Message"] = "uploaded Successfully";
                                                        }
                                                        else
                                                        {
                                                            TempData["ErrorMessage"] = "Error in uploading";
                                                            return RedirectToPage("./Index", "", new { formno = _Id });
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // An empty result clears the whole staging folder
                                                        // before redirecting.
                                                        TempData["ValidationMessage"] = "Photo file name not matches with student ID No.,Remove space/special character from file name";
                                                        if (Directory.Exists(dir))
                                                        {
                                                            Filearray = Directory.GetFiles(dir);
                                                            foreach (var filec in Filearray)
                                                            {
                                                                if (System.IO.File.Exists(filec))
                                                                {
                                                                    System.IO.File.Delete(filec);
                                                                }
                                                            }
                                                        }
                                                        return RedirectToPage("./Index", "", new { formno = _Id });
                                                    }
                                                }
                                                else
                                                {
                                                    // Reached only when CopyDirectory fails; it returns
                                                    // true even when no staged file had the code.
                                                    TempData["ValidationMessage"] = "No any File added/changed to upload";
                                                    return RedirectToPage("./Index", "", new { formno = _Id });
                                                }
                                            }
                                            else
                                            {
                                                // The first file with an extension outside the list
                                                // ends the request, and files after it in the loop
                                                // are not processed.
                                                TempData["ValidationMessage"] = "No matches found";
                                                return RedirectToPage("./Index", "", new { formno = _Id });
                                            }
                                        }
                                        else
                                        {
                                            // The first file rejected by ValidateDefaultExtension
                                            // also ends the request.
                                            TempData["ValidationMessage"] = "No matches found";
                                            return RedirectToPage("./Index", "", new { formno = _Id });
                                        }
                                    }

                                }
                                else
                                {
                                    // No staged file matched any requested code; control reaches
                                    // the final redirect.
                                    TempData["ErrorMessage"] = "Error in uploading";
                                }
                            }
                            else
                            {
                                TempData["ValidationMessage"] = "No matches found";
                                return RedirectToPage("./Index", "", new { formno = _Id });
                            }
                        }
                    }
                    else
                    {
                        // Reached when ImageCode is "[]" or holds only commas.
                        TempData["ValidationMessage"] = "Upload atleast one file";
                        return RedirectToPage("./Index", "", new { formno = _Id });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a bad JSON array or a failed image load, is logged, and
                // the user gets the same redirect with whatever TempData was set before the error.
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index", "", new { formno = _Id });
        }
        /// <summary>
        /// Returns, as a JSON array of code, fileName and extension, the staged files whose base
        /// names are in the ImageCode JSON array, using the same folder per frmid as OnPostUpload.
        /// </summary>
        public IActionResult OnPostGetUploadedFiles(int frmid, string ImageCode)
        {
            try
            {
                string subFolder;

                // ?? Determine which subfolder to search (mirrors your OnPostUpload logic)
                if (frmid == 0 || frmid == 1) // Photo
                {
                    subFolder = "TempEmployeePhotos";
                }
                else if (frmid == 2) // Signature
                {
                    subFolder = "TempEmployeeSign";
                }
                else if (frmid == 3) // certificate
                {
                    subFolder = "TempEmployeecertificate";
                }
                else
                {
                    // An unknown frmid gives an empty array rather than an error object, so
                    // callers see it as no files.
                    return new JsonResult(new List<object>()); // Unknown type
                }

                // Path.Combine joins the parts with the platform separator, while the other
                // handlers concatenate "/" by hand.
                string dir = System.IO.Path.Combine(
                    Environment.WebRootPath,
                    "Content",
                    SecuritySession.UserProfile.OrgId.ToString(),
                    subFolder
                );

                // ?? If folder doesn’t exist or no code given, return empty
                if (!Directory.Exists(dir) || string.IsNullOrWhiteSpace(ImageCode))
                {
                    return new JsonResult(new List<object>());
                }

                // ?? Deserialize the requested codes
                List<string> imageCodeList = JsonConvert.DeserializeObject<List<string>>(ImageCode);
                // A JSON "null" deserialises to null, and "[]" to an empty list; both give an
                // empty array.
                if (imageCodeList == null || imageCodeList.Count == 0)
                {
                    return new JsonResult(new List<object>());
                }

                // ?? Get only the files matching the provided codes
                var allFiles = Directory.GetFiles(dir);
                // Matching is exact and case-sensitive, and a code with several staged extensions
                // gives one entry per file, e.g. E100.jpg and E100.pdf give two entries with code
                // E100.
                string[] matchedFiles = allFiles
                    .Where(x => imageCodeList.Contains(System.IO.Path.GetFileNameWithoutExtension(x)))
                    .ToArray();

                // ?? Build structured list of metadata
                var uploadedFiles = new List<object>();

                foreach (var file in matchedFiles)
                {
                    // File.Exists covers a file removed between the listing and this check;
                    // ValidateDefaultExtension must also accept it before the extension list is
                    // checked.
                    if (System.IO.File.Exists(file) && Core.Common.Common.ValidateDefaultExtension(file))
                    {
                        string ext = System.IO.Path.GetExtension(file).ToLower();

                        // ?? Allow only image + document + photo types
                        if (ext == ".jpg" || ext == ".jpeg" || ext == ".gif" || ext == ".png" || ext == ".pdf" || ext == ".doc" || ext == ".docx" || ext == ".xls" || ext == ".xlsx")
                        {
                            // fileName keeps the original case of the extension, while extension
                            // is lower-cased.
                            string fileName = System.IO.Path.GetFileName(file);
                            string code = System.IO.Path.GetFileNameWithoutExtension(file);

                            // ?? Add metadata object
                            uploadedFiles.Add(new
                            {
                                code = code,           // from filename
                                fileName = fileName,   // with extension
                                extension = ext        // lowercase extension
                            });
                        }
                    }
                }

                // ?? Return as JSON
                return new JsonResult(uploadedFiles);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On an error the reply is an object with success false instead of an array, so
                // callers must handle both shapes.
                return new JsonResult(new { success = false, message = "Error while getting uploaded files." });
            }
        }

        /// <summary>
        /// Deletes every staged file whose base name matches code, ignoring case, and replies with
        /// JSON holding success and a message.
        /// </summary>
        public IActionResult OnPostDeleteUploadedFile(int frmid, string code)
        {
            try
            {
                string subFolder;

                // ?? Determine folder based on frmid
                if (frmid == 0 || frmid == 1) // Photo
                {
                    subFolder = "TempEmployeePhotos";
                }
                else if (frmid == 2) // Signature
                {
                    subFolder = "TempEmployeeSign";
                }
                else if (frmid == 3) // certificate
                {
                    subFolder = "TempEmployeecertificate";
                }
                else
                {
                    // Unknown frmid values are rejected before the code is checked.
                    return new JsonResult(new { success = false, message = "Invalid file type." });
                }

                // ?? Validate file code
                if (string.IsNullOrWhiteSpace(code))
                {
                    return new JsonResult(new { success = false, message = "File code is required." });
                }

                // ?? Build full directory path
                string dir = System.IO.Path.Combine(
                    Environment.WebRootPath,
                    "Content",
                    SecuritySession.UserProfile.OrgId.ToString(),
                    subFolder
                );

                // ?? Ensure directory exists
                if (!Directory.Exists(dir))
                {
                    // A missing folder is reported rather than treated as an empty match.
                    return new JsonResult(new { success = false, message = "Directory not found." });
                }

                // ?? Normalize input (strip any extension if passed by mistake)
                code = System.IO.Path.GetFileNameWithoutExtension(code);

                // ?? Get matching file by base name (any extension)
                var allFiles = Directory.GetFiles(dir);
                // Comparison ignores case, and GetFileNameWithoutExtension above also drops any
                // directory part of code; for example "e100.jpg" becomes "e100" and deletes both
                // E100.JPG and E100.png.
                string[] matchedFiles = allFiles
                    .Where(x => string.Equals(
                        System.IO.Path.GetFileNameWithoutExtension(x),
                        code,
                        StringComparison.OrdinalIgnoreCase))
                    .ToArray();

                if (matchedFiles.Length == 0)
                {
                    return new JsonResult(new { success = false, message = "File not found." });
                }

                // ?? Delete the matching file(s)
                foreach (var fileFullPath in matchedFiles)
                {
                    if (System.IO.File.Exists(fileFullPath))
                    {
                        System.IO.File.Delete(fileFullPath);
                    }
                }

                // The returned code is the normalised value, without extension or directory part.
                return new JsonResult(new { success = true, code = code, message = "File deleted successfully." });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, message = "Error while deleting file." });
            }
        }
        /// <summary>
        /// Removes saved photos, signatures or documents for the comma-separated codes in the bound
        /// Code property, then redirects to the page for frmid.
        /// </summary>
        public async Task<ActionResult> OnPostRemovePhoto(int frmid)
        {
            try
            {
                _Id = frmid;
                // _Id must be set first, since RemoveFile chooses the folder and the database
                // statement from it.
                await RemoveFile(Code);
            }
            catch (Exception ex)
            {
                // Any error, including a null Code splitting inside RemoveFile, is logged and
                // shown under this one message.
                TempData["ErrorMessage"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index", "", new { formno = _Id });
        }
        /// <summary>
        /// Same as OnPostRemovePhoto but takes the codes from id and the form number as text; a
        /// null frmid becomes 0, and a non-numeric one throws into the catch.
        /// </summary>
        public async Task<ActionResult> OnPostDelete(string id, string frmid)
        {
            try
            {
                _Id = Convert.ToInt32(frmid);
                await RemoveFile(id);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index", "", new { formno = _Id });
        }
        /// <summary>
        /// For each comma-separated entry in id, deletes the file for the current _Id and clears
        /// its database record; _Id must already be set and id must not be null.
        /// </summary>
        public async Task RemoveFile(string id)
        {
            string[] Photos = id.Split(',');
            string dir = string.Empty;
            string description = string.Empty;
            // Photo and signature modes work on the staging folders; certificate mode uses the
            // saved document folders, with one subfolder per employee Id.
            if (_Id == 0 || _Id == 1) //Photo
            {
                description = "TempEmployeePhotos";
                dir = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + description;
            }
            else if (_Id == 2) //Sign
            {
                description = "TempEmployeeSign";
                dir = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + description;
            }
            else if (_Id == 3) //certificate
            {
                description = "EmployeeAllDocuments";
                dir = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + description;
            }
            foreach (var Photo in Photos)
            {
                string myStr = string.Empty;
                string employeeCodeChk = "";
                // Certificate entries are document names such as E100_<timestamp>, so the employee
                // code is the text before the first underscore; other modes use the entry as the
                // code itself.
                if (_Id == 3)
                {
                    employeeCodeChk = Photo.Split('_')[0].ToString();
                }
                else
                {
                    employeeCodeChk = Photo;
                }
                // The employee must exist in the user's organisation; otherwise no file is touched
                // for this entry.
                myStr = "SELECT Id FROM sHrm.tEmployeeMaster WHERE Code=@rCode AND OrgId=@rOrgId";
                DataSet ds = await clConnObj.getDataSetAsync(myStr, CommandType.Text, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, employeeCodeChk),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                });
                // Only the first returned row is used.
                if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0] != null)
                {
                    string Del_Query = "";
                    if (_Id == 0 || _Id == 1)
                    {
                        // Photo mode clears the photo column for that employee; the Id is the
                        // looked-up database value, added to the text as is.
                        Del_Query = "Update sHrm.tEmployeeImages set  EmployeePhoto =null  where EmployeeId = " + ds.Tables[0].Rows[0][0].ToString();
                    }
                    else if (_Id == 2)
                    {
                        Del_Query = "Update sHrm.tEmployeeImages set  EmployeeSign =null  where EmployeeId = " + ds.Tables[0].Rows[0][0].ToString();
                    }
                    else if (_Id == 3)
                    {
                        // Certificate mode deletes every document row in the organisation whose
                        // name starts with the value bound at run time.
                        Del_Query = "Delete from sHrm.tEmployeeDocuments where DocumentName LIKE @rDocumentName + '%' and OrgId = @rOrgId";
                    }
                    string photoDir = dir;
                    if (_Id == 3)
                    {
                        // Certificate files are looked for in the employee's own subfolder.
                        photoDir = dir + "/" + ds.Tables[0].Rows[0][0].ToString();
                    }
                    if (Directory.Exists(photoDir))
                    {
                        var PhotoArray = Directory.GetFiles(photoDir);
                        foreach (var file in PhotoArray)
                        {
                            string m = string.Empty;
                            // When the file name holds the entry followed by an underscore, m
                            // becomes the rest of the name; e.g. entry "E100" and file
                            // E100_123.pdf give m "_123", and for a plain E100.jpg m stays empty.
                            if (Path.GetFileNameWithoutExtension((file)).Contains(Photo + "_"))
                            {
                                m = Path.GetFileNameWithoutExtension((file)).Replace(Photo, "");
                            }
                            // The entry must contain no directory separator, and the name built
                            // from entry, m and this file's extension must exist; with E100.jpg
                            // and E100.png both present, each is deleted once, and the database
                            // statement and audit entry run once per deleted file.
                            if (Path.GetFileName(Photo) == Photo && System.IO.File.Exists(photoDir + "/" + Photo + m + System.IO.Path.GetExtension(file)))
                            {
                                System.IO.File.Delete(photoDir + "/" + Photo + m + System.IO.Path.GetExtension(file));
                                if (_Id == 3)
                                {
                                    // The prefix passed to the LIKE delete is the file's base
                                    // name, so rows named with that stem plus any extension are
                                    // removed.
                                    await clConnObj.ExecuteDMLSQLAsync(
                                 Del_Query, CommandType.Text, new SqlParameter[]
                                 {
                                    clConnObj.GetSqlParam("@rDocumentName", SqlDbType.VarChar, Photo + m),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,Convert.ToString(SecuritySession.UserProfile.OrgId))
                                 });
                                }
                                // Photo and signature modes run the prepared update with no
                                // parameters, since the Id is already part of the statement text.
                                if (_Id == 0 || _Id == 1 || _Id == 2)
                                {
                                    await clConnObj.ExecuteDMLSQLAsync(
                                     Del_Query, CommandType.Text, new SqlParameter[0]);
                                }
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.EmployeeManagement.UploadEmployeePhoto, "Remove Photo", 0, Photo, LogType.UpdateLog);
                                // Success and failure messages use separate TempData keys, and
                                // each entry overwrites the value left by the one before.
                                TempData["Message"] = "Remove Successfully";
                            }
                        }
                    }
                }
                else
                {
                    // Only the last unknown code stays in the message when several entries fail.
                    TempData["ValidationMessage"] = "Record not found for " + Photo;
                }
            }
        }
        /// <summary>
        /// Reloads the page for frmid through a redirect, which runs OnGet again with that form
        /// number.
        /// </summary>
        public ActionResult OnPostRefresh(int frmid)
        {
            return RedirectToPage("./Index", "", new { formno = frmid });
        }
        /// <summary>
        /// Moves, by copying then deleting, every file in SourcePath whose base name equals the
        /// code part of FileName, giving it FileName in DestinationPath, and repeats for subfolders
        /// into same-named destination subfolders.
        /// </summary>
        private static bool CopyDirectory(string FileName, string SourcePath, string DestinationPath, bool overwriteexisting)
        {
            bool ret = true;
            try
            {
                // Both paths get a trailing "/" so file names can be appended by plain
                // concatenation.
                SourcePath = SourcePath.EndsWith(@"/") ? SourcePath : SourcePath + @"/";
                DestinationPath = DestinationPath.EndsWith(@"/") ? DestinationPath : DestinationPath + @"/";

                if (Directory.Exists(SourcePath))
                {
                    if (!Directory.Exists(DestinationPath))
                    {
                        Directory.CreateDirectory(DestinationPath);
                    }

                    foreach (string fs in Directory.GetFiles(SourcePath))
                    {
                        FileInfo fileInfo = new FileInfo(fs);
                        var oldFileName = System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name);
                        // The code is the text of FileName before its first underscore, e.g.
                        // "E100_<timestamp>.pdf" gives "E100"; a code that itself contains an
                        // underscore would be cut short here.
                        var newFileName = FileName.Split('_')[0];
                        if (System.IO.Path.GetFileNameWithoutExtension(newFileName) == oldFileName)
                        {
                            // Every matching file, whatever its extension, is copied to the same
                            // destination name, and overwriteexisting decides whether a later one
                            // replaces an earlier one.
                            fileInfo.CopyTo(DestinationPath + FileName, overwriteexisting);
                            // The source is deleted only after the copy succeeds, because a failed
                            // copy throws before this line.
                            fileInfo.Delete();
                        }
                    }

                    // A false result from any subfolder makes the whole call false, but files
                    // already moved stay moved.
                    foreach (string Dir in Directory.GetDirectories(SourcePath))
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(Dir);
                        if (!CopyDirectory(FileName, Dir, DestinationPath + directoryInfo.Name, overwriteexisting))
                            ret = false;
                    }
                }
                else
                {
                    // A missing source folder is the only non-error way to get false; matching no
                    // file still returns true.
                    ret = false;
                }
            }
            catch (Exception excpt)
            {
                // Errors are logged and turned into false, so callers never see the exception.
                Log.Error(excpt.ToString());
                ret = false;
            }
            return ret;
        }
        #region searchimg
        /// <summary>
        /// Searches saved employee documents with filters from a JSON body and returns the rows as
        /// a JSON array, adding image data URLs, sizes or file paths depending on DocumentType.
        /// </summary>
        public async Task<IActionResult> OnPostSearchAllDocuments([FromBody] object Obj)
        {
            IActionResult _Result;
            try
            {
                // The body is bound as an object and parsed again from its text form; any missing
                // key becomes an empty string.
                JObject obj = JObject.Parse(Obj.ToString());

                string Name = obj["Name"]?.ToString() ?? "";
                string CodeLike = obj["CodeLike"]?.ToString() ?? "";

                string ContractorTitle = obj["ContractorTitle"]?.ToString() ?? "";
                string ContractorId = obj["ContractorId"]?.ToString() ?? "";


                string EmployeeType = obj["EmployeeType"]?.ToString() ?? "";

                string StatusId = obj["StatusId"]?.ToString() ?? "";
                string CompanyId = obj["CompanyId"]?.ToString() ?? "";
                string DepartmentId = obj["DepartmentId"]?.ToString() ?? "";
                string DocumentType = obj["DocumentType"]?.ToString() ?? "";

                // The contractor id is sent only when a contractor title was also given; location,
                // store location and organisation always come from the session profile.
                DataSet ds = await clConnObj.getDataSetAsync("[sHrm].[pEmployeeMasterDocumentGet]",
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                       clConnObj.GetSqlParam("@rName", SqlDbType.VarChar,100,Name),
                       clConnObj.GetSqlParam("@rCodeLike", SqlDbType.VarChar,2000, CodeLike),
                       clConnObj.GetSqlParam("@rContractorId", SqlDbType.Bit,1,ContractorTitle!=""? ContractorId :""),
                       clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Bit,1, EmployeeType),
                       clConnObj.GetSqlParam("@rStatusId",  SqlDbType.VarChar,300, StatusId),
                       clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Bit,1,CompanyId),
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Bit,1,DepartmentId),
                       clConnObj.GetSqlParam("@rDocumentTypeId", SqlDbType.VarChar,300,DocumentType),
                       clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.VarChar,300, SecuritySession.UserProfile.LocationId.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int,300, SecuritySession.UserProfile.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,4, SecuritySession.UserProfile.OrgId.ToString())
                    });

                // The row loop below runs only when CheckDsIsNull returns true.
                if (Core.Common.Common.CheckDsIsNull(ds))
                {

                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // DocumentType "2" fills the signature columns; since the certificate test
                        // that follows is separate, its else branch also fills the photo columns
                        // for these rows.
                        if (DocumentType == "2")
                        {
                            // A database null turns into an empty string through ToString, so rows
                            // without a signature get empty text instead of a data URL.
                            ds.Tables[0].Rows[i]["EmployeeSignStr"] = string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeeSign"].ToString()) ? "" : "data:image/jpg;base64," + Convert.ToBase64String((byte[])ds.Tables[0].Rows[i]["EmployeeSign"]);
                            // The size is estimated from the data URL text by getFileSize, not
                            // read from a file.
                            ds.Tables[0].Rows[i]["SignSize"] = string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeeSign"].ToString()) ? "" : getFileSize(ds.Tables[0].Rows[i]["EmployeeSignStr"].ToString());
                        }


                        // Certificate rows carry a file path under the web root instead of image
                        // data.
                        if (DocumentType == "3")
                        {
                            string _Config = "EmployeeAllDocuments";
                            // Path pattern is /Content/{OrgId}/EmployeeAllDocuments/{EmployeeId}/,
                            // the same folder OnPostUpload moves documents into.
                            string filepath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + _Config + "/" + ds.Tables[0].Rows[i]["EmployeeId"].ToString() + "/";
                            string pathname = "";
                            if (!string.IsNullOrEmpty(ds.Tables[0].Rows[i]["DocumentName"].ToString()))
                            {
                                decimal FileSize = 0;
                                pathname = filepath + ds.Tables[0].Rows[i]["DocumentName"].ToString();
                                string fullpath = Environment.WebRootPath + pathname;
                                if (System.IO.File.Exists(fullpath))
                                {
                                    FileInfo fileInfo = new FileInfo(fullpath);
                                    // Size uses 1000 bytes per KB here, unlike the 1024 used in
                                    // OnPostSetSession; e.g. 2048 bytes gives "2.05 KB", and a
                                    // missing file leaves FileSize as returned by the query.
                                    FileSize = Convert.ToDecimal(fileInfo.Length) / 1000;
                                    ds.Tables[0].Rows[i]["FileSize"] = FileSize.ToString("0.00") + " KB";
                                }
                            }
                            // FilePath is written even when DocumentName is empty, and is then an
                            // empty string.
                            ds.Tables[0].Rows[i]["FilePath"] = pathname;
                        }
                        else
                        {
                            // Photo rows, and the signature rows noted above, get a photo data
                            // URL, or empty text when there is no photo.
                            ds.Tables[0].Rows[i]["EmployeePhotoStr"] = string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeePhoto"].ToString()) ? "" : "data:image/jpg;base64," + Convert.ToBase64String((byte[])ds.Tables[0].Rows[i]["EmployeePhoto"]);
                            ds.Tables[0].Rows[i]["PhotoSize"] = string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeePhoto"].ToString()) ? "" : getFileSize(ds.Tables[0].Rows[i]["EmployeePhotoStr"].ToString());

                        }

                    }
                }

                // Every search that gets this far is audited, whether or not any row was returned.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.EmployeeManagement.UploadEmployeePhoto, "Search Document", 0, "", LogType.UpdateLog);
                // Rows are serialised by DataTableToJSONArray, so the columns filled above appear
                // as fields of each JSON object.
                _Result = new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString(), ex.Message.ToString());
                // Any error, including a missing column or table, is logged, and the reply is a
                // JSON null.
                _Result = new JsonResult(null);
            }

            return _Result;
        }

        /// <summary>
        /// Estimates a size label from a data URL; the input must begin with the
        /// "data:image/jpg;base64," prefix, which both callers add.
        /// </summary>
        public string getFileSize(string base64String)
        {
            // Despite its name, padding is the number of characters after the prefix.
            int padding = base64String.Length - "data:image/jpg;base64,".Length;
            // padding / 3 is integer division, so Math.Ceiling gets a whole number; e.g. 1000
            // characters give 333, then 1332, then about 749.24 after the factor, and "0.75 KB"
            // after dividing by 1000.
            decimal calcslgth = padding / 3;
            decimal calcslgth1 = 4 * Math.Ceiling(calcslgth);
            decimal calcslgth2 = calcslgth1 * 0.562489633438381M;
            return (calcslgth2 / 1000).ToString("0.00") + " KB";
        }
        #endregion searchimg
        #region Bind DropDown
        /// <summary>
        /// Fills the four filter dropdowns and sets the status filter default.
        /// </summary>
        public void BindDropDownList()
        {
            ddlEmployee = _Common.BindEmployeeTypeDropDownList();
            ddlCompany = _Common.BindCompanyDropDownList();
            ddlDepartment = _Common.BindDepartmentDropDownList();
            ddlStatus = _Common.BindStatusDropDownList();
            // The status list must contain an item whose Text is exactly "Working"; otherwise Find
            // returns null and reading Value throws.
            string Id = ddlStatus.Find(x => x.Text == "Working").Value;
            // The item's Value must parse as a short, which is then widened into the int StatusId.
            StatusId = Convert.ToInt16(Id);
        }
        #endregion Bind DropDown
        #region Contractor Control
        /// <summary>
        /// Returns the rows matching a contractor title as JSON, or 0 when no title is given or the
        /// query fails.
        /// </summary>
        public async Task<IActionResult> OnGetContractor(string title)
        {
            try
            {
                if (title == null)
                {
                    // A missing title query value answers 0 without touching the database.
                    return new JsonResult(0);
                }

                string query = mr.auht.s; 
                // The query runs with the session's organisation and location and the typed title,
                // and the result is returned as JSON without changes.
                var dt = await clConnObj.ExecuteSQLAsync<object>(query, CommandType.Text, new SqlParameter[]
                {
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, title)
                });

                return new JsonResult(dt);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Errors are logged and give the same 0 reply as a missing title, so callers
                // cannot tell the two apart.
                return new JsonResult(0);
            }
        }
        #endregion
    }
}
