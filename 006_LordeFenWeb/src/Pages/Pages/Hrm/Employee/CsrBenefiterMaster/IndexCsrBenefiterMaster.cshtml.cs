/*
 * Backs the CSR benefiter list page. GET and POST run the same search, which sends the bound Code,
 * Title and type filter plus the user's location to the stored procedure in
 * CommonCsrBenefiterMaster. The results go into OtherMasreList, and the type list is reloaded for
 * the filter dropdown. Before a handler runs, the constructor sets the connection, navigation id,
 * screen title and the create permission.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterMaster
{
    public class IndexModel : MasterPageModel
    {

        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        public List<EmployeeDetails> OtherMasreList;

        public string ScreenName { get; set; }

        /// <summary>
        /// Only the create permission is resolved on this page.
        /// </summary>
        public bool AllowCreate { get; set; } = false;

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string? Code { get; set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public int OtherTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSearchOtherType { get; set; }

        /// <summary>
        /// Not bound and not assigned in this class, so the search sends 0 for it.
        /// </summary>
        public int Id { get; set; }

        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query[nameof(hdnNavId)]);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CsrBenefiterMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }

        /// <summary>
        /// Each access creates a new helper instance with the connection settings resolved in the
        /// constructor.
        /// </summary>
        public CommonCsrBenefiterMaster _commonCsrBenefiterMaster { get { return (new CommonCsrBenefiterMaster(strConnectionString)); } }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Hrm.CsrBenefiterMaster, PermissionType.Create);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        public async Task OnGet()
        {
            try
            {

                await SearchClick();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }

        public async Task OnPost()
        {
            try
            {
                await SearchClick();

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        private async Task SearchClick()
        {
            try
            {
                EmployeeDetails human = new EmployeeDetails();
                human.Id = Id;
                // Null filters become empty strings before they reach the stored procedure; on a
                // first GET nothing is bound, so Code and Title are empty and OtherTypeId is 0.
                human.Code = Code ?? "";
                human.Title = Title ?? "";
                human.CSRBenefiterTypeId = OtherTypeId;
                human.LocationId = SecuritySession.UserProfile.LocationId;
                // The helper catches its own query errors and returns an empty list, so a failed
                // search still leaves OtherMasreList non-null.
                OtherMasreList = await _commonCsrBenefiterMaster.GetAvailableEmployeeDetail(human);
                ddlSearchOtherType = await _commonCsrBenefiterMaster.LoadOtherTypeDropDownList();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }

    }
}
