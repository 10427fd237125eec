/*
 * Reads and writes query categories, queries and their remark comments by running one stored
 * procedure per public method through clConn. Each method copies fields of a Query object into
 * SqlParameters, passing every value as a string together with its SqlDbType. Write methods return
 * the procedure's scalar result converted to an int or long. Read methods may first hand
 * customMapper a name map, then cast the dynamic result to IEnumerable<Query> and copy it into a
 * List<Query>. Every method logs any exception through Serilog's static Log and rethrows it.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Communication.CommunicationDA
{
    #region DbClass
    /// <summary>
    /// Holds only the connection options; each database call builds its own clConn through
    /// clConnObj, so instances of this class keep no per-call state between methods.
    /// </summary>
    public class QueryDB
    {
        /// <summary>
        /// Connection options from the options system, handed unchanged to every clConn that
        /// clConnObj creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Receives the connection string options through dependency injection; they are stored and
        /// not read until a method runs.
        /// </summary>
        public QueryDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        //clConn class is used to excute the queries
        public clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// add and update query category
        /// </summary>
        /// <param name="CategoryData"></param>
        /// <returns></returns>
        #region QueryMaster

        public async Task<int> CreateQueryCategoryMaster(Query CategoryData)
        {
            // Stays 0 unless the scalar call returns a value; Convert.ToInt32 also turns a null
            // scalar into 0.
            int lastId = 0;
            string spName = "sCommunication.pQueryCategoryMasterAdd";
            try
            {
                // Passing QueryCategoryId as @rId lets the one procedure both add and update.
                // Convert.ToInt32 throws OverflowException for a scalar above int range, and
                // InvalidCastException for DBNull. Both reach the catch block and are rethrown.
                // The Bit parameter gets bool.ToString(), which is "True" or "False".
                lastId = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(spName, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.BigInt, CategoryData.QueryCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, CategoryData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt, CategoryData.UpdatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rInchargeEmployeeId", System.Data.SqlDbType.BigInt, CategoryData.InchargeEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rInchargeRoleId", System.Data.SqlDbType.Int, CategoryData.InchargeRoleId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, CategoryData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, CategoryData.Title),
                    clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.VarChar, CategoryData.Remark),
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, CategoryData.IsObsolete.ToString())
                }));
            }
            catch (Exception e)
            {
                // Logging with the exception object keeps its stack trace in the log, and the bare
                // throw below rethrows it with the original stack intact.
                Log.Error(e, e.Message);
                throw;
            }
            return lastId;
        }
        #endregion

        #region Query

        /// <summary>
        /// List query data
        /// </summary>
        /// <param name="QueryMasterObject"></param>
        /// <returns></returns>
        public async Task<List<Query>> GetQueryCategoryMasterList(Query QueryMasterObject)
        {
            List<Query> lst = new List<Query>();
            string spName = "sCommunication.pQueryCategoryMasterGet";
            // Declared dynamic because ExecuteSQLAsync's result is cast only after the try block.
            dynamic result = null;
            try
            {
                // Pairs the name Id with QueryCategoryId and InchargeEmployeeId with EmployeeId
                // for customMapper. The next line reads clConnObj again, which creates a fresh
                // clConn.
                var maps = new Dictionary<string, string>() { { "Id", "QueryCategoryId" }, { "InchargeEmployeeId", "EmployeeId" } };
                clConnObj.customMapper<Query>(maps);
                // Filters by category id, organisation and title; the category id goes as BigInt
                // here, while GetViewQueryList sends it as Int.
                result = await clConnObj.ExecuteSQLAsync<Query>(spName, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, QueryMasterObject.QueryCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, QueryMasterObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, QueryMasterObject.Title)
                });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            // This cast and ToList sit outside the try block. A null result makes ToList throw
            // ArgumentNullException, and that exception is not logged by this method.
            return ((IEnumerable<Query>)result).ToList();
        }
        #endregion

        /// <summary>
        /// get view query list
        /// </summary>
        /// <param name="QueryListData"></param>
        /// <returns></returns>
        public async Task<List<Query>> GetQueryList(Query QueryListData)
        {
            List<Query> lst = new List<Query>();
            string spName = "sCommunication.pQueryListGet";
            dynamic result = null;
            try
            {
                // Filters by query id, category, creator and organisation. No name map is
                // registered before this read, unlike the other list methods.
                result = await clConnObj.ExecuteSQLAsync<Query>(spName, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.BigInt, QueryListData.QueryId.ToString()),
                    clConnObj.GetSqlParam("@rQueryCategoryId",System.Data.SqlDbType.BigInt, QueryListData.QueryCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",System.Data.SqlDbType.BigInt, QueryListData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, QueryListData.OrgId.ToString()),
                });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            // Copies the enumerable into a new list, so callers get a materialized List<Query>
            // rather than the dynamic result.
            return ((IEnumerable<Query>)result).ToList();
        }

        /// <summary>
        /// add new query for particular category
        /// </summary>
        /// <param name="NewQueryData"></param>
        /// <returns></returns>
        public async Task<int> NewQueryAdd(Query NewQueryData)
        {
            int lastId = 0;
            string spName = "sCommunication.pQueryAdd";
            try
            {
                // The category id is sent as Int here, while the read methods send it as BigInt.
                // As in CreateQueryCategoryMaster, a null scalar yields 0 and a value above int
                // range throws after being logged.
                lastId = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(spName, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                    clConnObj.GetSqlParam("@rQueryCategoryId",System.Data.SqlDbType.Int, NewQueryData.QueryCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, NewQueryData.QueryId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, NewQueryData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedDateTime", System.Data.SqlDbType.DateTime, NewQueryData.CreatedDateTime.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, NewQueryData.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, NewQueryData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, NewQueryData.Title),
                    clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.VarChar, NewQueryData.Remark),
                    clConnObj.GetSqlParam("@rIsUserView", System.Data.SqlDbType.Bit, NewQueryData.IsUserView.ToString()),
                    clConnObj.GetSqlParam("@rIsAssigneeView", System.Data.SqlDbType.Bit, NewQueryData.IsAssigneeView.ToString())
                }));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return lastId;
        }

        /// <summary>
        /// list the query master data by title 
        /// </summary>
        /// <param name="ViewQueryObject"></param>
        /// <returns></returns>
        public async Task<List<Query>> GetViewQueryList(Query ViewQueryObject)
        {
            List<Query> lst = new List<Query>();
            // Calls the same procedure as GetQueryCategoryMasterList. It differs by sending @rId
            // as Int and by mapping only Id to QueryCategoryId.
            string spName = "sCommunication.pQueryCategoryMasterGet";
            dynamic result = null;
            try
            {
                var maps = new Dictionary<string, string>() { { "Id", "QueryCategoryId" } };
                clConnObj.customMapper<Query>(maps);
                result = await clConnObj.ExecuteSQLAsync<Query>(spName, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int, ViewQueryObject.QueryCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, ViewQueryObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle",System.Data.SqlDbType.VarChar, ViewQueryObject.Title)
                });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return ((IEnumerable<Query>)result).ToList();
        }

        /// <summary>
        /// save remark comment for particular query 
        /// </summary>
        /// <param name="ViewData"></param>
        /// <returns></returns>
        public async Task<long> CreateQueryRemark(Query ViewData)
        {
            // Uses long, unlike the other write methods, because the scalar is read with
            // Convert.ToInt64 and may exceed int range.
            long lastId = 0;
            string spName = "sCommunication.pQueryRemarkCommentAdd";
            try
            {
                // @rId carries QueryCategoryId, while QueryId goes separately as @rQueryId.
                // CreatedDateTime is again reduced to its date by the "yyyy-MM-dd" format.
                lastId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(spName, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int, ViewData.QueryCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rQueryId", System.Data.SqlDbType.BigInt, ViewData.QueryId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, ViewData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedDateTime", System.Data.SqlDbType.DateTime, ViewData.CreatedDateTime.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ViewData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.VarChar, ViewData.Remark),
                    clConnObj.GetSqlParam("@rIsUserView", System.Data.SqlDbType.Bit, ViewData.IsUserView.ToString())
                }));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return lastId;
        }

        /// <summary>
        /// used to list query remarks for particular query
        /// </summary>
        /// <param name="ViewRemark"></param>
        /// <returns></returns>
        public async Task<List<Query>> GetViewQueryRemarkList(Query ViewRemark)
        {
            List<Query> lst = new List<Query>();
            string spName = "sCommunication.pViewQueryRemarkGet";
            dynamic result = null;
            try
            {
                // Maps Id to QueryCommentId, so the list is keyed by comment rather than by
                // category.
                var maps = new Dictionary<string, string>() { { "Id", "QueryCommentId" } };
                clConnObj.customMapper<Query>(maps);
                // @rId carries QueryCommentId and @rQueryId the query the remarks belong to, both
                // as BigInt.
                result = await clConnObj.ExecuteSQLAsync<Query>(spName, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.BigInt, ViewRemark.QueryCommentId.ToString()),
                    clConnObj.GetSqlParam("@rQueryId",System.Data.SqlDbType.BigInt, ViewRemark.QueryId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, ViewRemark.OrgId.ToString())
                });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return ((IEnumerable<Query>)result).ToList();
        }

        /// <summary>
        /// get query queue for particular user
        /// </summary>
        /// <param name="QueryQueueData"></param>
        /// <returns></returns>
        public async Task<List<Query>> GetQueryQueue(Query QueryQueueData)
        {
            List<Query> lst = new List<Query>();
            string spName = "sCommunication.pQueryQueueGet";
            dynamic result = null;
            try
            {
                // Uses the same Id-to-QueryCommentId map as GetViewQueryRemarkList.
                var maps = new Dictionary<string, string>() { { "Id", "QueryCommentId" } };
                clConnObj.customMapper<Query>(maps);
                // The Query's SourceId is sent under the parameter name @rUserSourceId, the only
                // place the two names differ.
                result = await clConnObj.ExecuteSQLAsync<Query>(spName, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                    clConnObj.GetSqlParam("@rQueryCategoryId",System.Data.SqlDbType.BigInt, QueryQueueData.QueryCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",System.Data.SqlDbType.BigInt, QueryQueueData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rQueryId", System.Data.SqlDbType.BigInt, QueryQueueData.QueryId.ToString()),
                    clConnObj.GetSqlParam("@rUserSourceId",System.Data.SqlDbType.BigInt, QueryQueueData.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, QueryQueueData.OrgId.ToString())
                });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return ((IEnumerable<Query>)result).ToList();
        }

        /// <summary>
        /// update query remark seen detail 
        /// </summary>
        /// <param name="UpdateView"></param>
        /// <returns></returns>
        public async Task<int> UpdateQuery(Query UpdateView)
        {
            // Holds whatever scalar pUpdateQuery returns, converted to int, or 0 when that scalar
            // is null.
            int lastId = 0;
            string spName = "sCommunication.pUpdateQuery";
            try
            {
                // Sends only QueryId and IsUserView, so no other field of UpdateView reaches the
                // procedure.
                lastId = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(spName, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                    clConnObj.GetSqlParam("@rQueryId",System.Data.SqlDbType.BigInt, UpdateView.QueryId.ToString()),
                    clConnObj.GetSqlParam("@rIsUserView", System.Data.SqlDbType.Bit, UpdateView.IsUserView.ToString())
                }));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return lastId;
        }

        #endregion

    }
}
