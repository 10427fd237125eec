/*
 * Serves a Razor page that lists data entry templates for the signed-in user's organisation,
 * filtered by template name, code and examination type. The constructor sets the screen title, the
 * navigation id from the query string and a department group list. GET and a plain POST both fill
 * the examination type list, which is parsed from option markup returned by a stored procedure.
 * They then run the search, which also loads the main type list and writes an audit entry. Two
 * handlers return JSON: the organisation id and the raw examination type table. Exceptions in the
 * constructor and the page handlers are logged, not rethrown.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using tSqlConnection = Microsoft.Data.SqlClient.SqlConnection;
using tSqlParameter = Microsoft.Data.SqlClient.SqlParameter;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;


namespace LordeFen.Web.Pages.Pages.ExaminationSetup.DataEntryTemplate
{
    public class IndexModel : MasterPageModel
    {
         /// <summary>
         /// Overwritten in the constructor with the value getconnectionstring reads from
         /// configuration, and passed to every data object the page builds.
         /// </summary>
         private readonly IOptions<ConnectionStrings> strConnectionString;
         private readonly IWebHostEnvironment env;
         public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        /// <summary>
        /// Bound from the posted form, so a plain POST filters the search by the chosen type; on
        /// GET it stays 0.
        /// </summary>
        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public int MainTypeId { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<SelectListItem> ddlMainType { get; set; }

        /// <summary>
        /// Filled by OnSearchClick; stays null if the search throws before the query returns.
        /// </summary>
        public List<LordeFen.Core.Business.ClinicalInformationBE.DataEntryTemplate>? ExaminationSubTypeMasterList { get; set; }        
        [BindProperty]
        public string TemplateName { get; set; }
        [BindProperty]
        public string TemplateCode { get; set; }

         public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Builds a new CommonFunction on each read from Configuration, so it works only once
        /// Configuration has been assigned.
        /// </summary>
        public CommonFunction commonFunction
    {
        get { return new CommonFunction(strConnectionString, Configuration); }
    }
        public IndexModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.DataEntryTemplate, strConnectionString);
                // A missing query value converts to 0; a non-numeric one throws and skips the
                // assignments below, leaving Configuration, env and the department list unset.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // Must run before the next line, because commonFunction reads Configuration.
                Configuration=configuration; env = _env;
                // Waits on the task with .Result because a constructor cannot await.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// Each of these properties builds a new object on every access, so separate calls share no
        /// instance.
        /// </summary>
        public DataEntryDB DataEntrySubTypeMasterDB { get { return new DataEntryDB(strConnectionString); } }
         public CommonController _commonController { get { return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env); } }
        private clConn clConnObj => new clConn(strConnectionString);

        public async Task OnGet()
        {
            try
            {
                var examinationTypes = await GetExaminationTypesAsync();
                ViewData["ExaminationTypes"] = examinationTypes;
                await OnSearchClick();
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// Does the same as OnGet, but here the bound filter fields carry the user's input into the
        /// search.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                var examinationTypes = await GetExaminationTypesAsync();
                ViewData["ExaminationTypes"] = examinationTypes;
                await OnSearchClick();
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// Returns "0" instead of failing when the session has no user profile.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            if (SecuritySession.UserProfile != null)
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            return new JsonResult("0");
        }
        /// <summary>
        /// Returns the first result table as JSON without parsing it, unlike
        /// GetExaminationTypesAsync, which turns the same procedure's output into list items.
        /// </summary>
        public async Task<JsonResult> OnPostBindDropDowns()
        {
            var dsRes = await clConnObj.getDataSetAsync("[sExamination].[pBindAllExaminationTypeForTemplate]",
                 System.Data.CommandType.StoredProcedure, new[] { clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), });
            return new JsonResult(clConnObj.DataTableToJSON(dsRes.Tables[0]));
        }

        private async Task<List<SelectListItem>> GetExaminationTypesAsync()
        {
            var dsRes = await clConnObj.getDataSetAsync(
               "[sExamination].[pBindAllExaminationTypeForTemplate]",
                System.Data.CommandType.StoredProcedure,
                  new[] { clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), }
                );

            // Reads only the first row's ExaminationRes column, a string of option tags; if the
            // table has no rows this throws and the calling handler logs it.
            string examinationResults = dsRes.Tables[0].Rows[0]["ExaminationRes"].ToString();
            List<SelectListItem> examinationTypes = new List<SelectListItem>();

            // Only tags of exactly this shape match: a numeric value and no other attributes. For
            // <option value="12">Ultrasound</option>, group 1 gives Value "12" and group 2 gives
            // Text "Ultrasound"; a tag with extra attributes is skipped.
            Regex regex = new Regex("<option value=\"(\\d+)\">([^<]+)</option>");
            MatchCollection matches = regex.Matches(examinationResults);

            foreach (Match match in matches)
            {
                examinationTypes.Add(new SelectListItem
                {
                    Value = match.Groups[1].Value,
                    Text = match.Groups[2].Value
                });
            }

            return examinationTypes;
        }

        private async Task OnSearchClick()
        {
            try
            {
                // Null filters become empty strings before they reach the template query.
                TemplateName = TemplateName ?? "";
                TemplateCode = TemplateCode ?? "";
                LordeFen.Core.Business.ClinicalInformationBE.DataEntryTemplate obje = new LordeFen.Core.Business.ClinicalInformationBE.DataEntryTemplate() {
                    TemplateCode = this.TemplateCode, TemplateName = this.TemplateName,
                    ExaminationTypeId = this.ExaminationTypeId, OrgId = SecuritySession.UserProfile.OrgId
                };
                ExaminationSubTypeMasterList = await DataEntrySubTypeMasterDB.GetDataEntryTemplateList(obje);               
                // Reloaded on every search so the main type dropdown is filled after a post as
                // well as on GET.
                ddlMainType = await _commonController.ExaminationMainTypeMasterGet(false, "0");
                // Logs a Search activity for this screen with fixed arguments; if it fails, the
                // catch below logs the error and the lists already loaded stay set.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)ClinicalInformationScreenId.ExaminationSetup.DataEntryTemplate,
                       "Search", 0, "", 0, 2023, false, false, null);
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
        }
    }
}
