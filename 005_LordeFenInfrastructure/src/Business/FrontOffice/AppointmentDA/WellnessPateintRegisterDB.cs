/*
 * Stores and lists wellness registrations through stored procedures, and passes time-slot lookups
 * to PateintRegisterDB built on the same connection options. Each database method reads clConnObj
 * once into a local and uses that one helper for its parameters, any column mapping and the call
 * itself. A mapping set before a query therefore stays with that query. The save returns the new
 * id as a long, and the list returns mapped PatientRegister rows.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    /// <summary>
    /// The wellness patient register: the registration's fields as the examination register keeps them,
    /// saved and listed through the wellness procedures; the free time slots are the register's.
    /// </summary>
    public class WellnessPateintRegisterDB
    {
        /// <summary>
        /// Connection settings from dependency injection. Every clConn built here and the delegated
        /// PateintRegisterDB receive these same settings.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;

        public WellnessPateintRegisterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn. For that reason the methods read it once into a local and
        /// reuse that instance.
        /// </summary>
        private Core.Common.clConn clConnObj => new Core.Common.clConn(strConnectionString);

        public Task<List<CommonIDTitle<int, string>>> GetTimeSlotList(PatientRegister patientRegister)
        {
            // Time slots come from the front-office register, so wellness and ordinary
            // registration offer the same slots. The task is returned without being awaited here.
            return new PateintRegisterDB(strConnectionString).GetTimeSlotList(patientRegister);
        }

        public async Task<long> CreateWellnessPatientRegister(PatientRegister data)
        {
            var c = clConnObj;
            // Every register field is sent, vitals included. Only the date part of
            // RegistrationDate goes out, formatted yyyy-MM-dd, so its time of day is dropped.
            // OrgId is cast to int to match the Int parameter.
            SqlParameter[] sqlParams = {
                c.GetSqlParam("@rId", SqlDbType.BigInt, data.Id), c.GetSqlParam("@rOrgId", SqlDbType.Int, (int)data.OrgId),
                c.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, (object)data.ParticipantSourceTypeId), c.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, (object)data.ParticipantSourceId),
                c.GetSqlParam("@rSetupId", SqlDbType.Int, (object)data.SetupId), c.GetSqlParam("@rStatusId", SqlDbType.Int, (object)data.StatusId),
                c.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, (object)data.DoctorEmployeeId), c.GetSqlParam("@rStoreLocationId", SqlDbType.Int, (object)data.StoreLocationId),
                c.GetSqlParam("@rCauseId", SqlDbType.Int, (object)data.CauseId), c.GetSqlParam("@rPulse", SqlDbType.Int, (object)data.Pulse),
                c.GetSqlParam("@rTemperature", SqlDbType.Decimal, (object)data.Temperature), c.GetSqlParam("@rBloodPressureSystolic", SqlDbType.Int, (object)data.BloodPressureSystolic),
                c.GetSqlParam("@rBloodPressureDiastolic", SqlDbType.Int, (object)data.BloodPressureDiastolic), c.GetSqlParam("@rRespiration", SqlDbType.Int, (object)data.Respiration),
                c.GetSqlParam("@rHeight", SqlDbType.Int, (object)data.Height), c.GetSqlParam("@rBodyWeight", SqlDbType.Decimal, (object)data.BodyWeight),
                c.GetSqlParam("@rBMI", SqlDbType.Decimal, (object)data.BMI), c.GetSqlParam("@rWaist", SqlDbType.Decimal, (object)data.Waist),
                c.GetSqlParam("@rHip", SqlDbType.Decimal, (object)data.Hip), c.GetSqlParam("@rSPO2", SqlDbType.Decimal, (object)data.SPO2),
                c.GetSqlParam("@rRemark", SqlDbType.VarChar, data.Remark), c.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, data.CreatedUserId),
                c.GetSqlParam("@rRegistrationDate", SqlDbType.DateTime, data.RegistrationDate.ToString("yyyy-MM-dd")),
                c.GetSqlParam("@rOtherName", SqlDbType.VarChar, data.OtherName), c.GetSqlParam("@rAge", SqlDbType.Int, (object)data.Age),
                c.GetSqlParam("@rMonth", SqlDbType.Int, (object)data.Month), c.GetSqlParam("@rGenderId", SqlDbType.Int, (object)data.GenderId),
                c.GetSqlParam("@rTimeslotId", SqlDbType.Int, (object)data.TimeslotId), c.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, (object)data.AppointmentId),
                c.GetSqlParam("@rCompliantRemark", SqlDbType.VarChar, data.CompliantRemark), c.GetSqlParam("@rVisitTypeId", SqlDbType.Int, (object)data.VisitTypeId)
            };
            // The scalar is parsed as a long. An answer of "1024" gives 1024, while a null or
            // non-numeric answer gives 0, so 0 means no id came back.
            return long.TryParse(await c.ExecuteSQLScalarAsync("[sWellness].[pWellnessRegistrationAdd]", CommandType.StoredProcedure, sqlParams), out long id) ? id : 0;
        }

        public async Task<List<PatientRegister>> GetWellnessPatientRegistrationList(PatientRegister filter)
        {
            var c = clConnObj;
            // The name pairs are registered on c before the query. Only this instance runs the
            // query, and a fresh read of clConnObj would not carry them.
            c.customMapper<PatientRegister>(new Dictionary<string, string> { { "Setup", "setup" }, { "Months", "Month" }, { "TimeSlot", "Timeslot" } });
            // Filter dates pass through ConvertDateToString. PatientCode and PatientName fill the
            // procedure's employee code and employee name parameters.
            SqlParameter[] sqlParams = {
                c.GetSqlParam("@rOrgId", SqlDbType.Int, (int)filter.OrgId), c.GetSqlParam("@rId", SqlDbType.BigInt, filter.Id),
                c.GetSqlParam("@rFromDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(filter.FromDate)),
                c.GetSqlParam("@rToDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(filter.ToDate)),
                c.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, filter.PatientCode), c.GetSqlParam("@rEmployeeName", SqlDbType.VarChar, filter.PatientName),
                c.GetSqlParam("@rStoreLocationId", SqlDbType.Int, (object)filter.StoreLocationId), c.GetSqlParam("@rSetupId", SqlDbType.Int, (object)filter.SetupId),
                c.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, (object)filter.DoctorEmployeeId)
            };
            // Result rows are mapped to PatientRegister using the name pairs above, then copied
            // into a list.
            return (await c.ExecuteSQLAsync<PatientRegister>("[sWellness].[pWellnessRegistrationGet]", CommandType.StoredProcedure, sqlParams)).ToList();
        }
    }
}
