/*
 * Reads, updates and saves the diagnosis tracker display parameters of one organisation through
 * three stored procedures in the sOrderEntry schema. Each method builds its own clConn from the
 * injected connection strings and sends the organisation id as an Int parameter. Every method logs
 * exceptions and does not rethrow them. On failure a caller gets an empty DataSet, a task that
 * completes normally, or simply no effect.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;


namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    public class DiagnosisTrackertipsDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public DiagnosisTrackertipsDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property constructs a new clConn from the stored options, so every
        /// method below gets its own instance.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Returns the DataSet filled by the display procedure for the organisation. On any
        /// exception the error is logged and the empty DataSet created at the start is returned, so
        /// the caller sees no exception.
        /// </summary>
        public async Task<DataSet> BindParametersToDisplay(int OrgId)
        {
            DataSet ds = new DataSet();
            try
            {
                string strSQLCommand = "";
                strSQLCommand = "[sOrderEntry].[pBindDiagnosistrackerTipsDisplay]";
                ds = await clConnObj.getDataSetAsync(strSQLCommand, System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()));
                return ds;

            }
            catch (Exception ex)
            {
              
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        
        /// <summary>
        /// Runs the update procedure through the scalar call and ignores the scalar it returns. A
        /// failure is logged and swallowed, so the task still completes normally.
        /// </summary>
        public async Task UpdateParametersToDisplay(int OrgId)
        {
           
            try
            {
                string strSQLCommand = "";
                strSQLCommand = "[sOrderEntry].[pUpdateDiagnosisTrackerDisplay]";
                await clConnObj.ExecuteSQLScalarAsync(strSQLCommand, System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()));

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
   
            }
           }

        public void SaveParametersToDisplay(int OrgId,long CreatedUserId,string str)
        {

            try
            {
                string strSQLCommand = "";
                strSQLCommand = "[sOrderEntry].[pDiagnosisTrackerToDisplay]";
                clConnObj.ExecuteNonQuerySQL(strSQLCommand,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rXML", System.Data.SqlDbType.NVarChar, str.ToString()));

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);

            }
        }
    }
}
