/*
 * Lists affiliated service records for the signed-in user's organisation, filtered by the bound
 * Name and Code values. OnGet and OnPost both run the same search through SearchGridViewDataBind.
 * A first visit searches with empty filters, and a posted search form narrows the results. The
 * constructor sets the screen title and the navigation id, and resolves the create, update and
 * delete permissions.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Quartz.Impl;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Serilog;
using static LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId;

namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedServiceMaster
{
    public class IndexModel : MasterPageModel
    {
        #region Constructors And Page Level Variable 
        /// <summary>
        /// Exceptions are only logged. The screen title is set before hdnNavId is parsed, so a
        /// non-numeric hdnNavId still leaves a title but skips GetPermission, which leaves all
        /// three permission flags false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.Other.AffiliatedServiceMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]));
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        #endregion
        [BindProperty]
        public Nullable<int> hdnNavId { get; private set; }

        [BindProperty]
        public string Code { get; set; }
        
        [BindProperty]
        public int OrgId { get; set; }
        
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public string ColorCode { get; set; }

        [BindProperty]
        public List<ConnectTypeMaster> _AffiliatedServiceList { get; set; }

        /// <summary>
        /// A new ConnectTypeMasterDB is built from the page's connection options on each access.
        /// </summary>
        public ConnectTypeMasterDB ConnectTypeObject
        {
            get { return new ConnectTypeMasterDB(strConnectionString); }
        }
        private void GetPermission()
        {
            #region "Permission Block"
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedServiceMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedServiceMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedServiceMaster, PermissionType.Delete);
            #endregion
        }

        /// <summary>
        /// On a GET, Name and Code are not bound and stay null, so the search runs with empty
        /// filters. A failure is logged and reported through TempData["Message"], not ErrorMessage.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await this.SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
        }

        /// <summary>
        /// On a posted search form, model binding fills Name and Code before this handler runs, so
        /// the same bind method uses them as filters and the page re-renders with the results.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await this.SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }

        private async Task SearchGridViewDataBind()
        {
            #region "Get All Affiliated Service Info"
            ConnectTypeMaster ConnectTypeInfo = new ConnectTypeMaster();
            // Null filters become empty strings so the data call never receives null for Title or
            // Code.
            if (Name == null)
            {
                Name = "";
            }
            if (Code == null)
            {
                Code = "";
            }
            ConnectTypeInfo.Title = Name;
            ConnectTypeInfo.Code = Code;
            // OrgId is always taken from the session and overwrites any posted value, which keeps
            // the search within the user's organisation.
            OrgId = SecuritySession.UserProfile.OrgId;
            // The list is replaced only when the call returns a List<ConnectTypeMaster>. Any other
            // result, including null, leaves _AffiliatedServiceList as it was after binding.
            if (await ConnectTypeObject.GetAffiliatedHospitalServiceDetails(OrgId,ConnectTypeInfo) is List<ConnectTypeMaster> _ConnectTypeList)
            {
                this._AffiliatedServiceList = _ConnectTypeList;
            }
            #endregion
        }
    }
}
