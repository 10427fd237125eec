/*
 * Backs a Razor page for entering a support claim. CreateModel is the page model, and ClaimCommon
 * does the database work it delegates to. On GET, the page model fills seven drop-down lists from
 * master tables, passing the session user's organisation id as a parameter, and looks up employee
 * details; a separate GET handler returns those details as JSON. On POST it checks the create
 * permission, parses the bound form strings into a Claim, validates the date range and the claim,
 * approved and paid amounts, then hands the claim to ClaimCommon.CreateOrUpdateClaim. The save
 * result comes back as a two-entry dictionary whose "Id" picks which TempData key carries its
 * "Tempvalue" message, and the page then redirects to itself. Both classes build fresh data
 * objects on every property read, so they share no state beyond the connection options and the
 * static SecuritySession.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Support.ClaimDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Common = LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.Support.Claim.Claim
{
    /// <summary>
    /// Holds the data access used by the claim page. Each method works through a newly constructed
    /// clConn, ClaimDB or EmployeeSearchDB and reads the current user from
    /// SecuritySession.UserProfile, so a populated session profile must exist before any method is
    /// called.
    /// </summary>
    public class ClaimCommon
    {
        /// <summary>
        /// Connection options handed to every clConn, ClaimDB and EmployeeSearchDB this class
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ClaimCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every read, so each use within one statement works on a separate
        /// instance: the query call and each GetSqlParam call each get their own.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Also constructed anew on every read; CreateOrUpdateClaim reads it once per call.
        /// </summary>
        public ClaimDB _claimDB
        {
            get { return new ClaimDB(strConnectionString); }
        }
        /// <summary>
        /// Runs the shared SQL.SelectAllPolicyMaster query and maps each row to a SelectListItem.
        /// The bound parameters are bool.FalseString typed as Bit and the session organisation id
        /// typed as Int.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListPolicyMaster()
        {
            List<SelectListItem> _lstClaimPolicyMaster = (await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL.SelectAllPolicyMaster(), CommandType.Text,
             new[]
              {
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bool.FalseString),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                }
                             )).ToList();
            return (_lstClaimPolicyMaster);
        }

        /// <summary>
        /// The inline query aliases Id and Title as Value and Text, so each row maps onto
        /// SelectListItem by property name. It keeps only rows whose IsObsolete equals the False
        /// bit.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListClaimTypeMaster()
        {
            List<SelectListItem> _lstClaimTypeMaster = (await clConnObj.ExecuteSQLAsync<SelectListItem>
           (@" select Id as Value,Title as Text from sSupport.tClaimTypeMaster where IsObsolete = @rIsObsolete", CommandType.Text,
             new[]
              {
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bool.FalseString),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                }
                             )).ToList();
            return (_lstClaimTypeMaster);
        }

        /// <summary>
        /// Same pattern as the claim type list, reading the claim status master table.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListClaimStatusMaster()
        {
            List<SelectListItem> _lstClaimStatusMaster = (await clConnObj.ExecuteSQLAsync<SelectListItem>
           (@" select Id as Value,Title as Text from sSupport.tClaimStatusMaster where IsObsolete = @rIsObsolete", CommandType.Text,
             new[]
              {
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bool.FalseString),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                }
                             )).ToList();
            return (_lstClaimStatusMaster);
        }

        /// <summary>
        /// Same pattern, reading the care type master table; OnGet assigns the result to
        /// ddlCareType.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListClaimCareTypeMaster()
        {
            List<SelectListItem> _lstClaimCareTypeMaster = (await clConnObj.ExecuteSQLAsync<SelectListItem>
           (@" select Id as Value,Title as Text from sSupport.tClaimCareTypeMaster where IsObsolete = @rIsObsolete", CommandType.Text,
             new[]
              {
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bool.FalseString),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                }
                             )).ToList();
            return (_lstClaimCareTypeMaster);
        }

        /// <summary>
        /// Same pattern, reading the treatment type master table.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListTreatmentTypeMaster()
        {
            List<SelectListItem> _lstClaimTreatmentTypeMaster = (await clConnObj.ExecuteSQLAsync<SelectListItem>
           (@" select Id as Value,Title as Text from sSupport.tTreatmentTypeMaster where IsObsolete = @rIsObsolete", CommandType.Text,
             new[]
              {
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bool.FalseString),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                }
                             )).ToList();
            return (_lstClaimTreatmentTypeMaster);
        }

        /// <summary>
        /// Uses the shared SQL.SelectAllClaimHospitalMaster text with the same two parameters as
        /// the policy list.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListClaimHospitalMaster()
        {
            List<SelectListItem> _lstClaimHospitalMaster = (await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL.SelectAllClaimHospitalMaster(), CommandType.Text,
             new[]
              {
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bool.FalseString),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                }
                             )).ToList();
            return (_lstClaimHospitalMaster);
        }

        /// <summary>
        /// Uses SQL.SelectAllClaimAilmentMaster with the same parameter pair; rows map to
        /// SelectListItem as in the other lists.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListClaimAilmentMaster()
        {
            List<SelectListItem> _lstClaimAilmentMaster = (await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL.SelectAllClaimAilmentMaster(), CommandType.Text,
             new[]
              {
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bool.FalseString),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                }
                             )).ToList();
            return (_lstClaimAilmentMaster);
        }
        /// <summary>
        /// Runs a stored procedure for one employee id and returns its scalar result as text. The
        /// call blocks the calling thread until the async query completes, and Convert.ToString
        /// turns a null result into an empty string.
        /// </summary>
        public string LoadSettings(long EmployeeId)
        {
            var ret = clConnObj.ExecuteSQLScalarAsync("[sExamination].[pLoadPeriodicFreezeDatasByEmpId]", CommandType.StoredProcedure,
                                                      clConnObj.GetSqlParam("@rEmpId", SqlDbType.BigInt, EmployeeId.ToString())).GetAwaiter().GetResult();

            return Convert.ToString(ret);

        }

        /// <summary>
        /// Both branches save through ClaimDB.CreateClaim. An Id above zero only selects the
        /// "Update" audit action and update messages, while zero or below selects "Create". A
        /// non-negative result code counts as success. Code -102 maps to a duplicate-name message,
        /// and any other negative code maps to a generic error, both with Id "2". For example, Id 7
        /// with code 0 returns "Successfully Updated", and Id 0 with code -102 returns "Name
        /// Already Exists".
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateClaim(LordeFen.Core.Business.Support.ClaimBE.Claim ClaimMaster)
        {

            Result result;
            if (ClaimMaster.Id > 0)
            {
                result = await _claimDB.CreateClaim(ClaimMaster);
                if (result.Code >= 0)
                {
                    // The audit entry is awaited before the message is returned, so an exception
                    // inside it reaches the caller instead of a result dictionary; OnPost then
                    // reports "Error in Creation".
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.Claim, "Update", 0, "", 3, 2023, false, false, null);
                    return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", " Successfully Updated " } };
                }
                else
                {
                    if (result.Code == -102)
                    {
                        return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                    }
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                }
            }
            else
            {
                result = await _claimDB.CreateClaim(ClaimMaster);
                if (result.Code >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.Claim, "Create", 0, "", 3, 2023, false, false, null);
                    return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Successfully Created " } };
                }
                else
                {
                    if (result.Code == -102)
                    {
                        return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                    }
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
                }
            }
        }
        
        /// <summary>
        /// Resolves an employee code to a filled EmployeeSearch. An empty code returns EmployeeId 0
        /// and an empty code without touching the database. Otherwise the search runs with the
        /// session organisation and location ids, and the first match's code, name, Id and
        /// participant source type are copied. No match, or a null list, leaves the code empty.
        /// Exceptions are logged, and the object is returned with whatever fields were set before
        /// the failure.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> lstdata = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                // Only string.Empty is tested, so a null code would go on to the search;
                // OnGetEmployeeDetails replaces null with empty before calling.
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    EmployeeSearchDB objEmployeeSearchDB = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    lstdata = await objEmployeeSearchDB.GetEmployeeDetails(EmployeeSearchData);

                    if (lstdata != null)
                    {
                        if (lstdata.Count > 0)
                        {
                            // When the search returns several matches, only the first row is used.
                            EmployeeSearchData.EmployeeCode = lstdata[0].EmployeeCode;
                            EmployeeSearchData.EmployeeName = lstdata[0].EmployeeName;
                            EmployeeSearchData.EmployeeId = lstdata[0].Id;
                            EmployeeSearchData.ParticipantSourceTypeId = lstdata[0].ParticipantSourceTypeId;
                        }
                        else
                            EmployeeSearchData.EmployeeCode = "";
                    }
                    else
                        EmployeeSearchData.EmployeeCode = "";

                }

            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers always receive an object.
                Serilog.Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }
    }

    /// <summary>
    /// Page model for the claim create screen. Form values bind as strings and are parsed only in
    /// OnPost. The ddl lists are filled through ClaimCommon before each render.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration via getconnectionstring. The injected options
        /// go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Stays false unless GetPermission succeeds; OnPost refuses to save while it is false.
        /// </summary>
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Not marked for binding, so it keeps its default of false unless set elsewhere; OnPost
        /// copies it to the claim only when true.
        /// </summary>
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public string ClaimNumber { get; set; }
        [BindProperty]
        public string PolicyNumber { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string DependentName { get; set; }
        /// <summary>
        /// Display text of the chosen beneficiary. OnPost checks whether its upper-cased form
        /// starts with "SELF" to decide between the employee and a dependent.
        /// </summary>
        [BindProperty]
        public string hdnDependentNameText { get; set; }
        [BindProperty]
        public string ClaimType { get; set; }
        [BindProperty]
        public string ClaimStatus { get; set; }
        [BindProperty]
        public string TreatmentType { get; set; }
        [BindProperty]
        public string Hospital { get; set; }
        /// <summary>
        /// A null date makes the lifted comparison ToDate &gt;= FromDate false, which sends OnPost
        /// down the date-error path.
        /// </summary>
        [Required]
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [Required]
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// Amounts arrive as strings and are parsed in OnPost with decimal.Parse, which uses the
        /// current culture and throws on empty or non-numeric text. OnPost catches the throw and
        /// reports "Error in Creation".
        /// </summary>
        [BindProperty]
        public string ApprovedAmount { get; set; }
        [BindProperty]
        public string PaidAmount { get; set; }
        [BindProperty]
        public string CareType { get; set; }
        [BindProperty]
        public string Ailment { get; set; }
        [BindProperty]
        public string ClaimAmount { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        /// <summary>
        /// Zero for a new claim. OnPost copies it to the claim on every save, and
        /// CreateOrUpdateClaim treats values above zero as updates.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        /// <summary>
        /// Used as the participant id when the dependent text starts with "SELF". The
        /// null-forgiving operator only silences the compiler, so a null value throws at the parse
        /// and is caught in OnPost.
        /// </summary>
        [BindProperty]
        public string? hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string? EmployeeId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlPolicyNumber { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlClaimType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlClaimStatus { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlTreatmentType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlHospital { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCareType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlAilment { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.Support.ClaimBE.Claim> _Claimlist { get; set; }
        /// <summary>
        /// Creates a new ClaimCommon on every read, so each list refill uses its own instance.
        /// </summary>
        public ClaimCommon _Common
        {
            get { return new ClaimCommon(strConnectionString); }
        }
        /// <summary>
        /// Resolves the connection, screen title and query-string navigation id, then loads
        /// permissions. Any exception in these steps is logged and swallowed, so a failure before
        /// GetPermission leaves AllowCreate false and the page still builds.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.Other.Claim, strConnectionString);
                // Keeps hdnNavId from the query string so that redirects after a post can pass the
                // same value back.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Reads only the Create permission. A failed lookup is logged and leaves AllowCreate
        /// unchanged.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.Claim, PermissionType.Create);
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Fills the seven lists one after another, awaiting each query in turn, then runs the
        /// employee lookup. A failure stops the remaining loads, and the page renders with the
        /// lists filled so far.
        /// </summary>
        public async System.Threading.Tasks.Task OnGet()
        {
            try
            {
                ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
                ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
                ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
                ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
                ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
                ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
                ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
                // On a plain GET, BindProperty without SupportsGet does not bind EmployeeCode, so
                // this call receives whatever CheckNullString makes of a null.
                await OnGetEmployeeDetails(LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// By Razor Pages handler naming, this also answers GET requests with
        /// handler=EmployeeDetails and returns the looked-up employee as JSON. A null code becomes
        /// empty, which yields EmployeeId 0 without a query.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            EmployeeSearch _EmployeeSearch = await _Common.GetEmployeeDetail(EmployeeCode ?? string.Empty);
            return new JsonResult(_EmployeeSearch);
        }

        /// <summary>
        /// Parses the form into a Claim, then validates in order: the dates, the approved amount
        /// against the claim amount, and the paid amount against the approved amount. A failed
        /// check sets TempData["ErrorMessage"], refills the lists and re-renders the page without
        /// redirecting. A parse or save exception is logged and reported as "Error in Creation".
        /// Every path that reaches the end writes an audit entry and redirects here with hdnNavId.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            // Checked before any parsing, so a user without create permission never reaches the
            // database write.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return RedirectToPage("./create", new { hdnNavId = hdnNavId });
            }
            try
            {
                LordeFen.Core.Business.Support.ClaimBE.Claim Claimdata = new LordeFen.Core.Business.Support.ClaimBE.Claim();
                Claimdata.PolicyId = int.Parse(PolicyNumber);
                // Example: the text "Self" upper-cases to "SELF" and takes hdnReferenceEmployeeId
                // with type Employee, while "Spouse" makes DependentName the id with type
                // Dependent. A null hdnDependentNameText throws here and is caught below.
                Claimdata.ParticipantSourceId = hdnDependentNameText.ToUpper().StartsWith("SELF") == true ? long.Parse(hdnReferenceEmployeeId!.ToString()) : long.Parse(DependentName);
                Claimdata.ParticipantSourceTypeId = Convert.ToInt32(hdnDependentNameText.ToUpper().StartsWith("SELF") == true ? LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee : LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Dependent);
                // Each drop-down value is an id string, and int.Parse throws on an empty
                // selection, which ends in the catch block.
                Claimdata.ClaimTypeId = int.Parse(ClaimType);
                Claimdata.ClaimStatusId = int.Parse(ClaimStatus);
                Claimdata.CareTypeId = int.Parse(CareType);
                Claimdata.TreatmentTypeId = int.Parse(TreatmentType);
                Claimdata.HospitalId = int.Parse(Hospital);
                Claimdata.AilmentId = int.Parse(Ailment);

                // Both dates must be present, and ToDate must not be earlier than FromDate. Equal
                // dates pass, so a single-day range is accepted.
                if (ToDate >= FromDate)
                {
                    Claimdata.FromDate = (DateTime)FromDate;
                    Claimdata.ToDate = (DateTime)ToDate;
                }
                else
                {
                    TempData["ErrorMessage"] = "From Date should be small than To Date";
                    // The lists are refilled because Page() renders from the model, and they are
                    // filled only by explicit calls like these.
                    ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
                    Claimdata.ParticipantSourceId = hdnDependentNameText.ToUpper().StartsWith("SELF") == true ? long.Parse(hdnReferenceEmployeeId!.ToString()) : long.Parse(DependentName);
                    Claimdata.ParticipantSourceTypeId = Convert.ToInt32(hdnDependentNameText.ToUpper().StartsWith("SELF") == true ? LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee : LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Dependent);
                    ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
                    ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
                    ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
                    ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
                    ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
                    ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
                    await OnGetEmployeeDetails(LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
                    return Page();
                }
                // Example: a claim of 5000 with 4500 approved passes; 6000 approved against a
                // claim of 5000 fails and re-renders with the error. Equal amounts pass.
                if (decimal.Parse(ApprovedAmount) <= decimal.Parse(ClaimAmount))
                {
                    Claimdata.ClaimAmount = decimal.Parse(ClaimAmount);
                    Claimdata.ApprovedAmount = decimal.Parse(ApprovedAmount);
                }
                else
                {
                    TempData["ErrorMessage"] = "Claim Amount should be greater than Approved Amount";
                    ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
                    Claimdata.ParticipantSourceId = hdnDependentNameText.ToUpper().StartsWith("SELF") == true ? long.Parse(hdnReferenceEmployeeId!.ToString()) : long.Parse(DependentName);
                    Claimdata.ParticipantSourceTypeId = Convert.ToInt32(hdnDependentNameText.ToUpper().StartsWith("SELF") == true ? LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee : LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Dependent);
                    ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
                    ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
                    ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
                    ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
                    ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
                    ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
                    await OnGetEmployeeDetails(LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
                    return Page();
                }
                // The paid amount must not exceed the approved amount: 4500 approved with 4000
                // paid passes, while 5000 paid fails. ApprovedAmount is assigned again here with
                // the same parsed value.
                if (decimal.Parse(PaidAmount) <= decimal.Parse(ApprovedAmount))
                {
                    Claimdata.ApprovedAmount = decimal.Parse(ApprovedAmount);
                    Claimdata.PaidAmount = decimal.Parse(PaidAmount);
                }
                else
                {
                    TempData["ErrorMessage"] = "Approved Amount should be greater than paid Amount";
                    ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
                    Claimdata.ParticipantSourceId = hdnDependentNameText.ToUpper().StartsWith("SELF") == true ? long.Parse(hdnReferenceEmployeeId!.ToString()) : long.Parse(DependentName);
                    Claimdata.ParticipantSourceTypeId = Convert.ToInt32(hdnDependentNameText.ToUpper().StartsWith("SELF") == true ? LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee : LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Dependent);
                    ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
                    ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
                    ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
                    ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
                    ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
                    ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
                    await OnGetEmployeeDetails(LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
                    return Page();
                }

                // The location, creator, updater and organisation come from the session profile
                // rather than the form, so the logged-in user is recorded as both creator and
                // updater.
                Claimdata.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                if (!string.IsNullOrEmpty(Remark))
                {
                    Claimdata.Remark = Remark;
                }
                Claimdata.CreatedUserId = SecuritySession.UserProfile.UserId;
                Claimdata.UpdatedUserId = SecuritySession.UserProfile.UserId;
                Claimdata.OrgId = SecuritySession.UserProfile.OrgId;
                if (IsObsolete == true)
                {
                    Claimdata.IsObsolete = IsObsolete;
                }

                // int.ToString never returns null or empty, so this block always runs, and an Id
                // of 0 reaches CreateOrUpdateClaim as a create.
                if (!string.IsNullOrEmpty(Id.ToString()))
                {
                    Claimdata.Id = Convert.ToInt32(Id);
                    Claimdata.ClaimNumber = ClaimNumber;
                }

                IDictionary<string, string> results = null;
                // The dictionary's "Id" entry selects the TempData key: "1" puts the message in
                // Message, and "2" puts it in ErrorMessage.
                results = await _Common.CreateOrUpdateClaim(Claimdata);
                if (results != null)
                {
                    if (results["Id"].ToString() == "1")
                    {
                        TempData["Message"] = results["Tempvalue"].ToString();
                    }
                    if (results["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = results["Tempvalue"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches any parse, null-reference or save failure from the block above; the list
                // refills and the redirect below still run.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Creation";
            }

            // These refills lie outside the try block, so a failure in any of them escapes OnPost.
            ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
            ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
            ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
            ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
            ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
            ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
            ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
            await OnGetEmployeeDetails(LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
            // Written for every post that reaches this point, whether the save succeeded or not;
            // it comes on top of the entry CreateOrUpdateClaim writes on success.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.Claim, "Create", 0, "", 3, 2023, false, false, null);
            // Redirecting after the post means a browser refresh repeats the GET rather than the
            // save, and TempData carries the message across to that GET.
            return RedirectToPage("./create", new { hdnNavId = hdnNavId });
        }
    }

}
