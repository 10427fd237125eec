/*
 * Runs date-range export procedures for examinations, OPD visits and claim intimations, using the
 * long command timeout from AppSettings. Each export records an entry in a service record log
 * through CreateServiceRecordLog, giving the export type, status, message, the request serialised
 * as JSON, and a row count. The examination and OPD exports add an entry on both success and
 * failure; the claim-intimation export adds one only on success. SearchServiceRecordEntryList
 * reads the log back and returns it as encrypted JSON inside a CommonDataOut with a status code.
 */
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class ExportOpdExaminationDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Holds the settings that supply LongCommandTimeOut for the three export calls.
        /// </summary>
        private readonly IOptions<AppSettings> appSetting;

        public ExportOpdExaminationDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            this.strConnectionString = _strConnectionString;
            this.appSetting = _appSetting;
        }
        /// <summary>
        /// Each read returns a new clConn built from the connection-string options.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Method Name     :ExportExaminationBasedOnDate
        /// Description     : To Export examine basedon date.
        /// </summary>
        public async Task<DataSet> ExportExaminationBasedOnDate(ExportOpdExamination ExamData)
        {
            // The dataset starts empty so the caller always receives a non-null DataSet, even when
            // the procedure call fails.
            DataSet ds = new DataSet();

            string _SearchExportOpdExamination = "[sExamination].[pExportExaminationBasedOnDate]";
            try
            {
                // This call uses getLongDataSetAsync with the configured long timeout rather than
                // the default timeout, because a date-range export can run long.
                ds = await clConnObj.getLongDataSetAsync(_SearchExportOpdExamination, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                 clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExamData.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, ExamData.FromDate.ToString()),
                 clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, ExamData.ToDate.ToString()));

                // The logged count is the row count of the first result table. If the procedure
                // returns no tables, Tables[0] throws, and the catch logs an Error entry even
                // though ds already holds the returned set.
                await CreateServiceRecordLog("Examination", "Success", "Success", JsonConvert.SerializeObject(ExamData), ds.Tables[0].Rows.Count, ExamData.OrgId);
            }
            catch (Exception ex)
            {
                // The failure entry stores the exception message and a count of 0.
                // CreateServiceRecordLog catches its own exceptions, so a failure to write the log
                // entry does not escape this block.
                await CreateServiceRecordLog("Examination", "Error", ex.Message, JsonConvert.SerializeObject(ExamData), 0, ExamData.OrgId);
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        /// <summary>
        /// Method Name     :ExportOPDBasedOnDate
        /// Description     : To Export OPD basedon date.
        /// </summary>
        public async Task<DataSet> ExportOPDBasedOnDate(ExportOpdExamination ExamData)
        {
            DataSet ds = new DataSet();

            string _ExportOPDBasedOnDate = "[sExamination].[pExportOPDBasedOnDate]";
            try
            {
                // This uses the same parameters and timeout as the examination export, but calls
                // the OPD procedure.
                ds = await clConnObj.getLongDataSetAsync(_ExportOPDBasedOnDate, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                 clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExamData.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, ExamData.FromDate.ToString()),
                 clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, ExamData.ToDate.ToString()));

                // The log entry is tagged "OPD", so SearchServiceRecordEntryList can filter on
                // this type.
                await CreateServiceRecordLog("OPD", "Success", "Success", JsonConvert.SerializeObject(ExamData), ds.Tables[0].Rows.Count, ExamData.OrgId);
            }
            catch (Exception ex)
            {
                await CreateServiceRecordLog("OPD", "Error", ex.Message, JsonConvert.SerializeObject(ExamData), 0, ExamData.OrgId);
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        /// <summary>
        /// Method Name     :CreateServiceRecordLog
        /// Description     : To Create ServiceRecord Log.
        /// </summary>
        public async Task<DataSet> CreateServiceRecordLog(string ExaminationType, string Status, string ValidationMessage, string RequestString, int RecordCount, int OrgId)
        {
            // The procedure's result set is returned as it comes back. On failure an empty DataSet
            // is returned and the error is only logged.
            DataSet DataSetObject = new DataSet();

            string _ServiceRecordLogAdd = "[sExamination].[pServiceRecordLogAdd]";
            try
            {
                DataSetObject = await clConnObj.getDataSetAsync(_ServiceRecordLogAdd, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rExaminationType", System.Data.SqlDbType.NVarChar, ExaminationType),
                clConnObj.GetSqlParam("@rStatus", System.Data.SqlDbType.NVarChar, Status),
                clConnObj.GetSqlParam("@rValidationMessage", System.Data.SqlDbType.NVarChar, ValidationMessage),
                clConnObj.GetSqlParam("@rRequestString", System.Data.SqlDbType.NVarChar, RequestString),
                clConnObj.GetSqlParam("@rRecordCount", System.Data.SqlDbType.Int, RecordCount),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DataSetObject;
        }

        /// <summary>
        /// Method Name     :SearchServiceRecordEntryList
        /// Description     :  To Search Service Record Entry List.
        /// </summary>
        public async Task<CommonDataOut> SearchServiceRecordEntryList(ServiceRecordEntryIn ServiceRecordEntryInObj)
        {
            DataSet DataSetObject = new DataSet();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            string _SearchServiceRecordEntryList = "[sExamination].[pSearchServiceRecordEntryList]";
            try
            {
                // The dates go to this procedure as NVarChar strings, while the export procedures
                // take them as DateTime.
                DataSetObject = await clConnObj.getDataSetAsync(_SearchServiceRecordEntryList, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rExaminationType", System.Data.SqlDbType.NVarChar, ServiceRecordEntryInObj.ExaminationType),
                clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.NVarChar, ServiceRecordEntryInObj.FromDate),
                clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.NVarChar, ServiceRecordEntryInObj.ToDate),
                clConnObj.GetSqlParam("@rStatus", System.Data.SqlDbType.NVarChar, ServiceRecordEntryInObj.Status),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ServiceRecordEntryInObj.OrgId));

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                // The whole DataSet is serialised to JSON and passed through
                // Common.EncryptAPIData_unicode before it is placed in Data.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DataSetObject));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure, Data is left unset and the caller gets the generic message with
                // StatusCode -1.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }

            return commonDataOutObj;
        }
        public async Task<DataSet> ExportClaimIntimationBasedOnDate(ExportOpdExamination ExamData)
        {
            DataSet ds = new DataSet();

            string _SearchExportOpdExamination = "[sHospitalization].[pExportClaimIntimationBasedOnDate]";
            try
            {
                // This procedure lives in the sHospitalization schema, while the other exports use
                // sExamination.
                ds = await clConnObj.getLongDataSetAsync(_SearchExportOpdExamination, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                 clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExamData.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, ExamData.FromDate.ToString()),
                 clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, ExamData.ToDate.ToString()));

                // The success entry is tagged "ClaimIntimation", with the row count of the first
                // result table.
                await CreateServiceRecordLog("ClaimIntimation", "Success", "Success", JsonConvert.SerializeObject(ExamData), ds.Tables[0].Rows.Count, ExamData.OrgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }
    }
}
