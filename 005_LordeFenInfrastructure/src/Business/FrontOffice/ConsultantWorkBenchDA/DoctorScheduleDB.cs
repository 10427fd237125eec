/*
 * Data access for a doctor's schedule, covering three record kinds: activities on a date, absences
 * over a date range, and clinic hours per day. Each kind follows the same pattern: an existence
 * check that returns true when the lookup procedure yields any row, a create, a get, and a modify.
 * Each call builds its parameters through a fresh clConn from clConnObj, passing values as text;
 * dates are formatted as yyyy-MM-dd. Create and modify calls turn the procedure's scalar into a
 * bool with Convert.ToBoolean. Every method logs an exception through Serilog and rethrows it.
 */
#region NameSpaces...
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

#endregion
namespace LordeFen.Infrastructure.Business.FrontOffice.ConsultantWorkBenchDA
{
    public class DoctorScheduleDB
    {

        /// <summary>
        /// Connection options from configuration. They are kept only so that clConnObj can wrap
        /// them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region Constructor...
        /// <summary>
        /// Names of the stored procedures. The absent check and get share one procedure, as do the
        /// clinic-hour check and get. Several methods below pass that same text as a literal
        /// instead of the constant, so renaming a procedure means changing both places.
        /// </summary>
        private const string _CheckIfDoctorActivityTypeExisits = "sCwb.pDoctorActivityTypeMasterGet";
        private const string _CheckIfDoctorActivityExisits = "sCwb.pDoctorActivitySetupGetByDateAndTime";
        private const string _CreateDoctorActivity = "sCwb.pDoctorActivitySetupAdd";
        private const string _GetDoctorActivities = "sCwb.pDoctorActivitySetupGet";
        private const string _ModifyDoctorActivity = "sCwb.pDoctorActivitySetupModify";
        private const string _CheckIfDoctorAbsentExisits = "sCwb.pDoctorAbsentSetupGet";
        private const string _CreateDoctorAbsent = "sCwb.pDoctorAbsentSetupAdd";
        private const string _GetDoctorAbsent = "sCwb.pDoctorAbsentSetupGet";
        private const string _ModifyDoctorAbsent = "sCwb.pDoctorAbsentSetupModify";
        private const string _CheckIfDoctorClinicHourExisits = "sCwb.pDoctorHourSetupGet";
        private const string _CreateDoctorClinicHour = "sCwb.pDoctorHourSetupAdd";
        private const string _GetDoctorClinicHour = "sCwb.pDoctorHourSetupGet";
        private const string _ModifyDoctorClinicHour = "sCwb.pDoctorHourSetupModify";
        public DoctorScheduleDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn on every read, so each parameter and execute call gets its own
        /// instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #endregion

        /// <summary>
        /// To check IfDoctorActivityTypeExisits
        /// </summary>
        /// <param name="DoctorActivityTypeCode"></param>
        /// <returns></returns>
        public async Task<DoctorActivityType> CheckIfDoctorActivityTypeExisits(string DoctorActivityTypeCode)
        {
            string Title = string.Empty;
            string SPName = string.Empty;
            DoctorActivityType DoctorActivityTypeResult = new DoctorActivityType();
            // Looks up activity types by the code sent as @rTitle. Only the first row is returned;
            // with no match the result is the default of DoctorActivityType, not the empty
            // instance made above.
            try
            {
                //Procedure to call

                Title = DoctorActivityTypeCode;

                //Execute the stored procedure
                DoctorActivityTypeResult = (await clConnObj.ExecuteSQLAsync<DoctorActivityType>(_CheckIfDoctorActivityTypeExisits, CommandType.StoredProcedure,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, Title)
                    #endregion
                    )).FirstOrDefault();

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return DoctorActivityTypeResult;

        }

