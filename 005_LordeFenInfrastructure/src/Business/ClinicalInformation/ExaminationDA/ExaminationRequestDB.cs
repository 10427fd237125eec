/*
 * Backs examination requests: it loads drop-down data, saves and lists requests, and records or
 * lists documents attached to a request. Saving and listing are delegated to ExaminationDB, while
 * drop-downs and documents are queried here, with organisation and store location taken from the
 * signed-in user's session. Each collaborator property builds a new object from the injected
 * connection strings, app settings and configuration on every read. Query methods log failures and
 * return an empty or default result, while UploadDocument lets exceptions reach its caller.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class ExaminationRequestDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        private readonly IConfiguration configuration;

        public ExaminationRequestDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.options = options;
            this.configuration = configuration;
        }

        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Built fresh on every access, like the other collaborator properties below, so no state
        /// carries over between calls.
        /// </summary>
        public ExaminationDB examinationDB
        {
            get
            {
                return new ExaminationDB(strConnectionString, options);
            }
        }
        public SendAlertRecipient _sendAlertRecipient
        {
            get
            {
                return new SendAlertRecipient(strConnectionString, options);
            }
        }
        public AlertNotification _AlertNotification
        {
            get
            {
                return new AlertNotification(strConnectionString, configuration, options);
            }
        }
        public Business.Communication.CommunicationDA.CircularDB _CircularDB
        {
            get
            {
                return new Business.Communication.CommunicationDA.CircularDB(strConnectionString);
            }
        }

        /// <summary>
        /// The four SELECTs run as one batch, so the DataSet's tables arrive in this order: doctors
        /// at the user's store location, sub types excluding main types 1, 6 and 8, statuses, and
        /// the user's organisation departments. Callers that pick tables by index depend on that
        /// order.
        /// </summary>
        public async Task<DataSet> BindDropDowns()
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                // Doctor titles join prefix, first, middle and last name; a null middle name
                // becomes empty, so first "A", no middle and last "B" give "A  B" with two spaces,
                // and a null first or last name makes the whole concatenation null, which ISNULL
                // turns into an empty title.
                string strsql = "select d.EmployeeId as Id,  ISNULL(CASE WHEN ISNULL(e.EmployeePrefix, '') = '' THEN e.FirstName + ' ' + ISNULL(e.MiddleName, '') + ' ' + e.LastName ELSE e.EmployeePrefix + ' ' + e.FirstName + ' ' + ISNULL(e.MiddleName, '') + ' ' + e.LastName END, '') AS Title  " +
                    " from sCwb.tDoctorMaster d inner join sHrm.tEmployeeMaster e on d.EmployeeId = e.Id" +
                    " where d.EmployeeId in (select EmployeeId from sCwb.tDoctorStoreLocation where SubLocationId = @rStoreLocationId)";

                strsql += " select Id,Title from sExamination.tSubTypeMaster where IsObsolete = @rIsObsolete and MainTypeId not in (1,6,8)";
                strsql += " select Id,Title from sExamination.tStatusMaster where IsObsolete = @rIsObsolete";
                strsql += " select Id,Title from sCommon.tOrganizationDepartmentMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                // @rIsObsolete is sent as the text "False" from bool.ToString and is shared by the
                // last three queries.
                ds = await clConnObj.getDataSetAsync(strsql, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns the round procedure's DataSet for the request's main type; only MainTypeId is
        /// read from testListing, with organisation and store location taken from the session.
        /// </summary>
        public async Task<System.Data.DataSet> BindRoundDropDowns(TestListing testListing)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                string reString = "sExamination.pExaminationRoundGet";

                SqlParameter[] parameter = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, testListing.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                };


                ds = await clConnObj.getDataSetAsync(reString, CommandType.StoredProcedure, parameter);
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return ds;
        }
        /// <summary>
        /// 0 is the failure signal: any exception from ExaminationDB is logged and replaced by 0
        /// instead of propagating.
        /// </summary>
        public async Task<long> SaveRequestExamination(Examination examinationData)
        {
            try
            {
                return await examinationDB.CreateExaminationRequest(examinationData);
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return 0;
            }

        }

        /// <summary>
        /// Returns an empty list after logging if ExaminationDB throws, so an error looks the same
        /// as no matching requests.
        /// </summary>
        public async Task<List<Examination>> GetExeaminationRequestData(Examination ExaminationData)
        {
            try
            {
                return await examinationDB.GetExeaminationRequestData(ExaminationData);
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return new List<Examination>();
            }
        }


        /// <summary>
        /// Lists a request's stored file names with a path built in SQL. The upload setting chooses
        /// the table and prefix: "Local Drive" reads tExaminationRequestDatas with the relative
        /// Content prefix, so OrgId 3, request 15 and file scan.pdf give
        /// ../../../Content/3/ExaminationRequestDocuments/15/scan.pdf; any other value reads the
        /// Azure table with no prefix, giving 3/ExaminationRequestDocuments/15/scan.pdf.
        /// </summary>
        public async Task<System.Data.DataSet> GetDocuments(Boolean ReadPermission, Boolean DeletePermission, long RequestId)
        {
            DataSet ds = new System.Data.DataSet();
            try
            {
                string emrLiveUrl = "../../../Content/";
                var str = "";

                if (Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == null ||
                Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Local Drive")
                {
                    // OrgId is interpolated into the SQL text, while the request id is bound as
                    // @ReqId.
                    str = $@"
                        select name as [FileName],  
                        '{emrLiveUrl}{SecuritySession.UserProfile.OrgId}/ExaminationRequestDocuments/' +
                        (select convert(varchar,Id) from [sExamination].[tExaminationRequest] where Id = HD.ExaminationRequestId) + '/' + name as [FilePath],HD.Id 
	                    from [sExamination].[tExaminationRequestDatas] HD inner join [sExamination].tExaminationRequest LI on HD.ExaminationRequestId = LI.Id where LI.Id = @ReqId";
                }
                else
                {
                    emrLiveUrl = "";
                    str = $@"
                    select name as [FileName],  
                    '{emrLiveUrl}{SecuritySession.UserProfile.OrgId}/ExaminationRequestDocuments/' +
                    (select convert(varchar,Id) from [sExamination].[tExaminationRequest] where Id = HD.ExaminationRequestId) + '/' + name as [FilePath],
	                HD.Id 
	                from [sExamination].[tExaminationRequestAzureDatas] HD inner join [sExamination].tExaminationRequest LI on HD.ExaminationRequestId = LI.Id	
		            where LI.Id = @ReqId ";
                }
                ds = await clConnObj.getDataSetAsync(str, CommandType.Text,
                       clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, RequestId.ToString()));

                return ds;
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return ds;
            }
        }
        /// <summary>
        /// Records an uploaded file name against a request by choosing a save procedure from the
        /// upload setting: exact, case-sensitive matches on "Azure" and "Different Drive" pick
        /// their own procedures, and every other value, null included, falls to the default one.
        /// There is no try/catch, so database errors reach the caller.
        /// </summary>
        public void UploadDocument(long Id, string Name, string uploadConfiguration)
        {
            if (uploadConfiguration == "Azure")
            {
                clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestAzureDatas]",
              clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.BigInt, Id.ToString()),
              clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Name));
            }
            else if (uploadConfiguration == "Different Drive")
            {
                clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestDatasOutside]",
              clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.BigInt, Id.ToString()),
              clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Name));
            }
            else
            {
                clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestDatas]",
              clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.BigInt, Id.ToString()),
              clConnObj.GetSqlParam("@name", SqlDbType.VarChar, Name));
            }
        }
    }
}
