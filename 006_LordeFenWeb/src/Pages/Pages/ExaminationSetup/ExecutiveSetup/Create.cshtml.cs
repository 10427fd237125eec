/*
 * Backs a Razor page that creates examination setup records of main type 6. CommonExecutiveSetup
 * holds the data access: it reads permission flags, fills drop-down lists from text queries,
 * searches setups through one stored procedure, and adds or modifies a setup through two others.
 * It turns the scalar that comes back into a two-entry dictionary of status code and message.
 * CreateModel builds a fresh CommonExecutiveSetup each time _Common is read, fills the three
 * drop-downs on GET and before each redisplay, checks the bound form fields, and passes a new
 * Setup with Id 0 to CreateOrUpdate. OnGetCheckTitle runs the search with wildcard on and returns
 * the encoded Id of the first match as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.ExecutiveSetup
{
    /// <summary>
    /// Data-access helper for the executive setup screen; it keeps only the connection options and
    /// opens all database work through clConnObj.
    /// </summary>
    public class CommonExecutiveSetup
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// The options passed in here are what every clConn built by clConnObj receives, so the
        /// caller chooses the database.
        /// </summary>
        public CommonExecutiveSetup(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns the create, update and delete flags for the ExecutiveSetup task in that order as
        /// Item1, Item2 and Item3; CreateModel reads only Item1.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission()
        {
            bool create = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.ExaminationSetup.ExecutiveSetup, PermissionType.Create);
            bool update = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.ExaminationSetup.ExecutiveSetup, PermissionType.Update);
            bool delete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.ExaminationSetup.ExecutiveSetup, PermissionType.Delete);
            return new Tuple<bool, bool, bool>(create, update, delete);
        }
        /// <summary>
        /// Expression-bodied, so each read builds a new clConn from the stored options; calls made
        /// through separate reads go to separate instances.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Schema-qualified stored procedure names, shared by the search and the two write paths
        /// below.
        /// </summary>
        private const string _GetSetup = "sExamination." + "pSetupMasterGet";
        private const string _SetupMasterAdd = "sExamination." + "pSetupMasterAdd";
        private const string _SetupMasterModify = "sExamination." + "pSetupMasterModify";

        /// <summary>
        /// Runs the common pick-list query filtered by not-obsolete, main type "6" and the session
        /// user's OrgId. Any exception, including a null result reaching ToList, is logged and an
        /// empty list is returned, so callers get either rows or an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDepartmentDropDown()
        {
            List<SelectListItem> obj = new List<SelectListItem>();
            try
            {
                var query = Query.getCommonPickListValue;
                var DepartmentList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                         clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Bit, 4, "6"),
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                                        );
                obj = DepartmentList.ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return obj;
        }
        /// <summary>
        /// Same three filters and error handling as LoadDepartmentDropDown; only the query text
        /// differs. OnGet and every redisplay in OnPost fill ddlSubType from it.
        /// </summary>
        public async Task<List<SelectListItem>> LoadSubTypeDropDown()
        {
            List<SelectListItem> obj = new List<SelectListItem>();
            try
            {
                var query = Query.getSubType;
                var SubTypeList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                         clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Bit, 4, "6"),
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                                        );
                obj = SubTypeList.ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return obj;
        }
        /// <summary>
        /// Gender options with the same filters and empty-list-on-failure rule; fills ddlGender,
        /// which backs the optional GenderId field.
        /// </summary>
        public async Task<List<SelectListItem>> LoadGenderDropDown()
        {
            List<SelectListItem> obj = new List<SelectListItem>();
            try
            {
                var query = Query.getGender;
                var GenderList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                         clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Bit, 4, "6"),
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                                        );
                obj = GenderList.ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return obj;
        }
        /// <summary>
        /// Process type options with the same filters and failure handling; fills ddlProcessType
        /// for the optional ProcessTypeId field.
        /// </summary>
        public async Task<List<SelectListItem>> LoadProcessTypeDropDown()
        {
            List<SelectListItem> obj = new List<SelectListItem>();
            try
            {
                var query = Query.getProcessType;
                var ProcessTypeList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                         clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Bit, 4, "6"),
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                                        );
                obj = ProcessTypeList.ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return obj;
        }

        /// <summary>
        /// Searches setups with the sExamination.pSetupMasterGet procedure, sending every filter
        /// field of setupObject plus the wildcard flag as a string. Any failure is logged and an
        /// empty list is returned. OnGetCheckTitle calls it with only Title, MainTypeId, OrgId and
        /// StoreLocationId filled in.
        /// </summary>
        public async Task<List<Setup>> GetSetupList(Setup setupObject, string IsWildCardSearch)
        {
            var MeasurementSetupList = new List<Setup>();
            try
            {
                // Pairs Setup member names with result names (for example SetupGroup with
                // SetupGroupName, IsClosed with Isclose) so the mapper can fill Setup from the
                // procedure's rows.
                var customMapper = new Dictionary<string, string>
                {
                    {"SetupGroup", "SetupGroupName"},
                    {"IsPublishSetup", "IsPublish"},
                    {"ParticipantTypeId", "ParticipantTypeID"},
                    {"ParticipantName", "ParticipantTypeName"},
                    {"IsClosed","Isclose"},
                };
                clConnObj.customMapper<Setup>(customMapper);
                // A FromDate or ToDate still at DateTime.MinValue, the default for an unset
                // DateTime, is sent as null instead of a formatted date. A search object that
                // never set its dates therefore does not filter on dates.
                var SetupListData = await clConnObj.ExecuteSQLAsync<Setup>(_GetSetup, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, setupObject.Id.ToString()),
                                   clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupObject.Title),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId),
                                   clConnObj.GetSqlParam("@rSubTypeId", SqlDbType.Int, setupObject.SubTypeId),
                                   clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, setupObject.MainTypeId),
                                   clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupObject.SetupGroupId),
                                   clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, setupObject.ParticipantTypeID),
                                   clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()),
                                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, setupObject.StoreLocationId),
                                   clConnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, setupObject.Isclose.ToString()),
                                   clConnObj.GetSqlParam("@rRoundNumber", SqlDbType.Int, setupObject.RoundNumber),
                                   clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, setupObject.FromDate == DateTime.MinValue ? null : LordeFen.Core.Common.Common.ConvertDateToStringNull(setupObject.FromDate)),
                                   clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, setupObject.ToDate == DateTime.MinValue ? null : LordeFen.Core.Common.Common.ConvertDateToStringNull(setupObject.ToDate))
                                   );
                // Materialises the rows; an exception here or in the call above leaves
                // MeasurementSetupList as the empty list created at the start.
                MeasurementSetupList = SetupListData.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return MeasurementSetupList;
        }
        /// <summary>
        /// Id 0 calls the add procedure and Id above 0 calls modify; a negative Id calls neither,
        /// so Result stays 0. The scalar becomes Result, and a null scalar converts to 0. Result is
        /// then read in order: positive means success, -103 duplicate name, -102 duplicate round
        /// number, and anything else is a create or update error chosen by Id. Example: an add
        /// returning 57 gives {"Id":"1","TempData":"Created Successfully"}.
        /// </summary>
        public async Task<Dictionary<string, string>> CreateOrUpdate(Setup setupEntities, List<Setup> DepartmentSetuplist, List<Setup> CriteriaGroupSetupList)
        {
            Int64 Result = 0;
            try
            {
                if (setupEntities.Id == 0)
                {
                    // Dates are sent as yyyy-MM-dd strings, so any time of day on FromDate or
                    // ToDate is dropped. The session's UserId is recorded as the creator.
                    var Id = await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd, CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupEntities.OrgId),
              clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupEntities.Title),
              clConnObj.GetSqlParam("@rSubTypeId", SqlDbType.Int, setupEntities.SubTypeId),
              clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, setupEntities.FromDate.ToString("yyyy-MM-dd")),
              clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, setupEntities.ToDate.ToString("yyyy-MM-dd")),
              clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, setupEntities.AgeFrom),
              clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, setupEntities.AgeTo),
              clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, setupEntities.GenderId),
              clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, setupEntities.ParticipantTypeID),
              clConnObj.GetSqlParam("@rRoundNumber", SqlDbType.Int, setupEntities.RoundNumber),      
              clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, setupEntities.Remark),      
              clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupEntities.IsObsolete.ToString()),    
              clConnObj.GetSqlParam("@rIsPublish", SqlDbType.Bit, setupEntities.IsPublish.ToString()),    
              clConnObj.GetSqlParam("@rIsclosed", SqlDbType.Bit, setupEntities.Isclose.ToString()),    
              clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, setupEntities.StoreLocationId),
              clConnObj.GetSqlParam("@rGradeFrom", SqlDbType.Int, setupEntities.GradeFrom),
              clConnObj.GetSqlParam("@rGradeTo", SqlDbType.Int, setupEntities.GradeTo),
              clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, setupEntities.ProcessTypeId.ToString()),
              clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupEntities.SetupGroupId),
              clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, setupEntities.MainTypeId),
              clConnObj.GetSqlParam("@rIsTargetGroupRestrictInHR", SqlDbType.Bit, setupEntities.IsTargetGroupRestrictInHR.ToString())
                        );

                    // An exception from the procedure skips this assignment, leaving Result at 0,
                    // which later falls through to the "Error in Creating Data" branch.
                    Result = Convert.ToInt64(Id);
                }
                else if (setupEntities.Id > 0)
                {
                    // Takes the same parameters as the add call plus @rId, and records the session
                    // user as the updater instead of the creator.
                    var Id = await clConnObj.ExecuteSQLScalarAsync(_SetupMasterModify, CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rId", SqlDbType.Int, setupEntities.Id.ToString()),
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupEntities.OrgId),
              clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupEntities.Title),
              clConnObj.GetSqlParam("@rSubTypeId", SqlDbType.Int, setupEntities.SubTypeId),
              clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, setupEntities.FromDate.ToString("yyyy-MM-dd")),
              clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, setupEntities.ToDate.ToString("yyyy-MM-dd")),
              clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, setupEntities.AgeFrom),
              clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, setupEntities.AgeTo),
              clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, setupEntities.GenderId),
              clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, setupEntities.ParticipantTypeID),
              clConnObj.GetSqlParam("@rRoundNumber", SqlDbType.Int, setupEntities.RoundNumber),
              clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, setupEntities.Remark),
              clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupEntities.IsObsolete.ToString()),
              clConnObj.GetSqlParam("@rIsPublish", SqlDbType.Bit, setupEntities.IsPublish.ToString()),
              clConnObj.GetSqlParam("@rIsclosed", SqlDbType.Bit, setupEntities.Isclose.ToString()),
              clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, setupEntities.StoreLocationId),
              clConnObj.GetSqlParam("@rGradeFrom", SqlDbType.Int, setupEntities.GradeFrom),
              clConnObj.GetSqlParam("@rGradeTo", SqlDbType.Int, setupEntities.GradeTo),
              clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, setupEntities.ProcessTypeId.ToString()),
              clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupEntities.SetupGroupId),
              clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, setupEntities.MainTypeId),
              clConnObj.GetSqlParam("@rIsTargetGroupRestrictInHR", SqlDbType.Bit, setupEntities.IsTargetGroupRestrictInHR.ToString())
                        );
                    // The modify path uses the same return-code rules as add: positive for
                    // success, and -103 or -102 for the two duplicate cases.
                    Result = Convert.ToInt64(Id);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Success branches come first. A positive Result with a positive Id is an update; the
            // audit entry is written only when the session has a non-empty SessionId, and the
            // result is returned either way.
            if (Result > 0 && setupEntities.Id > 0)
            {
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                    (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.ExecutiveSetup, "Update",
                                    setupEntities.Id, "Id-" + setupEntities.Id + " Title-" +  setupEntities.Title, 
                                    (int)LordeFen.Core.Framework.BaseFrameworkBE.AppplicationId.ClinicalInformation, (int)LordeFen.Core.Framework.BaseFrameworkBE.ActivityLogType.Update);
                }
                return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (Result > 0 && setupEntities.Id == 0)
            {
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                     (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.ExecutiveSetup, "Create",
                                     setupEntities.Id, " Title-" + setupEntities.Title, 
                                     (int)LordeFen.Core.Framework.BaseFrameworkBE.AppplicationId.ClinicalInformation, (int)LordeFen.Core.Framework.BaseFrameworkBE.ActivityLogType.Insert);
                }
                return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (Result == -103)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else if (Result == -102)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Round Number Already Exists" } };
            }
            else if (setupEntities.Id == 0)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
            }
            else
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
            }
        }
    }
    /// <summary>
    /// Page model for the create form. It binds the form fields, runs date and age checks, and
    /// sends a new Setup through CommonExecutiveSetup.CreateOrUpdate.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString,
            IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection string for this page comes from configuration through
                // getconnectionstring; the injected options only go to the base class. It has to
                // be set before _Common is read on the following lines, because _Common builds its
                // helper from this field.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.ExecutiveSetup, strConnectionString);
                // If anything in this block throws, the error is logged and construction still
                // completes, leaving ScreenName null and AllowCreate false.
                var taskPermissionList = _Common.GetPermission();
                AllowCreate = taskPermissionList.Item1;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Each read returns a new CommonExecutiveSetup built from the current strConnectionString,
        /// so OnPost can create several helpers in one request.
        /// </summary>
        public CommonExecutiveSetup _Common
        {

            get
            {
                return new CommonExecutiveSetup(strConnectionString);
            }
        }

        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }


        /// <summary>
        /// Numeric inputs such as SubTypeId, RoundNumber and the ages are bound as strings and
        /// converted with Convert.ToInt32 in OnPost. A non-numeric value passes [Required] but
        /// throws there.
        /// </summary>
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public string SubTypeId { get; set; }
        [BindProperty]
        public string GenderId { get; set; }

        [BindProperty]
        [Required]
        public string RoundNumber { get; set; }

        /// <summary>
        /// Nullable, so [Required] makes a missing date fail ModelState rather than silently
        /// binding DateTime.MinValue. It is shown and edited as dd/MM/yyyy.
        /// </summary>
        [BindProperty, Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty, Required]
        public string AgeFrom { get; set; }
        [BindProperty, Required]
        public string AgeTo { get; set; }
        [BindProperty]
        public string ProcessTypeId { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        /// <summary>
        /// The three option lists are bound but refilled from the database before every Page()
        /// return, so the form always has options when it is shown again.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlSubType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlProcessType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }
        /// <summary>
        /// Fills the three drop-downs for the empty form; each loader already returns an empty list
        /// on failure, so this catch only sees errors outside them.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlSubType = await _Common.LoadSubTypeDropDown();
                ddlGender = await _Common.LoadGenderDropDown();
                ddlProcessType = await _Common.LoadProcessTypeDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

       /// <summary>
       /// Checks run in order: required fields, then date range, then ages. Each failed check sets
       /// TempData["ErrorMessage"], reloads the drop-downs and redisplays the form without calling
       /// the database write.
       /// </summary>
       public async Task<IActionResult> OnPost()
        {
            Dictionary<string, string> resultData = new Dictionary<string, string>();
            //Validation
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlSubType = await _Common.LoadSubTypeDropDown();
                ddlGender = await _Common.LoadGenderDropDown();
                ddlProcessType = await _Common.LoadProcessTypeDropDown();
                return Page();
            }

            try
            {
                // Equal dates are rejected as well as reversed ones. For example, FromDate and
                // ToDate both set to the same day fail this check.
                if (FromDate >= ToDate)
                {
                    TempData["ErrorMessage"] = "Please enter a valid date range";
                    ddlSubType = await _Common.LoadSubTypeDropDown();

                    ddlProcessType = await _Common.LoadProcessTypeDropDown();
                    ddlGender = await _Common.LoadGenderDropDown();
                    return Page();
                }

                // Rejects only a reversed range: AgeFrom 40 with AgeTo 30 fails, while 30 to 30
                // passes. A non-numeric age throws FormatException, which the catch below turns
                // into "Error on Loading Page".
                if (Convert.ToInt32(AgeFrom) > Convert.ToInt32(AgeTo))
                {
                    TempData["ErrorMessage"] = "Enter Valid Age";
                    ddlSubType = await _Common.LoadSubTypeDropDown();

                    ddlProcessType = await _Common.LoadProcessTypeDropDown();
                    ddlGender = await _Common.LoadGenderDropDown();
                    return Page();
                }
                if (ModelState.IsValid)
                {
                    // Id 0 sends CreateOrUpdate down the add path. Convert.ToInt32 of a null
                    // string is 0, so an empty optional ProcessTypeId or GenderId becomes 0, and a
                    // negative one is also clamped to 0. A null Remark is sent as "". MainTypeId 6
                    // is the same main type used by OnGetCheckTitle's search.
                    Setup setupObj = new Setup()
                    {
                        Id = 0,
                        Title = Title,
                        SubTypeId = Convert.ToInt32(SubTypeId),
                        ProcessTypeId = Convert.ToInt32(ProcessTypeId) > 0 ? Convert.ToInt32(ProcessTypeId) : 0,
                        GenderId = Convert.ToInt32(GenderId) > 0 ? Convert.ToInt32(GenderId) : 0,
                        IsObsolete = false,
                        Isclose = false,
                        FromDate = FromDate.Value,
                        ToDate = ToDate.Value,
                        Remark = Remark ?? "",
                        OrgId = SecuritySession.UserProfile.OrgId,
                        AgeFrom = Convert.ToInt32(AgeFrom),
                        AgeTo = Convert.ToInt32(AgeTo),
                        RoundNumber = Convert.ToInt32(RoundNumber),
                        MainTypeId = 6,
                        StoreLocationId = SecuritySession.UserProfile.StoreLocationId
                    };
                    // Null is passed for both list arguments of CreateOrUpdate.
                    resultData = await _Common.CreateOrUpdate(setupObj, null, null);
                    // Status "1" stores the success message in TempData["Message"] and redirects
                    // to a fresh Create page, so refreshing the browser does not post the form
                    // again.
                    if (resultData["Id"] == "1")
                    {
                        TempData["Message"] = resultData["TempData"];
                        return RedirectToPage("./Create");
                    }
                    else if (resultData["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = resultData["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = resultData["TempData"];
                    }
                }
            }
            catch (Exception ex)
            {
                // Conversion or other runtime errors in the checks or the save land here and show
                // a generic message instead of the specific one.
                TempData["ErrorMessage"] = "Error on Loading Page";
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached after a failed save or a caught exception; the lists are reloaded so the
            // redisplayed page has its drop-down options.
            ddlSubType = await _Common.LoadSubTypeDropDown();
            ddlProcessType = await _Common.LoadProcessTypeDropDown();
            ddlGender = await _Common.LoadGenderDropDown();
            return Page();
        }

        /// <summary>
        /// Named handler for GET requests that select the CheckTitle handler. It searches setups of
        /// main type 6 in the session user's organisation and store location with wildcard search
        /// set to "true", and returns as JSON the encoded Id of the first row found. It returns ""
        /// when there is no row or when the search fails.
        /// </summary>
        public async Task<IActionResult> OnGetCheckTitle(string Title)
        {
            string ID = "";
            try
            {
                var data = new Setup();
                data.Title = Title;
                data.MainTypeId = 6;
                data.OrgId = SecuritySession.UserProfile.OrgId;
                data.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                var DataItem = await _Common.GetSetupList(data, "true");
                // Only the first returned row is used; with more than one match, the rest are
                // ignored.
                data = DataItem.FirstOrDefault();
                if (data != null)
                {
                    // The Id is returned in encoded form rather than as the raw number.
                    ID = LordeFen.Core.Common.Common.Encode(data.Id.ToString());
                }
                else
                {
                    ID = "";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Errors give the same empty JSON value as "no match", so the client cannot tell
                // the two apart.
                return new JsonResult("");
            }
            return new JsonResult(ID);
        }

    }
}
