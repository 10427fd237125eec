/*
 * Reads and writes hospitalization intimation records through two stored procedures.
 * GetHospitalSearchList sends the date filters from the search object and the organization of the
 * signed-in session user, then returns the rows as a list. InsertHospitalRecord sends one record's
 * fields and turns the procedure's integer result set into a single return value. Both methods
 * reach the database through a clConn built from the injected connection strings, and both log any
 * exception and then rethrow it.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
namespace LordeFen.Infrastructure.Business.Support.ClaimIntimationDA
{
    using Microsoft.Extensions.Configuration;
    public partial class HospitalzationSearchDB
    {
        /// <summary>
        /// Connection string options handed to every clConn that clConnObj creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> appSettings;
        public HospitalzationSearchDB(IOptions<ConnectionStrings> strConnectionString, IConfiguration Configuration, IOptions<AppSettings> _appSettings)
        {
            this._strConnectionString = strConnectionString;
            this._Configuration = Configuration;
            this.appSettings = _appSettings;
        }
        /// <summary>
        /// Builds a new clConn on every read, so a single method call creates one instance for the
        /// execute call and one for each GetSqlParam call.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }
        }
        /// <summary>
        /// get hospitalization intimation list
        /// </summary>
        /// <returns></returns>
        public async Task<List<HospitalzationSearch>> GetHospitalSearchList(HospitalzationSearch hospitalsearchMaster)
        {
            List<HospitalzationSearch> getHospitalSearchList = new List<HospitalzationSearch>();
            try
            {
                // The dates are passed as strings from ToString on the search object. The
                // organization id comes from SecuritySession.UserProfile rather than from
                // hospitalsearchMaster, so the rows are limited to the current user's
                // organization.
                getHospitalSearchList = (await clConnObj.ExecuteSQLAsync<HospitalzationSearch>("[sHospitalization].[pIntimationDetailsGetList]", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, hospitalsearchMaster.FromDate.ToString()),
                                   clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, hospitalsearchMaster.ToDate.ToString()),
                                   clConnObj.GetSqlParam("@rCreatedDateForm", SqlDbType.DateTime, hospitalsearchMaster.CreatedDateForm.ToString()),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                                   )).ToList();
            }
            catch (Exception exc)
            {
                // The exception is logged with Serilog, and throw then rethrows it with its
                // original stack trace.
                Log.Error(exc, exc.Message);
                getHospitalSearchList = null;
                throw;
            }
            return getHospitalSearchList;
        }
        /// <summary>
        /// Insert record
        /// </summary>
        /// <param name="hospitalData"></param>
        /// <returns></returns>
        public async Task<int> InsertHospitalRecord(HospitalzationSearch hospitalData)
        {
            int retValue = 0;
            try
            {
                // The procedure's result is read as a sequence of int values.
                var retSerivceTicketGenerate = await clConnObj.ExecuteSQLAsync<int>("[sHospitalzation].[pIntimationDetailsInsert]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rHospitalName", SqlDbType.NVarChar, hospitalData.BeneficiaryName),
                        clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, hospitalData.BeneficiaryName),
                        clConnObj.GetSqlParam("@rAdmissionDate", SqlDbType.Date, hospitalData.HospitalzationDate.ToString()),
                        clConnObj.GetSqlParam("@rDischargeDate", SqlDbType.Date, hospitalData.HospitalzationDate.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, hospitalData.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, hospitalData.OrgId)
                        );

                // If the result is null or holds no rows, the method returns 1. Otherwise it
                // returns the first value, so a result of {42} gives 42.
                if (retSerivceTicketGenerate is not null && retSerivceTicketGenerate.Any())
                {
                    retValue = retSerivceTicketGenerate.FirstOrDefault();
                }
                else
                {
                    retValue = 1;
                }
            }
            catch (Exception exc)
            {
                // Because throw follows, the caller gets the exception and never receives this 0.
                Log.Error(exc, exc.Message);
                retValue = 0;
                throw;
            }

            return retValue;
        }
    }
}
