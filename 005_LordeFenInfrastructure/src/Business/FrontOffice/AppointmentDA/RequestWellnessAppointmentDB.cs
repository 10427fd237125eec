/*
 * Saves one wellness appointment by passing every field of an AppointmentScheduling object to a
 * single stored procedure and returning the scalar id it gives back. Most values are turned into
 * strings and tagged with an explicit SQL type. Dates and times are formatted first, and enum
 * values are cast to int. Any failure is logged and then rethrown, so callers see the original
 * exception.
 */
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using System.Data;
using System;
using System.Threading.Tasks;
using Serilog;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    /// <summary>
    /// Holds only the connection settings, so one instance can be reused for any number of calls.
    /// </summary>
    public class RequestWellnessAppointmentDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public RequestWellnessAppointmentDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a fresh clConn from the stored settings, so every GetSqlParam call in
        /// the argument list and the ExecuteSQLScalarAsync call use separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Sends 24 parameters to the add procedure and converts its scalar result with
        /// Convert.ToInt64. A null result converts to 0, and a non-numeric result throws and is
        /// rethrown. The Id parameter is passed through as given.
        /// </summary>
        public async Task<long> CreateWellnessAppointmentScheduling(AppointmentScheduling AppointmentSchedulingData)
        {
            // Stays 0 only if the scalar itself converts to 0, because every failure path rethrows
            // instead of returning.
            long id = 0;
            string _dbProcedureName = "[sWellness].[pAppointmentWellnessSchedulingAdd]";
            try
            {
                // A null AppointmentDate falls back to today's local date, so an appointment saved
                // without a date lands on the current day. The two enums travel as their int
                // values under SmallInt, and times are sent as 24-hour "HH:mm:ss" text.
                id = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_dbProcedureName, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentSchedulingData.Id.ToString()),
                            clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.Int, AppointmentSchedulingData.PatientSourceTypeId.ToString()),
                            clConnObj.GetSqlParam("@rPatientSourceId", SqlDbType.BigInt, AppointmentSchedulingData.PatientSourceId.ToString()),
                            clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, AppointmentSchedulingData.DoctorEmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rReferSourceId", SqlDbType.BigInt, AppointmentSchedulingData.ReferSourceId.ToString()),
                            clConnObj.GetSqlParam("@rReferSourceTypeId", SqlDbType.BigInt, AppointmentSchedulingData.ReferSourceTypeId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentSchedulingData.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AppointmentSchedulingData.SetupId.ToString()),
                            clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, AppointmentSchedulingData.CauseId.ToString()),
                            clConnObj.GetSqlParam("@rAge", SqlDbType.Int, AppointmentSchedulingData.Age.ToString()),
                            clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, AppointmentSchedulingData.Month.ToString()),
                            clConnObj.GetSqlParam("@rTimeslotId", SqlDbType.Int, AppointmentSchedulingData.TimeslotId.ToString()),
                            clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, AppointmentSchedulingData.GenderId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentSchedulingData.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.Date, AppointmentSchedulingData.AppointmentDate == null ? DateTime.Now.ToString("yyyy-MM-dd") : Convert.ToDateTime(AppointmentSchedulingData.AppointmentDate).ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rComplaintRemark", SqlDbType.VarChar, AppointmentSchedulingData.CompliantRemark),
                            clConnObj.GetSqlParam("@rOtherName", SqlDbType.VarChar, AppointmentSchedulingData.OtherName),
                            clConnObj.GetSqlParam("@rFromTime", SqlDbType.Time, AppointmentSchedulingData.FromTime.ToString("HH:mm:ss")),
                            clConnObj.GetSqlParam("@rToTime", SqlDbType.Time, AppointmentSchedulingData.ToTime.ToString("HH:mm:ss")),
                            clConnObj.GetSqlParam("@rIsRegister", SqlDbType.Bit, AppointmentSchedulingData.IsRegister.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, AppointmentSchedulingData.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, AppointmentSchedulingData.CreatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rAppointmentType", SqlDbType.SmallInt, (int)AppointmentSchedulingData.AppointmentType),
                            clConnObj.GetSqlParam("@rEntryType", SqlDbType.SmallInt, (int)AppointmentSchedulingData.EntryType),
                            clConnObj.GetSqlParam("@rApprovalStatusId", SqlDbType.Int, AppointmentSchedulingData.ApprovalStatusId)
                    ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
            return id;
        }
    }
}
