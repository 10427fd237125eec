/*
 * Serves the Range Details setup page, with permission flags and range data returned as JSON to
 * page-side AJAX posts. The constructor prepares the screen title, the department-group dropdown,
 * the navigation id and the create permission before the page renders. The handlers then read
 * range tables and their details and save edited details through stored procedures. Every database
 * call is scoped to the session user's organisation, and saves and exports are written to the
 * audit log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;

using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Newtonsoft.Json.Linq;
using Serilog;


namespace LordeFen.Web.Pages.Pages.ExaminationSetup.RangeDetails
{
    public class IndexModel : MasterPageModel
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;

        #region DeclareVariables
        /// <summary>
        /// Returns a new connection helper on each access, so each use in a handler gets its own
        /// instance built from the resolved connection strings.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(this.strConnectionString); }
        }

        public string? ScreenName { get; set; }
        public int? hdnNavId { get; private set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ddlDepatmentGroup { get; set; }

        public IConfiguration Configuration { get; }

        #region Localization
        public IStringLocalizer<SharedResources> _localizer { get; set; }
        #endregion

        #endregion

        #region DeclarePermissions
        public bool AllowCreate { get; set; }
        #endregion

        /// <summary>
        /// Also built anew on each access, from the current connection strings and configuration.
        /// </summary>
        public CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public IndexModel(IStringLocalizer<SharedResources> localizer,
            IHttpContextAccessor httpContextAccessor
            , IOptions<ConnectionStrings> _strConnectionString,
              IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection strings come from the configuration, not from the injected options.
            // They must be set first because the screen title and the dropdown below both use
            // them.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.RangeDetails, strConnectionString);
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            // A missing query value converts to 0; a non-numeric value throws a FormatException.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
            this.GetPermissions();
        }


        /// <summary>
        /// Method to check permission of user
        /// </summary>
        public void GetPermissions()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CommonScreenId.Master.RangeDetails, PermissionType.Create);
        }

        /// <summary>
        /// Returns all four permission flags for the screen, plus the user setting for
        /// blood-pressure range calculation, so the client can turn actions on or off after the
        /// page loads.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            var obj = new
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CommonScreenId.Master.RangeDetails, PermissionType.Create),
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(CommonScreenId.Master.RangeDetails, PermissionType.Delete),
                AllowPost = SecurityHelper.IsTaskPermissionAllowed(CommonScreenId.Master.RangeDetails, PermissionType.Post),
                AllowUpdate = SecurityHelper.IsTaskPermissionAllowed(CommonScreenId.Master.RangeDetails, PermissionType.Update),
                BPRangeCalculation = ConfigurationHelper.GetUserConfigurationValue("Examination.BPRangeCalculation")
            };
            return new JsonResult(obj);
        }

        /// <summary>
        /// Lists the range tables for the user's organisation. Only the first result table is
        /// serialised.
        /// </summary>
        public async Task<JsonResult> OnPostDropDownRangeTable()
        {
            DataSet dtDropDownRangeTable = await clConnObj.getDataSetAsync("[sCommon].[pRangeDetailsBind]", CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                                       );

            return new JsonResult(clConnObj.DataTableToJSON(dtDropDownRangeTable.Tables[0]));
        }

        /// <summary>
        /// The body is parsed as a dynamic JSON object. A missing RangeTableId converts to 0 before
        /// it is sent to the procedure.
        /// </summary>
        public async Task<JsonResult> OnPostRangeDetailsGet([FromBody] object RangeTableobj)
        {
            dynamic requestDetails = JsonConvert.DeserializeObject(RangeTableobj.ToString());

            int RangeTableId = Convert.ToInt32(requestDetails.RangeTableId);

            DataSet dtRangeTable = await clConnObj.getDataSetAsync("[sCommon].[pRangeDetailsGet]", CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@rRangeTableId", SqlDbType.Int, RangeTableId.ToString()),
          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                                       );

            // Serialises only the first result table as a JSON array.
            return new JsonResult(clConnObj.DataTableToJSONArray(dtRangeTable.Tables[0], false));
        }
        #region Methode

        /// <summary>
        /// Posted by the client when it exports. It only writes an "Export" audit entry and returns
        /// an empty string.
        /// </summary>
        public async Task<JsonResult> OnPostAddActivityLog()
        {
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
               SecuritySession.UserProfile.UserId,
               SecuritySession.UserProfile.SessionId,
            (int)CommonScreenId.Master.RangeDetails,
               "Export",
               0, string.Empty, 3, 2023);
            return new JsonResult(string.Empty);
        }
        /// <summary>
        /// Saves the posted range details and returns the procedure's scalar result. On any
        /// exception it logs the error and returns 0 instead.
        /// </summary>
        public async Task<JsonResult> OnPostSaveRangeDetails([FromBody] object DataList)
        {
            try
            {
                dynamic requestDetails = JsonConvert.DeserializeObject(DataList.ToString());

                // The body must use the exact names rangeId and rangeDetailsXML. If either is
                // missing, ToString fails on null and the catch block returns 0.
                string RangeId = requestDetails.rangeId.ToString();
                string RangeDetailsXML = requestDetails.rangeDetailsXML.ToString();

                // The details are passed to the procedure as one XML string, together with the
                // range id and the user's organisation.
                string Result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pSaveRangeDetails]", CommandType.StoredProcedure,
                                                          clConnObj.GetSqlParam("@rRangeId", SqlDbType.Int, RangeId),
                                                             clConnObj.GetSqlParam("@rstrXML", System.Data.SqlDbType.VarChar, RangeDetailsXML),
                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                // The audit entry is written only after the save call returns without throwing. If
                // the audit call fails, the catch block still returns 0.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId,
                 (int)CommonScreenId.Master.RangeDetails,
                    "Save",
                    0, string.Empty, 3, 2023);
                return new JsonResult(Result);
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }

        }

        #endregion
    }
}
