/*
 * Reads and writes blog posts, comments, activity and favourites through stored procedures in the
 * sCommunication schema. Each public method builds string-valued parameters from a Blog and hands
 * them to a fresh clConn. The add methods return the procedure's scalar converted with
 * Convert.ToInt64. The list methods cast the dynamic query result to IEnumerable<Blog> and copy it
 * into a List. GetBlogList and GetBlogActivitiesList each register a different custom mapping for
 * Blog before querying, and they serialise that register-then-query pair through the static
 * _blogMapLock.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Communication.CommunicationDA
{
    public class BlogDB
    {
        /// <summary>
        /// Connection settings handed to every clConn this class creates; nothing else in the class
        /// reads them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        // Holds a Blog map registration together with the query that reads through it.
        private static readonly SemaphoreSlim _blogMapLock = new SemaphoreSlim(1, 1);

        public BlogDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every access, so a single CreateBlog call creates seven instances
        /// (six GetSqlParam calls plus one execute call), and none is kept between calls.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        #region  pBlogAdd
        /// <summary>
        /// Inserts a blog post via pBlogAdd. Numbers and bools go over as strings, so IsPublish
        /// true is sent as "True" and Id 0 as "0". The scalar result passes through
        /// Convert.ToInt64, so a null result gives 0 and a non-numeric one throws, which is logged
        /// and rethrown.
        /// </summary>
        public async Task<long> CreateBlog(Blog BlogData)
        {
            long lReturn = 0;
            string _BlogAdd = "sCommunication.pBlogAdd";

            try
            {
                lReturn = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_BlogAdd, CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, BlogData.Id.ToString()),
                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, BlogData.OrgId.ToString()),
                                           clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, BlogData.Title),
                                           clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, BlogData.Remark),
                                           clConnObj.GetSqlParam("@rIsPublish", SqlDbType.Bit, BlogData.IsPublish.ToString()),
                                           clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, BlogData.CreatedUserId.ToString())));
            }
            catch (Exception ex)
            {
                // Logs the exception with its message, then a bare throw rethrows it, so the
                // caller gets the original exception and stack trace; every method in this class
                // follows this pattern.
                Log.Error(ex, ex.Message);
                throw;
            }
            return lReturn;
        }
        #endregion

        #region pBlog_Get
        public async Task<List<Blog>> GetBlogList(Blog SetupObject, bool IsSearch)
        {
            List<Blog> lReturn = new();
            string _BlogGet = "sCommunication.pBlogGet";
            dynamic rowsAffected = null;
            try
            {
                // Pairs Id with BlogId and Remark with BlogRemark. GetBlogActivitiesList pairs
                // only Id with BlogId, so without the lock one query could run under the other's
                // map.
                Dictionary<string, string> Custommapper = new Dictionary<string, string>
               {
                   { "Id", "BlogId" },
                   { "Remark", "BlogRemark" }
               };
                // Waits before entering the try, so a failed wait is never followed by a Release
                // of a slot this call does not hold; the semaphore's count of 1 admits one holder
                // at a time.
                await _blogMapLock.WaitAsync();
                try
                {
                // Registration has to precede the query inside the same locked region; moving it
                // outside would let another caller register its own map in between.
                clConnObj.customMapper<Blog>(Custommapper);
                rowsAffected = await clConnObj.ExecuteSQLAsync<Blog>(_BlogGet, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SetupObject.Id.ToString()),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SetupObject.CreatedUserId.ToString()),
                                   clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, SetupObject.Title),
                                   clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit, IsSearch.ToString()));
                }
                finally
                {
                    // Released in finally so that a failing query still frees the lock; otherwise
                    // every later GetBlogList or GetBlogActivitiesList call would wait forever.
                    _blogMapLock.Release();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // rowsAffected is dynamic, so it is cast to IEnumerable<Blog> before ToList; if the
            // query throws, the rethrow means this line is never reached with null.
            return ((IEnumerable<Blog>)rowsAffected).ToList();
        }
        #endregion

        #region pBlogCommentAdd
        /// <summary>
        /// Adds a comment to the blog named by BlogId (not Id) via pBlogCommentAdd, taking the
        /// comment text from Remark. Returns the scalar as a long, or 0 when it is null.
        /// </summary>
        public async Task<long> CreateBlogComment(Blog BlogData)
        {
            long lReturn = 0;
            string _BlogAdd = "sCommunication.pBlogCommentAdd";
            try
            {
                lReturn = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_BlogAdd, CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rBlogId", SqlDbType.BigInt, BlogData.BlogId.ToString()),
                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, BlogData.OrgId.ToString()),
                                           clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, BlogData.Remark),
                                           clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, BlogData.CreatedUserId.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lReturn;
        }
        #endregion

        #region pBlogCommentGet
        /// <summary>
        /// Lists comments for SetupObject.BlogId only, and no other field is sent. It registers no
        /// custom map and does not take _blogMapLock.
        /// </summary>
        public async Task<List<Blog>> GetBlogCommentList(Blog SetupObject)
        {
            List<Blog> lReturn = new();
            string _BlogCommentGet = "sCommunication.pBlogCommentGet";
            dynamic rowsAffected = null;
            try
            {
                rowsAffected = await clConnObj.ExecuteSQLAsync<Blog>(_BlogCommentGet, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rBlogId", SqlDbType.BigInt, SetupObject.BlogId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ((IEnumerable<Blog>)rowsAffected).ToList();
        }
        #endregion

        #region pBlogActivitiesGet
        /// <summary>
        /// Lists activity for one user. Only BlogId is remapped onto Id; the map is registered and
        /// read under the same lock as GetBlogList's, so neither replaces the other mid-query.
        /// </summary>
        public async Task<List<Blog>> GetBlogActivitiesList(Blog SetupObject)
        {
            List<Blog> lReturn = new();
            string _BlogActivitiesGet = "sCommunication.pBlogActivitiesGet";
            dynamic rowsAffected = null;
            try
            {
                Dictionary<string, string> Custommapper = new Dictionary<string, string>
               {
                   { "Id", "BlogId" }
               };
                await _blogMapLock.WaitAsync();
                try
                {
                clConnObj.customMapper<Blog>(Custommapper);
                rowsAffected = await clConnObj.ExecuteSQLAsync<Blog>(_BlogActivitiesGet, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SetupObject.CreatedUserId.ToString()));
                }
                finally
                {
                    _blogMapLock.Release();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ((IEnumerable<Blog>)rowsAffected).ToList();
        }
        #endregion

        #region pBlogFavoriteAdd
        /// <summary>
        /// Records a favourite via pBlogFavoriteAdd, sending only BlogId and CreatedUserId, so
        /// OrgId, Title and the other fields of BlogData are ignored. Returns the scalar as a long,
        /// or 0 when it is null.
        /// </summary>
        public async Task<long> CreateBlogFavorite(Blog BlogData)
        {
            long lReturn = 0;
            string _BlogFavoriteAdd = "sCommunication.pBlogFavoriteAdd";
            try
            {
                lReturn = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_BlogFavoriteAdd, CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rBlogId", SqlDbType.BigInt, BlogData.BlogId.ToString()),
                                           clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, BlogData.CreatedUserId.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lReturn;
        }
        #endregion
    }
}
