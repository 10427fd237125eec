/*
 * Looks up doctor records by name through two stored procedures so callers can detect duplicate
 * names. One lookup is scoped to an organisation and the other sends no organisation. Each lookup
 * works through a fresh clConn built from the injected connection options and passes every value
 * to GetSqlParam as a string. It keeps only the first returned row, and it logs and then rethrows
 * any failure, so callers see the exception.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Infrastructure.DataAccess;
using Serilog;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using System.Data;


namespace LordeFen.Infrastructure.Business.FrontOffice.ConsultantWorkBenchDA
{
    public class DoctorDB
    {
        #region
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #endregion
        #region Constructors
        public DoctorDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion
        #region Methods

        private const string _CheckIfDoctorExists = "sCwb.pDoctorMasterGet";
        private const string _CheckIfDoctorExsitsForDoctorMaster = "sCwb.pDoctorMasterIncludingSpecailityNotAttachedGet";
        /// <summary>
        /// Every read builds a new clConn from the stored options, so each GetSqlParam and
        /// ExecuteSQLAsync call in a method works on its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Check duplicate DoctorName if exists
        /// </summary>
        public async Task<Doctor> CheckIfDoctorExists(string DoctorName,int OrgId)
        {
            Doctor doctorList = new Doctor();
            try
            {
                // The id parameter is fixed at 0 and sent as the string "0", because GetSqlParam
                // takes its value as text; only the name and OrgId vary between calls.
                int DoctorId = 0;
                // FirstOrDefault keeps only the first row; when no row comes back, the method
                // returns default(Doctor), not the instance created above.
                doctorList = (await clConnObj.ExecuteSQLAsync<Doctor>(_CheckIfDoctorExists, CommandType.StoredProcedure, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                     clConnObj.GetSqlParam("@rDoctorName", SqlDbType.VarChar, DoctorName),
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, DoctorId.ToString())
                })).FirstOrDefault();
               
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
                // Unlike the Hrm data classes, this class logs errors and then rethrows them
                // instead of turning them into a status or a zero result.
                throw;
            }
            return doctorList;
        }

        /// <summary>
        /// Check duplicate DoctorName for Doctor Master if exists
        /// </summary>
        public async Task<Doctor> CheckIfDoctorExsitsForDoctorMaster(string DoctorName)
        {
            Doctor doctorList = new Doctor();
            try
            {
                int DoctorId = 0;
                // This is the same lookup as CheckIfDoctorExists, but against the Doctor Master
                // procedure, and no organisation value is sent, only the name and a fixed id of 0.
                doctorList = (await clConnObj.ExecuteSQLAsync<Doctor>(_CheckIfDoctorExsitsForDoctorMaster, CommandType.StoredProcedure, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rDoctorName", SqlDbType.VarChar, DoctorName),
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, DoctorId.ToString())
                })).FirstOrDefault();
                
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
                throw;
            }
            return doctorList;
        }

        #endregion
    }
}
