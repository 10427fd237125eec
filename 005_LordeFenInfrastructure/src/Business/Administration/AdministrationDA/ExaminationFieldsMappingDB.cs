/*
 * Reads and saves examination field mappings through two stored procedures, against a database
 * chosen per request. The constructor fixes the connection settings once, from the OrgId header,
 * so all calls on one instance go to the same database. The search returns a status envelope whose
 * payload is the JSON-serialised DataSet passed through Common.EncryptAPIData_unicode. The save
 * returns the procedure's scalar as an int. Neither method rethrows: each logs the exception and
 * reports failure as StatusCode -1 or as a result of 0.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using Serilog;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;

namespace LordeFen.Infrastructure.Business.Administration.AdministrationDA
{
    public class ExaminationFieldsMappingDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        public ExaminationFieldsMappingDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The connection string is picked per request from the OrgId header; without a
            // numeric header the connection handed in (the user's organisation) is used.
            var strOrgId = (string)_context.HttpContext.Request.Headers["OrgId"];
            strConnectionString = int.TryParse(strOrgId, out int orgId) ? Common.GetConnectionStringByOrgId(orgId, _Configuration) : _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// Each read creates a new clConn over the same settings, so every GetSqlParam call below
        /// builds its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        
        public async Task<CommonDataOut> SearchExaminationFieldsMapping(ExaminationFieldsMappingIn ExaminationFieldsMappingInObj)
        {
            DataSet discountData = new DataSet();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            string strSQL = "[sExamination].[pSearchExaminationFieldsMapping]";
            try
            {
                discountData = await clConnObj.getDataSetAsync(strSQL, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationType", SqlDbType.NVarChar, ExaminationFieldsMappingInObj.ExaminationType),
                                                                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationFieldsMappingInObj.OrgId)
                                                                   );
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                // The payload is the whole DataSet as JSON, encoded by
                // Common.EncryptAPIData_unicode. On failure Data stays unset and only the status
                // fields change.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(discountData));
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;
        }
        public async Task<int> SaveExaminationFields(ExaminationFieldsMappingIn ExaminationFieldsMappingInObj)
        {
            int result = 0;
            string strSql = "[sExamination].[pSaveExaminationFields]";
            try
            {
                // Every argument is converted to text first. The scalar comes back as a string:
                // Convert.ToInt32 turns null into 0, and non-numeric text throws and is caught
                // below.
                string snResult = await clConnObj.ExecuteSQLScalarAsync(strSql, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rExaminationType", SqlDbType.NVarChar, ExaminationFieldsMappingInObj.ExaminationType.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationFieldsMappingInObj.OrgId.ToString()),
                clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, ExaminationFieldsMappingInObj.strXML),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, ExaminationFieldsMappingInObj.UserId.ToString())
               );
                result = Convert.ToInt32(snResult);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers see 0 for any failure and cannot tell
                // it apart from a procedure that returned 0.
                Log.Error(ex, ex.Message);
            }
            return result;
        }
    }
}
