/*
 * Reads and writes sick-leave requests, their attached documents and their status log through a
 * shared SQL helper, and fills the dropdown lists used on sick-leave screens. Most methods build
 * typed SQL parameters and call a stored procedure or inline query, returning a DataSet or a typed
 * list. Most of them catch and log errors and then return an empty result. A few return null or
 * rethrow instead. ChangeStatusSickLeaveRequest writes a log row through InsertSickLeaveLog after
 * a positive status result. ScheduleTipsSendMail loads scheduled mail rows, downloads each row's
 * attachments from blob storage into temporary files, sends the mail, deletes the files and
 * records an email log.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.AccommodationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.AccommodationDA
{
    public class SickLeaveRequestDB
    {
        /// <summary>
        /// Options handed to every clConn, Core.Helper, Core.Common.Common and SendAlertRecipient
        /// this class creates, so they all share the same connection settings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Read by the constructor for the storage connection and by ScheduleTipsSendMail for the
        /// default organisation id.
        /// </summary>
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appSetting;

        /// <summary>
        /// Static, so it is shared by every instance, and each new instance overwrites it with its
        /// own configuration value. DownloadAttachmentAsync parses this value.
        /// </summary>
        public static string StorageConnection { get; private set; }


        /// <summary>
        /// Both arguments are stored as given. The storage connection is read once here from
        /// "appSettings:StorageConnection", so a configuration change is seen only by instances
        /// built later.
        /// </summary>
        public SickLeaveRequestDB(IOptions<ConnectionStrings> strConnectionString, IConfiguration _configuration)
        {
            _strConnectionString = strConnectionString;
            configuration = _configuration;
            StorageConnection = configuration["appSettings:StorageConnection"];
        }

        /// <summary>
        /// Every access builds a new clConn. Each GetSqlParam call and each execute call below
        /// therefore works on its own clConn instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// Builds a new Core.Helper on every access. ScheduleTipsSendMail calls it once per
        /// schedule row.
        /// </summary>
        private Core.Helper helperObj
        {
            get
            {
                return new Core.Helper(_strConnectionString);
            }
        }

        /// <summary>
        /// Returns employees at the given store location whose job title matches the organisation's
        /// doctor title. Text is first name, a space and last name. On any error it logs and
        /// returns an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> BindDoctorDropDownList(int StoreLocationId, int OrgId)
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {
                // The doctor title is found by Code 'Doctor' under OrgId 1 and then mapped to the
                // caller's organisation through sCommon.fGetIntIdForOrg, so the caller's OrgId
                // does not need its own 'Doctor' row. The @rOrgId value is only the mapping
                // target.
                string sqlSP = "select Id as Value, em.FirstName + ' ' + em.LastName AS Text from sHrm.tEmployeeMaster em left join sHrm.tEmployeeJobDetail ej on em.Id = ej.EmployeeId where ej.EmployeeJobTitleId = (Select [sCommon].[fGetIntIdForOrg]((select id from sHrm.tEmployeeJobTitleMaster where Code like 'Doctor' AND OrgId =1),@rOrgId)) and EmployeeStoreLocationId = @rStoreLocationId";
                selectListItems = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlSP, CommandType.Text,
                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Lists validation request types that are not obsolete for one store location and
        /// organisation. The IsObsolete filter is sent as the string "False" in a Bit parameter.
        /// </summary>
        public async Task<List<SelectListItem>> BindValidationRequestTypeMaster(int StoreLocationId, int OrgId)
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {
                string sqlSP = "select Id as Value ,Name as Text from sSupport.tValidationRequestTypeMaster where IsObsolete=@rIsObsolete and StoreLocationId = @rStoreLocationId and OrgId = @rOrgId";
                var sqlParams = new[]
                {
          clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, StoreLocationId.ToString()),
          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
          clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
        };

                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                    sqlSP, CommandType.Text, sqlParams);

                selectListItems = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Reads every gender row with no filter. ISNULL turns a null Id or Title into an empty
        /// string before mapping to CommonIDTitle&lt;int, string&gt;.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> BindGenderDropDownList()
        {
            List<CommonIDTitle<int, string>> selectListItems = new List<CommonIDTitle<int, string>>();
            try
            {
                string sqlSP = "select ISNULL(convert(varchar,Id),'') as Id,ISNULL(Title, '') as Title from sCommon.tGenderMaster";
                selectListItems = (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sqlSP)).ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Returns the status rows of a single fixed status type as Value/Text pairs for the status
        /// filter.
        /// </summary>
        public async Task<List<SelectListItem>> LoadSickLeaveStatusDropDown()
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {
                string sqlSP = "select Id as Value ,Title as Text from sCommon.tStatusMaster where StatusTypeId=116";
                selectListItems = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlSP)).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }


        /// <summary>
        /// Runs the search procedure with every filter from the request object. Null strings are
        /// sent as empty strings. Numeric fields are sent as their ToString text. Dates pass
        /// through ConvertDateToString. On failure the logged error leaves an empty DataSet with no
        /// tables.
        /// </summary>
        public async Task<DataSet> SickLeaveRequestGet(SickLeaveRequest sickLeaveRequest)
        {

            DataSet ds = new DataSet();
            try
            {


                ds = await clConnObj.getDataSetAsync("sSupport.pSickLeaveRequestSearchGet", CommandType.StoredProcedure,
         clConnObj.GetSqlParam("@rRequestNo", SqlDbType.NVarChar, sickLeaveRequest.RequestNo ?? ""),
        clConnObj.GetSqlParam("@rSickLeaveStatusId", SqlDbType.SmallInt, sickLeaveRequest.SickLeaveStatusId.ToString()),
        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, sickLeaveRequest.EmployeeCode ?? ""),
        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, sickLeaveRequest.EmployeeName ?? ""),
        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, sickLeaveRequest.DepartmentId.ToString()),
        clConnObj.GetSqlParam("@rSickLeaveRequestId", SqlDbType.Int, sickLeaveRequest.SickLeaveRequestId.ToString()),
        clConnObj.GetSqlParam("@rActionFromDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(sickLeaveRequest.ActionFromDate)),
        clConnObj.GetSqlParam("@rActionToDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(sickLeaveRequest.ActionToDate)),
        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, sickLeaveRequest.UserId.ToString()),
        clConnObj.GetSqlParam("@rSourceType", SqlDbType.SmallInt, sickLeaveRequest.SourceType.ToString()),
        clConnObj.GetSqlParam("@rLoginEmployeeId", SqlDbType.BigInt, sickLeaveRequest.EmployeeId.ToString()),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, sickLeaveRequest.OrgId.ToString()),
        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, sickLeaveRequest.StoreLocationId.ToString()),
        clConnObj.GetSqlParam("@rValidationTypeId", SqlDbType.Int, sickLeaveRequest.ValidationTypeId.ToString()));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads one request by Id, scoped to organisation and store location. Whatever tables the
        /// procedure returns come back unchanged.
        /// </summary>
        public async Task<DataSet> SickLeaveRequestGetbyId(SickLeaveRequest sickLeaveRequest)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sSupport.pSickLeaveRequestGetbyId", CommandType.StoredProcedure,
        clConnObj.GetSqlParam("@rId", SqlDbType.Int, sickLeaveRequest.Id.ToString()),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, sickLeaveRequest.OrgId.ToString()),
        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, sickLeaveRequest.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;

        }

        /// <summary>
        /// Returns clinics that are not obsolete for one organisation and location, as a DataSet
        /// with Id and Title columns.
        /// </summary>
        public async Task<DataSet> MobLoadReferralHospitalLists(int OrgId, int LocationId)
        {
            DataSet ds = new DataSet();
            try
            {
                var sql = "select Id,Title from sCommon.tClinicMaster where IsObsolete = 0 AND OrgId = @rOrgId AND LocationId = @rLocationId";
                ds = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;

        }

        /// <summary>
        /// Same three parameters as SickLeaveRequestGetbyId, but calls the procedure that loads a
        /// request for editing.
        /// </summary>
        public async Task<DataSet> SickLeaveRequestUpdateGet(SickLeaveRequest sickLeaveRequest)
        {

            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sSupport.pSickLeaveRequestUpdateGet", CommandType.StoredProcedure,
        clConnObj.GetSqlParam("@rId", SqlDbType.Int, sickLeaveRequest.Id.ToString()),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, sickLeaveRequest.OrgId.ToString()),
        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, sickLeaveRequest.StoreLocationId.ToString()));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Asks the delete procedure to remove a request by Id within organisation and store
        /// location. Whatever result tables the procedure returns are passed back to the caller.
        /// </summary>
        public async Task<DataSet> SickLeaveRequestDelete(SickLeaveRequest sickLeaveRequest)
        {

            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sSupport.ptSickLeaveRequestDelete", CommandType.StoredProcedure,
        clConnObj.GetSqlParam("@rId", SqlDbType.Int, sickLeaveRequest.Id.ToString()),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, sickLeaveRequest.OrgId.ToString()),
        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, sickLeaveRequest.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return ds;
        }


        /// <summary>
        /// Removes a single document, keyed by its own Id and its parent request id. This method
        /// never touches organisation or store location.
        /// </summary>
        public async Task<DataSet> SickLeaveRequestDocumentDelete(SickLeaveRequestDocument sickLeaveRequest)
        {

            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sSupport.pSickLeaveRequestDocumentDelete", CommandType.StoredProcedure,
        clConnObj.GetSqlParam("@rId", SqlDbType.Int, sickLeaveRequest.Id.ToString()),
        clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.Int, sickLeaveRequest.SickLeaveReqId.ToString()));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return ds;
        }


        /// <summary>
        /// Saves a request and its document list in one procedure call. The documents go in as one
        /// XML string from getXml. SickLeaveRequestDocuments must not be null, or getXml throws.
        /// The catch below then logs the error and an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> SickLeaveRequestAddUpdate(SickLeaveRequest sickLeaveRequest)
        {

            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sSupport.pSickLeaveRequestAddUpdate", CommandType.StoredProcedure,
        clConnObj.GetSqlParam("@rId", SqlDbType.Int, sickLeaveRequest.Id.ToString()),
        clConnObj.GetSqlParam("@rDoctorId", SqlDbType.Int, sickLeaveRequest.DoctorId.ToString()),
        clConnObj.GetSqlParam("@rRequestFromDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(sickLeaveRequest.RequestFromDate)),
        clConnObj.GetSqlParam("@rRequestToDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(sickLeaveRequest.RequestToDate)),
        clConnObj.GetSqlParam("@rRequestDescription", SqlDbType.NVarChar, sickLeaveRequest.RequestDescription ?? ""),
        clConnObj.GetSqlParam("@rRequestRemark", SqlDbType.NVarChar, sickLeaveRequest.RequestRemark ?? ""),
        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, sickLeaveRequest.EmployeeId.ToString()),
        clConnObj.GetSqlParam("@rEmployeeIdLog", SqlDbType.BigInt, sickLeaveRequest.EmployeeIdLog.ToString()),
        clConnObj.GetSqlParam("@rSourceType", SqlDbType.BigInt, sickLeaveRequest.SourceType.ToString()),
        clConnObj.GetSqlParam("@rActionId", SqlDbType.SmallInt, sickLeaveRequest.ActionId.ToString()),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, sickLeaveRequest.OrgId.ToString()),
        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, sickLeaveRequest.StoreLocationId.ToString()),
        clConnObj.GetSqlParam("@rRequestDocumentXml", SqlDbType.NVarChar, getXml(sickLeaveRequest.SickLeaveRequestDocuments)),
        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, sickLeaveRequest.UserId.ToString()),
        clConnObj.GetSqlParam("@rValidationTypeId", SqlDbType.BigInt, sickLeaveRequest.ValidationTypeId.ToString()),
        clConnObj.GetSqlParam("@rReferralHospitalValue", SqlDbType.BigInt, sickLeaveRequest.ReferralHospitalValue.ToString()));




            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Returns the scalar the status procedure produces, or 0 when the call fails. A positive
        /// result is taken as the request id for the log entry.
        /// </summary>
        public async Task<int> ChangeStatusSickLeaveRequest(SickLeaveRequest sickLeaveRequest)
        {
            int statusCode = 0;

            try
            {


                var result = await clConnObj.ExecuteSQLScalarAsync("sSupport.pSickLeaveRequestChangeStatus", CommandType.StoredProcedure,
       clConnObj.GetSqlParam("@rId", SqlDbType.Int, sickLeaveRequest.Id.ToString()),
       clConnObj.GetSqlParam("@rActionId", SqlDbType.SmallInt, sickLeaveRequest.ActionId.ToString()),
       clConnObj.GetSqlParam("@rApproveFromDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(sickLeaveRequest.FromDate)),
       clConnObj.GetSqlParam("@rApproveToDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(sickLeaveRequest.ToDate)),
       clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, sickLeaveRequest.EmployeeId.ToString()),
       clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, sickLeaveRequest.DoctorId.ToString()),
       clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, sickLeaveRequest.OrgId.ToString()),
       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, sickLeaveRequest.StoreLocationId.ToString()),
       clConnObj.GetSqlParam("@rRemark", SqlDbType.Int, sickLeaveRequest.Remark.ToString()),
       clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, sickLeaveRequest.UserId.ToString()));
                // Convert.ToInt32 turns a null scalar into 0, so no log row is written. statusCode
                // is set here, before the log insert. If InsertSickLeaveLog then throws, the catch
                // logs it and the method still returns this value.
                statusCode = Convert.ToInt32(result);

                if (statusCode > 0)
                {
                    // Copies only the fields the log procedure needs. The returned id goes into
                    // SickLeaveRequestId, and the incoming Id is not used.
                    SickLeaveRequest SickLeaveData = new SickLeaveRequest();
                    SickLeaveData.SickLeaveRequestId = statusCode;
                    SickLeaveData.ActionId = sickLeaveRequest.ActionId;
                    SickLeaveData.FromDate = sickLeaveRequest.FromDate;
                    SickLeaveData.ToDate = sickLeaveRequest.ToDate;
                    SickLeaveData.EmployeeId = sickLeaveRequest.EmployeeId;
                    SickLeaveData.DoctorId = sickLeaveRequest.DoctorId;
                    SickLeaveData.UserId = sickLeaveRequest.UserId;
                    SickLeaveData.RequestRemark = sickLeaveRequest.RequestRemark;
                    SickLeaveData.SourceType = sickLeaveRequest.SourceType;
                    await InsertSickLeaveLog(SickLeaveData);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return statusCode;
        }


        /// <summary>
        /// Writes one log row. It has no try/catch, so a failure propagates to the caller;
        /// ChangeStatusSickLeaveRequest logs it. The remark is RequestRemark passed without a null
        /// substitute.
        /// </summary>
        public async Task InsertSickLeaveLog(SickLeaveRequest SickLeaveData)
        {


            await clConnObj.ExecuteDMLSQLAsync("sSupport.pSickLeaveRequestLogAdd", CommandType.StoredProcedure,
 clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.Int, SickLeaveData.SickLeaveRequestId),
clConnObj.GetSqlParam("@rActionId", SqlDbType.Int, (int)SickLeaveData.ActionId),
clConnObj.GetSqlParam("@rLeaveFrom", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(SickLeaveData.FromDate)),
 clConnObj.GetSqlParam("@rLeaveTo", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(SickLeaveData.ToDate)),
 clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, SickLeaveData.RequestRemark),
 clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, SickLeaveData.EmployeeId.ToString()),
 clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, SickLeaveData.DoctorId.ToString()),
 clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SickLeaveData.UserId.ToString()),
 clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, SickLeaveData.SourceType.ToString()));
        }

        /// <summary>
        /// Builds the document XML by string concatenation, one self-closing element per list
        /// entry, in list order.
        /// </summary>
        private string getXml(List<SickLeaveRequestDocument> SickLeaveRequestDocuments)
        {
            string str = string.Empty;
            // Example: one document with Id 5, SickLeaveReqId 12, FileName "a&b.pdf",
            // ConfigurationTypeId 1 and IsObsolete false gives
            // <SickLeaveRequestDocuments><SickLeaveRequestDocument Id='5' SickLeaveReqId='12'
            // FileName='a&amp;b.pdf' ConfigurationTypeId='1' IsObsolete='False'
            // /></SickLeaveRequestDocuments>. An empty list gives just the opening and closing
            // tags.
            str += "<SickLeaveRequestDocuments>";
            for (int i = 0; i < SickLeaveRequestDocuments.Count; i++)
            {
                str += "<SickLeaveRequestDocument Id='" + SickLeaveRequestDocuments[i].Id.ToString() + "'";
                str += " SickLeaveReqId='" + SickLeaveRequestDocuments[i].SickLeaveReqId.ToString() + "'";
                // Only FileName can hold free text, so only FileName is escaped.
                // SecurityElement.Escape replaces &, <, >, quotes and apostrophes, which keeps the
                // single-quoted attribute intact. The other fields are numbers or booleans.
                str += " FileName='" + System.Security.SecurityElement.Escape(SickLeaveRequestDocuments[i].FileName) + "'";
                str += " ConfigurationTypeId='" + SickLeaveRequestDocuments[i].ConfigurationTypeId.ToString() + "'";
                str += " IsObsolete='" + SickLeaveRequestDocuments[i].IsObsolete.ToString() + "'";
                str += " />";
            }
            str += "</SickLeaveRequestDocuments>";

            return str;
        }

        /// <summary>
        /// Uses the signed-in user's OrgId from SecuritySession, not a parameter. There is no
        /// try/catch, so database errors reach the caller. This overload of GetSqlParam also passes
        /// a size: 1 for the bit and 4 for the int.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadDropDownsDepartmentMaster()
        {
            var sql = " select Id ,Title  from sCommon.tOrganizationDepartmentMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
            var result = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sql, CommandType.Text,
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
            );
            return result.ToList();
        }


        /// <summary>
        /// Returns the documents DataSet for one request, or null after logging an error. Read and
        /// delete permission are always sent as false.
        /// </summary>
        public async Task<DataSet> GetSickLeaveDocuments(int SickLeaveReqId, int OrgId, string UploadConfiguration)
        {
            try
            {
                bool readPermission = false;
                bool deletePermission = false;
                string confVal;
                // Maps the upload setting to a code. "Local Drive" gives 1, "Different Drive"
                // gives 2, and any other text, including null or a different letter case, gives 3.
                if (UploadConfiguration == "Local Drive")
                {
                    confVal = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    confVal = "2";
                }
                else
                {
                    confVal = "3";
                }
                return await clConnObj.getDataSetAsync("sSupport.pSickLeaveDocumentsGet", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.Int, SickLeaveReqId.ToString()),
                     clConnObj.GetSqlParam("@rReadPermission", SqlDbType.Bit, readPermission.ToString()),
                   clConnObj.GetSqlParam("@rDeletePermission", SqlDbType.Bit, deletePermission.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                  clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, confVal.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Returns the request's log rows mapped to SickLeaveRequestLog. On error it returns null,
        /// not an empty list, so callers must check for null.
        /// </summary>
        public async Task<List<SickLeaveRequestLog>> GetSickLeaveLogs(SickLeaveRequestLog sickLeaveLog)
        {
            try
            {
                return (await clConnObj.ExecuteSQLAsync<SickLeaveRequestLog>("sSupport.pGetSickLeaveRequestLog", CommandType.StoredProcedure,
         clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.Int, sickLeaveLog.SickLeaveReqId.ToString()),
     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, sickLeaveLog.OrgId.ToString()),
     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, sickLeaveLog.StoreLocationId.ToString())
     )).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Same filters as SickLeaveRequestGet, without the action date range and with a month
        /// value added, for the dashboard procedure.
        /// </summary>
        public async Task<DataSet> SickLeaveRequestGetforDashboard(SickLeaveRequest sickLeaveRequest)
        {

            DataSet ds = new DataSet();
            try
            {


                ds = await clConnObj.getDataSetAsync("sSupport.Psickleaverequestsearchgetfordashboard", CommandType.StoredProcedure,
         clConnObj.GetSqlParam("@rRequestNo", SqlDbType.NVarChar, sickLeaveRequest.RequestNo ?? ""),
        clConnObj.GetSqlParam("@rSickLeaveStatusId", SqlDbType.SmallInt, sickLeaveRequest.SickLeaveStatusId.ToString()),
        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, sickLeaveRequest.EmployeeCode ?? ""),
        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, sickLeaveRequest.EmployeeName ?? ""),
        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, sickLeaveRequest.DepartmentId.ToString()),
        clConnObj.GetSqlParam("@rSickLeaveRequestId", SqlDbType.Int, sickLeaveRequest.SickLeaveRequestId.ToString()),
        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, sickLeaveRequest.UserId.ToString()),
        clConnObj.GetSqlParam("@rSourceType", SqlDbType.SmallInt, sickLeaveRequest.SourceType.ToString()),
        clConnObj.GetSqlParam("@rLoginEmployeeId", SqlDbType.BigInt, sickLeaveRequest.EmployeeId.ToString()),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, sickLeaveRequest.OrgId.ToString()),
           clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, sickLeaveRequest.month.ToString()),
        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, sickLeaveRequest.StoreLocationId.ToString()),
        clConnObj.GetSqlParam("@rValidationTypeId", SqlDbType.Int, sickLeaveRequest.ValidationTypeId.ToString()));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }


        /// <summary>
        /// Same as SickLeaveRequestAddUpdate, including the document XML, but calls the
        /// registration procedure and does not send ReferralHospitalValue.
        /// </summary>
        public async Task<DataSet> SickLeaveRequestRegistrationAddUpdate(SickLeaveRequest sickLeaveRequest)
        {

            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sSupport.pSickLeaveRequestRegistrationAddUpdate", CommandType.StoredProcedure,
        clConnObj.GetSqlParam("@rId", SqlDbType.Int, sickLeaveRequest.Id.ToString()),
        clConnObj.GetSqlParam("@rDoctorId", SqlDbType.Int, sickLeaveRequest.DoctorId.ToString()),
        clConnObj.GetSqlParam("@rRequestFromDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(sickLeaveRequest.RequestFromDate)),
        clConnObj.GetSqlParam("@rRequestToDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(sickLeaveRequest.RequestToDate)),
        clConnObj.GetSqlParam("@rRequestDescription", SqlDbType.NVarChar, sickLeaveRequest.RequestDescription ?? ""),
        clConnObj.GetSqlParam("@rRequestRemark", SqlDbType.NVarChar, sickLeaveRequest.RequestRemark ?? ""),
        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, sickLeaveRequest.EmployeeId.ToString()),
        clConnObj.GetSqlParam("@rEmployeeIdLog", SqlDbType.BigInt, sickLeaveRequest.EmployeeIdLog.ToString()),
        clConnObj.GetSqlParam("@rSourceType", SqlDbType.BigInt, sickLeaveRequest.SourceType.ToString()),
        clConnObj.GetSqlParam("@rActionId", SqlDbType.SmallInt, sickLeaveRequest.ActionId.ToString()),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, sickLeaveRequest.OrgId.ToString()),
        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, sickLeaveRequest.StoreLocationId.ToString()),
        clConnObj.GetSqlParam("@rRequestDocumentXml", SqlDbType.NVarChar, getXml(sickLeaveRequest.SickLeaveRequestDocuments)),
        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, sickLeaveRequest.UserId.ToString()),
        clConnObj.GetSqlParam("@rValidationTypeId", SqlDbType.BigInt, sickLeaveRequest.ValidationTypeId.ToString()));




            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Returns the schedule rows loaded for the default organisation, whether or not any mail
        /// was sent. An exception at any point stops the loop, so later rows are skipped. It is
        /// logged, and the rows loaded so far are still returned.
        /// </summary>
        public async Task<List<SickLeaveRequest>> ScheduleTipsSendMail()
        {
            List<SickLeaveRequest> autoScheduleTipsDetailList = new List<SickLeaveRequest>();
            try
            {
                Core.Common.Common _Commonobj = new(_strConnectionString, null);
                // int.Parse throws if the setting is missing or not numeric. The outer catch then
                // logs it and an empty list is returned.
                int OrgId = int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value);
                // GetScheduleTipsDetail rethrows its own errors, so a failed load ends up in the
                // outer catch here.
                autoScheduleTipsDetailList = await GetScheduleTipsDetail(OrgId);

                foreach (var Schedule in autoScheduleTipsDetailList)
                {
                    // Rows with Id 0 are skipped entirely. They get no mail and no email log.
                    if (Schedule.Id != 0)
                    {
                        int MailId = 0, MailTypeId = 0;
                        IDictionary<string, int> MailDetail = null;
                        DataSet MailConfigurationdata = new DataSet();

                        // The mail provider setting is read again for every row. Its text is
                        // passed to CheckMailConfiguration to get the "MailTypeId" and "Id"
                        // entries that select the mail configuration.
                        string AlertConfiguration = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Alert.EMailProvider", 0).ToString();

                        if (AlertConfiguration != null)
                        {
                            MailDetail = _Commonobj.CheckMailConfiguration(AlertConfiguration);

                            MailTypeId = Int32.Parse(MailDetail["MailTypeId"].ToString());
                            MailId = Int32.Parse(MailDetail["Id"].ToString());

                            MailConfigurationdata = await _Commonobj.GetMailConfiguration(OrgId.ToString(), MailTypeId, MailId);
                        }
                        // This branch reads the first row of the first table for every SMTP and
                        // API setting. EnableSSL must hold text that bool.Parse accepts, such as
                        // "True" or "False".
                        if (Core.Common.Common.CheckDsIsNull(MailConfigurationdata))
                        {
                            int SMTPPort = int.Parse(MailConfigurationdata.Tables[0].Rows[0]["SMTPPort"].ToString());
                            string FromMail = MailConfigurationdata.Tables[0].Rows[0]["FromMail"].ToString();
                            string SendPassword = MailConfigurationdata.Tables[0].Rows[0]["SendPassword"].ToString();
                            string SendUserName = MailConfigurationdata.Tables[0].Rows[0]["SendUserName"].ToString();
                            string SMTPServer = MailConfigurationdata.Tables[0].Rows[0]["SMTPServer"].ToString();
                            string APIKey = MailConfigurationdata.Tables[0].Rows[0]["APIKey"].ToString();
                            string SecretKey = MailConfigurationdata.Tables[0].Rows[0]["SecretKey"].ToString();
                            bool IsEnable = bool.Parse(MailConfigurationdata.Tables[0].Rows[0]["EnableSSL"].ToString());
                            string CompanyEmail = Schedule.ToEmailid;

                            // The recipient is the row's ToEmailid. When it is null or empty, no
                            // attachments are fetched, nothing is sent and no email log is
                            // written.
                            if (!string.IsNullOrEmpty(CompanyEmail))
                            {
                                SendAlertRecipient NotificationServiceClient = new SendAlertRecipient(_strConnectionString, appSetting);

                                var attachmentPaths = new List<string>();
                                // AttachMent is a comma-separated list of blob file names, each
                                // trimmed. For example, "a.pdf, b.jpg" gives two downloads with
                                // indexes 1 and 2. An empty entry yields null from the download
                                // and is logged as not found.
                                var attachments = Schedule.AttachMent.Split(',');

                                for (int i = 0; i < attachments.Length; i++)
                                {
                                    var filePath = await DownloadAttachmentAsync(attachments[i].Trim(), OrgId, i + 1);
                                    if (!string.IsNullOrEmpty(filePath))
                                    {
                                        attachmentPaths.Add(filePath);
                                        Serilog.Log.Information($"Attachment {i + 1} downloaded successfully: {filePath}");
                                    }
                                    else
                                    {
                                        Serilog.Log.Warning($"Attachment {i + 1} not found or could not be downloaded: {attachments[i]}");
                                    }
                                }

                                // The mail is sent only if at least one attachment was downloaded.
                                // A row whose attachments all fail is logged and not sent.
                                if (attachmentPaths.Any())
                                {
                                    Serilog.Log.Information("Attachments ready to send: " + string.Join(", ", attachmentPaths));

                                    try
                                    {
                                    await NotificationServiceClient.SendExternalEmailattchments(MailId, CompanyEmail, FromMail, Schedule.Subject, Schedule.MsgText, _emailCcCommon: "", _emailBccCommon: "", attachmentPaths, APIKey, SecretKey, SMTPPort,
                                       SMTPServer, SendPassword, false, IsEnable, SendUserName);
                                    }
                                    finally
                                    {
                                    // Temporary files are deleted after the send, whether it
                                    // returns or throws.
                                    foreach (var filePath in attachmentPaths)
                                    {
                                        // Each deletion has its own try, so one failed delete is
                                        // logged and the remaining files are still removed.
                                        try
                                        {
                                            if (File.Exists(filePath))
                                            {
                                                File.Delete(filePath);
                                                Serilog.Log.Information("Deleted temporary attachment: " + filePath);
                                            }
                                            else
                                            {
                                                Serilog.Log.Warning("Temporary attachment not found for cleanup: " + filePath);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Serilog.Log.Error(ex, "Error occurred while deleting temporary attachment: " + filePath);
                                        }
                                    }
                                    }
                                }
                                else
                                {
                                    Serilog.Log.Warning("No attachments were downloaded.");
                                }


                                // The email log is written whenever a recipient exists, including
                                // when no attachments were downloaded and nothing was sent.
                                await NotificationServiceClient.CreateEmailLogs(CompanyEmail, Schedule.MsgText, Schedule.Subject, "Custom", 84, OrgId, 0, 0, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return autoScheduleTipsDetailList;
        }

        /// <summary>
        /// Copies one blob to a temporary file and returns its path. It returns null for an empty
        /// name, a missing blob, an existing temporary file or a download error.
        /// </summary>
        private async Task<string> DownloadAttachmentAsync(string fileName, int orgId, int attachmentIndex)
        {


            if (string.IsNullOrEmpty(fileName))
            {
                Serilog.Log.Information("Attachment file name is null or empty.");
                return null;
            }

            // Example: fileName "note.pdf" and orgId 3 give the path
            // Content/3/SickLeaveDocuments/note.pdf inside the "lordefencontainer" container.
            var blobPath = $"Content/{orgId}/SickLeaveDocuments/{fileName}";
            Serilog.Log.Information("Generated blob path: " + blobPath);

            // Parse runs before the try, so a malformed StorageConnection throws to the caller
            // instead of returning null.
            CloudStorageAccount Account = CloudStorageAccount.Parse(StorageConnection);
            CloudBlobClient Client = Account.CreateCloudBlobClient();
            CloudBlobContainer Container = Client.GetContainerReference("lordefencontainer");

            var blockBlob = Container.GetBlockBlobReference(blobPath);

            try
            {
                if (await blockBlob.ExistsAsync())
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        await blockBlob.DownloadToStreamAsync(memoryStream);
                        // Rewinds the stream after the download. Without this, CopyToAsync would
                        // start at the end and write an empty file.
                        memoryStream.Position = 0;

                        var extension = Path.GetExtension(fileName);
                        // The temporary name depends only on the attachment index and extension.
                        // Index 2 with "note.pdf" gives SickLeaveDocumentsss2.pdf. Two calls with
                        // the same index and extension share one path, which is why the deletion
                        // after each send matters.
                        var uniqueFileName = $"SickLeaveDocumentsss{attachmentIndex}{extension}";

                        var tempPath = Path.GetTempPath();
                        var newFilePath = Path.Combine(tempPath, uniqueFileName);

                        // A file left at that path from an earlier run makes this attachment
                        // return null instead of being overwritten.
                        if (File.Exists(newFilePath))
                        {
                            Serilog.Log.Warning("File already exists: " + newFilePath);
                            return null;
                        }

                        using (FileStream fileStream = new FileStream(newFilePath, FileMode.Create, FileAccess.Write))
                        {
                            await memoryStream.CopyToAsync(fileStream);
                        }

                        Serilog.Log.Information("Downloaded attachment: " + fileName + " as " + uniqueFileName);
                        return newFilePath;
                    }
                }
                else
                {
                    Serilog.Log.Warning("Blob not found at path: " + blobPath);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, $"Error occurred while downloading the attachment: {fileName}, OrgId: {orgId}");
            }

            return null;
        }


        /// <summary>
        /// Loads the scheduled mail rows for one organisation. Unlike most methods here, it logs
        /// and then rethrows, so the caller sees the failure.
        /// </summary>
        public async Task<List<SickLeaveRequest>> GetScheduleTipsDetail(int orgId)
        {
            List<SickLeaveRequest> scheduleTipsDetails = new List<SickLeaveRequest>();
            try
            {


                scheduleTipsDetails = (await clConnObj.ExecuteSQLAsync<SickLeaveRequest>("[sAlert].[pEventTemplateGetsickleaveONeMOnthMysettings]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return scheduleTipsDetails;
        }

        /// <summary>
        /// Builds the doctor list for one store location as Id and Title pairs. Title is the first
        /// and last name, with the prefix in front when it is not empty. Errors are logged and
        /// rethrown.
        /// </summary>
        public async Task<List<CommonIDTitle<long, string>>> LoadDoctorDropDownLists(int Storelocationid)
        {
            List<CommonIDTitle<long, string>> DoctorList = new List<CommonIDTitle<long, string>>();

            try
            {
                // Only doctors whose employee StatusId is 7 are joined. The query reads every
                // doctor and store-location pair, and the store-location filter is applied in
                // memory afterwards.
                string sqlSP = "SELECT d.EmployeeId AS Id, CASE WHEN e.EmployeePrefix IS NULL OR e.EmployeePrefix = '' THEN e.FirstName + ' ' + e.LastName ELSE e.EmployeePrefix + ' ' + e.FirstName + ' ' + e.LastName END AS Title, S.SubLocationId AS StoreLocationId FROM sCwb.tDoctorMaster d INNER JOIN sHrm.tEmployeeMaster e ON d.EmployeeId = e.Id INNER JOIN sCwb.tDoctorStoreLocation S ON d.EmployeeId = S.EmployeeId AND e.StatusId = 7";
                DataSet ds = await clConnObj.getDataSetAsync(sqlSP, CommandType.Text,
                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, Storelocationid.ToString()));

                if (Core.Common.Common.CheckDsIsNull(ds))
                {
                    // Keeps only rows whose SubLocationId, read as StoreLocationId, equals the
                    // argument. Field<int> requires that column to be a non-null int.
                    var filteredRows = ds.Tables[0].AsEnumerable().Where(r => r.Field<int>("StoreLocationId") == Convert.ToInt32(Storelocationid));
                    DataTable filteredTable;
                    if (filteredRows.Any())
                    {
                        // CopyToDataTable throws when there are no rows. The empty case therefore
                        // uses Clone, which copies only the schema, and the list stays empty.
                        filteredTable = filteredRows.CopyToDataTable();
                    }
                    else
                    {
                        filteredTable = ds.Tables[0].Clone();
                    }


                    if (filteredTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < filteredTable.Rows.Count; i++)
                        {
                            CommonIDTitle<long, string> result = new CommonIDTitle<long, string>();
                            result.Id = Convert.ToInt64(filteredTable.Rows[i]["Id"].ToString());
                            result.Title = filteredTable.Rows[i]["Title"].ToString();
                            DoctorList.Add(result);



                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return DoctorList;
        }
    }
}
