/*
 * Stores and fetches an organisation's WhatsApp configuration through two stored procedures,
 * building a new clConn on each clConnObj read from the injected connection strings. Both methods
 * log any exception through Serilog and return a default. Create returns 0 on failure. Get returns
 * either the empty configuration object or null when no row comes back.
 */
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.Data;
using LordeFen.Infrastructure.Framework;

namespace LordeFen.Infrastructure.Component.AlertDA
{
    public class WhatsappConfigurationDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public WhatsappConfigurationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns the procedure's scalar as a long, or 0 when it is null or the call fails.
        /// </summary>
        public async Task<long> CreateWhatsAppConfiguration(WhatsAppConfiguration SMSConfigurationData)
        {
            long StatusCode = 0;
            string procName = "sAlert.pWhatsAppConfigurationAdd";
            try
            {
                // Numeric fields are sent as their ToString text. URL, namespace, user name,
                // password and contact number go as NVarChar.
                string g = await clConnObj.ExecuteSQLScalarAsync(procName, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SMSConfigurationData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rURL", SqlDbType.NVarChar, SMSConfigurationData.URL),
                    clConnObj.GetSqlParam("@rWhatsappNamespace", SqlDbType.NVarChar, SMSConfigurationData.WhatsappNamespace),
                    clConnObj.GetSqlParam("@rUsername", SqlDbType.NVarChar, SMSConfigurationData.Username),
                    clConnObj.GetSqlParam("@rAdminPassword", SqlDbType.NVarChar, SMSConfigurationData.AdminPassword),
                    clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, SMSConfigurationData.VendorId.ToString()),
                     clConnObj.GetSqlParam("@rContactNo", SqlDbType.NVarChar, SMSConfigurationData.ContactNo)

                );
                // Convert.ToInt64 maps a null scalar to 0. Non-numeric text throws
                // FormatException, which is caught and logged, so the method returns 0.
                StatusCode = Convert.ToInt64(g);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<WhatsAppConfiguration> GetWhatsAppConfigurationList(int OrgId)
        {
            WhatsAppConfiguration WhatsappConfigurationList = new WhatsAppConfiguration();
            string procName = "sAlert.pWhatsappConfigurationGet";
            try
            {
                // Only the first row is kept. With no rows FirstOrDefault returns null, replacing
                // the pre-built empty object.
                WhatsappConfigurationList = (await clConnObj.ExecuteSQLAsync<WhatsAppConfiguration>(procName, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return WhatsappConfigurationList;
        }
    }
}
