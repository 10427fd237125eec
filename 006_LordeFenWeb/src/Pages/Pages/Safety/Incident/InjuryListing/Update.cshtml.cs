/*
 * Backs a page that loads one injury record, shows it for editing, saves it with its custom
 * fields, deletes it or revises it to the department, and serves small JSON lookups for the page's
 * scripts. OnGet decodes the Id, builds the site tree with ConvertToSiteDropdown, fills the bound
 * properties through AssignValuesToControls, and loads the custom field rows. On save,
 * ValidateforSave and then CreateOrUpdateInjury read those same properties, and report failure by
 * putting a message in TempData["ErrorMessage"] that OnPost checks afterwards. Each post handler
 * ends with a redirect, so messages travel to the next GET through TempData.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterMaster;
using LordeFen.Web.Pages.Pages.Safety.Incident.InjuryForm;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlTypes;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.InjuryListing
{
    [AllowAnonymous]
    [URLDecryption]
    public class UpdateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        /// <summary>
        /// Main connection settings. The constructor fills this from configuration; the injected
        /// options are passed only to the base class.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IOptions<ConnectionStrings> strConnectionStringSafety;
        public readonly IConfiguration Configuration;
        readonly IOptions<AppSettings> appSetting;

        /// <summary>
        /// Each helper property below builds a new object on every access, so two reads in one
        /// request give two separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public CommonUtilityDB commonUtilityDB { get { return new CommonUtilityDB(strConnectionString); } }

        public InjuryListingCommon InjuryListingCommonObj
        {
            get
            {
                return new InjuryListingCommon(strConnectionString, strConnectionStringSafety, Configuration);
            }
        }

        public InjuryFormCommon InjuryFormCommonObj
        {
            get
            {
                return new InjuryFormCommon(strConnectionString, strConnectionStringSafety, Configuration);
            }
        }

        private InjuryListingDB InjuryListingListServiceClient
        {
            get
            {
                return new InjuryListingDB(strConnectionString);
            }
        }

        private AlertNotification AlertNotificationClient
        {
            get
            {
                return new AlertNotification(strConnectionString, Configuration, Options);
            }
        }

        private Helper helperObj
        {
            get { return new Helper(strConnectionString); }
        }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        [BindProperty]
        public string? DynamicLable1 { get; set; }

        [BindProperty]
        public string? DynamicLable2 { get; set; }

        [BindProperty]
        public string? DynamicScreenName { get; set; }

        [BindProperty]
        public bool IsOther { get; set; } = false;

        [BindProperty]
        public bool IsOtherChange { get; set; } = false;

        [BindProperty]
        public bool IsCompanyShow { get; set; } = false;

        [BindProperty]
        public long EmployeeId { get; set; }

        [BindProperty]
        public string? EmployeeCode { get; set; }

        [BindProperty]
        public string? EmployeeName { get; set; }

        /// <summary>
        /// Record Id kept as a string so it survives the form round trip; the save, delete and
        /// revise handlers all read it to find the record and to build the redirect back to this
        /// page.
        /// </summary>
        [BindProperty]
        public string? DetailHiddenField { get; set; }

        [BindProperty]
        public string? DeleteHiddenField { get; set; }

        /// <summary>
        /// OnGet first sets this to the requested Id, then AssignValuesToControls replaces it with
        /// the record's own SourceId when a record is found.
        /// </summary>
        [BindProperty]
        public string? SourceIdHiddenField { get; set; }

        /// <summary>
        /// Custom field rows for the incident, each with a field type, a mandatory flag and either
        /// a list selection or a text response; validation and the XML sent to the database both
        /// walk this list.
        /// </summary>
        [BindProperty]
        public List<InjuryListingGridModel> InjuryListingDataList { get; set; }

        [BindProperty]
        public List<DropdownItem> SiteDropDownData { get; set; }

        [BindProperty]
        public long PlantId { get; set; }

        [BindProperty]
        public DateTime? IncidentDateTime { get; set; }

        /// <summary>
        /// Not a BindProperty, so it is only filled during GET by AssignValuesToControls and is
        /// false on posts.
        /// </summary>
        public bool IsFIRCreated { get; set; }

        [BindProperty]
        public long ReferenceOtherId { get; set; }

        [BindProperty]
        public string ReferenceCode { get; set; }

        [BindProperty]
        public string ReferenceName { get; set; }   

        [BindProperty]
        public long InjuryConfirmedById { get; set; }

        [BindProperty]
        public string InjuryConfirmedByName { get; set; }

        [BindProperty]
        public string InjuryConfirmedMailId { get; set; }

        public IOptions<AppSettings> Options { get; }

        [BindProperty]
        public bool isEnableControls { get; set; }

        /// <summary>
        /// strConnectionString is assigned before SetScreenTitle because that call reads it;
        /// GetPermission sets AllowEdit and AllowDelete here, so OnPostDelete can test AllowDelete
        /// without reloading permissions.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            
            this.strConnectionString = getconnectionstring(configuration);
            strConnectionStringSafety = getconnectionstringSaftey(configuration);
            ScreenName = SetScreenTitle((long)SafetyScreenId.Incident.InjuryListing, this.strConnectionString);
            GetPermission();
            Configuration = configuration;
            Options = options;
            
        }

        /// <summary>
        /// Node of the site tree sent to the page: Value holds the numeric Id as text and Children
        /// is an empty list for a leaf.
        /// </summary>
        public class DropdownItem
        {
            public string Label { get; set; }
            public string Value { get; set; }
            public List<DropdownItem> Children { get; set; }
        }
        
        private void GetPermission()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Incident.InjuryListing, PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Incident.InjuryListing, PermissionType.Delete);
        }

        /// <summary>
        /// Id arrives encoded in the query string and is decoded before use; a value that does not
        /// convert to a number throws, is caught and logged, and leaves the page empty.
        /// </summary>
        public async Task OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);

                // Zero or a negative Id skips all loading, so the controls stay disabled and the
                // lists stay null.
                if (Convert.ToInt64(Id) > 0)
                {
                    isEnableControls = true;

                    LordeFen.Core.Business.Safety.IncidentBE.IncidentListing injuryListingListData = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
                    injuryListingListData.Id = Convert.ToInt64(Id);
                    injuryListingListData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;

                    SourceIdHiddenField = Id;

                    // Blocks on the async call with .Result, unlike the awaited field load below.
                    var ls = InjuryListingCommonObj.GetSiteDropdown().Result;
                    SiteDropDownData = ConvertToSiteDropdown(ls);
                    AssignValuesToControls(injuryListingListData);
                    InjuryListingDataList = await InjuryListingCommonObj.GetInjuryListingFields(Convert.ToInt64(Id));
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
        }

        /// <summary>
        /// Builds a four-level tree (site, division, department, unit) from flat rows by grouping
        /// on Id and name at each level. Example: rows (S1, D1, P1, unit 0) and (S1, D1, P1, unit
        /// 5) give one site, one division and one department holding a single unit child, 5. A unit
        /// with Id 0 or less is left out, but its department is still added with no children. Rows
        /// that share an Id but differ in name form separate groups.
        /// </summary>
        public List<DropdownItem> ConvertToSiteDropdown(List<SafetySiteModel> sites)
        {
            // Group the data at each level
            var groupedData = sites
                .GroupBy(s => new { s.SiteId, s.SiteName })
                .Select(siteGroup => new
                {
                    siteGroup.Key.SiteId,
                    siteGroup.Key.SiteName,
                    Divisions = siteGroup
                        .GroupBy(d => new { d.DivisionId, d.DivisionName })
                        .Select(divisionGroup => new
                        {
                            divisionGroup.Key.DivisionId,
                            divisionGroup.Key.DivisionName,
                            Departments = divisionGroup
                                .GroupBy(dep => new { dep.DepartmentId, dep.DepartmentName })
                                .Select(depGroup => new
                                {
                                    depGroup.Key.DepartmentId,
                                    depGroup.Key.DepartmentName,
                                    Units = depGroup
                                        .GroupBy(u => new { u.UnitId, u.UnitName })
                                        .Select(unitGroup => new
                                        {
                                            unitGroup.Key.UnitId,
                                            unitGroup.Key.UnitName
                                        })
                                        .ToList()
                                })
                                .ToList()
                        })
                        .ToList()
                })
                .ToList();

            // Convert the grouped data to DropdownItems
            var result = new List<DropdownItem>();

            foreach (var site in groupedData)
            {
                var siteItem = new DropdownItem
                {
                    Label = site.SiteName,
                    Value = site.SiteId.ToString(),
                    Children = new List<DropdownItem>()
                };

                foreach (var division in site.Divisions)
                {
                    var divisionItem = new DropdownItem
                    {
                        Label = division.DivisionName,
                        Value = division.DivisionId.ToString(),
                        Children = new List<DropdownItem>()
                    };

                    foreach (var department in division.Departments)
                    {
                        var departmentItem = new DropdownItem
                        {
                            Label = department.DepartmentName,
                            Value = department.DepartmentId.ToString(),
                            Children = new List<DropdownItem>()
                        };

                        foreach (var unit in department.Units)
                        {
                            // A row whose UnitId is not positive describes a department without
                            // units, so it adds no child node.
                            if (unit.UnitId > 0)
                            {
                                var unitItem = new DropdownItem
                                {
                                    Label = unit.UnitName,
                                    Value = unit.UnitId.ToString(),
                                    Children = new List<DropdownItem>()
                                };

                                departmentItem.Children.Add(unitItem);
                            }
                        }

                        divisionItem.Children.Add(departmentItem);
                    }

                    siteItem.Children.Add(divisionItem);
                }

                result.Add(siteItem);
            }

            return result;
        }


        /// <summary>
        /// Reads the record through the listing service and copies only the first row into the
        /// bound properties; if nothing comes back the properties keep their defaults. Any
        /// exception, for example a null text column reached through ToString, is logged, and
        /// properties set before that point keep their values.
        /// </summary>
        private void AssignValuesToControls(LordeFen.Core.Business.Safety.IncidentBE.IncidentListing InjuryListingListData)
        {
            try
            {
                var InjuryListingData = InjuryListingListServiceClient.GetInjuryListingList(InjuryListingListData);

                if (InjuryListingData.Count >= 1)
                {

                    DetailHiddenField = null;
                    SourceIdHiddenField = null;
                    DetailHiddenField = InjuryListingData[0].Id.ToString();
                    SourceIdHiddenField = InjuryListingData[0].SourceId.ToString();

                    EmployeeCode = InjuryListingData[0].EmployeeCode.ToString();
                    EmployeeName = InjuryListingData[0].EmployeeName.ToString();
                    PlantId = long.Parse(InjuryListingData[0].PlantId.ToString());
                    IncidentDateTime = InjuryListingData[0].IncidentDateTime;
                    IsFIRCreated = InjuryListingData[0].IsFIRCreated;

                    // The session copy of EmployeeId is what the page's other lookups rely on, so
                    // it is updated together with the bound property.
                    LordeFen.SessionHelper.FrontofficeSession.EmployeeId = long.Parse(InjuryListingData[0].EmployeeId.ToString());
                    EmployeeId = long.Parse(InjuryListingData[0].EmployeeId.ToString());
                     
                    ReferenceOtherId = long.Parse(InjuryListingData[0].ReferenceOtherId.ToString());
                    ReferenceCode = InjuryListingData[0].ReferenceCode.ToString();
                    ReferenceName = InjuryListingData[0].ReferenceName.ToString();

                    InjuryConfirmedById = long.Parse(InjuryListingData[0].InjuryConfirmedById.ToString());
                    InjuryConfirmedByName = InjuryListingData[0].InjuryConfirmedByName.ToString();
                    InjuryConfirmedMailId = InjuryListingData[0].InjuryConfirmedMailId.ToString();

                    // IsOther and IsOtherChange tell the page which person lookup applies: the
                    // Other participant type uses the other-type search, all other types use the
                    // employee search.
                    if (InjuryListingData[0].ParticipantSourceTypeId == (long)LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Other)
                    {
                        IsOther = true;
                        IsOtherChange = true;
                    }
                    else
                    {
                        IsOther = false;
                        IsOtherChange = false;
                    }
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
        }

        /// <summary>
        /// Runs the save only when the posted form holds a field named Save and validation passes.
        /// When validation fails, its message is already in TempData, and the final redirect shows
        /// it on the reloaded page.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (Request.Form["Save"].Count > 0 && ValidateforSave())
                {
                    LordeFen.SessionHelper.FrontofficeSession.EmployeeId = EmployeeId;

                    // Any stale error is cleared first, so an ErrorMessage present after
                    // CreateOrUpdateInjury can only come from this save attempt.
                    TempData.Remove("ErrorMessage");
                    await CreateOrUpdateInjury();
                    if (TempData.ContainsKey("ErrorMessage"))
                    {
                        return RedirectToPage("Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField) });
                    }

                    TempData["Message"] = "Save Successfully";

                    await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                                   LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                                   (int)SafetyScreenId.Incident.InjuryListing, "Update", 0, "Id-" + DetailHiddenField + ", Code-" + EmployeeCode, (int)PermissionType.Update, 2023, false);

                    InjuryListingDataList = await InjuryListingCommonObj.GetInjuryListingFields(Convert.ToInt64(DetailHiddenField));
                    
                    return RedirectToPage("Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField) });
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            return RedirectToPage("Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField) });
        }

        /// <summary>
        /// JSON entry point that takes an incident object in the request body, copies it into the
        /// same bound properties the form post uses, and then runs the normal validation and save.
        /// After a successful save it loads data for the incident and sends mail when CheckDsIsNull
        /// returns true. It returns the first table as a JSON array; if nothing was loaded, an
        /// empty table is added, so the caller gets an empty array and Tables[0] always exists.
        /// </summary>
        public async Task<IActionResult> OnPostIncidentInformationNewFromHealth([FromBody] LordeFen.Core.Business.Safety.IncidentBE.IncidentListing incidentListingObj)
        {
            DataSet Result = new DataSet();
            LordeFen.Core.Common.Common common = new LordeFen.Core.Common.Common(strConnectionString);

            try
            {
                // ValidateforSave and CreateOrUpdateInjury read these properties rather than
                // taking parameters, so they must be set before either is called.
                DetailHiddenField = incidentListingObj.Id.ToString();
                EmployeeCode = incidentListingObj.EmployeeCode; 
                PlantId = incidentListingObj.PlantId; 
                IncidentDateTime = incidentListingObj.IncidentDateTime; 
                ReferenceOtherId = incidentListingObj.ReferenceOtherId; 
                InjuryConfirmedById = incidentListingObj.InjuryConfirmedById; 
                InjuryListingDataList = incidentListingObj.InjuryListingGridModel;

                var OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;

                var resultValidationforSave = ValidateforSave();

                if (resultValidationforSave)
                {
                    await CreateOrUpdateInjury();
                    Result = await InjuryListingCommonObj.IncidentInformationNewFromHealth(Convert.ToInt64(DetailHiddenField));
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(Result))
                    {
                        await InjuryListingCommonObj.SendMail(Result, 1);
                    }
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }

            if (Result.Tables.Count == 0)
            {
                Result.Tables.Add();
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(Result.Tables[0]));
        }

        /// <summary>
        /// IsOther is compared with the exact string "false"; any other value, including "False" or
        /// null, takes the other-type lookup. A null EmployeeCode throws on ToString, and the catch
        /// returns an empty JSON string.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode, string IsOther)
        {
            EmployeeSearch employeeSearch = new EmployeeSearch();
            try
            {
                if (IsOther == "false")
                {
                    employeeSearch = (await GetEmployeeDetail(EmployeeCode.ToString()));
                }
                else
                {
                    employeeSearch = (await GetOtherTypeDetails(EmployeeCode.ToString()));
                }

                // The session EmployeeId only changes when a result object comes back; otherwise
                // the earlier value stays.
                LordeFen.SessionHelper.FrontofficeSession.EmployeeId = employeeSearch != null ? employeeSearch.EmployeeId : LordeFen.SessionHelper.FrontofficeSession.EmployeeId;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
            return new JsonResult(employeeSearch);
        }

        /// <summary>
        /// Searches employees by code within the user's organization and location from the session,
        /// and uses the first match. An empty code returns Id 0 and an empty code without querying.
        /// No match returns the entered code with the Id left at its default.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> listEmployeeDetail = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    EmployeeSearchDB employeeSearchDB = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId;

                    List<EmployeeSearch> listEmployees = await employeeSearchDB.GetEmployeeDetails(EmployeeSearchData);
                    listEmployeeDetail = listEmployees;
                    if (listEmployeeDetail != null && listEmployeeDetail.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = listEmployeeDetail[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = listEmployeeDetail[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = listEmployeeDetail[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = listEmployeeDetail[0].ParticipantSourceTypeId;
                        EmployeeSearchData.EmployeeCompanyId = listEmployeeDetail[0].EmployeeCompanyId;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeCode;
                    }
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return EmployeeSearchData;
        }

        /// <summary>
        /// Same contract as GetEmployeeDetail, but searches the benefiter list and maps its Code,
        /// Title and ParticipantSourceType into an EmployeeSearch. EmployeeCompanyId is not filled
        /// on this path.
        /// </summary>
        public async Task<EmployeeSearch> GetOtherTypeDetails(string EmployeeCode)
        {
            EmployeeSearch employeeSearch = new EmployeeSearch();
            List<EmployeeDetails> listEmployeeDetail = new List<EmployeeDetails>();
            EmployeeDetails EmployeeSearchData = new EmployeeDetails();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    employeeSearch.EmployeeId = 0;
                    employeeSearch.EmployeeCode = "";
                }
                else
                {
                    CommonCsrBenefiterMaster CommonCsrBenefiterMaster = new CommonCsrBenefiterMaster(strConnectionString);
                    LordeFen.Core.Business.Safety.IncidentBE.IncidentListing iList = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
                    // The session EmployeeId is set from the EmployeeId of a freshly created
                    // IncidentListing, and that value is then used as the Id in the search
                    // criteria.
                    LordeFen.SessionHelper.FrontofficeSession.EmployeeId = long.Parse(iList.EmployeeId.ToString());

                    EmployeeSearchData.Id = LordeFen.SessionHelper.FrontofficeSession.EmployeeId;
                    EmployeeSearchData.Code = EmployeeCode;
                    EmployeeSearchData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.LocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId;

                    List<EmployeeDetails> listEmployees = await CommonCsrBenefiterMaster.GetAvailableEmployeeDetail(EmployeeSearchData);
                    listEmployeeDetail = listEmployees;
                    if (listEmployeeDetail != null && listEmployeeDetail.Count > 0)
                    {
                        employeeSearch.EmployeeCode = listEmployeeDetail[0].Code;
                        employeeSearch.EmployeeName = listEmployeeDetail[0].Title;
                        employeeSearch.EmployeeId = listEmployeeDetail[0].Id;
                        employeeSearch.ParticipantSourceTypeId = listEmployeeDetail[0].ParticipantSourceType;
                    }
                    else
                    {
                        employeeSearch.EmployeeCode = EmployeeCode;
                    }
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return employeeSearch;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins, putting its message in TempData
        /// and returning false. A null IncidentDateTime formats as an empty string and fails the
        /// date check. A null InjuryListingDataList throws in the loop; both callers catch it.
        /// </summary>
        private bool ValidateforSave()
        {
            if (string.IsNullOrEmpty(EmployeeCode))
            {
                TempData["ErrorMessage"] = "Enter Employee Code";
                return false;
            }
            if (PlantId <= 0)
            {
                TempData["ErrorMessage"] = "Enter Enter Plant";
                return false;
            }
            if (string.IsNullOrEmpty(IncidentDateTime.ToString()))
            {
                TempData["ErrorMessage"] = "Please Enter Date and Time";
                return false;
            }
            foreach (var inputField in InjuryListingDataList)
            {
                string remark = inputField.FieldRemark;
                int fieldType = inputField.FieldTypeId;
                bool IsMandatory = inputField.IsFieldMandatory;

                // Field types 1 and 2 are answered by choosing from a list, so they are checked
                // through FieldListId being positive; every other type is checked through its text
                // response.
                if (fieldType == 1 || fieldType == 2)
                {
                    if (IsMandatory && Convert.ToInt32(inputField.FieldListId) <= 0)
                    {
                        TempData["ErrorMessage"] = "Select Values of " + remark;
                        return false;
                    }
                }
                else
                {
                    if (IsMandatory && string.IsNullOrEmpty(inputField.IncidentFieldResponse))
                    {
                        TempData["ErrorMessage"] = "Enter Values of " + remark;
                        return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Updates the header record and, when UpdateInjury returns a positive value, sends all
        /// custom field responses in one XML string to the field stored procedure. When
        /// DetailHiddenField is empty, the Id keeps its default of 0. Failure sets
        /// TempData["ErrorMessage"] instead of throwing, which is the signal OnPost checks.
        /// </summary>
        private async Task CreateOrUpdateInjury()
        {
            var ReturnValue = 0L;
            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing InjuryListingData = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            try
            {
                if (!string.IsNullOrEmpty(DetailHiddenField))
                {
                    InjuryListingData.Id = Convert.ToInt64(DetailHiddenField);
                }

                InjuryListingData.PlantId = PlantId;
                InjuryListingData.IncidentDateTime = IncidentDateTime;
                InjuryListingData.ReferenceOtherId = ReferenceOtherId;
                InjuryListingData.InjuryConfirmedById = InjuryConfirmedById;

                InjuryListingData.UpdatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;

                ReturnValue = InjuryListingListServiceClient.UpdateInjury(InjuryListingData);

                if (ReturnValue > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    string strXml = null;
                    // Example of the built text: <Table> followed by one line per field, such as
                    // <IncidentField IncidentSetupId = '12' IncidentFieldResponse = 'Yes' />, and
                    // then </Table>. Values are single-quoted attributes, so they go through
                    // ReplaceSpecialChar first.
                    sb.Append("<Table>" + "\r\n");
                    foreach (var inputField in InjuryListingDataList)
                    {
                        int IncidentSetupId = inputField.Id;
                        int fieldType = inputField.FieldTypeId;

                        string strEntityType = "IncidentField";
                        sb.Append("<" + strEntityType + " ");

                        sb.Append("IncidentSetupId = '" + IncidentSetupId.ToString() + "' ");
                        // List-type fields store the chosen item's text, not its Id, as the
                        // response.
                        if (fieldType == 1 || fieldType == 2)
                        {
                            sb.Append("IncidentFieldResponse = '" + ReplaceSpecialChar(inputField.FieldListText) + "' ");
                        }
                        else
                        {
                            sb.Append("IncidentFieldResponse = '" + ReplaceSpecialChar(inputField.IncidentFieldResponse) + "' ");
                        }

                        sb.Append("/>" + "\r\n");
                    }
                    sb.Append("</Table>");
                    strXml = sb.ToString();

                    DataSet dtSet = await clConnObj.getDataSetAsync("[sExamination].[pInjuryListingFieldAdd]", CommandType.StoredProcedure,

                    clConnObj.GetSqlParam("@rIncidentId", SqlDbType.BigInt, InjuryListingData.Id.ToString()),
                    clConnObj.GetSqlParam("@rStrXml", SqlDbType.NVarChar, strXml));

                    return;
                }
                else
                {
                    TempData["ErrorMessage"] = "Error In Updation";

                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error In Updation";
            }
        }

        /// <summary>
        /// Makes text fit inside a quoted XML attribute. It decodes any existing HTML entities
        /// first so they are not escaped twice, then escapes &amp;, &lt;, &gt;, double quote and
        /// single quote, with &amp; handled first so the later entities stay intact. Example:
        /// "a&amp;amp;b" decodes to "a&amp;b" and comes back as "a&amp;amp;b"; "O'Neil" becomes
        /// "O&amp;apos;Neil". Null or empty input returns "".
        /// </summary>
        private static string ReplaceSpecialChar(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            else
            {
                str = System.Web.HttpUtility.HtmlDecode(str);

                str = str.Replace("&", "&amp;");
                str = str.Replace("<", "&lt;");
                str = str.Replace(">", "&gt;");
                str = str.Replace("\"", "&quot;");
                str = str.Replace("'", "&apos;");

                return str;
            }
        }

        /// <summary>
        /// Deletes through a stored procedure whose scalar result is matched against
        /// DatabaseReturnValue. OK writes an audit entry and goes to the Index page. RecordNotFound
        /// and ChildRecordExists each set their own message, and any other value returns to this
        /// page with no message.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            // AllowDelete was set in the constructor from the user's task permissions, so a user
            // without delete rights is sent back before the database is touched.
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Error on Deletion";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField) });
            }
            try
            {
                var ReturnValue = 0;

                // A null or non-numeric DetailHiddenField makes Convert.ToInt64 throw, which the
                // catch turns into the deletion error message.
                var result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pDeleteInjuryListing]", CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Convert.ToInt64(DetailHiddenField).ToString()));
                ReturnValue = Convert.ToInt32(result);
                if (ReturnValue == (int)DatabaseReturnValue.OK)
                {
                    await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                                   LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                               (int)SafetyScreenId.Incident.InjuryListing, "Delete", 0, "Id-" + DetailHiddenField, (int)PermissionType.Update, 2023, false);

                    TempData["Message"] = "Deleted Successsfully";
                    return RedirectToPage("./Index");
                }
                else if (ReturnValue == (int)DatabaseReturnValue.RecordNotFound)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (ReturnValue == (int)DatabaseReturnValue.ChildRecordExists)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on Deletion";
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField.ToString()) });
        }

        /// <summary>
        /// Calls the revise procedure; only a result equal to DatabaseReturnValue.OK sends the
        /// revision mail and goes to the Index page. Other results return to this page without a
        /// message, and an exception sets the updating error.
        /// </summary>
        public async Task<IActionResult> OnPostReviseToDepartment()
        {
            try
            {
                var ReturnValue = 0;

                var result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pReviseToDepartmentInjuryListing]", CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Convert.ToInt64(DetailHiddenField).ToString()));
                ReturnValue = Convert.ToInt32(result);
                if (ReturnValue == (int)DatabaseReturnValue.OK)
                {
                    await InjuryListingCommonObj.SendMailForRevised(Convert.ToInt64(DetailHiddenField));
                    TempData["Message"] = "Revised Successsfully";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on Updating";
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField.ToString()) });
        }

        /// <summary>
        /// Passes the given URL to GetViewURL and returns whatever it gives back as redirectTo,
        /// with success always set to true.
        /// </summary>
        public async Task<JsonResult> OnGetViewURL(string url)
        {
            var result = await InjuryListingCommonObj.GetViewURL(url);
            return new JsonResult(new { success = true, redirectTo = result });
        }

        /// <summary>
        /// The body is read as untyped JSON, and its id property is cast to long to look up the
        /// full path of a site node.
        /// </summary>
        public async Task<IActionResult> OnPostGetSiteFullPath([FromBody] object formData)
        {
            dynamic json = JsonConvert.DeserializeObject(formData.ToString());

            var result = await InjuryListingCommonObj.GetSiteFullPath((long)json.id);
            return new JsonResult(new { data = result });

        }

        /// <summary>
        /// Returns the Text of the first item from CheckSectionisSelected as the data field of the
        /// JSON result.
        /// </summary>
        public async Task<IActionResult> OnPostGetCheckSection(long id)
        {
            var result = await InjuryListingCommonObj.CheckSectionisSelected(id);
            return new JsonResult(new { data = result.FirstOrDefault().Text });

        }

    }
}
