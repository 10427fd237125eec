/*
 * Backs a Razor page that loads one doctor record for editing, saves changes, deletes it, uploads
 * a signature image and removes a store location. OnGet decodes the route id and calls
 * AssignValuesToControls, which fills the bound properties, the selected locations and the
 * signature preview, and stores the signature bytes in session under "DoctorSign".
 * OnPostUploadExcel puts newly uploaded bytes in session under "DoctorSignUpdate", and OnPost
 * prefers those over "DoctorSign" when saving, so the upload must come before the save in the same
 * session. OnPost and OnPostDelete report their outcome through TempData and redirect, and both
 * clear the same doctor dropdown cache key on success.
 */
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Helper;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LazyCache;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Business.FrontOffice.ConsultantWorkBenchDA;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.FrontOffice.ConsultantWorkBench.DoctorMaster
{
    /// <summary>
    /// Edit page model; data access objects are built from strConnectionString, which the
    /// constructor sets, so they are usable only after construction succeeds.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        #region Variables
        /// <summary>
        /// Set from getconnectionstring(configuration) in the constructor, not from the injected
        /// options, which go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;
        #endregion

        #region Properties
        public string ScreenName { get; set; }
        public bool AllowDelete { get; set; }

        public bool AllowEdit { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and passed back on every redirect so the
        /// target page keeps the same navigation context.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        public string DoctorName { get; set; }
        [BindProperty]
        public string DoctorNamehdn { get; set; }
        [BindProperty]
        [Required]
        public string MedicalRegistrationNo { get; set; }

        [BindProperty]
        public List<int> LocationId { get; set; }

        [BindProperty]
        public long DoctorMasterId { get; set; }
        [BindProperty]
        public string ImageUrl { get; set; }

        [BindProperty]
        public long DoctorEmployeeId { get; set; }
        /// <summary>
        /// Keeps the employee id as it was when the page loaded; both post handlers use it to
        /// rebuild the Update redirect, so the page returns to the same record even if
        /// DoctorEmployeeId was changed.
        /// </summary>
        [BindProperty]
        public long DoctorEmployeeIdOld { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlLocation { get; set; }

        [BindProperty]
        public bool IsWellness { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int StatusId { get; set; }
        /// <summary>
        /// This property and the two below create a fresh instance on every access, so no state is
        /// kept between calls.
        /// </summary>
        private DoctorMasterCommon _Common
        {
            get
            {
                return new DoctorMasterCommon(strConnectionString);
            }
        }

        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private DoctorMasterDB doctorMasterDB
        {
            get { return new DoctorMasterDB(strConnectionString); }
        }
        #endregion

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Any exception in these steps is logged and swallowed, leaving later fields such
                // as _configuration unset and the permission flags false.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)FrontOfficeScreenId.ConsultantWorkBench.DoctorMaster, _strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                _configuration = configuration;
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, _configuration); } }

        /// <summary>
        /// Sets the delete and edit flags from the task permissions for this screen; if the check
        /// throws, both stay false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.ConsultantWorkBench.DoctorMaster,
                    PermissionType.Delete);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.ConsultantWorkBench.DoctorMaster,
                    PermissionType.Update);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Loads the doctor by Id and the caller's organisation, copies the fields into the bound
        /// properties, and sets the previous and hidden copies used later by OnPost. Exceptions are
        /// logged and the page renders with whatever was filled before the failure.
        /// </summary>
        public async Task AssignValuesToControls(long Id)
        {
            Doctor doctorEntities = new Doctor();
            try
            {
                doctorEntities = await doctorMasterDB.GetDoctorDetails(Id, SecuritySession.UserProfile.OrgId);
                DoctorMasterId = doctorEntities.DoctorId;
                DoctorName = doctorEntities.DoctorName;
                DoctorNamehdn = doctorEntities.DoctorName;
                DoctorEmployeeId = doctorEntities.DoctorEmployeeId;
                DoctorEmployeeIdOld = doctorEntities.DoctorEmployeeId;
                MedicalRegistrationNo = doctorEntities.MedicalregistrationNo;
                IsWellness = doctorEntities.IsWellness;
                IsObsolete = doctorEntities.IsObsolete;
                StatusId = doctorEntities.StatusId;
                var dsLocation = await doctorMasterDB.GetLocations(doctorEntities.DoctorEmployeeId);
                LocationId = new List<int>();
                // Reads only the first table; each row adds its StoreLocationId, so three rows
                // give a three-item selection list.
                foreach (DataRow dr in dsLocation.Tables[0].Rows)
                {
                 LocationId.Add(Convert.ToInt32(dr["StoreLocationId"]));
                }
                // Fetches the stored signature on its own because the details call above does not
                // supply it.
                var query1 = "select DoctorSignature as DoctorSign from sCwb.tDoctorMaster where Id = @rDoctorId";
                var dsDoctor = await clConnObj.getDataSetAsync(query1, CommandType.Text, clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, (int)doctorEntities.DoctorId));
                if(dsDoctor != null)
                {
                    if(dsDoctor.Tables.Count > 0)
                    {
                        if(dsDoctor.Tables[0].Rows.Count > 0)
                        {
                            // A DBNull cell gives an empty string from ToString, so a record
                            // without a signature falls through to the placeholder image.
                            var imgData = (dsDoctor.Tables[0].Rows[0][0].ToString()!=string.Empty)?dsDoctor.Tables[0].Rows[0][0].ToString():null;
                            if (imgData != null)
                            {
                                // Runs the same query again, this time mapped to Doctor, so the
                                // signature comes back as a byte array in DoctorSign.
                                var assess = await clConnObj.ExecuteSQLAsync<Core.Business.FrontOfficeBE.Doctor>(query1, CommandType.Text, clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, 8, doctorEntities.DoctorId.ToString()));
                                Doctor assessment = assess.FirstOrDefault();
                                // Saved in session so OnPost can keep the existing signature when
                                // no new image is uploaded.
                                HttpContext.Session.Set("DoctorSign", assessment.DoctorSign);
                                this.ImageUrl = "data:image/jpg;base64," + Convert.ToBase64String(assessment.DoctorSign);
                            }
                            else
                            {
                                ImageUrl = "~/images/no_image.png";
                            }
                        }
                        else
                        {
                            ImageUrl = "~/images/no_image.png";
                        }
                    }
                    else
                    {
                        ImageUrl = "~/images/no_image.png";
                    }
                }
                else
                {
                    ImageUrl = "~/images/no_image.png";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Id arrives encoded; a value that does not decode to a number makes Int64.Parse throw,
        /// and the handler redirects to Index with "Record Not Found". A value of zero or less
        /// skips loading but still renders the page.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                Id = Core.Common.Common.Decode(Id);
                if (Int64.Parse(Id) > 0)
                {
                    await AssignValuesToControls(Convert.ToInt64(Id));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            // The location list is filled on both the load and the zero-id paths, but not when the
            // handler redirects.
            ddlLocation = await commonFunction.GetUserStoreLocation(0, (int)UserActionFlag.Update, null);
            return Page();
        }
        /// <summary>
        /// Builds the StoreLocationId/Name table sent with the save, keeping only entries of the
        /// user's location list whose value is in LocationId and always adding the user's current
        /// location. Example: selection [3,5], current location 7, list holding 3, 5, 7 and 9,
        /// gives rows 3 and 5 from the filter, then 7 appended.
        /// </summary>
        private async Task<DataTable> ConvertToDataTable(List<int> LocationId)
        {
            DataTable dt = new DataTable();
            try
            {
                dt.Columns.Add(new DataColumn("StoreLocationId", typeof(string)));
                dt.Columns.Add(new DataColumn("Name", typeof(string)));
                var listLocation = await commonFunction.GetUserStoreLocation(0, (int)UserActionFlag.Update, null);
                // Taken from the full list before filtering so the current location can be added
                // back if the user did not select it.
                var firstItem = listLocation.FirstOrDefault(x => x.Value == SecuritySession.UserProfile.StoreLocationId.ToString());
                // Convert.ToInt32 throws on a non-numeric Value; the catch then logs it and the
                // table is returned empty or partly filled.
                listLocation = listLocation.Where(x => LocationId.Contains(Convert.ToInt32(x.Value))).ToList();
                var senderStoreName = listLocation.FirstOrDefault(x => x.Value == SecuritySession.UserProfile.StoreLocationId.ToString());
                if (senderStoreName == null)
                {
                    listLocation.Add(firstItem);
                } 
                foreach (SelectListItem Location in listLocation)
                {
                    DataRow dr = dt.NewRow();
                    dr["StoreLocationId"] = Location.Value;
                    dr["Name"] = Location.Text;
                    dt.Rows.Add(dr);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dt;
        }
        /// <summary>
        /// Saves the edited doctor when the model is valid (MedicalRegistrationNo is required) and
        /// always redirects: to Create on success, otherwise back to Update for the loaded record
        /// with a TempData message.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            Int64 MasterId = 0;
            IAppCache cache = new CachingService();
            DataTable dt = new DataTable();
            if (ModelState.IsValid)
            {
                try
                {
                    // A StatusId of 9 blocks the save and shows the message that the employee has
                    // already left.
                    if(StatusId == 9)
                    {
                        TempData["ErrorMessage"] = "Employee has already left. Doctor details cannot be updated.";
                    }
                    else
                    {
                        Doctor DoctorEntities = new Doctor();

                        DoctorEntities.DoctorId = DoctorMasterId;
                        DoctorEntities.OrgId = SecuritySession.UserProfile.OrgId;
                        DoctorEntities.DoctorEmployeeId = Convert.ToInt64(DoctorEmployeeId);
                        DoctorEntities.MedicalregistrationNo = MedicalRegistrationNo;
                        // A newly uploaded signature takes precedence; only the session key that
                        // was read is removed, so after an upload "DoctorSign" can stay in
                        // session.
                        if (HttpContext.Session.Get("DoctorSignUpdate") != null)
                        {
                            DoctorEntities.DoctorSign = HttpContext.Session.Get("DoctorSignUpdate");
                            HttpContext.Session.Remove("DoctorSignUpdate");
                        }
                        else
                        {
                            // With neither key present an empty byte array is saved as the
                            // signature.
                            DoctorEntities.DoctorSign = HttpContext.Session.Get("DoctorSign") ?? new byte[] { };
                            HttpContext.Session.Remove("DoctorSign");
                        }
                        dt = await ConvertToDataTable(LocationId);

                        DoctorEntities.CreatedUserId = SecuritySession.UserProfile.UserId;
                        DoctorEntities.IsWellness = IsWellness;
                        DoctorEntities.IsObsolete = IsObsolete;
                        MasterId = await doctorMasterDB.InsertUpdateDoctorMaster(DoctorEntities, dt);
                        // The save result decides the outcome: above zero is success, -100 shows
                        // "Data Already Exists", and any other value redirects back with no
                        // message.
                        if (MasterId > 0)
                        {
                            TempData["Message"] = "Updated Successfully";
                            // Removes the cached doctor dropdown data for this organisation and
                            // store; for org 4 and location 12 the key is
                            // "4_12_LoadDoctorDropDownListsNg".
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");
                            // The second test also accepts an empty string, so the audit entry is
                            // written whenever SessionId is not null.
                            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || (SecuritySession.UserProfile.SessionId != null))
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)FrontOfficeScreenId.ConsultantWorkBench.DoctorMaster, "Update", 0, "Id-" + DoctorMasterId.ToString() + ", Title-" + DoctorNamehdn, (int)ModuleName.Master, 2023, false, false);
                            }
                            return RedirectToPage("./Create", new { hdnNavId });

                        }
                        else if (MasterId == -100)
                        {
                            TempData["ErrorMessage"] = "Data Already Exists";
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error in Updation";
                }
            }
            else
            {
                TempData["ErrorMessage"] = "Please Fill all Required Fields";
            }
            // Reached after a blocked save, a failed save, an exception or invalid input; the id
            // is re-encoded in the same form OnGet decodes.
            return RedirectToPage("./Update", new
            {
                Id = Core.Common.Common.Encode(DoctorEmployeeIdOld.ToString()),
                hdnNavId
            });
        }
        /// <summary>
        /// Deletes through DeleteHelper using DoctorEmployeeId with the doctor master table and its
        /// delete procedure, then redirects to Create on success or back to Update otherwise.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            int result = 0;

            IAppCache cache = new CachingService();
            try
            {
                var deleteHelper = new DeleteHelper(strConnectionString);
                var deleteinfo = await deleteHelper.DeleteRecord(SecuritySession.UserProfile.OrgId, DoctorEmployeeId, "sCwb.tDoctorMaster", "sCwb.pDoctorMasterDelete");
                // Status 1 is success, 0 shows "Error On Deletion" and -101 shows that the record
                // is referred elsewhere; any other status or an exception redirects back without a
                // message.
                if (deleteinfo.StatusId == 1)
                {
                    TempData["Message"] = "Deleted Successfully";
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || (SecuritySession.UserProfile.SessionId != null))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)FrontOfficeScreenId.ConsultantWorkBench.DoctorMaster, "Delete", 0, "Id-" + DoctorMasterId.ToString(), (int)ModuleName.Master, 2023, false, false);
                    }
                    return RedirectToPage("./Create", new { hdnNavId });
                }
                else if (deleteinfo.StatusId == 0)
                {
                    TempData["ErrorMessage"] = "Error On Deletion";
                }
                else if (deleteinfo.StatusId == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new
            {
                Id = Core.Common.Common.Encode(DoctorEmployeeIdOld.ToString()),
                hdnNavId
            });
        }
        /// <summary>
        /// Answers an AJAX call with the user's current location name and id, plus "Result" from
        /// removeStoreLocation. If an exception occurs, the JSON still holds the keys added before
        /// it, so "Result" can be missing.
        /// </summary>
        public async Task<JsonResult> OnPostRemoveStoreLocations([FromBody] dynamic DataList)
        {
            var errorMsg = "";
            Dictionary<string, string> jsonData = new Dictionary<string, string>();
            try
            {
                jsonData.Add("LocationName", SecuritySession.UserProfile.StoreLocationName);
                jsonData.Add("LocationId", SecuritySession.UserProfile.StoreLocationId.ToString());

                // The dynamic body is turned back into text and parsed with Newtonsoft so
                // StoreLocationId can be read as a property; it must convert to int.
                dynamic formData = Newtonsoft.Json.JsonConvert.DeserializeObject(DataList.ToString());
                string querystatus = await _Common.removeStoreLocation(Convert.ToInt32(formData.StoreLocationId), 0);
                jsonData.Add("Result", querystatus);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(jsonData);
        }
        /// <summary>
        /// Handles the signature upload; the file is always taken from the first file in the
        /// request form rather than from the bound parameter.
        /// </summary>
        public async Task<JsonResult> OnPostUploadExcel(IFormFile postedFile)
        {
            string retresult = "";
            if (Request.Form.Files.Count > 0)
            {
                try
                {
                    HttpContext httpContext = _httpContextAccessor.HttpContext;                    

                    postedFile = Request.Form.Files[0];
                    string filename = System.IO.Path.GetFileName(postedFile.FileName.Replace('\\', '/'));
                    // Rejected names return status -1; backslashes were turned into forward
                    // slashes first so GetFileName drops any client-side folder part.
                    if (!Core.Common.Common.ValidateDefaultExtension(filename))
                        return new JsonResult(new { status = -1, message = "File is not valid" });

                    string ext = System.IO.Path.GetExtension(filename);
                    string uploadFolder = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/DoctorSignature";

                    byte[] propertyData;
                    using (var binaryReader = new BinaryReader(postedFile.OpenReadStream()))
                    {
                        propertyData = binaryReader.ReadBytes((int)postedFile.Length);
                    }
                    string imageBase64Data = Convert.ToBase64String(propertyData);
                    // Stores the raw bytes for OnPost to save; this happens for every file that
                    // passes the extension check, even one that is not written to disk below.
                    this.HttpContext.Session.Set("DoctorSignUpdate", propertyData);
                    Core.Common.Common obj = new Core.Common.Common(strConnectionString, null);
                    // Only png, jpg, jpeg and gif files, compared case-insensitively, are also
                    // written under the organisation's DoctorSignature folder.
                    if (ext.ToLower() == ".png" || ext.ToLower() == ".jpg" || ext.ToLower() == ".jpeg" || ext.ToLower() == ".gif")
                    {
                        await obj.UploadImage(filename, postedFile, uploadFolder);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
            }
            else
            {
                retresult = "Please Import File";
                return new JsonResult(new { status = -1, message = retresult });
            }
            // Success and a caught exception both return an empty string; only the no-file and
            // invalid-name cases return a status object.
            return new JsonResult(retresult);
        }
    }
}
