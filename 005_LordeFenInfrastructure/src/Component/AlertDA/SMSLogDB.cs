/*
 * Writes and reads alert and SMS log data. CreateSMSLog and UpdateSMSLog each pass their data as
 * one XML string; the first returns the DataSet from pAlertLogAdd and the second a scalar status
 * from pSMSLogModify. GetSMSLogList returns a raw DataSet for a user id and two ids.
 * GetSMSHistoryList returns typed rows filtered by org, status, contact, event, source, user, mode
 * and a date span. Every method logs and swallows exceptions.
 */
using Serilog;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using System.Data;

namespace LordeFen.Infrastructure.Component.AlertDA
{
    public class SMSLogDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public SMSLogDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Returns whatever tables sAlert.pAlertLogAdd yields for the XML and OrgId. On failure it
        /// returns an empty DataSet with no tables.
        /// </summary>
        public async Task<DataSet> CreateSMSLog(SMSLog SMSLogData)
        {
            DataSet DataSetObject = new DataSet();
            string strSPName = "sAlert.pAlertLogAdd";
            try
            {
                DataSetObject = await clConnObj.getDataSetAsync(strSPName, CommandType.StoredProcedure, new SqlParameter[] {
				clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, SMSLogData.XML),
			    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SMSLogData.OrgId.ToString())
			    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DataSetObject;
        }
        /// <summary>
        /// Sends only the XML, with no OrgId. The scalar reply becomes the status, and it is 0 on a
        /// null reply or on failure.
        /// </summary>
        public async Task<long> UpdateSMSLog(SMSLog SMSLogData)
        {
            long StatusCode = 0;
            string strSPName = "sAlert.pSMSLogModify";
            try
            {
                string strResult = await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure, new SqlParameter[] {
				clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, SMSLogData.XML)
			    });
                StatusCode = Convert.ToInt64(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// CreatedUserId, FromId and ToId are passed as BigInt filters. The raw DataSet is returned
        /// for the caller to read.
        /// </summary>
        public async Task<DataSet> GetSMSLogList(SMSLog SMSLogObject)
        {
            DataSet DataSetObject = new DataSet();
            string strSPName = "sAlert.pSMSLogGet";
            try
            {
                DataSetObject = await clConnObj.getDataSetAsync(strSPName, CommandType.StoredProcedure, new SqlParameter[] {
				clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SMSLogObject.CreatedUserId.ToString()),
				clConnObj.GetSqlParam("@rFromId", SqlDbType.BigInt, SMSLogObject.FromId.ToString()),
				clConnObj.GetSqlParam("@rToId", SqlDbType.BigInt, SMSLogObject.ToId.ToString())
			    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DataSetObject;
        }
        /// <summary>
        /// Maps the rows onto SMSLog. Numeric filters go as their text, and the two dates go
        /// through a format pattern.
        /// </summary>
        public async Task<List<SMSLog>> GetSMSHistoryList(SMSLog SetupObject)
        {
            List<SMSLog> SMSLogList = new List<SMSLog>();
            string strSPName = "sAlert.pSMSHistoryGet";
            try
            {
                IEnumerable<SMSLog> resultList = await clConnObj.ExecuteSQLAsync<SMSLog>(strSPName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, SetupObject.StatusId.ToString()),
				    clConnObj.GetSqlParam("@rContactId", SqlDbType.NVarChar, SetupObject.ContactId),
				    clConnObj.GetSqlParam("@rEventId",SqlDbType.Int, SetupObject.EventId.ToString()),
				    clConnObj.GetSqlParam("@rSourceEvent", SqlDbType.NVarChar, SetupObject.SourceEvent),
				    clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, SetupObject.UserName),
				    clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.SmallInt, SetupObject.AlertModeId.ToString()),
				    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, SetupObject.FromDate.ToString("yyyy-MM-dd")),
				    clConnObj.GetSqlParam("@rToDate",SqlDbType.Date, SetupObject.ToDate.ToString("yyyy-MM-dd"))
			    });
                SMSLogList = resultList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Unlike the other list methods, an empty result returns null instead of an empty
            // list. Any failure does the same, because the catch leaves the list empty. Callers
            // must check for null before iterating.
            if (SMSLogList.Count > 0)
            {
                return SMSLogList;
            }
            return null;
        }
    }
}
