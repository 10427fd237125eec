/*
 * Stores and reads news items and their comments through stored procedures in the sCommunication
 * schema. Each method builds typed SQL parameters from a News object and runs one procedure
 * through a clConn created from the injected connection strings. The result is either a scalar
 * converted to a long or the returned rows turned into a list of News. Failures are logged with
 * Serilog and rethrown unchanged, so callers still see the original exception.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Communication.CommunicationDA
{
    public class NewsDB
    {
        /// <summary>
        /// Injected connection-string options; the only state the class keeps, and every database
        /// call is built from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #region "..:: Constructor ::.."
        public NewsDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion

        #region "..:: Properties ::.."
        /// <summary>
        /// Expression-bodied, so each read constructs a new clConn; within one method the parameter
        /// builders and the execute call each get their own instance rather than sharing one.
        /// </summary>
        public clConn clConnObj => new clConn(this.strConnectionString);
        #endregion

        #region "..:: CreateNews ::.."
        /// <summary>
        /// Create News 
        /// </summary>
        public async Task<long> CreateNews(News NewsData)
        {
            long retVal = 0;
            string strprocname = "sCommunication.pNewsAdd";
            try
            {
                // Every value is passed as text tagged with its SqlDbType, so numeric ids go
                // through ToString; a NewsId of 0 reaches @rId as "0". Convert.ToInt64 turns the
                // first scalar result into the returned long and throws on a non-numeric or
                // out-of-range value.
                retVal = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strprocname, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,NewsData.NewsId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,NewsData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,NewsData.Title),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar,NewsData.Remark),
                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,NewsData.CreatedUserId.ToString()),
                    }));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }

            return retVal;
        }
        #endregion

        #region "..:: GetNewsList ::.."
        /// <summary>
        /// get the NewsList 
        /// </summary>
        public async Task<List<News>> GetNewsList(News SetupObject, bool IsSearch)
        {

            List<News> retVal = new List<News>();
            String strprocname = "sCommunication.pNewsGet";
            dynamic rdr = null;
            try
            {
                // Pairs the names Id and Remark with NewsId and NewsRemark; this pairing is handed
                // to customMapper for News before the query runs.
                var customMappings = new Dictionary<string, string>
                {
                    { "Id", "NewsId" },
                    { "Remark", "NewsRemark" }
                };
                clConnObj.customMapper<News>(customMappings);
                // IsSearch is sent as a bit through its text form, "True" or "False".
                rdr = await clConnObj.ExecuteSQLAsync<News>(strprocname, CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SetupObject.NewsId.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, SetupObject.Title),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit, IsSearch.ToString())
                });

                // rdr is dynamic, so this cast is checked only at run time; a result that is not
                // an IEnumerable<News> raises InvalidCastException here, which the catch logs and
                // rethrows.
                return ((IEnumerable<News>)rdr).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        #endregion

        #region "..:: CreateNewsComment ::.."
        /// <summary>
        /// Create News comment
        /// </summary>
        public async Task<long> CreateNewsComment(News NewsData)
        {
            long retVal = 0;
            string strprocname = "sCommunication.pNewsCommentAdd";
            try
            {
                // Same scalar path as CreateNews but with no title; @rNewsId links the comment to
                // its news item.
                retVal = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strprocname, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rNewsId",SqlDbType.BigInt,NewsData.NewsId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,NewsData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar,NewsData.Remark),
                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,NewsData.CreatedUserId.ToString()),
                    }));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return retVal;
        }
        #endregion

        #region "..:: GetNewsCommentList ::.."
        /// <summary>
        /// get the NewsCommentList 
        /// </summary>
        public async Task<List<News>> GetNewsCommentList(News SetupObject)
        {

            List<News> retVal = new List<News>();
            String strprocname = "sCommunication.pNewsCommentGet";
            dynamic rdr = null;
            try
            {
                // Only NewsId is sent as a filter, and unlike GetNewsList no customMapper call
                // comes before this query.
                rdr = await clConnObj.ExecuteSQLAsync<News>(strprocname, CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rNewsId", SqlDbType.BigInt, SetupObject.NewsId.ToString())
                });

                return ((IEnumerable<News>)rdr).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        #endregion
    }
}
