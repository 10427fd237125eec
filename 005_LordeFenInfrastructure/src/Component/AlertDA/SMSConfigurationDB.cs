/*
 * Stores and reads an organisation's SMS gateway settings: endpoint URLs, login, sender id, vendor
 * id and a Unicode endpoint. The create method sends them all in one stored procedure call and
 * returns the scalar reply as a long. The read method returns every row for an OrgId. Both build a
 * new clConn from the injected options, log and swallow exceptions, and return 0 or an empty list.
 */
using Serilog;
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;

namespace LordeFen.Infrastructure.Component.AlertDA
{
    public class SMSConfigurationDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public SMSConfigurationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// SMSURL and SMSCreditURL are sent as VarChar and the other text fields as NVarChar, so
        /// those two URLs are typed as non-Unicode. VendorId is an int sent as its text.
        /// </summary>
        public async Task<long> CreateSMSConfiguration(SMSConfiguration SMSConfigurationData)
        {
            long StatusCode = 0;
            string strSPName = "sAlert.pSMSConfigurationAdd";
            try
            {
                string strResult = await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SMSConfigurationData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSMSURL", SqlDbType.VarChar,SMSConfigurationData.SMSURL),
                    clConnObj.GetSqlParam("@rSMSCreditURL", SqlDbType.VarChar,SMSConfigurationData.SMSCreditURL),
                    clConnObj.GetSqlParam("@rLoginId", SqlDbType.NVarChar,SMSConfigurationData.LoginId),
                    clConnObj.GetSqlParam("@rLoginPassword",SqlDbType.NVarChar, SMSConfigurationData.LoginPassword),
                    clConnObj.GetSqlParam("@rLoginSenderId",SqlDbType.NVarChar, SMSConfigurationData.LoginSenderId),
                    clConnObj.GetSqlParam("@rSMSXMLURL",SqlDbType.NVarChar, SMSConfigurationData.SMSXMLURL),
                    clConnObj.GetSqlParam("@rVendorId",SqlDbType.Int, SMSConfigurationData.VendorId.ToString()),
                    clConnObj.GetSqlParam("@rSMSUnicodeURL",SqlDbType.NVarChar, SMSConfigurationData.SMSUnicodeURL)
                    });
                // A null reply becomes 0. Non-numeric text throws and is caught, which also gives
                // 0.
                StatusCode = Convert.ToInt64(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// OrgId is the only filter. On failure the empty list made above is returned.
        /// </summary>
        public async Task<List<SMSConfiguration>> GetSMSConfigurationList(SMSConfiguration SetupObject)
        {
            List<SMSConfiguration> SMSConfigurationList = new List<SMSConfiguration>();
            string strSPName = "sAlert.pSMSConfigurationGet";
            try
            {
                IEnumerable<SMSConfiguration> resultList = await clConnObj.ExecuteSQLAsync<SMSConfiguration>(strSPName, CommandType.StoredProcedure, new SqlParameter[] {
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString())
			    });
                SMSConfigurationList = resultList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return SMSConfigurationList;
        }
    }
}
