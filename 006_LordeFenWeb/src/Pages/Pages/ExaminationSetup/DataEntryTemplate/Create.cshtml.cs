/*
 * Backs the page for creating a data entry template with JSON handlers that the page's script
 * calls by POST. These handlers fill the examination type, round, round group and area lists, save
 * a new template, and import from an existing template. Each handler parses the raw request body
 * into a dynamic JObject and reads fields by their exact key names. It then runs a stored
 * procedure through a new clConn and returns the first result table as JSON. Organisation and user
 * ids are taken from SecuritySession.UserProfile rather than from the request body.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.DataEntryTemplate;


public class CreateModel : MasterPageModel
{

    public CreateModel(Microsoft.Extensions.Localization.IStringLocalizer<LordeFen.Web.Pages.SharedResources> localizer,
        IOptions<ConnectionStrings> _strConnectionString,
        IHttpContextAccessor httpContextAccessor,
           IOptions<AppSettings> _appSetting, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        // The connection string comes from configuration and is kept apart from the injected
        // options passed to the base class. It must be assigned before the next two lines, because
        // both use strConnectionString.
        strConnectionString = getconnectionstring(configuration);
        appSetting = _appSetting;
        ScreenName = this.SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.DataEntryTemplate, strConnectionString);
        // Blocks on the async dropdown load with .Result, so the department group list is complete
        // before any handler runs.
        ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
        // Read from the query string each time the model is constructed, which happens once per
        // request.
        hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        Configuration = configuration;
        _localizer = localizer;
    }
    private readonly IOptions<ConnectionStrings> strConnectionString;
    private readonly IOptions<AppSettings> appSetting;
    public string ScreenName { get; set; }
    [BindProperty]
    public string TemplateName { get; set; }
    [BindProperty]
    public string TemplateCode { get; set; }
    public ExaminationDB ExaminationService()
    {
        return new ExaminationDB(strConnectionString, appSetting);
    }
    /// <summary>
    /// Each access builds a new clConn, so parameter creation, the query and JSON conversion inside
    /// one handler can each use a different instance.
    /// </summary>
    private clConn clConnObj
    {
        get
        {
            return new clConn(strConnectionString);
        }
    }
    public int? hdnNavId { get; private set; }
    public List<SelectListItem> ddlDepatmentGroup { get; set; }
    public async Task OnGet()
    {
    }
    /// <summary>
    /// Returns the organisation id as a string, or "0" when no user profile is in the session.
    /// </summary>
    public JsonResult OnPostGetOrgId()
    {
        if (SecuritySession.UserProfile != null)
        {
            return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
        }
        else
        {
            return new JsonResult("0");
        }
    }
    /// <summary>
    /// Expects SecuritySession.UserProfile to be set, because the organisation id is read from it
    /// with no null check.
    /// </summary>
    public async Task<JsonResult> OnPostBindDropDowns()
    {
        DataSet ds = new DataSet();
        ds = await clConnObj.getDataSetAsync("[sExamination].[pBindAllExaminationTypeForTemplate]", CommandType.StoredProcedure,
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                              );

        return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
    }
    public async Task<JsonResult> OnPostBindRoundsN([FromBody] object str)
    {
        dynamic jsonObject = JObject.Parse(str.ToString());
        // The body must carry maintype, storelocationid and setupGroupId as numeric strings.
        // int.Parse throws on any other value, and the exception propagates because this handler
        // has no catch.
        DataSet dataset = await ExaminationService().BindRounds(int.Parse(jsonObject.maintype.Value.ToString()), SecuritySession.UserProfile.OrgId, int.Parse(jsonObject.storelocationid.Value), int.Parse(jsonObject.setupGroupId.Value), SecuritySession.UserProfile.UserId);
        return new JsonResult(clConnObj.DataTableToJSON(dataset.Tables[0]));
    }
    public async Task<JsonResult> OnPostBindAreaList([FromBody] object str)
    {
        dynamic jsonObject = JObject.Parse(str.ToString());
        // The body supplies id and flag. The organisation id always comes from the session.
        DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pBindDataEntryTemplateAreas]",
                                        CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rId", SqlDbType.Int, jsonObject.id.Value.ToString()),
                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                       clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, jsonObject.flag.Value.ToString()));
        return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
    }
    public async Task<JsonResult> OnPostSaveAreaList([FromBody] object str)
    {
        try
        {
            dynamic jsonObject = JObject.Parse(str.ToString());
            // Sends 0 as the id. The body's str field is passed as the XML argument. The scalar
            // result comes back as a string and is compared to string literals below.
            var dr = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pSaveDataEntryTemplateArea]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, 0),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, jsonObject.maintype.Value.ToString()),
                                    clConnObj.GetSqlParam("@rTemplateCode", SqlDbType.NVarChar, jsonObject.templateCode.Value.ToString()),
                                    clConnObj.GetSqlParam("@rTemplateName", SqlDbType.NVarChar, jsonObject.templateName.Value.ToString()),
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, jsonObject.flag.Value.ToString()),
                                    clConnObj.GetSqlParam("@rStrXML", SqlDbType.VarChar, jsonObject.str.Value.ToString()));

            // The audit entry is written before the result is checked, so it is logged even when
            // the procedure returns -103 or -102.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.DataEntryTemplate, "Save", 0, "", 3, 2023);
            // The -103 and -102 codes are passed back unchanged as the message, with result false,
            // for the client to interpret.
            if (dr == "-103")
            {
                return new JsonResult(new { result = false, message = -103 });
            }
            if (dr == "-102")
            {
                return new JsonResult(new { result = false, message = -102 });
            }
            var flag = true;
            // Any other result is treated as the new id. For example, "57" is encoded with
            // Common.Encode and placed as hdnNavId in the link to ./Update, which the client
            // receives as message.
            var url = Url.Page("./Update", new { hdnNavId = LordeFen.Core.Common.Common.Encode(dr.ToString()) });
            return new JsonResult(new { result = flag, message = url });
        }
        catch (Exception ex)
        {
            // Any failure, including a missing JSON key or a database error, becomes result false
            // with a fixed message plus the exception text.
            return new JsonResult(new { result = false, message = "An error occurred while saving the area list.", error = ex.Message });
        }
    }
    public async Task<JsonResult> OnPostSaveFromTemplate([FromBody] object str)
    {
        dynamic jsonObject = JObject.Parse(str.ToString());
        // The keys here are MainType (capital M), setup and target. Each is sent as a 4-byte int
        // parameter.
        await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pSaveFromTemplate]", CommandType.StoredProcedure,
                                      clConnObj.GetSqlParam("@rMainType", SqlDbType.Int, 4, jsonObject.MainType.Value.ToString()),
                                      clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4, jsonObject.setup.Value.ToString()),
                                      clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, 4, jsonObject.target.Value.ToString())
                                     );
        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20375, "Import from template", 0, "", 3, 2023);
        // Returns 1 whenever the procedure and audit call finish without throwing. The procedure's
        // outcome is not inspected.
        return new JsonResult(1);
    }
    /// <summary>
    /// Not a page handler under Razor Pages naming, since it lacks the On prefix. It returns the
    /// non-obsolete locations for the current organisation and user, mapped directly to
    /// SelectListItem.
    /// </summary>
    public async Task<List<SelectListItem>> BindDropDownListSubLocation()
    {
        var isObsolete = false;
        var query = BaseCL.sLocations.SQLs.FT_GetLocationByOrgIdAndUserIdAndIsObsolete;
        var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                                  clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                  clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
        return result.ToList();
    }
    /// <summary>
    /// Creates a new CommonFunction on every access, using the resolved connection string and the
    /// configuration.
    /// </summary>
    public Common.CommonFunction commonFunction => new Common.CommonFunction(strConnectionString, Configuration);

    public IConfiguration Configuration { get; }
    public IStringLocalizer<SharedResources> _localizer { get; set; }
    public async Task<IActionResult> OnPostBindRoundsGroup([FromBody] object Obj)
    {
        try
        {
            dynamic jsonObject = JObject.Parse(Obj.ToString());

            // The examination type id is read from ddlExaminationTypeId and converted to int
            // before it is sent as text.
            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet", CommandType.StoredProcedure,
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                               clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, Convert.ToInt32(jsonObject.ddlExaminationTypeId.Value).ToString())
                          );

            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        catch (Exception ex)
        {
            // Errors are logged with Serilog and the client receives an empty string instead of an
            // array. Callers must handle both shapes.
            Serilog.Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
}
