/*
 * Backs a Razor page for creating a wellness program. The GET fills the page's drop-down lists,
 * and JSON handlers return program sub-types, doctors for chosen locations and assigned surveys on
 * demand. Saving runs as separate POSTs: first the program with its locations and coaches, which
 * returns the new id in encoded form, then its parameters and its uploaded document, each taking
 * the program id from the request. Data access objects are built fresh from the connection string
 * resolved in the constructor, the organisation and user ids come from the session rather than the
 * request, and most failures are logged and returned as numeric status codes.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Hubs;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Wellness.Program
{
    public class CreateModel : MasterPageModel
    {
        private IOptions<ConnectionStrings> _strConnectionString;
        private IWebHostEnvironment Environment;
        public IConfiguration _config;
        private IOptions<AppSettings> appSettings;
        public Microsoft.AspNetCore.SignalR.IHubContext<ChatHub> _hubContext;

        public string ScreenName { get; set; }
        public IHttpContextAccessor _context;
        public readonly string UploadType;
        public bool AllowCreate { get; set; }

        public CreateModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration, IOptions<AppSettings> _appSettings, IHttpContextAccessor httpContextAccessor,
                       Microsoft.AspNetCore.SignalR.IHubContext<ChatHub> hubContext)
                       : base(httpContextAccessor, strConnectionString)
        {
            // The injected options go to the base class and to SetScreenTitle, but every data
            // access object below is built from the value resolved here from configuration, so
            // data access follows this line, not the injected options.
            _strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.WellnessScreenId.Program.ProgramMaster, strConnectionString);
            Environment = _environment;
            _config = configuration;
            appSettings = _appSettings;
            // Permission is read once per page-model instance, during construction; if the check
            // throws, the error is logged and AllowCreate keeps its default false, so
            // OnPostSaveProgram answers Forbid.
            GetPermission();
            _context = httpContextAccessor;
            _hubContext = hubContext;
            // The upload mode is kept as text and compared by exact string in OnPostSaveDocument
            // to choose the storage configuration id.
            UploadType = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
        }
        /// <summary>
        /// Each of these getters builds a new object on every read, so no instance or state is
        /// shared between two calls, even inside one handler.
        /// </summary>
        private CommonFunction commonFunction { get => new CommonFunction(_strConnectionString, _config); }
        public ProgramMasterDA _programMasterDA { get => new ProgramMasterDA(_strConnectionString, Environment, _config); }
        public ProgramTypeMasterDA _programTypeMasterDA { get => new ProgramTypeMasterDA(_strConnectionString); }
        public ProgramSubTypeMasterDA _programSubTypeMasterDA { get => new ProgramSubTypeMasterDA(_strConnectionString); }
        private ProgramAttendanceParameterDA _programAttendanceParameterDA { get => new ProgramAttendanceParameterDA(_strConnectionString); }
        public ProgramDocumentMaster _programDocumentMaster { get => new ProgramDocumentMaster(_strConnectionString, _context, Environment, _config); }

        /// <summary>
        /// These bound properties carry the form fields and their validation attributes; the save
        /// handlers build their records from the JSON body instead.
        /// </summary>
        [BindProperty]
        [Required] 
        public string ProgramTitle { get; set; }
        [BindProperty]
        public short ProgramModeId { get; set; }
        [BindProperty]
        public string ProgramDescription { get; set; }
        /// <summary>
        /// With ApplyFormatInEditMode the edit field also shows two-digit day, then two-digit
        /// month, then four-digit year.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ProgramFromDate { get; set; }
        [BindProperty]
        public DateTime? ProgramToDate { get; set; }

        [BindProperty]
        public string? ProgramFromTime { get; set; }
        [BindProperty]
        public string? ProgramToTime { get; set; }
        [BindProperty]
        public short ProgramCategoryId { get; set; }
        [BindProperty]
        public int MHIIndicatorId { get; set; }
        [BindProperty]
        public bool ProgramIsSurveyRequired { get; set; }
        [BindProperty]
        public int ProgramAssignedSurveyId { get; set; }
        [BindProperty]
        [Required]
        public int ProgramTypeId { get; set; }

        [BindProperty]
        [Required]
        public int ProgramSubTypeId { get; set; }
        [BindProperty]
        public bool ProgramIsRegistrationRequired { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ProgramRegisterUptoDatetime { get; set; }
        /// <summary>
        /// LocationId and DoctorId hold the multi-select choices, while the SelectListItem lists
        /// below hold the options offered.
        /// </summary>
        [BindProperty]
        public int[] LocationId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlLocation { get; set; }
        [BindProperty]
        public List<SelectListItem>? LocationList { get; set; }
        [BindProperty]
        public int[] DoctorId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDoctor { get; set; }
        [BindProperty]
        public List<SelectListItem>? DoctorList { get; set; }
        [BindProperty]
        public string ProgramLocationCSV { get; set; }
        [BindProperty]
        public string ProgramDoctorCSV { get; set; }

        /// <summary>
        /// Drop-downs are loaded first, then the user's locations; an exception is only logged, so
        /// the page still renders, with any list not yet filled left empty, or null for
        /// ddlLocation.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await BindDropDownList();
                ddlLocation = commonFunction.GetUserLocations();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                // Create permission for the program master task decides whether OnPostSaveProgram
                // may run.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.ProgramMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each loader catches its own exceptions, so a failure in one leaves its list empty while
        /// the next one still runs.
        /// </summary>
        public async Task BindDropDownList()
        {
            try
            {
                await BindProgramTypeList();
                BindProgramCategoryList();
                await ListMHICategoryIndicator();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #region  ProgramMaster
        [BindProperty]
        public List<SelectListItem> programTypeList { get; set; } = [];
        public async Task BindProgramTypeList()
        {
            try
            {
                List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster> programTypeMasterList = new List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster>();

                // The organisation comes from the session profile and is narrowed to short for the
                // data access call.
                short orgId = (short)SecuritySession.UserProfile.OrgId;
                var programTypeMastersResult = await _programTypeMasterDA.ListProgramTypeMaster(orgId, 1, "", "");
                programTypeMasterList = programTypeMastersResult;
                // Id becomes the option value as text and Title the shown text; if the call
                // throws, programTypeList keeps its initial empty list.
                programTypeList = programTypeMasterList.Select(x => new SelectListItem { Value = x.Id.ToString(), Text = x.Title }).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Not filled on this page; sub-types arrive per selected type through
        /// OnGetChangeProgramType, whose local variable of the same name hides this property.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> programSubTypeList { get; set; } = [];

        [BindProperty]
        public List<SelectListItem> programCategoryList { get; set; } = [];

        /// <summary>
        /// Categories are a fixed pair built in code rather than loaded: value "1" is Health Index
        /// and "2" is Other, and the chosen value binds to ProgramCategoryId.
        /// </summary>
        public void BindProgramCategoryList()
        {
            List<SelectListItem> programCategoryMasterList = new List<SelectListItem>();
            try
            {
                programCategoryMasterList.Add(new SelectListItem { Text = "Health Index", Value = "1" });
                programCategoryMasterList.Add(new SelectListItem { Text = "Other", Value = "2" });
                programCategoryList = programCategoryMasterList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        [BindProperty]
        public List<SelectListItem> mHICategoryIndicatorList { get; set; } = [];
        [BindProperty]
        public List<SelectListItem> SurveyList { get; set; } = [];
        public async Task ListMHICategoryIndicator()
        {
            try
            {
                // The data access layer returns ready-made options, so no mapping happens here; on
                // failure the list stays empty.
                mHICategoryIndicatorList = await _programMasterDA.ListMHICategoryIndicator();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Razor Pages routes this as handler=ChangeProgramType; it returns the sub-types of the
        /// given type for the user's organisation as value/text pairs, or an empty array if
        /// anything throws.
        /// </summary>
        public async Task<JsonResult> OnGetChangeProgramType(int ProgramTypeId)
        {
            List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster> programSubTypeMasterList = new List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster>();
            List<SelectListItem> programSubTypeList = new List<SelectListItem>();
            try
            {
                short orgId = (short)SecuritySession.UserProfile.OrgId;
                var programSubTypeResult = await _programSubTypeMasterDA.ListProgramSubTypeMaster(ProgramTypeId, orgId, 1, "", "");
                programSubTypeMasterList = programSubTypeResult;
                programSubTypeList = programSubTypeMasterList.Select(x => new SelectListItem { Value = x.Id.ToString(), Text = x.Title }).ToList();
                return new JsonResult(programSubTypeList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(programSubTypeList);

        }
        /// <summary>
        /// Routed as handler=GetDoctorBasedOnLocation; LocationIds reaches the data access layer
        /// unchanged, so its format is whatever that call parses. Success returns an array of
        /// options, failure the number 0, so the caller has to accept both shapes.
        /// </summary>
        public async Task<JsonResult> OnGetGetDoctorBasedOnLocation(string LocationIds)
        {
            try
            {
                List<SelectListItem> DoctorBasedOnLocation = await _programMasterDA.GetDoctorBasedOnLocation(LocationIds);
                return new JsonResult(DoctorBasedOnLocation);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// Unlike the doctor handler, a failure here still returns an array, the empty one created
        /// below.
        /// </summary>
        public async Task<IActionResult> OnGetAssignedSurveryForWellnessList(string selectedLocation)
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {
                Result = await _programMasterDA.AssignedSurveryForWellnessList(selectedLocation);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Saves the program header first, then its locations and coaches under the id the header
        /// save returns; the body arrives as JSON, not as form fields.
        /// </summary>
        public async Task<ActionResult> OnPostSaveProgram([FromBody] ProgramMasterEntry programMasterEntry)
        {
            try
            {
                // The permission flag was set in the constructor; without create rights nothing is
                // read or written.
                if (!AllowCreate)
                {
                    return Forbid();
                }
                // At least one location and one coach are required; a null or incomplete body
                // skips every write and ends at the -200 return at the bottom.
                if (programMasterEntry != null && programMasterEntry.programLocations != null && programMasterEntry.programLocations.Count > 0 && programMasterEntry.programCoaches != null && programMasterEntry.programCoaches.Count > 0)
                {
                    ProgramMaster BE_ProgramMaster = new ProgramMaster();
                    // The id comes from the body and goes to AddOrUpdatePrograms, which decides
                    // whether a row is added or updated.
                    BE_ProgramMaster.Id = programMasterEntry.programMaster.Id;
                    // Organisation is taken from the session, never from the body.
                    BE_ProgramMaster.OrgId = (short)SecuritySession.UserProfile.OrgId;
                    BE_ProgramMaster.Title = programMasterEntry.programMaster.Title;
                    // Mode is fixed at 1 here; the bound ProgramModeId is not used.
                    BE_ProgramMaster.ModeId = 1;
                    BE_ProgramMaster.Description = programMasterEntry.programMaster.Description;
                    BE_ProgramMaster.FromDate = programMasterEntry.programMaster.FromDate;
                    BE_ProgramMaster.ToDate = programMasterEntry.programMaster.ToDate;
                    BE_ProgramMaster.FromTime = programMasterEntry.programMaster.FromTime;
                    BE_ProgramMaster.ToTime = programMasterEntry.programMaster.ToTime;
                    BE_ProgramMaster.ProgramCategoryId = programMasterEntry.programMaster.ProgramCategoryId;
                    BE_ProgramMaster.MHIIndicatorId = programMasterEntry.programMaster.MHIIndicatorId;
                    BE_ProgramMaster.IsSurveyRequired = programMasterEntry.programMaster.IsSurveyRequired;
                    BE_ProgramMaster.AssignSurveyId = programMasterEntry.programMaster.AssignSurveyId;
                    BE_ProgramMaster.ProgramTypeId = programMasterEntry.programMaster.ProgramTypeId;
                    BE_ProgramMaster.ProgramSubTypeId = programMasterEntry.programMaster.ProgramSubTypeId;
                    BE_ProgramMaster.IsRegistrationRequired = programMasterEntry.programMaster.IsRegistrationRequired;
                    // The registration deadline is copied only when registration is required;
                    // otherwise the record keeps its default value.
                    if (programMasterEntry.programMaster.IsRegistrationRequired)
                    {
                        BE_ProgramMaster.RegisterUptoDatetime = programMasterEntry.programMaster.RegisterUptoDatetime;
                    }
                    BE_ProgramMaster.IsObsolete = programMasterEntry.programMaster.IsObsolete;

                    // A positive result is taken as the program id and used as the key for the
                    // child rows below.
                    int result = await _programMasterDA.AddOrUpdatePrograms(BE_ProgramMaster);

                    if (result > 0)
                    {
                        List<ProgramLocation> BE_ProgramLocation = new List<ProgramLocation>();
                        foreach (var obj in programMasterEntry.programLocations)
                        {
                            ProgramLocation BE = new ProgramLocation();
                            BE.LocationId = obj.LocationId;
                            // Every location row points at the program id returned above, e.g.
                            // result 57 gives ProgramId 57 on each row.
                            BE.ProgramId = result;
                            BE_ProgramLocation.Add(BE);
                        }

                        int locationsCount = await _programMasterDA.AddOrUpdateProgramLocations(BE_ProgramLocation);

                        List<ProgramCoach> BE_ProgramCoach = new List<ProgramCoach>();

                        foreach (var obj in programMasterEntry.programCoaches)
                        {
                            ProgramCoach BE = new ProgramCoach();
                            BE.DoctorEmployeeId = obj.DoctorEmployeeId;
                            BE.ProgramId = result;
                            BE_ProgramCoach.Add(BE);
                        }

                        // Coaches are saved as one batch after locations; both counts must be
                        // positive for the success reply.
                        int coachesCount = await _programMasterDA.AddOrUpdateProgramCoach(BE_ProgramCoach);

                        if (coachesCount > 0 && locationsCount > 0)
                        {
                            // The new id goes back encoded as a string, e.g. result 57 is returned
                            // as Encode("57"), while the failure paths return plain integers.
                            return new JsonResult(new LordeFen.Core.ActionResult<string>(LordeFen.Core.Common.Common.Encode(result.ToString())));
                        }

                    }
                    else if (result == -102)
                    {
                        // The codes -102 and -104 are passed to the caller as their own results,
                        // and no locations or coaches are saved for them.
                        return new JsonResult(new LordeFen.Core.ActionResult<int>(-102));
                    }
                    else if (result == -104)
                    {
                        return new JsonResult(new LordeFen.Core.ActionResult<int>(-104));

                    }
                    else
                    {
                        // Zero or any other negative result from the save is returned unchanged.
                        return new JsonResult(new LordeFen.Core.ActionResult<int>(result));
                    }
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId
                                                  , SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.WellnessScreenId.Program.ProgramMaster
                                                  , "Save", 0, "Created Program Master " + ProgramTitle, (int)BaseFrameworkBE.ProductType.Utility, 2023, false, false, null);
                }
            }
            catch (Exception ex)
            {
                // Any exception yields -200, the same code as a rejected body; the message sits in
                // TempData for the next request that reads it.
                TempData["ErrorMessage"] = "Error on loading page";
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new LordeFen.Core.ActionResult<int>(-200));
        }
        #endregion

        #region ProgramParameter
        /// <summary>
        /// Saves a program's parameters as one batch, for the ProgramId in the body, and reports
        /// whether the stored count matches the count sent.
        /// </summary>
        public async Task<ActionResult> OnPostSaveProgramParameters([FromBody] ProgramParameterEntry programParameterEntries)
        {
            int result = 0;
            int parametersCount = 0;
            int programParametersCount = 0;
            try
            {
                // A null body or an empty parameter list writes nothing and ends at -200.
                if (programParameterEntries != null && programParameterEntries.ProgramParameters != null && programParameterEntries.ProgramParameters.Count > 0)
                {
                    ProgramParameterEntry BE_ProgramParameterEntry = new ProgramParameterEntry();
                    BE_ProgramParameterEntry.ProgramId = programParameterEntries.ProgramId;
                    // Creating user and organisation come from the session, not from the body.
                    BE_ProgramParameterEntry.CreatedUserId = SecuritySession.UserProfile.UserId;
                    BE_ProgramParameterEntry.OrgId = (short)SecuritySession.UserProfile.OrgId;
                    List<ProgramParameter> BE_ProgramParameter = new List<ProgramParameter>();
                    foreach (var obj in programParameterEntries.ProgramParameters)
                    {
                        ProgramParameter BE = new ProgramParameter();
                        // Only these four fields are copied from each incoming parameter; anything
                        // else it carries is dropped before saving.
                        BE.AutoID = obj.AutoID;
                        BE.ParameterTypeId = obj.ParameterTypeId;
                        BE.ParameterSourceId = obj.ParameterSourceId;
                        BE.OrderIndex = obj.OrderIndex;
                        BE_ProgramParameter.Add(BE);
                    }
                    BE_ProgramParameterEntry.ProgramParameters = BE_ProgramParameter;
                    // The result is taken as the number of parameters stored.
                    result = await _programMasterDA.AddORUpdateProgramParameters(BE_ProgramParameterEntry);

                    programParametersCount = result;

                    // Example: three parameters sent and three stored gives 1; three sent and two
                    // stored gives 2. Both outcomes write the same audit entry.
                    if (programParametersCount == programParameterEntries.ProgramParameters.Count)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId
                                                      , SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.WellnessScreenId.Program.ProgramMaster
                                                      , "Save", 0, "Created Program Parameter", (int)BaseFrameworkBE.ProductType.Utility, 2023, false, false, null);
                        return new JsonResult(new LordeFen.Core.ActionResult<int>(1));
                    }
                    else if (programParametersCount != programParameterEntries.ProgramParameters.Count)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId
                                                      , SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.WellnessScreenId.Program.ProgramMaster
                                                      , "Save", 0, "Created Program Parameter", (int)BaseFrameworkBE.ProductType.Utility, 2023, false, false, null);
                        return new JsonResult(new LordeFen.Core.ActionResult<int>(2));
                    }
                }
                else if (result == -102)
                {
                    return new JsonResult(new LordeFen.Core.ActionResult<int>(-102));
                }

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading page";
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new LordeFen.Core.ActionResult<int>(-200));
        }
        #endregion

        #region ProgramDocument
        /// <summary>
        /// Stores the file whose path an earlier request left in the session under "FilePath" as a
        /// document of ProgramId; NumberOfDocument only decides the reply when nothing was
        /// uploaded.
        /// </summary>
        public async Task<ActionResult> OnPostSaveDocument(int ProgramId, short NumberOfDocument)
        {
            int result = 0;
            try
            {
                ProgramDocument BE_ProgramDocument = new ProgramDocument();
                BE_ProgramDocument.ProgramIdId = ProgramId;
                // Type 1 with empty name and path are the values handed to UploadFile, together
                // with the file path read from the session.
                BE_ProgramDocument.TypeId = 1;
                BE_ProgramDocument.FileName = "";
                BE_ProgramDocument.FilePath = "";
                BE_ProgramDocument.IsObsolete = false;
                BE_ProgramDocument.UserId = SecuritySession.UserProfile.UserId;
                // The configuration id follows the upload mode: no value or "Local Drive" gives 1,
                // "Different Drive" 2, "Azure" 3; any other text leaves the default.
                if (UploadType == null || UploadType == "Local Drive")
                { BE_ProgramDocument.ConfigurationTypeId = 1; }
                else if (UploadType == "Different Drive")
                { BE_ProgramDocument.ConfigurationTypeId = 2; }
                else if (UploadType == "Azure")
                { BE_ProgramDocument.ConfigurationTypeId = 3; }
                string FilePath = "";
                // The path is removed right after the upload, so a repeated call without a new
                // upload does not store the same file again.
                if (HttpContext.Session.GetString("FilePath") != null)
                {
                    FilePath = HttpContext.Session.GetString("FilePath");
                    result = await _programDocumentMaster.UploadFile(FilePath, BE_ProgramDocument);
                    HttpContext.Session.Remove("FilePath");
                }

                // A positive upload result is audited and returned as is.
                if (result > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId
                                              , SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.WellnessScreenId.Program.ProgramMaster
                                              , "Upload", 0, "Program Document", (int)BaseFrameworkBE.ProductType.Utility, 2023, false, false, null);
                    return new JsonResult(new LordeFen.Core.ActionResult<int>(result));
                }
                // Example outcomes: NumberOfDocument 0 gives 1; a positive count with no stored
                // path gives 1; a stored path whose upload returned zero or less gives -1, as does
                // a negative count.
                if (NumberOfDocument == 0
                    || (NumberOfDocument > 0 && string.IsNullOrWhiteSpace(FilePath)))
                {
                    return new JsonResult(new LordeFen.Core.ActionResult<int>(1));
                }
                return new JsonResult(new LordeFen.Core.ActionResult<int>(-1));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Only on an exception does this handler redirect back to the page instead of
            // returning JSON.
            TempData["ErrorMessage"] = "Error On Creation";
            return RedirectToPage("./Create");
        }


        #endregion
    }
}
