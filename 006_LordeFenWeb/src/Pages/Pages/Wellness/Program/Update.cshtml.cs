/*
 * Backs the page that shows one wellness program for editing and handles the AJAX calls that page
 * makes. A GET request decodes the program id, fills every drop-down list and then copies the
 * stored program, its locations, coaches and saved parameters into the bound properties. Named GET
 * and POST handlers return JSON for cascading lists, the parameter pickers, document lookup and
 * deletion, and deleting the program or one of its parameters. The delete handlers depend on the
 * AllowDelete flag, which the constructor computes once per page instance. Data-access helpers are
 * built fresh on each property read from the connection options set in the constructor, so nothing
 * is shared between calls except the page's own properties.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.WellnessBE.Enums;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Hubs;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.SqlServer.Server;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using ContentDisposition = System.Net.Mime.ContentDisposition;

namespace LordeFen.Web.Pages.Pages.Wellness.Program
{
    /// <summary>
    /// Page model holding both the edit form's bound values and the handlers the client calls while
    /// the form is open.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        #region Constructor

        /// <summary>
        /// Connection options used by every data-access property below; the constructor sets this
        /// from configuration, not from the injected options passed to the base class.
        /// </summary>
        Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Hosting environment, used for the web root path when deleting local documents and passed
        /// to ProgramMasterDA.
        /// </summary>
        private Microsoft.AspNetCore.Hosting.IWebHostEnvironment Environment;
        public Microsoft.Extensions.Configuration.IConfiguration _config;
        private Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> appSettings;
        public Microsoft.AspNetCore.SignalR.IHubContext<LordeFen.Web.Hubs.ChatHub> _hubContext;
        /// <summary>
        /// Storage connection string read in the constructor and used only by OnGetAzureFile to
        /// build blob URLs.
        /// </summary>
        public readonly string StorageConnection;
        public readonly string DocumentPath;

        public Microsoft.AspNetCore.Http.IHttpContextAccessor _context { get; set; }
        public UpdateModel(Microsoft.AspNetCore.Hosting.IWebHostEnvironment _environment,
            Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString,
            Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> _appSettings,
            Microsoft.Extensions.Configuration.IConfiguration configuration,
            Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor,
            Microsoft.AspNetCore.SignalR.IHubContext<LordeFen.Web.Hubs.ChatHub> hubContext
            ) : base(httpContextAccessor, strConnectionString)
        {
            // Any failure here is logged and swallowed, so the page still builds but fields after
            // the failing step stay unset, for example a null StorageConnection.
            try
            {
                // Must run first: SetScreenTitle and every data-access property read
                // _strConnectionString.
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.ProgramMaster, _strConnectionString); //20898
                Environment = _environment;
                _config = configuration;
                _appSettings = appSettings;
                _context = httpContextAccessor;
                _hubContext = hubContext;
                // Permissions are read here, before any handler runs, so each delete handler can
                // test AllowDelete without recalculating it.
                GetPermission();
                // Read from the "appSettings" section; a missing key leaves this null and makes
                // OnGetAzureFile fail into its catch.
                StorageConnection = configuration["appSettings:StorageConnection"];
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Screen title looked up in the constructor for the program master screen.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission from the current user's update permission for the program master
        /// task.
        /// </summary>
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Set by GetPermission; checked by OnPostDeleteProgramMaster, OnPostDeleteProgramParameter
        /// and OnGetDeleteWellnessProgramDocument before they delete anything.
        /// </summary>
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Each read returns a new instance bound to the current connection options, as do the
        /// other data-access properties below, so callers should keep a local reference if they
        /// need one object across several calls.
        /// </summary>
        public CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(_strConnectionString);
            }
        }

        public clConn clConnObj { get { return new clConn(_strConnectionString); } }

        CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(_strConnectionString, _config);
            }
        }

        public ProgramMasterDA _programMasterDA
        {
            get
            {
                return new ProgramMasterDA(_strConnectionString, Environment, _config);
            }
        }

        public ProgramTypeMasterDA _programTypeMasterDA
        {
            get
            {
                return new ProgramTypeMasterDA(_strConnectionString);
            }
        }

        public ProgramSubTypeMasterDA _programSubTypeMasterDA
        {
            get
            {
                return new ProgramSubTypeMasterDA(_strConnectionString);
            }
        }

        private ProgramAttendanceParameterDA _programAttendanceParameterDA
        {
            get
            {
                return new ProgramAttendanceParameterDA(_strConnectionString);
            }
        }
        #endregion



        #region parameter declaration

        /// <summary>
        /// Bound from the form on POST requests; on GET these values come from
        /// AssignValuesToControls instead.
        /// </summary>
        [BindProperty] [Required] public int ProgramId { get; set; }
        [BindProperty] [Required] public string ProgramTitle { get; set; }
        [BindProperty] public short ProgramModeId { get; set; }
        [BindProperty] public string ProgramDescription { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [BindProperty]
        public DateTime? ProgramFromDate { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [BindProperty]
        public DateTime? ProgramToDate { get; set; }
        [BindProperty] public string ProgramFromTime { get; set; }
        [BindProperty] public string ProgramToTime { get; set; }
        [BindProperty] public short ProgramCategoryId { get; set; }
        [BindProperty] public int MHIIndicatorId { get; set; }
        [BindProperty] public bool ProgramIsSurveyRequired { get; set; }
        [BindProperty] public int ProgramAssignedSurveyId { get; set; }
        [BindProperty][Required] public int ProgramTypeId { get; set; }
        [BindProperty][Required] public int ProgramSubTypeId { get; set; }
        [BindProperty] public bool ProgramIsRegistrationRequired { get; set; }
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [BindProperty] public DateTime? ProgramRegisterUptoDatetime { get; set; }
        [BindProperty] public bool ProgramIsObsolete { get; set; }
        /// <summary>
        /// Location ids parsed from ProgramLocationCSV when the page loads; the form posts the
        /// chosen ids back here.
        /// </summary>
        [BindProperty] public int[] LocationId { get; set; }
        [BindProperty] public List<SelectListItem> ddlLocation { get; set; }
        [BindProperty] public List<SelectListItem> LocationList { get; set; }
        /// <summary>
        /// Coach ids parsed from ProgramDoctorCSV in the same way as LocationId.
        /// </summary>
        [BindProperty] public int[] DoctorId { get; set; }
        [BindProperty] public List<SelectListItem> ddlDoctor { get; set; }
        [BindProperty] public List<SelectListItem> DoctorList { get; set; }
        /// <summary>
        /// Comma-separated location ids of the saved program; passed as-is to the doctor and survey
        /// lookups.
        /// </summary>
        [BindProperty] public string ProgramLocationCSV { get; set; }
        [BindProperty] public string ProgramDoctorCSV { get; set; }
        [BindProperty] public List<ProgramDocument> programDocuments { get; set; }
        [BindProperty] public int ProgramParameterTypeId { get; set; }
        [BindProperty] public int ParameterMasterListId { get; set; }
        [BindProperty] public int ParameterListId { get; set; }
        [BindProperty] public int ParameterOrderIndex { get; set; }
        [BindProperty] public List<SelectListItem> ProgramParameterTypeList { get; set; }
        /// <summary>
        /// Parameters already attached to the program, loaded by BindSavedProgramParameter.
        /// </summary>
        [BindProperty] public List<ProgramParameterViewModel> SavedProgramParameterList { get; set; }
        [BindProperty] public List<SelectListItem> programTypeList { get; set; } = new List<SelectListItem>();
        [BindProperty] public List<SelectListItem> programSubTypeList { get; set; } = new List<SelectListItem>();
        [BindProperty] public List<SelectListItem> SurveyList { get; set; } = new List<SelectListItem>();
        [BindProperty] public List<SelectListItem> programCategoryList { get; set; } = new List<SelectListItem>();
        [BindProperty] public List<SelectListItem> mHICategoryIndicatorList { get; set; } = new List<SelectListItem>();
        [BindProperty] public string FileSize { get; set; }
        #endregion
        /// <summary>
        /// Not bound; filled by OnPostGetWellnessProgramDocuments and echoed back in its JSON
        /// result.
        /// </summary>
        public string WellnessProgramDocuments { get; set; }
        #region events
        /// <summary>
        /// Id arrives encoded and is decoded before conversion; drop-downs are bound first so that
        /// AssignValuesToControls can replace the survey list with the location-specific one.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                await BindDropDownList();
                await AssignValuesToControls(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                RedirectToPage("./Index");
            }
            // Page() is returned on success and after a logged exception alike.
            return Page();
        }

        /// <summary>
        /// Reads the update and delete permissions for the program master task; a failure leaves
        /// both flags false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Wellness.ProgramMaster, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Wellness.ProgramMaster, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads the full program record and copies it into the bound properties, then binds the
        /// lists that depend on the saved type and locations.
        /// </summary>
        public async Task AssignValuesToControls(int Id)
        {
            ProgramMasterAllDetail programMasterAllDetail = new ProgramMasterAllDetail();
            try
            {
                programMasterAllDetail = await _programMasterDA.GetAllDetailForProgramMaster(Id);
                if (programMasterAllDetail != null)
                {
                    // A view audit entry is written only when the record is found, before any
                    // field is copied.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20898, AuditActions.View.ToString(), 0, "Program Master", 3, (int)LordeFen.Core.Framework.BaseFrameworkBE.ModuleId.Wellness);
                    ProgramId = programMasterAllDetail.programMaster.Id;
                    ProgramTitle = programMasterAllDetail.programMaster.Title;
                    ProgramModeId = programMasterAllDetail.programMaster.ModeId;
                    ProgramDescription = programMasterAllDetail.programMaster.Description;
                    // Assumes FromDate and ToDate have values; a null would throw, and the catch
                    // would leave later fields unset.
                    ProgramFromDate = programMasterAllDetail.programMaster.FromDate.Value.Date;
                    ProgramToDate = programMasterAllDetail.programMaster.ToDate.Value.Date;
                    // TimeSpan is added to today's date only so it can be formatted: 14:30 becomes
                    // "02:30 PM".
                    ProgramFromTime = DateTime.Today.Add(programMasterAllDetail.programMaster.FromTime).ToString("hh:mm tt");
                    ProgramToTime = DateTime.Today.Add(programMasterAllDetail.programMaster.ToTime).ToString("hh:mm tt");
                    ProgramCategoryId = programMasterAllDetail.programMaster.ProgramCategoryId;
                    MHIIndicatorId = programMasterAllDetail.programMaster.MHIIndicatorId;
                    ProgramIsSurveyRequired = programMasterAllDetail.programMaster.IsSurveyRequired;
                    ProgramAssignedSurveyId = programMasterAllDetail.programMaster.AssignSurveyId;
                    ProgramTypeId = programMasterAllDetail.programMaster.ProgramTypeId;
                    ProgramSubTypeId = programMasterAllDetail.programMaster.ProgramSubTypeId;
                    // ProgramTypeId is assigned just above, and BindProgramSubTypeList reads it,
                    // so these two steps must stay in this order.
                    if (ProgramSubTypeId > 0)
                    {
                        await BindProgramSubTypeList();
                    }
                    ProgramIsRegistrationRequired = programMasterAllDetail.programMaster.IsRegistrationRequired;
                    if (ProgramIsRegistrationRequired == true)
                    {
                        // The registration deadline is copied only when registration is required;
                        // otherwise it stays null.
                        ProgramRegisterUptoDatetime = programMasterAllDetail.programMaster.RegisterUptoDatetime.Value.Date;
                    }
                    ProgramIsObsolete = programMasterAllDetail.programMaster.IsObsolete;
                    if (programMasterAllDetail.programLocationList != null && programMasterAllDetail.programLocationList.Count > 0)
                    {
                        // Blank location values are dropped before joining: values "3", "" and "7"
                        // give "3,7", which the next line parses into [3, 7].
                        ProgramLocationCSV = string.Join(",", programMasterAllDetail.programLocationList
                              .Where(x => !string.IsNullOrWhiteSpace(x.Value))
                              .Select(x => x.Value));
                        // A non-numeric value in the CSV would make int.Parse throw into the catch
                        // below.
                        LocationId = !String.IsNullOrEmpty(ProgramLocationCSV) ? ProgramLocationCSV.Split(",").Select(int.Parse).ToArray() : new int[] { };
                        if (!string.IsNullOrWhiteSpace(ProgramLocationCSV))
                        {
                            // These calls overwrite the doctor list and the survey list bound
                            // earlier with no location, so they show only entries for the saved
                            // locations.
                            await BindDoctorBasedOnLocation(ProgramLocationCSV);
                            await BindAssignSurveyId(ProgramLocationCSV);
                        }
                    }
                    if (programMasterAllDetail.programCoachList != null && programMasterAllDetail.programCoachList.Count > 0)
                    {
                        // Same filtering and parsing as for locations, producing DoctorId from the
                        // saved coach list.
                        ProgramDoctorCSV = string.Join(",", programMasterAllDetail.programCoachList
                              .Where(x => !string.IsNullOrWhiteSpace(x.Value))
                              .Select(x => x.Value));
                        DoctorId = !String.IsNullOrEmpty(ProgramDoctorCSV) ? ProgramDoctorCSV.Split(",").Select(int.Parse).ToArray() : new int[] { };
                    }
                    // Parameters are loaded with the numeric id passed in, not with the ProgramId
                    // copied from the record.
                    await BindSavedProgramParameter(Id);

                    return;
                }
                else
                {
                    // No record for the id sends the browser to the index page.
                    Response.Redirect(Url.Page("./index"));
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Binds every drop-down the form needs; an exception stops the remaining steps in this
        /// block, but the type list and MHI list log their own errors and let the rest continue.
        /// </summary>
        public async Task BindDropDownList(string locationId = "")
        {
            try
            {
                await BindProgramTypeList();
                BindProgramCategoryList();
                await ListMHICategoryIndicator();
                ProgramParameterTypeList = BindProgramParameterTypeList();
                ddlLocation = commonFunction.GetUserLocations();
                // With the default empty locationId this loads the survey list without a location
                // filter; OnGet later rebinds it with the saved locations.
                await BindAssignSurveyId(locationId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Fetches the program types for the user's organisation and maps each to a drop-down item
        /// with the id as value and the title as text.
        /// </summary>
        public async Task BindProgramTypeList()
        {

            try
            {
                List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster> programTypeMasterList = new List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster>();
                // The organisation id is narrowed to short because the data-access method takes a
                // short.
                short OrgId = (short)SecuritySession.UserProfile.OrgId;
                programTypeMasterList = await _programTypeMasterDA.ListProgramTypeMaster(OrgId, 1, "", "");
                programTypeList = programTypeMasterList.Select(x => new SelectListItem
                {
                    Value = x.Id.ToString(),
                    Text = x.Title
                }).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads sub-types for the current ProgramTypeId property, so that property must be set
        /// before calling.
        /// </summary>
        public async Task BindProgramSubTypeList()
        {

            try
            {
                List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster> programSubTypeMasterList = new List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster>();
                short OrgId = (short)SecuritySession.UserProfile.OrgId;
                programSubTypeMasterList = await _programSubTypeMasterDA.ListProgramSubTypeMaster(ProgramTypeId, OrgId, 1, "", "");
                programSubTypeList = programSubTypeMasterList.Select(x => new SelectListItem
                {
                    Value = x.Id.ToString(),
                    Text = x.Title
                }).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Fixed two-item category list; the local list shadows the property and is stored through
        /// this. only after both items are added.
        /// </summary>
        public void BindProgramCategoryList()
        {
            List<SelectListItem> programCategoryList = new List<SelectListItem>();
            try
            {
                programCategoryList.Add(new SelectListItem { Text = "Health Index", Value = "1" });
                programCategoryList.Add(new SelectListItem { Text = "Other", Value = "2" });
                this.programCategoryList = programCategoryList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task ListMHICategoryIndicator()
        {
            try
            {
                // The MHI indicator items come back already as drop-down items.
                mHICategoryIndicatorList = await _programMasterDA.ListMHICategoryIndicator();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Stores the doctors for the comma-separated location ids in ddlDoctor and also returns
        /// them, so both the page load and the AJAX handler can use it.
        /// </summary>
        public async Task<List<SelectListItem>> BindDoctorBasedOnLocation(string locationIds)
        {
            List<SelectListItem> programSubTypeMasterList = new List<SelectListItem>();
            try
            {

                // On failure the returned list stays empty while ddlDoctor keeps its earlier
                // value.
                programSubTypeMasterList = await _programMasterDA.GetDoctorBasedOnLocation(locationIds);
                ddlDoctor = programSubTypeMasterList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return programSubTypeMasterList;
        }

        /// <summary>
        /// Same pattern as BindDoctorBasedOnLocation: sets SurveyList and returns the same list, or
        /// an empty one if the lookup fails.
        /// </summary>
        public async Task<List<SelectListItem>> BindAssignSurveyId(string selectedLocation)
        {
            List<SelectListItem> assignSurveyList = new List<SelectListItem>();
            try
            {
                assignSurveyList = await _programMasterDA.AssignedSurveryForWellnessList(selectedLocation);
                this.SurveyList = assignSurveyList;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return assignSurveyList;
        }
       
        /// <summary>
        /// Item values are the enum's integer values as strings, which the parameter handlers below
        /// compare against.
        /// </summary>
        public List<SelectListItem> BindProgramParameterTypeList()
        {
            List < SelectListItem > programMode = new List<SelectListItem>();
            programMode.Add(new SelectListItem { Text = ProgramParameterType.ExternalTest.ToString(), Value = ((int)ProgramParameterType.ExternalTest).ToString() });
            programMode.Add(new SelectListItem { Text = ProgramParameterType.EmbeddedTest.ToString(), Value = ((int)ProgramParameterType.EmbeddedTest).ToString() });
            return programMode;
        }

        /// <summary>
        /// Builds the query from the given program id and the session organisation, then stores the
        /// saved parameters for display.
        /// </summary>
        public async Task BindSavedProgramParameter(int programId)
        {
            List<ProgramParameter> programParameterList = new List<ProgramParameter>();
            try
            {
                ProgramParameterViewModel programParameterViewModel = new ProgramParameterViewModel();
                programParameterViewModel.ProgramId = programId;
                programParameterViewModel.OrgId = SecuritySession.UserProfile.OrgId;
                SavedProgramParameterList = await _programAttendanceParameterDA.GetProgramParameterAllList(programParameterViewModel);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }


        #region Delete Program Master

        /// <summary>
        /// Returns JSON: the positive delete result on success, -1 when nothing was deleted or the
        /// program is in use, and -2 when permission is missing or the id is not positive.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteProgramMaster(string ProgramMasterId)
        {
            try
            {
                // The posted id is encoded; it is decoded and converted before the permission and
                // id checks.
                var encoded = Core.Common.Common.Decode(ProgramMasterId.ToString());         
                int convertedProgramId = Convert.ToInt32(encoded);
                if (AllowDelete && !String.IsNullOrWhiteSpace(ProgramMasterId) && convertedProgramId > 0)
                {
                    int result = 0;
                    // A program that is still in use is not deleted; result becomes -101, which is
                    // not positive, so the client receives -1.
                    var isProgramMasterUsed = await _programMasterDA.IsProgramMasterUsed(convertedProgramId, (short)SecuritySession.UserProfile.OrgId);
                    if (!isProgramMasterUsed)
                    {
                        result = await _programMasterDA.DeleteProgramMaster(convertedProgramId, (short)SecuritySession.UserProfile.OrgId);
                    }
                    else
                    {
                        result = -101;
                    }

                    if (result > 0)/*success*/
                    {
                        // The audit entry is written synchronously and only after a positive
                        // result.
                        AuditHelper.CreateAuditActivityLogsync(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20898, AuditActions.Delete.ToString(), 0, "Program Master - " + convertedProgramId.ToString(), (int)ModuleId.Wellness);
                        return new JsonResult(new { success = result });
                    }
                    else
                    {
                        return new JsonResult(new { success = -1 });
                    }
                }
                else
                {
                    return new JsonResult(new { success = -2 });
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Unlike the other outcomes, an exception answers with a redirect instead of JSON.
                return RedirectToPage("./index");
            }
        }


        #endregion

        #region Delete program Parameter

        /// <summary>
        /// Returns 1 on success, -1 when nothing was deleted, and -2 when delete permission is
        /// missing or an exception occurs.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteProgramParameter(int id)
        {
            try
            {
                if (!AllowDelete)
                {
                    return new JsonResult(new { success = -2 });
                }
                int result = await _programMasterDA.DeleteProgramParameter(id);
                if (result > 0)/*success*/
                {
                    AuditHelper.CreateAuditActivityLogsync(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20898, "delete", 0, "program parameter - " + id.ToString(), (int)ModuleId.Wellness);
                    return new JsonResult(new { success = 1 });
                }
                else
                {
                    return new JsonResult(new { success = -1 });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error deleting data";
                return new JsonResult(new { success = -2, message = "An error occurred while deleting the data." });
            }
        }

        #endregion

        /// <summary>
        /// The parameter shadows the ProgramTypeId property, so the sub-types come from the value
        /// the client sends, not from form state.
        /// </summary>
        public async Task<JsonResult> OnGetChangeProgramType(int ProgramTypeId)
        {
            List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster> programSubTypeMasterList = new List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster>();
            List<SelectListItem> subTypeLists = new List<SelectListItem>();
            try
            {
                short OrgId = (short)SecuritySession.UserProfile.OrgId;
                programSubTypeMasterList = await _programSubTypeMasterDA.ListProgramSubTypeMaster(ProgramTypeId, OrgId, 1, "", "");
                subTypeLists = programSubTypeMasterList.Select(x => new SelectListItem
                {
                    Value = x.Id.ToString(),
                    Text = x.Title
                }).ToList();
                return new JsonResult(subTypeLists);
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, returning an empty list.
            return new JsonResult(subTypeLists);
        }

        #region get doctor
        /// <summary>
        /// Returns the doctor list for the given location ids; the catch path returns the number 0
        /// instead of an array, so the client has to handle both shapes.
        /// </summary>
        public async Task<JsonResult> OnGetGetDoctorBasedOnLocation(string LocationIds)
        {
            List<SelectListItem> programSubTypeMasterList = new List<SelectListItem>();
            try
            {

                // BindDoctorBasedOnLocation logs its own data-access failures and returns an empty
                // list, so most errors end as an empty array, not as 0.
                programSubTypeMasterList = await BindDoctorBasedOnLocation(LocationIds);
                return new JsonResult(programSubTypeMasterList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        #endregion

        #region Assigned Survery
        /// <summary>
        /// Always returns a list, empty when the lookup fails, because BindAssignSurveyId catches
        /// its own errors.
        /// </summary>
        public async Task<IActionResult> OnGetAssignedSurveryForWellnessList(string selectedLocation)
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {
                Result = await BindAssignSurveyId(selectedLocation);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(Result);
        }
        #endregion

        #region AssignParameter
        /// <summary>
        /// Chooses the source by comparing the posted string with the enum's integer text: embedded
        /// tests use the test master list, external tests use the general master list, and any
        /// other value yields an empty list.
        /// </summary>
        public async Task<IActionResult> OnGetBindtTestMasterList(string ProgramParameterTypeId)
        {
            List<SelectListItem> testMasterList = new List<SelectListItem>();
            if (ProgramParameterTypeId == ((int)ProgramParameterType.EmbeddedTest).ToString())
            {
                testMasterList = await _programAttendanceParameterDA.GetTestMasterList();
            }
            else if (ProgramParameterTypeId == ((int)ProgramParameterType.ExternalTest).ToString())
            {
                testMasterList = await _programAttendanceParameterDA.GetGeneralMasterList();
            }

            return new JsonResult(testMasterList);
        }
        /// <summary>
        /// Same type switch as above; for embedded tests the detail lookup is synchronous, for
        /// external tests it is awaited.
        /// </summary>
        public async Task<IActionResult> OnGetBindTestDetailParameterList(string ProgramParameterTypeId, int ParameterMasterListId)
        {
            List<SelectListItem> ParameterList = new List<SelectListItem>();
            if (ProgramParameterTypeId == ((int)ProgramParameterType.EmbeddedTest).ToString())
            {
                ParameterList = _programAttendanceParameterDA.GetTestDetail(ParameterMasterListId);
            }
            else if (ProgramParameterTypeId == ((int)ProgramParameterType.ExternalTest).ToString())
            {
                ParameterList = await _programAttendanceParameterDA.GetTestParameterList(ParameterMasterListId);
            }

            return new JsonResult(ParameterList);
        }


        #endregion

        /// <summary>
        /// The body is read as a raw object and reparsed from its string form; it must carry an id
        /// property that converts to int, or the dynamic cast throws.
        /// </summary>
        public async Task<IActionResult>  OnPostGetWellnessProgramDocuments([FromBody] object formData)
        {
            dynamic data =  JsonConvert.DeserializeObject(formData.ToString());
            WellnessProgramDocuments = await _programMasterDA.GetWellnessProgramDocuments((int)data.id,0);
            return new JsonResult(new
            {
                WellnessProgramDocuments = WellnessProgramDocuments
            });
        }

        /// <summary>
        /// Builds the blob URL for a document under the organisation's WellnessProgramDocuments
        /// folder; with org 12 and Title "a.pdf" the path is
        /// Content/12/WellnessProgramDocuments/a.pdf.
        /// </summary>
        public JsonResult OnGetAzureFile(string Title)
        {
            try
            {
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);

                // Create a blob client.

                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

                // CreateIfNotExists makes the container when it is missing, so the first call can
                // create it.
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");

                container.CreateIfNotExists();
                var orgid = SecuritySession.UserProfile.OrgId.ToString();

                CloudBlockBlob blockBlob = container.GetBlockBlobReference("Content/" + orgid + "/WellnessProgramDocuments/" + Title);
                // Only the URL is built; the blob's existence is not checked.
                string docURL = blockBlob.Uri.AbsoluteUri;

                return new JsonResult(docURL);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                // Errors return 0 and set a TempData message for the next page render.
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Removes a program document record and then its stored file, choosing local disk or blob
        /// storage from the user's upload configuration; returns 1 on completion and 0 when
        /// permission is missing, the extension is blocked or an error occurs.
        /// </summary>
        public async Task<JsonResult> OnGetDeleteWellnessProgramDocument(int docId)
        {
            try
            {
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                HealthLibraryDB healthLibraryDB = new HealthLibraryDB(_strConnectionString);
                string strPath = "";
                string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                string strconfig;
                string webpath = Environment.WebRootPath;

                // A null value or "Local Drive" maps to the web root's Content folder with config
                // code "1", "Different Drive" to DocumentPath with "2", and anything else to "3"
                // with an empty base path.
                if ((UploadConfiguration == null) || (UploadConfiguration == "Local Drive"))
                {
                    //host root path
                    strPath = webpath + "/Content/";
                    strconfig = "1";

                }
                else if (UploadConfiguration == "Different Drive")
                {
                    //DocumentPath from config
                    strPath = DocumentPath + "/";
                    strconfig = "2";
                }
                else
                {
                    strconfig = "3";
                }
                // The document is read before the delete below so its file name is still available
                // afterwards.
                ProgramDocument programDocument = await _programMasterDA.GetWellnessProgramDocument(docId, Convert.ToInt32(strconfig));
                // The record is deleted before the extension check, so a blocked extension returns
                // 0 after the row is already gone.
                int result=await _programMasterDA.DeleteWellnessProgramDocument(docId, 1);
                if (programDocument != null)
                {
                    int orgid = SecuritySession.UserProfile.OrgId;
                    string fileName = programDocument.FileName.ToString();
                    string userid = programDocument.UserId.ToString();
                    // Takes the text after the first dot: "plan.v2.pdf" gives "v2"; a name with no
                    // dot throws into the catch.
                    var exts = fileName.Split('.')[1];
                    string physicalPath = "";
                    // With org 5 and Local Drive this becomes the web root path plus
                    // /Content/5/WellnessProgramDocuments/plan.pdf.
                    physicalPath = strPath + (orgid).ToString() + "/WellnessProgramDocuments/" + fileName;
                    if (exts == "aspx" || exts == "config" || exts == "ashx" || exts == "js" || exts == "css" || exts == "ascx" || exts == "master" || exts == "rpt" || exts == "rdlc" || exts == "cs" || exts == "dll" || exts == "asax" || exts == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    // Every setting except "Azure" takes the local-file path, including the third
                    // case where the base path is empty.
                    if (UploadConfiguration != "Azure")
                    {
                        if (System.IO.File.Exists(physicalPath))
                        {
                            // The file is deleted and audited only if it exists; a missing file
                            // still ends with a result of 1.
                            System.IO.File.Delete(physicalPath);
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20898, AuditActions.Delete.ToString(), 0, "Program Document Filename- " + fileName, 3, (int)LordeFen.Core.Framework.BaseFrameworkBE.ModuleId.Wellness);
                        }
                    }
                    else
                    {
                        CommonController commonController = new CommonController(_strConnectionString, _httpContextAccessor, _config, Environment);
                        // The blob path matches the one OnGetAzureFile builds, and the audit entry
                        // is written without checking whether the blob existed.
                        commonController.DeleteBlobFile("Content/" + orgid.ToString() + "/WellnessProgramDocuments/" + fileName);
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20898, AuditActions.Delete.ToString(), 0, "Program Document Filename - " + fileName, 3, (int)LordeFen.Core.Framework.BaseFrameworkBE.ModuleId.Wellness);
                    }
                }
                // Also returned when no document record was found, so 1 does not prove a file was
                // removed.
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        #region configurationHelper API

        /// <summary>
        /// Returns the user's upload configuration to the client, falling back to "Local Drive"
        /// when the saved value is null.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string savedValue = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            string UploadConfiguration;
            if (savedValue == null)
            {
                UploadConfiguration = "Local Drive";

            }
            else
            {
                UploadConfiguration = savedValue;
            }
            return new JsonResult(UploadConfiguration);
        }
        #endregion
        #endregion
    }
}
