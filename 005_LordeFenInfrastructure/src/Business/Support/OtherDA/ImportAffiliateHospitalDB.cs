/*
 * Sends one string of affiliated-hospital data to a stored procedure along with the user and
 * organisation ids, and gives nothing back. Any exception is written to the Serilog logger before
 * it goes up the call stack.
 */
using System;
using System.Threading.Tasks;
using Serilog;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using LordeFen.Core;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public class ImportAffiliateHospitalDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ImportAffiliateHospitalDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a new clConn from the injected options. ImportHospitals reads it four
        /// times: once for the execute call and once for each parameter.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Errors are logged and passed on to the caller;
        /// the scalar result is discarded.
        /// </summary>
        public async Task ImportHospitals(string Hospitals, long UserId, int OrgId)
        {
            string strStoredProcName = "[sSupport].[pImportAffiliatedHospitalDatas]";
            try
            {
                // The numeric ids are passed as strings, and the SqlDbType argument names the
                // column type each one is meant to have.
                await clConnObj.ExecuteSQLScalarAsync(strStoredProcName, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rstrHospitalXML", SqlDbType.VarChar, Hospitals),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); throw; }
        }

    }
}
