/*
 * Loads, edits and deletes one injury record for a Razor page. GET decodes the Id from the URL,
 * copies the stored record into bound properties, builds a four-level site tree for a dropdown and
 * loads the dynamic field list. POST validates the record, updates the header row, turns the field
 * answers into XML for a stored procedure, sends a confirmation mail and writes an audit entry.
 * Further handlers answer AJAX lookups for employee or other-participant details and for a site's
 * full path, and one deletes the record. The loaded, looked-up or saved employee id is written to
 * FrontofficeSession.EmployeeId.
 */
using LordeFen.SessionHelper;
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Common = LordeFen.Core.Common.Common;
using Configuration = Microsoft.Extensions.Configuration;
using DataConversions = LordeFen.Infrastructure.Application;
using EmployeeBe = LordeFen.Core.Business.Hrm.EmployeeBE;
using IncidentBE = LordeFen.Core.Business.Safety.IncidentBE;
using IncidentDA = LordeFen.Infrastructure.Business.Safety.IncidentDA;
using InjuryListing = LordeFen.Web.Pages.Pages.Safety.Incident.InjuryListing;
using MasterBE = LordeFen.Core.Application.MasterBE;
using Serilog;
using SearchBE = LordeFen.Core.Application.SearchBE;
using UtilityBE = LordeFen.Core.Framework.BaseFrameworkBE.UtilityBE;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.InjuryForm;

[URLDecryption]
[AllowAnonymous]
public class UpdateModel : MasterPageModel
{
    /// <summary>
    /// The constructor sets this from configuration through getconnectionstring, not from the
    /// injected options. Every data helper below is built from it.
    /// </summary>
    private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString;
    private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionStringSafety;
    /// <summary>
    /// This is assigned last in the constructor, so InjuryFormCommonObj and InjuryListingCommonObj
    /// only get a configuration once construction has finished.
    /// </summary>
    public readonly Configuration.IConfiguration Configuration;

    public string ScreenName { get; set; }

    public bool AllowEdit { get; set; }

    /// <summary>
    /// OnPostDelete checks this and answers Forbid when it is false.
    /// </summary>
    public bool AllowDelete { get; set; }

    [BindProperty]
    public string DynamicLable1 { get; set; }

    [BindProperty]
    public string DynamicLable2 { get; set; }

    [BindProperty]
    public string DynamicScreenName { get; set; }

    [BindProperty]
    public bool IsOther { get; set; }

    /// <summary>
    /// AssignValuesToControls always sets this together with IsOther, from the same participant
    /// source type check.
    /// </summary>
    [BindProperty]
    public bool IsOtherChange { get; set; }

    [BindProperty]
    public bool IsCompanyShow { get; set; }

    // EmployeeDetails

    [BindProperty]
    public long EmployeeId { get; set; }

    [BindProperty]
    public string EmployeeCode { get; set; }

    [BindProperty]
    public string EmployeeName { get; set; }

    [BindProperty]
    public int LogStatusId { get; set; }


    // Master Properties
    [BindProperty]
    public string DetailHiddenField { get; set; }

    [BindProperty]
    public string DeleteHiddenField { get; set; }

    /// <summary>
    /// OnGet first sets this to the decoded page Id. AssignValuesToControls then replaces it with
    /// the record's SourceId when a row is found.
    /// </summary>
    [BindProperty]
    public string SourceIdHiddenField { get; set; }

    /// <summary>
    /// These are the dynamic question rows. They are posted back with the form, checked by
    /// ValidateforSave, written out as XML by CreateOrUpdateInjury, and fetched again after a
    /// successful save.
    /// </summary>
    [BindProperty]
    public List<IncidentFormGridModel> InjuryFormDataList { get; set; }

    /// <summary>
    /// This holds the site, division, department and unit tree built by ConvertToSiteDropdown from
    /// the flat site rows.
    /// </summary>
    [BindProperty]
    public List<DropdownItem> SiteDropDownData { get; set; }
    [BindProperty]
    public long PlantId { get; set; }
    [BindProperty]
    public DateTime? IncidentDateTime { get; set; }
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
    [BindProperty]
    public bool isEnableControls { get; set; }

