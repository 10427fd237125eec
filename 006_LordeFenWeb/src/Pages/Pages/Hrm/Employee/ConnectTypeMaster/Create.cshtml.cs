/*
 * Razor page model for creating a connect type. The constructor resolves the connection string,
 * reads hdnNavId from the query, sets the screen title and gets the create, edit and delete
 * permissions from SecurityHelper. GET fills the main-type dropdown. POST checks AllowCreate,
 * refills the dropdown, copies the bound form fields into a ConnectTypeMaster entity and passes it
 * to CommonConnectType.CreateOrUpdateCTM, whose message goes into TempData. On success it
 * redirects back to this page with hdnNavId; otherwise it shows the form again.
 */
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.Hrm.EmployeeBE;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ConnectTypeMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Built from configuration by getconnectionstring in the constructor; every _Common and
        /// DBObject read uses it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each read builds a new CommonConnectType, so no state carries over between calls.
        /// </summary>
        public CommonConnectType _Common
        {
            get
            {
                CommonConnectType _Common = new CommonConnectType(this.strConnectionString);
                return _Common;
            }
        }

        public ConnectTypeMasterDB DBObject
        {
            get
            {
                ConnectTypeMasterDB DBObject = new ConnectTypeMasterDB(this.strConnectionString);
                return DBObject;
            }
        }

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Navigation id read from the query string in the constructor and passed on in the
        /// redirect after a successful create.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }

        #region Initialization

        [BindProperty]
        public List<SelectListItem> HCMainType { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public string Code { get; set; }

        /// <summary>
        /// Main type chosen in the dropdown; copied into HealthCounsellingMainTypeId on the entity.
        /// </summary>
        [BindProperty]
        public int HCMainTypeId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        #endregion

        #region  Constructor

        /// <summary>
        /// Runs on every request before the handler, so the permissions and the screen title are
        /// ready for both GET and POST.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            this.ScreenName = this.SetScreenTitle((int)HRScreenId.EmployeeManagement.ConnectTypeMaster, strConnectionString);
            GetPermission();
        }

        /// <summary>
        /// Asks SecurityHelper about each permission on the ConnectTypeMaster task; OnPost checks
        /// only AllowCreate.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.ConnectTypeMaster, Core.Framework.BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.ConnectTypeMaster, Core.Framework.BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.ConnectTypeMaster, Core.Framework.BaseFrameworkBE.PermissionType.Delete);
        }
       
        /// <summary>
        /// A load failure is logged and reported through TempData instead of failing the page,
        /// which leaves HCMainType unset.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                HCMainType = await _Common.FillHealthConnectMainType();
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<ActionResult> OnPost()
        {
            // Without create permission the form is shown again with an error. The dropdown is
            // refilled because the page is drawn from HCMainType.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create records";
                HCMainType = await _Common.FillHealthConnectMainType();
                return Page();
            }
            try
            {
                // The dropdown is loaded before saving, so a failed save can still return Page()
                // with its options.
                HCMainType = await _Common.FillHealthConnectMainType();
                int sh = await CreateConnectTypeMaster();
                if (sh == 1)
                {
                    // On success a Create audit entry with an empty description is written here,
                    // in addition to the one CreateOrUpdateCTM writes with the title.
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId,
                                                             SessionHelper.SecuritySession.UserProfile.UserId,
                                                             SessionHelper.SecuritySession.UserProfile.SessionId,
                                                             (int)Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.ConnectTypeMaster, Core.Framework.BaseFrameworkBE.PermissionType.Create.ToString(),
                                                             0, "", clAuditLog.AuditType.HRM);

                    // Redirecting after the post shows an empty form; the success message is
                    // carried in TempData.
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the form is shown again with whatever TempData the
                // failed step set.
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        #endregion

        /// <summary>
        /// Returns 1 on success and 2 on any failure, setting TempData Message or ErrorMessage from
        /// the result's Tempvalue. Id is left at 0, so CreateOrUpdateCTM takes its insert path.
        /// </summary>
        private async Task<int> CreateConnectTypeMaster()
        {
            Core.Business.Hrm.EmployeeBE.ConnectTypeMaster ConnectTypeMasterData = new Core.Business.Hrm.EmployeeBE.ConnectTypeMaster();
            ConnectTypeMasterData.Code = Code;
            ConnectTypeMasterData.Title = Name;
            ConnectTypeMasterData.IsObsolete = IsObsolete;
            ConnectTypeMasterData.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
            ConnectTypeMasterData.HealthCounsellingMainTypeId = HCMainTypeId;

            IDictionary<string, string> result = null;

            var resu = await _Common.CreateOrUpdateCTM(ConnectTypeMasterData);
            result = resu;
            if (result != null)
            {
                if (result["Id"].ToString() == "1")
                {
                    TempData["Message"] = result["Tempvalue"].ToString();
                    return 1;

                }
                else if (result["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = result["Tempvalue"].ToString();
                    return 2;

                }
            }
            return 2;
        }
    }
}
