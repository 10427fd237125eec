/*
 * Sends appointment-scheduling and meeting-account records to SQL Server stored procedures in the
 * sAppointment and sCommon schemas, and runs one inline query for a drop-down. Each method reads
 * fields from an AppointmentScheduling or MeetingAccount object and turns them into parameters
 * through GetSqlParam. It then runs ExecuteSQLScalarAsync, whose single value is converted to
 * long, or ExecuteSQLAsync, whose rows come back as typed objects. The list readers first hand
 * customMapper a table of name pairs for AppointmentScheduling. Between calls the class keeps only
 * the injected connection settings, and every read of clConnObj builds a fresh clConn from them.
 * Failures are logged through Serilog and rethrown, except in the drop-down loader, which returns
 * null.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using System;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.SessionHelper;
using FrontOfficeBE = LordeFen.Core.Business.FrontOfficeBE;
using Log = Serilog.Log;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class AppointmentSchedulingDB
    {
        /// <summary>
        /// Connection settings from the options system; this is the only state the class holds, and
        /// each clConn is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Receives the configured ConnectionStrings through dependency-injected options; no
        /// connection is opened here.
        /// </summary>
        public AppointmentSchedulingDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Database Connection Object
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                // A new clConn is built on every access, so within one statement each GetSqlParam
                // call and the Execute call each get their own instance, all made from the same
                // settings.
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// To Create AppointmentScheduling
        /// </summary>
        /// <param name="AppointmentSchedulingData">The AppointmentSchedulingData object whose values need to be saved.</param>
        /// <returns>Returns the value returned by the save procedure
        /// </returns>
        public async Task<long> CreateAppointmentScheduling(FrontOfficeBE.AppointmentScheduling AppointmentSchedulingData)
        {
            // Starts at 0 and is read only after the call succeeds, because the catch block
            // rethrows.
            long flag = 0;
            // The OPD save below uses this same add procedure with a shorter parameter list.
            string sqlStatement = "sAppointment.pAppointmentSchedulingAdd";
            try
            {
                // Most fields go in as text through ToString, typed by the SqlDbType beside them.
                // AppointmentType and EntryType are cast to int for SmallInt, and ApprovalStatusId
                // is passed as its own value. A missing AppointmentDate is replaced by today's
                // date. FromTime and ToTime use the 24-hour HH:mm:ss pattern, so a quarter past
                // two in the afternoon is sent as 14:15:00. The Bit flags go as True or False
                // text. A null scalar converts to 0, while DBNull makes Convert.ToInt64 throw into
                // the catch.
                flag = Convert.ToInt64(await
                clConnObj.ExecuteSQLScalarAsync(sqlStatement, System.Data.CommandType.StoredProcedure,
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
                 clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.Date, !AppointmentSchedulingData.AppointmentDate.HasValue ?  DateTime.Now.ToString(format: "yyyy-MM-dd") : Convert.ToDateTime(AppointmentSchedulingData.AppointmentDate).ToString("yyyy-MM-dd")),
                 clConnObj.GetSqlParam("@rComplaintRemark", SqlDbType.VarChar, AppointmentSchedulingData.CompliantRemark),
                 clConnObj.GetSqlParam("@rOtherName", SqlDbType.VarChar, AppointmentSchedulingData.OtherName),
                 clConnObj.GetSqlParam("@rFromTime", SqlDbType.Time, AppointmentSchedulingData.FromTime.ToString("HH:mm:ss")),
                 clConnObj.GetSqlParam("@rToTime", SqlDbType.Time, AppointmentSchedulingData.ToTime.ToString("HH:mm:ss")),
                 clConnObj.GetSqlParam("@rIsRegister", SqlDbType.Bit, AppointmentSchedulingData.IsRegister.ToString()),
                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, AppointmentSchedulingData.IsObsolete.ToString()),
                 clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, AppointmentSchedulingData.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@rAppointmentType", SqlDbType.SmallInt, ((int)AppointmentSchedulingData.AppointmentType)),
                clConnObj.GetSqlParam("@rEntryType", SqlDbType.SmallInt, (int)AppointmentSchedulingData.EntryType),
                 clConnObj.GetSqlParam("@rApprovalStatusId", SqlDbType.Int, AppointmentSchedulingData.ApprovalStatusId)
                 ));

            }
            catch (Exception ex)
            {
                // Logs the exception together with its message before it is passed on.
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace, so callers see the database
                // exception itself.
                throw;
            }

            // Holds the procedure's scalar as a long; this line is reached only after a successful
            // call.
            return flag;
        }
        public async Task<long> CreateAppointmentSchedulingOPD(FrontOfficeBE.AppointmentScheduling AppointmentSchedulingData)
        {
            long flag = 0;
            string sqlStatement = "sAppointment.pAppointmentSchedulingAdd";
            try
            {
                // AppointmentDate has no fallback to today here: Convert.ToDateTime on a null
                // value yields DateTime.MinValue. The date is written as yyyy-MM-dd under a
                // DateTime type, so it carries no time part.
                flag = Convert.ToInt64(await
                clConnObj.ExecuteSQLScalarAsync(sqlStatement, System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentSchedulingData.Id.ToString()),
                 clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.Int, AppointmentSchedulingData.PatientSourceTypeId.ToString()),
                 clConnObj.GetSqlParam("@rPatientSourceId", SqlDbType.BigInt, AppointmentSchedulingData.PatientSourceId.ToString()),
                 clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, AppointmentSchedulingData.DoctorEmployeeId.ToString()),
                 clConnObj.GetSqlParam("@rReferSourceId", SqlDbType.BigInt, AppointmentSchedulingData.ReferSourceId.ToString()),
                 clConnObj.GetSqlParam("@rReferSourceTypeId", SqlDbType.BigInt, AppointmentSchedulingData.ReferSourceTypeId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentSchedulingData.StoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AppointmentSchedulingData.SetupId.ToString()),
                 clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, AppointmentSchedulingData.CauseId.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentSchedulingData.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.DateTime, Convert.ToDateTime(AppointmentSchedulingData.AppointmentDate).ToString("yyyy-MM-dd")),
                 clConnObj.GetSqlParam("@rFollowupRemark", SqlDbType.VarChar, AppointmentSchedulingData.FollowupRemark),
                 clConnObj.GetSqlParam("@rIsRegister", SqlDbType.Bit, AppointmentSchedulingData.IsRegister.ToString()),
                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, AppointmentSchedulingData.IsObsolete.ToString()),
                 clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, AppointmentSchedulingData.CreatedUserId.ToString())
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Callers receive the same exception after it is logged, and no partial result
                // comes back.
                throw;

            }

            return flag;
        }
        /// <summary>
        /// To Get EmployeeIdForAppointmentScheduling
        /// </summary>
        /// <param name="AppointmentSchedulingData">The AppointmentSchedulingData containing the Employee Code.</param>
        /// <returns>Returns Employee Id
        /// </returns>
        public async Task<long> EmployeeIdForAppointmentSchedulingGet(FrontOfficeBE.AppointmentScheduling AppointmentSchedulingData)
        {
            long flag = 0;
            // Resolves an employee id from the appointment's Code.
            string sqlStatement = "sAppointment.pEmployeeIdForAppointmentGet";
            try
            {
                // Only Code is sent, passed as it is under a BigInt type. The scalar becomes the
                // returned id, and a null result gives 0.
                flag = Convert.ToInt64(await
                clConnObj.ExecuteSQLScalarAsync(sqlStatement, System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rCode", SqlDbType.BigInt, AppointmentSchedulingData.Code)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging, like the other write paths.
                throw;
            }

            return flag;
        }

        /// <summary>
        /// To Update AppointmentScheduling
        /// </summary>
        /// <param name="AppointmentSchedulingData">The AppointmentSchedulingData object whose values need to be updated.</param>
        /// <returns>Returns the value returned by the update procedure
        /// </returns>
        public async Task<long> UpdateAppointmentScheduling(FrontOfficeBE.AppointmentScheduling AppointmentSchedulingData)
        {
            long flag = 0;
            // The modify procedure gets a different field set from the add procedure.
            // AppointmentNumber, FollowupRemark and VisitTypeId are added. The refer source
            // fields, timeslot, OrgId, CreatedUserId, appointment type, entry type and approval
            // status are not sent.
            string sqlStatement = "sAppointment.pAppointmentSchedulingModify";
            try
            {
                // AppointmentDate is formatted with a fixed 00:00:00, so the DateTime parameter
                // holds midnight of that day, and a null date becomes DateTime.MinValue through
                // Convert.ToDateTime. The Bit flags are sent as 1 or 0 here, where the add methods
                // send True or False text.
                flag = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(sqlStatement, System.Data.CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentSchedulingData.Id.ToString()),
                 clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.Int, AppointmentSchedulingData.PatientSourceTypeId.ToString()),
                 clConnObj.GetSqlParam("@rPatientSourceId", SqlDbType.BigInt, AppointmentSchedulingData.PatientSourceId.ToString()),
                 clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, AppointmentSchedulingData.DoctorEmployeeId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentSchedulingData.StoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AppointmentSchedulingData.SetupId.ToString()),
                 clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, AppointmentSchedulingData.CauseId.ToString()),
                 clConnObj.GetSqlParam("@rAge", SqlDbType.Int, AppointmentSchedulingData.Age.ToString()),
                 clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, AppointmentSchedulingData.Month.ToString()),
                 clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, AppointmentSchedulingData.GenderId.ToString()),
                 clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.DateTime, Convert.ToDateTime(AppointmentSchedulingData.AppointmentDate).ToString("yyyy-MM-dd 00:00:00")),
                 clConnObj.GetSqlParam("@rAppointmentNumber", SqlDbType.VarChar, AppointmentSchedulingData.AppointmentNumber),
                 clConnObj.GetSqlParam("@rComplaintRemark", SqlDbType.VarChar, AppointmentSchedulingData.CompliantRemark),
                 clConnObj.GetSqlParam("@rFollowupRemark", SqlDbType.VarChar, AppointmentSchedulingData.FollowupRemark),
                 clConnObj.GetSqlParam("@rOtherName", SqlDbType.VarChar, AppointmentSchedulingData.OtherName),
                 clConnObj.GetSqlParam("@rFromTime", SqlDbType.Time, AppointmentSchedulingData.FromTime.ToString("HH:mm:ss")),
                 clConnObj.GetSqlParam("@rToTime", SqlDbType.Time, AppointmentSchedulingData.ToTime.ToString("HH:mm:ss")),
                 clConnObj.GetSqlParam("@rIsRegister", SqlDbType.Bit, (AppointmentSchedulingData.IsRegister  ?  "1" : "0" )),
                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (AppointmentSchedulingData.IsObsolete  ?  "1" : "0" )),
                 clConnObj.GetSqlParam("@rVisitTypeId", SqlDbType.Int, AppointmentSchedulingData.VisitTypeId.ToString())
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Logged and rethrown, so a failed update never reports a count or id.
                throw;
            }

            return flag;
        }
        /// <summary>
        /// To Get AppointmentSchedulingList
        /// </summary>
        public async Task<List<FrontOfficeBE.AppointmentScheduling>> GetAppointmentSchedulingList(FrontOfficeBE.AppointmentScheduling AppointmentSchedulingObject)
        {
            List<FrontOfficeBE.AppointmentScheduling> AppointmentSchedulingList = new List<FrontOfficeBE.AppointmentScheduling>();
            // Reads appointments for the scheduling screen through this procedure, passing date
            // range, patient, code, location, doctor, flag and status filters from the object.
            string sqlStatement = "sAppointment.pAppointmentListGetscheduling";
            try
            {
                // Name pairs registered through customMapper for AppointmentScheduling.
                // PatientName is paired with EmployeeName, the property that also fills
                // @rPatientName, and EmployeeCode is paired with Code, which fills @rEmployeeCode.
                var dictionary = new Dictionary<string, string>()
                { {"PatientName","EmployeeName"},
                  {"EmployeeCode","Code" },
                   {"ExaminationTypeId","MainTypeId" },
                   {"Months","Month" },
                    {"TimeSlot","Timeslot" },
                };
                // The pairs are registered before ExecuteSQLAsync runs, and the same table is
                // rebuilt and registered on every call.
                clConnObj.customMapper<FrontOfficeBE.AppointmentScheduling>(dictionary);
                // An unset FromDate, equal to DateTime.MinValue, is sent as the fixed early date
                // in the code, and an unset ToDate is sent as today. With neither set, the range
                // runs from that early date up to today. Null Code and EmployeeName become empty
                // strings. A null AppointmentStatus is passed as null, otherwise as its text.
                AppointmentSchedulingList = (await
                clConnObj.ExecuteSQLAsync<FrontOfficeBE.AppointmentScheduling>(sqlStatement, System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentSchedulingObject.OrgId.ToString()),
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentSchedulingObject.Id.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, (AppointmentSchedulingObject.FromDate == DateTime.MinValue ? "1900-01-01" : AppointmentSchedulingObject.FromDate.ToString("yyyy-MM-dd"))),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, (AppointmentSchedulingObject.ToDate == DateTime.MinValue ? DateTime.Now.ToString("yyyy-MM-dd") : AppointmentSchedulingObject.ToDate.ToString("yyyy-MM-dd"))),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, (AppointmentSchedulingObject.Code ?? "")),
                clConnObj.GetSqlParam("@rPatientName", SqlDbType.VarChar, (AppointmentSchedulingObject.EmployeeName ?? "")),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, AppointmentSchedulingObject.LocationId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AppointmentSchedulingObject.SetupId.ToString()),
                clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, AppointmentSchedulingObject.DoctorEmployeeId.ToString()),
                clConnObj.GetSqlParam("@rAppointmentFlag", SqlDbType.VarChar, AppointmentSchedulingObject.AppointmentFlag.ToString()),
                clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.EmployeeStoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rAppointmentStatus", SqlDbType.Bit, (AppointmentSchedulingObject.AppointmentStatus == null ? null : AppointmentSchedulingObject.AppointmentStatus.ToString()))
                )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown so the caller sees the failure instead of an empty list.
                throw;

            }

            if (AppointmentSchedulingList.Count < 0)
                return null;

            // Returns the mapped rows; the list is empty when the query yields none.
            return AppointmentSchedulingList;
        }
        public async Task<List<FrontOfficeBE.AppointmentScheduling>> GetschedulingAppointmentListForPopUp(FrontOfficeBE.AppointmentScheduling AppointmentSchedulingObject)
        {
            List<FrontOfficeBE.AppointmentScheduling> AppointmentSchedulingList = new List<FrontOfficeBE.AppointmentScheduling>();
            string sqlStatement = "sAppointment.pGetschedulingAppointmentList";
            try
            {
                // Uses the same name pairs as GetAppointmentSchedulingList.
                var dictionary = new Dictionary<string, string>()
                { {"PatientName","EmployeeName"},
                  {"EmployeeCode","Code" },
                   {"ExaminationTypeId","MainTypeId" },
                   {"Months","Month" },
                    {"TimeSlot","Timeslot" },
                };
                clConnObj.customMapper<FrontOfficeBE.AppointmentScheduling>(dictionary);
                // Callers must set EmployeeName, because it is read through ToString with no
                // fallback. Code and Relation fall back to empty strings instead.
                AppointmentSchedulingList = (await
                clConnObj.ExecuteSQLAsync<FrontOfficeBE.AppointmentScheduling>(sqlStatement, System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentSchedulingObject.OrgId.ToString()),
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentSchedulingObject.Id.ToString()),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, (AppointmentSchedulingObject.Code ?? "")),
                clConnObj.GetSqlParam("@rPatientName", SqlDbType.VarChar, AppointmentSchedulingObject.EmployeeName.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, AppointmentSchedulingObject.LocationId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AppointmentSchedulingObject.SetupId.ToString()),
                clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, AppointmentSchedulingObject.DoctorEmployeeId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.EmployeeStoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, (AppointmentSchedulingObject.Relation ?? ""))
                )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;

            }

            if (AppointmentSchedulingList.Count < 0)
                return null;

            return AppointmentSchedulingList;
        }
        /// <summary>
        /// Lists appointments through pAppointmentListGet for a date window that defaults to today
        /// at both ends, with ASId passed alongside the location, doctor and patient filters.
        /// </summary>
        public async Task<List<FrontOfficeBE.AppointmentScheduling>> GetTodayAppointmentDetails(FrontOfficeBE.AppointmentScheduling AppointmentSchedulingObject)
        {
            List<FrontOfficeBE.AppointmentScheduling> AppointmentSchedulingList = new List<FrontOfficeBE.AppointmentScheduling>();
            string sqlStatement = "sAppointment.pAppointmentListGet";
            try
            {
                // Same pairs as the scheduling lists, plus StatusName paired with Status.
                var dictionary = new Dictionary<string, string>()
                { {"PatientName","EmployeeName"},
                  {"StatusName","Status"},
                  {"EmployeeCode","Code" },
                   {"ExaminationTypeId","MainTypeId" },
                   {"Months","Month" },
                    {"TimeSlot","Timeslot" },
                };
                clConnObj.customMapper<FrontOfficeBE.AppointmentScheduling>(dictionary);
                // Both dates fall back to today when unset, so a caller that sets neither sends
                // today as both bounds. Code and EmployeeName are read through ToString with no
                // fallback, so both must be non-null.
                AppointmentSchedulingList = (await
                clConnObj.ExecuteSQLAsync<FrontOfficeBE.AppointmentScheduling>(sqlStatement, System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentSchedulingObject.OrgId.ToString()),
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentSchedulingObject.Id.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, (AppointmentSchedulingObject.FromDate == DateTime.MinValue ? DateTime.Now.ToString("yyyy-MM-dd") : AppointmentSchedulingObject.FromDate.ToString("yyyy-MM-dd"))),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, (AppointmentSchedulingObject.ToDate == DateTime.MinValue ? DateTime.Now.ToString("yyyy-MM-dd") : AppointmentSchedulingObject.ToDate.ToString("yyyy-MM-dd"))),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, AppointmentSchedulingObject.Code.ToString()),
                clConnObj.GetSqlParam("@rPatientName", SqlDbType.VarChar, AppointmentSchedulingObject.EmployeeName.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, AppointmentSchedulingObject.LocationId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AppointmentSchedulingObject.SetupId.ToString()),
                clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, AppointmentSchedulingObject.DoctorEmployeeId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.EmployeeStoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rASId", SqlDbType.Int, AppointmentSchedulingObject.ASId.ToString())
                )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Logged and rethrown, so no partial list is returned.
                throw;

            }

            if (AppointmentSchedulingList.Count < 0)
                return null;

            return AppointmentSchedulingList;
        }

        /// <summary>
        /// Lists the missed appointments before AppointmentDate for the dashboard, by ASId, for the user, doctor
        /// and store locations that the caller sets; its columns map as GetTodayAppointmentDetails maps them.
        /// The procedure's name is taken from its caller.
        /// </summary>
        public async Task<List<FrontOfficeBE.AppointmentScheduling>> GetMissedAppointmentDetails(FrontOfficeBE.AppointmentScheduling AppointmentSchedulingObject)
        {
            try
            {
                var dictionary = new Dictionary<string, string>()
                { {"PatientName","EmployeeName"},
                  {"StatusName","Status"},
                  {"EmployeeCode","Code" },
                  {"ExaminationTypeId","MainTypeId" },
                  {"Months","Month" },
                  {"TimeSlot","Timeslot" },
                };
                clConnObj.customMapper<FrontOfficeBE.AppointmentScheduling>(dictionary);
                // Runs pMissedAppointmentListGet by its fixed name and returns the rows directly.
                // Unlike the other list readers, the values are handed to GetSqlParam as they are
                // rather than as text, and @rUserId is added. A null AppointmentDate is replaced
                // by DateTime.Now before it is formatted as yyyy-MM-dd.
                return (await
                clConnObj.ExecuteSQLAsync<FrontOfficeBE.AppointmentScheduling>("sAppointment.pMissedAppointmentListGet", System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentSchedulingObject.OrgId),
                clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.Date, (AppointmentSchedulingObject.AppointmentDate ?? DateTime.Now).ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, AppointmentSchedulingObject.Code),
                clConnObj.GetSqlParam("@rPatientName", SqlDbType.VarChar, AppointmentSchedulingObject.EmployeeName),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.StoreLocationId),
                clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, AppointmentSchedulingObject.DoctorEmployeeId),
                clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.EmployeeStoreLocationId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, AppointmentSchedulingObject.UserId),
                clConnObj.GetSqlParam("@rASId", SqlDbType.Int, AppointmentSchedulingObject.ASId)
                )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // There is no fallback result: a failure is logged and rethrown to the caller.
                throw;
            }
        }

        /// <summary>
        /// Calls pAppointmentGet through the scalar path with the appointment's Id, OrgId and
        /// CreatedUserId, and returns the scalar as a long, or 0 when it is null.
        /// </summary>
        public async Task<long> CreateRegistration(FrontOfficeBE.AppointmentScheduling AppointmentDataObject)
        {
            long flag = 0;
            string sqlStatement = "sAppointment.pAppointmentGet";
            try
            {
                flag = Convert.ToInt64(await
                   clConnObj.ExecuteSQLScalarAsync(sqlStatement, System.Data.CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentDataObject.Id.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentDataObject.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, AppointmentDataObject.CreatedUserId.ToString())
                       ));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging, as in the other scalar calls.
                throw;

            }

            return flag;
        }
        /// <summary>
        /// To Get GetAppointmentSchedulingExaminationData
        /// </summary>
        /// <param name="AppointmentData">The Appointment whose values need to be retrieved.</param>
        /// <returns>Return the first matching Appointment.
        /// </returns>
        public async Task<FrontOfficeBE.AppointmentScheduling> GetAppointmentSchedulingExaminationData(FrontOfficeBE.AppointmentScheduling AppointmentData)
        {
            // This empty instance is replaced by the query result. FirstOrDefault yields null when
            // no row comes back, so callers can receive null rather than this object.
            FrontOfficeBE.AppointmentScheduling AppointmentSchedulingList = new FrontOfficeBE.AppointmentScheduling();
            try
            {
                // PatientSourceId and PatientSourceTypeId fill the procedure's Participant-named
                // parameters, and StoreLocationId goes to @rStorLocationId as spelled. When
                // several rows match, only the first is kept.
                AppointmentSchedulingList = (await
                clConnObj.ExecuteSQLAsync<FrontOfficeBE.AppointmentScheduling>("sAppointment.pAppointmentForExaminationGet", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, AppointmentData.PatientSourceId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, AppointmentData.PatientSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AppointmentData.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rStorLocationId", SqlDbType.Int, AppointmentData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentData.OrgId.ToString())
                    )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;

            }

            return AppointmentSchedulingList;
        }
        /// <summary>
        /// Builds drop-down items from the distinct appointment flags. It is the only method here
        /// that runs inline SQL and the only one that returns null on failure instead of
        /// rethrowing.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsAppointmentType()
        {
            try
            {
                // Groups appointments by AppointmentFlag, skipping null or blank flags, and takes
                // the smallest Id in each group as Value and the flag as Text, sorted by flag. For
                // example, rows flagged X with ids 5 and 9 and a row flagged Y with id 7 give (5,
                // X) followed by (7, Y).
                string sqlStatement = "SELECT MIN(Id) AS Value, AppointmentFlag AS Text FROM sAppointment.tAppointment WHERE AppointmentFlag IS NOT NULL AND LTRIM(RTRIM(AppointmentFlag)) <> '' GROUP BY AppointmentFlag ORDER BY AppointmentFlag;\r\n";
                // The aliases Value and Text match the SelectListItem property names, and the
                // query takes no parameters.
                return (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlStatement, System.Data.CommandType.Text)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Errors are logged and swallowed, so callers must handle a null list.
                return null;
            }
        }
        /// <summary>
        /// To Get Meeting List
        /// </summary>
        /// <param name="AppointmentData">The AppointmentData whose values need to be retrieved.</param>
        /// <returns>Return MeetingAccount List</returns>
        public async Task<List<FrontOfficeBE.MeetingAccount>> GetMeetingAccountList(FrontOfficeBE.MeetingAccount AppointmentData)
        {
            List<FrontOfficeBE.MeetingAccount> Meeting = new List<FrontOfficeBE.MeetingAccount>();
            try
            {
                // Reads meeting accounts from the sCommon schema. AccountName is sent as @rTitle,
                // and Id, StoreLocationId, MeetingProviderId and OrgId go as Int text.
                Meeting = (await
                clConnObj.ExecuteSQLAsync<FrontOfficeBE.MeetingAccount>("[sCommon].[pMeetingAccountGet]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, AppointmentData.Id.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, AppointmentData.AccountName),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rMeetingProviderId", SqlDbType.Int, AppointmentData.MeetingProviderId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentData.OrgId.ToString())
                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging, so a failed read never returns the empty starting list.
                throw;

            }

            return Meeting;
        }
        /// <summary>
        /// To Create Meeting 
        /// </summary>
        /// <param name="AppointmentDataObject">The Meeting Object whose values need to be created.</param>
        /// <returns>Returns the value returned by the save procedure</returns>
        public async Task<long> CreateMeeting(FrontOfficeBE.MeetingAccount AppointmentDataObject)
        {
            long flag = 0;
            // Adds a meeting account. The creating user's id is read from
            // SecuritySession.UserProfile, not from a field on the passed object.
            string sqlStatement = "[sCommon].[pMeetingAccountAdd]";
            try
            {
                // Account name, email, password, API key and secret, web API key and secret, and
                // JWT token are each passed as NVarChar. The procedure's scalar becomes the long
                // result.
                flag = Convert.ToInt64(await
                    clConnObj.ExecuteSQLScalarAsync(sqlStatement, System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentDataObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, AppointmentDataObject.EmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rMeetingProviderId", SqlDbType.Int, AppointmentDataObject.MeetingProviderId.ToString()),
                        clConnObj.GetSqlParam("@rAccountName", SqlDbType.NVarChar, AppointmentDataObject.AccountName),
                        clConnObj.GetSqlParam("@rAccountEmail", SqlDbType.NVarChar, AppointmentDataObject.AccountEmailId),
                        clConnObj.GetSqlParam("@rAccountPassword", SqlDbType.NVarChar, AppointmentDataObject.AccountPassword),
                        clConnObj.GetSqlParam("@rAPIKey", SqlDbType.NVarChar, AppointmentDataObject.APIKey),
                        clConnObj.GetSqlParam("@rAPISecret", SqlDbType.NVarChar, AppointmentDataObject.APISecret),
                        clConnObj.GetSqlParam("@rWebAPIKey", SqlDbType.NVarChar, AppointmentDataObject.WebAPIKey),
                        clConnObj.GetSqlParam("@rWebAPISecret", SqlDbType.NVarChar, AppointmentDataObject.WebAPISecret),
                        clConnObj.GetSqlParam("@rJWTToken", SqlDbType.NVarChar, AppointmentDataObject.JWTToken),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentDataObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentDataObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                        ));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;

            }

            return flag;
        }
        /// <summary>
        /// To Delete Meeting
        /// </summary>
        public async Task<long> DeleteMeetingAccount(int AccountId)
        {
            long flag = 0;
            // Removes one meeting account identified only by AccountId.
            string sqlStatement = "[sCommon].[pMeetingAccountDelete]";
            try
            {
                // The scalar returned by the delete procedure is converted to long, and a null
                // scalar gives 0.
                flag = Convert.ToInt64(await
                clConnObj.ExecuteSQLScalarAsync(sqlStatement, System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, AccountId.ToString())));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Logged and rethrown, so a failed delete surfaces to the caller rather than
                // returning 0.
                throw;

            }

            return flag;
        }

    }
}
