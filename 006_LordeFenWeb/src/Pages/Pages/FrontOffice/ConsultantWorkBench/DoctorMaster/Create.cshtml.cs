/*
 * Runs the page for creating a doctor record, together with a helper class for location lists,
 * location removal checks and doctor lookups. The constructor resolves the connection options,
 * screen title, navigation id and create permission, and OnGet fills the location dropdown.
 * OnPostUploadExcel keeps the uploaded signature bytes in session under "DoctorSign". OnPost later
 * reads and clears those bytes, builds a location table through ConvertToDataTable, and inserts
 * the doctor through DoctorMasterDB. The signature only reaches the insert if the upload ran
 * earlier in the same session; otherwise an empty array is saved. DoctorMasterCommon wraps clConn
 * calls and is used here only by the location-removal handler.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LordeFen.Infrastructure.Business.FrontOffice.ConsultantWorkBenchDA;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.FrontOffice.ConsultantWorkBench.DoctorMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value returned by getconnectionstring in the constructor, not the injected
        /// options, which go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;


        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string? DoctorName { get; set; }

        [BindProperty, Required]
        public string? hdnDoctorName { get; set; }
        [BindProperty, Required]
        public string? MedicalRegistrationNo { get; set; }

        /// <summary>
        /// Ids of the locations chosen on the form; may be null when nothing is posted.
        /// </summary>
        [BindProperty]
        public int[]? LocationId { get; set; }
        [BindProperty]
        public string? DoctorEmployeeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocation { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationList { get; set; }

        [BindProperty]
        public bool IsWellness { get; set; }

        /// <summary>
        /// Each access builds a new helper, so nothing is cached between calls.
        /// </summary>
        private DoctorMasterCommon _Common
        {
            get { return new DoctorMasterCommon(strConnectionString); }
        }
        private DoctorMasterDB doctorMasterDB
        {
            get
            {
                return new DoctorMasterDB(strConnectionString);
            }
        }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
        : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Any exception in this block is logged and swallowed, so every step after the
                // failing one is skipped, including the _configuration assignment and the
                // permission check, and the page still constructs.
                strConnectionString = getconnectionstring(configuration);

                //Set screen Title
                ScreenName = SetScreenTitle(FrontOfficeScreenId.ConsultantWorkBench.DoctorMaster, _strConnectionString);
                // The navigation id comes from the query string and is carried into the
                // post-create redirect.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                _configuration = configuration;

                GetPermission();
            }
            catch (Exception _Error)
            {
                Log.Error(_Error, _Error.Message);
            }
        }
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _configuration);
            }
        }
       
        /// <summary>
        /// AllowCreate stays false if the permission lookup throws, because the error is only
        /// logged.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ConsultantWorkBench.DoctorMaster, PermissionType.Create);
            }
            catch (Exception _Error)
            {
                Serilog.Log.Error(_Error, _Error.Message);
            }
        }

        public async Task OnGet()
        {
            ddlLocation = await commonFunction.GetUserStoreLocation(0, 3);
        }
        /// <summary>
        /// Results: a positive id means the insert succeeded and redirects, -100 means a duplicate,
        /// and any other value re-renders the form with no message. Exceptions, including a
        /// non-numeric DoctorEmployeeId, are logged and reported as "Error in Creation".
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            Int64 result = 0;
            System.Data.DataTable dt = new DataTable();
            LazyCache.IAppCache cache = new LazyCache.CachingService();
            try
            {
                // The visible doctor name is refilled from the required hidden field so the form
                // shows it again if the page is re-rendered.
                DoctorName = hdnDoctorName;
                Doctor _doctor = new Doctor();
                _doctor.DoctorId = 0;
                _doctor.OrgId = SecuritySession.UserProfile.OrgId;
                // Convert.ToInt64 turns a null string into 0, so an empty employee id posts as 0.
                _doctor.DoctorEmployeeId = Convert.ToInt64(DoctorEmployeeId);
                _doctor.MedicalregistrationNo = MedicalRegistrationNo;
                // Reads the bytes left by OnPostUploadExcel, and uses an empty array when no
                // signature was uploaded.
                _doctor.DoctorSign = HttpContext.Session.Get("DoctorSign") ?? new byte[0];
                _doctor.IsWellness = IsWellness;

                // The signature is cleared before the insert runs, so a failed or duplicate insert
                // loses it and the user must upload again before resubmitting.
                HttpContext.Session.Remove("DoctorSign");
                dt = await ConvertToDataTable(LocationId);

                _doctor.CreatedUserId = SecuritySession.UserProfile.UserId;
                Int64 insertResult = await doctorMasterDB.InsertUpdateDoctorMaster(_doctor, dt);
                result = insertResult;
                if (result > 0)
                {
                    // Clears the cached doctor dropdown so the new doctor appears. For OrgId 5 and
                    // StoreLocationId 12 the key is "5_12_LoadDoctorDropDownListsNg".
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");
                    TempData["Message"] = "Created Successfully";
                    // The audit entry is written only when the session id is present.
                    if (SecuritySession.UserProfile.SessionId != null && SecuritySession.UserProfile.SessionId != null)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 30, "Create", 0, "Title-" + hdnDoctorName, 3, 2023, false, false, null);
                    }
                    // Redirecting after success gives a fresh form, and TempData carries the
                    // message across the redirect.
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
                else if (result == -100)
                {
                    TempData["ErrorMessage"] = "Data Already Exists";
                }
            }
            catch (Exception _Error)
            {
                Serilog.Log.Error(_Error, _Error.Message);
                TempData["ErrorMessage"] = "Error in Creation";
            }
            // The dropdown is not kept between requests, so it is reloaded before the form is
            // shown again on failure.
            ddlLocation = await commonFunction.GetUserStoreLocation(0, 3);
            return Page();
        }

        /// <summary>
        /// Builds the location table passed to the insert. It keeps only the user's locations whose
        /// ids were selected and always adds the current session location if it was not selected.
        /// Example: user locations 1, 2, 3, current 2, selected [1, 3] gives rows 1, 3, 2. A null
        /// selection gives only the current location. Errors are logged and the table is returned
        /// as far as it was built.
        /// </summary>
        private async Task<DataTable> ConvertToDataTable(int[] LocationId)
        {
            DataTable dt = new DataTable();
            try
            {
                dt.Columns.Add(new DataColumn("StoreLocationId", typeof(string)));
                dt.Columns.Add(new DataColumn("Name", typeof(string)));

                var selectItems = await commonFunction.GetUserStoreLocation(0, 3);
                // The current location is captured before filtering so it can be added back
                // afterwards.
                var firstItem = selectItems.FirstOrDefault(x => x.Value == SecuritySession.UserProfile.StoreLocationId.ToString());
                selectItems = selectItems.Where(x => LocationId != null && LocationId.Contains(Convert.ToInt32(x.Value))).ToList();
                var item = selectItems.FirstOrDefault(x => x.Value == SecuritySession.UserProfile.StoreLocationId.ToString());
                if (item == null)
                {
                    selectItems.Add(firstItem);
                }
                foreach (var item1 in selectItems)
                {
                    DataRow dr = dt.NewRow();
                    dr["StoreLocationId"] = item1.Value;
                    dr["Name"] = item1.Text;
                    dt.Rows.Add(dr);
                }
            }
            catch (Exception _Error)
            {
                Serilog.Log.Error(_Error, _Error.Message);
            }

            return dt;
        }

        /// <summary>
        /// Expects a JSON body with StoreLocationId. The reply always carries the session's current
        /// location name and id. It adds Result "0" when the requested id is the current location
        /// and "1" otherwise. The employee id passed is 0, so no removal query runs. If an error
        /// occurs, the reply may lack Result.
        /// </summary>
        public async Task<JsonResult> OnPostRemoveStoreLocations([FromBody] Object DataList)
        {
            string Result = "";
            Dictionary<string, string> obj = new Dictionary<string, string>();
            try
            {
                obj.Add("LocationName", (string)SecuritySession.UserProfile.StoreLocationName);
                obj.Add("LocationId", SecuritySession.UserProfile.StoreLocationId.ToString());
                dynamic dataarraylist = Newtonsoft.Json.JsonConvert.DeserializeObject(DataList.ToString());
                Result = await _Common.removeStoreLocation(Convert.ToInt32(dataarraylist.StoreLocationId), 0);
                obj.Add("Result", Result);
            }
            catch (Exception _Error)
            {
                Serilog.Log.Error(_Error, _Error.Message);
            }
            return new JsonResult(obj);
        }

        /// <summary>
        /// Uses the first uploaded form file and ignores the bound parameter. Replies with Status
        /// -1 when no file is sent or the extension check fails. Otherwise it replies with an empty
        /// JSON string, which also happens when an exception is logged.
        /// </summary>
        public async Task<JsonResult> OnPostUploadExcel(IFormFile postedFile)
        {
            string retresult = "";
            if (Request.Form.Files.Count > 0)
            {
                try
                {
                    var httpRequest = _httpContextAccessor.HttpContext;
                    postedFile = Request.Form.Files[0];
                    string filename = Path.GetFileName(postedFile.FileName.Replace('\\', '/')), fileexetention = Path.GetExtension(filename);
                    bool exceltypevalidation = LordeFen.Core.Common.Common.ValidateDefaultExtension(filename);
                    if (exceltypevalidation)
                    {
                        // Images are written under wwwroot/Content/{OrgId}/DoctorSignature, one
                        // folder per organisation.
                        string directories = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + "DoctorSignature";

                        #region Store fileDatas
                        byte[] fileData = null;
                        using (var binaryReader = new BinaryReader(postedFile.OpenReadStream()))
                        fileData = binaryReader.ReadBytes((int)postedFile.Length);
                        string base64String = Convert.ToBase64String(fileData);

                        // Any file that passes validation is stored in session for the next
                        // OnPost, whether or not it is one of the image types written to disk
                        // below.
                        HttpContext.Session.Set("DoctorSign", fileData);
                        #endregion

                        LordeFen.Core.Common.Common common = new LordeFen.Core.Common.Common(strConnectionString, null);
                        // Only png, jpg, jpeg and gif files, compared case-insensitively, are also
                        // saved to disk.
                        if (fileexetention.ToLower() == ".png" || fileexetention.ToLower() == ".jpg" || fileexetention.ToLower() == ".jpeg" || fileexetention.ToLower() == ".gif")
                        {
                            await common.UploadImage(filename, postedFile, directories);
                        }
                    }
                    else
                    {
                        return new JsonResult(new { Status = -1, Message = "File is not valid" });
                    }
                }
                catch (Exception _Error)
                {
                    Serilog.Log.Error(_Error, _Error.Message);
                }
            }
            else
            {
                retresult = "Please Import File";
                return new JsonResult(new { Status = -1, Message = retresult });
            }
            return new JsonResult(retresult);
        }
    }

    /// <summary>
    /// Each database call gets a new clConn built from the stored connection options.
    /// </summary>
    public class DoctorMasterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public DoctorMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Runs the named user-location query as command text for the session's org and user.
        /// Returns an empty list if the query fails.
        /// </summary>
        public async Task<List<SelectListItem>> LoadLocationDropDownList()
        {
            List<SelectListItem> selectListItem = new List<SelectListItem>();
            try
            {
                string SPName = DbProperties.spGetUserLocation;
                var ds = await clConnObj.ExecuteSQLAsync<SelectListItem>(SPName, CommandType.Text
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                selectListItem = ds.ToList();

            }
            catch (Exception _Error)
            {
                Log.Error(_Error, _Error.Message);
            }
            return selectListItem;
        }

        /// <summary>
        /// Refuses to remove the session's current location by returning "0". It returns "1" for
        /// any other location, whether or not EmpId is large enough for the stored procedure to
        /// run. Returns an empty string if an exception is logged.
        /// </summary>
        public async Task<string> removeStoreLocation(int StoreLocationId, long EmpId)
        {
            string Result = "";
            try
            {
                if (StoreLocationId != SecuritySession.UserProfile.StoreLocationId)
                {
                    if (EmpId > 0)
                    {
                        var dsResult = await clConnObj.getDataSetAsync("[sCwb].[pRemoveStoreLocation]", CommandType.StoredProcedure,
                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                             clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmpId.ToString()));
                    }
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
            catch (Exception _Error)
            {
                Log.Error(_Error, _Error.Message);
            }

            return Result;
        }

        /// <summary>
        /// Returns the first row of the stored procedure, or null when it returns none. Unlike the
        /// other methods, it rethrows after logging.
        /// </summary>
        public async Task<Doctor> GetDoctorMasterById(long EmployeeId)
        {
            Doctor doctor = new Doctor();
            string SPName = string.Empty;
            try
            {
                SPName = "sCwb.pDoctorMasterStoreLocationGet";
                var ds = await clConnObj.ExecuteSQLAsync<Doctor>(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()));
                doctor = ds.FirstOrDefault();
            }
            catch (Exception _Error)
            {
                Log.Error(_Error, _Error.Message);
                throw;
            }
            return doctor;
        }

        /// <summary>
        /// Builds a parameter of the given type that carries raw bytes, with no size set.
        /// </summary>
        public SqlParameter GetSqlParam(string Name, SqlDbType Type, byte[] Value)
        {
            SqlParameter sqlParameter = new SqlParameter(Name, Type);
            sqlParameter.Value = Value;
            return sqlParameter;
        }
    }
}
