/*
 * Runs the SQL behind wellness appointment booking. Each method builds named SqlParameter values
 * through clConnObj.GetSqlParam and executes a stored procedure or text query through clConnObj,
 * mapping the rows to business objects or returning a single scalar. The search method fills in
 * missing date bounds before querying. The create method returns the new id and sends a mail only
 * when that id is positive. The family lookup registers a name mapping before it runs, and the
 * time slot lookup builds SQL text that hides slots already held by wellness appointments. Five of
 * the six methods log through Serilog and rethrow, so callers still see the failure.
 */
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class WellnessAppointmentSchedulingDB
    {
        /// <summary>
        /// Lists appointments from pAppointmentListGet, filtered by org, id, date range, employee
        /// code, name, locations, setup and doctor. It writes defaulted dates back into the
        /// argument object, so the caller sees them after the call.
        /// </summary>
        public async Task<List<AppointmentScheduling>> GetAppointmentSearchedList(AppointmentScheduling AppointmentSchedulingObject)
        {
            try
            {
                // DateTime.MinValue means no start date was given, so it becomes 1900-01-01 and
                // the range is effectively open at the start.
                if (AppointmentSchedulingObject.FromDate == DateTime.MinValue)
                    AppointmentSchedulingObject.FromDate = DateTime.Parse("1900-01-01");
                // A missing end date becomes the current moment, but only the yyyy-MM-dd part is
                // sent, so the search runs through the whole of today.
                if (AppointmentSchedulingObject.ToDate == DateTime.MinValue)
                    AppointmentSchedulingObject.ToDate = DateTime.Now;
                // Code is sent as @rEmployeeCode and EmployeeName as @rPatientName. The BigInt
                // values Id and DoctorEmployeeId go in as strings.
                return (await this.clConnObj.ExecuteSQLAsync<AppointmentScheduling>("sAppointment.pAppointmentListGet", CommandType.StoredProcedure, new SqlParameter[11]
        {
          this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (object) AppointmentSchedulingObject.OrgId),
          this.clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, (object) AppointmentSchedulingObject.Id.ToString()),
          this.clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, (object) AppointmentSchedulingObject.FromDate.ToString("yyyy-MM-dd")),
          this.clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, (object) AppointmentSchedulingObject.ToDate.ToString("yyyy-MM-dd")),
          this.clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, (object) AppointmentSchedulingObject.Code),
          this.clConnObj.GetSqlParam("@rPatientName", SqlDbType.VarChar, (object) AppointmentSchedulingObject.EmployeeName),
          this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, (object) AppointmentSchedulingObject.StoreLocationId),
          this.clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, (object) AppointmentSchedulingObject.LocationId) ,
          this.clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, (object) AppointmentSchedulingObject.SetupId),
          this.clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, (object) AppointmentSchedulingObject.DoctorEmployeeId.ToString()),
          this.clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, (object) AppointmentSchedulingObject.EmployeeStoreLocationId)

                })).ToList();
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace after logging.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Inserts a wellness appointment through pAppointmentWellnessSchedulingAdd and returns the
        /// first long of the result, or 0 when the procedure returns no rows.
        /// </summary>
        public async Task<long> CreateWellnessAppointment(AppointmentScheduling AppointmentSchedulingData)
        {
            long Id = 0;
            try
            {
                // AppointmentDate is formatted as yyyy-MM-dd even though the parameter is
                // DateTime, so any time of day is dropped. FromTime and ToTime carry the time as
                // HH:mm:ss. The CompliantRemark property feeds @rComplaintRemark.
                Id = (await this.clConnObj.ExecuteSQLAsync<long>("[sWellness].[pAppointmentWellnessSchedulingAdd]", CommandType.StoredProcedure, new SqlParameter[]
                {  this.clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, (object) AppointmentSchedulingData.Id.ToString()),
                this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (object) AppointmentSchedulingData.OrgId.ToString()),
                this.clConnObj.GetSqlParam("@rPatientSourceId", SqlDbType.BigInt, (object) AppointmentSchedulingData.PatientSourceId.ToString()),
                this.clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.Int, (object) AppointmentSchedulingData.PatientSourceTypeId.ToString()),
                this.clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.DateTime, (object) AppointmentSchedulingData.AppointmentDate.Value.ToString("yyyy-MM-dd")),
                this.clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, (object) AppointmentSchedulingData.DoctorEmployeeId.ToString()),
                this.clConnObj.GetSqlParam("@rFromTime", SqlDbType.Time, (object) AppointmentSchedulingData.FromTime.ToString("HH:mm:ss")),
                this.clConnObj.GetSqlParam("@rToTime", SqlDbType.Time, (object) AppointmentSchedulingData.ToTime.ToString("HH:mm:ss")),
                this.clConnObj.GetSqlParam("@rIsRegister", SqlDbType.Bit, (object) AppointmentSchedulingData.IsRegister.ToString()),
                this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (object) AppointmentSchedulingData.IsObsolete.ToString()),
                this.clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, (object) AppointmentSchedulingData.CreatedUserId.ToString()),
                this.clConnObj.GetSqlParam("@rReferSourceId", SqlDbType.BigInt, (object) AppointmentSchedulingData.ReferSourceId.ToString()),
                this.clConnObj.GetSqlParam("@rReferSourceTypeId", SqlDbType.BigInt, (object) AppointmentSchedulingData.ReferSourceTypeId.ToString()),
                 this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, (object) AppointmentSchedulingData.StoreLocationId),
                 this.clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, (object) AppointmentSchedulingData.SetupId),
                this.clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, (object) AppointmentSchedulingData.CauseId),
                this.clConnObj.GetSqlParam("@rOtherName", SqlDbType.VarChar, (object) AppointmentSchedulingData.OtherName),
                this.clConnObj.GetSqlParam("@rFollowupRemark", SqlDbType.VarChar, (object) AppointmentSchedulingData.FollowupRemark),
                this.clConnObj.GetSqlParam("@rAge", SqlDbType.Int, (object) AppointmentSchedulingData.Age),
                this.clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, (object) AppointmentSchedulingData.Month),
                this.clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, (object) AppointmentSchedulingData.GenderId),
                 this.clConnObj.GetSqlParam("@rTimeslotId", SqlDbType.Int, (object) AppointmentSchedulingData.TimeslotId),
                this.clConnObj.GetSqlParam("@rComplaintRemark", SqlDbType.VarChar, (object) AppointmentSchedulingData.CompliantRemark),
                this.clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, (object) AppointmentSchedulingData.MobileNumber)

                })).FirstOrDefault<long>();
              // FirstOrDefault yields 0 on an empty result, so the mail step is skipped when
              // nothing was returned.
              if(Id > 0)
                {
                  // The mail call is awaited inside the try. If it throws, the exception is logged
                  // and rethrown, and the caller gets that exception instead of the id.
                  await SendRequestAppointmentMail(Id, 116);
                }

                return Id;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Returns the family members and relations for an employee from
        /// pEmployeeFamilyNameRelationGet, filtered by org, main type, id, code and location.
        /// </summary>
        public async Task<List<EmployeeFamilyDetails>> GetEmployeeFamilyNameRelation(int orgId, int mainTypeId, long EmployeeId, string employeeCode,int LocationId)
        {
            try
            {
                // Pairs the names DependentId and Id for customMapper, which maps between the
                // procedure's columns and EmployeeFamilyDetails properties. It has to be
                // registered before ExecuteSQLAsync runs.
                Dictionary<string, string> d = new Dictionary<string, string>()
                {
                        {"DependentId", "Id" },
                };
                clConnObj.customMapper<EmployeeFamilyDetails>(d);
                // The employee code is sent as NVarChar here, while the other methods in this file
                // use VarChar for text.
                return (await clConnObj.ExecuteSQLAsync<EmployeeFamilyDetails> ("[sHrm].[pEmployeeFamilyNameRelationGet]", CommandType.StoredProcedure, new SqlParameter[5] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (object)orgId),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, (object)mainTypeId) ,
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, (object)EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, (object)employeeCode),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, (object)LocationId)

})).ToList<EmployeeFamilyDetails>();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Returns the scalar from pGetAgeByTypeAndId as a string. There is no try/catch, so errors
        /// reach the caller without being logged here. Type is sent as a string to a BigInt
        /// parameter.
        /// </summary>
        public async Task<string> GetAge(long EmpId , int Type)
        {
            return Convert.ToString(await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetAgeByTypeAndId]", CommandType.StoredProcedure, new SqlParameter[2]
               {
                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmpId.ToString()),
                 clConnObj.GetSqlParam("@rType", SqlDbType.BigInt, Type.ToString())
                }));
        }
        /// <summary>
        /// Returns the gender id scalar from pGetGenderIdByTypeAndId exactly as
        /// ExecuteSQLScalarAsync gives it. Unlike GetAge, Type is passed as an int.
        /// </summary>
        public async Task<string> GetGender(long EmpId, int Type)
        {
            try
            {
                return await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetGenderIdByTypeAndId]", CommandType.StoredProcedure, new SqlParameter[2]
                {
                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmpId.ToString()),
                 clConnObj.GetSqlParam("@rType", SqlDbType.BigInt, Type)
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Returns free time slots as Id/Title pairs for one date. Store location and org come from
        /// SecuritySession.UserProfile, not from the locationId and orgId arguments.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> GetTimeSlot(int locationId, bool isObsolete, int orgId, DateTime registrationDate, int mainTypeId, int setUpId, long DoctorEmployeeId , int timeSlotId)
        {
            try
            {
                // Style 108 gives hh:mi:ss, and Left(...,5) trims it to hh:mi. For example, slot
                // times 09:00:00 and 09:30:00 produce the title "09:00-09:30".
                string query = "select (Left(convert(varchar,TSM.FromTime,108),5) + '-' + Left(convert(varchar,TSM.ToTime,108),5)) as " +
                    "Title,TSM.Id FROM [sAppointment].[tTimeSlotMaster] TSM";
                query += " inner join [sAppointment].[tTimeSlotSetup] MT on MT.Id=TSM.TimeSlotSetupId ";
                // The slot must fall on the requested date, and a setup main type of 0 matches any
                // type. Any slot whose id is held by a wellness appointment is excluded, except
                // the id equal to @rTimeSlotId. With 0 for a new booking, every booked slot is
                // hidden; with an existing slot id, that slot stays in the list when editing.
                // ISNULL turns a null appointment slot id into 0.
                query += " where TSM.TimeSlotDate=@rRegistrationDate and (MT.MainTypeId = @rMainTypeId or MT.MainTypeId=0) and TSM.Id not IN (Select Isnull(TimeSlotId,0) From sWellness.tAppointment where Isnull(TimeSlotId,0) <> @rTimeSlotId)";
                // For SetupId and DoctorEmployeeId, a setup value of 0 acts as a wildcard, just
                // like MainTypeId. Results come back in slot Id order.
                query += " and MT.SourceTypeId=10171 and TSM.StoreLocationId=@rStoreLocationId and TSM.OrgId=@rOrgId AND (MT.SetupId=@rSetupId or MT.SetupId=0 ) AND (MT.DoctorEmployeeId=@rDoctorEmployeeId or MT.DoctorEmployeeId=0)  ORDER BY Id ";
                // This is a text command, so the values reach the query only through the named
                // parameters and the SQL text stays fixed. All values are passed as strings.
                return (await this.clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text, new SqlParameter[8]
                {
         this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
         this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, 0.ToString()),
         this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
         this.clConnObj.GetSqlParam("@rRegistrationDate", SqlDbType.Date, registrationDate.ToString("yyyy-MM-dd")),
         this.clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, mainTypeId.ToString()),
         this.clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setUpId.ToString()),
         this.clConnObj.GetSqlParam("@rTimeSlotId", SqlDbType.Int, timeSlotId.ToString()),
         this.clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, DoctorEmployeeId.ToString())
                })).ToList<CommonIDTitle<int, string>>();
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so a failed lookup is never returned as an empty slot list.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
    }
}