        /// <summary>
        /// To check CheckIfDoctorActivityExisits
        /// </summary>
        /// <param name="DoctorActivityData"></param>
        /// <returns></returns>
        public async Task<bool> CheckIfDoctorActivityExisits(DoctorActivity DoctorActivityData)
        {
            List<DoctorActivity> DoctorActivityResult = new List<DoctorActivity>(); ;
            bool BooleanResult = false;
            string SPName = string.Empty;
            // The date goes as yyyy-MM-dd text in a VarChar parameter, and the start and end times
            // go as their ToString text for Time parameters. The lookup is limited to this doctor
            // and organisation.
            try
            {
                //Procedure to call
                string ActivityDate = DoctorActivityData.ActivityDate.ToString("yyyy-MM-dd");

                DoctorActivityResult = (await clConnObj.ExecuteSQLAsync<DoctorActivity>(_CheckIfDoctorActivityExisits, CommandType.StoredProcedure,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rActivityDate", SqlDbType.VarChar, ActivityDate),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, DoctorActivityData.DoctorId.ToString()),
                    clConnObj.GetSqlParam("@rStartTime", SqlDbType.Time, DoctorActivityData.StartTime.ToString()),
                    clConnObj.GetSqlParam("@rEndTime", SqlDbType.Time, DoctorActivityData.EndTime.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DoctorActivityData.OrgId.ToString())
                    #endregion
                    )).ToList();

                // Any returned row counts as a clash. The rows themselves are dropped, and only
                // true or false reaches the caller.
                if (DoctorActivityResult != null && DoctorActivityResult.Count > 0)
                {
                    BooleanResult = true;
                }

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return BooleanResult;

        }

        /// <summary>
        /// To Create Doctor Activity
        /// </summary>
        /// <param name="DoctorActivityDataList"></param>
        /// <returns></returns>
        public async Task<bool> CreateDoctorActivity(List<DoctorActivity> DoctorActivityDataList)
        {

            bool CreateDoctorActivityResult = false;
            try
            {
                // Runs one insert per item, in list order, and stops at the first call whose
                // scalar converts to false. Items written before that stay written. The result is
                // that of the last call made, so an empty list returns false.
                foreach (DoctorActivity DoctorActivityData in DoctorActivityDataList)
                {
                    CreateDoctorActivityResult = Convert.ToBoolean(await clConnObj.ExecuteSQLScalarAsync(_CreateDoctorActivity, CommandType.StoredProcedure,
                    #region Parameters List
                    clConnObj.GetSqlParam("@rActivityDate", SqlDbType.VarChar, DoctorActivityData.ActivityDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.BigInt, DoctorActivityData.CreatedBy.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, DoctorActivityData.DoctorId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorActivityTypeId", SqlDbType.Int, DoctorActivityData.ActivityId.ToString()),
                    clConnObj.GetSqlParam("@rStartTime", SqlDbType.Time, DoctorActivityData.StartTime.ToString()),
                    clConnObj.GetSqlParam("@rEndTime", SqlDbType.Time, DoctorActivityData.EndTime.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, DoctorActivityData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DoctorActivityData.OrgId.ToString())
                    #endregion
                    ));
                    // Breaking here leaves the remaining items unsent. A false return therefore
                    // means some items may be saved and others not.
                    if (!CreateDoctorActivityResult)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return CreateDoctorActivityResult;
        }

        /// <summary>
        /// To Get Doctor Activities
        /// </summary>
        /// <param name="DoctorId"></param>
        /// <returns></returns>
        public async Task<List<DoctorActivity>> GetDoctorActivities(long DoctorId, DateTime StartDate, DateTime EndDate, int OrgId)
        {
            List<DoctorActivity> DoctorActivityResult = new List<DoctorActivity>();
            string SPName = string.Empty;
            // Both range ends are formatted as yyyy-MM-dd text. Every activity the procedure
            // returns for this doctor and organisation in that range goes back as a list.
            try
            {

                //Procedure to call
                string DateStart = StartDate.ToString("yyyy-MM-dd");
                string DateEnd = EndDate.ToString("yyyy-MM-dd");

                DoctorActivityResult = (await clConnObj.ExecuteSQLAsync<DoctorActivity>(_GetDoctorActivities, CommandType.StoredProcedure,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rStartDate", SqlDbType.VarChar, DateStart),
                    clConnObj.GetSqlParam("@rEndDate", SqlDbType.VarChar, DateEnd),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, DoctorId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                    #endregion
                    )).ToList();

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return DoctorActivityResult;
        }

        /// <summary>
        /// To Update Doctor Activity
        /// </summary>
        /// <param name="DoctorActivityData"></param>
        /// <returns></returns>
        public async Task<bool> ModifyDoctorActivity(DoctorActivity DoctorActivityData)
        {

            bool ModifyDoctorActivityResult = false;
            // Only the activity type, the obsolete flag and the updating user are sent with the
            // row id and doctor. Date and times are not passed, so this call cannot move an
            // activity.
            try
            {

                //Execute the stored procedure
                ModifyDoctorActivityResult = Convert.ToBoolean(await clConnObj.ExecuteSQLScalarAsync(_ModifyDoctorActivity, CommandType.StoredProcedure,
                    #region Parameters List
                    clConnObj.GetSqlParam("@rUpdatedBy", SqlDbType.BigInt, DoctorActivityData.UpdatedBy.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, DoctorActivityData.DoctorId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, DoctorActivityData.DoctorActivityId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorActivityTypeId", SqlDbType.Int, DoctorActivityData.ActivityId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, DoctorActivityData.IsObsolete.ToString())
                    #endregion
                    ));
            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return ModifyDoctorActivityResult;
        }

        /// <summary>
        /// To check IfDoctorAbsentExisits
        /// </summary>
        /// <param name="DoctorAbsentData"></param>
        /// <returns></returns>
        public async Task<bool> CheckIfDoctorAbsentExisits(DoctorAbsent DoctorAbsentData)
        {
            List<DoctorAbsent> DoctorAbsentResult = new List<DoctorAbsent>();
            bool BooleanResult = false;
            // Checks the doctor's absences over the given date range, formatted as yyyy-MM-dd. No
            // organisation is sent, unlike the activity check.
            try
            {
                //Procedure to call

                string StartDate = DoctorAbsentData.StartDate.ToString("yyyy-MM-dd");
                string EndDate = DoctorAbsentData.EndDate.ToString("yyyy-MM-dd");


                DoctorAbsentResult = (await clConnObj.ExecuteSQLAsync<DoctorAbsent>("sCwb.pDoctorAbsentSetupGet", CommandType.StoredProcedure,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rStartDate", SqlDbType.VarChar, StartDate),
                    clConnObj.GetSqlParam("@rEndDate", SqlDbType.VarChar, EndDate),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, DoctorAbsentData.DoctorId.ToString())
                    #endregion
                )).ToList();

                // Any overlapping absence row makes the result true; otherwise it stays false.
                if (DoctorAbsentResult != null && DoctorAbsentResult.Count > 0)
                {
                    BooleanResult = true;

                }

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return BooleanResult;

        }

        /// <summary>
        /// To Create Doctor Absent
        /// </summary>
        /// <param name="DoctorAbsentData"></param>
        /// <returns></returns>
        public async Task<bool> CreateDoctorAbsent(DoctorAbsent DoctorAbsentData)
        {

            bool CreateDoctorAbsentResult = false;
            // The dates are formatted as yyyy-MM-dd text but typed as Date parameters. The Reason
            // property is what fills @rRemark.
            try
            {
                //Execute the stored procedure
                CreateDoctorAbsentResult = Convert.ToBoolean(await clConnObj.ExecuteSQLScalarAsync(_CreateDoctorAbsent, CommandType.StoredProcedure,
                    #region Parameters List
                    clConnObj.GetSqlParam("@rStartDate", SqlDbType.Date, DoctorAbsentData.StartDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rEndDate", SqlDbType.Date, DoctorAbsentData.EndDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, DoctorAbsentData.Reason),
                    clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.BigInt, DoctorAbsentData.CreatedBy.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, DoctorAbsentData.DoctorId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, DoctorAbsentData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DoctorAbsentData.OrgId.ToString())
                    #endregion
                    ));

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return CreateDoctorAbsentResult;
        }

        /// <summary>
        /// To Get Doctor Absent
        /// </summary>
        /// <param name="DoctorAbsentData"></param>
        /// <returns></returns>
        public async Task<List<DoctorAbsent>> GetDoctorAbsent(DoctorAbsent DoctorAbsentData)
        {
            List<DoctorAbsent> DoctorAbsentResult = new List<DoctorAbsent>();
            // Uses the same procedure and parameters as the absence check, but returns the rows
            // instead of reducing them to a bool.
            try
            {
                //Procedure to call
                string StartDate = DoctorAbsentData.StartDate.ToString("yyyy-MM-dd");
                string EndDate = DoctorAbsentData.EndDate.ToString("yyyy-MM-dd");
                long DoctorId = DoctorAbsentData.DoctorId;

                DoctorAbsentResult = (await clConnObj.ExecuteSQLAsync<DoctorAbsent>("sCwb.pDoctorAbsentSetupGet", CommandType.StoredProcedure,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rStartDate", SqlDbType.VarChar, StartDate),
                    clConnObj.GetSqlParam("@rEndDate", SqlDbType.VarChar, EndDate),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, DoctorAbsentData.DoctorId.ToString())
                    #endregion
                )).ToList();

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return DoctorAbsentResult;
        }

        /// <summary>
        /// To Modify Doctor Absent
        /// </summary>
        /// <param name="DoctorAbsentData"></param>
        /// <returns></returns>
        public async Task<bool> ModifyDoctorAbsent(DoctorAbsent DoctorAbsentData)
        {

            bool ModifyDoctorAbsentResult = false;
            // The @rUpdatedBy value is taken from CreatedBy. The absence is identified by
            // DoctorAbsentId, and its dates are not sent.
            try
            {

                //Execute the stored procedure
                ModifyDoctorAbsentResult = Convert.ToBoolean(await clConnObj.ExecuteSQLScalarAsync(_ModifyDoctorAbsent, CommandType.StoredProcedure,
                    #region Parameters List
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, DoctorAbsentData.Reason),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, DoctorAbsentData.DoctorAbsentId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedBy", SqlDbType.BigInt, DoctorAbsentData.CreatedBy.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, DoctorAbsentData.DoctorId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, DoctorAbsentData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DoctorAbsentData.OrgId.ToString())
                    #endregion
                    ));

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return ModifyDoctorAbsentResult;
        }

        /// <summary>
        /// To Check If Doctor ClinicHour Exisits
        /// </summary>
        /// <param name="DoctorClinicHourData"></param>
        /// <returns></returns>
        public async Task<bool> CheckIfDoctorClinicHourExisits(DoctorClinicHour DoctorClinicHourData)
        {
            List<DoctorClinicHour> DoctorClinicHourResult = new List<DoctorClinicHour>();
            bool BooleanResult = false;
            string StartTime = string.Empty;
            string EndTime = string.Empty;
            // The times are converted with ToString and typed as Time. The doctor id is sent as
            // @rDoctorEmployeeId together with the day id.
            try
            {
                //Procedure to call
                StartTime = DoctorClinicHourData.StartTime.ToString();
                EndTime = DoctorClinicHourData.EndTime.ToString();
                DoctorClinicHourResult = (await clConnObj.ExecuteSQLAsync<DoctorClinicHour>("sCwb.pDoctorHourSetupGet", CommandType.StoredProcedure,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rStartTime", SqlDbType.Time, StartTime),
                    clConnObj.GetSqlParam("@rEndTime", SqlDbType.Time, EndTime),
                    clConnObj.GetSqlParam("@rDayId", SqlDbType.BigInt, DoctorClinicHourData.DayId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, DoctorClinicHourData.DoctorId.ToString())
                    #endregion
                    )).ToList();


                // True when the procedure returns at least one clinic-hour row for that day and
                // time window.
                if (DoctorClinicHourResult != null && DoctorClinicHourResult.Count > 0)
                {
                    BooleanResult = true;
                }

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return BooleanResult;

        }

        /// <summary>
        /// To Create Doctor ClinicHour
        /// </summary>
        /// <param name="DoctorClinicHourDataList"></param>
        /// <returns></returns>
        public async Task<bool> CreateDoctorClinicHour(List<DoctorClinicHour> DoctorClinicHourDataList)
        {

            bool CreateDoctorClinicHourResult = false;
            try
            {
                // Walks the list in order and inserts only items whose DoctorClinicHourId is 0;
                // the rest are skipped without a call. For example, the list new, existing, new
                // makes two calls, and the second call's result is returned. A list with no new
                // items returns false.
                foreach (DoctorClinicHour DoctorClinicHourData in DoctorClinicHourDataList)
                {
                    if (DoctorClinicHourData.DoctorClinicHourId == 0)
                    {
                        CreateDoctorClinicHourResult = Convert.ToBoolean(await clConnObj.ExecuteSQLScalarAsync(_CreateDoctorClinicHour, CommandType.StoredProcedure,
                    #region Parameters List
                    clConnObj.GetSqlParam("@rStartTime", SqlDbType.Time, DoctorClinicHourData.StartTime.ToString()),
                    clConnObj.GetSqlParam("@rEndTime", SqlDbType.Time, DoctorClinicHourData.EndTime.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, DoctorClinicHourData.CreatedBy.ToString()),
                    clConnObj.GetSqlParam("@rDayId", SqlDbType.BigInt, DoctorClinicHourData.DayId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DoctorClinicHourData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorHourTypeId", SqlDbType.Int, DoctorClinicHourData.DoctorHourTypeId.ToString()),
                    clConnObj.GetSqlParam("@rConsultationDurationMinute", SqlDbType.Int, DoctorClinicHourData.ConsultationDuration.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, DoctorClinicHourData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, DoctorClinicHourData.DoctorId.ToString())
                    #endregion
                    ));
                        // Stops at the first insert that converts to false. Earlier inserts
                        // remain, and later items are never sent.
                        if (!CreateDoctorClinicHourResult)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return CreateDoctorClinicHourResult;
        }

        /// <summary>
        /// To Get Doctor ClinicHour
        /// </summary>
        /// <param name="DoctorClinicHourData"></param>
        /// <returns></returns>
        public async Task<List<DoctorClinicHour>> GetDoctorClinicHour(DoctorClinicHour DoctorClinicHourData)
        {
            List<DoctorClinicHour> DoctorDetailsResult = new List<DoctorClinicHour>();
            long DoctorId = 0;
            int SpecialityId = 0;
            int DepartmentId = 0;
            int DayId = 0;
            // Copies the filters from the argument: speciality, department, day and doctor
            // employee id. The same hour procedure is then called with these filters instead of
            // times, and every row it returns goes back as a list.
            try
            {
                //Procedure to call
                DoctorId = DoctorClinicHourData.DoctorId;
                SpecialityId = DoctorClinicHourData.SpecialityId;
                DepartmentId = DoctorClinicHourData.DepartmentId;
                DayId = DoctorClinicHourData.DayId;

                DoctorDetailsResult = (await clConnObj.ExecuteSQLAsync<DoctorClinicHour>("sCwb.pDoctorHourSetupGet", CommandType.StoredProcedure,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rSpecialityId", SqlDbType.Int, SpecialityId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rDayId", SqlDbType.BigInt, DayId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, DoctorId.ToString())
                    #endregion
                    )).ToList();

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return DoctorDetailsResult;
        }

        /// <summary>
        /// To Modify Doctor ClinicHour
        /// </summary>
        /// <param name="DoctorClinicHourData"></param>
        /// <returns></returns>
        public async Task<bool> ModifyDoctorClinicHour(DoctorClinicHour DoctorClinicHourData)
        {

            bool ModifyDoctorClinicHourResult = false;
            // Only the consultation duration, the obsolete flag and the updating user are sent
            // with the row id. Times, day and doctor stay as stored.
            try
            {
                //Execute the stored procedure
                ModifyDoctorClinicHourResult = Convert.ToBoolean(await clConnObj.ExecuteSQLScalarAsync(_ModifyDoctorClinicHour, CommandType.StoredProcedure,
                    #region Parameters List
                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, DoctorClinicHourData.UpdatedBy.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, DoctorClinicHourData.DoctorClinicHourId.ToString()),
                    clConnObj.GetSqlParam("@rConsultationDurationMinute", SqlDbType.Int, DoctorClinicHourData.ConsultationDuration.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, DoctorClinicHourData.IsObsolete.ToString())
                    #endregion
                    ));

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return ModifyDoctorClinicHourResult;
        }

    }

}
