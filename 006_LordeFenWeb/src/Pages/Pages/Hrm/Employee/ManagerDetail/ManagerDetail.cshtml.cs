/*
 * Runs a Razor page that shows one employee's code and full name, a list of manager types and the
 * managers already assigned to that employee, and lets the user assign another manager. The
 * constructor sets the connection, screen title and permission flags. OnGet decodes the employee
 * id, then loads the manager types, the employee header and the manager list, one after another.
 * OnPostAdd writes an audit entry, stores the new assignment, sets a TempData message and
 * redirects back to this page with the id re-encoded, so the GET path reloads everything. Errors
 * in the loaders and in the post are logged rather than rethrown.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ManagerDetail
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each access builds a new EmployeeDetailsDB from the current connection options, so no
        /// instance is shared between calls.
        /// </summary>
        public EmployeeDetailsDB DBObject { get { return new EmployeeDetailsDB(strConnectionString); } }

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowRead { get; set; }

        [BindProperty]
        public string CodeT { get; set; }

        /// <summary>
        /// OnGet sets both ids from the same decoded value. The loaders and the post read only
        /// hfEmployeeId, which the post gets from the bound form field.
        /// </summary>
        [BindProperty]
        public long hfEmployeeId { set; get; }

        [BindProperty]
        public long hmEmployeeId { set; get; }

        [BindProperty]
        public long EmployeeManagerId { set; get; }

        [BindProperty]
        public string EmployeeManagerCode { set; get; }

        [BindProperty]
        public int EmployeeManagerTypeId { set; get; }
        [BindProperty]
        public List<SelectListItem> EmployeeManagerType { get; set; }

        [BindProperty]
        public int TempoId { set; get; }

        [BindProperty]
        public string NameT { get; set; }

        [BindProperty]
        public string CompanyName { set; get; }

        [BindProperty]
        public string NatureOfWork { set; get; }

        [BindProperty]
        public string ExposureHistory { set; get; }

        [BindProperty]
        public string Duration { set; get; }

        [BindProperty]
        public List<ManagerDetail> managerDetail { get; set; }

        public string EncodehfEmployeeId { get; set; }

        [BindProperty]
        public bool IsHierarchyVisible { get; set; }
        /// <summary>
        /// Page-side copy of each row returned by DBObject.GetManagerDetail, so the view binds to a
        /// type owned by this model.
        /// </summary>
        public class ManagerDetail
        {
            public long EmployeeId { set; get; }
            public string Name { get; set; }
            public string Code { get; set; }
            public string Email { get; set; }
            public string MobileNo { get; set; }

            public int ManagerTypeId { set; get; }
            public string EmployeeManager { get; set; }
        }

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // The base class gets the injected options, but every query in this class uses this
            // field, which is resolved from configuration.
            strConnectionString = getconnectionstring(configuration);
            this.ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.ManagerDetail, this.strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// Like DBObject, this builds a new instance on every access.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);


        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)(TaskId.EmployeeManagement.ManagerHierarchy), PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)(TaskId.EmployeeManagement.ManagerHierarchy), PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)(TaskId.EmployeeManagement.ManagerHierarchy), PermissionType.Delete);
            AllowRead = SecurityHelper.IsTaskPermissionAllowed((int)(TaskId.EmployeeManagement.ManagerHierarchy), PermissionType.Read);

            // Convert.ToBoolean turns a null value into false and throws FormatException on text
            // other than "true" or "false", which would fail construction of the page.
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Employee.ManageHierarchyVisible")))
                IsHierarchyVisible = true;
            else
                IsHierarchyVisible = false;
        }

        public async Task OnGet(string empid, int? flag)
        {
            EncodehfEmployeeId = empid;
            // The decoded text must parse as an integer, or Convert.ToInt64 throws before anything
            // loads.
            hfEmployeeId = Convert.ToInt64(LordeFen.Core.Common.Common.Decode(empid));
            hmEmployeeId = Convert.ToInt64(LordeFen.Core.Common.Common.Decode(empid));

            // Each load is awaited before the next starts. A failed manager-type load leaves the
            // dropdown null, but the other loads still run.
            await LoadDropDown();
            await GetEmpDetailDataLis();

            managerDetail = await GetManagerDetail();
        }

        private async Task GetEmpDetailDataLis()
        {
            // With an id of zero or less, no lookup runs and CodeT and NameT stay null.
            if (hfEmployeeId > 0)
            {
                EmployeeDetails? result;
                // The session marker "EmployeeSearchAll" selects a search across the whole
                // organisation. Without it, the lookup also filters by the user's location.
                if (HttpContext.Session.GetString("SearchAll") != null && HttpContext.Session.GetString("SearchAll") == "EmployeeSearchAll")
                {
                    result = await DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, hfEmployeeId, string.Empty);
                }
                else
                {
                    result = await DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, hfEmployeeId, string.Empty, SecuritySession.UserProfile.LocationId);
                }
                CodeT = result?.Code;
                // Null parts join as empty text. For example, "Ana", null and "Ruiz" give "Ana
                // Ruiz" with two spaces, and a null result gives a name of two spaces.
                NameT = result?.FirstName + " " + result?.MiddleName + " " + result?.LastName;
            }
        }

        public async Task LoadDropDown()
        {
            try
            {
                #region EmployeeManagerType
                // Parameters are passed as strings, so this bit goes over as "False".
                bool rIsObsolete = false;
                string query = "usp_GetEmployeeManagerType";

                var lstEmployeeManagerType = await clConnObj.ExecuteSQLAsync<SelectListItem>
                                                                        (query, CommandType.StoredProcedure,
                                                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                                                        );

                // If the call throws, this line is skipped and EmployeeManagerType keeps its
                // previous value, null on a fresh GET.
                this.EmployeeManagerType = lstEmployeeManagerType.ToList();
                #endregion

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Never returns null. With an id of zero or less, no rows, or an exception, it returns an
        /// empty list.
        /// </summary>
        private async Task<List<ManagerDetail>?> GetManagerDetail()
        {
            List<ManagerDetail> managerObj = new List<ManagerDetail>();
            try
            {
                if (hfEmployeeId > 0)
                {
                    var result = await DBObject.GetManagerDetail(SecuritySession.UserProfile.OrgId, hfEmployeeId);
                    if (result != null && result.Count > 0)
                    {
                        managerObj = result.Select(m => new ManagerDetail
                        {
                            Name = m.Name,
                            Code = m.Code,
                            EmployeeId = m.EmployeeId,
                            Email = m.Email,
                            MobileNo = m.MobileNo,
                            ManagerTypeId = m.ManagerTypeId,
                            EmployeeManager = m.EmployeeManager
                        }).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return managerObj;
        }
        public async Task<ActionResult> OnPostAdd()
        {
            try
            {
                // Needs a nonzero employee id and a positive manager id. EmployeeManagerTypeId is
                // passed through without a check.
                if (hfEmployeeId != 0 && EmployeeManagerId > 0)
                {
                    // The audit entry is written before the insert, so it is recorded even when
                    // the insert fails or throws.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)TaskId.EmployeeManagement.ManagerHierarchy, "ManagerDetail Add", 0, string.Empty, (int)Core.ActivityTypeEnum.Add, 2023);
                    var result = await DBObject.AddManagerDetail(SecuritySession.UserProfile.OrgId, hfEmployeeId, EmployeeManagerId, EmployeeManagerTypeId);

                    // A positive result counts as success. Zero or a negative value shows the
                    // error message.
                    if (result > 0)
                    {
                        TempData["Message"] = "Updated Successfully";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error In Updation";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please select Manager";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The redirect runs on every path, including after a logged exception, which sets no
            // TempData message. The id is re-encoded so OnGet can decode it again.
            return RedirectToPage("./Index", new { empid = LordeFen.Core.Common.Common.Encode(hfEmployeeId.ToString()), flag = 1 });
        }
    }
}
