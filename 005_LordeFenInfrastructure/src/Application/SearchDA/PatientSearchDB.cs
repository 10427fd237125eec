/*
 * Runs patient searches through stored procedures and returns the matching rows as lists of
 * PatientSearch objects. The constructor keeps the injected connection-string options, and every
 * read of clConnObj builds a fresh clConn from them. GetPatientDetails picks one of four
 * procedures by PatientType and sends the search fields. GetPatientSearchWithPatientType always
 * calls the conditional procedure with a smaller parameter set. Both methods log any exception
 * through Serilog and then return the list they hold, which is still empty when the query failed.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Application.SearchDA
{
    public class PatientSearchDB
    {
        /// <summary>
        /// Connection settings kept for the object's lifetime; clConnObj reads them on every
        /// access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public PatientSearchDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is constructed on each read, so one query here creates several instances:
        /// one for ExecuteSQLAsync and one for each GetSqlParam call.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Chooses the procedure from PatientType: 1, 4 and 5 each have their own branch, and any
        /// other value, such as 2 or 0, falls to the conditional search. Every branch except type 5
        /// sends paging values.
        /// </summary>
        public async Task<List<PatientSearch>> GetPatientDetails(PatientSearch PatientSearchData)
        {
            // Starts empty so that a failed query still returns a list rather than null.
            List<PatientSearch> ReturnObject = new List<PatientSearch>();
            try
            {
                // Type 1 sends the search fields and paging but no patient type parameter.
                if(PatientSearchData.PatientType == 1)
                {
                    // DOB is formatted as a year-month-day string under SqlDbType.Date, and
                    // StartIndex and PageSize go as strings under SqlDbType.Int.
                    var result = await clConnObj.ExecuteSQLAsync<PatientSearch>("[sCommon].[pPatientSearchGet]",
                     CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rPId", SqlDbType.NVarChar, PatientSearchData.PId),
                   clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, PatientSearchData.PatientName),
                   clConnObj.GetSqlParam("@rMobileNumber ", SqlDbType.NVarChar, PatientSearchData.MobileNumber),
                   clConnObj.GetSqlParam("@rProofIdType", SqlDbType.NVarChar, PatientSearchData.IdProofType),
                      clConnObj.GetSqlParam("@rProofIdNumber", SqlDbType.NVarChar, PatientSearchData.IdProofNumber),
                      clConnObj.GetSqlParam("@rDOB", SqlDbType.Date, PatientSearchData.DOB.ToString("yyyy-MM-dd")),
            clConnObj.GetSqlParam("@rStartIndex", SqlDbType.Int, PatientSearchData.StartIndex.ToString()),
                   clConnObj.GetSqlParam("@rPageSize", SqlDbType.Int, PatientSearchData.PageSize.ToString()));

                    ReturnObject = result.ToList();
                }
                 else
            if (PatientSearchData.PatientType == 4)
                {
                    // Type 4 calls a separate procedure and, unlike type 1, also passes
                    // PatientType as a SmallInt.
                    var result = await clConnObj.ExecuteSQLAsync<PatientSearch>("[sCommon].[pPatientSearchAllIpGet]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rPId", SqlDbType.NVarChar, PatientSearchData.PId),
                  clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, PatientSearchData.PatientName),
                  clConnObj.GetSqlParam("@rMobileNumber ", SqlDbType.NVarChar, PatientSearchData.MobileNumber),
                  clConnObj.GetSqlParam("@rProofIdType", SqlDbType.NVarChar, PatientSearchData.IdProofType),
                     clConnObj.GetSqlParam("@rProofIdNumber", SqlDbType.NVarChar, PatientSearchData.IdProofNumber),
                       clConnObj.GetSqlParam("@rPatientType", SqlDbType.SmallInt, PatientSearchData.PatientType.ToString()),
                    clConnObj.GetSqlParam("@rDOB", SqlDbType.Date, PatientSearchData.DOB.ToString("yyyy-MM-dd")),
clConnObj.GetSqlParam("@rStartIndex", SqlDbType.Int, PatientSearchData.StartIndex.ToString()),
                  clConnObj.GetSqlParam("@rPageSize", SqlDbType.Int, PatientSearchData.PageSize.ToString()));

                    ReturnObject = result.ToList();
                }
                else if(PatientSearchData.PatientType == 5 )
                {
                    // Type 5 uses the procedure in the order-entry schema and sends neither
                    // PatientType nor StartIndex and PageSize.
                    var result = await clConnObj.ExecuteSQLAsync<PatientSearch>("[sOrderEntry].[pPatientSearchGet]",
                     CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rPId", SqlDbType.NVarChar, PatientSearchData.PId),
                   clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, PatientSearchData.PatientName),
                   clConnObj.GetSqlParam("@rMobileNumber ", SqlDbType.NVarChar, PatientSearchData.MobileNumber),
                   clConnObj.GetSqlParam("@rProofIdType", SqlDbType.NVarChar, PatientSearchData.IdProofType),
                      clConnObj.GetSqlParam("@rProofIdNumber", SqlDbType.NVarChar, PatientSearchData.IdProofNumber),
                      clConnObj.GetSqlParam("@rDOB", SqlDbType.Date, PatientSearchData.DOB.ToString("yyyy-MM-dd")));

                    ReturnObject = result.ToList();
                }
                    else
                {
                    // Every other type uses the conditional procedure with the same parameters as
                    // type 4.
                    var result = await clConnObj.ExecuteSQLAsync<PatientSearch>("[sCommon].[pPatientSearchConditionalGet]",
                       CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rPId", SqlDbType.NVarChar, PatientSearchData.PId),
                     clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, PatientSearchData.PatientName),
                     clConnObj.GetSqlParam("@rMobileNumber ", SqlDbType.NVarChar, PatientSearchData.MobileNumber),
                     clConnObj.GetSqlParam("@rProofIdType", SqlDbType.NVarChar, PatientSearchData.IdProofType),
                        clConnObj.GetSqlParam("@rProofIdNumber", SqlDbType.NVarChar, PatientSearchData.IdProofNumber),
                          clConnObj.GetSqlParam("@rPatientType", SqlDbType.SmallInt, PatientSearchData.PatientType.ToString()),
                       clConnObj.GetSqlParam("@rDOB", SqlDbType.Date, PatientSearchData.DOB.ToString("yyyy-MM-dd")),
                 clConnObj.GetSqlParam("@rStartIndex", SqlDbType.Int, PatientSearchData.StartIndex.ToString()),
clConnObj.GetSqlParam("@rPageSize", SqlDbType.Int, PatientSearchData.PageSize.ToString()));

                    ReturnObject = result.ToList();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers receive the empty list here
                // just as when nothing matches.
                Log.Error(ex, ex.Message);
            }
            return ReturnObject;
        }




        public async Task<List<PatientSearch>> GetPatientSearchWithPatientType(PatientSearch PatientSearchData)
        {
            List<PatientSearch> PatientSearchDataList = new List<PatientSearch>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<PatientSearch>("[sCommon].[pPatientSearchConditionalGet]",
                    CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rPatientType", SqlDbType.Int, PatientSearchData.PatientType.ToString()),
                   clConnObj.GetSqlParam("@rPatientNumber", SqlDbType.NVarChar, PatientSearchData.PId),
                   clConnObj.GetSqlParam("@rIsNumeric ", SqlDbType.Bit, PatientSearchData.IsNumeric.ToString()));

                PatientSearchDataList = result.ToList();
            }
            catch (Exception ex)
            {
                // As above, a failure is logged and the empty list is returned.
                Log.Error(ex, ex.Message);
            }
            return PatientSearchDataList;
        }




    }
}
