/*
 * Backs the permit template master list page. GET and POST run the same two steps: they fill a
 * template dropdown and load the template list. The dropdown query is limited to the current
 * user's org and store location and to non-obsolete rows. The list is fetched through
 * PermitTemplateMasterDB using the PermiTemplateId posted from the form, which is 0 on a plain
 * GET.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;

using LordeFen.Core;
using Microsoft.Extensions.Options;
using Serilog;

using Microsoft.AspNetCore.Mvc;

using Microsoft.Data.SqlClient;

using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Business.Safety.PermitDA;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;
using System.Security.Claims;



using LordeFen.Core.Framework;




namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitTemplateMaster
{
    /// <summary>
    /// Page model for the template list. Permissions and the screen title are set when the model is
    /// built, once per request.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        public IOptions<ConnectionStrings> strConnectionString { get; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }



        [BindProperty]
        public int? hdnNavId { get; private set; }
        public List<Core.Business.Safety.PermitBE.PermitTemplateMaster> TemplateList { get; set; }

        [BindProperty]
        public string SearchTemplateTitle { get; set; }
        #region "Propeties"
        private PermitTemplateMasterDB DBObj
        {
            get
            {
                return new PermitTemplateMasterDB(strConnectionString);
            }
        }
        [BindProperty]
        public int PermiTemplateId { get; set; }
        [BindProperty]
        public List<SelectListItem> PermitTemplateList { get; set; }
        #endregion



        #region "Constructor"
        /// <summary>
        /// The connection options used by DBObj are rebuilt from configuration rather than taken
        /// from the injected argument.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.SafetyScreenId.Permit.PermitTemplateMaster, _strConnectionString);
            Configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        /// <summary>
        /// Only the edit and create flags are set here; this page has no delete permission.
        /// </summary>
        private void GetPermission()
        {

            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Permit.PermitTemplateMaster, Core.Framework.BaseFrameworkBE.PermissionType.Update);

            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Permit.PermitTemplateMaster, Core.Framework.BaseFrameworkBE.PermissionType.Create);

        }


        #endregion

        public async Task OnGet()
        {
            await LoadDropDown();
            await GetPermitTemplateMasterList();
        }
        /// <summary>
        /// A POST re-runs the GET steps with the bound PermiTemplateId, which is how the selected
        /// template filters the list.
        /// </summary>
        public async Task OnPost()
        {
            await LoadDropDown();
            await GetPermitTemplateMasterList();
        }
        public async Task GetPermitTemplateMasterList()
        {

            Core.Business.Safety.PermitBE.PermitTemplateMaster pt = new Core.Business.Safety.PermitBE.PermitTemplateMaster();
            // Only the Id is set on the filter object, so the chosen dropdown value is the only
            // criterion passed to GetPermitTemplateMasterList.
            pt.Id = PermiTemplateId;
            TemplateList = await DBObj.GetPermitTemplateMasterList(pt);
        }

        /// <summary>
        /// On any exception the error is logged and PermitTemplateList is left as it was instead of
        /// failing the page.
        /// </summary>
        public async Task LoadDropDown()
        {
            try
            {
                string SQL = "";
                SQL += @" select Id as Value,
                                 Title as Text from 
                                [sPermit].[tPermitTemplateMaster] where OrgId=@rOrgId and StoreLocationId=@rStoreLocationId and IsObsolete=0";

                // Both parameters come from the session's user profile, so each user sees only
                // their own org and store location's templates.
                var results = await clOnnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text,
                                clOnnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,
                                                        SecuritySession.UserProfile.OrgId.ToString()),
                                clOnnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,
                                            SecuritySession.UserProfile.StoreLocationId.ToString())

                                );

                List<SelectListItem> ddlList = results.ToList();
                PermitTemplateList = ddlList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
        }

    }
}
