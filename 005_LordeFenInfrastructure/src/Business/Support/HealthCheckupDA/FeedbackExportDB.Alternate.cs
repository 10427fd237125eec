/*
 * Fetches employee feedback for an organisation through two stored procedures, one for the list
 * and one for export, both taking identical filters. Both methods take the organisation from
 * SecuritySession.UserProfile and the name and date filters from the EmployeeFeedback argument. On
 * any exception they log it and return an empty DataSet.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.HealthCheckupBS;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using static LordeFen.Infrastructure.Component.Alert.AlertProcessor;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class FeedbackExportDB
    {
        private const string _FeedbackExportlist = "[sSupport].[pEmployeeFeedbackGet]";
        private const string _Feedbacklist = "[sSupport].[pEmployeeFeedbacklist]";
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IOptions<AppSettings> Options { get; }
        public FeedbackExportDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is built on every access, so each parameter and the query call get their
        /// own instance.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public SendAlertRecipient _sendAlertRecipient { get { return new SendAlertRecipient(strConnectionString, Options); } }

        public async Task<DataSet> GetFeedbackList(EmployeeFeedback EmployeeFeedback)
        {
            // This empty DataSet is what the method returns when the procedure call throws.
            DataSet dataset = new DataSet();
            try
            {
                // FromDate's string form is compared with "1900-01-01". When it matches, an empty
                // string is sent for @rFromDate; otherwise the value is converted to a date and
                // sent in yyyy-MM-dd form. ToDate is handled the same way against "9900-01-01".
                // EmployeeName and ProviderName have ToString called on them, so a null in either
                // throws and is caught below.
                dataset = (await clConnObj.getDataSetAsync(_Feedbacklist, CommandType.StoredProcedure, new[]
                   {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar,EmployeeFeedback.EmployeeName.ToString()),
                     clConnObj.GetSqlParam("@rProviderName", SqlDbType.NVarChar,EmployeeFeedback.ProviderName.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, EmployeeFeedback.FromDate.ToString() != "1900-01-01" ? Convert.ToDateTime(EmployeeFeedback.FromDate).ToString("yyyy-MM-dd") : ""),
                     clConnObj.GetSqlParam("@rToDate", SqlDbType.Date,EmployeeFeedback.ToDate.ToString() !="9900-01-01" ? Convert.ToDateTime(EmployeeFeedback.ToDate).ToString("yyyy-MM-dd"):""),
                }));
            }
            catch (Exception ex)
            {
                // Logged and swallowed, leaving the empty DataSet to be returned.
                Log.Error(ex, ex.Message);
            }
            return dataset;
        }

        /// <summary>
        /// Sends exactly the same parameters as GetFeedbackList but to the export procedure; the
        /// two methods differ only in which procedure runs.
        /// </summary>
        public async Task<DataSet> GetFeedbackExportList(EmployeeFeedback EmployeeFeedback)
        {
            DataSet dataset = new DataSet();
            try
            {
                dataset = (await clConnObj.getDataSetAsync(_FeedbackExportlist, CommandType.StoredProcedure, new[]
                   {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar,EmployeeFeedback.EmployeeName.ToString()),
                     clConnObj.GetSqlParam("@rProviderName", SqlDbType.NVarChar,EmployeeFeedback.ProviderName.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, EmployeeFeedback.FromDate.ToString() != "1900-01-01" ? Convert.ToDateTime(EmployeeFeedback.FromDate).ToString("yyyy-MM-dd") : ""),
                     clConnObj.GetSqlParam("@rToDate", SqlDbType.Date,EmployeeFeedback.ToDate.ToString() !="9900-01-01" ? Convert.ToDateTime(EmployeeFeedback.ToDate).ToString("yyyy-MM-dd"):""),
                }));
            }
            catch (Exception ex)
            {
                // Logs and returns the empty DataSet rather than rethrowing.
                Log.Error(ex, ex.Message);
            }
            return dataset;
        }


    }
}
