/*
 * Calls three order-entry stored procedures, each keyed by an organisation id. The first returns a
 * DataSet. The second runs a scalar call and discards its result. The third runs a non-query that
 * also passes a creating user id and a string sent as @rXML. Every failure is logged through
 * Serilog and swallowed, so callers get an empty DataSet or no effect instead of an exception.
 */
using LazyCache;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using System.Diagnostics.Metrics;

namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    public class DiagnosisTrackertipsDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public DiagnosisTrackertipsDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn from the injected connection options on every read, so each call
        /// below works on its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public async Task<DataSet> BindParametersToDisplay(int OrgId)
        {
            DataSet ds = new DataSet();
            try
            {
                string strQuery = "";
                strQuery = "[sOrderEntry].[pBindDiagnosistrackerTipsDisplay]";
                ds = await clConnObj.getDataSetAsync(strQuery, CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                return ds;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after a logged exception, so ds is still the empty DataSet created
            // above and the caller gets no tables.
            return ds;
        }
        public async Task UpdateParametersToDisplay(int OrgId)
        {
            try
            {
                string strQuery = "";
                strQuery = "[sOrderEntry].[pUpdateDiagnosisTrackerDisplay]";
                await clConnObj.ExecuteSQLScalarAsync(strQuery, CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A null str makes str.ToString() throw before the procedure call; like every other
        /// failure here, that is only logged.
        /// </summary>
        public void SaveParametersToDisplay(int OrgId, long CreatedUserId, string str)
        {
            try
            {
                string strQuery = "";
                strQuery = "[sOrderEntry].[pDiagnosisTrackerToDisplay]";
                clConnObj.ExecuteNonQuerySQL(strQuery,
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                              clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CreatedUserId.ToString()),
                              clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, str.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

    }
}