    /// <summary>
    /// The property is expression-bodied, so each access creates a new clConn. The stored procedure
    /// call and each GetSqlParam call therefore work on separate instances.
    /// </summary>
    public Core.Common.clConn clConnObj => new(strConnectionString);

    public LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB commonUtilityDB => new(strConnectionString);

    /// <summary>
    /// Each access builds a new helper from both connection strings and the configuration. Nothing
    /// is cached between calls.
    /// </summary>
    public InjuryFormCommon InjuryFormCommonObj
    {
        get { return new InjuryFormCommon(strConnectionString, strConnectionStringSafety, Configuration); }
    }

    public InjuryListing.InjuryListingCommon InjuryListingCommonObj
    {
        get { return new InjuryListing.InjuryListingCommon(strConnectionString, strConnectionStringSafety, Configuration); }
    }

    IncidentDA.InjuryFormDB InjuryFormListServiceClient
    {
        get { return new IncidentDA.InjuryFormDB(strConnectionString); }
    }

    IncidentDA.InjuryListingDB InjuryListingListServiceClient
    {
        get { return new IncidentDA.InjuryListingDB(strConnectionString); }
    }

    /// <summary>
    /// Order matters here: the connection strings must be set before SetScreenTitle uses
    /// strConnectionString. Permissions are read once for each request, when the page model is
    /// created.
    /// </summary>
    public UpdateModel(Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> _strConnectionString,
        Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Configuration.IConfiguration configuration)
        : base(httpContextAccessor, _strConnectionString)
    {
        strConnectionString = getconnectionstring(configuration);
        strConnectionStringSafety = getconnectionstringSaftey(configuration);

        ScreenName = SetScreenTitle(BaseFrameworkBE.SafetyScreenId.Incident.InjuryForm, strConnectionString);

        GetPermission();
        Configuration = configuration;
    }

