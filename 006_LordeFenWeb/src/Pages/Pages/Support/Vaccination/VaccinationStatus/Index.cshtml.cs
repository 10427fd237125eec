/*
 * Fills four filter dropdowns for a vaccination status report and, on post, runs a filtered status
 * query scoped to the signed-in user's organization and store location. IndexModel reaches the
 * data through VaccinationStatusCommon, which runs SQL through clConn for the dropdown lists and
 * hands the status query to EmployeeDetailDashboardDB. A GET loads only the dropdowns. A POST runs
 * the query first and then reloads the dropdowns, so the page always renders with its lists. Most
 * failures are caught and logged with Serilog, and some also set TempData["ErrorMessage"].
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.VaccinationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using Microsoft.IdentityModel.Tokens;

namespace LordeFen.Web.Pages.Pages.Support.Vaccination.VaccinationStatus
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring(configuration), not from the injected options, and handed
        /// to every VaccinationStatusCommon created through _CommonVaccinationStatus.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }

        [BindProperty]
        public int VaccineDoseId { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlVaccineDose { get; set; }

        [BindProperty]
        public int ReportTypeId { get; set; }

        [BindProperty]
        public int EmployeeTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlEmployeeType { get; set; }

        [BindProperty]
        public int StatusId { get; set; }

        [BindProperty]
        public int VaccineId { get; set; }

        /// <summary>
        /// Set only during a post: true when ReportTypeId is 1, false for any other positive value,
        /// and left as bound when ReportTypeId is zero or negative.
        /// </summary>
        [BindProperty]
        public bool flg { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlVaccine { get; set; }

        [BindProperty]
        public long DepartmentId { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlDepartment { get; set; }

        [BindProperty]
        public string? MultiCode { get; set; }

        [BindProperty]
        public List<LordeFen.Core.Business.Support.VaccinationBE.VaccinationStatus>? VaccinationStatusDataList { get; set; }

        /// <summary>
        /// Expression-bodied, so every read builds a new helper; one LoadAllDropdown call creates
        /// four of them.
        /// </summary>
        public VaccinationStatusCommon _CommonVaccinationStatus => new VaccinationStatusCommon(strConnectionString);

        /// <summary>
        /// Failures here are only logged, so the page can still be built with strConnectionString
        /// or ScreenName left unset.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.SupportScreenId.Vaccination.VaccinationStatus, strConnectionString); // Set screen Title

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public void OnGet()
        {
            try
            {

                // On GET no query runs, so VaccinationStatusDataList stays null until a post.
                LoadAllDropdown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// All four lists share one try block, so a failure in one skips the lists after it, leaves
        /// them null and sets the error message.
        /// </summary>
        private void LoadAllDropdown()
        {
            try
            {
                ddlVaccineDose = _CommonVaccinationStatus.BindVaccineDoseDropDownList();
                ddlVaccine = _CommonVaccinationStatus.BindVaccineDropDownList();
                ddlDepartment = _CommonVaccinationStatus.BindDepartmentDropDownList();
                ddlEmployeeType = _CommonVaccinationStatus.BindEmployeeTypeDropDownList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                // The IActionResult returned here is discarded; OnPost always renders its own
                // Page() below.
                await GetVaccinationLogMasterData();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Runs after the query whether it succeeded or failed, so the dropdowns are refilled
            // on every post.
            LoadAllDropdown();

            return Page();
        }

        public async Task<IActionResult> GetVaccinationLogMasterData()
        {
            List<LordeFen.Core.Business.Support.VaccinationBE.VaccinationStatus> VaccinationLogMasterDataList = new List<LordeFen.Core.Business.Support.VaccinationBE.VaccinationStatus>();
            try
            {
                // A missing report type stops before any query, and VaccinationStatusDataList
                // keeps whatever was bound.
                if (ReportTypeId <= 0)
                {
                    TempData["ErrorMessage"] = "Please Select ReportType";
                    return Page();
                }
                else if (ReportTypeId == 1)
                {
                    flg = true;
                }
                else
                {
                    flg = false;
                }

                LordeFen.Core.Business.Support.VaccinationBE.VaccinationStatus vaccinationstatus = new LordeFen.Core.Business.Support.VaccinationBE.VaccinationStatus();
                vaccinationstatus.VaccineId = VaccineId;
                vaccinationstatus.ReportTypeId = ReportTypeId;
                // Maps the posted status to the value sent onward: StatusId 0 becomes -1, 1
                // becomes 0, and any other value, for example 2, becomes 1.
                int EmployeeStatus = 0;
                if (StatusId == 0)
                {
                    EmployeeStatus = -1;
                }
                else if (StatusId == 1)
                {
                    EmployeeStatus = 0;
                }
                else
                {
                    EmployeeStatus = 1;
                }
                vaccinationstatus.StatusId = EmployeeStatus;
                vaccinationstatus.EmployeeTypeId = EmployeeTypeId;   //Employee Type
                vaccinationstatus.MultiCode = MultiCode;                    //name or code or cont
                vaccinationstatus.DepartmentId = DepartmentId;
                // Org and store location come from the session profile rather than the form, so
                // results stay limited to the current user's scope.
                vaccinationstatus.OrgId = SecuritySession.UserProfile.OrgId;
                vaccinationstatus.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                vaccinationstatus.DepartmentId = DepartmentId;
                var VaccinationStatusList = await _CommonVaccinationStatus.GetVaccinationStatusData(vaccinationstatus);

                VaccinationLogMasterDataList = VaccinationStatusList;

                // GetVaccinationStatusData swallows its own errors and returns an empty list, so a
                // failed query shows as an empty table without the error message below.
                if (VaccinationLogMasterDataList != null)
                {
                    VaccinationStatusDataList = VaccinationLogMasterDataList;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            return Page();
        }
    }

    /// <summary>
    /// Wraps the SQL for the page's dropdowns and status query; it holds only the connection
    /// strings and creates a fresh data object on each property read.
    /// </summary>
    public class VaccinationStatusCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public VaccinationStatusCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each access creates a new instance over the same connection strings, as clConnObj does
        /// below.
        /// </summary>
        public EmployeeDetailDashboardDB EmployeeDetailDB => new EmployeeDetailDashboardDB(strConnectionString);
        public clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Uses SqlQuery.VaccineMasterDropDownList, a different query from the one
        /// BindVaccineDropDownList runs.
        /// </summary>
        public List<SelectListItem>? BindVaccineDoseDropDownList()
        {
            bool isObsolete = false;
            string s = SqlQuery.VaccineMasterDropDownList();

            // .Result blocks on the async call, and parameter values go as strings, such as
            // "False" for the bit and the org id's digits. Exceptions are not caught here and
            // reach LoadAllDropdown.
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(s, System.Data.CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
            }).Result;

            return result.ToList();
        }

        public List<SelectListItem>? BindVaccineDropDownList()
        {
            bool isObsolete = false;
            string s = SqlQuery.VaccineMasterList();

            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(s, System.Data.CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
            }).Result;

            return result.ToList();
        }

        /// <summary>
        /// The only dropdown method that catches its own errors; it returns an empty list, not
        /// null, when the query fails.
        /// </summary>
        public List<SelectListItem>? BindDepartmentDropDownList()
        {
            List<SelectListItem>? departmentdropdown = new List<SelectListItem>();
            try
            {
                string s = SqlQuery.DepartmentMasterList();

                var result = clConnObj.ExecuteSQLAsync<SelectListItem>(s, System.Data.CommandType.Text, new[] {
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                }).Result;

                departmentdropdown = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return departmentdropdown;
        }
        public List<SelectListItem>? BindEmployeeTypeDropDownList()
        {

            bool isObsolete = false;
            string s = SqlQuery.EmployeeTypeMasterList();

            // Sends a fixed @rStatusTypeId of "4" along with the two parameters the vaccine lists
            // use.
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(s, System.Data.CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rStatusTypeId", System.Data.SqlDbType.Int,"4"),
            }).Result;

            return result.ToList();
        }

        /// <summary>
        /// Returns an empty list when GetVaccinePendingDetail throws, so callers cannot tell a
        /// failure from a query with no rows.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.Support.VaccinationBE.VaccinationStatus>> GetVaccinationStatusData(LordeFen.Core.Business.Support.VaccinationBE.VaccinationStatus vaccinationstatus)
        {
            var VaccinationLogMasterDataList = new List<LordeFen.Core.Business.Support.VaccinationBE.VaccinationStatus>();
            try
            {
                VaccinationLogMasterDataList = await EmployeeDetailDB.GetVaccinePendingDetail(vaccinationstatus);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return VaccinationLogMasterDataList;
        }
    }
}
