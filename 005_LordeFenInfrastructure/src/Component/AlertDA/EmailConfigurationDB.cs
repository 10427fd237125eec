/*
 * Writes and reads each organisation's mail sending settings through stored procedures in the
 * sAlert schema: server, port, SSL flag, sender credentials and keys. Unlike the sibling classes,
 * the procedure names are local strings inside each method rather than class constants. Every
 * method builds its own clConn from the injected options and passes typed SqlParameters that carry
 * string values. Every exception is caught and logged, and the method then returns a default: 0,
 * an empty list or an empty DataSet.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Component.AlertDA
{
    public class EmailConfigurationDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public EmailConfigurationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is made on each access. The create method touches this property once for
        /// the call and once for every parameter.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Numbers and bools are passed as their ToString text; for example, EnableSSL true becomes
        /// "True", paired with SqlDbType.Bit. Null strings such as an unset APIKey are handed to
        /// GetSqlParam as they are.
        /// </summary>
        public async Task<long> CreateEmailConfiguration(EmailConfiguration EmailConfigurationData)
        {
            long StatusCode = 0;
            string strSPName = "sAlert.pEmailConfigurationAdd";
            try
            {
                string strResult = await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmailConfigurationData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rMailTypeId", SqlDbType.SmallInt,EmailConfigurationData.MailTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSMTPServer",SqlDbType.NVarChar, EmailConfigurationData.SMTPServer),
                    clConnObj.GetSqlParam("@rSMTPPort",SqlDbType.Int, EmailConfigurationData.SMTPPort.ToString()),
                    clConnObj.GetSqlParam("@rEnableSSL",SqlDbType.Bit, EmailConfigurationData.EnableSSL.ToString()),
                    clConnObj.GetSqlParam("@rSendUserName", SqlDbType.NVarChar, EmailConfigurationData.SendUserName),
                    clConnObj.GetSqlParam("@rSendPassword",SqlDbType.NVarChar, EmailConfigurationData.SendPassword),
                    clConnObj.GetSqlParam("@rFromMail",SqlDbType.NVarChar, EmailConfigurationData.FromMail),
                    clConnObj.GetSqlParam("@rAPIKey", SqlDbType.NVarChar, EmailConfigurationData.APIKey),
                    clConnObj.GetSqlParam("@rSecretKey",SqlDbType.NVarChar, EmailConfigurationData.SecretKey)
                    });
                // Int64.Parse throws on a null reply as well as on non-numeric text, unlike the
                // Convert calls used elsewhere. In both cases the catch leaves StatusCode at 0.
                StatusCode = Int64.Parse(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Only OrgId is read from SetupObject. The argument's other fields have no effect on the
        /// query.
        /// </summary>
        public async Task<List<EmailConfiguration>> GetEmailConfigurationList(EmailConfiguration SetupObject)
        {
            List<EmailConfiguration> EmailConfigurationList = new List<EmailConfiguration>();
            string strSPName = "sAlert.pEmailConfigurationGet";
            try
            {
                IEnumerable<EmailConfiguration> resultList = await clConnObj.ExecuteSQLAsync<EmailConfiguration>(strSPName, CommandType.StoredProcedure, new SqlParameter[] {
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString())
			    });
                EmailConfigurationList = resultList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmailConfigurationList;
        }

        /// <summary>
        /// Takes plain ints instead of an entity and returns the raw DataSet, so the caller reads
        /// the tables and columns itself. MailTypeId goes as Int here, while the create method
        /// sends it as SmallInt.
        /// </summary>
        public async Task<DataSet> GetEmailConfigurationListNEW(int OrgId, int MailTypeId, int Id)
        {
            DataSet DataSetObject = new DataSet();
            string strSPName = "sAlert.pEmailConfigurationGetNEW";
            try
            {
                DataSetObject = await clConnObj.getDataSetAsync(strSPName, CommandType.StoredProcedure, new SqlParameter[] {
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                                clConnObj.GetSqlParam("@rMailTypeId",SqlDbType.Int, MailTypeId.ToString()),
                                clConnObj.GetSqlParam("@rId",SqlDbType.Int, Id.ToString())
			    });
            }
            catch (Exception ex)
            {
                // On failure the new DataSet from above is returned, and it has no tables. Callers
                // that index Tables[0] need to check Tables.Count first.
                Log.Error(ex, ex.Message);
            }
            return DataSetObject;
        }
    }
}
