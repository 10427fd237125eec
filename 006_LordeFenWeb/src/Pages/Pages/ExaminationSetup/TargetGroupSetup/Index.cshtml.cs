/*
 * Razor page model for the examination target-group setup screen. GET preselects the user's store
 * location in a dropdown, and the POST handlers answer client calls with JSON built from
 * stored-procedure results. Organisation and user ids always come from
 * SecuritySession.UserProfile, never from the request body. Request bodies are parsed as dynamic
 * JObjects, so their property names must match what the client sends. The two save handlers run
 * their procedure first and then write an audit entry before returning 1.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;
using LordeFen.Infrastructure.Helper;
using Serilog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.TargetGroupSetup
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// connection-string options. The screen title, clConnObj, commonFunction and
        /// ExaminationService all read this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        public string ScreenName { get; set; }

        [BindProperty]
        public int SubLocation { get; set; }
        [BindProperty]
        public List<SelectListItem> _SubLocation { get; set; }
        /// <summary>
        /// Builds a new ExaminationDB on every call from the same connection strings and app
        /// settings; nothing is cached between handlers.
        /// </summary>
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB ExaminationService()
        {
            return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB(strConnectionString, appSetting);
        }
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IConfiguration Configuration { get; }
        public IStringLocalizer<SharedResources> _localizer { get; set; }
        /// <summary>
        /// A new CommonFunction is built on each read of this property.
        /// </summary>
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        /// <summary>
        /// Runs once per request. The screen title and the department-group list are loaded here,
        /// before any handler runs, and the list is fetched by blocking on .Result.
        /// </summary>
        public IndexModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run first, because SetScreenTitle, commonFunction and clConnObj below all read
            // strConnectionString.
            strConnectionString = getconnectionstring(configuration);
            appSetting = _appSetting;
            ScreenName = base.SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.TargetGroupSetup, strConnectionString);
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            // Taken from the query string of the current request.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            Configuration = configuration;
            _localizer = localizer;
        }
        /// <summary>
        /// Each read returns a fresh clConn, so one handler that reads clConnObj several times
        /// works with several instances.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Fills the store-location dropdown, then binds SubLocation to the item whose value equals
        /// the profile's StoreLocationId.
        /// </summary>
        public async Task OnGet()
        {
            _SubLocation = await BindDropDownListSubLocation();

            // Every item is checked and the last match wins. If none matches, SubLocation keeps
            // its default of 0. A non-numeric item value makes int.Parse throw.
            foreach (SelectListItem item in _SubLocation)
            {
                
                if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                {
                    SubLocation = int.Parse(item.Value);

                }
            }
        }
        /// <summary>
        /// Returns the organisation id as a string. Without a profile in the session it returns "0"
        /// instead of failing.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            if (SecuritySession.UserProfile != null)
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            return new JsonResult("0");
        }
        public async Task<JsonResult> OnPostBindDropDowns()
        {

            // Only the organisation id is sent, and only the first result table is returned,
            // converted to JSON.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pBindExaminationAndTargetGroup]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
        /// <summary>
        /// Expects a body with maintype, storelocationid and setupGroupId, each parsed to int
        /// before ExaminationDB.BindRounds is called with the session's org and user ids.
        /// </summary>
        public async Task<JsonResult> OnPostBindRoundsN([FromBody] object str)
        {
            dynamic bindDdl = JObject.Parse(str.ToString());
            DataSet ds = await ExaminationService().BindRounds(int.Parse(bindDdl.maintype.Value.ToString()), SecuritySession.UserProfile.OrgId,
                int.Parse(bindDdl.storelocationid.Value), int.Parse(bindDdl.setupGroupId.Value), SecuritySession.UserProfile.UserId);
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
        public async Task<JsonResult> OnPostBindAreaList([FromBody] object str)
        {
            dynamic bindDdl = JObject.Parse(str.ToString());
            // The body must carry setup, setupgroup, target and flag. Their values go through as
            // text with Int types, and the session supplies the org and user ids.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pBindSetupAreas]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, bindDdl.setup.Value.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, bindDdl.setupgroup.Value.ToString()),
                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, bindDdl.target.Value.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, bindDdl.flag.Value.ToString()));

            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
        public async Task<JsonResult> OnPostSaveAreaList([FromBody] object str)
        {
            dynamic bindDdl = JObject.Parse(str.ToString());
            // The body's str field carries the area list as XML, sent as the Xml-typed @rStrXML
            // parameter alongside the same setup, group, target and flag values used by
            // OnPostBindAreaList.
            await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pSaveSetupArea]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, bindDdl.setupgroup.Value.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, bindDdl.setup.Value.ToString()), clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, bindDdl.target.Value.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, bindDdl.flag.Value.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStrXML", SqlDbType.Xml, bindDdl.str.Value.ToString()));

            // Runs only after the save procedure returns, so a failed save throws before any audit
            // entry is written.
            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                                                SecuritySession.UserProfile.UserId,
                                                                                SecuritySession.UserProfile.SessionId,
                                                                                ((int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.TargetGroupSetup),
                                                                                "Save", 0, "",
                                                                                3,
                                                                                2023,
                                                                                false, false, null);

            // The fixed value 1 only tells the client that both awaited calls finished without
            // throwing.
            return new JsonResult(1);
        }
        public async Task<JsonResult> OnPostSaveFromTemplate([FromBody] object str)
        {
            dynamic bindDdl = JObject.Parse(str.ToString());

            // Uses the GetSqlParam overload with a size of 4, and sends MainType, setup and target
            // only; no org or user id is passed to this procedure.
            await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pSaveFromTemplate]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMainType", SqlDbType.Int, 4, bindDdl.MainType.Value.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4, bindDdl.setup.Value.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, 4, bindDdl.target.Value.ToString()));

            // Same audit call as OnPostSaveAreaList, except the action text is "Import from
            // template".
            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                               SecuritySession.UserProfile.UserId,
                               SecuritySession.UserProfile.SessionId,
                               ((int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.TargetGroupSetup),
                               "Import from template", 0, "",
                               3,
                               2023,
                               false, false, null);

            return new JsonResult(1);
        }
        public async Task<List<SelectListItem>> BindDropDownListSubLocation()
        {
            bool rIsObsolete = false;
            string str = LordeFen.Core.Framework.BaseFrameworkBE.StoredProcedures.pSite_BindStoreLocationDdlList;
            IEnumerable<SelectListItem> sblist = await clConnObj.ExecuteSQLAsync<SelectListItem>(str, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                );
            // Materialised to a list so OnGet can loop over it and the page can bind it.
            return sblist.ToList();
        }
        #region MainScreen
        /// <summary>
        /// The only handler that catches its own errors. Any exception is logged through Serilog
        /// and the client gets an empty JSON string instead of an error response.
        /// </summary>
        public async Task<IActionResult> OnPostBindRoundsGroup([FromBody] object Obj)
        {
            try
            {
                dynamic _data = JObject.Parse(Obj.ToString());

                // ddlExaminationTypeId from the body is converted with Convert.ToInt32 and sent as
                // the main type id, together with the session's org id.
                DataSet dsGroup = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet",
                        CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, Convert.ToInt32(_data.ddlExaminationTypeId.Value).ToString()));

                // Uses DataTableToJSONArray with false, unlike the other handlers, which use
                // DataTableToJSON.
                return new JsonResult(clConnObj.DataTableToJSONArray(dsGroup.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion
    }
}
