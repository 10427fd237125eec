/*
 * Runs two stored procedures for hospitalization intimation records through the clConn helper. One
 * reads a list filtered by date range and the caller's organisation, and the other inserts a
 * record and returns an integer from its first result row. Both methods take the organisation id
 * from SecuritySession.UserProfile instead of from their argument, so a user profile must be set
 * in the session before either is called. Errors are logged with Serilog and then rethrown, so
 * callers still receive the original exception.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Business.Support.ErmBE;
using LordeFen.Core.Business.Support.PolicyManagement;
using LordeFen.Core.Common;
using LordeFen.Core.UserManagement;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.ClaimIntimationDA
{
    public class HospitalzationSearchDB
    {
        /// <summary>
        /// Connection settings passed to every clConn built by clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> appSettings;
        public HospitalzationSearchDB(IOptions<ConnectionStrings> strConnectionString, IConfiguration Configuration, IOptions<AppSettings> _appSettings)
        {
            _strConnectionString = strConnectionString;
            _Configuration = Configuration;
            appSettings = _appSettings;
        }

        /// <summary>
        /// Each read builds a fresh clConn, so the GetSqlParam and ExecuteSQLAsync calls inside one
        /// method each run on a separate instance, and this class keeps no connection object.
        /// </summary>
        private clConn clConnObj { get { return new clConn(_strConnectionString); } }

        /// <summary>
        /// Returns the rows from pIntimationDetailsGetList as a list, using the argument's
        /// FromDate, ToDate and CreatedDateForm as the procedure's filters.
        /// </summary>
        public async Task<List<HospitalzationSearch>> GetHospitalSearchList(HospitalzationSearch hospitalsearchMaster)
        {
            List<HospitalzationSearch> lstHospitalSearch = new List<HospitalzationSearch>();
            try
            {
                // The await finishes before ToList, so the result is materialised inside the try
                // and any query error reaches the catch below.
                lstHospitalSearch = (await clConnObj.ExecuteSQLAsync<HospitalzationSearch>("[sHospitalization].[pIntimationDetailsGetList]", CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, hospitalsearchMaster.FromDate.ToString()),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, hospitalsearchMaster.ToDate.ToString()),
                        clConnObj.GetSqlParam("@rCreatedDateForm", SqlDbType.DateTime, hospitalsearchMaster.CreatedDateForm.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                    }
                    )).ToList();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                lstHospitalSearch = null;
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
            return lstHospitalSearch;
        }
        /// <summary>
        /// Returns the first integer the insert procedure yields, or 1 when it yields no rows.
        /// </summary>
        public async Task<int> InsertHospitalRecord(HospitalzationSearch hospitalData)
        {
            int result = 0;
            try
            {
                var response = await clConnObj.ExecuteSQLAsync<int>(
                       "[sHospitalzation].[pIntimationDetailsInsert]",
                       CommandType.StoredProcedure,
                       new SqlParameter[]
                       {
                clConnObj.GetSqlParam("@rHospitalName", SqlDbType.NVarChar, hospitalData.BeneficiaryName),
                clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, hospitalData.BeneficiaryName),
                clConnObj.GetSqlParam("@rAdmissionDate", SqlDbType.Date, hospitalData.HospitalzationDate.ToString()),
                clConnObj.GetSqlParam("@rDischargeDate", SqlDbType.Date, hospitalData.HospitalzationDate.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, hospitalData.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                       }
                   );
                // For example, a result with one row holding 42 gives 42, while a null or empty
                // result falls through to 1.
                if (response != null && response.Any())
                {
                    result = response.FirstOrDefault();
                }
                else
                {
                    result = 1;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                result = 0;
                throw;
            }
            return result;
        }
    }
}
