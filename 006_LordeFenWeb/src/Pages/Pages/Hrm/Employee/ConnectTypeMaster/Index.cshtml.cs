/*
 * Razor page model for listing and searching connect types. The constructor resolves the
 * connection string, reads hdnNavId, sets the screen title and loads the permissions. GET and POST
 * both fill the main-type dropdown and then run OnSearchClick. OnSearchClick queries
 * ConnectTypeMasterDB with the organisation id, id 0 and the Code, Name and HCMainTypeId filters,
 * then maps each record onto the nested GetSelectList row type held in ConnectTypeList.
 */
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.Extensions.Configuration;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ConnectTypeMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ConnectTypeMasterDB DBObject
        {
            get
            {
                ConnectTypeMasterDB DBObject = new ConnectTypeMasterDB(this.strConnectionString);
                return DBObject;
            }
        }
        public CommonConnectType _Common
        {
            get
            {
                CommonConnectType _Common = new CommonConnectType(this.strConnectionString);
                return _Common;
            }
        }

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        #region Initialization
        [BindProperty]
        public List<SelectListItem> HCMainType { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public int HCMainTypeId { get; set; }

        [BindProperty]
        public List<GetSelectList> ConnectTypeList { get; set; }
        /// <summary>
        /// Private setter: set only from the query string in the constructor.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        #endregion

        #region  Constructor

        /// <summary>
        /// Runs before either handler, so the permission flags are set for the view on every
        /// request.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            strConnectionString = getconnectionstring(configuration);
            this.ScreenName = this.SetScreenTitle((int)HRScreenId.EmployeeManagement.ConnectTypeMaster, strConnectionString);
            GetPermission();
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.ConnectTypeMaster, Core.Framework.BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.ConnectTypeMaster, Core.Framework.BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.ConnectTypeMaster, Core.Framework.BaseFrameworkBE.PermissionType.Delete);
        }

        /// <summary>
        /// BindProperty binds only on POST by default. On GET the filters are therefore unset: Code
        /// and Name are null and HCMainTypeId is 0.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                HCMainType = await _Common.FillHealthConnectMainType();
                await OnSearchClick();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
               
        /// <summary>
        /// The posted filter values are bound before this runs, so the search uses what the user
        /// entered. Errors are only logged, which can leave ConnectTypeList unset.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                HCMainType = await _Common.FillHealthConnectMainType();
                await OnSearchClick();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        private async Task OnSearchClick()
        {
            // Null filters become empty strings before the query; HCMainTypeId is passed as it is,
            // which is 0 when nothing was chosen.
            if (Code == null) { Code = ""; }
            if (Name == null) { Name = ""; }
            List<Core.Business.Hrm.EmployeeBE.ConnectTypeMaster> GetSelectList = await DBObject.GetConnectTypeMasterDetails(SessionHelper.SecuritySession.UserProfile.OrgId, 0, Code, Name, HCMainTypeId);
            // Maps each record to a row: HelthConnectType becomes HealthConnectMainType, Title
            // becomes Name and Id becomes ConnectTypeId.
            ConnectTypeList = GetSelectList.Select(m => new GetSelectList
            {
                HealthConnectMainType = m.HelthConnectType,
                Name = m.Title,
                Code = m.Code,
                ConnectTypeId = m.Id,
                IsObsolete = m.IsObsolete
            }).ToList();
        }
        /// <summary>
        /// Row type read by the list view through ConnectTypeList.
        /// </summary>
        public class GetSelectList
        {
            public string Name { get; set; }
            public int ConnectTypeId { get; set; }
            public string Code { get; set; }
            public string HealthConnectMainType { get; set; }
            public bool IsObsolete { get; set; }
        }
    }
}
