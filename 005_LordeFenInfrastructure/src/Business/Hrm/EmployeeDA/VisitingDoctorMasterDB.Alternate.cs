/*
 * Wraps visiting-doctor reads, saves and deletes in status envelopes (VisitingDoctorMasterList or
 * VisitingDoctorOtherDetailList) that carry an HTTP-style StatusCode and a message. Listing calls
 * its stored procedure directly through clConn and takes the organisation from the current session
 * profile. Lookup by id, create and delete hand their work to VendorCategoryMasterDB through the
 * _Common property and translate its result. Exceptions are logged and turned into a BadRequest
 * envelope instead of being rethrown, so callers must read StatusCode to tell failure from
 * success.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.DataAccess;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class VisitingDoctorMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public VisitingDoctorMasterDB(IOptions<ConnectionStrings> _strConnectionString,IOptions<AppSettings> _appSettingProperties)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a new clConn on each read, so the parameter builders and the query call each
        /// work on a separate instance.
        /// </summary>
        private clConn clConnObj
        {

            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Also rebuilt on every access; each delegating method below reads it once, so each gets a
        /// fresh VendorCategoryMasterDB that uses the same connection options.
        /// </summary>
        public VendorCategoryMasterDB _Common
        {
            get { return new VendorCategoryMasterDB(strConnectionString); }
        }
        public async Task<VisitingDoctorMasterList> GetVisitingDoctorList(VisitingDoctor VisitingDoctorMasterEntity)
        {
            VisitingDoctorMasterList VisitingDoctorMasterList = new VisitingDoctorMasterList();
            List<VisitingDoctor> VisitingDoctorMasterEntityList = new List<VisitingDoctor>();
            try
            {
                // Ids are sent as strings because GetSqlParam takes text values, so an entity with
                // Id 5 and StoreLocationId 2 sends "5" and "2". Name and speciality are passed
                // unchanged, unlike GetVisitingDoctorListById, which blanks nulls first. The
                // organisation comes from SessionHelper's current user profile rather than from
                // the entity, so this call needs a populated security session.
                VisitingDoctorMasterEntityList = (await clConnObj.ExecuteSQLAsync<VisitingDoctor>("sAppointment.pVisitingDoctorMasterGet", CommandType.StoredProcedure,
                new SqlParameter[] { clConnObj.GetSqlParam("@rFirstName", System.Data.SqlDbType.VarChar, VisitingDoctorMasterEntity.FirstName),
                                              clConnObj.GetSqlParam("@rMiddleName", System.Data.SqlDbType.VarChar, VisitingDoctorMasterEntity.MiddleName),
                                              clConnObj.GetSqlParam("@rLastName",  System.Data.SqlDbType.VarChar,VisitingDoctorMasterEntity.LastName),
                                               clConnObj.GetSqlParam("@rSpeciality",  System.Data.SqlDbType.VarChar,VisitingDoctorMasterEntity.Speciality),
                                               clConnObj.GetSqlParam("@rStoreLocationId",  System.Data.SqlDbType.Int,VisitingDoctorMasterEntity.StoreLocationId.ToString()),
                                               clConnObj.GetSqlParam("@rId",  System.Data.SqlDbType.Int,VisitingDoctorMasterEntity.Id.ToString()),
                                              clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
                if (VisitingDoctorMasterEntityList != null)
                {
                    VisitingDoctorMasterList.StatusCode = (int)HttpStatusCodes.ReturnSuccess;
                    VisitingDoctorMasterList.StatusMessage = "Success";
                    VisitingDoctorMasterList.VisitingDoctorMasterListOut = VisitingDoctorMasterEntityList;
                }
                else if (VisitingDoctorMasterEntityList == null || VisitingDoctorMasterEntityList.Count <= 0)
                {
                    VisitingDoctorMasterList.StatusCode = (int)HttpStatusCodes.NoContent;
                    VisitingDoctorMasterList.StatusMessage = "No Record Found";
                    return VisitingDoctorMasterList;
                }
            }
            catch (Exception dt)
            {
                // The exception is logged and swallowed; the caller gets BadRequest with a generic
                // message and no list.
                Log.Error(dt, dt.Message);
                VisitingDoctorMasterList.StatusCode = (int)HttpStatusCodes.BadRequest;
                VisitingDoctorMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return VisitingDoctorMasterList;
            }
            return VisitingDoctorMasterList;
        }
        public async Task<VisitingDoctorMasterList> GetVisitingDoctorListById(VisitingDoctor VisitingDoctorMasterEntity)
        {
            VisitingDoctorMasterList VisitingDoctorMasterList = new VisitingDoctorMasterList();
            List<VisitingDoctor> VisitingDoctorMasterEntityList = new List<VisitingDoctor>();
            VisitingDoctor VisitingDoctorTest = new VisitingDoctor();
            try
            {

                // Null name and speciality fields are replaced with empty strings on the caller's
                // own entity before the call is delegated, so the caller still sees these changes
                // afterwards.
                VisitingDoctorMasterEntity.FirstName = VisitingDoctorMasterEntity.FirstName ?? "";
                VisitingDoctorMasterEntity.LastName = VisitingDoctorMasterEntity.LastName ?? "";
                VisitingDoctorMasterEntity.MiddleName = VisitingDoctorMasterEntity.MiddleName ?? "";
                VisitingDoctorMasterEntity.Speciality = VisitingDoctorMasterEntity.Speciality ?? "";
                // The helper returns a single VisitingDoctor, which is wrapped in a one-item list
                // so the result has the same envelope shape as GetVisitingDoctorList.
                VisitingDoctorTest = await _Common.GetVisitingDoctorListById(VisitingDoctorMasterEntity);
                VisitingDoctorMasterEntityList.Add(VisitingDoctorTest); 
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
                VisitingDoctorMasterList.StatusCode = (int)HttpStatusCodes.BadRequest;
                VisitingDoctorMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return VisitingDoctorMasterList;
            }
            if (VisitingDoctorMasterEntityList != null)
            {
                VisitingDoctorMasterList.StatusCode = (int)HttpStatusCodes.ReturnSuccess;
                VisitingDoctorMasterList.StatusMessage = "Success";
                VisitingDoctorMasterList.VisitingDoctorMasterListOut = VisitingDoctorMasterEntityList;
            }
            else if (VisitingDoctorMasterEntityList.Count <= 0)
            {
                VisitingDoctorMasterList.StatusCode = (int)HttpStatusCodes.NoContent;
                VisitingDoctorMasterList.StatusMessage = "No Record Found";
                return VisitingDoctorMasterList;
            }
            return VisitingDoctorMasterList;
        }
        public async Task<VisitingDoctorMasterList> CreateVisitingDoctor(VisitingDoctor VisitingDoctorMasterEntity)
        {
            long Result = 0;
            VisitingDoctorMasterList VisitingDoctorMasterList = new VisitingDoctorMasterList();
            List<VisitingDoctor> VisitingDoctorMasterEntityList = new List<VisitingDoctor>();
            try
            {
                // Each schedule row in VisitingDoctorList is copied into a new VisitingDoctor that
                // carries only the slot fields (id, delete flag, times, org, day and doctor id).
                // The converted list is then passed alongside the parent entity.
                foreach (VisitingDoctorList item in VisitingDoctorMasterEntity.VisitingDoctorList)
                {
                     VisitingDoctor VisitingDoctorList = new VisitingDoctor();
                    VisitingDoctorList.Id = item.Id;
                    VisitingDoctorList.IsDeleted = item.IsDeleted;
                    // Convert.ToDateTime turns the incoming FromTime and ToTime into DateTime
                    // values; a value it cannot convert throws and ends in the BadRequest branch.
                    VisitingDoctorList.FromTime =Convert.ToDateTime(item.FromTime);
                    VisitingDoctorList.ToTime =Convert.ToDateTime(item.ToTime);
                    VisitingDoctorList.orgId = item.orgId;
                    VisitingDoctorList.VisingDay = item.VisingDay;
                    VisitingDoctorList.VisingDayName = item.VisingDayName;
                    VisitingDoctorList.VisitingDoctorId= item.VisitingDoctorId;
                    VisitingDoctorMasterEntityList.Add(VisitingDoctorList);
                }
                // The organisation passed here is the one on the entity itself, not the session
                // value that GetVisitingDoctorList uses.
                Result = await _Common.CreateVisitingDoctor(VisitingDoctorMasterEntity.orgId, VisitingDoctorMasterEntity, VisitingDoctorMasterEntityList);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
                VisitingDoctorMasterList.StatusCode = (int)HttpStatusCodes.BadRequest;
                VisitingDoctorMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return VisitingDoctorMasterList;
            }
            // A result above zero means the save succeeded and returns the rebuilt schedule rows,
            // while -100 maps to AlreadyExits. For example, a result of 12 gives ReturnSuccess,
            // and -100 gives "Data Already Exists".
            if (Result > 0)
            {
                VisitingDoctorMasterList.StatusCode = (int)HttpStatusCodes.ReturnSuccess;
                VisitingDoctorMasterList.StatusMessage = "Success";
                VisitingDoctorMasterList.VisitingDoctorMasterListOut = VisitingDoctorMasterEntityList;
            }
            else if (Result == -100)
            {
                VisitingDoctorMasterList.StatusCode = (int)HttpStatusCodes.AlreadyExits;
                VisitingDoctorMasterList.StatusMessage = "Data Already Exists";
                return VisitingDoctorMasterList;
            }
            return VisitingDoctorMasterList;
        }

        public async Task<VisitingDoctorOtherDetailList> DeleteRecord(int VisitingDoctorMasterId, short OrgId)
        {
            int Result = 0;
            VisitingDoctorOtherDetailList VisitingDoctorOtherDetailList = new VisitingDoctorOtherDetailList();
            try
            {
                // Delegates the removal to VendorCategoryMasterDB, which returns an int that the
                // branches below map to a status.
                Result = await _Common.DeleteRecord(VisitingDoctorMasterId, OrgId);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
                VisitingDoctorOtherDetailList.StatusCode = (int)HttpStatusCodes.BadRequest;
                VisitingDoctorOtherDetailList.StatusMessage = "Request failure, please contact to system administrator.";
            }
            // A positive result gives Success, -501 maps to RecordReferred ("cannot be deleted"),
            // and 0 maps to ErrorDeletingRecord.
            if (Result > 0)
            {
                VisitingDoctorOtherDetailList.StatusCode = (int)HttpStatusCodes.ReturnSuccess;
                VisitingDoctorOtherDetailList.StatusMessage = "Success";
            }
            else if (Result == -501)
            {
                VisitingDoctorOtherDetailList.StatusCode = (int)HttpStatusCodes.RecordReferred;
                VisitingDoctorOtherDetailList.StatusMessage = "Record referred cannot be deleted";
            }
            else if (Result == 0)
            {
                VisitingDoctorOtherDetailList.StatusCode = (int)HttpStatusCodes.ErrorDeletingRecord;
                VisitingDoctorOtherDetailList.StatusMessage = "Error on Deletion";
            }
            return VisitingDoctorOtherDetailList;
        }
    }
}
