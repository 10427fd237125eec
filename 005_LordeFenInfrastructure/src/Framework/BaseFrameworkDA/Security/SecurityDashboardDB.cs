/*
 * Loads security-dashboard and employee-count data by running stored procedures and returning
 * their result sets as DataSets. Each public method copies fields of a SecurityDashboard into
 * typed SQL parameters and passes them to clConn.getDataSetAsync. Any exception is logged through
 * Serilog and swallowed, so callers get null rather than an exception and must check for it. The
 * class keeps only the connection-string options, and the methods share no other state.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Data;
using System.Threading.Tasks;
using System.Web;
using System.Security.Cryptography;


namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security
{
    /// <summary>
    /// Holds one string key/value pair. Nothing else in this file uses it.
    /// </summary>
    public class CustomDictionary
    {
        public string ItemKey { get; set; }
        public string ItemValue { get; set; }
    }
    public class SecurityDashboardDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Builds a new clConn from the stored options on every read, so each call to
        /// getDataSetAsync or GetSqlParam works on its own instance.
        /// </summary>
        public clConn clOnnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Only keeps the injected options. No connection is opened until a query method runs.
        /// </summary>
        public SecurityDashboardDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Sends OrgId, TabId and the FromDate–ToDate range to the dashboard-details procedure.
        /// </summary>
        public async Task<DataSet> GetSecurityDashboardList(SecurityDashboard securityDashboard)
        {
            DataSet? ds = null;
            try
            {
                ds = await clOnnObj.getDataSetAsync("[sSecurity].[pSecurityDashboardDetailsGet]", CommandType.StoredProcedure,
                 new SqlParameter[] {
                    #nullable disable
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, securityDashboard.OrgId),
                    clOnnObj.GetSqlParam("@rTabId", SqlDbType.Int, securityDashboard.TabId),
                    clOnnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, securityDashboard.FromDate),
                    clOnnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, securityDashboard.ToDate)
                });
                #nullable disable
            }
            catch (Exception e)
            {
                #nullable disable                
                #nullable disable
                if (e != null)
                {
                    #nullable disable
                    Serilog.Log.Error(e, e.Message);
                    #nullable disable
                }
            }
            // Still null here if the procedure call threw, since the catch block only logs.
            return ds;
        }
        /// <summary>
        /// Same pattern with OrgId and a date range, but the parameter names lack the "r" prefix.
        /// Each name must match the procedure's own declaration exactly.
        /// </summary>
        public async Task<DataSet> GetEmployeeCountLog(SecurityDashboard securityDashboard)
        {
            DataSet? ds = null;
            try
            {
                ds = await clOnnObj.getDataSetAsync("[sHrm].[pGetemployeetrackingcount]", CommandType.StoredProcedure,
                 new SqlParameter[] {
                    #nullable disable
                    clOnnObj.GetSqlParam("@OrgId", SqlDbType.Int, securityDashboard.OrgId),
                    clOnnObj.GetSqlParam("@FromDate", SqlDbType.DateTime, securityDashboard.FromDate),
                    clOnnObj.GetSqlParam("@ToDate", SqlDbType.DateTime, securityDashboard.ToDate)
                });
                #nullable disable
            }
            catch (Exception e)
            {
                #nullable disable                
                #nullable disable
                if (e != null)
                {
                    #nullable disable
                    Serilog.Log.Error(e, e.Message);
                    #nullable disable
                }
            }
            return ds;
        }

        /// <summary>
        /// Filters by the Year and Month integers instead of a date range, so FromDate and ToDate
        /// are ignored here.
        /// </summary>
        public async Task<DataSet> GetEmployeeCountLogMonthwise(SecurityDashboard securityDashboard)
        {
            DataSet? ds = null;
            try
            {
                ds = await clOnnObj.getDataSetAsync("[sHrm].[pEmployeeMasterListingAllGetCount]", CommandType.StoredProcedure,
                 new SqlParameter[] {
                    #nullable disable
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, securityDashboard.OrgId),
                    clOnnObj.GetSqlParam("@Year", SqlDbType.Int, securityDashboard.Year),
                    clOnnObj.GetSqlParam("@Month", SqlDbType.Int, securityDashboard.Month)
                   
                });
                #nullable disable
            }
            catch (Exception e)
            {
                #nullable disable                
                #nullable disable
                if (e != null)
                {
                    #nullable disable
                    Serilog.Log.Error(e, e.Message);
                    #nullable disable
                }
            }
            return ds;
        }
    }
}
