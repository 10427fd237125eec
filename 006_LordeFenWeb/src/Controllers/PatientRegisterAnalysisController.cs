/*
 * Serves patient registration analysis reports, plus the doctor and setup drop-down lists that
 * filter them, as versioned POST endpoints that need a bearer token. Each action reads the raw
 * JSON body into a PatientRegister and replaces its organization and store location with the
 * signed-in user's session values. It then runs a stored procedure, SQL text or setup lookup
 * against the organization's database and wraps the result in a CommonDataOut whose Data holds a
 * JSON string. The connection strings are resolved once in the constructor, and every action
 * reaches them through clConnObj.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Authorization;
using Asp.Versioning;
using System.Data;
using System.Net;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using SetupMaster = LordeFen.Core.Application.MasterBE.SetupMaster;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes are built from the controller and action names under a version segment, so each
    /// public method is its own POST endpoint. Requests need a bearer token and are also handled by
    /// the DecryptAPIRequest attribute.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PatientRegisterAnalysisController : ControllerBase
    {
        #region Connection

        /// <summary>
        /// Connection strings for the caller's organization; every query in this controller uses
        /// them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// The organization comes from the session profile when one exists. Otherwise the OrgId
        /// request header is parsed as an integer, so with no profile a missing or non-numeric
        /// header makes construction throw.
        /// </summary>
        public PatientRegisterAnalysisController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration)
        {
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), configuration);
        }

        /// <summary>
        /// Each read builds a new clConn from the same connection strings, so in the actions below
        /// the query call and every GetSqlParam call each get their own instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        #endregion

        #region Commands

        /// <summary>
        /// Returns analysis rows for the session's organization and store with the report type
        /// fixed at "0", ignoring any MainTypeId in the body. It is otherwise the same as
        /// GetPatientRegisterAnalysisListData.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPatientRegisterAnalysisList()
        {
            PatientRegister PatientRegister = new PatientRegister();
            using (StreamReader reader = new StreamReader(Request.Body))
            {
                string body = await reader.ReadToEndAsync();
                PatientRegister = JsonConvert.DeserializeObject<PatientRegister>(body.ToString());
            }
            CommonDataOut commonDataOutObj = new CommonDataOut();
            // Organization and store location always come from the session, so values sent in the
            // body are overwritten. These steps run before the try block, so a body that
            // deserializes to null, or a missing session profile, raises out of the action instead
            // of being logged here.
            PatientRegister.OrgId = (short)SecuritySession.UserProfile.OrgId;
            PatientRegister.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // An unset FromDate (DateTime.MinValue after deserialization) falls back to the fixed
            // early date written here, and an unset ToDate falls back to the current time, so an
            // empty filter spans everything up to now.
            PatientRegister.FromDate = (PatientRegister.FromDate != DateTime.MinValue ? Convert.ToDateTime(PatientRegister.FromDate) : Convert.ToDateTime("01/01/1900"));
            PatientRegister.ToDate = (PatientRegister.ToDate != DateTime.MinValue ? Convert.ToDateTime(PatientRegister.ToDate) : System.DateTime.Now);

            try
            {
                // Dates are sent as yyyy-MM-dd text, so only the date part is passed on; a default
                // ToDate taken at 15:30 is sent as its date alone. PatientCode and PatientName
                // feed the employee code and employee name parameters.
                DataSet dsPatientList = await clConnObj.getDataSetAsync("[sExamination].[pRegistrationAnalysisGet]", CommandType.StoredProcedure,
                   new[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,PatientRegister.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime , PatientRegister.FromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rToDate" , SqlDbType.DateTime , PatientRegister.ToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int , PatientRegister.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int , PatientRegister.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt , PatientRegister.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar ,PatientRegister.PatientCode),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.VarChar , PatientRegister.PatientName),
                        clConnObj.GetSqlParam("@rType", SqlDbType.SmallInt , "0")

                    });

                // Status is set only after the query returns, so a failure anywhere above leaves
                // the response without SUCCESS and with Data unset.
                commonDataOutObj.StatusCode = (int)Constants.StatusCode.SUCCESS;
                commonDataOutObj.StatusMessage = "Success";
                // Only the first table of the result set is converted to a JSON array string; any
                // further tables returned by the procedure are ignored.
                commonDataOutObj.Data = clConnObj.DataTableToJSONArray(dsPatientList.Tables[0], false);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller still receives a normal
                // response object.
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }


        [HttpPost]
        public async Task<CommonDataOut> GetPatientRegisterAnalysisListData()
        {
            PatientRegister PatientRegister = new PatientRegister();
            using (StreamReader reader = new StreamReader(Request.Body))
            {
                string body = await reader.ReadToEndAsync();
                PatientRegister = JsonConvert.DeserializeObject<PatientRegister>(body.ToString());
            }
            CommonDataOut commonDataOutObj = new CommonDataOut();
            PatientRegister.OrgId = (short)SecuritySession.UserProfile.OrgId;
            PatientRegister.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            PatientRegister.FromDate = (PatientRegister.FromDate != DateTime.MinValue ? Convert.ToDateTime(PatientRegister.FromDate) : Convert.ToDateTime("01/01/1900"));
            PatientRegister.ToDate = (PatientRegister.ToDate != DateTime.MinValue ? Convert.ToDateTime(PatientRegister.ToDate) : System.DateTime.Now);

            try
            {
                // MainTypeId goes straight to @rType, the only parameter that differs from the
                // first action.
                DataSet dsPatientList = await clConnObj.getDataSetAsync("[sExamination].[pRegistrationAnalysisGet]", CommandType.StoredProcedure,
                   new[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,PatientRegister.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime , PatientRegister.FromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rToDate" , SqlDbType.DateTime , PatientRegister.ToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int , PatientRegister.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int , PatientRegister.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt , PatientRegister.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar , PatientRegister.PatientCode),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.VarChar , PatientRegister.PatientName),
                        clConnObj.GetSqlParam("@rType", SqlDbType.SmallInt , PatientRegister.MainTypeId)

                    });

                commonDataOutObj.StatusCode = (int)Constants.StatusCode.SUCCESS;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = clConnObj.DataTableToJSONArray(dsPatientList.Tables[0], false);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Export variant: it applies the same filters and the same MainTypeId-driven type as
        /// GetPatientRegisterAnalysisListData but calls pRegistrationAnalysisGetExport. As before,
        /// only the first table is returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPatientRegisterAnalysisListDataExport()
        {
            PatientRegister PatientRegister = new PatientRegister();
            using (StreamReader reader = new StreamReader(Request.Body))
            {
                string body = await reader.ReadToEndAsync();
                PatientRegister = JsonConvert.DeserializeObject<PatientRegister>(body.ToString());
            }
            CommonDataOut commonDataOutObj = new CommonDataOut();
            PatientRegister.OrgId = (short)SecuritySession.UserProfile.OrgId;
            PatientRegister.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            PatientRegister.FromDate = (PatientRegister.FromDate != DateTime.MinValue ? Convert.ToDateTime(PatientRegister.FromDate) : Convert.ToDateTime("01/01/1900"));
            PatientRegister.ToDate = (PatientRegister.ToDate != DateTime.MinValue ? Convert.ToDateTime(PatientRegister.ToDate) : System.DateTime.Now);

            try
            {
                DataSet dsPatientList = await clConnObj.getDataSetAsync("[sExamination].[pRegistrationAnalysisGetExport]", CommandType.StoredProcedure,
                   new[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int ,PatientRegister.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime , PatientRegister.FromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rToDate" , SqlDbType.DateTime , PatientRegister.ToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int , PatientRegister.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int , PatientRegister.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt , PatientRegister.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar , PatientRegister.PatientCode),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.VarChar , PatientRegister.PatientName),
                        clConnObj.GetSqlParam("@rType", SqlDbType.SmallInt , PatientRegister.MainTypeId)

                    });

                commonDataOutObj.StatusCode = (int)Constants.StatusCode.SUCCESS;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = clConnObj.DataTableToJSONArray(dsPatientList.Tables[0], false);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Builds the doctor drop-down list: employees linked to the session's store location, not
        /// marked obsolete, and in the session's organization. The body is read, but its store and
        /// organization are replaced from the session and no other body field is used.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DoctorDropDownList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();

            PatientRegister PatientRegister = new PatientRegister();
            using (StreamReader reader = new StreamReader(Request.Body))
            {
                string body = await reader.ReadToEndAsync();
                PatientRegister = JsonConvert.DeserializeObject<PatientRegister>(body.ToString());
            }

            PatientRegister.OrgId = (short)SecuritySession.UserProfile.OrgId;
            PatientRegister.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

            var ItemMasterList = new List<SelectListItem>();

            try
            {
                // EmployeeId is cast to varchar(20), and the columns are aliased Value and Text so
                // rows map onto SelectListItem by name. The query names the HMIS_BL database
                // directly, so that database must be reachable from this connection.
                string strSql = @"select Value=cast(Employee.EmployeeId as varchar(20)), Text=Employee.FullName,EmployeeGroup from
                                            HMIS_BL.dbo.Employee Employee 
                                            left join HMIS_BL..EmpStoreLinking EmpStoreLinking
                                                    on EmpStoreLinking.EmployeeID = Employee.EmployeeID
                                        where EmpStoreLinking.StoreLocationId = @rStoreLocationId and Employee.IsObsolete = @rIsObsolete
                                           and Employee.OrgId = @rOrgId";

                IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, new[]
                {
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, PatientRegister.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PatientRegister.OrgId.ToString())

                    });

                ItemMasterList = result.ToList();

                commonDataOutObj.StatusCode = (int)Constants.StatusCode.SUCCESS;
                commonDataOutObj.StatusMessage = "success";
                // Data is set to the list already serialized to a JSON string.
                commonDataOutObj.Data = JsonConvert.SerializeObject(ItemMasterList);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Loads setup items for the drop-down. The body supplies only MainTypeId, organization and
        /// store come from the session, and CommonMasterDDL.GetSetupMaster returns the rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSetupDropDownList()
        {
            DataSet ds;
            CommonDataOut commonDataOutObj = new CommonDataOut();

            PatientRegister PatientRegister = new PatientRegister();
            using (StreamReader reader = new StreamReader(Request.Body))
            {
                string body = await reader.ReadToEndAsync();
                PatientRegister = JsonConvert.DeserializeObject<PatientRegister>(body.ToString());
            }

            ItemMaster ItemMasterData = null;
            List<ItemMaster> ItemMasterList = new List<ItemMaster>();

            try
            {
                PatientRegister.OrgId = (short)SecuritySession.UserProfile.OrgId;
                PatientRegister.StoreLocationId =  SecuritySession.UserProfile.StoreLocationId;

                SetupMaster objmaster = new SetupMaster();
                objmaster.OrgId = SecuritySession.UserProfile.OrgId;
                objmaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // Convert.ToInt32 turns the body's MainTypeId into the int that SetupMaster takes;
                // a value that can't convert throws and is logged below.
                objmaster.MainTypeId = Convert.ToInt32(PatientRegister.MainTypeId);
                CommonMasterDDL CommonMasterDDL = new CommonMasterDDL(strConnectionString);
                ds = await CommonMasterDDL.GetSetupMaster(objmaster);

                // The row loop runs on a thread-pool thread and is awaited, so the list is
                // complete before the status and Data are set.
                await Task.Run(() =>
                {
                    foreach (DataRow dt in ds.Tables[0].Rows)
                    {
                        ItemMasterData = new ItemMaster();
                        // Id must parse as an integer; a row with an empty or non-numeric Id
                        // aborts the whole list through the catch.
                        ItemMasterData.Id = int.Parse(dt["Id"].ToString());
                        ItemMasterData.Title = dt["Title"].ToString();
                        ItemMasterList.Add(ItemMasterData);
                    }
                });
                commonDataOutObj.StatusCode = (int)Constants.StatusCode.SUCCESS;
                commonDataOutObj.StatusMessage = "success";
                commonDataOutObj.Data = JsonConvert.SerializeObject(ItemMasterList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        #endregion
    }
}
