/*
 * Backs an employee custom search page, with bound filter fields and the option lists behind them.
 * Multi-select list boxes post into int arrays, while the alert section uses single-value "Alert"
 * ids and its own option lists. The constructor resolves the connection string, then the screen
 * title, the read permission and the UID-number setting, in that order. OnGet fills the
 * drop-downs, preselects the user's profile location in both location lists, and then awaits a
 * chain of list loaders one after another. The helper properties create a new data-access object
 * from strConnectionString on every access, so that field must be set before any of them is used.
 */
using Microsoft.AspNetCore.Mvc;
using SelectListItem = Microsoft.AspNetCore.Mvc.Rendering.SelectListItem;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System.Data;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using System.Data.SqlClient;
using static LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId;
using static LordeFen.SessionHelper.SecuritySession;
using LordeFen.Infrastructure.Helper;
using Dapper;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using static System.Net.Mime.MediaTypeNames;
using System.Xml.Linq;
using System.Linq;
using static LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel.IndexModel;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration through getconnectionstring, not from the
        /// injected options handed to the base class; every helper property and the screen-title
        /// lookup read it.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        public readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        public readonly IOptions<LordeFen.Core.AppSettings> appSettings;
        /// <summary>
        /// Assigned inside the try block and again after it, so it holds the injected options even
        /// when an earlier constructor step throws and is only logged.
        /// </summary>
        private readonly IOptions<AppSettings> options;
        public bool AllowRead { get; set; }

        private string _storedGlobalSearchValue;
        public string ScreenName { get; set; }
        [BindProperty]
        public string UIDNumber { get; set; }

        /// <summary>
        /// Set at construction by CheckConfiguration; because it is a bound property, a value
        /// posted back on a POST replaces that configured value during model binding.
        /// </summary>
        [BindProperty]
        public bool divUIDNumber { get; set; }

        [BindProperty]
        public string IDNo { get; set; }
        [BindProperty]
        public string FirstName { get; set; }
        [BindProperty]
        public string LastName { get; set; }
        [BindProperty]
        public int TargetGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }
        [BindProperty]
        public string DOBFromDate { get; set; }
        [BindProperty]
        public string DOBToDate { get; set; }
        [BindProperty]
        public string DOJFromDate { get; set; }
        [BindProperty]
        public string DOJToDate { get; set; }
        [BindProperty]
        public int[] CompanyGroupId { get; set; }   // only for list box dragdrop
        /// <summary>
        /// Single-value counterpart of the CompanyGroupId array, used by the alert section; the
        /// other "...Alert" ids below follow the same pattern.
        /// </summary>
        [BindProperty]
        public int CompanyGroupIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompanyGroup { get; set; }
        [BindProperty]
        public int[] CompanyId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public int CompanyIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty]
        public int[] JobTitleid { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddljobTitle { get; set; }
        [BindProperty]
        public int[] StatusId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        [BindProperty]
        public int[] ReligionId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlReligion { get; set; }
        [BindProperty]
        public int[] MaritalStatusId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlMaritalStatus { get; set; }
        [BindProperty]
        public int[] QualificationId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlQualification { get; set; }
        [BindProperty]
        public int[] GenderId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }
        [BindProperty]
        public int[] ContractorId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlContractor { get; set; }
        [BindProperty]
        public int[] DesignationId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }
        [BindProperty]
        public int[] EmployeeTypeId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }
        [BindProperty]
        public int[] BloodGroupId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlBloodGroup { get; set; }
        [BindProperty]
        public int[] MedicalCoverageId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlMedicalCoverage { get; set; }
        [BindProperty]
        public int[] DepartmentGroupId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public int DepartmentGroupIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }
        [BindProperty]
        public int[] DepartmentId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public int DepartmentIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public int[] NationalityId { get; set; }   // only for list box dragdrop
        [BindProperty]
        public List<SelectListItem> ddlNationality { get; set; }
        [BindProperty]
        public bool SaveReport { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public string ReportName { get; set; }
        [BindProperty]
        public bool IsCommon { get; set; }
        [BindProperty]
        public int FieldId { get; set; }
        [BindProperty]
        public List<SelectListItem> LstField { get; set; }
        [BindProperty]
        public string ColumnName { get; set; }
        [BindProperty]
        public string ButtonType { get; set; }

        /// <summary>
        /// Not bound, so it only holds what is loaded during the current request and is empty on a
        /// fresh post.
        /// </summary>
        public List<LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch> _lstReportList { get; set; }
        public List<LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch> _lstEmployeeMasterSearchDataList { get; set; }

        /// <summary>
        /// On GET it is set to the logged-in user's profile location, taken from ddlLocation.
        /// </summary>
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocation { get; set; }

        [BindProperty]
        public bool IsLocation { get; set; }

        [BindProperty]
        public int rdId { get; set; }
        [BindProperty]
        public string Subject { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public string EmailId { get; set; }
        [BindProperty]
        public string MobileNo { get; set; }
        [BindProperty]
        public string EmpCode { get; set; }
        [BindProperty]
        public string EmpFName { get; set; }
        [BindProperty]
        public string EmpLName { get; set; }
        [BindProperty]
        public bool IsSMS_Custom { get; set; }
        [BindProperty]
        public bool IsEmail_Custom { get; set; }
        [BindProperty]
        public bool IsSMS_filter { get; set; }
        [BindProperty]
        public bool IsEmail_filter { get; set; }
        [BindProperty]
        public bool IsMobile_filter { get; set; }
        [BindProperty]
        public bool IsWhatsApp_filter { get; set; }
        [BindProperty]
        public bool IsCreateOtherGroup { get; set; }
        [BindProperty]
        public int OtherGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> OtherGroupList { get; set; }
        [BindProperty]
        public int BussinessId { get; set; }
        [BindProperty]
        public List<SelectListItem> BussinessList { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyList { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationMainList { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationList { get; set; }
        [BindProperty]
        public int FromSerialNo { get; set; }
        [BindProperty]
        public int ToSerialNo { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentList { get; set; }
        [BindProperty]
        public List<GetOtherGroup> ListOtherGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyGroupList { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentGroupList { get; set; }
        [BindProperty]
        public int StatusAlertId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatusAlert { get; set; }
        [BindProperty]
        public int GenderIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGenderAlert { get; set; }
        [BindProperty]
        public int DesignationIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDesignationAlert { get; set; }
        [BindProperty]
        public int EmployeeTypeIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> EmployeeTypeListAlert { get; set; }
        [BindProperty]
        public int BloodGroupIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBloodGroupAlert { get; set; }
        [BindProperty]
        public int NationalityIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlNationalityAlert { get; set; }
        [BindProperty]
        public int JobTitleIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> ddljobTitleAlert { get; set; }
        [BindProperty]
        public int LocationIdAlert { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationListAlert { get; set; }

        /// <summary>
        /// Any exception is caught and logged, so the page still constructs; ScreenName then stays
        /// null and AllowRead stays false if the failure happens before they are assigned.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration, IOptions<AppSettings> _appSettings, IOptions<AppSettings> options) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.appSettings = _appSettings;
                _configuration = configuration;
                this.options = options;
                // Must run before SetScreenTitle, which receives this connection string, and
                // before any helper property that builds a data-access object from it.
                strConnectionString = getconnectionstring(configuration);
                this.ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.EmployeeCustomSearch, strConnectionString);
                // Read permission for this screen's task; false when not granted or when an
                // earlier step threw.
                this.AllowRead = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Hrm.EmployeeCustomSearch, Core.Framework.BaseFrameworkBE.PermissionType.Read);
                CheckConfiguration();
            }
            catch(Exception ex)
            {
                // Logs with the exception message as the template and then continues, leaving
                // later constructor steps unrun.
                Serilog.Log.Error(ex, ex.Message);
            }
            this.options = options;
        }

        /// <summary>
        /// Not cached: each access builds a new connection wrapper from the current
        /// strConnectionString.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Each access creates a new instance, so the two GetUserLocations calls in OnGet run on
        /// separate objects.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, _configuration); }
        }
        /// <summary>
        /// Returns a fresh data-access instance per call, bound to the same connection string.
        /// </summary>
        public EmployeeCustomSearchDB EmployeeCustomSearchServiceClient()
        {
            return new EmployeeCustomSearchDB(strConnectionString);
        }

        public CircularDB _CircularDB
        {
            get { return new CircularDB(strConnectionString); }
        }

        [BindProperty]
        public int _Id { get; set; }

        public async Task OnGet(int? formno)
        {
            // Convert.ToInt32 turns a missing formno into 0, so a request without it gives _Id 0,
            // and formno=5 gives 5.
            this._Id = Convert.ToInt32(formno);

            // Must come before the location lookup below, which reads ddlLocation filled here.
            BindDropDownList();

            // Takes the first item whose Value equals the profile LocationId; if the user's
            // locations do not include it, indexing the empty list throws
            // ArgumentOutOfRangeException. Example: profile location 3 and an item with Value "3"
            // give LocationId 3.
            string LocationVal = ddlLocation.Where(x => x.Value == LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()).ToList()[0].Value;
            this.LocationId = int.Parse(LocationVal);

            // Both branches store the value IsLocation already has, so this block leaves it
            // unchanged.
            if (this.IsLocation == true)
            {
                this.IsLocation = true;
            }
            else
            {
                this.IsLocation = false;
            }

            // Loaders run strictly one after another, each awaited before the next starts.
            await SearchReportList();
            await GetOtherGroupList();
            await GetLocMainGroupList();
            await GetStatusList();
            await GetGenderList();
            await GetDesignationList();
            await GetEmployeeTypeList();
            await GetBloodGroupList();
            await GetNationalityList();
            await GetJobTitleList();
            await GetCompanyGroupList();
            await GetDepartmentGroupList();
            // A second location list for the alert section, fetched separately and preselected
            // with the same profile-location match, which throws the same way when no item
            // matches.
            LocationListAlert = commonFunction.GetUserLocations();
            string LocationValAlert = LocationListAlert.Where(x => x.Value == LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()).ToList()[0].Value;
            this.LocationIdAlert = int.Parse(LocationValAlert);
        }

        /// <summary>
        /// Reads a user-level configuration value and maps it to divUIDNumber; a null value
        /// converts to false, and a string other than "True" or "False" (case-insensitive) makes
        /// Convert.ToBoolean throw FormatException, which the constructor catches and logs.
        /// </summary>
        public void CheckConfiguration()
        {
            dynamic val;
            // The value is dynamic, so the Convert.ToBoolean overload is chosen at run time from
            // the value's actual type.
            val = ConfigurationHelper.GetUserConfigurationValue("sExamination.IsMROMergeUIDNumberWise");
            if (Convert.ToBoolean(val))
            {
                divUIDNumber = true;
            }
            else
            {
                divUIDNumber = false;
            }
        }
        /// <summary>
        /// Fills the target-group list, the employee column-name list and the user's locations;
        /// OnGet relies on ddlLocation being set here before it reads it.
        /// </summary>
        public void BindDropDownList()
        {
            ddlTargetGroup = BindTargetGroupDropDownList();
            LstField = GetEmployeeColumnName();
            ddlLocation = commonFunction.GetUserLocations();
        }
    }
}
