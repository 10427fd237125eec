/*
 * Reads and writes wellness appointment records through stored procedures, plus one inline query
 * for a dropdown. Each method copies fields from an AppointmentScheduling (or MeetingAccount)
 * object into SQL parameters, mostly as formatted text, and returns a scalar id or status, a list
 * of rows, or a single row. The database calls go through a new clConn built from the injected
 * connection strings, so calls share only the three injected settings objects. Errors are logged
 * through Serilog's static Log and rethrown, except in LoadDropDownsAppointmentType, which logs
 * them and returns null. After an update returns a positive status, the class sends a follow-up
 * mail through SendRequestAppointmentMail.
 */
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class WellnessAppointmentSchedulingDB
    {
        /// <summary>
        /// Connection settings passed to every clConn and AlertNotification this class creates; the
        /// class never changes them after construction.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Only stores the injected settings. No connection is opened here; each database call
        /// opens its own through clConnObj.
        /// </summary>
        public WellnessAppointmentSchedulingDB(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration, IOptions<AppSettings> _appSettings)
        {
            strConnectionString = _strConnectionString; configuration = _configuration; appSettings = _appSettings;
        }

        /// <summary>
        /// Every read of this property builds a new clConn. A method that uses clConnObj several
        /// times in one statement, or calls customMapper before querying, is working with separate
        /// instances.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Builds a new AlertNotification from the same three settings on each access, so no
        /// notification state carries over between uses.
        /// </summary>
        private AlertNotification AlertNotificationClient { get { return new AlertNotification(strConnectionString, configuration, appSettings); } }

        /// <summary>
        /// Inserts an appointment through sAppointment.pAppointmentSchedulingAdd and returns the
        /// procedure's scalar result converted to long. A null scalar converts to 0, and
        /// non-numeric text throws FormatException, which the catch logs and rethrows.
        /// </summary>
        public async Task<long> CreateAppointmentScheduling(AppointmentScheduling AppointmentSchedulingData)
        {
            long Result = 0;
            string sql = "sAppointment.pAppointmentSchedulingAdd";
            try
            {
                // Most values go in as strings under the declared SqlDbType. Booleans become
                // "True" or "False", times are written as 24-hour HH:mm:ss (2:30 PM becomes
                // "14:30:00"), and a null AppointmentDate is replaced by today's date as
                // yyyy-MM-dd. AppointmentType and EntryType are cast to int and ApprovalStatusId
                // is passed as it is, not as text.
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure,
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
                // Logs with the exception's own message, then uses a bare throw so the caller gets
                // the original exception and stack trace.
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }
        /// <summary>
        /// Calls the same procedure as CreateAppointmentScheduling with a smaller parameter set.
        /// There is no age, month, timeslot, gender, times, type, entry type or approval status,
        /// and FollowupRemark goes where that method sends ComplaintRemark.
        /// </summary>
        public async Task<long> CreateAppointmentSchedulingOPD(AppointmentScheduling AppointmentSchedulingData)
        {
            long Result = 0;
            string sql = "sAppointment.pAppointmentSchedulingAdd";
            try
            {
                // AppointmentDate.ToString() must read exactly two-digit day, two-digit month and
                // four-digit year, separated by slashes. Otherwise ParseExact throws
                // FormatException, which is logged and rethrown. The parsed date is sent as
                // yyyy-MM-dd.
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure,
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
                    clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.DateTime, DateTime.ParseExact(AppointmentSchedulingData.AppointmentDate.ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rFollowupRemark", SqlDbType.VarChar, AppointmentSchedulingData.FollowupRemark),
                    clConnObj.GetSqlParam("@rIsRegister", SqlDbType.Bit, AppointmentSchedulingData.IsRegister.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, AppointmentSchedulingData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, AppointmentSchedulingData.CreatedUserId.ToString())
                    ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }

        /// <summary>
        /// Looks up an employee id from AppointmentSchedulingData.Code and returns the scalar as
        /// long, or 0 when the procedure returns null.
        /// </summary>
        public async Task<long> EmployeeIdForAppointmentSchedulingGet(AppointmentScheduling AppointmentSchedulingData)
        {
            long Result = 0;
            string sql = "sAppointment.pEmployeeIdForAppointmentGet";
            try
            {
                // Code is declared as BigInt here, although the list methods send it as VarChar
                // text, so this lookup needs a numeric code.
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rCode", SqlDbType.BigInt, AppointmentSchedulingData.Code)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }

        /// <summary>
        /// Updates a wellness appointment and returns the procedure's status as long. When the
        /// status is positive, it then sends the request mail for the same appointment Id.
        /// </summary>
        public async Task<long> UpdateAppointmentWellnessScheduling(AppointmentScheduling AppointmentSchedulingData)
        {
            long StatusCode = 0;
            String sql = "[sWellness].[pAppointmentWellnessSchedulingModify]";
            try
            {
                // Unlike the create methods, the Bit flags are sent as "1" or "0". The appointment
                // date is sent with its time fixed to midnight, so only the calendar day reaches
                // the procedure.
                String Result = await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure,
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
                clConnObj.GetSqlParam("@rTimeslotId", SqlDbType.Int, AppointmentSchedulingData.TimeslotId.ToString()),
                clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.DateTime, Convert.ToDateTime(AppointmentSchedulingData.AppointmentDate).ToString("yyyy-MM-dd 00:00:00")),
                clConnObj.GetSqlParam("@rAppointmentNumber", SqlDbType.VarChar, AppointmentSchedulingData.AppointmentNumber),
                clConnObj.GetSqlParam("@rComplaintRemark", SqlDbType.VarChar, AppointmentSchedulingData.CompliantRemark),
                clConnObj.GetSqlParam("@rFollowupRemark", SqlDbType.VarChar, AppointmentSchedulingData.FollowupRemark),
                clConnObj.GetSqlParam("@rOtherName", SqlDbType.VarChar, AppointmentSchedulingData.OtherName),
                clConnObj.GetSqlParam("@rFromTime", SqlDbType.Time, AppointmentSchedulingData.FromTime.ToString("HH:mm:ss")),
                clConnObj.GetSqlParam("@rToTime", SqlDbType.Time, AppointmentSchedulingData.ToTime.ToString("HH:mm:ss")),
                clConnObj.GetSqlParam("@rIsRegister", SqlDbType.Bit, AppointmentSchedulingData.IsRegister ? "1" : "0"),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, AppointmentSchedulingData.IsObsolete ? "1" : "0"),
                clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, AppointmentSchedulingData.MobileNumber.ToString()));
                // The scalar comes back as a string. Null converts to 0, which skips the mail
                // below, and non-numeric text throws FormatException into the catch.
                StatusCode = Convert.ToInt64(Result);

                // A zero or negative status sends no mail. If the mail call throws, the update has
                // already run, yet the exception is still logged and rethrown to the caller.
                if (StatusCode > 0)
                {
                    // The second argument is the literal 116, passed unchanged to
                    // SendRequestAppointmentMail.
                    await SendRequestAppointmentMail(AppointmentSchedulingData.Id, 116);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return StatusCode;
        }
        /// <summary>
        /// Lists wellness appointments filtered by the given fields. A null Code or EmployeeName is
        /// sent as an empty filter; AppointmentFlag must be non-null, because it is converted with
        /// ToString().
        /// </summary>
        public async Task<List<AppointmentScheduling>> GetWellnessAppointmentSchedulingList(AppointmentScheduling AppointmentSchedulingObject)
        {
            // Starts as an empty list, so the method returns an empty list when the procedure
            // yields no rows.
            List<AppointmentScheduling> AppointmentSchedulingList = new List<AppointmentScheduling>();
            String sql = "[sWellness].[pWellnessAppointmentListGetScheduling]";
            try
            {
                // Pairs the names on the left with properties on the right, the same pairing the
                // filters use: @rPatientName is fed from EmployeeName and @rEmployeeCode from
                // Code.
                Dictionary<string, string> mappings = new Dictionary<string, string>
                {
                    { "PatientName", "EmployeeName" },
                    { "EmployeeCode", "Code" },
                    { "ExaminationTypeId", "MainTypeId" },
                    { "Months", "Month" },
                    { "TimeSlot", "Timeslot" }
                };
                clConnObj.customMapper<AppointmentScheduling>(mappings);

                // An unset FromDate (DateTime.MinValue) becomes the fixed early date in the code,
                // and an unset ToDate becomes today. With neither set, the range runs from that
                // floor up to today.
                AppointmentSchedulingList = (await clConnObj.ExecuteSQLAsync<AppointmentScheduling>(sql, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentSchedulingObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentSchedulingObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, AppointmentSchedulingObject.FromDate == DateTime.MinValue ? "1900-01-01" : AppointmentSchedulingObject.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, AppointmentSchedulingObject.ToDate == DateTime.MinValue ? DateTime.Now.ToString("yyyy-MM-dd") : AppointmentSchedulingObject.ToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, (AppointmentSchedulingObject.Code ?? "")),
                        clConnObj.GetSqlParam("@rPatientName", SqlDbType.VarChar, (AppointmentSchedulingObject.EmployeeName ?? "")),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, AppointmentSchedulingObject.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AppointmentSchedulingObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, AppointmentSchedulingObject.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rAppointmentFlag", SqlDbType.VarChar, AppointmentSchedulingObject.AppointmentFlag.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.EmployeeStoreLocationId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                // Argument evaluation happens inside the try, so a NullReferenceException from a
                // null AppointmentFlag is also logged here and rethrown.
                Log.Error(ex, ex.Message);
                throw;
            }
            if (AppointmentSchedulingList.Count < 0)
            {
                return null;
            }
            return AppointmentSchedulingList;
        }
        public async Task<List<AppointmentScheduling>> GetWellnessAppointmentSchedulingListForPopUp(AppointmentScheduling AppointmentSchedulingObject)
        {
            List<AppointmentScheduling> AppointmentSchedulingList = new List<AppointmentScheduling>();
            String sql = "[sWellness].[pGetWellnessAppointmentSchedulingList]";
            try
            {
                Dictionary<string, string> mappings = new Dictionary<string, string>
            {
                { "PatientName", "EmployeeName" },
                { "EmployeeCode", "Code" },
                { "ExaminationTypeId", "MainTypeId" },
                { "Months", "Month" },
                { "TimeSlot", "Timeslot" }
            };
                clConnObj.customMapper<AppointmentScheduling>(mappings);

                // EmployeeName is converted with ToString() here, so a null EmployeeName throws
                // NullReferenceException, which is caught, logged and rethrown.
                // GetWellnessAppointmentSchedulingList sends an empty filter for a null
                // EmployeeName instead.
                AppointmentSchedulingList = (await clConnObj.ExecuteSQLAsync<AppointmentScheduling>(sql, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentSchedulingObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentSchedulingObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, AppointmentSchedulingObject.Code == null ? "" : AppointmentSchedulingObject.Code),
                        clConnObj.GetSqlParam("@rPatientName", SqlDbType.VarChar, AppointmentSchedulingObject.EmployeeName.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, AppointmentSchedulingObject.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AppointmentSchedulingObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, AppointmentSchedulingObject.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.EmployeeStoreLocationId.ToString()),
                         clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, AppointmentSchedulingObject.Relation == null ? "" : AppointmentSchedulingObject.Relation)

                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            if (AppointmentSchedulingList.Count < 0)
            {
                return null;
            }
            return AppointmentSchedulingList;
        }

        /// <summary>
        /// Lists general appointments from sAppointment.pAppointmentListGet, with the same filters
        /// as the wellness list but no AppointmentFlag.
        /// </summary>
        public async Task<List<AppointmentScheduling>> GetTodayAppointmentDetails(AppointmentScheduling AppointmentSchedulingObject)
        {
            List<AppointmentScheduling> AppointmentSchedulingList = new List<AppointmentScheduling>();
            String sql = "sAppointment.pAppointmentListGet";
            try
            {
                // Adds a StatusName-to-Status pair to the shared name mappings used by the other
                // list methods.
                Dictionary<string, string> mappings = new Dictionary<string, string>
            {
                { "PatientName", "EmployeeName" },
                { "StatusName", "Status" },
                { "EmployeeCode", "Code" },
                { "ExaminationTypeId", "MainTypeId" },
                { "Months", "Month" },
                { "TimeSlot", "Timeslot" }
            };
                clConnObj.customMapper<AppointmentScheduling>(mappings);

                // Both dates default to today when unset, so a caller that sets neither gets only
                // today's appointments. Code and EmployeeName are converted with ToString(), so
                // either one being null throws NullReferenceException, which is logged and
                // rethrown.
                AppointmentSchedulingList = (await clConnObj.ExecuteSQLAsync<AppointmentScheduling>(sql, CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentSchedulingObject.OrgId.ToString()),
               clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentSchedulingObject.Id.ToString()),
               clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, AppointmentSchedulingObject.FromDate == DateTime.MinValue ? DateTime.Now.ToString("yyyy-MM-dd") : AppointmentSchedulingObject.FromDate.ToString("yyyy-MM-dd")),
               clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, AppointmentSchedulingObject.ToDate == DateTime.MinValue ? DateTime.Now.ToString("yyyy-MM-dd") : AppointmentSchedulingObject.ToDate.ToString("yyyy-MM-dd")),
               clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, AppointmentSchedulingObject.Code.ToString()),
               clConnObj.GetSqlParam("@rPatientName", SqlDbType.VarChar, AppointmentSchedulingObject.EmployeeName.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, AppointmentSchedulingObject.LocationId.ToString()),
               clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AppointmentSchedulingObject.SetupId.ToString()),
               clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, AppointmentSchedulingObject.DoctorEmployeeId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, AppointmentSchedulingObject.EmployeeStoreLocationId.ToString())
               )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            if (AppointmentSchedulingList.Count < 0)
            {
                return null;
            }
            return AppointmentSchedulingList;
        }

        /// <summary>
        /// Runs sAppointment.pAppointmentGet with the appointment Id, organisation and creating
        /// user, and returns its scalar as long, or 0 for a null result.
        /// </summary>
        public async Task<long> CreateRegistration(AppointmentScheduling AppointmentDataObject)
        {
            long Result = 0;
            string sql = "sAppointment.pAppointmentGet";
            try
            {
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentDataObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AppointmentDataObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, AppointmentDataObject.CreatedUserId.ToString())
                    ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }
        /// <summary>
        /// Fetches the first row returned for the patient source, setup, store location and
        /// organisation, or null when the procedure returns no rows.
        /// </summary>
        public async Task<AppointmentScheduling> GetAppointmentSchedulingExaminationData(AppointmentScheduling AppointmentData)
        {
            AppointmentScheduling Result = null;
            try
            {
                // The procedure's parameter names differ from the property names. PatientSourceId
                // and PatientSourceTypeId fill the @rParticipant parameters, and @rStorLocationId
                // is spelled as the procedure expects, so renaming either side breaks the binding.
                Result = (await clConnObj.ExecuteSQLAsync<AppointmentScheduling>("sAppointment.pAppointmentForExaminationGet", CommandType.StoredProcedure,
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
            return Result;
        }

        #region "Load Dropdown Values"

        /// <summary>
        /// Builds appointment-flag dropdown items from an inline query. It is the only method here
        /// that does not rethrow: on any error it logs and returns null, so callers must handle
        /// null as well as an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsAppointmentType()
        {
            try
            {
                // Groups the distinct flags, skipping null, empty and whitespace-only ones because
                // of LTRIM/RTRIM, and sorts them by flag text. Each item uses the smallest Id for
                // its flag as Value. For example, rows with Id 5 and 9 that share flag "A" give
                // Value 5 and Text "A".
                string sql = @"SELECT MIN(Id) AS Value, AppointmentFlag AS Text FROM sWellness.tAppointment WHERE AppointmentFlag IS NOT NULL AND LTRIM(RTRIM(AppointmentFlag)) <> '' GROUP BY AppointmentFlag ORDER BY AppointmentFlag;
";
                var Result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text);
                return Result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<List<MeetingAccount>> GetMeetingAccountList(MeetingAccount AppointmentData)
        {
            List<MeetingAccount> Result = new List<MeetingAccount>();
            try
            {
                // Id is declared as Int here, while the appointment methods send Id as BigInt.
                Result = (await clConnObj.ExecuteSQLAsync<MeetingAccount>("[sCommon].[pMeetingAccountGet]", CommandType.StoredProcedure,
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
                throw;
            }
            // Returns an empty list when no rows match, because Result starts empty and is only
            // replaced by the query's rows.
            return Result;
        }

        #endregion
    }
}
