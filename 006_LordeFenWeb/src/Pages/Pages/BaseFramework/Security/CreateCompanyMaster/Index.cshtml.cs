/*
 * Lists companies and lets a user switch the organization held in their session. The constructor
 * resolves the connection settings and fills the Allow* flags, which are granted only to user id 1
 * with the SysSuperAdmin title. OnGet and OnPost both run GetCompanyMasterDetail, which queries by
 * the bound Code and Name and limits users other than id 1 to their own OrgId. It stores the
 * result in _CompanyMasterList and in CommonSession. OnPostSetConfiguration applies the same org
 * restriction to look up one company, then writes its Id and Name into the session profile.
 */
using CoreFramework = LordeFen.Core.Framework.BaseFrameworkBE;
using DA = LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using FileAccess = System.IO.FileAccess;
using BE = LordeFen.Core.Framework.BaseFrameworkBE;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Cors;
using System.Net.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.StaticFiles;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using CRDAO = LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using LordeFen.Core;



using LordeFen.Core.Application.MasterBE;

using CompanyMasterDAO = LordeFen.Infrastructure.Application.MasterBL.CompanyMasterDB;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateCompanyMaster
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from IConfiguration in the constructor; both client properties and
        /// GetCompanyMasterDetail build their clients from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region --------- Prop ---------- 
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public List<CompanyInfoDetail> _CompanyMasterList { get; set; }
        #endregion

        /// <summary>
        /// Kept so OnPostSetConfiguration can write the session DisplayTitle.
        /// </summary>
        private IHttpContextAccessor _httpContextAccessor { get; set; }
        #region ------------ Constructor -----------
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<AppSettings> _appSetting)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Failures while resolving settings or permissions are logged instead of thrown, so
            // the page still builds; any flag not yet set stays false.
            try
            {
                this.strConnectionString = this.getconnectionstring(configuration);
                ScreenName = "Create Company Master";
                _httpContextAccessor = httpContextAccessor;
                GetPermission();
               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex,ex.Message);
            }
        }

        #endregion

        #region ----------- Property -------
        public clConn clConnObj
        {
            // Builds a new clConn from the connection settings on every read.
            get { return new clConn(this.strConnectionString); }
        }
        private CompanyMasterDAO CompanyMasterServiceClient
        {
            get { return new CompanyMasterDAO(this.strConnectionString); }
        }
        #endregion


        void GetPermission()
        {
            try
            {

                // All three flags stay false unless the session user has id 1 and the DisplayTitle
                // SysSuperAdmin; even for that user, each flag still depends on
                // IsTaskPermissionAllowed.
                if (LordeFen.SessionHelper.SecuritySession.UserProfile.UserId == 1 && LordeFen.SessionHelper.SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
                {
                    AllowCreate = SecurityHelper.IsTaskPermissionAllowed(true, CoreFramework.PermissionType.Create);
                    AllowEdit = SecurityHelper.IsTaskPermissionAllowed(true, CoreFramework.PermissionType.Update);
                    AllowDelete = SecurityHelper.IsTaskPermissionAllowed(true, CoreFramework.PermissionType.Delete);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        #region --------- Method --------
        public async Task OnGet()
        {
            try
            {
                await GetCompanyMasterDetail();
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
                // Reruns the same query, so a posted Code and Name act as search filters and the
                // page re-renders with the filtered list.
                await GetCompanyMasterDetail();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            return Page();
        }

        #endregion


        #region -------- Function---------
        private async Task GetCompanyMasterDetail()
        {
            try
            {
                // Uses a local client instead of the property; both are built from the same
                // settings.
                CompanyMasterDAO CompanyMasterServiceClient = new CompanyMasterDAO(this.strConnectionString);
                CompanyInfoDetail CompanyMasterPara = new CompanyInfoDetail();
                CompanyMasterPara.Code = LordeFen.Core.Common.Common.CheckNullString(Code);
                CompanyMasterPara.Name = LordeFen.Core.Common.Common.CheckNullString(Name);
                // User id 1 leaves OrgId unset and sees the companies of every organization; every
                // other user is limited to the OrgId in their profile.
                if (LordeFen.SessionHelper.SecuritySession.UserProfile.UserId != 1)
                {
                    CompanyMasterPara.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                }

                _CompanyMasterList = await CompanyMasterServiceClient.GetCompanyInfo(CompanyMasterPara, true);
                // Caches the loaded list in the session; Create and Update set this entry back to
                // null after a successful write.
                LordeFen.SessionHelper.CommonSession.CompanyMaster_DataList = _CompanyMasterList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // On failure, _CompanyMasterList keeps its previous value and the session entry is
                // not touched.
                TempData["ErrorMessage"] = "Error On Loading Data";
            }

        }
        /// <summary>
        /// Looks up a company by Id and answers "1" whether or not it matched; "0" comes back only
        /// when an exception was caught.
        /// </summary>
        public async Task<JsonResult> OnPostSetConfiguration(int Id)
        {
            try
            {

                CompanyInfoDetail CompanyInfoDetailData = new CompanyInfoDetail();
                CompanyInfoDetailData.Id = Id;
                // As the list: only user 1 reaches the companies of other organizations.
                if (LordeFen.SessionHelper.SecuritySession.UserProfile.UserId != 1)
                {
                    CompanyInfoDetailData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                }

                List<CompanyInfoDetail> _Configuration;

                _Configuration = await CompanyMasterServiceClient.GetCompanyInfo(CompanyInfoDetailData, true);

                // Only the first match is used; with no match the session profile is left as it
                // was.
                if (_Configuration.Count >= 1)
                {
                    LoggedInUser UserData = LordeFen.SessionHelper.SecuritySession.UserProfile;
                    // Later list queries by users other than id 1 filter on this new OrgId, and
                    // the page title in session becomes the company Name.
                    UserData.OrgId = _Configuration[0].Id;
                    _httpContextAccessor.HttpContext.Session.SetString("DisplayTitle", _Configuration[0].Name);
                    // The edited profile is assigned back through SecuritySession, so its setter
                    // receives the new OrgId.
                    LordeFen.SessionHelper.SecuritySession.UserProfile = UserData;
                }
                return new JsonResult("1");

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("0");

            }
        }
        #endregion
    }
}
