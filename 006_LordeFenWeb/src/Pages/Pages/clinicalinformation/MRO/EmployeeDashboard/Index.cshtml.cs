/*
 * Serves an employee dashboard page whose handlers are all gated by the read permission for
 * employee medical records. The constructor evaluates that permission first and redirects to the
 * login page when it is denied, and OnPageHandlerExecuting also replaces every handler's result
 * with an empty one. OnGet decodes the employee id and loads indicator labels. The POST handlers
 * parse a raw JSON body, call a stored procedure or the dashboard service with the session's
 * organisation id, and return the results as JSON.
 */
using System.Collections.Generic;
using System.Data;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using System;
using System.Threading.Tasks;
using static LordeFen.Infrastructure.Helper.SecurityHelper;
using System.Text.Json;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.EmployeeDashboard
{
    public class IndexModel : MasterPageModel
    {
        readonly IOptions<ConnectionStrings> strConnectionString;

        public IHttpContextAccessor _accessor;
        public static IHttpContextAccessor _context { get; set; }

        [BindProperty]
        public string EmployeeId { get; set; }

        public bool AllowRead { get; set; }

        
        readonly IConfiguration configuration;
        public IWebHostEnvironment _environment;
        public List<IndicatorConfiguration> IndicatorLabels { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IWebHostEnvironment env, IHttpContextAccessor accessor, IHttpContextAccessor Context, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting)
            : base(httpContextAccessor, _strConnectionString)
        {
            // The connection settings are rebuilt from configuration rather than taken from the
            // injected options, and every database and service object on this page uses them.
            strConnectionString = getconnectionstring(configuration);
            // This must run before the check below, because AllowRead is false until it is set
            // here.
            SetPermissions();
            this.configuration = configuration;
            _accessor = accessor;
            _context = Context;
            _environment = env;

            if (!(AllowRead))
            {
                string url = Microsoft.AspNetCore.Http.Extensions.UriHelper.GetEncodedUrl(httpContextAccessor.HttpContext.Request);
                string url1 = url.Split(new string[] { "/Pages" }, StringSplitOptions.None)[0] + "/Pages/Baseframework/Security/Login";
                httpContextAccessor.HttpContext.Response.Redirect(url1);
            }
             
        }
        /// <summary>
        /// Each read of this property creates a new clConn, so a handler that uses it several times
        /// works on separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private MyDashboardService EmployeeExaminationServiceClient
        {
            get
            {
                return new MyDashboardService(strConnectionString, _accessor, _context, _environment);
            }
        }

        private void SetPermissions()
        {
            AllowRead = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeCenter.EmployeeMedicalRecords, PermissionType.Read);
        }
        public override void OnPageHandlerExecuting(PageHandlerExecutingContext context)
        {
            base.OnPageHandlerExecuting(context);
            if (!AllowRead)
            {
                // Setting a result here stops the handler from running, so no data is returned
                // even if the constructor's redirect is ignored.
                context.Result = new EmptyResult();
            }
        }
        public void OnGet(string Id)
        {
            // The route id arrives encoded and is stored decoded in the bound property, so later
            // posts from the page send back the plain id.
            EmployeeId = LordeFen.Core.Common.Common.Decode(Id);
            CommonMasterDB objCommon = new CommonMasterDB(strConnectionString);
            // Result blocks this synchronous handler until the labels have loaded.
            IndicatorLabels = objCommon.GetIndicatorConfigurationLabel().Result;
        }
        public JsonResult OnPostCheckSession()
        {
            if (SecuritySession.UserProfile != null)
            {
                // The organisation id is returned as a string, and "0" means there is no user
                // profile in the session.
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }
        public JsonResult OnPostListAllEmployeeDetailById([FromBody] Object str)
        {
            dynamic dyParam = JObject.Parse(str.ToString());
            // The body must carry an empid value that converts to a 64-bit integer. For example,
            // {"empid":"42"} gives 42, and a non-numeric value makes Convert throw.
            long empId = Convert.ToInt64(Convert.ToString(dyParam.empid.Value));
            // The organisation id comes from the session, not from the body. Only the first table
            // of the result set is turned into JSON.
            DataSet ds = clConnObj.getDataSet("shrm.PEmpDashboardDetailGet", clConnObj.GetSqlParam("@rEmpId", SqlDbType.BigInt, empId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }


        public async Task<JsonResult> OnPostListAllParameters([FromBody] Object str)
        {
            EmployeeExaminationTestType objList = new EmployeeExaminationTestType();
            // The test type list is requested with a null argument.
            EmployeeExaminationTestType spesForms = await EmployeeExaminationServiceClient.GetEmployeeExaminationTestTypeList(null);

            objList = spesForms;
            dynamic dyParam = JObject.Parse(str.ToString());
            long empId = Convert.ToInt64(Convert.ToString(dyParam.EmployeeID.Value));

            return new JsonResult(objList);
        }

        public async Task<JsonResult> OnPostParametersChartDetail([FromBody] Object str)
        {
            dynamic dyParam = JObject.Parse(str.ToString());
            long empId = Convert.ToInt64(Convert.ToString(dyParam.EmployeeID.Value));
            GraphResult objResult = new GraphResult();
            // EmployeeId and ParameterId come from the request body, while OrgId is always taken
            // from the signed-in user's session.
            EmployeeExaminationGraphIn inputJson = new EmployeeExaminationGraphIn()
            {
                EmployeeId = empId,
                OrgId = SecuritySession.UserProfile.OrgId,
                ParameterId = Convert.ToInt32(Convert.ToString(dyParam.ParameterId.Value))
            };
            GraphResult testtypes = await EmployeeExaminationServiceClient.GetEmployeeExaminationGraph(inputJson);

            objResult = testtypes;
            return new JsonResult(objResult);
        }
    }
}
