/*
 * Serves a first-aid dashboard page: the constructor sets up the connection settings, the screen
 * title, the read permission and the employee-type dropdown before any handler runs. OnGet only
 * sets the default date range. The browser then posts a JSON filter to OnPostBindEmployees, which
 * parses it, passes it to BindDetails to run the analysis stored procedure, and returns the first
 * result table as a JSON array. All database work goes through clConnObj, which is built from the
 * connection settings stored in the constructor, so those settings must be assigned before any
 * query runs.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using Serilog;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Business.FrontOfficeBE;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee
{
    public class FirstAidDashboardModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowRead { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public List<FirstAidDetail> FirstAidDetailList { get; set; }

        [BindProperty]
        public string MandatoryTextSpanTo { get; set; }
        [BindProperty]
        public string MandatoryTextSpanFrom { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployee { get; set; }

        /// <summary>
        /// The connection field is assigned first because SetScreenTitle and the dropdown query
        /// both read it. Any exception is only logged, so the page can still be built with
        /// ScreenName or ddlEmployee left null.
        /// </summary>
        public FirstAidDashboardModel(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, strConnectionString)
        {
            try
            {

                this.strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.FirstAidDashboard, this.strConnectionString);
                GetPermission();

                ddlEmployee = BindEmployeeTypeDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }
        /// <summary>
        /// Each read builds a new clConn, so a single query call can use separate instances for
        /// running the command and for creating its parameters.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }


        /// <summary>
        /// Only AllowRead is set from the task permission check. AllowEdit, AllowDelete and
        /// AllowCreate keep their default value of false.
        /// </summary>
        private void GetPermission()
        {
            try
            {

                AllowRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.FirstAidDashboard, PermissionType.Read);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }
        /// <summary>
        /// Runs the text command with obsolete rows excluded, the signed-in user's OrgId and a
        /// fixed status type id of 4. It blocks on .Result instead of awaiting. Exceptions are not
        /// caught here, so a failure surfaces in the constructor's catch.
        /// </summary>
        public List<SelectListItem> BindEmployeeTypeDropDownList()
        {
            bool rIsObsolete = false;
            string sptoRun = sp.sHrm_pEmployeTypeCBOGet;
            var ddlEmployee = clConnObj.ExecuteSQLAsync<SelectListItem>(
                sptoRun,
                CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")

                ).Result;
            return ddlEmployee.ToList();
        }
        /// <summary>
        /// Both dates default to today, so the first render shows a single-day range.
        /// </summary>
        public void OnGet()
        {
            FromDate = DateTime.Today;
            ToDate = DateTime.Today;
        }
        /// <summary>
        /// Returns the procedure's DataSet, or an empty DataSet with no tables if anything throws.
        /// The local firstAid list is never filled.
        /// </summary>
        public async Task<DataSet> BindDetails(DateTime? FromDate, DateTime? ToDate, int? TypeId, int? EmpTypeId)
        {
            DataSet ds = new DataSet();
            List<FirstAidDetail> firstAid = new List<FirstAidDetail>();
            try
            {
                LordeFen.Core.Business.FrontOfficeBE.PatientRegister ObjBE = new LordeFen.Core.Business.FrontOfficeBE.PatientRegister();
                // Int16.Parse throws if OrgId is larger than a short, and the catch then returns
                // the empty DataSet.
                ObjBE.OrgId = Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
                // A missing date becomes DateTime.MinValue rather than being sent as null.
                if (FromDate.HasValue)
                {
                    ObjBE.FromDate = Convert.ToDateTime(FromDate);
                }
                else
                {
                    ObjBE.FromDate = DateTime.MinValue;
                }
                if (ToDate.HasValue)
                {
                    ObjBE.ToDate = Convert.ToDateTime(ToDate);
                }
                else
                {
                    ObjBE.ToDate = DateTime.MinValue;
                }
                ObjBE.StoreLocationId = SecuritySession.UserProfile.LocationId;
                ObjBE.EmployeeTypeId = LordeFen.Core.Common.Common.CheckNullInt(EmpTypeId);
                // Dates are sent as MM/dd/yyyy strings, so any time of day is dropped. For
                // example, 5 March 2024 14:30 is sent as 03/05/2024. A null TypeId is sent as 0.
                DataSet dts = await clConnObj.getDataSetAsync("[sHrm].[pFirstAidAnalysisGet]", CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ObjBE.OrgId.ToString()),
               clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ObjBE.FromDate.ToString("MM/dd/yyyy")),
               clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ObjBE.ToDate.ToString("MM/dd/yyyy")),
               clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ObjBE.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rType", SqlDbType.SmallInt, TypeId.GetValueOrDefault()),
               clConnObj.GetSqlParam("@rEmpTypeId", SqlDbType.Int, ObjBE.EmployeeTypeId)
                
                    );
                return dts;
            }
            catch (Exception ex) { Log.Error(ex.Message, ex); return ds; }
        }
        /// <summary>
        /// Returns "0" when there is no user profile and an empty string if an error occurs.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            try
            {
                string OrgId = "0";
                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId.ToString();
                }
                return new JsonResult(OrgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Expects a body with the keys fromDate, toDate, TypeId and EmployeeTypeId. A missing key
        /// makes ToString fail, and the handler then returns an empty string.
        /// </summary>
        public async Task<IActionResult> OnPostBindEmployees([FromBody] object Obj)
        {
            try
            {
                dynamic jObj = JObject.Parse(Obj.ToString());
                string FromDt = jObj.fromDate.ToString();
                string ToDt = jObj.toDate.ToString();
                string TypeId = jObj.TypeId.ToString();
                string EmpTypeId = jObj.EmployeeTypeId.ToString();
                List<FirstAidDetail> firstAidreport = new List<FirstAidDetail>();
                // Convert.ToDateTime and Convert.ToInt32 parse with the server's current culture,
                // and a value they cannot parse lands in the catch.
                var result = await BindDetails(Convert.ToDateTime(FromDt), Convert.ToDateTime(ToDt), Convert.ToInt32(TypeId),LordeFen.Core.Common.Common.CheckNullInt(EmpTypeId));
                // Only Tables[0] is returned. If BindDetails failed and returned a DataSet with no
                // tables, this indexing throws, and the catch below replies with an empty string.
                return new JsonResult(clConnObj.DataTableToJSONArray(result.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Row shape used for the bound FirstAidDetailList. The three status columns and the
        /// combined column are held as strings.
        /// </summary>
        public class FirstAidDetail
        {
            public int Id { get; set; }
            public string FirstAidCertified { get; set; }
            public string FirstAidDue { get; set; }
            public string FirstAidRandom { get; set; }
            public string FirstAidCertifiedandRandom { get; set; }
        }
    }
}
