/*
 * Wraps two stored procedures for assign-task records: one inserts a task and returns the
 * procedure's scalar result, the other fetches a filtered list of tasks. Both methods pass every
 * value to the procedure as a string through GetSqlParam, tagged with an SqlDbType. Each failure
 * is logged with Serilog and then rethrown, so callers still see the original exception.
 */
using System.Data;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core.Business.CommunicationBE;

namespace LordeFen.Infrastructure.Business.Communication.CommunicationDA
{
    public class AssignTaskDB
    {
        /// <summary>
        /// Connection settings injected through the options pattern, kept so that each clConn can
        /// be built from them.
        /// </summary>
        readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public AssignTaskDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Expression-bodied, so every read creates a new clConn; one call to CreateAssignTask
        /// reads it ten times, once for the execute call and once per parameter.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Create Assign Task
        /// </summary>
        /// <param name="AssignTaskData"></param>
        /// <returns></returns>
        public async Task<long> CreateAssignTask(AssignTask AssignTaskData)
        {
            long res = 0;
            string sSQL = "sCommunication.pAssignTaskAdd";
            try
            {
                // Convert.ToInt64 turns a null scalar into 0 but throws on DBNull or a non-numeric
                // value. The dates are formatted as yyyy-MM-dd, so any time of day on AssignedDate
                // or DueDate is dropped before it reaches the DateTime parameter.
                res = Convert.ToInt64( await clConnObj.ExecuteSQLScalarAsync(sSQL, CommandType.StoredProcedure,
                                new SqlParameter[]{ clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AssignTaskData.Id.ToString()),
                                                            clConnObj.GetSqlParam("@rAssignedToSourceTypeId", SqlDbType.Int, AssignTaskData.AssignedToSourceTypeId.ToString()),
                                                            clConnObj.GetSqlParam("@rAssignedToSourceId", SqlDbType.Int, AssignTaskData.AssignedToSourceId.ToString()),                                                            
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AssignTaskData.OrgId.ToString()),
                                                            clConnObj.GetSqlParam("@rAssignedDate", SqlDbType.DateTime, AssignTaskData.AssignedDate.ToString("yyyy-MM-dd")),
                                                            clConnObj.GetSqlParam("@rDueDate", SqlDbType.DateTime, AssignTaskData.DueDate.ToString("yyyy-MM-dd")),
                                                            clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, AssignTaskData.Remark),
                                                            clConnObj.GetSqlParam("@rIsCompleted", SqlDbType.Bit, AssignTaskData.IsCompleted.ToString()),
                                                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, AssignTaskData.CreatedUserId.ToString())}));
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown with a bare throw, which keeps its
                // original stack trace.
                Log.Error(ex, ex.Message);
                throw;
            }

            // Reached only when the procedure call succeeds; the 0 set at the start is overwritten
            // by the converted scalar.
            return res;

        }

        /// <summary>
        /// Get Assign Task List
        /// </summary>
        /// <param name="SetupObject"></param>
        /// <param name="IsAssignTaskToMe"></param>
        /// <param name="IsSearch"></param>
        /// <returns></returns>
        public async Task<List<AssignTask>> GetAssignTaskList(AssignTask SetupObject, bool IsAssignTaskToMe, bool IsSearch)
        {
            List<AssignTask> records = new List<AssignTask>();
            string sSQL = "sCommunication.pAssignTaskGet";
            dynamic result = null;

            try
            {
                // Only Id, OrgId, CreatedUserId and Status are read from SetupObject; its other
                // fields have no effect on the query. The two flags are passed as their bool text,
                // True or False.
                result = await clConnObj.ExecuteSQLAsync<AssignTask>(sSQL, CommandType.StoredProcedure,
                                new SqlParameter[]{ clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SetupObject.Id.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SetupObject.CreatedUserId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsAssignTaskToMe", SqlDbType.Bit, IsAssignTaskToMe.ToString()),
                                                    clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit, IsSearch.ToString()),
                                                    clConnObj.GetSqlParam("@rStatus", SqlDbType.Int, SetupObject.Status.ToString())});
            }
            catch (Exception ex)
            {
                // Same log-and-rethrow as in CreateAssignTask, so the method never returns a
                // partial or empty list on failure.
                Log.Error(ex, ex.Message);
                throw;
            }


            // The dynamic result is cast to IEnumerable<AssignTask> at run time, so a change in what
            // ExecuteSQLAsync returns surfaces here only when the method runs, not at compile
            // time.
            return ((IEnumerable<AssignTask>)result).ToList();

        }
    }
}
