/*
 * Reads and writes a single consent form record through two sCommon stored procedures. Each method
 * builds typed SQL parameters from the entity's fields and runs them on a clConn made from the
 * injected connection-string options. It then converts the first row or scalar that comes back.
 * Exceptions are logged through Serilog and swallowed, so callers get a default value rather than
 * an exception.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class ConsentFormDB
    {
        /// <summary>
        /// Set once in the constructor and never replaced; every read of clConnObj builds its
        /// helper from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Returns a new clConn on every read. GetConsentForm reads it three times, once for the
        /// execute call and once per parameter, so it constructs three instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public ConsentFormDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _ConsentFormAddUpdate = "sCommon.pConsentFormAddUpdate";
        const string _ConsentFormGet = "sCommon.pConsentFormGet";
        #endregion

        /// <summary>
        /// Only OrgId and IsObsolete are sent as filters; the other fields of the argument play no
        /// part. When several rows come back, FirstOrDefault keeps only the first.
        /// </summary>
        public async Task<ConsentForm> GetConsentForm(ConsentForm consentForm)
        {
            ConsentForm Result = null;
            try
            {
                Result = (await clConnObj.ExecuteSQLAsync<ConsentForm>
                            (_ConsentFormGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, consentForm.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, consentForm.IsObsolete.ToString()))).FirstOrDefault();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            // Neither an empty result nor a logged failure reaches the caller as null: both give a
            // new, default ConsentForm.
            return Result ?? new ConsentForm();
        }

        /// <summary>
        /// One procedure handles both add and update, with Id among the parameters. The returned
        /// scalar is converted to int, and a thrown exception leaves the result at 0.
        /// </summary>
        public async Task<int> InsertUpdateConsentForm(ConsentForm consentForm)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _ConsentFormAddUpdate,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, consentForm.Id.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, consentForm.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, consentForm.Title),
                            clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, consentForm.Description),
                            clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, consentForm.Remark),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, consentForm.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, consentForm.CreatedUserId.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }
    }
}
