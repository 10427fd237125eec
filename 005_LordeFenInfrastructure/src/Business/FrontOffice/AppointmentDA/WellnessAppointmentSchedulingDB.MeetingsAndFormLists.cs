/*
 * Saves and deletes meeting account rows through stored procedures, and loads the three lookup
 * lists an appointment form needs in one batched text query. Each method builds typed SQL
 * parameters with clConnObj, awaits one database round trip, logs any exception through Serilog
 * and rethrows it, so callers still see the failure. The two meeting methods return the
 * procedure's scalar as a long. GetAppointmentFormLists maps three result sets, in order, onto
 * doctors, visit purposes and genders.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using Serilog;


namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class WellnessAppointmentSchedulingDB
    {
        /// <summary>
        /// Sends every account field to the add procedure and returns its scalar converted to long.
        /// The creating user's id comes from SecuritySession rather than from the passed object.
        /// </summary>
        public async Task<long> CreateMeeting(MeetingAccount AppointmentDataObject)
        {
            long result = 0;
            string myStoredProcedure = "[sCommon].[pMeetingAccountAdd]";
            try
            {
                // Convert.ToInt64 turns a null scalar into 0.
                result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(myStoredProcedure, CommandType.StoredProcedure,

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
                 clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())));
            }
            catch (Exception ex)
            {
                // Logging before the bare throw records the error here, and the bare throw keeps
                // the original stack trace for the caller.
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }


        /// <summary>
        /// Sends only the account id, as an Int parameter, and returns the procedure's scalar
        /// converted the same way as in CreateMeeting.
        /// </summary>
        public async Task<long> DeleteMeetingAccount(int AccountId)
        {
            long result = 0;
            string myStoredProcedure = "[sCommon].[pMeetingAccountDelete]";
            try
            {
                result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(myStoredProcedure, CommandType.StoredProcedure,                 
                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, AccountId.ToString())));                   
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// The same IsObsolate flag filters both the purpose and the gender lists. OrgId narrows
        /// only the purposes, and StoreLocationId narrows only the doctors.
        /// </summary>
        public async Task<AppointmentFormLists> GetAppointmentFormLists(int StoreLocationId, bool IsObsolate, int OrgId)
        {
            AppointmentFormLists FormLists = new AppointmentFormLists();
            try
            {
                // Keep these items in the same order as the three SELECT statements below. The
                // first result set becomes DoctorList objects under Object1, and the second and
                // third become id/title pairs under Object2 and Object3.
                var t_MapItems = new List<MapItem>()
                {
                    new MapItem(typeof(DoctorList), "ToList", "Object1"), //0
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object2"), //1 
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object3"), //2 
                };

                var myStoredProcedure = "";
                // If the prefix is null or empty, the name is "First Last"; otherwise it is
                // "Prefix First Last". Under SQL Server's default null concatenation, a null first
                // or last name makes the whole string null, and ISNULL turns that into an empty
                // string. Only wellness doctors linked to the given sub-location with StatusId 7
                // are returned.
                myStoredProcedure += "select d.EmployeeId,  ISNULL(CASE " +
                                     " WHEN e.EmployeePrefix IS NULL OR e.EmployeePrefix = '' " +
                                     " THEN e.FirstName + ' ' + e.LastName ELSE   e.EmployeePrefix + ' ' + e.FirstName + ' ' + e.LastName END,    '') AS Name " +
                                     " from sCwb.tDoctorMaster d " +
                                     " inner join sHrm.tEmployeeMaster e on d.EmployeeId = e.Id " +
                                     " inner join sCwb.tDoctorStoreLocation S on d.EmployeeId = S.EmployeeId " +
                                     " where S.SubLocationId = @rStoreLocationId and e.StatusId = 7 and d.IsWellness = 1";

                // Each appended statement begins with a space, so the joined batch does not run
                // keywords together.
                myStoredProcedure += " select Id,Title from sWellness.tWellnessVisitPurposeMaster " +
                                     " where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                myStoredProcedure += " select Id,Title from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";


                // All three statements run as one text batch with one shared parameter set. The
                // returned object exposes each result set under the name given in its map item.
                dynamic dynamicTables = await clConnObj.ExecuteQueryMultipleAsync(myStoredProcedure, CommandType.Text, t_MapItems,
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolate.ToString()),                    
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                );
                dynamic dynamicTable0 = dynamicTables.Object1;
                dynamic dynamicTable1 = dynamicTables.Object2;
                dynamic dynamicTable2 = dynamicTables.Object3;

               

                // Each list is created before its loop, so an empty result set gives an empty list
                // rather than null.
                FormLists.Doctors = new List<DoctorList>();
                foreach (dynamic dynamicTableRow in dynamicTable0)
                {
                    // Row members are bound at run time. A column whose type cannot convert to the
                    // target property fails here, not at compile time.
                    FormLists.Doctors.Add(new DoctorList
                    {
                        EmployeeId = dynamicTableRow.EmployeeId,                        
                        Name = dynamicTableRow.Name,                        
                    });
                }

                FormLists.PurposeList = new List<CommonIDTitle<int, string>>();
                foreach (dynamic dynamicTableRow in dynamicTable1)
                {
                    FormLists.PurposeList.Add(new CommonIDTitle<int, string>
                    {
                        Id = dynamicTableRow.Id,
                        Title = dynamicTableRow.Title,
                        IsDefault = dynamicTableRow.IsDefault
                    });
                }

                FormLists.GenderList = new List<CommonIDTitle<int, string>>();
                foreach (dynamic dynamicTableRow in dynamicTable2)
                {
                    FormLists.GenderList.Add(new CommonIDTitle<int, string>
                    {
                        Id = dynamicTableRow.Id,
                        Title = dynamicTableRow.Title
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // Reached only when every result set mapped without an exception.
            return FormLists;
        }
    }
}
