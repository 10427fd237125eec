/*
 * Razor page model for maintaining target group templates, where the page loads its lists and
 * saves its choices through AJAX post handlers that return JSON. The constructor sets up the
 * connection string, screen title, create permission, department dropdown and the hdnNavId query
 * value. The handlers then read the organisation id from the session profile and call stored
 * procedures through a fresh clConn each time. Saving writes the area list and then records an
 * audit activity.
 */
using System;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Portal;
using LordeFen.Infrastructure;
using System.Security.Principal;
using Serilog;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Hosting;
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.TargetGroupTemplates
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public List<SelectListItem> ExaminationTypeList { get; set; }
        [BindProperty]
        public int ExaminationTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> TargetGroupList { get; set; }
        [BindProperty]
        public int TargetGroupId { get; set; }
        public Int32? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public IConfiguration Configuration { get; }

        public IStringLocalizer<SharedResources> _localizer { get; set; }
        public CommonFunction commonFunction
        {
            get
            {
                // A new CommonFunction is built on every access, using whatever
                // strConnectionString and Configuration hold at that moment.
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        public IndexModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                // The page's own database calls use the value read from configuration here, not
                // the injected connection options passed to the base class.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.TargetGroupTemplate, strConnectionString);
                GetPermissions();
                ddlDepatmentGroup = this.commonFunction.BindDropDownList().Result;
                // The query value goes through Convert.ToInt32.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                // Constructor failures are only logged, so the page is still created and any
                // property after the failing step keeps its default value.
                Log.Error(ex, ex.Message);
            }
        }
        private clConn clConnObj
        {
            get
            {
                // Every read of clConnObj creates a new clConn, so the area-list call below builds
                // one instance for each parameter it adds.
                return new clConn(strConnectionString);
            }
        }

        public void GetPermissions()
        {
            // Only AllowCreate is computed here, and AllowEdit and AllowDelete stay false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(ClinicalInformationScreenId.ExaminationSetup.TargetGroupTemplate, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Create);
          
        }

        //Bind Dropdowns
        #region Bind Dropdowns
        public void OnGet()
        {
        }

        public JsonResult OnPostSession()
        {
            // Returns the organisation id as text, or "0" when there is no user profile in the
            // session.
            return new JsonResult(SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : "0");
        }

        public async Task<JsonResult> OnPostBindDropDowns()
        {
            // Only the first result table is serialised, and this handler reads UserProfile
            // without a null check, so it needs a logged-in session.
            var ds = await clConnObj.getDataSetAsync("[sExamination].[pBindExaminationAndTargetGroup]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        public async Task<JsonResult> OnPostBindAreaList([FromBody] object _str)
        {
            // The body is parsed as a JSON object whose setup, target and flag members are read as
            // values, so a body without them fails when the parameters are built.
            dynamic jObject = JObject.Parse(_str.ToString());
            DataSet ds = await this.clConnObj.getDataSetAsync("[sExamination].[pBindTemplateAreas]", CommandType.StoredProcedure, this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), this.clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jObject.setup.Value.ToString()), this.clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, jObject.target.Value.ToString()), this.clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, jObject.flag.Value.ToString()));
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));

        }       
        // Save/Edit Record

        public async Task<JsonResult> OnPostSaveAreaList([FromBody] object _str)
        {
            DataSet res = new DataSet();
            dynamic jObject = JObject.Parse(_str.ToString());
            // The XML string in the str member goes to the stored procedure together with the same
            // setup, target group and flag values that the area-list handler uses. The call runs
            // synchronously and must finish before the audit entry is written.
            this.clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveTemplateArea]", this.clConnObj.GetSqlParam("@rStrXML", SqlDbType.VarChar, jObject.str.ToString()), this.clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jObject.setup.Value.ToString()), this.clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, jObject.target.Value.ToString()), this.clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, jObject.flag.Value.ToString()));
           
            // The audit entry logs a Save activity for this screen, with a zero record id and an
            // empty detail string.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.TargetGroupTemplate, AuditActivityType.Save.ToString(), 0, "", (int)AuditLogCategory.Efficiency, (int)AuditScreenID.ExaminationSetup, false, false, _hubContext: null);

            // The handler returns 1 whenever the save and the audit call complete, whatever rows
            // were affected, and an exception thrown earlier ends the request before this line.
            return new JsonResult(1);
        }

        #endregion


    }
}