    /// <summary>
    /// Both flags come from the same task id and differ only in the permission type asked for,
    /// Update or Delete.
    /// </summary>
    private void GetPermission()
    {
        AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Incident.InjuryForm, BaseFrameworkBE.PermissionType.Update);
        AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Incident.InjuryForm, BaseFrameworkBE.PermissionType.Delete);
    }

    #region "GET Methods"

    /// <summary>
    /// The Id arrives encoded and is decoded first. A value that is not numeric makes
    /// Convert.ToInt64 throw; the error is logged and the page renders empty. An Id of 0 or less
    /// loads nothing and leaves isEnableControls false.
    /// </summary>
    public async Task OnGet(string Id)
    {
        try
        {
            Id = LordeFen.Core.Common.Common.Decode(Id);
            if (Convert.ToInt64(Id) > 0)
            {
                isEnableControls = true;
                IncidentBE.IncidentListing searchInjuryFormList = new IncidentBE.IncidentListing();
                searchInjuryFormList.Id = Convert.ToInt64(Id);
                // The store location of the signed-in user is added to the search, so the lookup
                // is limited to that location.
                searchInjuryFormList.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;

                SourceIdHiddenField = Id;
                // This blocks on the task with .Result instead of awaiting it. An exception here
                // ends the whole load through the catch below.
                List<MasterBE.SafetySiteModel> data = InjuryListingCommonObj.GetSiteDropdown().Result;
                SiteDropDownData = ConvertToSiteDropdown(data);

                // The record is read before the field list. Both use the same decoded Id, not the
                // SourceId that may replace it.
                AssignValuesToControls(searchInjuryFormList);
                InjuryFormDataList = await InjuryFormCommonObj.GetInjuryFormFields(Convert.ToInt64(Id));
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }

    #region "Site Dropdown Methods"

    /// <summary>
    /// Flat rows, each holding site, division, department and unit columns, are grouped level by
    /// level into a tree. Each level groups by both id and name, so one id with two different names
    /// gives two sibling nodes. Example rows (S1,D1,Dep1,U1), (S1,D1,Dep1,U2) and (S1,D1,Dep2,0)
    /// give one site with one division, holding Dep1 with two units and Dep2 with none. Sites,
    /// divisions and departments are added whatever their ids. A null list throws.
    /// </summary>
    public List<DropdownItem> ConvertToSiteDropdown(List<MasterBE.SafetySiteModel> sites)
    {
        var groupedSites = from s in sites
                           group s by new { s.SiteId, s.SiteName };

        List<DropdownItem> siteDropDownData = new List<DropdownItem>();

        foreach (var siteGroup in groupedSites)
        {
            var site = new DropdownItem
            {
                Label = siteGroup.Key.SiteName,
                Value = siteGroup.Key.SiteId.ToString(),
                Children = new List<DropdownItem>()  // Initialize Children here
            };

            var divisions = from d in siteGroup
                            group d by new { d.DivisionId, d.DivisionName };

            foreach (var divisionGroup in divisions)
            {
                var division = new DropdownItem
                {
                    Label = divisionGroup.Key.DivisionName,
                    Value = divisionGroup.Key.DivisionId.ToString(),
                    Children = new List<DropdownItem>()  // Initialize Children here
                };

                var departments = from dep in divisionGroup
                                  group dep by new { dep.DepartmentId, dep.DepartmentName };

                foreach (var departmentGroup in departments)
                {
                    var department = new DropdownItem
                    {
                        Label = departmentGroup.Key.DepartmentName,
                        Value = departmentGroup.Key.DepartmentId.ToString(),
                        Children = new List<DropdownItem>()  // Initialize Children here
                    };

                    var units = from u in departmentGroup
                                group u by new { u.UnitId, u.UnitName };

                    foreach (var unitGroup in units)
                    {
                        // Rows with UnitId 0 or less only stand for a department that has no unit,
                        // so no leaf node is added for them and that department keeps an empty
                        // Children list.
                        if (unitGroup.Key.UnitId > 0)
                        {
                            var unit = new DropdownItem
                            {
                                Label = unitGroup.Key.UnitName,
                                Value = unitGroup.Key.UnitId.ToString(),
                                Children = new List<DropdownItem>()  // Initialize Children here
                            };

                            department.Children.Add(unit);
                        }
                    }

                    division.Children.Add(department);
                }

                site.Children.Add(division);
            }

            siteDropDownData.Add(site);
        }

        return siteDropDownData;
    }

    #endregion




    #region "Methods for Assign values to Controls"

    /// <summary>
    /// The record is fetched by Id and store location, and only the first row is used. An empty
    /// result leaves every property unchanged. The fields are copied one after another, so a null
    /// value that makes ToString throw stops the copy at that field; the error is logged and the
    /// remaining properties stay at their defaults.
    /// </summary>
    private void AssignValuesToControls(IncidentBE.IncidentListing InjuryFormListData)
    {
        try
        {
            List<IncidentBE.IncidentListing> InjuryFormListItem =
            InjuryFormListServiceClient.GetInjuryFormList(InjuryFormListData);

            if (InjuryFormListItem.Count >= 1)
            {
                SourceIdHiddenField = null;
                DetailHiddenField = InjuryFormListItem[0].Id.ToString();
                // This replaces the decoded page Id that OnGet stored, so later posts carry the
                // record's SourceId.
                SourceIdHiddenField = InjuryFormListItem[0].SourceId.ToString();
                EmployeeCode = InjuryFormListItem[0].EmployeeCode.ToString();
                EmployeeName = InjuryFormListItem[0].EmployeeName.ToString();
                LogStatusId = Convert.ToInt32(InjuryFormListItem[0].LogStatusId.ToString());

                PlantId = long.Parse(InjuryFormListItem[0].PlantId.ToString());
                IncidentDateTime = InjuryFormListItem[0].IncidentDateTime;
                // The loaded employee is stored in the same session slot that OnPost and
                // OnGetEmployeeDetails write.
                SessionHelper.FrontofficeSession.EmployeeId = long.Parse(InjuryFormListItem[0].EmployeeId.ToString());
                EmployeeId = long.Parse(InjuryFormListItem[0].EmployeeId.ToString());
                ReferenceOtherId = long.Parse(InjuryFormListItem[0].ReferenceOtherId.ToString());
                ReferenceCode = InjuryFormListItem[0].ReferenceCode.ToString();
                ReferenceName = InjuryFormListItem[0].ReferenceName.ToString();
                InjuryConfirmedById = long.Parse(InjuryFormListItem[0].InjuryConfirmedById.ToString());
                InjuryConfirmedByName = InjuryFormListItem[0].InjuryConfirmedByName.ToString();
                InjuryConfirmedMailId = InjuryFormListItem[0].InjuryConfirmedMailId.ToString();

                // Only a ParticipantSourceTypeId of 1009 sets both flags to true. Every other
                // value clears both.
                if (InjuryFormListItem[0].ParticipantSourceTypeId == 1009)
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
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }



    #endregion

    #endregion

    #region "OnPost Methods"

    /// <summary>
    /// The handler only acts when the form has a Save field and validation passes. Otherwise, and
    /// on any exception, it redirects to Update with the Id encoded again, and any TempData message
    /// is shown there. A successful save returns Page() directly, after the field list has been
    /// fetched again. CreateOrUpdateInjury rethrows its errors, so a failed update skips the mail
    /// and the audit entry.
    /// </summary>
    public async Task<IActionResult> OnPost()
    {
        try
        {
            if ((Request.Form["Save"].Count > 0) && (ValidateforSave() == true))
            {
                // The posted employee is stored in the session before the update, in the same slot
                // that the load and lookup handlers use.
                SessionHelper.FrontofficeSession.EmployeeId = EmployeeId;
                await CreateOrUpdateInjury();
                long id = Convert.ToInt64(DetailHiddenField);
                await InjuryFormCommonObj.SendMailForConfirmation(EmployeeId, id, 0, SecuritySession.UserProfile.LocationId);
                TempData["Message"] = "Save Successfully";
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Incident.InjuryForm,
                    UtilityBE.Operation.Update.ToString(), 0, "Id-" + DetailHiddenField + ", Code-" + EmployeeCode, (int)UtilityBE.SourceType.WEB,
                    2023, false, false);

                InjuryFormDataList = await InjuryFormCommonObj.GetInjuryFormFields(Convert.ToInt64(DetailHiddenField));
                return Page();
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Some Error Occur";
        }

        return RedirectToPage("Update", new
        {
            Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField) 
        });
    }


    /// <summary>
    /// IsOther is compared with the exact string "false". Any other value, including "False" or
    /// null, goes to the other-participant lookup. A null EmployeeCode throws on ToString, and the
    /// handler returns an empty JSON string instead.
    /// </summary>
    public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode, string IsOther)
    {
        SearchBE.EmployeeSearch employeeSearchData = new SearchBE.EmployeeSearch();
        try
        {
            if (IsOther == "false")
            {
                SearchBE.EmployeeSearch data = await GetEmployeeDetail(EmployeeCode.ToString());
                employeeSearchData = data;
            }
            else
            {
                SearchBE.EmployeeSearch data = await GetOtherTypeDetails(EmployeeCode.ToString());
                employeeSearchData = data;
            }

            // Both helpers create their result object before the lookup, so the fallback to the
            // old session value is only reached if they return null.
            SessionHelper.FrontofficeSession.EmployeeId = employeeSearchData != null ? employeeSearchData.EmployeeId : SessionHelper.FrontofficeSession.EmployeeId;
        }
        catch (Exception exception)
        {
            Log.Error(exception, exception.Message);
            return new JsonResult("");
        }

        return new JsonResult(employeeSearchData);
    }

    /// <summary>
    /// An empty code returns at once with EmployeeId 0 and an empty code. Otherwise the search uses
    /// the code, the user's org and EmployeeLocationId 0. The first match is copied over; with no
    /// match, only the code typed in is echoed back. On an exception, the partly filled object is
    /// returned after logging.
    /// </summary>
    public async Task<SearchBE.EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
    {
        List<SearchBE.EmployeeSearch> employeeData = new List<SearchBE.EmployeeSearch>();
        SearchBE.EmployeeSearch EmployeeSearchData = new SearchBE.EmployeeSearch();
        try
        {
            if (EmployeeCode == string.Empty)
            {
                EmployeeSearchData.EmployeeId = 0;
                EmployeeSearchData.EmployeeCode = "";
            }
            else
            {
                DataConversions.SearchDA.EmployeeSearchDB employeeSearchClient =
                    new DataConversions.SearchDA.EmployeeSearchDB(strConnectionString);

                EmployeeSearchData.EmployeeCode = EmployeeCode;
                EmployeeSearchData.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                EmployeeSearchData.EmployeeLocationId = 0;

                employeeData = await employeeSearchClient.GetEmployeeDetails(EmployeeSearchData);
                if (employeeData != null && employeeData.Count > 0)
                {
                    EmployeeSearchData.EmployeeCode = employeeData[0].EmployeeCode;
                    EmployeeSearchData.EmployeeName = employeeData[0].EmployeeName;
                    EmployeeSearchData.EmployeeId = employeeData[0].Id;
                    EmployeeSearchData.ParticipantSourceTypeId = employeeData[0].ParticipantSourceTypeId;
                    EmployeeSearchData.EmployeeCompanyId = employeeData[0].EmployeeCompanyId;
                }
                else
                {
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return EmployeeSearchData;
    }

    /// <summary>
    /// This follows the same pattern as GetEmployeeDetail but searches the CsrBenefiterMaster
    /// lookup, scoped to the user's org and location. Title is mapped to EmployeeName, and
    /// ParticipantSourceType to ParticipantSourceTypeId.
    /// </summary>
    public async Task<SearchBE.EmployeeSearch> GetOtherTypeDetails(string EmployeeCode)
    {
        SearchBE.EmployeeSearch employeeSearchData = new SearchBE.EmployeeSearch();
        List<EmployeeBe.EmployeeDetails> employeeData = new List<EmployeeBe.EmployeeDetails>();
        EmployeeBe.EmployeeDetails actionTakenDetails = new EmployeeBe.EmployeeDetails();
        try
        {
            if (EmployeeCode == string.Empty)
            {
                employeeSearchData.EmployeeId = 0;
                employeeSearchData.EmployeeCode = "";
            }
            else
            {
                Hrm.Employee.CsrBenefiterMaster.CommonCsrBenefiterMaster commonCsrBenefiterMaster =
                    new Hrm.Employee.CsrBenefiterMaster.CommonCsrBenefiterMaster(strConnectionString);

                IncidentBE.IncidentListing searchDataList = new IncidentBE.IncidentListing();

                SessionHelper.FrontofficeSession.EmployeeId = long.Parse(searchDataList.EmployeeId.ToString());

                actionTakenDetails.Id = SessionHelper.FrontofficeSession.EmployeeId;
                actionTakenDetails.Code = EmployeeCode;
                actionTakenDetails.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                actionTakenDetails.LocationId = SessionHelper.SecuritySession.UserProfile.LocationId;

                employeeData = await commonCsrBenefiterMaster.GetAvailableEmployeeDetail(actionTakenDetails);
                if (employeeData != null && employeeData.Count > 0)
                {
                    employeeSearchData.EmployeeCode = employeeData[0].Code;
                    employeeSearchData.EmployeeName = employeeData[0].Title;
                    employeeSearchData.EmployeeId = employeeData[0].Id;
                    employeeSearchData.ParticipantSourceTypeId = employeeData[0].ParticipantSourceType;
                }
                else
                {
                    employeeSearchData.EmployeeCode = EmployeeCode;
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return employeeSearchData;
    }

    /// <summary>
    /// The checks run in order, and the first one that fails sets TempData and returns false. A
    /// null IncidentDateTime is allowed. A null InjuryFormDataList makes the loop throw, and
    /// OnPost's catch handles that.
    /// </summary>
    private bool ValidateforSave()
    {
        if (string.IsNullOrEmpty(EmployeeCode) == true)
        {
            TempData["ErrorMessage"] = "Enter Employee Code";
            return false;
        }

        if(IncidentDateTime.HasValue)
        {
            var formDate = IncidentDateTime.Value;
            var currentDate = DateTime.Now;

            // Compare only the date part
            if (formDate.Date > currentDate.Date)
            {
                TempData["ErrorMessage"] = "Future date is not allowed in injury date";
                return false;
            }
        }


        foreach (var item in InjuryFormDataList)
        {
            
            var fieldRemark = item.FieldRemark;
            var fieldTypeId = item.FieldTypeId;
            var isMandatory = item.IsFieldMandatory;
            // Field types 1 and 2 are list fields and need a FieldListId above 0. Other types need
            // a response that is not empty. Example: a mandatory list field with FieldListId 0
            // fails with "Select Values of " followed by its FieldRemark.
            if ((fieldTypeId == 1 || fieldTypeId == 2) && (isMandatory && Convert.ToInt32(item.FieldListId) <= 0))
            {
                TempData["ErrorMessage"] = "Select Values of " + fieldRemark;
                return false;
            }
            else if ((fieldTypeId != 1 && fieldTypeId != 2) &&
              (isMandatory && (item.IncidentFieldResponse == null || item.IncidentFieldResponse == "")))
            {
                TempData["ErrorMessage"] = "Enter Values of " + fieldRemark;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The header is built from the bound properties. InjuryConfirmedById is taken from the current
    /// user's UserSourceId, not from the bound InjuryConfirmedById. Errors are logged and rethrown
    /// so that OnPost's catch sets the generic message.
    /// </summary>
    private async Task CreateOrUpdateInjury()
    {
        long ret = 0;

        IncidentBE.IncidentListing InjurySetup = new IncidentBE.IncidentListing();

        try
        {
            // Id stays 0 when DetailHiddenField is empty. In that case the field XML is skipped
            // and the "Error In Updation" message is set.
            if (!string.IsNullOrEmpty(DetailHiddenField)) InjurySetup.Id = Convert.ToInt64(DetailHiddenField);

            InjurySetup.PlantId = PlantId;
            InjurySetup.IncidentDateTime = IncidentDateTime;
            InjurySetup.ReferenceOtherId = ReferenceOtherId;

            InjurySetup.InjuryConfirmedById = SecuritySession.UserProfile.UserSourceId;


            InjurySetup.UpdatedUserId = SecuritySession.UserProfile.UserId;


            ret = InjuryListingListServiceClient.UpdateInjury(InjurySetup);

            if (InjurySetup.Id > 0)
            {
                // One IncidentField element is written for each grid row, inside a Table root.
                // IncidentSetupId is the row's own Id. List types write the chosen FieldListText
                // and other types write the typed response. For example, the text A & B becomes
                // IncidentFieldResponse = 'A &amp; B'.
                var strXml = new StringBuilder();
                string xmlData = null;

                strXml.Append("<Table>\r\n");
                foreach (IncidentFormGridModel items in InjuryFormDataList)
                {
                    var id = items.Id;
                    var fieldTypeId = items.FieldTypeId;
                    var tableName = "IncidentField";


                    strXml.Append("<" + tableName + " ");
                    strXml.Append("IncidentSetupId = '" + id.ToString() + "' ");
                   
                    if (fieldTypeId == 1 || fieldTypeId == 2) //list
                    {
                        strXml.Append("IncidentFieldResponse = '" + ReplaceSpecialChar(items.FieldListText) + "' ");
                    }
                    else
                    {
                        strXml.Append("IncidentFieldResponse = '" + ReplaceSpecialChar(items.IncidentFieldResponse) + "' ");
                    }
                    strXml.Append("/>\r\n");
                }

                strXml.Append("</Table>");

                xmlData = strXml.ToString();
                // The incident id and the whole XML are passed as two parameters. The returned
                // data set is not read.
                var dsInjuryUpdate =
                await clConnObj.getDataSetAsync("[sExamination].[pInjuryFieldAdd]",
                CommandType.StoredProcedure,
                new[]
                {
                    clConnObj.GetSqlParam("@rIncidentId", SqlDbType.BigInt,InjurySetup.Id.ToString()),
                    clConnObj.GetSqlParam("@rStrXml", SqlDbType.NVarChar,xmlData),
                });
            }
            else
            {
                TempData["ErrorMessage"] = "Error In Updation";
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            throw;
        }
    }
    /// <summary>
    /// HtmlDecode runs first, so text that is already encoded, such as &amp;amp;, is escaped only
    /// once. The &amp; sign must be replaced first; otherwise the ampersands added by the later
    /// replacements would be escaped again. Null or empty input gives "". Example: O'Neil &lt;b&gt;
    /// becomes O&amp;apos;Neil &amp;lt;b&amp;gt;.
    /// </summary>
    private static string ReplaceSpecialChar(string str)
    {
        if (string.IsNullOrEmpty(str)) return "";

        str = System.Web.HttpUtility.HtmlDecode(str);
        str = str.Replace("&", "&amp;");
        str = str.Replace("<", "&lt;");
        str = str.Replace(">", "&gt;");
        str = str.Replace("\"", "&quot;");
        str = str.Replace("'", "&apos;");

        return str;
    }

    #endregion

    #region "OnPostDelete"
    /// <summary>
    /// Without Delete permission the handler answers Forbid before any database call. The scalar
    /// result of the procedure is turned into an int. A result of 1 writes the audit entry and
    /// redirects to Index. Other results fall through to a redirect back to this record; values
    /// other than 0 and -101 set no message.
    /// </summary>
    public async Task<IActionResult> OnPostDelete()
    {
        if (!AllowDelete)
        {
            return Forbid();
        }

        try
        {
            int ret = 0;
            string rtn = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pDeleteInjuryListing]",
            CommandType.StoredProcedure,
            new[]
            {
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,
                Convert.ToInt64(DetailHiddenField).ToString()),
            });
            // Convert.ToInt32 throws on text that is not numeric. The catch then sets the generic
            // deletion error.
            ret = Convert.ToInt32(rtn);

            if (ret == 1)
            {
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Incident.InjuryForm,
                    UtilityBE.Operation.Delete.ToString(), 0, "Id-" + DetailHiddenField, (int)UtilityBE.SourceType.WEB, 2023, false, false);

                TempData["Message"] = "Deleted Successsfully";
                return RedirectToPage("./Index");
            }
            else if (ret == 0)
            {
                TempData["ErrorMessage"] = "Error on Deletion";
            }
            else if (ret == -101) //referenced in other tables
            {
                TempData["ErrorMessage"] = "Record referred can not be deleted";
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Error on Deletion";
        }

        return RedirectToPage("./Update", new
        {
            Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField.ToString())
        });
    }

    #endregion

    #region Post : Get site full path
    /// <summary>
    /// The raw body is parsed with Newtonsoft into a dynamic object, and its id property is cast to
    /// long. This handler has no try/catch, so a missing or non-numeric id propagates as an
    /// exception. The site is returned wrapped in a data property.
    /// </summary>
    public async Task<IActionResult> OnPostGetSiteFullPath([FromBody] object formData)
    {
        dynamic jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject(formData.ToString());
        MasterBE.SafetySiteModel result = await InjuryListingCommonObj.GetSiteFullPath((long)jsonObject.id);

        return new JsonResult(new
        {
            data = result
        });
    }
    #endregion
    /// <summary>
    /// A node of the site tree. Value holds the numeric id as text. ConvertToSiteDropdown always
    /// gives Children a list, which is empty for leaves.
    /// </summary>
    public class DropdownItem
    {
        public string Label { get; set; }
        public string Value { get; set; }
        public List<DropdownItem> Children { get; set; }
    }

}
