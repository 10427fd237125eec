/*
 * Reads and saves time slot setup records and lists doctors for a dropdown, all scoped to the
 * signed-in user's organisation and store location. Each method reads the org, store location and
 * user ids from the static session profile and sends them as SQL parameters, next to values taken
 * from the TimeSlotSetup model. Search and save return the raw DataSet from their stored
 * procedures, while the doctor list maps a text query to typed rows. Every failure is logged and
 * rethrown unchanged, so callers still see the original exception.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class TimeSlotSetupDB
    {
        /// <summary>
        /// Injected connection settings, handed to every clConn built by clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public TimeSlotSetupDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn on every access, so each GetSqlParam call and each execute call
        /// below works on its own instance.
        /// </summary>
        private clConn clConnObj { get { return new clConn(this.strConnectionString); } }

        public async Task<List<CommonIDWellnessTitle>> LoadDoctorDropDownLists()
        {
            try
            {
                // The display name joins prefix, first, middle and last name. An empty prefix is
                // dropped, and a null middle name becomes empty, which leaves a double space ("Ann
                // Lee"). A null first or last name makes the whole concatenation NULL, which the
                // outer ISNULL turns into ''. Only doctors linked to the user's store sublocation
                // with StatusId 7 are returned, and a null IsWellness reads as 0.
                string strSQL = "select d.EmployeeId as Id," +
                                 " ISNULL(CASE " +
                                 " WHEN ISNULL(e.EmployeePrefix, '') = '' THEN e.FirstName + ' ' + ISNULL(e.MiddleName, '') + ' ' + e.LastName " +
                                 " ELSE " +
                                 " e.EmployeePrefix + ' ' + e.FirstName + ' ' + ISNULL(e.MiddleName, '') + ' ' + e.LastName " +
                                 " END" +
                                 " ,'') AS Title, " +

                                 " ISNULL(d.IsWellness, 0) as IsWellness " +
                                 " from sCwb.tDoctorMaster d inner join sHrm.tEmployeeMaster e on d.EmployeeId = e.Id" +
                                 " inner join sCwb.tDoctorStoreLocation S" +
                                 " on d.EmployeeId = S.EmployeeId" +
                                 " where S.SubLocationId = @rStoreLocationId and e.StatusId = 7";

                // The store location id goes in as text with a declared size of 4 for an Int
                // parameter.
                SqlParameter[] oSqlParameter =
                {
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                };

                // Materialises the rows into a list, so callers get a fully loaded result.
                var Results = (await clConnObj.ExecuteSQLAsync<CommonIDWellnessTitle>(strSQL, CommandType.Text, oSqlParameter)).ToList();

                return Results;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        public async Task<DataSet> SearchDatas(TimeSlotSetup timeSlotSetup)
        {
            // The empty DataSet is only a placeholder. A successful call replaces it, and a failed
            // call rethrows, so this empty value is never returned.
            DataSet Results = new DataSet();
            try
            {
                // Any dropdown id that is zero or negative is sent as "0". For example,
                // ddlSearchTypeId = -1 sends @rSourceTypeId = "0". A null Code or Title is sent as
                // an empty string.
                Results = await clConnObj.getDataSetAsync("[sAppointment].[pTimeSlotSetupGet]", CommandType.StoredProcedure, new[]
                {

                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),

                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),

                     (timeSlotSetup.ddlSearchTypeId > 0)
                            ? clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, timeSlotSetup.ddlSearchTypeId.ToString()) :
                              clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, "0"),

                     (timeSlotSetup.SetupDropDownListId > 0)
                            ? clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, timeSlotSetup.SetupDropDownListId.ToString()) :
                              clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, "0"),

                     (timeSlotSetup.ExaminationTypeDropDownListId > 0)
                            ? clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, timeSlotSetup.ExaminationTypeDropDownListId.ToString()) :
                              clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, "0"),

                    clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, timeSlotSetup.Code ?? ""),

                    clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar, timeSlotSetup.Title ?? ""),

                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, timeSlotSetup.IdHiddenField.ToString())




                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Results;
        }


        public async Task<DataSet> SaveDatas(TimeSlotSetup timeSlotSetup)
        {
            // Same placeholder pattern as in SearchDatas. Only the procedure's DataSet or an
            // exception reaches the caller.
            DataSet Results = new DataSet();
            try
            {
                Results = await clConnObj.getDataSetAsync("[sAppointment].[pTimeSlotSetupAdd]", CommandType.StoredProcedure, new[]
               {
                   clConnObj.GetSqlParam("@rOrgId",  SqlDbType.SmallInt,  LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",  SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId",  SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                      (timeSlotSetup.IdHiddenField > 0)
                            ? clConnObj.GetSqlParam("@rId", SqlDbType.Int, timeSlotSetup.IdHiddenField.ToString()) :
                              clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0"),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),

                     (timeSlotSetup.ddlSearchTypeId > 0)
                            ? clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, timeSlotSetup.ddlSearchTypeId.ToString()) :
                              clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, "0"),

                     (timeSlotSetup.SetupDropDownListId > 0)
                            ? clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, timeSlotSetup.SetupDropDownListId.ToString()) :
                              clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, "0"),

                     (timeSlotSetup.ExaminationTypeDropDownListId > 0)
                            ? clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, timeSlotSetup.ExaminationTypeDropDownListId.ToString()) :
                              clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, "0"),

                      (timeSlotSetup.DoctorEmployeeId > 0)
                            ? clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, timeSlotSetup.DoctorEmployeeId.ToString()) :
                              clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, "0"),

                    clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, timeSlotSetup.Code ?? ""),

                    clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar, timeSlotSetup.Title ?? ""),
                   
                    clConnObj.GetSqlParam("@rIsObsolete",   SqlDbType.NVarChar,timeSlotSetup.IsObsoleteCheckBox.ToString()??""),



               });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Results;
        }
    }
}
