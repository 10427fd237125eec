/*
 * Answers setup questions from a mobile client: whether an app version needs an upgrade, whether
 * an organisation Id exists, and which API host URL an organisation uses. Public entry points
 * delegate to the A-suffixed methods, which do the database work through a clConn helper built
 * from the injected connection-string options. The methods that reach the database catch and log
 * every exception through Serilog. Instead of throwing, they return a status -1 object, false, or
 * an unfilled SetupMaster. In the result objects, status code 1 marks a completed request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Portal.Portal;
using LordeFen.Portal.Portal.Entity;
using Microsoft.Extensions.Options;
using Serilog;

namespace LordeFen.Portal.Portal.Service
{
    public class SetupService
    {
        /// <summary>
        /// Connection-string options kept from construction so that each read of clOnnObj can build
        /// a helper from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public SetupService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public async Task<SetupMaster> GetOrgGroupMobileApiObj(int OrgId)
        {
            return await GetOrgGroupMobileApiObjA(OrgId);
        }

        /// <summary>
        /// Builds a new clConn on every access, so separate reads within one method, even inside a
        /// single call expression, use separate helper instances.
        /// </summary>
        public LordeFen.Core.Common.clConn clOnnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }

        public async Task<bool> GetMobileAppVersionCheck(AppVersion AppVersionIn)
        {
            return await GetMobileAppVersionCheckA(AppVersionIn);
        }


        /// <summary>
        /// Runs sSystem.pIsAppUpgradeRequired with the version code bound as text and reads a
        /// single scalar. Convert.ToInt32 followed by Convert.ToBoolean maps 0 to false and any
        /// other number to true, so a scalar of 1 yields true. Any exception, including a scalar
        /// that cannot be converted, is logged and the method returns false.
        /// </summary>
        public async Task<bool> GetMobileAppVersionCheckA(AppVersion AppVersionIn)
        {
            int strcountInt = 0;
            bool boolcountInt = false;
            AppVersionOut AppVersionOutObj = new AppVersionOut();
            CommonDataOut commonDataOut = new CommonDataOut();
            string strStoredProcedure = "sSystem.pIsAppUpgradeRequired";
            try
            {
                strcountInt = Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync(strStoredProcedure, CommandType.StoredProcedure,
                                                                         clOnnObj.GetSqlParam("@rVersionCode", SqlDbType.VarChar,AppVersionIn.VersionCode.ToString())));
                boolcountInt = Convert.ToBoolean(strcountInt);
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);

            }
            return boolcountInt;
        }

        /// <summary>
        /// Validates an organisation Id by selecting it back from sCommon.tCompanyInformation.
        /// IsValid is the string "true" only when the returned value equals the input Id, so input
        /// 42 with a returned 42 gives "true" and anything else gives "false". StatusCode 1 marks a
        /// completed query and -1 a logged exception.
        /// </summary>
        public async Task<OrgIdOut> GetOrgIdListApiv2(OrgIdIn _OrgGroupInObj)
        {
            OrgIdIn _OrgGroupIn = new OrgIdIn();
            OrgIdOut OrgGroupOutObj = new OrgIdOut();
            try
            {
                int? Orgid = Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync("select Id from sCommon.tCompanyInformation where Id=@rId", CommandType.Text,
                                                                         clOnnObj.GetSqlParam("@rId", SqlDbType.Int, _OrgGroupInObj.Id.ToString())));

                if (Orgid == null)
                {
                    OrgGroupOutObj.IsValid = "false";
                }
                else
                {
                    if (Orgid == _OrgGroupInObj.Id)
                    {
                        OrgGroupOutObj.IsValid = "true";
                    }
                    else
                    {
                        OrgGroupOutObj.IsValid = "false";
                    }

                }

                OrgGroupOutObj.StatusCode = 1;
                OrgGroupOutObj.StatusMessage = "Success";
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                OrgGroupOutObj.StatusCode = -1;
                OrgGroupOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return OrgGroupOutObj;
            }
            if (OrgGroupOutObj == null)
            {
                OrgGroupOutObj.StatusCode = 3;
                OrgGroupOutObj.StatusMessage = "No Record Found";
                return OrgGroupOutObj;
            }
            return OrgGroupOutObj;
        }
        /// <summary>
        /// Loads the organisation's mobile API row through GetOrgGroupMobileApiObj and copies its
        /// Id and ApiUrl into the result. A null or empty ApiUrl becomes an empty string, so on
        /// success apihosturl is never null. Exceptions are logged and reported as StatusCode -1
        /// with the failure message.
        /// </summary>
        public async Task<ApiListOut> Getapiapi(ApiListIn ApiListInObj)
        {

            int OrgId = ApiListInObj.OrgId;
            CommonDataOut commonDataOut = new CommonDataOut();
            ApiListOut ApiListOutObject = new ApiListOut();
            SetupMaster OrgGroupMobileApiObj = new SetupMaster();
            try
            {
                OrgGroupMobileApiObj = await GetOrgGroupMobileApiObj(OrgId);
                ApiListOutObject.OrgId = OrgGroupMobileApiObj.Id;
                if (!string.IsNullOrEmpty(OrgGroupMobileApiObj.ApiUrl))
                {
                    ApiListOutObject.apihosturl = OrgGroupMobileApiObj.ApiUrl;
                }
                else
                {
                    ApiListOutObject.apihosturl = "";
                }
                ApiListOutObject.StatusCode = 1;
                ApiListOutObject.StatusMessage = "Success";
            }
            catch (Exception Ex)
            {

                Log.Error(Ex, Ex.Message);
                ApiListOutObject.StatusCode = -1;
                ApiListOutObject.StatusMessage = "Request failure, please contact to system administrator.";
                return ApiListOutObject;
            }
            if (ApiListOutObject == null)
            {
                ApiListOutObject.StatusCode = 3;
                ApiListOutObject.StatusMessage = "No Record Found";
                return ApiListOutObject;
            }
            return ApiListOutObject;
        }

        /// <summary>
        /// Calls [sSecurity].[pOrgMobileApiGet] for the organisation and returns the first mapped
        /// row, or default(SetupMaster) when the procedure yields no rows. The OrgId/Id name pair
        /// is handed to the helper's custom mapper before the query runs. On an exception, the
        /// freshly built, unfilled SetupMaster is returned.
        /// </summary>
        public async Task<SetupMaster> GetOrgGroupMobileApiObjA(int OrgId)
        {
            SetupMaster OrgGroupMobileApiObj = new SetupMaster();
            List<SetupMaster> lstOrgGroupMobileApiObj = new List<SetupMaster>();

            string strStoredProcedure = "[sSecurity].[pOrgMobileApiGet]";

            try
            {
                Dictionary<string, string> keyValues = new Dictionary<string, string>() { { "OrgId", "Id" } };
                clOnnObj.customMapper<SetupMaster>(keyValues);
                OrgGroupMobileApiObj = (await clOnnObj.ExecuteSQLAsync<SetupMaster>(strStoredProcedure, CommandType.StoredProcedure,
                                                                                             clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()))).FirstOrDefault();

                return OrgGroupMobileApiObj;
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                return OrgGroupMobileApiObj;
            }
        }

        /// <summary>
        /// Outermost link of the version-check chain: this calls GetMobileAppVersionCheck, which
        /// calls GetMobileAppVersionCheckA. A false result therefore means either that no upgrade
        /// is required or that a failure was logged further down.
        /// </summary>
        public async Task<bool> GetMobileAppVersionCheckApi(AppVersion AppVersionIn)
        {
            bool StatusCode = false;

            try
            {
                StatusCode = await GetMobileAppVersionCheck(AppVersionIn);
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);

            }
            return StatusCode;
        }
    }
}
