/*
 * Reads and writes appointment booking data through the shared connection object clConnObj, which
 * runs stored procedures, or one text query, with typed SQL parameters. A search fills in missing
 * date bounds, then returns the matching appointments as a list. Creating an appointment sends
 * every booking field and returns the first long value the procedure yields. Other lookups fetch
 * an employee's family relations, an age and a gender as scalar strings, and the unbooked time
 * slots for a date. Most methods log any exception through Serilog and rethrow it so the caller
 * still sees the failure; GetAge has no such handler.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Data;
using Serilog;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.FrontOfficeBE;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class AppointmentSchedulingDB
    {
        /// <summary>
        /// Searches appointments by the filters on the passed object, which it also changes: unset
        /// date bounds are written back into it, so the caller sees the filled-in values after the
        /// call returns.
        /// </summary>
        public async Task<List<AppointmentScheduling>> GetAppointmentSearchedList(AppointmentScheduling AppointmentSchedulingObject)
        {
            try
            {
                // DateTime.MinValue means the caller never set FromDate, so the range is opened
                // back to 1900-01-01 and no older appointment is cut off.
                if (AppointmentSchedulingObject.FromDate == DateTime.MinValue)
                {
                    AppointmentSchedulingObject.FromDate = DateTime.Parse("1900-01-01");
                }
                if (AppointmentSchedulingObject.ToDate == DateTime.MinValue)
                {
                    // An unset ToDate becomes the current local time, but only its date part
                    // reaches the query, so the search runs through the end of today.
                    AppointmentSchedulingObject.ToDate = DateTime.Now;
                }
                // Both dates go out as yyyy-MM-dd strings typed as SqlDbType.Date, so any time of
                // day on the filter object is dropped. Code is sent as @rEmployeeCode and
                // EmployeeName as @rPatientName.
                return (await clConnObj.ExecuteSQLAsync<AppointmentScheduling>("sAppointment.pAppointmentListGet", CommandType.StoredProcedure,
                    new[]{
                    clConnObj.GetSqlParam("@rOrgId",     SqlDbType.Int,      AppointmentSchedulingObject.OrgId),
                    clConnObj.GetSqlParam("@rId",       SqlDbType.BigInt,   AppointmentSchedulingObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date,     AppointmentSchedulingObject.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate",   SqlDbType.Date,     AppointmentSchedulingObject.ToDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rEmployeeCode",   SqlDbType.VarChar,     AppointmentSchedulingObject.Code),
                    clConnObj.GetSqlParam("@rPatientName",   SqlDbType.VarChar,     AppointmentSchedulingObject.EmployeeName) ,
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,AppointmentSchedulingObject.StoreLocationId) ,
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,AppointmentSchedulingObject.LocationId) ,
                    clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,AppointmentSchedulingObject.SetupId),
                     clConnObj.GetSqlParam("@rDoctorEmployeeId",	         SqlDbType.BigInt, AppointmentSchedulingObject.DoctorEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,AppointmentSchedulingObject.EmployeeStoreLocationId)
                 })).ToList();

            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace after the error is logged.
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Saves one appointment and returns the long produced by the add procedure, or 0 when it
        /// returns no rows, because FirstOrDefault on an empty sequence of long gives 0.
        /// </summary>
        public async Task<long> CreateAppointment(AppointmentScheduling AppointmentSchedulingData)
        {
            try
            {
                // AppointmentDate.Value throws InvalidOperationException before any SQL runs if
                // the date is null. The date is formatted without a time, so it arrives as
                // midnight. The time of day travels separately in FromTime and ToTime as 24-hour
                // HH:mm:ss strings, so 2:05 pm is sent as 14:05:00. CompliantRemark is sent as
                // @rComplaintRemark.
                return (await clConnObj.ExecuteSQLAsync<long>("sAppointment.pAppointmentSchedulingAdd", CommandType.StoredProcedure,
                        new[] {
                            clConnObj.GetSqlParam("@rId",				    SqlDbType.BigInt,      AppointmentSchedulingData.Id.ToString()),
                            clConnObj.GetSqlParam("@rOrgId",				SqlDbType.Int,         AppointmentSchedulingData.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rPatientSourceId",	    SqlDbType.BigInt,      AppointmentSchedulingData.PatientSourceId.ToString()),
                            clConnObj.GetSqlParam("@rPatientSourceTypeId",	SqlDbType.Int,         AppointmentSchedulingData.PatientSourceTypeId.ToString()),
                            clConnObj.GetSqlParam("@rAppointmentDate",	    SqlDbType.DateTime,    AppointmentSchedulingData.AppointmentDate.Value.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rDoctorEmployeeId",	         SqlDbType.BigInt,     AppointmentSchedulingData.DoctorEmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rFromTime",     SqlDbType.Time,                       AppointmentSchedulingData.FromTime.ToString("HH:mm:ss") ),
                            clConnObj.GetSqlParam("@rToTime",       SqlDbType.Time,                       AppointmentSchedulingData.ToTime.ToString("HH:mm:ss")   ),
                            clConnObj.GetSqlParam("@rIsRegister",	        SqlDbType.Bit,         AppointmentSchedulingData.IsRegister.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete",	        SqlDbType.Bit,         AppointmentSchedulingData.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId",        SqlDbType.BigInt,      AppointmentSchedulingData.CreatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rReferSourceId",        SqlDbType.BigInt,      AppointmentSchedulingData.ReferSourceId.ToString()),
                            clConnObj.GetSqlParam("@rReferSourceTypeId",    SqlDbType.BigInt,      AppointmentSchedulingData.ReferSourceTypeId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId",     SqlDbType.Int,          AppointmentSchedulingData.StoreLocationId),
                            clConnObj.GetSqlParam("@rSetupId",              SqlDbType.Int,          AppointmentSchedulingData.SetupId),
                            clConnObj.GetSqlParam("@rCauseId",              SqlDbType.Int,          AppointmentSchedulingData.CauseId),
                            clConnObj.GetSqlParam("@rVisitTypeId",          SqlDbType.Int,          AppointmentSchedulingData.VisitTypeId.ToString()),
                            clConnObj.GetSqlParam("@rOtherName",    SqlDbType.VarChar,             AppointmentSchedulingData.OtherName ),
                            clConnObj.GetSqlParam("@rFollowupRemark", SqlDbType.VarChar,           AppointmentSchedulingData.FollowupRemark),
                            clConnObj.GetSqlParam("@rAge",             SqlDbType.Int, AppointmentSchedulingData.Age),
                            clConnObj.GetSqlParam("@rMonth",           SqlDbType.Int,AppointmentSchedulingData.Month),
                            clConnObj.GetSqlParam("@rGenderId",        SqlDbType.Int,AppointmentSchedulingData.GenderId),
                            clConnObj.GetSqlParam("@rTimeslotId",        SqlDbType.Int,AppointmentSchedulingData.TimeslotId),
                            clConnObj.GetSqlParam("@rComplaintRemark",SqlDbType.VarChar,AppointmentSchedulingData.CompliantRemark)
                        })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Errors from the procedure or from the null date above are logged here and
                // rethrown unchanged.
                Log.Error(ex, ex.Message);
                throw;
            }

        }
        /// <summary>
        /// Lists the family members tied to an employee, filtered by organisation, main type,
        /// employee id or code, and location.
        /// </summary>
        public async Task<List<EmployeeFamilyDetails>> GetEmployeeFamilyNameRelation(int orgId, int mainTypeId, long EmployeeId, string employeeCode,int LocationId)
        {
            try
            {
                // Registers a custom name mapping between DependentId and Id for
                // EmployeeFamilyDetails on the shared connection object. It is done before the
                // query so the mapping is in place when the result rows are materialised.
                Dictionary<string, string> objDictionary = new() { { "DependentId", "Id" } };
                clConnObj.customMapper<EmployeeFamilyDetails>(objDictionary);
                return (await clConnObj.ExecuteSQLAsync<EmployeeFamilyDetails>("[sHrm].[pEmployeeFamilyNameRelationGet]", CommandType.StoredProcedure,
               new[]{
                    clConnObj.GetSqlParam("@rOrgId",        SqlDbType.Int,orgId),
                    clConnObj.GetSqlParam("@rMainTypeId",   SqlDbType.Int,mainTypeId),
                    clConnObj.GetSqlParam("@rEmployeeId",    SqlDbType.BigInt,EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCode",    SqlDbType.NVarChar,employeeCode ) ,
                    clConnObj.GetSqlParam("@rLocationId",    SqlDbType.Int,LocationId ) ,
                })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Returns one scalar from the age procedure, run through Convert.ToString. Both parameters
        /// are sent as BigInt strings. There is no try/catch here, so a failure reaches the caller
        /// without being logged.
        /// </summary>
        public async Task<string> GetAge(long EmpId, int Type)
        {
            return Convert.ToString(await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetAgeByTypeAndId]", CommandType.StoredProcedure,
                          new[]{
                            clConnObj.GetSqlParam("@rId",            SqlDbType.BigInt,EmpId.ToString()),
                            clConnObj.GetSqlParam("@rType",            SqlDbType.BigInt,Type.ToString())
                            }));
        }
        /// <summary>
        /// Returns the scalar text from the gender procedure as it comes back. Type is passed as an
        /// int value here, not as a string the way GetAge passes it.
        /// </summary>
        public async Task<string> GetGender(long EmpId, int Type)
        {
            try
            {
                return await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetGenderIdByTypeAndId]", CommandType.StoredProcedure,
                          new[]{
                            clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,EmpId.ToString()),
                            clConnObj.GetSqlParam("@rType", SqlDbType.BigInt,Type) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Returns the time slots still free on registrationDate. Store location and organisation
        /// are taken from SecuritySession.UserProfile, not from the locationId and orgId arguments,
        /// so results follow the signed-in user's profile.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> GetTimeSlot(int locationId, bool isObsolete, int orgId, DateTime registrationDate, int mainTypeId, int setUpId,long DoctorEmployeeId)
        {
            try
            {
                // Style 108 renders a time as hh:mi:ss, and Left(...,5) keeps only hours and
                // minutes. A slot from 09:30:00 to 10:00:00 therefore gets the Title
                // "09:30-10:00", paired with the slot's Id.
                string sqlCommand = "select (Left(convert(varchar,TSM.FromTime,108),5) + '-' + Left(convert(varchar,TSM.ToTime,108),5)) as Title,TSM.Id FROM [sAppointment].[tTimeSlotMaster] TSM";
                // The join to the setup row lets the filters below test the setup's type, setup,
                // doctor and source.
                sqlCommand += " inner join [sAppointment].[tTimeSlotSetup] MT on MT.Id=TSM.TimeSlotSetupId ";
                // A slot is treated as taken when its Id appears as TimeSlotId on any appointment
                // row. Isnull turns a NULL TimeSlotId into 0, because a single NULL inside NOT IN
                // would make the test unknown for every slot and return nothing. A setup
                // MainTypeId of 0 matches any requested main type.
                sqlCommand += " where TSM.TimeSlotDate=@rRegistrationDate and (MT.MainTypeId = @rMainTypeId or MT.MainTypeId=0) and TSM.Id not IN (Select Isnull(TimeSlotId,0) From sAppointment.tAppointment)";
                // SetupId 0 and DoctorEmployeeId 0 on the setup also act as wildcards, so a
                // general setup's slots show for any setup or doctor. Only setups with the fixed
                // SourceTypeId are included.
                sqlCommand += " and MT.SourceTypeId=16 and TSM.StoreLocationId=@rStoreLocationId and TSM.OrgId=@rOrgId AND (MT.SetupId=@rSetupId or MT.SetupId=0 ) AND (MT.DoctorEmployeeId=@rDoctorEmployeeId or MT.DoctorEmployeeId=0 ) ";
                // All filter values are bound as parameters rather than joined into the SQL text.
                // The date goes as a yyyy-MM-dd string so it compares to TimeSlotDate with no time
                // part.
                return (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sqlCommand, CommandType.Text, new[]{
                    clConnObj.GetSqlParam("@rStoreLocationId",          SqlDbType.Int,      SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete",          SqlDbType.Bit,      1,    0.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",          SqlDbType.Int,      4,    SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rRegistrationDate",SqlDbType.Date,     registrationDate.ToString("yyyy-MM-dd") ),
                    clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,        mainTypeId.ToString() ),
                    clConnObj.GetSqlParam("@rSetupId",         SqlDbType.Int,      setUpId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorEmployeeId",           SqlDbType.BigInt,      DoctorEmployeeId.ToString())
                    })).ToList();
            }
            catch (Exception ex)
            {
                // Failures from the text query are logged and rethrown like those of the procedure
                // calls.
                Log.Error(ex, ex.Message);
                throw;
            }
        }
    }
}
