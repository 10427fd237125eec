/*
 * Lets a user create, edit, copy and delete one employee record made of a master row plus job,
 * personal, communication and vaccine details. OnGet fills every dropdown through LoadDropDown,
 * then, for an encoded employee id, loads the master row and each detail set through
 * GetEmployeeDetailData. Later loaders in that chain override fields set earlier. OnPost checks
 * permission and ValidateForSave, then CreateOrUpdateEmployee writes the master row before the
 * detail saves and redirects back to the same employee. hfEmployeeId carries the record between
 * requests: zero means a new employee and a positive value an existing one. Named GET handlers
 * serve JSON lookups to the page.
 */
using System.Data;
using LazyCache;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeAllDetail
{
    /// <summary>
    /// Inherits from MasterPageModel, whose constructor takes the HTTP context accessor and
    /// connection options; the _httpContextAccessor that ChangeFileLocation passes on,
    /// SetScreenTitle and getconnectionstring are all reached through that base.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The constructor overwrites this with getconnectionstring(configuration), so the injected
        /// options go only to the base constructor. Every database helper on this page (DBObject,
        /// clConnObj, SecurityServiceClient, ScreenValidationDB, CommonUtilityDB) is built from the
        /// replaced value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;
        private readonly IWebHostEnvironment env;
        public string ScreenName { get; set; }
        /// <summary>
        /// These permission flags are not bound from the form. GetPermission recomputes them in the
        /// constructor on every request, so OnPost and OnPostDelete check the current user's rights
        /// rather than anything posted back.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowRead { get; set; }

        /// <summary>
        /// Each SelectListItem list below is refilled by LoadDropDown on every GET and before every
        /// re-render in OnPost. A list stays null when its result table comes back empty, because
        /// DatasetTolist returns null rather than an empty list.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> GenderList { get; set; }
        [BindProperty]
        public List<SelectListItem> EmpStatus { get; set; }
        [BindProperty]
        public List<SelectListItem> WorkLocationList { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentList { get; set; }
        [BindProperty]
        public List<SelectListItem> DesignationList { get; set; }
        [BindProperty]
        public List<SelectListItem> EmployeeTypeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> EmployeeSubType { get; set; }
        [BindProperty]
        public List<SelectListItem> Grade { get; set; }
        [BindProperty]
        public List<SelectListItem> Company { get; set; }
        [BindProperty]
        public List<SelectListItem> ContractorSubBussiness { get; set; }
        [BindProperty]
        public List<SelectListItem> TargetGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ProcessType { get; set; }
        [BindProperty]
        public List<SelectListItem> Skill { get; set; }
        [BindProperty]
        public List<SelectListItem> EmployeeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> LegalEntity { get; set; }
        [BindProperty]
        public List<SelectListItem> JobTitle { get; set; }
        [BindProperty]
        public List<SelectListItem> MedicalCov { get; set; }
        [BindProperty]
        public List<SelectListItem> DesigPos { get; set; }
        [BindProperty]
        public List<SelectListItem> ColorVision { get; set; }
        [BindProperty]
        public List<SelectListItem> BloodGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> MaritalStatus { get; set; }
        [BindProperty]
        public List<SelectListItem> Religion { get; set; }
        [BindProperty]
        public List<SelectListItem> Nationality { get; set; }
        [BindProperty]
        public List<SelectListItem> Qualification { get; set; }
        /// <summary>
        /// Header display values set by AssignValueToControl. CodeT shows the temporary code when
        /// the record is a temporary registration and the permanent code otherwise.
        /// </summary>
        [BindProperty]
        public string CodeT { get; set; }
        [BindProperty]
        public string ReferenceCode { get; set; }
        [BindProperty]
        public string btnBackUrl { get; set; }
        /// <summary>
        /// Visibility and mandatory flags for the Company and Contractor inputs. Only
        /// AssignScreenValidation sets them on GET; on a POST that re-renders the page they hold
        /// whatever the form posted back.
        /// </summary>
        [BindProperty]
        public bool IsCompanyShow { get; set; }
        [BindProperty]
        public bool IsCompanyMandatory { get; set; }
        [BindProperty]
        public bool IsContractorShow { get; set; }
        [BindProperty]
        public bool IsContractorMandatory { get; set; }
        [BindProperty]
        public string IdMark1 { get; set; }
        [BindProperty]
        public string IdMark2 { get; set; }
        [BindProperty]
        public string NameT { get; set; }
        [BindProperty]
        public string DisableCertLabel { get; set; }
        [BindProperty]
        public string DisableLabel { get; set; }
        /// <summary>
        /// TempCode is the temporary-registration code. It is sent as "" when null, and
        /// ValidateForSave requires it only for a temporary, non-copied record when codes are not
        /// generated automatically.
        /// </summary>
        [BindProperty]
        public string TempCode { get; set; }
        /// <summary>
        /// Permanent employee code as typed or loaded. CreateOrUpdateEmployee trims it into the
        /// record's Code and compares it with FindCodeOld, which is read from the database just
        /// before an update, to decide whether stored documents must move to a folder named after
        /// the new code.
        /// </summary>
        [BindProperty]
        public string FindCode { get; set; }
        [BindProperty]
        public string FindCodeOld { get; set; }
        [BindProperty]
        public string FirstName { get; set; }
        [BindProperty]
        public string MiddleName { get; set; }
        [BindProperty]
        public string LastName { get; set; }
        /// <summary>
        /// Dates travel as text on this page. Loaders format them dd/MM/yyyy, and saves parse them
        /// back with Convert.ToDateTime, which uses the current culture and turns a null string
        /// into DateTime.MinValue. The save methods rely on that to fall back to their placeholder
        /// dates.
        /// </summary>
        [BindProperty]
        public string DOB { get; set; }
        [BindProperty]
        public string RawMaterial { get; set; }
        [BindProperty]
        public string DangerousProcess { get; set; }
        [BindProperty]
        public string HazardousProcess { get; set; }
        [BindProperty]
        public string Contractor { get; set; }
        /// <summary>
        /// Parsed on save only when EmployeeTypeId is non-zero; otherwise DateTime.MinValue is
        /// stored, which GetEmployeeJobDetaileData shows again as blank.
        /// </summary>
        [BindProperty]
        public string ActiveUpto { get; set; }
        [BindProperty]
        public string EPFNumber { get; set; }
        [BindProperty]
        public string EISNumber { get; set; }
        [BindProperty]
        public string LeavingDate { get; set; }
        [BindProperty]
        public string LeavingReason { get; set; }
        [BindProperty]
        public string DOJ { get; set; }
        [BindProperty]
        public string EmpCode { get; set; }
        [BindProperty]
        public string RepManager { get; set; }
        [BindProperty]
        public string JobDesc { get; set; }
        [BindProperty]
        public string MedicalDate { get; set; }
        [BindProperty]
        public string UID { get; set; }
        [BindProperty]
        public string IdFamilyDoctor { get; set; }
        [BindProperty]
        public string IdFamilyDoctorContact { get; set; }
        [BindProperty]
        public string FamilyDoctorAdd { get; set; }
        [BindProperty]
        public string FamilyDoctorAddress2 { get; set; }
        [BindProperty]
        public string FamilyDoctorAddress3 { get; set; }
        [BindProperty]
        public string DisabilityText { get; set; }
        /// <summary>
        /// Text such as "33 Year(s) 7 Month(s)", produced by CalculateAge when a stored birth date
        /// is loaded; it is never sent back to the database.
        /// </summary>
        [BindProperty]
        public string Age { get; set; }
        [BindProperty]
        public string DisabilityCertText { get; set; }
        [BindProperty]
        public string FirstAidTrainingDate { get; set; }
        [BindProperty]
        public string FireTrainingDate { get; set; }
        [BindProperty]
        public string RandomFirstAidDate { get; set; }
        [BindProperty]
        public string FirstAidTrainingDueDate { get; set; }
        [BindProperty]
        public string CompanyPhoneNo { get; set; }
        [BindProperty]
        public string ExtensionNo { get; set; }
        [BindProperty]
        public string CompanyEmail { get; set; }
        [BindProperty]
        public string PersonalEmail { get; set; }
        [BindProperty]
        public string DesignationName { get; set; }
        [BindProperty]
        public string MobileNo { get; set; }
        /// <summary>
        /// Address fields use three prefixes that CreateOrUpdateCommunication and
        /// GetFullEmployeeCommunicationDetails map one-to-one: LA to the Present address, PA to the
        /// Permanent address and EA to the Emergency address.
        /// </summary>
        [BindProperty]
        public string LAAddress1 { get; set; }
        [BindProperty]
        public string PAAddress1 { get; set; }
        [BindProperty]
        public string EAAddress1 { get; set; }
        [BindProperty]
        public string LAAddress2 { get; set; }
        [BindProperty]
        public string PAAddress2 { get; set; }
        [BindProperty]
        public string EAAddress2 { get; set; }
        [BindProperty]
        public string LAAddress3 { get; set; }
        [BindProperty]
        public string PAAddress3 { get; set; }
        [BindProperty]
        public string EAAddress3 { get; set; }
        [BindProperty]
        public string LACity { get; set; }
        [BindProperty]
        public string PACity { get; set; }
        [BindProperty]
        public string EACity { get; set; }
        [BindProperty]
        public string LAState { get; set; }

        [BindProperty]
        public string PAState { get; set; }
        [BindProperty]
        public string EAState { get; set; }
        [BindProperty]
        public string LACountry { get; set; }
        [BindProperty]
        public string PACountry { get; set; }
        [BindProperty]
        public string EACountry { get; set; }
        [BindProperty]
        public string LAPincode { get; set; }
        [BindProperty]
        public string PAPincode { get; set; }
        [BindProperty]
        public string EAPincode { get; set; }
        [BindProperty]
        public string LAContactNo { get; set; }
        [BindProperty]
        public string PAContactNo { get; set; }
        [BindProperty]
        public string EAContactNo { get; set; }
        /// <summary>
        /// Either a data:image/jpg;base64 URI built by AssignValueToControl or null when no usable
        /// image is stored.
        /// </summary>
        [BindProperty]
        public string EmployeePhoto { get; set; }
        [BindProperty]
        public int GenderId { get; set; }
        [BindProperty]
        public long RepEmployeeId { get; set; }
        /// <summary>
        /// Key of the employee being edited, round-tripped through the form. Zero selects the
        /// create path and the Create permission; a positive value selects update and the Update
        /// permission. It is also the id used in every redirect back to this page.
        /// </summary>
        [BindProperty]
        public long hfEmployeeId { get; set; }
        [BindProperty]
        public int ContractorId { get; set; }
        [BindProperty]
        public int ReligionId { get; set; }
        [BindProperty]
        public int NationalityId { get; set; }
        [BindProperty]
        public int QualificationId { get; set; }
        [BindProperty]
        public int BloodGroupId { get; set; }
        [BindProperty]
        public int MaritalStatusId { get; set; }
        [BindProperty]
        public int ColorVisionId { get; set; }
        [BindProperty]
        public int EmpStatusId { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public int WorkLocId { get; set; }
        [BindProperty]
        public int DesignationId { get; set; }
        [BindProperty]
        public int EmployeeTypeGroupId { get; set; }
        [BindProperty]
        public int EmployeeTypeId { get; set; }
        [BindProperty]
        public int EmployeeSubTypeId { get; set; }
        [BindProperty]
        public int GradeId { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public int ContractorSubBussinessId { get; set; }
        [BindProperty]
        public int TargetGroupId { get; set; }
        [BindProperty]
        public int ProcessTypeId { get; set; }
        [BindProperty]
        public int SkillId { get; set; }
        [BindProperty]
        public int EmployeeGroupId { get; set; }
        [BindProperty]
        public int LegalEntityId { get; set; }
        [BindProperty]
        public int JobTitleId { get; set; }
        [BindProperty]
        public int MedicalCovId { get; set; }
        [BindProperty]
        public int DesigPosId { get; set; }
        [BindProperty]
        public bool IsTemp { get; set; }
        /// <summary>
        /// Carries the record's IsBirthDateUnknown value in both directions. AssignValueToControl
        /// also sets it true when the stored birth date is the 01/01/1900 placeholder.
        /// </summary>
        [BindProperty]
        public bool IsDOBKnown { get; set; }
        [BindProperty]
        public bool IsShift { get; set; }
        [BindProperty]
        public bool IsDisability { get; set; }
        [BindProperty]
        public bool IsDisabilityCert { get; set; }
        [BindProperty]
        public bool IsFirstAid { get; set; }
        [BindProperty]
        public bool IsFireTraining { get; set; }
        /// <summary>
        /// True when the Hrm.IsEmployeeCodeAuto setting is off, meaning the user must type the
        /// code.
        /// </summary>
        [BindProperty]
        public bool IsCodeEnable { get; set; }
        [BindProperty]
        public bool IsCopyEmployee { get; set; }
        [BindProperty]
        public bool IsHierarchyVisible { get; set; }
        /// <summary>
        /// Copy-from-existing state. OnGetEmployeedetails stores the looked-up code and id in
        /// TempData, OnGet reads them back into these three properties, and GetEmployeeDetailData
        /// then clears the key and code so the loaded data saves as a new employee.
        /// </summary>
        [BindProperty]
        public bool IsExistingEmployee { get; set; }
        [BindProperty]
        public long ExistingEmployeeId { get; set; }
        [BindProperty]
        public string ExistingEmployeeCode { get; set; }
        /// <summary>
        /// Vaccine rows posted with the form. CreateOrUpdateVccine sends only rows whose IsCheck is
        /// true, and GetEmployeeVaccineDetail refills the list when an employee is loaded.
        /// </summary>
        [BindProperty]
        public List<GetVaccinelist> ListVaccine { get; set; }
        [BindProperty]
        public string EmployeePrefix { get; set; }
        [BindProperty]
        public bool IsLicensedEmployee { get; set; }
        /// <summary>
        /// Builds a new StockTransferRequestDB from the page's connection string on every access.
        /// </summary>
        public StockTransferRequestDB stockTransferRequestDB
        {
            get { return new StockTransferRequestDB(strConnectionString); }
        }
        public List<GetFamilyList> FamilyList { get; set; }
        /// <summary>
        /// Row shape for one vaccine entry: the stored date comes back in LastVaccineDate, while
        /// LVD holds the dd/MM/yyyy text shown and posted by the form, blank when the stored date
        /// is the 1900 placeholder.
        /// </summary>
        public class GetVaccinelist
        {
            public int Id { get; set; }
            public string Vaccine { get; set; }
            public DateTime LastVaccineDate { get; set; }
            public string LVD { get; set; }
            public bool IsCheck { get; set; }
        }
        /// <summary>
        /// Reads this screen's field rules for the user's org and applies only the rows whose
        /// FieldName is Company or Contractor. All four flags start false, so a missing rule, a
        /// missing column, a DBNull value or an exception leaves the field hidden and optional.
        /// Called only at the end of OnGet.
        /// </summary>
        private async Task AssignScreenValidation()
        {
            try
            {
                int screenId = (int)HRScreenId.EmployeeManagement.EmployeeAllDetail;
                ScreenValidationDB validationDB = new(strConnectionString);
                System.Data.DataSet ds = await validationDB.GetScreenValidationList(screenId, SecuritySession.UserProfile.OrgId);

                IsCompanyShow = false;
                IsCompanyMandatory = false;
                IsContractorShow = false;
                IsContractorMandatory = false;

                if (ds != null && ds.Tables.Count > 0)
                {
                    var dt = ds.Tables[0];
                    foreach (System.Data.DataRow row in dt.Rows)
                    {
                        // Each column is checked before use, so a result table that lacks
                        // FieldName, IsShow or IsMandatory yields "" or false instead of throwing.
                        string fieldName = row.Table.Columns.Contains("FieldName") ? row["FieldName"].ToString().Trim() : string.Empty;
                        bool isShow = row.Table.Columns.Contains("IsShow") && row["IsShow"] != DBNull.Value && Convert.ToBoolean(row["IsShow"]);
                        bool isMand = row.Table.Columns.Contains("IsMandatory") && row["IsMandatory"] != DBNull.Value && Convert.ToBoolean(row["IsMandatory"]);

                        // Names match case-insensitively after trimming; if several rows name the
                        // same field, the last one wins.
                        if (fieldName.Equals("Company", StringComparison.OrdinalIgnoreCase))
                        {
                            IsCompanyShow = isShow;
                            IsCompanyMandatory = isMand;
                        }
                        else if (fieldName.Equals("Contractor", StringComparison.OrdinalIgnoreCase))
                        {
                            IsContractorShow = isShow;
                            IsContractorMandatory = isMand;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Creates a new EmployeeDetailsDB on every access, so a method that touches DBObject three
        /// times works with three separate instances.
        /// </summary>
        public EmployeeDetailsDB DBObject
        {
            get
            {
                return new EmployeeDetailsDB(strConnectionString);
            }
        }
        public EmployeeJobDetails EmployeeJobDetailsobj { get; set; }
        public List<EmployeePersonalDetail> EmployeePersonalDetailsobj { get; set; }
        public List<EmployeeCommunication> EmployeeCommunicationDetailsobj { get; set; }
        /// <summary>
        /// These settings are static, so every page instance shares them, and each constructor call
        /// rewrites them from configuration.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }
        public static string ApplicationPath { get; private set; }
        public static string UploadConfiguration { get; private set; }
        [BindProperty]
        public string EncodeEmployeeId { get; set; }

        /// <summary>
        /// Resolves the connection string, screen title, storage settings and permissions. Any
        /// exception is swallowed, which can leave later fields unset and the Allow flags false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString
            , IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeAllDetail, strConnectionString);
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                ApplicationPath = configuration["appSettings:ApplicationPath"];
                // UploadConfiguration chooses where employee documents live; ChangeFileLocation
                // treats "Local Drive" and "Different Drive" as folder storage and anything else
                // as blob storage.
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                env = _env;
                _configuration = configuration;
                GetPermission();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Creates a new connection helper on every access, like DBObject.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get { return new Core.Common.clConn(strConnectionString); }
        }
        /// <summary>
        /// Sets the four Allow flags and three UI switches from the user's permissions and
        /// configuration. A missing setting converts to false through Convert.ToBoolean, so by
        /// default the code is typed by hand, copying is off and the hierarchy is hidden.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeAllDetail, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeAllDetail, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeAllDetail, PermissionType.Delete);
            // Read access is checked against the EmployeeSearch task, while create, update and
            // delete use this screen's own task.
            AllowRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeSearch, PermissionType.Read);
            if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsEmployeeCodeAuto")))
            {
                IsCodeEnable = true;
            }
            else
            {
                IsCodeEnable = false;
            }
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Employee.CopyExistingEmployee")))
            {
                IsCopyEmployee = true;
            }
            else
            {
                IsCopyEmployee = false;
            }
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Employee.ManageHierarchyVisible")))
            {
                IsHierarchyVisible = true;
            }
            else
            {
                IsHierarchyVisible = false;
            }
        }

        /// <summary>
        /// Fills the dropdowns first so they exist whatever branch follows. With an employee id it
        /// loads the record, either in edit mode (isedit == 1, copy state cleared) or in view/copy
        /// mode that reads TempData left by OnGetEmployeedetails. Without one it prepares a blank
        /// form that links back to the search page.
        /// </summary>
        public async Task OnGet(string empid, int? issearchall, int? isedit)
        {
            await LoadDropDown();
            // The id arrives encoded in the query string; it is decoded here and must then convert
            // to a whole number.
            empid = Core.Common.Common.Decode(empid);

            // When the decoded value is null or zero, the page opens blank for a new employee.
            if (empid != null && Convert.ToInt64(empid) != 0)
            {
                hfEmployeeId = Convert.ToInt64(empid);
                // Edit mode drops any pending copy state so this load cannot be treated as a copy
                // source.
                if (isedit == 1)
                {
                    IsCopyEmployee = false;
                    TempData.Remove("IsExistingEmployee");
                    IsExistingEmployee = false;
                    int Result = await DBObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                    // -104 is the limit-exceeded code this page checks everywhere; here it only
                    // adds a warning and the record still loads.
                    if (Result == -104)
                    {
                        TempData["WarningMessageEdit"] = "Your extra employee limit has been exceeded please contact your Administrator";
                    }

                }
                else
                {
                    // Values written by OnGetEmployeedetails before the browser navigated here;
                    // Convert turns missing TempData entries into false, "" and 0.
                    IsExistingEmployee = Convert.ToBoolean(TempData["IsExistingEmployee"]);
                    ExistingEmployeeCode = Convert.ToString(TempData["ExistingEmployeeCode"]) ?? "";
                    ExistingEmployeeId = Convert.ToInt64(TempData["ExistingEmployeeId"]);

                }
                // Must run after IsExistingEmployee is set, because GetEmployeeDetailData uses it
                // to decide whether to turn the loaded record into a new copy.
                await GetEmployeeDetailData(issearchall);

            }
            else
            {
                // A blank form clears any copy state left over from an earlier lookup.
                TempData.Remove("IsExistingEmployee");
                IsExistingEmployee = false;
                btnBackUrl = "~/Pages/Hrm/Employee/EmployeeSearch";
            }
            await AssignScreenValidation();
        }
        /// <summary>
        /// Saves the posted form. Permission is checked against the create or update right
        /// depending on hfEmployeeId. A failed validation or a non-positive result re-renders the
        /// page with its TempData message. Success, or the -104 limit code, redirects to a GET of
        /// the same employee.
        /// </summary>
        public async Task<ActionResult> OnPost(int? issearchall)
        {
            // Example: hfEmployeeId 42 needs AllowEdit; hfEmployeeId 0 needs AllowCreate.
            if (hfEmployeeId > 0 ? !AllowEdit : !AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to save this record";
                await LoadDropDown();
                return Page();
            }
            try
            {
                long Result = 0;
                // When validation fails, Result stays 0, so the Result <= 0 check below re-renders
                // the page with the message ValidateForSave put in TempData.
                if (ValidateForSave())
                {
                    Result = await CreateOrUpdateEmployee();
                }
                // Dropdowns are not posted back, so they are rebuilt before any re-render.
                await LoadDropDown();
                if (Result == -104)
                {
                    // -104 comes only from the update path; redirecting carries the
                    // WarningMessageEdit TempData to a fresh GET of the same record.
                    return RedirectToPage("./Index", "", new { empid = Core.Common.Common.Encode(hfEmployeeId.ToString()), issearchall = issearchall });
                }
                if (Result <= 0)
                {
                    return Page();
                }
            }
            catch (Exception e)
            {
                // Exceptions from the save chain end here, including those thrown by the detail
                // saves and file moves after the master row was already written.
                Serilog.Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Unable To Save Employee Master Information";
                await LoadDropDown();
                return Page();
            }
            CachingService handler = new CachingService();
            // Drops the cached entry whose key is built from the user's org id and store location
            // id followed by _LoadDoctorDropDownListsNg.
            handler.Remove(SecuritySession.UserProfile.OrgId + "_" + SecuritySession.UserProfile.StoreLocationId + "_LoadDoctorDropDownListsNg");
            // Clearing the copy state stops the following GET from treating the saved record as a
            // copy source again.
            TempData.Remove("IsExistingEmployee");
            IsExistingEmployee = false;
            ExistingEmployeeCode = "";
            ExistingEmployeeId = 0;
            // On create, hfEmployeeId was set to the new id inside CreateOrUpdateEmployee, so the
            // redirect opens the newly created employee.
            return RedirectToPage("./Index", "", new { empid = Core.Common.Common.Encode(hfEmployeeId.ToString()), issearchall = issearchall });
        }
        /// <summary>
        /// Runs one batch and assigns the 24 dropdown lists from result tables 0 to 23 by position.
        /// If fewer tables come back, the IndexOutOfRange exception is logged and every list after
        /// the missing table keeps its previous value.
        /// </summary>
        public async Task LoadDropDown()
        {
            try
            {
                bool isObsolete = false;
                string schemaname = "sMasters.";
                // The batch is a semicolon-separated command text with literal arguments;
                // isObsolete is false, so each literal is the text False.
                string spname = schemaname + "pOrgReligionFilterForDropDownList '" + isObsolete + " '" + ";" + schemaname + "pOrgNationalityFilterForDropDownList'" + (isObsolete.ToString()) + "'" + ";" + schemaname + "pOrgQualificationFilterForDropDownList'" + (isObsolete.ToString()) + "'" + ";" + schemaname + "pEmpBloodGroupFilterForDropDownList'" + (isObsolete.ToString()) + "'" + ";" + schemaname + "pOrgMaritalStatusFilterForDropDownList'" + (isObsolete.ToString()) + "'"
                     + ";" + "sMasters.pOrgColorVisionFilterForDropDownList'" + (isObsolete.ToString()) + "' ";
                // The four parameters (obsolete flag, a fixed org value of 1, the employee-status
                // lookup type and the user's org) go along with the batch text.
                DataSet ds = await this.clConnObj.getDataSetAsync(spname, CommandType.Text,
                    [
               this.clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,isObsolete.ToString()),
               this.clConnObj.GetSqlParam("@rOrg1Id",SqlDbType.Int,1.ToString()),
               this.clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,((int)LordeFen.Core.Framework.BaseFrameworkBE.LookUpTypes.EmployeeStatus).ToString()),
               this.clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                    ]);
                // Positions are fixed: changing the order or number of result sets in the batch
                // shifts every list after the change.
                if (ds != null && ds.Tables.Count > 0)
                {
                    DepartmentList = DatasetTolist(ds.Tables[0]);
                    EmployeeTypeGroup = DatasetTolist(ds.Tables[1]);
                    WorkLocationList = DatasetTolist(ds.Tables[2]);
                    EmployeeType = DatasetTolist(ds.Tables[3]);
                    ProcessType = DatasetTolist(ds.Tables[4]);
                    GenderList = DatasetTolist(ds.Tables[5]);
                    EmpStatus = DatasetTolist(ds.Tables[6]);
                    TargetGroup = DatasetTolist(ds.Tables[7]);
                    JobTitle = DatasetTolist(ds.Tables[8]);
                    Company = DatasetTolist(ds.Tables[9]);
                    MedicalCov = DatasetTolist(ds.Tables[10]);
                    Skill = DatasetTolist(ds.Tables[11]);
                    Grade = DatasetTolist(ds.Tables[12]);
                    EmployeeGroup = DatasetTolist(ds.Tables[13]);
                    EmployeeSubType = DatasetTolist(ds.Tables[14]);
                    MaritalStatus = DatasetTolist(ds.Tables[15]);
                    Religion = DatasetTolist(ds.Tables[16]);
                    BloodGroup = DatasetTolist(ds.Tables[17]);
                    Qualification = DatasetTolist(ds.Tables[18]);
                    ColorVision = DatasetTolist(ds.Tables[19]);
                    ContractorSubBussiness = DatasetTolist(ds.Tables[20]);
                    LegalEntity = DatasetTolist(ds.Tables[21]);
                    DesigPos = DatasetTolist(ds.Tables[22]);
                    Nationality = DatasetTolist(ds.Tables[23]);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
        }
        /// <summary>
        /// Maps a table's Value and Text columns into SelectListItems. It returns null, not an
        /// empty list, for a null or empty table, and null when a column is missing, because the
        /// exception is logged and swallowed.
        /// </summary>
        public List<SelectListItem> DatasetTolist(DataTable dt)
        {
            List<SelectListItem> itemlist = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    itemlist = dt.AsEnumerable().Select(r => new SelectListItem
                    {
                        Value = r["Value"].ToString(),
                        Text = r["Text"].ToString()
                    }).ToList();
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return itemlist;
        }
        /// <summary>
        /// JSON handler called with an employee-type group id; returns the matching type attributes
        /// for the user's org, or a JSON empty string on error.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeTypeGroup(int empgrouptypeId)
        {
            try
            {
                bool isObsolete = false;
                IEnumerable<SelectListItem> EmployeeTypeGroup;

                string spname = ODBNames.ushrm.puEmployeeTypeAttributeFilterForDropDownList;
                EmployeeTypeGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(spname, CommandType.Text, [
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,isObsolete.ToString()),
                clConnObj.GetSqlParam("@EmpGroupTypeId",SqlDbType.Int ,empgrouptypeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                    ]);
                return new JsonResult(EmployeeTypeGroup);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// JSON handler that reports whether a UID is already used in the org. It checks only when
        /// the UID is non-empty and Employee.UidValidationForDuplicate is on. It loads all UIDs and
        /// compares exact strings in memory. blnConfVal tells the caller whether the check was
        /// active; Code 0 signals an error.
        /// </summary>
        public async Task<JsonResult> OnGetCheckIfUIDExists(string UID, long EmployeeId)
        {
            try
            {
                bool exists = false;
                bool ConfVal = false;
                ConfVal = Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Employee.UidValidationForDuplicate"));
                if (!string.IsNullOrEmpty(UID) && Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Employee.UidValidationForDuplicate")) == true)
                {
                    List<EmployeePersonalDetail> GetAllUIDNumbers = await DBObject.GetAllUIDNumbers(SecuritySession.UserProfile.OrgId);
                    // Example: UID X1 belongs to employee 7. Editing employee 7 gives exists
                    // false, editing employee 8 or creating a new employee gives true.
                    if (EmployeeId > 0)
                    {
                        exists = GetAllUIDNumbers.Any(e => e.UIDNumber == UID && e.EmployeeId != EmployeeId);
                    }
                    else
                    {
                        exists = GetAllUIDNumbers.Any(e => e.UIDNumber == UID);
                    }
                }
                return new JsonResult(new { Code = 1, exists = exists, blnConfVal = ConfVal });
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(new { Code = 0 });
            }
        }     
        /// <summary>
        /// JSON handler returning the employee types for a selected type id in the user's org, or a
        /// JSON empty string on error.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeType(int emptype)
        {
            try
            {
                bool isObsolete = false;
                IEnumerable<SelectListItem> EmployeeTypeGroup;

                string spname = ODBNames.ushrm.puEmployeeTypeFilterForDropDownList;
                EmployeeTypeGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(spname, CommandType.Text, [
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,isObsolete.ToString()),
                clConnObj.GetSqlParam("@EmpTypeId",SqlDbType.Int ,emptype.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                    ]);
                return new JsonResult(EmployeeTypeGroup);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
        #region Action Methods
        /// <summary>
        /// Builds the master record from the bound fields, then either updates or creates it.
        /// Licence limits are checked first, and on success the job, personal and communication
        /// details are saved in that order; only updates also save vaccines and move documents when
        /// the code changed. It returns the database result: positive on success, -104 when an
        /// update is blocked by the limit, 0 when a create is blocked, or a negative error code.
        /// </summary>
        private async Task<long> CreateOrUpdateEmployee()
        {
            EmployeeDetails EmployeeDetailsDataObject = new EmployeeDetails();
            EmployeeDetailsDataObject.FirstName = FirstName;
            if (MiddleName != null)
            { EmployeeDetailsDataObject.MiddleName = MiddleName.Trim(); }

            else
            { EmployeeDetailsDataObject.MiddleName = ""; }
            // A missing last name is stored as a single space, not ""; AssignValueToControl treats
            // that single space as no last name when reloading.
            if (LastName != null)
            { EmployeeDetailsDataObject.LastName = LastName.Trim(); }
            else
            { EmployeeDetailsDataObject.LastName = " "; }
            EmployeeDetailsDataObject.IsObsolete = false;
            // ProcessTypeId is only assigned when chosen, so zero leaves the object's default.
            if (ProcessTypeId != 0)
            {
                EmployeeDetailsDataObject.ProcessTypeId = ProcessTypeId;
            }
            // Designation name and id travel together: with no name, the id is forced to 0 even if
            // one was posted.
            if (DesignationName != null)
            {
                EmployeeDetailsDataObject.EmployeeDesignation = DesignationName;
                EmployeeDetailsDataObject.EmployeeDesignationId = DesignationId;
            }
            else
            {
                EmployeeDetailsDataObject.EmployeeDesignation = string.Empty;
                EmployeeDetailsDataObject.EmployeeDesignationId = 0;
            }
            EmployeeDetailsDataObject.DesignatedPositionId = DesigPosId;
            if (FindCode != null)
            { EmployeeDetailsDataObject.Code = (FindCode.Trim()); }
            else
            { EmployeeDetailsDataObject.Code = ""; }

            // DOJ has no fallback; a null DOJ parses to DateTime.MinValue, but ValidateForSave
            // rejects that case first because a null DOB also parses to MinValue.
            EmployeeDetailsDataObject.DateOfJoining = Convert.ToDateTime(DOJ);
            EmployeeDetailsDataObject.EmployeeTypeId = EmployeeTypeId;

            // Any birth date at or before 01/01/1900, including a null DOB that parses to
            // MinValue, is stored as the 01/01/1900 placeholder.
            if (Convert.ToDateTime(DOB) > Convert.ToDateTime("01/01/1900"))
            {
                EmployeeDetailsDataObject.DateOfBirth = Convert.ToDateTime(DOB);
            }
            else
            {
                EmployeeDetailsDataObject.DateOfBirth = Convert.ToDateTime("01/01/1900");
            }
            EmployeeDetailsDataObject.GenderId = GenderId;
            EmployeeDetailsDataObject.StatusId = EmpStatusId;
            if (WorkLocId != 0)
            {
                EmployeeDetailsDataObject.WorkLocationId = WorkLocId;
            }
            else
            {
                EmployeeDetailsDataObject.WorkLocationId = 0;
            }
            EmployeeDetailsDataObject.DepartmentId = DepartmentId;
            EmployeeDetailsDataObject.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
            EmployeeDetailsDataObject.IsBirthDateUnknown = IsDOBKnown;
            EmployeeDetailsDataObject.CreatedUserId = SecuritySession.UserProfile.UserId;
            EmployeeDetailsDataObject.UpdatedUserId = SecuritySession.UserProfile.UserId;
            EmployeeDetailsDataObject.OrgId = SecuritySession.UserProfile.OrgId;
            EmployeeDetailsDataObject.IsTemporaryRegistration = IsTemp;
            EmployeeDetailsDataObject.TemporaryCode = TempCode == null ? "" : TempCode;
            EmployeeDetailsDataObject.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            EmployeeDetailsDataObject.OrgId = SecuritySession.UserProfile.OrgId;
            EmployeeDetailsDataObject.TargetGroupId = TargetGroupId;
            // The record's EmployeeId comes from hfEmployeeId; zero takes the create path below
            // and a positive value the update path.
            EmployeeDetailsDataObject.EmployeeId = hfEmployeeId;
            EmployeeDetailsDataObject.ReferenceCode = ReferenceCode;
            EmployeeDetailsDataObject.EmployeePrefix = EmployeePrefix;
            if (hfEmployeeId.ToString() != "")
            {
                if (hfEmployeeId.ToString() != null)
                {
                    if (EmployeeDetailsDataObject.EmployeeId.ToString() != hfEmployeeId.ToString())
                    {
                        TempData["ErrorMessage"] = "A problem regarding session has been encountered Kindly reload it";
                        return 0;
                    }
                }
            }
            long Result = 0;
            // Update path: the licence limit blocks the update only when the org uses licensed
            // employees and the limit check returns -104.
            if (EmployeeDetailsDataObject.EmployeeId > 0)
            {
                IsLicensedEmployee = await GetLicensedEmployee();
                int ReturnData = await DBObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                if (IsLicensedEmployee && ReturnData == -104)
                {
                    TempData["WarningMessageEdit"] = "Your extra employee limit has been exceeded please contact your Administrator";
                    return -104;
                }

                // The old code is read before the update so that a changed FindCode can still
                // locate the documents stored under the old code.
                FindCodeOld = await DBObject.GetEmployeeCodeOld(SecuritySession.UserProfile.OrgId, EmployeeDetailsDataObject.EmployeeId);
                Result = DBObject.UpdateEmployeeDetails(EmployeeDetailsDataObject);
                // Result > 0 means success. Negative results map to messages: -300 no prefix, -2
                // temporary code already referenced, -20 code exists, -5 code already referenced;
                // anything else gets a generic update error.
                if (Result > 0)
                {
                    // Documents are moved only after the master update succeeds and only when the
                    // code differs, e.g. from E001 to E002.
                    if (FindCodeOld != FindCode)
                    {
                        await ChangeFileLocation(FindCodeOld, FindCode, EmployeeDetailsDataObject.EmployeeId);
                    }
                    // The limit is checked again after the update to choose between a plain
                    // success message and a success-with-warning title and message.
                    int ReturnData1 = await DBObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                    if (ReturnData1 == -104)
                    {
                        TempData["WarningTitle"] = "Updated Successfully !";
                        TempData["WarningMessage"] = "Your extra employee limit has been exceeded please contact your Administrator";
                    }
                    else
                    {
                        TempData["Message"] = "Updated Successfully";
                    }
                    // The detail saves reuse hfEmployeeId and the bound fields. Their results are
                    // ignored, so a failed detail save still leaves the success message in place.
                    await CreateOrUpdateJobDetails();
                    await CreateOrUpdatePersonalDetails(false);
                    await CreateOrUpdateCommunication();
                    await CreateOrUpdateVccine();
                   
                    // An audit entry is written only when the session carries a non-empty
                    // SessionId.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                          SecuritySession.UserProfile.SessionId.ToString(), (int)TaskId.EmployeeManagement.EmployeeAllDetail, "Save", 0, "", (int)LookUpTypes.Audit, (int)LookUpValues.Normal);
                    }

                }
                else if (Result.ToString() == "-300")
                { TempData["ErrorMessage"] = "The Prefix is not Set !"; }
                else if (Result.ToString() == "-2")
                { TempData["ErrorMessage"] = "Temporary Code Already Reffered"; }
                else if (Result.ToString() == "-20")
                { TempData["ErrorMessage"] = "Code Already Exist."; }
                else if (Result.ToString() == "-5")
                { TempData["ErrorMessage"] = "Code Already Reffered"; }
                else
                {
                    TempData["ErrorMessage"] = "Error In Updating Employee Master Information";
                }
            }
            else
            {
                // Create path: a blocked create returns 0 rather than -104, so OnPost re-renders
                // the form with the warning instead of redirecting.
                IsLicensedEmployee = await GetLicensedEmployee();
                int ReturnData1 = await DBObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                if (IsLicensedEmployee && ReturnData1 == -104)
                {
                    TempData["WarningMessageEdit"] = "Your extra employee limit has been exceeded please contact your Administrator";
                    return 0;
                }
                // The org id is passed alongside the record; a positive result is the new
                // employee's id.
                Result = await DBObject.CreateEmployeeDetails(SecuritySession.UserProfile.OrgId, EmployeeDetailsDataObject);
                if (Result > 0)
                {
                    bool IsHistoryForward = true;
                    // Storing the new id here lets the detail saves below and OnPost's redirect
                    // target the created record.
                    hfEmployeeId = Result;
                    // A -104 can only reach this point when the org does not use licensed
                    // employees, since the licensed case returned above; the create still succeeds
                    // and only shows a warning.
                    if (ReturnData1 == -104)
                    {
                        TempData["WarningTitle"] = "Created Successfully !";
                        TempData["WarningMessage"] = "Your extra employee limit has been exceeded please contact your Administrator";
                    }
                    else
                    {
                        TempData["Message"] = "Created Successfully";
                    }
                    // IsHistoryForward is true only on create, so the personal-detail save can
                    // tell a new employee from an edit; vaccines are not saved on this path.
                    await CreateOrUpdateJobDetails();
                    await CreateOrUpdatePersonalDetails(IsHistoryForward);
                    await CreateOrUpdateCommunication();
                    
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                          SecuritySession.UserProfile.SessionId.ToString(), (int)TaskId.EmployeeManagement.EmployeeAllDetail, "Save", 0, "", (int)LookUpTypes.Audit, (int)LookUpValues.Normal);
                    }
                }
                else if (Result.ToString() == "-300")
                { TempData["ErrorMessage"] = "The Prefix is not set!"; }
                else if (Result.ToString() == "-2")
                { TempData["ErrorMessage"] = "Temporary Code Already Reffered"; }
                else if (Result.ToString() == "-5")
                { TempData["ErrorMessage"] = "Code Already Reffered"; }
                else
                {
                    TempData["ErrorMessage"] = "Unable To Save Employee Master Information";
                }
            }
            return Result;

        }
        /// <summary>
        /// Reads the IsLicensedEmployee flag from the first row of the org's system configuration.
        /// It returns false when CheckDsIsNull does not pass or when anything throws.
        /// </summary>
        public async Task<bool> GetLicensedEmployee()
        {


            bool IsLicensedEmployee = false;
            try
            {
                DataSet ds = await SecurityServiceClient.GetSystemConfiguration(Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId));
                if (Core.Common.Common.CheckDsIsNull(ds))
                {
                    IsLicensedEmployee = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsLicensedEmployee"].ToString());
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return IsLicensedEmployee;
        }
        /// <summary>
        /// Creates a new SecurityDB on every access.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }
        /// <summary>
        /// Moves an employee's stored documents from folders named after OldCode to folders named
        /// after newCode. It loads the employee's documents for the current upload mode, hands the
        /// whole set to CommonTransferEmployeeRoundFiles, then moves medical certificates from
        /// table 1 itself. Exceptions are not caught here and reach OnPost's catch.
        /// </summary>
        private async Task ChangeFileLocation(string OldCode, string newCode, long EmployeeId)
        {
            CommonController _common = new CommonController(strConnectionString, _httpContextAccessor, _configuration, env);
            // Upload mode number sent to the document query: null, "" or "Local Drive" give 1,
            // "Different Drive" gives 2, anything else 3.
            int uploadconf = string.IsNullOrEmpty(UploadConfiguration) || UploadConfiguration == "Local Drive" ? 1 : UploadConfiguration == "Different Drive" ? 2 : 3;
            DataSet dsEmployeeDocsDetails = await DBObject.GetEmployeeAllDocuments(EmployeeId
                  , SecuritySession.UserProfile.OrgId
                  , uploadconf);

            // Receives the raw upload setting string, not the numeric mode computed above.
            _common.CommonTransferEmployeeRoundFiles(dsEmployeeDocsDetails, SecuritySession.UserProfile.OrgId, OldCode, newCode, UploadConfiguration);

            //employee medical certificate

            if (dsEmployeeDocsDetails != null && dsEmployeeDocsDetails.Tables.Count > 1 && dsEmployeeDocsDetails.Tables[1].Rows.Count > 0)
            {
                // Every row moves the same folder pair; after the first row moves the folder,
                // later rows find BeforePath missing and skip the move.
                for (int i = 0; i < dsEmployeeDocsDetails.Tables[1].Rows.Count; i++)
                {
                    int Id = Convert.ToInt32(dsEmployeeDocsDetails.Tables[1].Rows[i]["Id"].ToString());
                    string mediCertName = dsEmployeeDocsDetails.Tables[1].Rows[i]["name"].ToString();
                    string BeforePath = SecuritySession.UserProfile.OrgId + "/LetterIssue/Medical Certificate/" + OldCode;
                    string afterPath = SecuritySession.UserProfile.OrgId + "/LetterIssue/Medical Certificate/" + newCode;

                    // Only the exact strings "Local Drive" and "Different Drive" take the folder
                    // branches; any other value, including null, takes the blob branch.
                    if (UploadConfiguration == "Local Drive")
                    {
                        BeforePath = env.WebRootPath + "/Content/" + BeforePath;
                        afterPath = env.WebRootPath + "/Content/" + afterPath;
                        if(Directory.Exists(BeforePath))
                        { 
                        // Directory.Move throws if afterPath already exists, and that exception
                        // ends the whole file move.
                        Directory.Move(BeforePath, afterPath);
                        
                        }
                    }
                    else if (UploadConfiguration == "Different Drive")
                    {
                        BeforePath = DocumentPath + "/" + BeforePath;
                        afterPath = DocumentPath + "/" + afterPath;
                        if(Directory.Exists(BeforePath))
                        {
                            Directory.Move(BeforePath, afterPath);
                        }
                    }
                    else
                    {
                        // Blob storage has no folders to rename, so each certificate is
                        // downloaded, uploaded under the new path and the old blob deleted; the
                        // container is created if it does not exist.
                        CloudStorageAccount objStorage = CloudStorageAccount.Parse(StorageConnection);
                        var objBlobClient = objStorage.CreateCloudBlobClient();
                        var objBlobContainer = objBlobClient.GetContainerReference("lordefencontainer");
                        objBlobContainer.CreateIfNotExists();
                        var objblockBlob = objBlobContainer.GetBlockBlobReference("Content/" + BeforePath + "/" + mediCertName);
                        var objblockBlobCopy = objBlobContainer.GetBlockBlobReference("Content/" + afterPath + "/" + mediCertName);
                        using var memoryStream = new MemoryStream();
                        objblockBlob.DownloadToStream(memoryStream);
                        // Only a non-empty download is copied and the original deleted; an empty
                        // blob stays under the old path.
                        if (memoryStream.Length > 0)
                        {
                            memoryStream.Position = 0;
                            using MemoryStream mem = memoryStream;
                            objblockBlobCopy.UploadFromStream(mem);
                            AzureStorageProvider.DeleteFile("Content/" + BeforePath + "/" + mediCertName);
                        }


                    }


                }


            }

        }
        #endregion
        #region Save Emloyee Data All Module

        #region Save Job Detailes

        /// <summary>
        /// Builds the job-details record from the bound fields and saves it with
        /// ModifyEmployeeJobDetails, which handles both new and existing employees. Most ids are
        /// assigned only when non-zero, leaving the object's defaults otherwise. Returns the save
        /// result, which callers ignore.
        /// </summary>
        private async Task<long> CreateOrUpdateJobDetails()
        {
            long Result = 0;
            EmployeeJobDetails EmployeeJobDetailsDataObject = new EmployeeJobDetails();
            EmployeeJobDetailsDataObject.EmployeeId = hfEmployeeId;
            EmployeeJobDetailsDataObject.EmployeeLocationId = SecuritySession.UserProfile.LocationId;

            if (DepartmentId != 0)
            {
                EmployeeJobDetailsDataObject.OrganizationDepartmentId = DepartmentId;
            }
            if (CompanyId != 0)
            {
                EmployeeJobDetailsDataObject.EmployeeCompanyId = CompanyId;
            }
            if (LegalEntityId != 0)
            {
                EmployeeJobDetailsDataObject.EmployeeLegalEntityId = LegalEntityId;
            }
            if (ContractorSubBussinessId != 0)
            {
                EmployeeJobDetailsDataObject.Verticalid = ContractorSubBussinessId;
            }
            if (EmployeeTypeId != 0)
            {
                EmployeeJobDetailsDataObject.EmployeeTypeId = EmployeeTypeId;
            }
            // ContractorId is kept only when the contractor text box holds something; clearing the
            // text drops the id even if one was posted.
            if (Contractor != null)
            {
                EmployeeJobDetailsDataObject.ContractorId = ContractorId;
            }
            if (JobTitleId != 0)
            {
                EmployeeJobDetailsDataObject.EmployeeJobTitleId = JobTitleId;
            }
            else
            {
                EmployeeJobDetailsDataObject.EmployeeJobTitleId = 0;
            }
            if (SkillId != 0)
            {
                EmployeeJobDetailsDataObject.SkillId = SkillId;
            }
            if (DesignationName != null)
            {
                EmployeeJobDetailsDataObject.EmployeeDesignation = DesignationName;
                EmployeeJobDetailsDataObject.EmployeeDesignationId = DesignationId;
            }
            else
            {
                EmployeeJobDetailsDataObject.EmployeeDesignation = string.Empty;
                EmployeeJobDetailsDataObject.EmployeeDesignationId = 0;
            }

            EmployeeJobDetailsDataObject.DateOfJoining = Convert.ToDateTime(DOJ);
            // ActiveUpto is tied to EmployeeTypeId: with no type chosen it is stored as
            // DateTime.MinValue, which the loader shows as blank.
            if (EmployeeTypeId != 0)
            {
                EmployeeJobDetailsDataObject.ActiveUpto = Convert.ToDateTime(ActiveUpto);
            }
            else
            {
                EmployeeJobDetailsDataObject.ActiveUpto = DateTime.MinValue;
            }

            if (MedicalCovId != 0)
            {
                EmployeeJobDetailsDataObject.MedicalCoverageId = MedicalCovId;
            }
            // Leaving and medical dates are sent without their time part, and only when supplied.
            if (LeavingDate != null)
            {
                EmployeeJobDetailsDataObject.DateOfLeaving = Convert.ToDateTime(LeavingDate).Date;
            }
            if (MedicalDate != null)
            {
                EmployeeJobDetailsDataObject.MedicalDate = Convert.ToDateTime(MedicalDate).Date;
            }
            EmployeeJobDetailsDataObject.ReasonOfLeaving = LeavingReason;
            EmployeeJobDetailsDataObject.JobDescription = JobDesc;
            EmployeeJobDetailsDataObject.ESINumber = EISNumber;
            EmployeeJobDetailsDataObject.EPFNumber = EPFNumber;
            EmployeeJobDetailsDataObject.IsWorkinginShift = IsShift;
            // Manager id and code are set or cleared together so that neither is stored without
            // the other.
            if (RepEmployeeId != 0)
            {
                EmployeeJobDetailsDataObject.ReportingManagerId = Convert.ToInt64(RepEmployeeId);
                EmployeeJobDetailsDataObject.ReportingMangaerCode = RepManager;
            }
            else
            {
                EmployeeJobDetailsDataObject.ReportingManagerId = 0;
                EmployeeJobDetailsDataObject.ReportingMangaerCode = "";
            }
            if (DesigPosId != 0)
            {
                EmployeeJobDetailsDataObject.DesignatedPositionId = DesigPosId;
            }
            if (EmployeeGroupId != 0)
            {
                EmployeeJobDetailsDataObject.EmployeeGroupId = EmployeeGroupId;
            }
            if (GradeId != 0)
            {
                EmployeeJobDetailsDataObject.GradeId = GradeId;
            }
            if (EmployeeSubTypeId != 0)
            {
                EmployeeJobDetailsDataObject.EmployeeSubTypeId = EmployeeSubTypeId;
            }

            EmployeeJobDetailsDataObject.EmployeeGroupCode = EmpCode;
            EmployeeJobDetailsDataObject.RawMaterialUsed = RawMaterial;
            EmployeeJobDetailsDataObject.HazardousProcess = HazardousProcess;
            EmployeeJobDetailsDataObject.DangerousProcess = DangerousProcess;
            EmployeeJobDetailsDataObject.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            if (ProcessTypeId != 0)
            {
                EmployeeJobDetailsDataObject.ProcessTypeId = ProcessTypeId;
            }
            Result = await DBObject.ModifyEmployeeJobDetails(EmployeeJobDetailsDataObject);
            return Result;
        }
        #endregion
        #region Save Personal Details
        /// <summary>
        /// Builds the personal-details record and saves it with UpdateEmployeePersonalDetails.
        /// Unchosen lookups and null text fields keep the object's defaults. Missing training dates
        /// become the 01-01-1900 placeholder, which GetEmployeePersonelDetail hides again on load.
        /// </summary>
        private async Task<long> CreateOrUpdatePersonalDetails(bool IsHistoryForward)
        {
            long Result = 0;
            EmployeePersonalDetail EmployeePersonalDetailDataObject = new EmployeePersonalDetail();
            EmployeePersonalDetailDataObject.EmployeeId = hfEmployeeId;
            if (UID != null)
            {
                EmployeePersonalDetailDataObject.UIDNumber = UID;
            }

            // Same birth-date rule as the master record, so both tables hold the same value.
            if (Convert.ToDateTime(DOB) > Convert.ToDateTime("01/01/1900"))
            {
                EmployeePersonalDetailDataObject.DateOfBirth = Convert.ToDateTime(DOB);
            }
            else
            {
                EmployeePersonalDetailDataObject.DateOfBirth = Convert.ToDateTime("01/01/1900");
            }
            // GenderId is only assigned when positive.
            if (GenderId > 0)
            {
                EmployeePersonalDetailDataObject.GenderId = GenderId;
            }
            EmployeePersonalDetailDataObject.BloodGroupId = BloodGroupId;
            if (MaritalStatusId != 0)
            {
                EmployeePersonalDetailDataObject.MaritalStatusId = MaritalStatusId;
            }
            if (ReligionId != 0)
            {
                EmployeePersonalDetailDataObject.ReligionId = ReligionId;
            }
            if (NationalityId != 0)
            {
                EmployeePersonalDetailDataObject.NationalityId = NationalityId;
            }
            if (QualificationId != 0)
            {
                EmployeePersonalDetailDataObject.HigestQualificationId = QualificationId;
            }
            if (DesigPosId != 0)
            {
                EmployeePersonalDetailDataObject.DesignatedPositionId = DesigPosId;
            }
            if (IdMark1 != null)
            {
                EmployeePersonalDetailDataObject.IdentificationMark1 = IdMark1;
            }
            if (IdMark2 != null)
            {
                EmployeePersonalDetailDataObject.IdentificationMark2 = IdMark2;
            }
            if (IdFamilyDoctor != null)
            {
                EmployeePersonalDetailDataObject.FamilyDoctorName = IdFamilyDoctor;
            }
            if (IdFamilyDoctorContact != null)
            {
                EmployeePersonalDetailDataObject.FamilyDoctorContactNo = IdFamilyDoctorContact;
            }
            if (FamilyDoctorAdd != null)
            {
                EmployeePersonalDetailDataObject.FamilyDoctorAddress1 = FamilyDoctorAdd;
            }
            if (FamilyDoctorAddress2 != null)
            {
                EmployeePersonalDetailDataObject.FamilyDoctorAddress2 = FamilyDoctorAddress2;
            }
            if (FamilyDoctorAddress3 != null)
            {
                EmployeePersonalDetailDataObject.FamilyDoctorAddress3 = FamilyDoctorAddress3;
            }
            if (DisabilityCertText != null)
            {
                EmployeePersonalDetailDataObject.DisabilityCertifiedRemark = DisabilityCertText;
            }
            if (DisabilityText != null)
            {
                EmployeePersonalDetailDataObject.DisabilityRemark = DisabilityText;
            }
            if (ColorVisionId != 0)
            {
                EmployeePersonalDetailDataObject.ColorVisionId = ColorVisionId;
            }

            EmployeePersonalDetailDataObject.IsDisabilityCertified = IsDisabilityCert;
            EmployeePersonalDetailDataObject.IsDisability = IsDisability;
            EmployeePersonalDetailDataObject.IsFirstAidTraining = IsFirstAid;
            // Passed through from the caller: true on create, false on update.
            EmployeePersonalDetailDataObject.IsHistoryForward = IsHistoryForward;
            if (FirstAidTrainingDate != null)
            {

                EmployeePersonalDetailDataObject.FirstAidDate = Convert.ToDateTime(FirstAidTrainingDate);

            }
            else
            {

                // Placeholder used for every missing training date.
                string strdate = "01-01-1900";
                EmployeePersonalDetailDataObject.FirstAidDate = Convert.ToDateTime(strdate);
            }
            if (FireTrainingDate != null)
            {
                EmployeePersonalDetailDataObject.FireTrainingDate = Convert.ToDateTime(FireTrainingDate);
            }
            else
            {
                string strdate = "01-01-1900";
                EmployeePersonalDetailDataObject.FireTrainingDate = Convert.ToDateTime(strdate);
            }
            if (FirstAidTrainingDueDate != null)
            {
                EmployeePersonalDetailDataObject.FirstAidDueDate = Convert.ToDateTime(FirstAidTrainingDueDate);
            }
            else
            {
                EmployeePersonalDetailDataObject.FirstAidDueDate = Convert.ToDateTime("01-01-1900");
            }

            EmployeePersonalDetailDataObject.IsFireTraining = IsFireTraining;
            if (RandomFirstAidDate != null)
            {

                EmployeePersonalDetailDataObject.RandomFirstAidTrainingDate = Convert.ToDateTime(RandomFirstAidDate);
            }
            else
            {
                string strdate = "01-01-1900";
                EmployeePersonalDetailDataObject.RandomFirstAidTrainingDate = Convert.ToDateTime(strdate);
            }
            EmployeePersonalDetailDataObject.IsBirthDateUnknown = IsDOBKnown;
            // The save result is returned, but CreateOrUpdateEmployee ignores it.
            Result = await DBObject.UpdateEmployeePersonalDetails(EmployeePersonalDetailDataObject);
            return Result;
        }
        #endregion
        #region Save Communication
        /// <summary>
        /// Copies the three address blocks, emails, phones and extension into one communication
        /// record and saves it for hfEmployeeId with the current user as creator and updater.
        /// </summary>
        private async Task<long> CreateOrUpdateCommunication()
        {
            long Result = 0;
            EmployeeCommunication EmployeeCommunicationDataObject = new EmployeeCommunication();

            EmployeeCommunicationDataObject.EmployeeId = hfEmployeeId;
            EmployeeCommunicationDataObject.PresentStreetOne = LAAddress1;
            EmployeeCommunicationDataObject.PresentStreetTwo = LAAddress2;
            EmployeeCommunicationDataObject.PresentStreetThree = LAAddress3;
            EmployeeCommunicationDataObject.PresentCountry = LACountry;
            EmployeeCommunicationDataObject.PresentState = LAState;
            EmployeeCommunicationDataObject.PresentCity = LACity;
            EmployeeCommunicationDataObject.PresentZipCode = LAPincode;
            EmployeeCommunicationDataObject.PresentContactNo = LAContactNo;
            EmployeeCommunicationDataObject.PermanentStreetOne = PAAddress1;
            EmployeeCommunicationDataObject.PermanentStreetTwo = PAAddress2;
            EmployeeCommunicationDataObject.PermanentStreetThree = PAAddress3;
            EmployeeCommunicationDataObject.PermanentCountry = PACountry;
            EmployeeCommunicationDataObject.PermanentState = PAState;
            EmployeeCommunicationDataObject.PermanentCity = PACity;
            EmployeeCommunicationDataObject.PermanentZipCode = PAPincode;
            EmployeeCommunicationDataObject.PermanentContactNo = PAContactNo;
            EmployeeCommunicationDataObject.EmergencyStreetOne = EAAddress1;
            EmployeeCommunicationDataObject.EmergencyStreetTwo = EAAddress2;
            EmployeeCommunicationDataObject.EmergencyStreetThree = EAAddress3;
            EmployeeCommunicationDataObject.EmergencyCountry = EACountry;
            EmployeeCommunicationDataObject.EmergencyState = EAState;
            EmployeeCommunicationDataObject.EmergencyCity = EACity;
            EmployeeCommunicationDataObject.EmergencyZipCode = EAPincode;
            EmployeeCommunicationDataObject.EmergencyContactNo = EAContactNo;
            EmployeeCommunicationDataObject.CompanyEmail = CompanyEmail;
            EmployeeCommunicationDataObject.PersonalEmail = PersonalEmail;
            EmployeeCommunicationDataObject.PhoneNoCompany = CompanyPhoneNo;
            EmployeeCommunicationDataObject.ExtensionNo = ExtensionNo;
            EmployeeCommunicationDataObject.MobileNumber = MobileNo;
            EmployeeCommunicationDataObject.CreatedUserId = SecuritySession.UserProfile.UserId;
            EmployeeCommunicationDataObject.UpdatedUserId = SecuritySession.UserProfile.UserId;
            Result = await DBObject.CreateEmployeeCommunicationDetailsNew(SecuritySession.UserProfile.OrgId,
                hfEmployeeId, EmployeeCommunicationDataObject);
            return Result;

        }
        #endregion
        #region Save Vaccine
        /// <summary>
        /// Saves each checked vaccine row through sHrm.pEmployeeVaccineAdd. It returns the last
        /// checked row's scalar result, or 0 when nothing is checked. Only the update path calls
        /// it.
        /// </summary>
        public async Task<long> CreateOrUpdateVccine()
        {
            long Result = 0;
            for (int i = 0; i < ListVaccine.Count; i++)
            {
                // Unchecked rows are skipped entirely, so unticking a vaccine sends nothing for
                // that row.
                if (ListVaccine[i].IsCheck)
                {
                    // LVD is parsed with the current culture and re-sent as yyyy-MM-dd text; a
                    // null LVD is sent as null.
                    string res = await clConnObj.ExecuteSQLScalarAsync("sHrm.pEmployeeVaccineAdd", CommandType.StoredProcedure, [

                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString()),
                   clConnObj.GetSqlParam("@rId",SqlDbType.Int,ListVaccine[i].Id.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeId",SqlDbType.BigInt,hfEmployeeId.ToString()),
                   clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                   clConnObj.GetSqlParam("@rLastVaccineDate",SqlDbType.NVarChar, ListVaccine[i].LVD == null ? null : Convert.ToDateTime(ListVaccine[i].LVD.ToString()).ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                    ]);
                    // Each checked row overwrites Result, so earlier rows' results are lost.
                    Result = Convert.ToInt64(res);
                }
            }
            return Result;
        }
        #endregion
        #endregion

        #region Draw All Tab Page Control
        /// <summary>
        /// Sets the back link and loads the employee named by hfEmployeeId into the form. The
        /// loaders run in a fixed order, master, job, personal, communication, vaccine, and each
        /// later loader can overwrite fields the earlier ones set. When the page is in copy mode
        /// and the loaded code matches the looked-up code, the key and code are cleared so the next
        /// save creates a new employee.
        /// </summary>
        private async Task GetEmployeeDetailData(int? issearchall)
        {
            if (hfEmployeeId > 0)
            {
                EmployeeDetails EmployeeDetailsData;

                // Both branches make the same GetEmployeeDetails call; only the back link differs.
                if (issearchall.HasValue && issearchall == 1)
                {
                    btnBackUrl = "~/Pages/Hrm/Employee/EmployeeSearchAll";
                    EmployeeDetailsData = await DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId,
                   hfEmployeeId, string.Empty, SecuritySession.UserProfile.LocationId);
                }
                else
                {
                    btnBackUrl = "~/Pages/Hrm/Employee/EmployeeSearch";
                    EmployeeDetailsData = await DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId,
                   hfEmployeeId, string.Empty, SecuritySession.UserProfile.LocationId);
                }

                // If the master row is missing, no detail loader runs and the form stays blank
                // apart from hfEmployeeId.
                if (EmployeeDetailsData != null)
                {
                    await AssignValueToControl(EmployeeDetailsData);
                    await GetEmployeeJobDetaileData();
                    await GetEmployeePersonelDetail();
                    await GetFullEmployeeCommunicationDetails();
                    await GetEmployeeVaccineDetail();
                }
               
                if (IsExistingEmployee)
                {
                    // Codes compare case-insensitively. A match on the temporary code also drops
                    // IsTemp, so the copy saves as a permanent registration.
                    if (IsTemp && ExistingEmployeeCode.ToLower() == TempCode.ToLower())
                    {
                        TempCode = "";
                        hfEmployeeId = 0;
                        IsTemp = false;
                    }
                    else if (ExistingEmployeeCode.ToLower() == FindCode.ToLower())
                    {
                        // Clearing hfEmployeeId makes OnPost take the create path and require the
                        // Create permission; clearing FindCode makes the user enter a new code.
                        hfEmployeeId = 0;
                        FindCode = "";
                    }
                }
                else
                {
                    // Outside copy mode the lookup values are reset so they do not carry into the
                    // form.
                    ExistingEmployeeId = 0;
                    ExistingEmployeeCode = "";
                }
            }
        }
        /// <summary>
        /// Copies the master record into the bound fields, sets the encoded id, loads the photo,
        /// and chooses between temporary and permanent code for display.
        /// </summary>
        private async Task AssignValueToControl(EmployeeDetails EmployeeDetailData)
        {


            if (EmployeeDetailData.EmployeeId.ToString() != "")
            {
                if (EmployeeDetailData.EmployeeId.ToString() != null)
                {
                    hfEmployeeId = EmployeeDetailData.EmployeeId;
                    EncodeEmployeeId = Core.Common.Common.Encode(EmployeeDetailData.EmployeeId.ToString());
                }
            }
            // Joins first, middle and last name with single spaces, so an empty middle name leaves
            // a double space in the header.
            EmployeeDetailData.EmployeeFullName = EmployeeDetailData.FirstName + " " + EmployeeDetailData.MiddleName + " " + EmployeeDetailData.LastName;
            NameT = EmployeeDetailData.EmployeeFullName;
            CodeT = EmployeeDetailData.Code;
            FirstName = EmployeeDetailData.FirstName.ToString();
            if (!string.IsNullOrEmpty(EmployeeDetailData.MiddleName))
            {
                MiddleName = EmployeeDetailData.MiddleName.ToString();
            }
            // A last name that is only the single space stored for a missing last name is treated
            // as empty.
            if (!string.IsNullOrEmpty(EmployeeDetailData.LastName) && EmployeeDetailData.LastName != " ")
            {
                LastName = EmployeeDetailData.LastName.ToString();
            }
            if (EmployeeDetailData.ProcessTypeId > 0)
            {
                ProcessTypeId = EmployeeDetailData.ProcessTypeId;
            }

            // Formatted dd/MM/yyyy; GetEmployeeJobDetaileData overwrites it from the job record
            // when that record exists.
            DOJ = EmployeeDetailData.DateOfJoining.ToString("dd/MM/yyyy");
            try
            {
                EmployeeTypeId = EmployeeDetailData.EmployeeTypeId;
            }
            catch { }
            // The birth date is shown only when it is known and later than the 1900 placeholder.
            if (EmployeeDetailData.IsBirthDateUnknown == false)
            {
                if (Convert.ToDateTime(EmployeeDetailData.DateOfBirth) > Convert.ToDateTime("01/01/1900"))
                {
                    DOB = EmployeeDetailData.DateOfBirth.ToString("dd/MM/yyyy");
                }

            }
            GenderId = EmployeeDetailData.GenderId;
            EmpStatusId = EmployeeDetailData.StatusId;
            if (EmployeeDetailData.WorkLocationId != null)
            {
                if (EmployeeDetailData.WorkLocationId > 0)
                {
                    WorkLocId = Convert.ToInt32(EmployeeDetailData.WorkLocationId);
                }
            }

            DepartmentId = EmployeeDetailData.DepartmentId;
            DesigPosId = EmployeeDetailData.DesignatedPositionId;
            EmployeeSubTypeId = EmployeeDetailData.EmployeeSubTypeId;
            // The placeholder date marks the birth date as unknown even when the record's own flag
            // says otherwise.
            if (EmployeeDetailData.DateOfBirth.ToString("dd/MM/yyyy") == "01/01/1900")
            {
                IsDOBKnown = true;

            }
            else
            {
                IsDOBKnown = EmployeeDetailData.IsBirthDateUnknown;
            }
            // Removing "amp;" turns an HTML-encoded ampersand back into "&", e.g. "R&amp;D"
            // becomes "R&D".
            DesignationName = EmployeeDetailData.EmployeeDesignation.ToString().Replace("amp;", "");
            DesignationId = EmployeeDetailData.EmployeeDesignationId;
            IsTemp = EmployeeDetailData.IsTemporaryRegistration;
            TempCode = EmployeeDetailData.TemporaryCode;
            TargetGroupId = EmployeeDetailData.TargetGroupId;
            ReferenceCode = EmployeeDetailData.ReferenceCode;
            EmployeePrefix = EmployeeDetailData.EmployeePrefix;
            List<EmployeeDetails> ListEmployeeImage = await DBObject.GetEmployeeImages(hfEmployeeId);
            if (ListEmployeeImage != null && ListEmployeeImage.Count > 0)
            {
                // An image made only of zero bytes, or an empty one, since All is true on an empty
                // array, counts as no photo.
                bool emptyCheck = ListEmployeeImage[0].EmployeePhoto.All(singleByte => singleByte == 0);
                if (!emptyCheck)
                {
                    EmployeePhoto = "data:image/jpg;base64," + Convert.ToBase64String(ListEmployeeImage[0].EmployeePhoto);
                }
                else { EmployeePhoto = null; }
            }
            else
            { EmployeePhoto = null; }

            // Temporary registrations show the temporary code and blank the permanent code box;
            // permanent ones do the opposite.
            if (IsTemp == true)
            {
                FindCode = string.Empty;
                TempCode = EmployeeDetailData.TemporaryCode;
                CodeT = EmployeeDetailData.TemporaryCode;
            }
            else
            {
                FindCode = EmployeeDetailData.Code;
                CodeT = EmployeeDetailData.Code;
                TempCode = string.Empty;
            }
        }
        /// <summary>
        /// Loads the job record and overwrites the matching form fields. Most ids replace the
        /// master values only when positive, so a zero in the job record keeps what
        /// AssignValueToControl set. It also looks up the employee type group so the cascading type
        /// dropdowns can be reselected.
        /// </summary>
        private async Task GetEmployeeJobDetaileData()
        {
            if (hfEmployeeId > 0)
            {
                var EmployeeJobDetailsDataObject = await DBObject.GetEmployeeJobDetailsData(
                    SecuritySession.UserProfile.OrgId, hfEmployeeId);
                if (EmployeeJobDetailsDataObject != null)
                {
                    if (EmployeeJobDetailsDataObject.OrganizationDepartmentId > 0)
                    { DepartmentId = EmployeeJobDetailsDataObject.OrganizationDepartmentId; }
                    if (EmployeeJobDetailsDataObject.SkillId > 0)
                    { SkillId = EmployeeJobDetailsDataObject.SkillId; }
                    if (EmployeeJobDetailsDataObject.DesignatedPositionId > 0)
                    { DesigPosId = EmployeeJobDetailsDataObject.DesignatedPositionId; }
                    if (EmployeeJobDetailsDataObject.EmployeeCompanyId > 0)
                    { CompanyId = EmployeeJobDetailsDataObject.EmployeeCompanyId; }
                    if (EmployeeJobDetailsDataObject.EmployeeLegalEntityId > 0)
                    { LegalEntityId = EmployeeJobDetailsDataObject.EmployeeLegalEntityId; }
                    if (EmployeeJobDetailsDataObject.Verticalid > 0)
                    { ContractorSubBussinessId = EmployeeJobDetailsDataObject.Verticalid; }

                    if (EmployeeJobDetailsDataObject.ProcessTypeId > 0)
                    { ProcessTypeId = EmployeeJobDetailsDataObject.ProcessTypeId; }
                    // The contractor name fills the text box; the id is copied below regardless of
                    // whether a name came back.
                    if (!string.IsNullOrEmpty(EmployeeJobDetailsDataObject.ContractorName))
                    { Contractor = EmployeeJobDetailsDataObject.ContractorName; }
                    else
                    {
                        Contractor = string.Empty;
                    }
                    ContractorId = EmployeeJobDetailsDataObject.ContractorId;
                    JobTitleId = EmployeeJobDetailsDataObject.EmployeeJobTitleId;
                    if (!string.IsNullOrEmpty(EmployeeJobDetailsDataObject.EmployeeDesignation))
                    { DesignationName = EmployeeJobDetailsDataObject.EmployeeDesignation.ToString().Replace("amp;", ""); }
                    else
                    {
                        DesignationName = string.Empty;
                    }

                    DesignationId = EmployeeJobDetailsDataObject.EmployeeDesignationId;
                    DOJ = EmployeeJobDetailsDataObject.DateOfJoining.ToString("dd/MM/yyyy");
                    // ActiveUpto shows blank for DateTime.MinValue and for two fixed placeholder
                    // dates; any other value is shown dd/MM/yyyy.
                    if (EmployeeJobDetailsDataObject.ActiveUpto == DateTime.MinValue ||
                     (Convert.ToDateTime(EmployeeJobDetailsDataObject.ActiveUpto).ToString("dd-MM-yyyy") == "01-01-1973" || Convert.ToDateTime(EmployeeJobDetailsDataObject.ActiveUpto).ToString("dd-MM-yyyy") == "01-01-1900"))
                    { ActiveUpto = string.Empty; }
                    else
                    {
                        ActiveUpto = EmployeeJobDetailsDataObject.ActiveUpto.ToString("dd/MM/yyyy");
                    }
                    if (EmployeeJobDetailsDataObject.MedicalCoverageId > 0)
                    { MedicalCovId = EmployeeJobDetailsDataObject.MedicalCoverageId; }
                    EPFNumber = EmployeeJobDetailsDataObject.EPFNumber;
                    EISNumber = EmployeeJobDetailsDataObject.ESINumber;
                    JobDesc = EmployeeJobDetailsDataObject.JobDescription;
                    IsShift = EmployeeJobDetailsDataObject.IsWorkinginShift;
                    if (EmployeeJobDetailsDataObject.ReportingManagerId > 0)
                    {
                        RepEmployeeId = Convert.ToInt64(EmployeeJobDetailsDataObject.ReportingManagerId);
                        RepManager = EmployeeJobDetailsDataObject.ReportingMangaerCode;
                    }
                    else
                    {
                        RepEmployeeId = 0;
                        RepManager = "";
                    }
                    // Leaving and medical dates show blank for DateTime.MinValue or any date in
                    // year 1900.
                    if (EmployeeJobDetailsDataObject.DateOfLeaving == DateTime.MinValue || (EmployeeJobDetailsDataObject.DateOfLeaving.Year.ToString() == "1900"))
                    {
                        LeavingDate = string.Empty;
                    }
                    else
                    {
                        LeavingDate = EmployeeJobDetailsDataObject.DateOfLeaving.ToString("dd/MM/yyyy");
                    }
                    LeavingReason = EmployeeJobDetailsDataObject.ReasonOfLeaving;
                    if (EmployeeJobDetailsDataObject.MedicalDate == DateTime.MinValue || EmployeeJobDetailsDataObject.MedicalDate.Year.ToString() == "1900")
                    { MedicalDate = string.Empty; }
                    else
                    {
                        MedicalDate = EmployeeJobDetailsDataObject.MedicalDate.ToString("dd/MM/yyyy");
                    }
                    if (EmployeeJobDetailsDataObject.EmployeeGroupId > 0)
                    { EmployeeGroupId = EmployeeJobDetailsDataObject.EmployeeGroupId; }
                    if (EmployeeJobDetailsDataObject.GradeId > 0)
                    { GradeId = EmployeeJobDetailsDataObject.GradeId; }
                    if (EmployeeJobDetailsDataObject.EmployeeTypeId > 0)
                    {
                        // Finds the type's group among the org's non-obsolete employee types,
                        // using parameters for the org and type id.
                        string qry = "select EmployeeTypegroupId from sMasters.mOrgEmployeeType where IsObsolete =0 and OrgId = @rOrgId and Id = @rEmployeeTypeId";
                        string Resultquery = await clConnObj.ExecuteSQLScalarAsync(qry, CommandType.Text, [
                            this.clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        this.clConnObj.GetSqlParam("@rEmployeeTypeId",SqlDbType.Int,EmployeeJobDetailsDataObject.EmployeeTypeId.ToString())
                        ]);
                        // Group, type and subtype are set only when the type is found; otherwise
                        // EmployeeTypeId keeps the value from the master record.
                        if (Resultquery != null)
                        {
                            EmployeeTypeGroupId = int.Parse(Resultquery);
                            EmployeeTypeId = EmployeeJobDetailsDataObject.EmployeeTypeId;
                            if (EmployeeJobDetailsDataObject.EmployeeSubTypeId > 0)
                            {
                                EmployeeSubTypeId = EmployeeJobDetailsDataObject.EmployeeSubTypeId;
                            }
                        }
                    }
                    EmpCode = EmployeeJobDetailsDataObject.EmployeeGroupCode;
                    RawMaterial = EmployeeJobDetailsDataObject.RawMaterialUsed;
                    HazardousProcess = EmployeeJobDetailsDataObject.HazardousProcess;
                    DangerousProcess = EmployeeJobDetailsDataObject.DangerousProcess;
                    // Keeps the loaded job record for the view; the freshly constructed object is
                    // immediately replaced.
                    EmployeeJobDetailsobj = new EmployeeJobDetails();
                    EmployeeJobDetailsobj = EmployeeJobDetailsDataObject;
                }
            }
        }

        /// <summary>
        /// Loads the personal record and copies the first row into the form; each value overwrites
        /// the form only when present or positive. Also computes Age and sets the Yes/No disability
        /// labels.
        /// </summary>
        private async Task GetEmployeePersonelDetail()
        {
            if (hfEmployeeId != 0)
            {
                List<EmployeePersonalDetail> EmployeePersonalDetailsDataObject;
                EmployeePersonalDetailsDataObject = await DBObject.GetEmployeePersonalDetails(SecuritySession.UserProfile.OrgId,
                    hfEmployeeId);
                if (EmployeePersonalDetailsDataObject != null && EmployeePersonalDetailsDataObject.Count > 0)
                {
                    // Only the first row is used even if the query returns more.
                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].UIDNumber))
                    {
                        UID = EmployeePersonalDetailsDataObject[0].UIDNumber;
                    }

                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].DateOfBirth.ToString()))
                    {
                        if (Convert.ToDateTime(EmployeePersonalDetailsDataObject[0].DateOfBirth) > Convert.ToDateTime("01/01/1900"))
                        {
                            DOB = EmployeePersonalDetailsDataObject[0].DateOfBirth.ToString("dd/MM/yyyy");

                            // Must follow the DOB assignment, because CalculateAge parses DOB.
                            Age = CalculateAge();
                        }

                    }

                    if (EmployeePersonalDetailsDataObject[0].GenderId > 0)
                    {
                        GenderId = EmployeePersonalDetailsDataObject[0].GenderId;
                    }

                    if (EmployeePersonalDetailsDataObject[0].BloodGroupId > 0)
                    {
                        BloodGroupId = EmployeePersonalDetailsDataObject[0].BloodGroupId;
                    }
                    if (EmployeePersonalDetailsDataObject[0].MaritalStatusId > 0)
                    {
                        MaritalStatusId = EmployeePersonalDetailsDataObject[0].MaritalStatusId;
                    }
                    if (EmployeePersonalDetailsDataObject[0].ReligionId > 0)
                    {
                        ReligionId = EmployeePersonalDetailsDataObject[0].ReligionId;
                    }
                    if (EmployeePersonalDetailsDataObject[0].NationalityId > 0)
                    {
                        NationalityId = EmployeePersonalDetailsDataObject[0].NationalityId;
                    }
                    if (EmployeePersonalDetailsDataObject[0].HigestQualificationId > 0)
                    {
                        QualificationId = EmployeePersonalDetailsDataObject[0].HigestQualificationId;
                    }
                    if (EmployeePersonalDetailsDataObject[0].DesignatedPositionId > 0)
                    {
                        DesigPosId = EmployeePersonalDetailsDataObject[0].DesignatedPositionId;
                    }
                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].IdentificationMark1))
                    {
                        IdMark1 = EmployeePersonalDetailsDataObject[0].IdentificationMark1;
                    }
                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].IdentificationMark2))
                    {
                        IdMark2 = EmployeePersonalDetailsDataObject[0].IdentificationMark2;
                    }

                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].FamilyDoctorName))
                    {
                        IdFamilyDoctor = EmployeePersonalDetailsDataObject[0].FamilyDoctorName;
                    }
                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].FamilyDoctorContactNo))
                    {
                        IdFamilyDoctorContact = EmployeePersonalDetailsDataObject[0].FamilyDoctorContactNo;
                    }
                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].FamilyDoctorAddress1))
                    {
                        FamilyDoctorAdd = EmployeePersonalDetailsDataObject[0].FamilyDoctorAddress1;
                    }
                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].FamilyDoctorContactNo))
                    {
                        FamilyDoctorAddress2 = EmployeePersonalDetailsDataObject[0].FamilyDoctorAddress2;
                    }
                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].FamilyDoctorContactNo))
                    {
                        FamilyDoctorAddress3 = EmployeePersonalDetailsDataObject[0].FamilyDoctorAddress3;
                    }
                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].DisabilityCertifiedRemark))
                    {
                        DisabilityCertText = EmployeePersonalDetailsDataObject[0].DisabilityCertifiedRemark;
                    }
                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].DisabilityRemark))
                    {
                        DisabilityText = EmployeePersonalDetailsDataObject[0].DisabilityRemark;
                    }

                    IsDisabilityCert = EmployeePersonalDetailsDataObject[0].IsDisabilityCertified;
                    if (IsDisabilityCert)
                    {
                        DisableCertLabel = "Yes";
                    }
                    else { DisableCertLabel = "No"; }
                    IsDisability = EmployeePersonalDetailsDataObject[0].IsDisability;
                    if (IsDisability)
                    { DisableLabel = "Yes"; }
                    else
                    {
                        DisableLabel = "No";
                    }
                    IsFirstAid = EmployeePersonalDetailsDataObject[0].IsFirstAidTraining;
                    if (EmployeePersonalDetailsDataObject[0].ColorVisionId > 0)
                    {
                        ColorVisionId = EmployeePersonalDetailsDataObject[0].ColorVisionId;
                    }
                    else
                    {
                        // -1, rather than 0, marks "no colour vision chosen" in the form.
                        ColorVisionId = -1;
                    }

                    // Training dates are shown only when the matching training flag is set, and
                    // never when they hold the 1900 placeholder.
                    if (IsFirstAid)
                    {
                        if (Convert.ToDateTime(EmployeePersonalDetailsDataObject[0].FirstAidDate).ToString("dd/MM/yyyy") != "01/01/1900")
                        {
                            FirstAidTrainingDate = Convert.ToDateTime(EmployeePersonalDetailsDataObject[0].FirstAidDate).ToString("dd/MM/yyyy");
                        }
                        if (Convert.ToDateTime(EmployeePersonalDetailsDataObject[0].FirstAidDueDate).ToString("dd/MM/yyyy") != "01/01/1900")
                        {
                            FirstAidTrainingDueDate = Convert.ToDateTime(EmployeePersonalDetailsDataObject[0].FirstAidDueDate).ToString("dd/MM/yyyy");
                        }
                    }
                    else
                    {
                        FirstAidTrainingDate = string.Empty;
                        FirstAidTrainingDueDate = string.Empty;
                    }
                    IsFireTraining = EmployeePersonalDetailsDataObject[0].IsFireTraining;
                    if (IsFireTraining)
                    {
                        if (Convert.ToDateTime(EmployeePersonalDetailsDataObject[0].FireTrainingDate).ToString("dd/MM/yyyy") != "01/01/1900")
                        {
                            FireTrainingDate = Convert.ToDateTime(EmployeePersonalDetailsDataObject[0].FireTrainingDate).ToString("dd/MM/yyyy");
                        }
                    }
                    else
                    {
                        FireTrainingDate = string.Empty;
                    }
                    if (!string.IsNullOrEmpty(EmployeePersonalDetailsDataObject[0].RandomFirstAidTrainingDate.ToString()))
                    {
                        if (Convert.ToDateTime(EmployeePersonalDetailsDataObject[0].RandomFirstAidTrainingDate).ToString("dd/MM/yyyy") != "01/01/1900")
                        {
                            RandomFirstAidDate = Convert.ToDateTime(EmployeePersonalDetailsDataObject[0].RandomFirstAidTrainingDate).ToString("dd/MM/yyyy");
                        }
                    }
                    else
                    {
                        RandomFirstAidDate = string.Empty;
                    }

                }
                // The raw list, even when null or empty, is kept for the view.
                EmployeePersonalDetailsobj = new List<EmployeePersonalDetail>();
                EmployeePersonalDetailsobj = EmployeePersonalDetailsDataObject;
            }
        }
        /// <summary>
        /// JSON autocomplete handler that returns id and Name of work orders in the user's org and
        /// location whose name contains the typed text; a null title or any error returns 0.
        /// </summary>
        public async Task<IActionResult> OnGetContractor(string title)
        {
            try
            {
                if (title == null) { return new JsonResult(0); }
                // The search text is passed as a parameter and wrapped in % on the database side,
                // so "ab" matches any name containing ab.
                string Query = "select id,Name from mWorkOrder where orgid = @rOrgId and LocationId = @rLocationId and Name like '%' + @rTitle + '%'";

                IEnumerable<dynamic> GetTitleList = await clConnObj.ExecuteSQLAsync<dynamic>(Query, CommandType.Text, [
                         this.clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                   this.clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString()),
                   this.clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,title)
                    ]);
                return new JsonResult(GetTitleList);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Copies the first communication record into the address, email and phone fields; each
        /// value is converted with ToString.
        /// </summary>
        private async Task GetFullEmployeeCommunicationDetails()
        {
            if (hfEmployeeId != 0)
            {
                List<EmployeeCommunication> EmployeeCommunicationdataobj;
                EmployeeCommunicationdataobj = await DBObject.GetEmployeeCommunicationDetailsNew(SecuritySession.UserProfile.OrgId,
               hfEmployeeId);
                if (EmployeeCommunicationdataobj != null && EmployeeCommunicationdataobj.Count > 0)
                {
                    LAAddress1 = EmployeeCommunicationdataobj[0].PresentStreetOne.ToString();
                    LAAddress2 = EmployeeCommunicationdataobj[0].PresentStreetTwo.ToString();
                    LAAddress3 = EmployeeCommunicationdataobj[0].PresentStreetThree.ToString();
                    LACity = EmployeeCommunicationdataobj[0].PresentCity.ToString();
                    LAState = EmployeeCommunicationdataobj[0].PresentState.ToString();
                    LACountry = EmployeeCommunicationdataobj[0].PresentCountry.ToString();
                    LAPincode = EmployeeCommunicationdataobj[0].PresentZipCode.ToString();
                    LAContactNo = EmployeeCommunicationdataobj[0].PresentContactNo.ToString();

                    PAAddress1 = EmployeeCommunicationdataobj[0].PermanentStreetOne.ToString();
                    PAAddress2 = EmployeeCommunicationdataobj[0].PermanentStreetTwo.ToString();
                    PAAddress3 = EmployeeCommunicationdataobj[0].PermanentStreetThree.ToString();
                    PACity = EmployeeCommunicationdataobj[0].PermanentCity.ToString();
                    PAState = EmployeeCommunicationdataobj[0].PermanentState.ToString();
                    PACountry = EmployeeCommunicationdataobj[0].PermanentCountry.ToString();
                    PAPincode = EmployeeCommunicationdataobj[0].PermanentZipCode.ToString();
                    PAContactNo = EmployeeCommunicationdataobj[0].PermanentContactNo.ToString();


                    EAAddress1 = EmployeeCommunicationdataobj[0].EmergencyStreetOne.ToString();
                    EAAddress2 = EmployeeCommunicationdataobj[0].EmergencyStreetTwo.ToString();
                    EAAddress3 = EmployeeCommunicationdataobj[0].EmergencyStreetThree.ToString();
                    EACity = EmployeeCommunicationdataobj[0].EmergencyCity.ToString();
                    EAState = EmployeeCommunicationdataobj[0].EmergencyState.ToString();
                    EACountry = EmployeeCommunicationdataobj[0].EmergencyCountry.ToString();
                    EAPincode = EmployeeCommunicationdataobj[0].EmergencyZipCode.ToString();
                    EAContactNo = EmployeeCommunicationdataobj[0].EmergencyContactNo.ToString();
                    CompanyEmail = EmployeeCommunicationdataobj[0].CompanyEmail.ToString();
                    PersonalEmail = EmployeeCommunicationdataobj[0].PersonalEmail.ToString();
                    CompanyPhoneNo = EmployeeCommunicationdataobj[0].PhoneNoCompany.ToString();
                    ExtensionNo = EmployeeCommunicationdataobj[0].ExtensionNo.ToString();
                    MobileNo = EmployeeCommunicationdataobj[0].MobileNumber.ToString();
                }
                // The raw list, even when null or empty, is kept for the view.
                EmployeeCommunicationDetailsobj = new List<EmployeeCommunication>();
                EmployeeCommunicationDetailsobj = EmployeeCommunicationdataobj;

            }
        }
        /// <summary>
        /// Loads vaccine rows for the employee in the user's org and store location and converts
        /// each stored date into dd/MM/yyyy text, blank for the 1900 placeholder.
        /// </summary>
        private async Task GetEmployeeVaccineDetail()
        {
            if (hfEmployeeId > 0)
            {

                IEnumerable<GetVaccinelist> ListResult = await this.clConnObj.ExecuteSQLAsync<GetVaccinelist>("sHrm.pEmployeeVaccineGet", CommandType.StoredProcedure, [
                         this.clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                           this.clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                          this.clConnObj.GetSqlParam("@rEmployeeId",SqlDbType.BigInt,hfEmployeeId.ToString())

                ]);
                var List = ListResult.ToList();
                // Only Id, IsCheck, LVD and Vaccine are copied; LastVaccineDate in the new rows
                // keeps its default.
                ListVaccine = List.Select(m => new GetVaccinelist
                {
                    Id = m.Id,
                    IsCheck = m.IsCheck,
                    LVD = (Convert.ToDateTime(m.LastVaccineDate).ToString("dd/MM/yyyy") == "01/01/1900") ? "" : Convert.ToDateTime(m.LastVaccineDate).ToString("dd/MM/yyyy"),
                    Vaccine = m.Vaccine
                }).ToList();
            }
        }
        /// <summary>
        /// Counts whole months between the birth month and today, ignoring the day, then splits
        /// them into years and months. Example: born in month 8 of a year 34 years back, now month
        /// 3: 34*12 + (3 - 8) = 403 months, giving "33 Year(s) 7 Month(s)". A future birth date
        /// gives "0 Year(s) 0 Month(s)".
        /// </summary>
        private string CalculateAge()
        {
            int months = 0;
            int returnAge = 0;
            int years = 0;
            if (Convert.ToDateTime(DOB) <= DateTime.Now)
            {
                years = (DateTime.Now.Year - Convert.ToDateTime(DOB).Year);
                months = (DateTime.Now.Month - Convert.ToDateTime(DOB).Month);
                months = (years * 12) + months;

            }
            else
            {
                months = 0;
            }
            // Integer division and remainder split the month total, e.g. 403 / 12 = 33 and 403 %
            // 12 = 7.
            returnAge = months / 12;
            months = months % 12;
            string returndata = returnAge.ToString() + " Year(s) " + months.ToString() + " Month(s)";
            return returndata;
        }

        /// <summary>
        /// Checks the rules in order and stops at the first failure, leaving its message in
        /// TempData for OnPost's re-render. Code and temporary code are required only when codes
        /// are not generated automatically; a copy of an existing employee is exempt from the
        /// temporary-code rule.
        /// </summary>
        private bool ValidateForSave()
        {
            if (!IsTemp && !Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsEmployeeCodeAuto")) && string.IsNullOrEmpty(FindCode))
            {
                TempData["ErrorMessage"] = "Please enter Code";

                return false;
            }

            if (IsTemp && !IsExistingEmployee && !Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsEmployeeCodeAuto")) && string.IsNullOrEmpty(TempCode))
            {
                TempData["ErrorMessage"] = "Please enter Temporary-Code";

                return false;
            }
            // A first-aid due date without a training date is rejected; a training date alone is
            // allowed.
            if (IsFirstAid == true && !string.IsNullOrEmpty(FirstAidTrainingDueDate) && string.IsNullOrEmpty(FirstAidTrainingDate))
            {
                TempData["ErrorMessage"] = "Please Select First Aid Training Date";
                return false;

            }
            if (IsFireTraining && string.IsNullOrEmpty(FireTrainingDate))
            {
                TempData["ErrorMessage"] = "Please Select Fire Training Date";
                return false;
            }
            // Both dates parse with the current culture, and a null parses to DateTime.MinValue.
            // With both missing the two values are equal, so the save is rejected; with only DOB
            // missing it passes.
            if (Convert.ToDateTime(DOB) >= Convert.ToDateTime(DOJ))
            {
                TempData["ErrorMessage"] = "Enter valid DOB OR DOJ";
                return false;
            }

            return true;
        }


        #endregion
        #region Search
        /// <summary>
        /// JSON lookup of an employee by code in the user's org and location. When something is
        /// returned, it also stores the lookup in TempData for the next OnGet, which reads it in
        /// the non-edit branch. It returns the record with an encoded id, or null when nothing is
        /// found or an error occurs.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeedetails(string code, bool isExistsing)
        {
            try
            {
                if (DBObject == null || SecuritySession.UserProfile == null)
                {
                    return new JsonResult(null);
                }

                // Starts as a blank object, so an empty code skips the lookup and still returns
                // this blank object and writes TempData.
                EmployeeDetails objEmployeeDetails = new EmployeeDetails();

                if (!string.IsNullOrEmpty(code))
                {
                    objEmployeeDetails = await DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, 0, code, SecuritySession.UserProfile.LocationId);
                }
                if (objEmployeeDetails != null)
                {
                    // TempData outlives this JSON request, so the copy state reaches the GET the
                    // browser makes next.
                    TempData["IsExistingEmployee"] = isExistsing;
                    TempData["ExistingEmployeeCode"] = code ?? "";
                    TempData["ExistingEmployeeId"] = (objEmployeeDetails != null ? objEmployeeDetails.EmployeeId : 0).ToString();
                    objEmployeeDetails.EncodeEmployeeId = objEmployeeDetails != null ? Core.Common.Common.Encode(objEmployeeDetails.EmployeeId.ToString()) : "0";
                    return new JsonResult(objEmployeeDetails);
                }
                else
                {
                    return new JsonResult(null);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(null);
            }
        }
        #endregion 
        #region Delete

        /// <summary>
        /// Deletes the employee with the given Id when the user may delete and the record exists
        /// for their org and location. Success writes an audit entry and redirects to a blank form;
        /// other outcomes redirect back to the current employee with a message.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(long Id, string codet)
        {
            try
            {
                // The same permission message is shown when no record with this Id is found for
                // the user's org and location.
                if (!AllowDelete || await DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, Id, string.Empty, SecuritySession.UserProfile.LocationId) == null)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete this record";
                    return RedirectToPage("./Index");
                }
                CommonUtilityDB objCommonDB = new CommonUtilityDB(strConnectionString);
                int Result = 0;
                // Deletes by id from sHrm.tEmployeeMaster; the Status result decides the message.
                Result = await objCommonDB.DeleteRecord(0, Id, "sHrm.tEmployeeMaster");
                switch (Result)
                {
                    case (int)Status.Error:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    // Only this case returns early; the error and reference cases fall through to
                    // the redirect at the end.
                    case (int)Status.Deleted:
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId.ToString(), (int)TaskId.EmployeeManagement.EmployeeAllDetail, "Delete", 0, codet, (int)LookUpTypes.Audit, (int)LookUpValues.Normal);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Index");
                    case (int)Status.ReferencePending:
                        TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // hfEmployeeId here is the value bound from the posted form, not necessarily the Id
            // passed to the handler.
            return RedirectToPage("./Index", "", new { empid = Core.Common.Common.Encode(hfEmployeeId.ToString()) });
        }
        #endregion 


        /// <summary>
        /// Row shape for a family member, holding ids plus display text for relation, blood group
        /// and gender, with DOB and Age as text.
        /// </summary>
        public class GetFamilyList
        {
            public int RelationId { get; set; }
            public int BloodGroupId { get; set; }
            public int GenderId { get; set; }
            public string Name { get; set; }
            public string Relation { get; set; }
            public string BloodGroup { get; set; }
            public string Gender { get; set; }
            public string DOB { get; set; }
            public string Age { get; set; }
            public bool InActive { get; set; }
            public bool IsObsolete { get; set; }
            public long EmployeeId { get; set; }
            public long familyId { get; set; }
            public int TempId { get; set; }
        }
    }

}
