/*
 * Stores, updates and lists visiting-doctor appointments through sAppointment stored procedures.
 * Each method packs fields of a VisitingDoctorAppointmentScheduling into SqlParameters using a
 * clConn built fresh on every clConnObj read, runs one procedure, and logs then rethrows any
 * exception. Both create methods call the same add procedure, but with different parameter sets
 * and date formats. The two list methods also share one procedure and differ in column mappings
 * and input handling: GetAppointmentSchedulingList fills in missing dates and names, while
 * GetTodayAppointmentDetails passes the caller's values through unchanged.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public class VisitingDoctorAppointmentSchedulingDB
    {
        /// <summary>
        /// Every access builds a new clConn from the injected options, so each parameter and each
        /// execute call in a method works on a separate instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Connection-string options, held only so clConnObj can construct clConn on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public VisitingDoctorAppointmentSchedulingDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// The full add sends slot times and OtherName along with the patient, doctor and referral
        /// ids. AppointmentDate.Value throws InvalidOperationException when the date is null. The
        /// date and times go through parameterless ToString, so their text follows the current
        /// culture rather than a fixed pattern.
        /// </summary>
        public async Task<long> CreateAppointmentScheduling(VisitingDoctorAppointmentScheduling AppointmentSchedulingData)
        {
            long result = 0;
            string strSPName = "sAppointment.pVistingDoctorAppointmentSchedulingAdd";
            try
            {
                result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,AppointmentSchedulingData.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,AppointmentSchedulingData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rPatientSourceId",SqlDbType.BigInt,AppointmentSchedulingData.PatientSourceId.ToString()),
                        clConnObj.GetSqlParam("@rPatientSourceTypeId",SqlDbType.Int,AppointmentSchedulingData.PatientSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rAppointmentDate",SqlDbType.Date,AppointmentSchedulingData.AppointmentDate.Value.ToString()),
                        clConnObj.GetSqlParam("@rDoctorId",SqlDbType.BigInt,AppointmentSchedulingData.DoctorId.ToString()),
                        clConnObj.GetSqlParam("@rFromTime",SqlDbType.Time,AppointmentSchedulingData.FromTime.ToString()),
                        clConnObj.GetSqlParam("@rToTime",SqlDbType.Time,AppointmentSchedulingData.ToTime.ToString()),
                        clConnObj.GetSqlParam("@rIsRegister",SqlDbType.Bit,AppointmentSchedulingData.IsRegister.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,AppointmentSchedulingData.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,AppointmentSchedulingData.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rReferSourceId",SqlDbType.BigInt,AppointmentSchedulingData.ReferSourceId.ToString()),
                        clConnObj.GetSqlParam("@rReferSourceTypeId",SqlDbType.BigInt,AppointmentSchedulingData.ReferSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,AppointmentSchedulingData.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,AppointmentSchedulingData.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rOtherName",SqlDbType.VarChar, AppointmentSchedulingData.OtherName)
                           }));

            }
            catch (Exception ex)
            {
                // Logs the exception with its message through Serilog, then the bare throw
                // rethrows it with its original stack trace.
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }
        public async Task<long> CreateAppointmentSchedulingOPD(VisitingDoctorAppointmentScheduling AppointmentSchedulingData)
        {
            long result = 0;
            string strSPName = "sAppointment.pVistingDoctorAppointmentSchedulingAdd";
            try
            {
                // The parameter order differs from CreateAppointmentScheduling. This does not
                // matter, because SqlClient binds stored-procedure parameters by name.
                result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,AppointmentSchedulingData.Id.ToString()),
                        clConnObj.GetSqlParam("@rDoctorId",SqlDbType.BigInt,AppointmentSchedulingData.DoctorId.ToString()),
                        clConnObj.GetSqlParam("@rPatientSourceTypeId",SqlDbType.Int,AppointmentSchedulingData.PatientSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rPatientSourceId",SqlDbType.BigInt,AppointmentSchedulingData.PatientSourceId.ToString()),
                        clConnObj.GetSqlParam("@rReferSourceId",SqlDbType.BigInt,AppointmentSchedulingData.ReferSourceId.ToString()),
                        clConnObj.GetSqlParam("@rReferSourceTypeId",SqlDbType.BigInt,AppointmentSchedulingData.ReferSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,AppointmentSchedulingData.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,AppointmentSchedulingData.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,AppointmentSchedulingData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rAppointmentDate",SqlDbType.Date,AppointmentSchedulingData.AppointmentDate.Value.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rIsRegister",SqlDbType.Bit,AppointmentSchedulingData.IsRegister.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,AppointmentSchedulingData.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,AppointmentSchedulingData.CreatedUserId.ToString())
                           }));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }
        /// <summary>
        /// Resolves the appointment's Code to a numeric id with one scalar lookup. A null scalar
        /// converts to 0 through Convert.ToInt64.
        /// </summary>
        public async Task<long> EmployeeIdForAppointmentSchedulingGet(VisitingDoctorAppointmentScheduling AppointmentSchedulingData)
        {
            long result = 0;
            string strSPName = "sAppointment.pEmployeeIdForVisitAppointmentGet";
            try
            {
                // Code is the only value sent. Every other field of the argument is ignored.
                result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,AppointmentSchedulingData.Code)
                           }));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// The modify call identifies the appointment by Id and also sends AppointmentNumber as
        /// text. Unlike the add calls, it sends neither OrgId nor CreatedUserId.
        /// </summary>
        public async Task<long> UpdateAppointmentScheduling(VisitingDoctorAppointmentScheduling AppointmentSchedulingData)
        {
            long result = 0;
            string strSPName = "sAppointment.pVisitDoctorAppointmentSchedulingModify";
            try
            {
                // The date uses the yyyy-MM-dd pattern and the times use HH:mm:ss, a 24-hour
                // clock. For example, 2:30 PM goes out as 14:30:00.
                result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,AppointmentSchedulingData.Id.ToString()),
                        clConnObj.GetSqlParam("@rPatientSourceId",SqlDbType.BigInt,AppointmentSchedulingData.PatientSourceId.ToString()),
                        clConnObj.GetSqlParam("@rPatientSourceTypeId",SqlDbType.Int,AppointmentSchedulingData.PatientSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rAppointmentDate",SqlDbType.Date,AppointmentSchedulingData.AppointmentDate.Value.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rAppointmentNumber",SqlDbType.VarChar,AppointmentSchedulingData.AppointmentNumber.ToString()),
                        clConnObj.GetSqlParam("@rDoctorId",SqlDbType.BigInt,AppointmentSchedulingData.DoctorId.ToString()),
                        clConnObj.GetSqlParam("@rFromTime",SqlDbType.Time,AppointmentSchedulingData.FromTime.ToString("HH:mm:ss")),
                        clConnObj.GetSqlParam("@rToTime",SqlDbType.Time,AppointmentSchedulingData.ToTime.ToString("HH:mm:ss")),
                        clConnObj.GetSqlParam("@rIsRegister",SqlDbType.Bit,AppointmentSchedulingData.IsRegister.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,AppointmentSchedulingData.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,AppointmentSchedulingData.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,AppointmentSchedulingData.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rOtherName",SqlDbType.VarChar,AppointmentSchedulingData.OtherName)
                           }));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Lists appointments filtered by the given object; a null Code or EmployeeName is sent as
        /// an empty filter.
        /// </summary>
        public async Task<List<VisitingDoctorAppointmentScheduling>> GetAppointmentSchedulingList(VisitingDoctorAppointmentScheduling AppointmentSchedulingObject)
        {
            List<VisitingDoctorAppointmentScheduling> AppointmentSchedulingDataList = new List<VisitingDoctorAppointmentScheduling>();
            string strSPName = "sAppointment.pVisitDoctorAppointmentAppointmentListGet";
            try
            {
                // Keys follow the procedure's naming, matching @rPatientName and @rEmployeeCode.
                // Values are entity property names (EmployeeName, Code, MainTypeId).
                System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>()
                            {
                                { "PatientName", "EmployeeName" },
                                { "EmployeeCode", "Code" },
                                { "ExaminationTypeId", "MainTypeId" }
                            };
                // Registers the name pairs for VisitingDoctorAppointmentScheduling before the
                // query runs below.
                clConnObj.customMapper<VisitingDoctorAppointmentScheduling>(dict);

                // An unset FromDate (DateTime.MinValue) is sent as 1900-01-01, and an unset ToDate
                // as the current day from DateTime.Now. With both unset, the range runs from
                // 1900-01-01 to today; with only FromDate set, it runs from that date to today.
                AppointmentSchedulingDataList = (await clConnObj.ExecuteSQLAsync<VisitingDoctorAppointmentScheduling>(strSPName, CommandType.StoredProcedure,
                  new SqlParameter[] {

                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,AppointmentSchedulingObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,AppointmentSchedulingObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rFromDate",SqlDbType.Date,AppointmentSchedulingObject.FromDate == DateTime.MinValue ? "1900-01-01" : AppointmentSchedulingObject.FromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rToDate",SqlDbType.Date,AppointmentSchedulingObject.ToDate == DateTime.MinValue ? DateTime.Now.ToString("yyyy-MM-dd") :AppointmentSchedulingObject.ToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rEmployeeCode",SqlDbType.VarChar,(AppointmentSchedulingObject.Code ?? "")),
                        clConnObj.GetSqlParam("@rPatientName",SqlDbType.VarChar,(AppointmentSchedulingObject.EmployeeName ?? "")),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,AppointmentSchedulingObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,AppointmentSchedulingObject.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,AppointmentSchedulingObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorId",SqlDbType.BigInt,AppointmentSchedulingObject.DoctorId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,AppointmentSchedulingObject.EmployeeStoreLocationId.ToString()),
                    })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return AppointmentSchedulingDataList;
        }

        /// <summary>
        /// Uses the same list procedure with no defaulting. MinValue dates go out as 0001-01-01,
        /// and Code and EmployeeName must be non-null, because ToString is called on them directly.
        /// </summary>
        public async Task<List<VisitingDoctorAppointmentScheduling>> GetTodayAppointmentDetails(VisitingDoctorAppointmentScheduling AppointmentSchedulingObject)
        {
            List<VisitingDoctorAppointmentScheduling> AppointmentSchedulingDataList = new List<VisitingDoctorAppointmentScheduling>();
            string strSPName = "sAppointment.pVisitDoctorAppointmentAppointmentListGet";
            try
            {
                // The same name pairs as GetAppointmentSchedulingList, plus StatusName paired with
                // the Status property.
                System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>()
                            {
                                { "PatientName", "EmployeeName" },
                                { "StatusName", "Status" },
                                { "EmployeeCode", "Code" },
                                { "ExaminationTypeId", "MainTypeId" }
                            };
                clConnObj.customMapper<VisitingDoctorAppointmentScheduling>(dict);

                AppointmentSchedulingDataList = (await clConnObj.ExecuteSQLAsync<VisitingDoctorAppointmentScheduling>(strSPName, CommandType.StoredProcedure,
                  new SqlParameter[] {

                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,AppointmentSchedulingObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,AppointmentSchedulingObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rFromDate",SqlDbType.Date,AppointmentSchedulingObject.FromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rToDate",SqlDbType.Date,AppointmentSchedulingObject.ToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rEmployeeCode",SqlDbType.VarChar,AppointmentSchedulingObject.Code.ToString()),
                        clConnObj.GetSqlParam("@rPatientName",SqlDbType.VarChar,AppointmentSchedulingObject.EmployeeName.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,AppointmentSchedulingObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,AppointmentSchedulingObject.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,AppointmentSchedulingObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorId",SqlDbType.BigInt,AppointmentSchedulingObject.DoctorId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,AppointmentSchedulingObject.EmployeeStoreLocationId.ToString()),
                    })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return AppointmentSchedulingDataList;
        }

        /// <summary>
        /// Returns the first appointment row the examination procedure finds for the given source,
        /// setup, store location and organisation. PatientSourceId and PatientSourceTypeId are sent
        /// under the participant parameter names, and no customMapper pairs are registered here.
        /// </summary>
        public async Task<VisitingDoctorAppointmentScheduling> GetAppointmentSchedulingExaminationData(VisitingDoctorAppointmentScheduling AppointmentData)
        {
            VisitingDoctorAppointmentScheduling AppointmentSchedulingData = null;
            string strSPName = "sAppointment.pVisitAppointmentForExaminationGet";
            try
            {
                // FirstOrDefault keeps only the first row even when several appointments match,
                // and yields null when none do.
                AppointmentSchedulingData = (await clConnObj.ExecuteSQLAsync<VisitingDoctorAppointmentScheduling>(strSPName, CommandType.StoredProcedure,
                  new SqlParameter[] {

                        clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,AppointmentData.PatientSourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.BigInt,AppointmentData.PatientSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,AppointmentData.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rStorLocationId",SqlDbType.Int,AppointmentData.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,AppointmentData.OrgId.ToString())
                    })).FirstOrDefault();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // The local starts as null, so a query with no rows returns null, not an empty object.
            return AppointmentSchedulingData;
        }
    }
}
