/*
 * Wraps visiting-doctor schedule operations in VisitingDoctorMasterList or
 * VisitingDoctorOtherDetailList results carrying a StatusCode and StatusMessage: 1 for success, 3
 * for no record, -1 for a caught exception, and procedure-specific codes such as -100 and -501.
 * Listing calls a stored procedure directly, while lookup by id, create and delete delegate to a
 * VendorCategoryMasterDB obtained through _Common and translate its return value into a status.
 * None of the methods rethrow; every failure is logged and reported through the status fields.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class VisitingDoctorMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public VisitingDoctorMasterDB(IOptions<ConnectionStrings> _strConnectionString,
           IOptions<AppSettings> _appSettingProperties)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn, so the seven GetSqlParam calls and the execute call in
        /// GetVisitingDoctorList use separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Also rebuilt on every read from the same connection settings; the delegating methods
        /// below each read it once.
        /// </summary>
        public VendorCategoryMasterDB _Common
        {
            get
            {
                return new VendorCategoryMasterDB(strConnectionString);
            }
        }

        /// <summary>
        /// Searches visiting doctors by the entity's name, speciality, location and id fields
        /// within the session organisation.
        /// </summary>
        public async Task<VisitingDoctorMasterList> GetVisitingDoctorList(LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor VisitingDoctorMasterEntity)
        {
            var VisitingDoctorMasterList = new VisitingDoctorMasterList();
            List<LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor> VisitingDoctorMasterEntityList = new List<LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor>();
            try
            {
                // Name and speciality filters are passed as given, null included, unlike
                // GetVisitingDoctorListById which blanks them first; OrgId comes from the
                // signed-in session, not from the entity.
                SqlParameter[] paraMeters = new SqlParameter[]
                {

                    clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, VisitingDoctorMasterEntity.FirstName),
                    clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, VisitingDoctorMasterEntity.MiddleName),
                    clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, VisitingDoctorMasterEntity.LastName),
                    clConnObj.GetSqlParam("@rSpeciality", SqlDbType.VarChar,VisitingDoctorMasterEntity.Speciality),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,VisitingDoctorMasterEntity.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,VisitingDoctorMasterEntity.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),
            };

                VisitingDoctorMasterEntityList = (await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor>("sAppointment.pVisitingDoctorMasterGet", CommandType.StoredProcedure, paraMeters)).ToList();
                // ToList returns a list even for zero rows, so this branch is taken on every
                // successful call and an empty search reports status 1 with an empty
                // VisitingDoctorMasterListOut.
                if (VisitingDoctorMasterEntityList != null)
                {
                    VisitingDoctorMasterList.StatusCode = 1;
                    VisitingDoctorMasterList.StatusMessage = "Success";
                    VisitingDoctorMasterList.VisitingDoctorMasterListOut = VisitingDoctorMasterEntityList;
                }
                else if (VisitingDoctorMasterEntityList == null || VisitingDoctorMasterEntityList.Count <= 0)
                {
                    VisitingDoctorMasterList.StatusCode = 3;
                    VisitingDoctorMasterList.StatusMessage = "No Record Found";
                    return VisitingDoctorMasterList;
                }

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                VisitingDoctorMasterList.StatusCode = -1;
                VisitingDoctorMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return VisitingDoctorMasterList;
            }


            return VisitingDoctorMasterList;
        }

        public async Task<VisitingDoctorMasterList> GetVisitingDoctorListById(LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor VisitingDoctorMasterEntity)
        {
            var VisitingDoctorMasterList = new VisitingDoctorMasterList();
            List<LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor> VisitingDoctorMasterEntityList = new List<LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor>();
            LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor VisitingDoctorList = new LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor();


            try
            {
                // Null name and speciality fields are replaced with empty strings on the caller's
                // own entity before it is handed on, so the caller sees these changes after the
                // call.
                VisitingDoctorMasterEntity.FirstName = VisitingDoctorMasterEntity.FirstName ?? "";
                VisitingDoctorMasterEntity.LastName = VisitingDoctorMasterEntity.LastName ?? "";
                VisitingDoctorMasterEntity.MiddleName = VisitingDoctorMasterEntity.MiddleName ?? "";
                VisitingDoctorMasterEntity.Speciality = VisitingDoctorMasterEntity.Speciality ?? "";
                VisitingDoctorList = await _Common.GetVisitingDoctorListById(VisitingDoctorMasterEntity);

                // The single record from _Common is wrapped in a one-item list so the result has
                // the same shape as GetVisitingDoctorList.
                VisitingDoctorMasterEntityList.Add(VisitingDoctorList);
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                VisitingDoctorMasterList.StatusCode = -1;
                VisitingDoctorMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return VisitingDoctorMasterList;
            }
            // The list is never null at this point, so any call that reaches here reports status
            // 1.
            if (VisitingDoctorMasterEntityList != null)
            {
                VisitingDoctorMasterList.StatusCode = 1;
                VisitingDoctorMasterList.StatusMessage = "Success";
                VisitingDoctorMasterList.VisitingDoctorMasterListOut = VisitingDoctorMasterEntityList;
            }
            else if (VisitingDoctorMasterEntityList == null || VisitingDoctorMasterEntityList.Count <= 0)
            {
                VisitingDoctorMasterList.StatusCode = 3;
                VisitingDoctorMasterList.StatusMessage = "No Record Found";
                return VisitingDoctorMasterList;
            }
            return VisitingDoctorMasterList;
        }
        /// <summary>
        /// Saves a visiting doctor together with the visit slots held in its VisitingDoctorList.
        /// </summary>
        public async Task<VisitingDoctorMasterList> CreateVisitingDoctor(LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor VisitingDoctorMasterEntity)
        {
            long Result = 0;

            var VisitingDoctorMasterList = new VisitingDoctorMasterList();
            List<LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor> VisitingDoctorMasterEntityList = new List<LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor>();
            try
            {
                // Copies only the schedule fields the create call needs from each child entry into
                // a new VisitingDoctor; a null VisitingDoctorList throws here and ends in the -1
                // status.
                foreach (var VisitingDoctorList  in VisitingDoctorMasterEntity.VisitingDoctorList)
                {
                    LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor VisitingDoctor = new LordeFen.Core.Business.FrontOfficeBE.VisitingDoctor();
                    VisitingDoctor.Id = VisitingDoctorList.Id;
                    VisitingDoctor.IsDeleted = VisitingDoctorList.IsDeleted;
                    // Any value Convert.ToDateTime cannot convert throws before _Common is called,
                    // so nothing is passed on for saving and the status becomes -1.
                    VisitingDoctor.FromTime = Convert.ToDateTime(VisitingDoctorList.FromTime);
                    VisitingDoctor.ToTime = Convert.ToDateTime(VisitingDoctorList.ToTime);
                    VisitingDoctor.orgId = VisitingDoctorList.orgId;
                    VisitingDoctor.VisingDay = VisitingDoctorList.VisingDay;
                    VisitingDoctor.VisingDayName = VisitingDoctorList.VisingDayName;
                    VisitingDoctor.VisitingDoctorId = VisitingDoctorList.VisitingDoctorId;

                    VisitingDoctorMasterEntityList.Add(VisitingDoctor);
                }
                // Passes the parent entity's orgId together with the parent and the copied
                // schedule rows; the returned long decides the status below.
                Result = await _Common.CreateVisitingDoctor(VisitingDoctorMasterEntity.orgId, VisitingDoctorMasterEntity,VisitingDoctorMasterEntityList);
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                VisitingDoctorMasterList.StatusCode = -1;
                VisitingDoctorMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return VisitingDoctorMasterList;
            }
            // A positive result is success and echoes the copied rows; -100 means the procedure
            // reported existing data; any other value, such as 0, returns the result with
            // StatusCode and StatusMessage not set by this method.
            if (Result > 0)
            {
                VisitingDoctorMasterList.StatusCode = 1;
                VisitingDoctorMasterList.StatusMessage = "Success";
                VisitingDoctorMasterList.VisitingDoctorMasterListOut = VisitingDoctorMasterEntityList;
            }
            else if (Result == -100)
            {
                VisitingDoctorMasterList.StatusCode = -100;
                VisitingDoctorMasterList.StatusMessage = "Data Already Exists";
                return VisitingDoctorMasterList;
            }
            return VisitingDoctorMasterList;
        }
        /// <summary>
        /// Deletes one visiting-doctor master record for the given organisation and reports the
        /// outcome as a status.
        /// </summary>
        public async Task<VisitingDoctorOtherDetailList> DeleteRecord(int VisitingDoctorMasterId, short OrgId)
        {
            int Result = 0;
            var VisitingDoctorOtherDetailList = new VisitingDoctorOtherDetailList();
            try
            {
                // _Common performs the delete; the int it returns is mapped to a status below.
                Result = await _Common.DeleteRecord(VisitingDoctorMasterId, OrgId);
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                VisitingDoctorOtherDetailList.StatusCode = -1;
                VisitingDoctorOtherDetailList.StatusMessage = "Request failure, please contact to system administrator.";
            }

            // Positive means deleted, -501 that the record is still referred to, 0 a failed
            // deletion; any other value leaves the status fields unset by this method.
            if (Result > 0)
            {
                VisitingDoctorOtherDetailList.StatusCode = 1;
                VisitingDoctorOtherDetailList.StatusMessage = "Success";

            }
            else if (Result == -501)
            {
                VisitingDoctorOtherDetailList.StatusCode = -501;
                VisitingDoctorOtherDetailList.StatusMessage = "Record referred cannot be deleted";

            }
            else if (Result == 0)
            {
                VisitingDoctorOtherDetailList.StatusCode = 0;
                VisitingDoctorOtherDetailList.StatusMessage = "Error on Deletion";

            }
            return VisitingDoctorOtherDetailList;
        }

    }
}
