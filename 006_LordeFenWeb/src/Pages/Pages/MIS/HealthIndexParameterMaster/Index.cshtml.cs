/*
 * Razor page model for the health index parameter master list. The constructor reads the
 * connection settings, screen title, permission flags and the hdnNavId query value. OnGet and
 * OnPost then fill the type dropdown and run a wildcard search using the bound Code, Title and
 * ParameterTypeId. The dropdown data comes through CommonHealthIndexParameterMaster and the search
 * goes directly through HealthParameterMasterDB, each created anew on every property access with
 * the settings the constructor stored.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Quartz.Util;
using Serilog;
using System.Data;
using System.Text.Json;

namespace LordeFen.Web.Pages.Pages.MIS.HealthIndexParameterMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public string? ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Set only in the constructor, from the hdnNavId query string value.
        /// </summary>
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public int ParameterTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ParameterTypeList { get; set; }

        [BindProperty]
        public List<HealthIndexParameter> HealthIndexParameterList { get; set; }

        /// <summary>
        /// Both helper properties read strConnectionString, so they rely on the constructor having
        /// assigned it.
        /// </summary>
        public CommonHealthIndexParameterMaster _Common
        {
            get
            {
                return new CommonHealthIndexParameterMaster(strConnectionString, configuration);
            }
        }
        public HealthParameterMasterDB _HealthParameterMasterDB
        {
            get
            {
                return new HealthParameterMasterDB(strConnectionString, configuration);
            }
        }

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The injected settings go only to the base class; this page's own field is
                // rebuilt from configuration and must be set before SetScreenTitle and the helper
                // properties use it.
                strConnectionString = getconnectionstring(configuration);
                this.configuration = configuration;
                this.ScreenName = this.SetScreenTitle(MISScreenId.Master.HealthIndexParameterMaster, strConnectionString);
                GetPermission();
                // All steps share one try, so a failure here or earlier is logged and leaves the
                // later properties at their defaults.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each flag asks SecurityHelper about the same task with a different permission type:
        /// Allow for create, Update for edit and Delete for delete. On an exception, the flags not
        /// yet assigned stay false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.HealthIndexParameterMaster, PermissionType.Allow);
                this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.HealthIndexParameterMaster, PermissionType.Update);
                this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.HealthIndexParameterMaster, PermissionType.Delete);
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// On GET the framework does not fill the bound properties, so the search runs with null
        /// Code and Title and type 0. A failure in DropDowns skips the search, because both calls
        /// share one try.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await DropDowns();
                await SearchClick();
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Here the filters come from the posted form. SearchClick handles its own errors, so a
        /// failed search does not stop the dropdown from being rebuilt.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await SearchClick();
                await DropDowns();
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Copies each row's Value and Text columns into ParameterTypeList. If LoadAllDropDown
        /// caught an error, its DataSet has no tables and Tables[0] throws to the caller's catch.
        /// </summary>
        public async Task DropDowns()
        {
            List<SelectListItem> listName = new List<SelectListItem>();

            DataSet ds = await _Common.LoadAllDropDown(null);
            
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                listName.Add(new SelectListItem { Value = ds.Tables[0].Rows[i]["Value"].ToString(), Text = ds.Tables[0].Rows[i]["Text"].ToString() });
            }

            ParameterTypeList = listName;
        }

        public async Task SearchClick()
        {
            try
            {
                HealthIndexParameter healthIndexParameter = new HealthIndexParameter();

                healthIndexParameter.Code = Code;
                healthIndexParameter.Name = Title;
                healthIndexParameter.OrgId = SecuritySession.UserProfile.OrgId;

                // Zero or negative type ids are sent as 0; an unselected -1, for example, becomes
                // 0.
                if (ParameterTypeId > 0)
                {
                    healthIndexParameter.HealthIndexParameterTypeId = ParameterTypeId;
                }
                else
                {
                    healthIndexParameter.HealthIndexParameterTypeId = 0;
                }

                // Wildcard search is always requested from this page.
                healthIndexParameter.IsWildCardSearch = true;

                List<HealthIndexParameter> healthIndexParameterList = await _HealthParameterMasterDB.GetHealthIndexParameterMaster(healthIndexParameter);

                // A null result keeps whatever list was already there, which is null on a fresh
                // request.
                if (healthIndexParameterList != null)
                {
                    HealthIndexParameterList = healthIndexParameterList;
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
    }
}
