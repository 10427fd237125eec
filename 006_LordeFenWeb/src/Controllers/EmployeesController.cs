/*
 * Serves bearer-authenticated POST endpoints that look up employees and their photos for the
 * organisation of the caller. The constructor picks the connection string per request from the
 * session profile's OrgId, or else from the "OrgId" request header. BindEmployeeDetails runs the
 * stored procedure [sHrm].[pGetEmployeesNg] through clConn with code and name filters plus the
 * session org and location, and returns the first table. BindEmployeeImage loads photos through
 * EmployeeDetailsDB and returns the first one as a data URI. Errors are logged and answered with
 * StatusCode -1, "Error in Loading".
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class EmployeesController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;

        public EmployeesController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            _Configuration = configuration;
            // With no session profile and a header of OrgId: 5, this selects the connection for
            // org 5. A missing or non-numeric header makes int.Parse throw while the controller is
            // being constructed.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }

        /// <summary>
        /// Each read builds a new clConn on the per-organisation connection string.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public EmployeeDetailsDB DBObject
        {
            get { return new EmployeeDetailsDB(strConnectionString); }
        }

        [HttpPost]
        public async Task<CommonDataOut> BindEmployeeDetails()
        {
            CommonDataOut objCommon = new CommonDataOut();
            Dictionary<string, string> lstDictionary = new Dictionary<string, string>();
            EmployeeSearchViewEntity employeeSearchViewEntity = new EmployeeSearchViewEntity();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    // Deserializing into string values means the JSON fields must be primitives; a
                    // nested object or array throws and returns -1.
                    lstDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                }
                // A missing EmployeeCode, EmployeeName or EmployeeLocationId key throws
                // KeyNotFoundException, which is caught and reported as -1.
                employeeSearchViewEntity.EmployeeCode = lstDictionary["EmployeeCode"];
                employeeSearchViewEntity.EmployeeName = lstDictionary["EmployeeName"];
                employeeSearchViewEntity.EmployeeLocationId = Convert.ToInt32(lstDictionary["EmployeeLocationId"]);

                // This calls the private synchronous overload, which is chosen by its
                // EmployeeSearchViewEntity parameter.
                DataSet dsEmployeeSearchView = BindEmployeeDetails(employeeSearchViewEntity);
                // Only the first table of the DataSet is returned. An empty table still sends its
                // encrypted empty array, with StatusCode 0.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsEmployeeSearchView.Tables[0])), StatusCode = dsEmployeeSearchView.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = dsEmployeeSearchView.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Error in Loading" };
        }
        [HttpPost]
        public async Task<CommonDataOut> BindEmployeeImage()
        {
            CommonDataOut objCommon = new CommonDataOut();
            Dictionary<string, string> lstDictionary = new Dictionary<string, string>();

            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    lstDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                }
                EmployeeDetails _EmployeeDetails = new EmployeeDetails();
                long empid = Convert.ToInt64(lstDictionary["EmployeeId"]);
                string imageSource = "";
                // The fetch is asynchronous through EmployeeDetailsDB, unlike the clConn path used
                // for details.
                var result = await DBObject.GetEmployeeImages(empid);
                var lstEmployeeDetails = result;

                if (lstEmployeeDetails != null && lstEmployeeDetails.Count > 0)
                {
                    // Only the first record's photo is used, and the MIME prefix is fixed to
                    // image/jpg. Photo bytes FF D8 become "data:image/jpg;base64,/9g=".
                    imageSource = "data:image/jpg;base64," + Convert.ToBase64String(lstEmployeeDetails[0].EmployeePhoto);
                }
                else
                {
                    // A null image serializes to the JSON text null before encryption.
                    imageSource = null;
                }

                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(imageSource)), StatusCode = lstEmployeeDetails!.Count > 0 ? 1 : 0, StatusMessage = lstEmployeeDetails.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Error in Loading" };
        }

        #region Methods  
        /// <summary>
        /// Null code and name become empty strings, the page index is fixed at 1, and org and
        /// location come from SecuritySession.UserProfile, which must be set.
        /// </summary>
        private DataSet BindEmployeeDetails(EmployeeSearchViewEntity employee)
        {

            SqlParameter[] strUserRoleParam =
            {
                clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, employee.EmployeeCode==null?"":employee.EmployeeCode),
                clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, employee.EmployeeName==null?"":employee.EmployeeName),
                clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, "1"),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
             };
            // The stored procedure's result sets come back as a DataSet, and the caller reads only
            // Tables[0].
            var ds = clConnObj.getDataSet("[sHrm].[pGetEmployeesNg]", strUserRoleParam);
            return ds;
        }
        #endregion

    }
}
