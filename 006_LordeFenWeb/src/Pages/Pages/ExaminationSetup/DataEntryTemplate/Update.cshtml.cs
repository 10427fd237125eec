/*
 * Edits one examination data entry template. OnGet loads the examination types into ViewData and
 * puts the decoded id from the request into a hidden field. The page's JSON post handlers then
 * read the template header, its areas and the round groups, and save them. Each database call
 * builds a fresh connection wrapper from the connection string resolved in the constructor, and
 * most queries are scoped to the organisation of the signed-in user in SecuritySession. Saving
 * runs one stored procedure, writes an audit entry, and returns an Update page URL carrying the
 * encoded id that the procedure returned.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Data;
using System.Text.RegularExpressions;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.DataEntryTemplate
{
    public class UpdateModel : MasterPageModel
    {
        public IConfiguration Configuration { get; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IStringLocalizer<SharedResources> _localizer { get; set; }
        private readonly IOptions<AppSettings> appSetting;

        /// <summary>
        /// Each read constructs a new CommonFunction from the current connection string and
        /// Configuration, so its state is not shared between reads.
        /// </summary>
        public CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        /// <summary>
        /// Each read creates a new clConn, so every handler call uses its own wrapper.
        /// strConnectionString must already be set when this is first read.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        [BindProperty]
        public LordeFen.Core.Business.ClinicalInformationBE.DataEntryTemplate dataEntryTemplate { get; set; }

        public DataEntryDB DataEntrySubTypeMasterDB
        {
            get
            { return new DataEntryDB(strConnectionString); }
        }
        public string ScreenName { get; set; }
        [BindProperty]
        public string TemplateName { get; set; }
        [BindProperty]
        public string TemplateCode { get; set; }
        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public string DetailHiddenField { get; set; }

        public ExaminationDB ExaminationService()
        {
            return new ExaminationDB(strConnectionString, appSetting);

        }
        /// <summary>
        /// The order in the constructor matters: the connection string is resolved first because
        /// SetScreenTitle and commonFunction both use it.
        /// </summary>
        public UpdateModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration) :
            base(httpContextAccessor, _strConnectionString)

        {
            // The injected connection string options are not stored; the value comes from
            // configuration through getconnectionstring.
            strConnectionString = getconnectionstring(configuration);
            appSetting = _appSetting;
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.DataEntryTemplate, strConnectionString);
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            // The navigation id comes from the hdnNavId query string parameter of the current
            // request.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            this.Configuration = configuration;
            this._localizer = localizer;

        }


        public int? hdnNavId { get; private set; }
        public List<SelectListItem>? ddlDepatmentGroup { get; set; }


        /// <summary>
        /// The examination types are parsed from option markup by GetExaminationTypesAsync. The id
        /// arrives encoded and is decoded before it is bound to DetailHiddenField.
        /// </summary>
        public async Task OnGet(string id)
        {
            List<SelectListItem> itemList;
            var response = await GetExaminationTypesAsync();
            itemList=response;
            ViewData["ExaminationTypes"] = itemList;
            id = LordeFen.Core.Common.Common.Decode(id);
            DetailHiddenField=id;
        }

        /// <summary>
        /// Returns the organisation id as a string, or "0" when no user profile is in the session.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            if (SecuritySession.UserProfile != null)
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            else
                return new JsonResult("0");
        }
        /// <summary>
        /// Calls the same procedure as GetExaminationTypesAsync but returns its first table
        /// unparsed as JSON.
        /// </summary>
        public async Task<JsonResult> OnPostBindDropDowns()
        {

            var strResult = await clConnObj.getDataSetAsync("[sExamination].[pBindAllExaminationTypeForTemplate]", CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return new JsonResult(clConnObj.DataTableToJSON(strResult.Tables[0]));
        }
        /// <summary>
        /// The body must be a JSON object with an id property; without it d.id is null and the
        /// .Value access throws.
        /// </summary>
        public async Task<JsonResult> OnPostGetDataEntryTemplateListById([FromBody] object str)
        {
            dynamic d = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            string query = "[sExamination].[pDataEntryTemplateGetById]";
            DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, d.id.Value.ToString()));
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
        /// <summary>
        /// The body needs both id and flag. Here id is sent as Int, while the by-id and save
        /// handlers send it as BigInt.
        /// </summary>
        public async Task<JsonResult> OnPostBindAreaList([FromBody] object str)
        {
            dynamic d = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            DataSet ds1 = await clConnObj.getDataSetAsync("[sExamination].[pBindDataEntryTemplateAreas]", CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rId", SqlDbType.Int, d.id.Value.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, d.flag.Value.ToString()));
            var dt = ds1.Tables[0];
            return new JsonResult(clConnObj.DataTableToJSON(dt));
        }
        /// <summary>
        /// The body must carry id, maintype, templateCode, templateName, isObsolete, flag and str.
        /// The procedure receives str as the XML of the areas.
        /// </summary>
        public async Task<JsonResult> OnPostSaveAreaList([FromBody] object str)
        {
            try
            {
                dynamic d = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
                // The scalar the procedure returns is the template id. It is encoded into the
                // redirect URL below.
                var k = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pSaveDataEntryTemplateArea]"
                                , CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, d.id.Value.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, d.maintype.ToString()),
                                clConnObj.GetSqlParam("@rTemplateCode", SqlDbType.NVarChar, d.templateCode.Value.ToString()),
                                clConnObj.GetSqlParam("@rTemplateName", SqlDbType.NVarChar, d.templateName.Value.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, d.isObsolete.ToString()),
                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, d.flag.Value.ToString()),
                                clConnObj.GetSqlParam("@rStrXML", SqlDbType.VarChar, d.str.Value.ToString())
                                );
                // The audit entry is written only after the save call returns without throwing.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                   (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.DataEntryTemplate, "Save");
                bool validate = true;
                // validate true paired with the Update page URL in btn; the catch below reuses btn
                // for an error message.
                return new JsonResult(new { validate, btn = Url.Page("./Update", new { id = LordeFen.Core.Common.Common.Encode(k.ToString()) }) });
            }
            catch (Exception e)
            {
                // Any failure, including a malformed body or a missing property, ends here as
                // validate false plus the exception message rather than as an HTTP error.
                return new JsonResult(new
                {
                    validate = false,
                    btn = "An error occurred while saving the area list.",
                    error = e.Message
                });
            }
        }
        public async Task<List<SelectListItem>> BindDropDownListSubLocation()
        {
            bool IsObsolete = false;
            string Query = @"SELECT A.ExaminationSubTypeMasterId, 
                             concat(A.[Name], ' - ', A.Code)AS Name 
                             FROM [sExamination].ExaminationSubTypeMaster A WITH (NOLOCK) 
                             WHERE A.IsObsolete = @rIsObsolete AND A.OrgId = @rOrgId  AND A.DataEntryTemplatePurposeMasterId IS NULL
                             ORDER BY A.[Name] ASC";
            var response = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            return response.ToList();
        }
        /// <summary>
        /// ddlExaminationTypeId must convert to an int. Any failure is logged and answered with an
        /// empty JSON string.
        /// </summary>
        public async Task<IActionResult> OnPostBindRoundsGroup([FromBody] object Obj)
        {
            try
            {
                dynamic d = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet", CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, Convert.ToInt32(d.ddlExaminationTypeId.Value).ToString())
                    );
                // Date values are left out of the serialized array because isAllowDateTime is
                // false.
                var result = new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], isAllowDateTime: false));
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// The procedure returns option markup in the ExaminationRes column of its first row. An
        /// empty result table makes Rows[0] throw.
        /// </summary>
        private async Task<List<SelectListItem>> GetExaminationTypesAsync()
        {
            var result = await clConnObj.getDataSetAsync("[sExamination].[pBindAllExaminationTypeForTemplate]", CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            var xmlRes = result.Tables[0].Rows[0]["ExaminationRes"].ToString();
            List<SelectListItem> list = new List<SelectListItem>();
            // Matches only options whose value is all digits and that have no other attributes.
            // For example, <option value="12">Eye</option> gives Value "12" and Text "Eye", while
            // an option with a selected attribute or a non-numeric value is skipped.
            var regex = new Regex("<option value=\"(\\d+)\">([^<]+)</option>");
            var matches = regex.Matches(xmlRes);
            foreach (Match match in matches)
            {
                list.Add(new SelectListItem { Value = match.Groups[1].Value, Text = match.Groups[2].Value });
            }
            return list;
        }
  
    }

}
