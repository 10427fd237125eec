/*
 * Backs the range configuration page: it loads the screen title and the create permission, and it
 * serves three POST handlers that return JSON. The constructor must set the connection field
 * first, because the title lookup and every clConnObj access read it. One handler returns a user
 * configuration value and another returns the rows of a stored procedure. The third reads six
 * string fields from the posted JSON, saves them through a stored procedure, writes an audit entry
 * and returns 1.
 */
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.RangeConfiguration
{
    using System;
    using System.Data;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using Microsoft.Extensions.Primitives;
    using Newtonsoft.Json;
    using LordeFen.Core;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.SessionHelper;

    public class IndexModel : MasterPageModel
    {
        #region "Variables"

        /// <summary>
        /// Assigned in the constructor from configuration, not from the injected options, and read
        /// by the title lookup and by each clConnObj access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #endregion
        #region "Constructor"

        /// <summary>
        /// This method declares IndexModel() constructor.
        /// </summary>
        /// <param name="_strConnectionString">IOptions<ConnectionStrings> _strConnectionString</param>
        /// <param name="httpContextAccessor">IHttpContextAccessor httpContextAccessor</param>
        /// <param name="configuration">IConfiguration configuration</param>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any failure here is only logged, so the page still builds, with ScreenName left null
            // or AllowCreate left false.
            try
            {
                // This runs first because SetScreenTitle on the next line takes the connection it
                // returns.
                strConnectionString = this.getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)CommonScreenId.Master.RangeConfiguration, strConnectionString);
                GetPermissions();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Gets a new clConn instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                // Each access builds a new clConn, so the parameter builders and
                // ExecuteNonQuerySQL in the save handler each use a separate instance.
                return new clConn(strConnectionString);
            }
        }
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        /// <summary>
        /// This Method Gets the Permissions
        /// </summary>
        public void GetPermissions()
        {
            // Reads the Create permission for the same screen id that the title and the audit
            // entry use.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)CommonScreenId.Master.RangeConfiguration, PermissionType.Create);
        }
        /// <summary>
        /// OnPostLoadPermissions method returns the blood pressure range calculation setting
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            // The raw setting string is wrapped in ApiResult and returned without parsing.
            string bprange = ConfigurationHelper.GetUserConfigurationValue("Examination.BPRangeCalculation");
            ApiResult<string> result = new ApiResult<string>(bprange);
            return new JsonResult(result);
        }

        public async Task<JsonResult> OnPostSearchSpecificationValue()
        
        {
            DataSet searchResultDs = await clConnObj.getDataSetAsync("[sExamination].[pGetRangeConfigurationDetails]", CommandType.StoredProcedure);

            // Only the first result set of the procedure is turned into JSON.
            return new JsonResult(clConnObj.DataTableToJSON(searchResultDs.Tables[0]));
        }

        public async Task<JsonResult> OnPostSaveConfiguration([FromBody]object DataList)
        {
            DataSet searchResultDs = new DataSet();

            // The posted body is reparsed as dynamic JSON, so the client's property names must
            // match exactly: for example strSpo2 feeds @rSpo2 and pulseRange feeds @rpulseRange.
            dynamic rangeConfiguration = JsonConvert.DeserializeObject<dynamic>(DataList.ToString());
            string rbpStr = rangeConfiguration.bpstr;
            string rbmiStr = rangeConfiguration.bmistr;
            string rSpo2 = rangeConfiguration.strSpo2;
            string rpulseRange = rangeConfiguration.pulseRange;
            string rheight = rangeConfiguration.height;
            string rweight = rangeConfiguration.weight;

            // This call is synchronous and its return value is not read, so a failure shows only
            // as an exception.
            clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveBMIBPRagneConfigurations]",
                  new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rbpStr", SqlDbType.VarChar, rbpStr),
                                                             clConnObj.GetSqlParam("@rbmiStr", SqlDbType.VarChar, rbmiStr),
                                                             clConnObj.GetSqlParam("@rSpo2", SqlDbType.VarChar, rSpo2),
                                                             clConnObj.GetSqlParam("@rheight", SqlDbType.VarChar, rheight),
                                                             clConnObj.GetSqlParam("@rweight", SqlDbType.VarChar, rweight),
                                                             clConnObj.GetSqlParam("@rpulseRange", SqlDbType.VarChar, rpulseRange)
                  });
            // The audit entry is written only after the save call returns, with entity id 0 and an
            // empty string.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, 
                                                     SecuritySession.UserProfile.UserId, 
                                                     SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.RangeConfiguration, "Save", 
                                                     0, "", 
                                                     (int)AuditEventEntityTypeId.Tabular, (int)AuditEventTypeCode.Updated, false, false, null);
            // The constant 1 is the success signal sent to the client.
            return new JsonResult(1);
        }
    }
}
