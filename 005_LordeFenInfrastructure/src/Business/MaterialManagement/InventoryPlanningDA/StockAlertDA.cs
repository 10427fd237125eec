/*
 * Reads dashboard and alert data for one organisation from SQL Server. The data covers stock
 * lists, expired and near-expiry medicines, asset maintenance, calibration and renewal dues,
 * checklist and periodic examination dues, first aid training alerts, sickness and injury counts,
 * the newest import log entry and the current dashboard message. Every method builds a clConn from
 * the stored connection strings, packs its arguments into SqlParameter objects through
 * GetSqlParam, and awaits getDataSetAsync, returning the DataSet as received. No method keeps
 * state between calls, so they can be called in any order. Two methods send inline SQL text
 * instead of naming a stored procedure.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA
{
    /// <summary>
    /// Each method maps one dashboard list onto one database call. Callers get the raw DataSet and
    /// must know its tables and column names themselves, since nothing here reshapes the result.
    /// </summary>
    public class StockAlertDA
    {
        /// <summary>
        /// Holds the injected connection string options; it is the only field and is read each time
        /// clConnObj is evaluated.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;
        public StockAlertDA(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is created on every read of this property. A single method call that reads
        /// it several times (once per GetSqlParam and once for getDataSetAsync) therefore works
        /// with several separate instances built from the same options.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        public async Task<System.Data.DataSet> GetRecordStockList(int OrgId, long UserId)
        {
            // Most values reach GetSqlParam as strings: OrgId 5 becomes "5", and false.ToString()
            // yields "False" for the @rIsObsolete bit parameter on every call. The same
            // three-parameter pattern repeats in the expired medicine and safety stock lists
            // below.
            return await clConnObj.getDataSetAsync("[sExamination].[pGetRecordStockList]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()) });
        }
        public async Task<System.Data.DataSet> GetExpiredMedicineList(int OrgId, long UserId)
        {
            return await clConnObj.getDataSetAsync("[sExamination].[pGetExpiredMedicineList]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()) });
        }
        public async Task<System.Data.DataSet> GetSeftyStockList(int OrgId, long UserId)
        {
            return await clConnObj.getDataSetAsync("[sExamination].[pGetSeftyStockList]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()) });
        }
        public async Task<System.Data.DataSet> GetFixedAssetCheckDueList(int OrgId, long UserId)
        {
            // Unlike the stock queries above, the asset and checklist due lists send no
            // @rIsObsolete flag, only organisation and user.
            return await clConnObj.getDataSetAsync("[sExamination].[pGetFixedAssetCheckDueList]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()) });
        }

        public async Task<System.Data.DataSet> GetCheckListDueList(int OrgId, long UserId)
        {
            // This procedure sits in the sSupport schema rather than sExamination like most calls
            // here.
            return await clConnObj.getDataSetAsync("[sSupport].[pGetCheckListDueList]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()) });
        }

        public async Task<System.Data.DataSet> ManageDashLetGetStockTransferRequest(int orgId)
        {

            // Only the organisation is sent, in the sProcurement schema, and the int is handed to
            // GetSqlParam directly rather than as a string; there is no user parameter.
            return await clConnObj.getDataSetAsync("[sProcurement].[pManageDashletStockTransferRequestDetailGet]", CommandType.StoredProcedure, new SqlParameter[] {
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId) });
        }

        public async Task<System.Data.DataSet> GetSublocationWiseOPDListDashboard(int OrgId, long UserId, int month)
        {
            // month is the dashboard's MonthId (1 when none is chosen). The procedure's name is taken from its caller.
            return await clConnObj.getDataSetAsync("[sExamination].[pGetSublocationWiseOPDListDashboard]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, month.ToString()) });
        }

        public async Task<System.Data.DataSet> GetFixedAssetMaintenanceDueList(int OrgId, long UserId)
        {
            return await clConnObj.getDataSetAsync("[sExamination].[pGetFixedAssetMaintenanceDueList]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()) });
        }
        public async Task<System.Data.DataSet> GetAssetRenewDueList(int OrgId, long UserId)
        {
            return await clConnObj.getDataSetAsync("[sExamination].[pGetAssetRenewDueList]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()) });
        }
        public async Task<System.Data.DataSet> GetAssetCalibrationDueList(int OrgId, long UserId, string FromDate, string ToDate)
        {
            // FromDate and ToDate travel as NVarChar text, not dates, so the caller must supply
            // whatever format the procedure parses. Both must be non-null, since ToString is
            // called on each before the query runs.
            return await clConnObj.getDataSetAsync("[sExamination].[pGetAssetCalibrationDueList]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, FromDate.ToString()), clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate.ToString()) });
        }
        public async Task<System.Data.DataSet> GetnexarExpiry(int OrgId, long UserId, int month)
        {
            // This takes the same parameters as the month dashboard call, with @rIsObsolete False
            // added. The month is sent as an Int, so 3 becomes "3".
            return await clConnObj.getDataSetAsync("[sExamination].[pGetNearExpiry]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, month.ToString()), clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()) });
        }
        public async Task<System.Data.DataSet> GetPMEDueEmployeeList(int OrgId)
        {
            // Both PME methods call the same procedure with different filters. This one sends
            // @rIsFixFrequency True and no location, while GetPMEDueHODList sends @rLocationId and
            // leaves the frequency flag out. Neither sends a user id.
            return await clConnObj.getDataSetAsync("sExamination.pPeriodicExaminationSearchDataListGet_NEW", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rIsFixFrequency", SqlDbType.Bit, true.ToString()) });
        }
        public async Task<System.Data.DataSet> GetPMEDueHODList(int OrgId,int LocationId)
        {
            return await clConnObj.getDataSetAsync("sExamination.pPeriodicExaminationSearchDataListGet_NEW", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()) });
        }
        public async Task<System.Data.DataSet> GetImportStatus(string DateTime)
        {
            // Picks the newest ImportLog row by ImportStatusDateTime. CONVERT style 108 gives
            // hh:mi:ss in 24-hour form and VARCHAR(5) keeps hh:mi, while style 9 ends in AM or PM,
            // which RIGHT(...,2) takes. A 14:05 entry therefore yields ImportStatusHours "14:05
            // PM".
            string SQLSTR = "select Top 1 ImportMsg,convert(Date,ImportStatusDateTime) as ImportStatusDateTime  ,CONVERT(VARCHAR(5), ImportStatusDateTime, 108) + ' ' + RIGHT(CONVERT(VARCHAR(30), ImportStatusDateTime, 9),2) as ImportStatusHours  ,ImportStatusMsg,Msg from  ImportLog order by ImportStatusDateTime desc";
            return await clConnObj.getDataSetAsync(SQLSTR, CommandType.Text);
        }
        public async Task<System.Data.DataSet> GetDashboardMessageDetails()
        {
            // Returns at most one row. Among messages whose Validtill is now or later by server
            // time, the one with the highest Id wins. A null Title or Description comes back as an
            // empty string, and an empty table means no message is current.
            string SQLSTR = "Select Top 1 Id, ISNULL(Title,'') as Title, ISNULL(Description,'') as Description, Validtill from sCommon.tDashboardMessageDetail where Validtill >= getdate() Order by id desc ";
            return await clConnObj.getDataSetAsync(SQLSTR, CommandType.Text);
        }
        public async Task<System.Data.DataSet> GetFirstAidTranning(int OrgId,long UserId, int duedays,int alertdays)
        {
            // The two day counts go to @rDueDays and @rAlertDays as ints. This variant has no date
            // window or flag, unlike the alert recipient calls below.
            return await clConnObj.getDataSetAsync("[sExamination].[pGetFirstAidTranning]", System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rDueDays", SqlDbType.Int, duedays.ToString()), clConnObj.GetSqlParam("@rAlertDays", SqlDbType.Int, alertdays.ToString()) });
        }
        public async Task<System.Data.DataSet> GetFirstAidTranningForAlertRecipients(int OrgId,long UserId, int duedays,int alertdays, string currentDate, string newDate,int flag)
        {
            // currentDate and newDate pass through as strings under SqlDbType.Date, and flag as a
            // plain int. Any conversion of those values is left to GetSqlParam and the server.
            return await clConnObj.getDataSetAsync("[sExamination].[pGetFirstAidTranningForAlertRecipients]", System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rDueDays", SqlDbType.Int, duedays.ToString()), clConnObj.GetSqlParam("@rAlertDays", SqlDbType.Int, alertdays.ToString()), clConnObj.GetSqlParam("@rCurrentDate", SqlDbType.Date, currentDate), clConnObj.GetSqlParam("@rNewDate", SqlDbType.Date, newDate), clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flag) });
        }

        public async Task<System.Data.DataSet> GetFirstAidTranningEmployeeForAlertRecipients(int OrgId,long UserId,int duedays,int alertdays, string currentDate, string newDate,int flag)
        {
            // This uses the same seven parameters as the call above, against the employee variant
            // of the procedure.
            return await clConnObj.getDataSetAsync("[sExamination].[pGetFirstAidTranningEmployeeForAlertRecipients]", System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] { 
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), 
                clConnObj.GetSqlParam("@rDueDays", SqlDbType.Int, duedays.ToString()), 
                clConnObj.GetSqlParam("@rAlertDays", SqlDbType.Int, alertdays.ToString()), 
                clConnObj.GetSqlParam("@rCurrentDate", SqlDbType.Date, currentDate),
                clConnObj.GetSqlParam("@rNewDate", SqlDbType.Date, newDate), 
                clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flag) 
            });
        }

        public async Task<System.Data.DataSet> GetFirstAidTrainingEmployeeSMS(int OrgId,long UserId,int duedays,int alertdays, string currentDate, string newDate,int flag)
        {
            // Here every value, dates and flag included, goes through ToString before GetSqlParam,
            // so a null currentDate or newDate throws before any database work starts.
            return await clConnObj.getDataSetAsync("[sExamination].[pGetFirstAidTranningEmployeeSMS]", System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rDueDays", SqlDbType.Int, duedays.ToString()), clConnObj.GetSqlParam("@rAlertDays", SqlDbType.Int, alertdays.ToString()), clConnObj.GetSqlParam("@rCurrentDate", SqlDbType.Date, currentDate.ToString()), clConnObj.GetSqlParam("@rNewDate", SqlDbType.Date, newDate.ToString()), clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flag.ToString()) });
        }

        public async Task<System.Data.DataSet> GetSiknessInjaryCount(int OrgId, long UserId,int ddlId)
        {
            // ddlId is sent as @rTypeId. The two bits are fixed, so every call sends @rIsObsolete
            // False and @rIsActiveHealth True.
            return await clConnObj.getDataSetAsync("[sExamination].[pGetSiknessInjuryCount]", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), 
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, ddlId.ToString()),   
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, true.ToString()) 
            });
        }
    }
}
