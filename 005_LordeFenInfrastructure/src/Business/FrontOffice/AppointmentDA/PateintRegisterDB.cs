/*
 * Reads and writes patient registration records and lists free appointment time slots. Each method
 * builds an array of SqlParameter through clConn.GetSqlParam, handing every value over as a string
 * with an explicit SqlDbType. Creation and the two list reads call stored procedures, while the
 * time-slot lookup runs an inline parameterized query. Failures are logged with Serilog and
 * rethrown, so callers see the original exception. The connection settings come in through the
 * constructor, and a new clConn is built from them each time one is needed.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class PateintRegisterDB
    {
        /// <summary>
        /// Injected connection string options; this is the only state the class keeps between
        /// calls.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public PateintRegisterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn on every read, so each clConnObj use in a method (including the
        /// mapper call and the query that follows it) works on a separate instance.
        /// </summary>
        public Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Inserts a registration by passing every PatientRegister field to the procedure and
        /// returns the procedure's scalar result as a long. RegistrationDate is formatted as
        /// yyyy-MM-dd, so any time of day is dropped before it reaches the DateTime parameter.
        /// </summary>
        public async Task<long> CreatePatientRegister(PatientRegister PatientRegisterData)
        {
            long Id = 0;
            string sql = "[sExamination].[pRegistrationAdd]";
            try
            {
                SqlParameter[] sqlParams = new SqlParameter[] { 
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, PatientRegisterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PatientRegisterData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, PatientRegisterData.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, PatientRegisterData.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, PatientRegisterData.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, PatientRegisterData.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, PatientRegisterData.DoctorEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, PatientRegisterData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, PatientRegisterData.CauseId.ToString()),
                    clConnObj.GetSqlParam("@rPulse", SqlDbType.Int, PatientRegisterData.Pulse.ToString()),
                    clConnObj.GetSqlParam("@rTemperature", SqlDbType.Decimal, PatientRegisterData.Temperature.ToString()),
                    clConnObj.GetSqlParam("@rBloodPressureSystolic", SqlDbType.Int, PatientRegisterData.BloodPressureSystolic.ToString()),
                    clConnObj.GetSqlParam("@rBloodPressureDiastolic", SqlDbType.Int, PatientRegisterData.BloodPressureDiastolic.ToString()),
                    clConnObj.GetSqlParam("@rRespiration", SqlDbType.Int, PatientRegisterData.Respiration.ToString()),
                    clConnObj.GetSqlParam("@rHeight", SqlDbType.Int, PatientRegisterData.Height.ToString()),
                    clConnObj.GetSqlParam("@rBodyWeight", SqlDbType.Decimal, PatientRegisterData.BodyWeight.ToString()),
                    clConnObj.GetSqlParam("@rBMI", SqlDbType.Decimal, PatientRegisterData.BMI.ToString()),
                    clConnObj.GetSqlParam("@rInhalation", SqlDbType.Decimal, PatientRegisterData.Inhalation.ToString()),
                    clConnObj.GetSqlParam("@rExhalation", SqlDbType.Decimal, PatientRegisterData.Exhalation.ToString()),
                    clConnObj.GetSqlParam("@rChestExpansion", SqlDbType.Decimal, PatientRegisterData.ChestExpansion.ToString()),
                    clConnObj.GetSqlParam("@rAbdominalGirth", SqlDbType.Decimal, PatientRegisterData.AbdominalGirth.ToString()),
                    clConnObj.GetSqlParam("@rElbowWidth", SqlDbType.Decimal, PatientRegisterData.ElbowWidth.ToString()),
                    clConnObj.GetSqlParam("@rWaist", SqlDbType.Decimal, PatientRegisterData.Waist.ToString()),
                    clConnObj.GetSqlParam("@rHip", SqlDbType.Decimal, PatientRegisterData.Hip.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, PatientRegisterData.Remark),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, PatientRegisterData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rRegistrationDate", SqlDbType.DateTime, PatientRegisterData.RegistrationDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rOtherName", SqlDbType.VarChar, PatientRegisterData.OtherName),
                    clConnObj.GetSqlParam("@rAge", SqlDbType.Int, PatientRegisterData.Age.ToString()),
                    clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, PatientRegisterData.Month.ToString()),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, PatientRegisterData.GenderId.ToString()),
                    clConnObj.GetSqlParam("@rTimeslotId", SqlDbType.Int, PatientRegisterData.TimeslotId.ToString()),
                    clConnObj.GetSqlParam("@rFromTime", SqlDbType.Int, PatientRegisterData.FromTime.ToString()),
                    clConnObj.GetSqlParam("@rToTime", SqlDbType.Int, PatientRegisterData.ToTime.ToString()),
                    clConnObj.GetSqlParam("@rSPO2", SqlDbType.Decimal, PatientRegisterData.SPO2.ToString()),
                    clConnObj.GetSqlParam("@rAppointmentId", SqlDbType.BigInt, PatientRegisterData.AppointmentId.ToString()),
                    clConnObj.GetSqlParam("@rCompliantRemark", SqlDbType.VarChar, PatientRegisterData.CompliantRemark),
                    clConnObj.GetSqlParam("@rVisitTypeId", SqlDbType.Int, PatientRegisterData.VisitTypeId),
                };
                // The scalar result is converted with Convert.ToInt64, so a numeric result of any
                // width (for example a decimal 1052) comes back as 1052L.
                Id = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, sqlParams));
            }
            catch (Exception ex)
            {
                // Logs the exception with its message, then rethrows with a bare throw so the
                // original stack trace is preserved and the return below is reached only on
                // success.
                Log.Error(ex, ex.Message);
                throw;
            }
            return Id;
        }
        /// <summary>
        /// Returns registrations filtered by org, id, date range, code, name, store location,
        /// setup, doctor and cause. It first registers a column-name mapping for PatientRegister
        /// and then materializes the procedure's rows into a list. Because errors are rethrown, the
        /// caller gets either a list (possibly empty) or an exception.
        /// </summary>
        public async Task<List<PatientRegister>> GetPatientRegistrationList(PatientRegister PatientRegisterObject)
        {
            List<PatientRegister> objPatientRegistration = new List<PatientRegister>();
            string sql = "[sExamination].[pRegistrationGet]";
            try
            {
                // Pairs result names with differently named PatientRegister members; the values
                // (Inhalation, Exhalation, setup, Month) are the member names this class reads and
                // writes elsewhere. Changing a property or column name requires updating this
                // table and its copy in the dashboard method.
                var Dict = new Dictionary<string, string>
                {
                    { "ChestExpansionInhalation", "Inhalation" },
                    { "ChestExpansionExhalation", "Exhalation" },
                    { "Setup", "setup" },
                    {"Months","Month"},
                    {"TimeSlot","Timeslot"}
                };
                clConnObj.customMapper<PatientRegister>(Dict);
                // PatientCode and PatientName are sent as @rEmployeeCode and @rEmployeeName. The
                // dates pass through Common.ConvertDateToString rather than a fixed format string.
                SqlParameter[] sqlParams = new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PatientRegisterObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, PatientRegisterObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(PatientRegisterObject.FromDate)),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(PatientRegisterObject.ToDate)),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, PatientRegisterObject.PatientCode),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.VarChar, PatientRegisterObject.PatientName),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, PatientRegisterObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, PatientRegisterObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, PatientRegisterObject.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, PatientRegisterObject.CauseId.ToString())
                };

                objPatientRegistration = (await clConnObj.ExecuteSQLAsync<PatientRegister>(sql, CommandType.StoredProcedure, sqlParams)).ToList();
            }
            catch (Exception ex)
            { Log.Error(ex.ToString()); throw; }
            if (objPatientRegistration.Count < 0)
            {
                return null;
            }
            else { return objPatientRegistration; }
        }
        /// <summary>
        /// Same filters, mapping and result handling as GetPatientRegistrationList, but calls the
        /// dashboard procedure. Changes to the parameter list or the mapping table need to be
        /// mirrored in both methods to keep them in step.
        /// </summary>
        public async Task<List<PatientRegister>> GetPatientRegistrationListDashboard(PatientRegister PatientRegisterObject)
        {
            List<PatientRegister> objPatientRegistration = new List<PatientRegister>();
            string sql = "[sExamination].[pRegistrationGetDashboard]";
            try
            {
                var Dict = new Dictionary<string, string>
                {
                    { "ChestExpansionInhalation", "Inhalation" },
                    { "ChestExpansionExhalation", "Exhalation" },
                    { "Setup", "setup" },
                    {"Months","Month"},
                    {"TimeSlot","Timeslot"}
                };

                clConnObj.customMapper<PatientRegister>(Dict);
                SqlParameter[] sqlParams = new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PatientRegisterObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, PatientRegisterObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(PatientRegisterObject.FromDate)),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(PatientRegisterObject.ToDate)),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, PatientRegisterObject.PatientCode),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.VarChar, PatientRegisterObject.PatientName),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, PatientRegisterObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, PatientRegisterObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, PatientRegisterObject.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, PatientRegisterObject.CauseId.ToString())
                };

                objPatientRegistration = (await clConnObj.ExecuteSQLAsync<PatientRegister>(sql, CommandType.StoredProcedure, sqlParams)).ToList();
            }
            catch (Exception ex)
            { Log.Error(ex.ToString()); throw; }
            if (objPatientRegistration.Count < 0)
            {
                return null;
            }
            else { return objPatientRegistration; }
        }

        /// <summary>
        /// Builds the options for a time-slot dropdown. The query runs only when ExaminationId is
        /// positive, and the result always begins with a "--Select--" entry whose Id is -1. For
        /// example, ExaminationId 0 returns just that one entry, while two free slots give three
        /// entries with the placeholder at index 0.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> GetTimeSlotList(PatientRegister patientRegister)
        {
            long MainTypeId = 0;
            string setup = "";
            long DoctorEmployeeId = 0;
            DateTime RegistrationDate = Convert.ToDateTime("01/01/1900");
            RegistrationDate = patientRegister.RegistrationDate;
            MainTypeId = patientRegister.ExaminationId;
            setup = patientRegister.setup;
            DoctorEmployeeId = patientRegister.DoctorEmployeeId;

            List<CommonIDTitle<int, string>> objTimeslot = new List<CommonIDTitle<int, string>>();
            CommonIDTitle<int, string> TimeSlot = new CommonIDTitle<int, string>();
            try
            {
                
                if (!String.IsNullOrWhiteSpace(RegistrationDate.ToString()) && (MainTypeId) > 0)
                {
                    string strSetupId = "";
                    // A null or empty setup leaves strSetupId as an empty string, which is what
                    // reaches the Int @rSetupId parameter.
                    if (!String.IsNullOrEmpty(setup))
                    {
                        strSetupId = setup;
                    }
                    // Non-positive doctor ids are sent as 0. With 0, both sides of the doctor
                    // condition compare against 0, so only setups not tied to a doctor match. For
                    // example, DoctorEmployeeId -5 becomes 0.
                    long intDoctorEmployeeId = 0;
                    if (DoctorEmployeeId > 0)
                    {
                        intDoctorEmployeeId = DoctorEmployeeId;
                    }
                    // Style 108 renders a time as hh:mi:ss and Left(...,5) keeps hh:mi. A slot
                    // from 09:30:00 to 10:00:00 therefore gets the Title "09:30-10:00", and the
                    // columns are aliased Title and Id to fill CommonIDTitle.
                    string sql = "select (Left(convert(varchar,TSM.FromTime,108),5) + '-' + Left(convert(varchar,TSM.ToTime,108),5)) as Title,TSM.Id FROM [sAppointment].[tTimeSlotMaster] TSM";
                    sql += " inner join [sAppointment].[tTimeSlotSetup] MT on MT.Id=TSM.TimeSlotSetupId ";
                    // Slots on the requested date are offered only if their Id appears in no
                    // registration's TimeSlotId (nulls become 0), so a slot used by any
                    // registration is hidden. Setups with MainTypeId 0 match every examination
                    // type.
                    sql += " where TSM.TimeSlotDate=@rRegistrationDate and (MT.MainTypeId = @rMainTypeId or MT.MainTypeId=0) and TSM.Id not IN (Select Isnull(TimeSlotId,0) From sExamination.tRegistration)";
                    // SetupId 0 and DoctorEmployeeId 0 on the setup act as wildcards. Store
                    // location and org are filtered by parameters drawn from the session, not from
                    // patientRegister.
                    sql += " and MT.SourceTypeId=28 and TSM.StoreLocationId=@rStoreLocationId and TSM.OrgId=@rOrgId AND (MT.SetupId=@rSetupId or MT.SetupId=0 ) AND (MT.DoctorEmployeeId=@rDoctorEmployeeId or MT.DoctorEmployeeId=0 ) ";

                    // OrgId and StoreLocationId come from SecuritySession.UserProfile, so the
                    // current user's profile must be set before this is called. OrgId is sent as
                    // SmallInt, and the date is sent as yyyy-MM-dd so it compares against
                    // TimeSlotDate at midnight.
                    SqlParameter[] sqlParams = new SqlParameter[] {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, intDoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rRegistrationDate", SqlDbType.DateTime, RegistrationDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, strSetupId),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                        };

                    objTimeslot = (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sql, CommandType.Text, sqlParams)).ToList();
                }
                // The placeholder is built and inserted even when the query was skipped, so the
                // dropdown always has a first entry.
                TimeSlot = new CommonIDTitle<int, string>
                {
                    Title = "--Select--",
                    Id = -1
                };

                objTimeslot.Insert(0, TimeSlot);
            }
            catch (Exception ex)
            {
                // Logs the exception with its message and rethrows it unchanged.
                Log.Error(ex, ex.Message);
                throw;
            }
            return objTimeslot;
        }
    }
}
