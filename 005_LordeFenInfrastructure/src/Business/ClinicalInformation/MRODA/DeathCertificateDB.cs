/*
 * Reads and writes death certificate records through stored procedures, passing each value to
 * GetSqlParam as a string together with its SqlDbType. Each public method builds its own parameter
 * array, runs one procedure through a freshly built clConn, and converts the reply. The insert
 * takes the first typed row, while the get and search methods walk a data reader column by column.
 * The only state kept is the injected connection-string options, so the methods can be called in
 * any order. Every public method catches all exceptions, logs them through Serilog and returns
 * whatever value it holds at that point instead of throwing.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data; using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.MRODA
{
    public class DeathCertificateDB
    {
        /// <summary>
        /// Procedure name used only by InsertDeathCertificate.
        /// </summary>
        private const string _InsertDeathCertificate = "sMro.pDeathCertificateAdd";
        /// <summary>
        /// Shared by GetDeathCertificate, UpdateReprintNumber and GetDeathCertificateSearch; the
        /// three callers differ only in the parameters they send.
        /// </summary>
        private const string _GetDeathCertificate = "sMro.pDeathCertificateGet";
        /// <summary>
        /// Handed to every clConn that clConnObj builds; this is the only field the class keeps.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public DeathCertificateDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property constructs a new clConn from the stored options, so the
        /// execute call and every GetSqlParam call in one method each work on separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Saves a new certificate and returns the row the procedure sends back, mapped to a
        /// DeathCertificate.
        /// </summary>
        public async Task<DeathCertificate> InsertDeathCertificate(DeathCertificate DeathCertificateData)
        {
            int DeathCertificateId = 0;
            try
            {
                // Dates, times and ids are passed as their ToString text, each alongside the
                // SqlDbType it is declared as; the reprint counter is always sent as 0 for a new
                // certificate.
                var result = await clConnObj.ExecuteSQLAsync<DeathCertificate>(_InsertDeathCertificate, CommandType.StoredProcedure,
                                new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.Int, DeathCertificateData.RegistrationId.ToString()),
                                    clConnObj.GetSqlParam("@rDeathDate", SqlDbType.DateTime, DeathCertificateData.DeathDate.ToString()),
                                    clConnObj.GetSqlParam("@rDeathTime", SqlDbType.Time, DeathCertificateData.DeathTime.ToString()),
                                    clConnObj.GetSqlParam("@rRemarks", SqlDbType.NVarChar, DeathCertificateData.Remarks),
                                    clConnObj.GetSqlParam("@rReprintNumber", SqlDbType.Int,0.ToString()),
                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,DeathCertificateData.CreatedUserId.ToString())
                                });
                DeathCertificateData.Id = DeathCertificateId;
                // Replaces the caller's object with the first returned row, so an empty result
                // makes the method return null.
                DeathCertificateData = result.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                // Errors are logged and not rethrown, so a failed call hands back the object that
                // was passed in rather than null.
                Log.Error(Ex, Ex.Message);
            }
            return DeathCertificateData;
        }
        /// <summary>
        /// Looks up one certificate by Id and RegistrationId and maps the reader's columns onto a
        /// new DeathCertificate; the result is null when no row comes back or the call fails before
        /// any row is read.
        /// </summary>
        public async Task<DeathCertificate> GetDeathCertificate(DeathCertificate DeathCertificateData)
        {
            DeathCertificate DeathCertificateObj = null;
            try
            {
                using var result = await clConnObj.getIDataReaderAsync(_GetDeathCertificate, CommandType.StoredProcedure,
                                new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, DeathCertificateData.Id.ToString()),
                                    clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.Int, DeathCertificateData.RegistrationId.ToString())
                                });
                // Each row builds a new object that replaces DeathCertificateObj, so when several
                // rows arrive only the last one is returned.
                while (result.Read())
                {
                    DeathCertificateObj = new DeathCertificate();

                    // Integer columns go through ToString and Convert.ToInt32, so a NULL becomes
                    // an empty string that Convert rejects; that throws into the catch block, and
                    // the partly filled object for the current row is returned.
                    DeathCertificateObj.Id = Convert.ToInt32(result.GetValue(result.GetOrdinal("Id")).ToString());
                    DeathCertificateObj.RegistrationId = Convert.ToInt32(result.GetValue(result.GetOrdinal("RegistrationId")).ToString());
                    DeathCertificateObj.PatientId = Convert.ToInt32(result.GetValue(result.GetOrdinal("PatientId")).ToString());

                    // DeathDate and DeathTime are set only when the column is not NULL and
                    // otherwise keep their defaults; each value is formatted to text and parsed
                    // back using the current culture.
                    if (!((result.IsDBNull(result.GetOrdinal("DeathDate")))))
                    {
                        DeathCertificateObj.DeathDate = DateTime.Parse(result.GetValue(result.GetOrdinal("DeathDate")).ToString());
                    }
                                      
                    if (!((result.IsDBNull(result.GetOrdinal("DeathTime")))))
                    {
                        DeathCertificateObj.DeathTime = DateTime.Parse(result.GetValue(result.GetOrdinal("DeathTime")).ToString());
                    }
                    // Text columns call ToString on the raw value, so a NULL arrives as an empty
                    // string rather than null.
                    DeathCertificateObj.PatientNumber = result.GetValue(result.GetOrdinal("PatientNumber")).ToString();
                    DeathCertificateObj.PatientName = result.GetValue(result.GetOrdinal("PatientName")).ToString();
                    DeathCertificateObj.Gender = result.GetValue(result.GetOrdinal("Gender")).ToString();
                    DeathCertificateObj.Age = result.GetValue(result.GetOrdinal("Age")).ToString();
                    DeathCertificateObj.Remarks = result.GetValue(result.GetOrdinal("Remarks")).ToString();
                    DeathCertificateObj.ReprintNumber = Convert.ToInt32(result.GetValue(result.GetOrdinal("ReprintNumber")).ToString());
                }

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return DeathCertificateObj;
        }

        /// <summary>
        /// Returns 0 whenever anything in the try block throws, because Result keeps its starting
        /// value once the exception is logged.
        /// </summary>
        public async Task<int> UpdateReprintNumber(DeathCertificate DeathCertificateData)
        {
            int Result = 0;
            try
            {
                using var result = await clConnObj.getIDataReaderAsync(_GetDeathCertificate, CommandType.StoredProcedure,
                                new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, DeathCertificateData.Id.ToString()),
                                    clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.Int, DeathCertificateData.RegistrationId.ToString())
                                });
                Result = Convert.ToInt32(result);
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Runs the search with status, registration, patient and date-range filters and builds one
        /// DeathCertificateSearch for each row returned.
        /// </summary>
        public async Task<List<DeathCertificateSearch>> GetDeathCertificateSearch(DeathCertificateCriteria DeathCertificateSearchData)
        {
            DeathCertificateSearch DeathCertificateSearchObj = null;
            // Created before the call, so the method never returns null: it gives an empty list
            // when there are no rows, and the rows read so far if an exception stops the loop.
            List<DeathCertificateSearch> DeathCertificateSearchDataList = new List<DeathCertificateSearch>();
            try
            {
                using var result = await clConnObj.getIDataReaderAsync(_GetDeathCertificate, CommandType.StoredProcedure,
                                new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, DeathCertificateSearchData.StatusId.ToString()),
                                    clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.Int, DeathCertificateSearchData.RegistrationId.ToString()),
                                    clConnObj.GetSqlParam("@rPatientId", SqlDbType.Int, DeathCertificateSearchData.PatientId.ToString()),
                                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, DeathCertificateSearchData.FromDate.ToString()),
                                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, DeathCertificateSearchData.ToDate.ToString())
                                });
                while (result.Read())
                {
                    DeathCertificateSearchObj = new DeathCertificateSearch();
                    DeathCertificateSearchObj.RegistrationId = Convert.ToInt32(result.GetValue(result.GetOrdinal("RegistrationId")).ToString());
                    DeathCertificateSearchObj.PatientId = Convert.ToInt32(result.GetValue(result.GetOrdinal("PatientId")).ToString());
                    // Age here comes from the integer AgeYear column, unlike the text Age column
                    // that GetDeathCertificate reads.
                    DeathCertificateSearchObj.Age = Convert.ToInt32(result.GetValue(result.GetOrdinal("AgeYear")).ToString());
                    DeathCertificateSearchObj.PatientNumber = result.GetValue(result.GetOrdinal("PatientNumber")).ToString();
                    DeathCertificateSearchObj.PatientName = result.GetValue(result.GetOrdinal("PatientName")).ToString();
                    DeathCertificateSearchObj.DoctorName = result.GetValue(result.GetOrdinal("DoctorName")).ToString();
                    DeathCertificateSearchObj.Gender = result.GetValue(result.GetOrdinal("Gender")).ToString();
                    DeathCertificateSearchObj.Status = result.GetValue(result.GetOrdinal("DeathCertificateStatus")).ToString();

                    // A NULL death date or time is explicitly set to DateTime.MinValue here,
                    // whereas GetDeathCertificate leaves the property at its default.
                    if (!((result.IsDBNull(result.GetOrdinal("DeathDate")))))
                    {
                        DeathCertificateSearchObj.DeathDate = DateTime.Parse(result.GetValue(result.GetOrdinal("DeathDate")).ToString());
                    }
                    else
                    {
                        DeathCertificateSearchObj.DeathDate = DateTime.MinValue;
                    }
                    if (!((result.IsDBNull(result.GetOrdinal("DeathTime")))))
                    {
                        DeathCertificateSearchObj.DeathTime = DateTime.Parse(result.GetValue(result.GetOrdinal("DeathTime")).ToString());
                    }
                    else
                    {
                        DeathCertificateSearchObj.DeathTime = DateTime.MinValue;
                    }
                    DeathCertificateSearchDataList.Add(DeathCertificateSearchObj);
                }

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return DeathCertificateSearchDataList;
        }
    }
}
