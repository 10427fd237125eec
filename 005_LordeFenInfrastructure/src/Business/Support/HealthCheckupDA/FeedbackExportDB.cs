/*
 * Loads employee feedback through two stored procedures, one for the on-screen list and one for
 * export. Both send the same five parameters, built the same way from an EmployeeFeedback filter
 * plus the session's organisation id. Each method logs any exception and returns the empty DataSet
 * it started with.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Component.Alert;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class FeedbackExportDB
    {
        #region Constant
        private const string _FeedbackExportlist = "[sSupport].[pEmployeeFeedbackGet]";
        private const string _Feedbacklist = "[sSupport].[pEmployeeFeedbacklist]";
        #endregion
        #region VariableAnd Constructor
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IOptions<AppSettings> Options { get; }
        public FeedbackExportDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion
        /// <summary>
        /// Returns a new clConn on every access.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Builds a new SendAlertRecipient on every access, from the connection strings and the
        /// Options property.
        /// </summary>
        public Component.Alert.AlertProcessor.SendAlertRecipient _sendAlertRecipient
        {
            get { return new Component.Alert.AlertProcessor.SendAlertRecipient(strConnectionString, Options); }
        }

        /// <summary>
        /// Fills the list view from the _Feedbacklist procedure, filtered by employee name,
        /// provider name and a date range. Null names make ToString throw inside the try, which
        /// leads to the empty-DataSet return.
        /// </summary>
        public async Task<DataSet> GetFeedbackList(EmployeeFeedback EmployeeFeedback)
        {
            DataSet dataset = new DataSet();
            try
            {
                dataset = await clConnObj.getDataSetAsync(_Feedbacklist, CommandType.StoredProcedure,
                    new SqlParameter[]{
                    //Input Parameter
                    clConnObj.GetSqlParam( "@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam( "@rEmployeeName",SqlDbType.NVarChar, EmployeeFeedback.EmployeeName.ToString() ),
                    clConnObj.GetSqlParam( "@rProviderName",SqlDbType.NVarChar, EmployeeFeedback.ProviderName.ToString() ),
                    clConnObj.GetSqlParam( "@rFromDate",SqlDbType.Date, EmployeeFeedback.FromDate.ToString() != "1900-01-01" ? Convert.ToDateTime(EmployeeFeedback.FromDate).ToString("yyyy-MM-dd") : "" ),
                    clConnObj.GetSqlParam( "@rToDate",SqlDbType.Date, EmployeeFeedback.ToDate.ToString() != "9900-01-01" ? Convert.ToDateTime(EmployeeFeedback.ToDate).ToString("yyyy-MM-dd") : "" ),
                    //Input Parameter End
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataset;
        }
        /// <summary>
        /// Same parameters and date rule as GetFeedbackList, but it runs the export procedure
        /// _FeedbackExportlist.
        /// </summary>
        public async Task<DataSet> GetFeedbackExportList(EmployeeFeedback EmployeeFeedback)
        {
            DataSet dataset = new DataSet();
            try
            {
                dataset = await clConnObj.getDataSetAsync(_FeedbackExportlist, CommandType.StoredProcedure,
                    new SqlParameter[]{
                    //Input Parameter
                    clConnObj.GetSqlParam( "@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam( "@rEmployeeName",SqlDbType.NVarChar, EmployeeFeedback.EmployeeName.ToString() ),
                    clConnObj.GetSqlParam( "@rProviderName",SqlDbType.NVarChar, EmployeeFeedback.ProviderName.ToString() ),
                    clConnObj.GetSqlParam( "@rFromDate",SqlDbType.Date, EmployeeFeedback.FromDate.ToString() != "1900-01-01" ? Convert.ToDateTime(EmployeeFeedback.FromDate).ToString("yyyy-MM-dd") : "" ),
                    clConnObj.GetSqlParam( "@rToDate",SqlDbType.Date, EmployeeFeedback.ToDate.ToString() != "9900-01-01" ? Convert.ToDateTime(EmployeeFeedback.ToDate).ToString("yyyy-MM-dd") : "" ),
                    //Input Parameter End
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataset;
        }
        
    }
}
