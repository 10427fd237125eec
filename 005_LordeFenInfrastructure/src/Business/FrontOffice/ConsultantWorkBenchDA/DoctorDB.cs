/*
 * Looks up a single doctor record through one of two stored procedures, either scoped to an
 * organisation or by name alone, and returns the first row or null. Each method builds its
 * parameter array, runs the procedure on a clConn taken from clConnObj, and logs then rethrows any
 * exception, so failures reach the caller instead of becoming an empty result.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.FrontOffice.ConsultantWorkBenchDA
{
    public class DoctorDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _CheckIfDoctorExists = "sCwb.pDoctorMasterGet";
        private const string _CheckIfDoctorExsitsForDoctorMaster = "sCwb.pDoctorMasterIncludingSpecailityNotAttachedGet";

        public DoctorDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new clConn on every read, so each GetSqlParam call and the execute call below
        /// work on separate instances built from the same connection settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Check if Doctor is already present for duplicate check
        /// </summary>
        /// <param name="DoctorName"></param>
        /// <param name="OrgId"></param>
        /// <returns></returns>
        public async Task<Doctor> CheckIfDoctorExists(string DoctorName,int OrgId)
        {
            Doctor doctor = new Doctor();
            // Id stays 0, so @rId is always sent as "0".
            int Id= 0;
            try
            {
                SqlParameter[] paraMeters = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorName", SqlDbType.VarChar, DoctorName),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString())
                    
                };


                // FirstOrDefault yields null when the procedure returns no rows, replacing the
                // empty Doctor created above; a null result therefore signals that no matching
                // doctor was found.
                doctor = (await clConnObj.ExecuteSQLAsync<Doctor>(_CheckIfDoctorExists, CommandType.StoredProcedure, paraMeters)).FirstOrDefault();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }

            return doctor;
        }

        public async Task<Doctor> CheckIfDoctorExsitsForDoctorMaster(string DoctorName)
        {
            Doctor doctor = new Doctor();
            int Id = 0;
            try
            {
                SqlParameter[] paraMeters = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rDoctorName", SqlDbType.VarChar, DoctorName),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString())

                };


                // Same lookup without @rOrgId, so the name is matched across organisations; null
                // when no row matches.
                doctor = (await clConnObj.ExecuteSQLAsync<Doctor>(_CheckIfDoctorExsitsForDoctorMaster, CommandType.StoredProcedure, paraMeters)).FirstOrDefault();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }

            return doctor;
        }

    }
}
