/*
 * Builds dropdown option lists for asset pages. Each method runs stored query text through
 * clConnObj.ExecuteSQLAsync and turns the rows into SelectListItem lists. The category and
 * location lists are read through a LazyCache cache keyed by the user's organisation, while the
 * status lists go to the database on each call. Every method logs any exception with Serilog and
 * returns an empty list instead of throwing, so a failed lookup shows up as an empty dropdown.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Primitives;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        public async Task<List<SelectListItem>> LoadAssetCategoryDropDown()
        {
            List<SelectListItem> listName = new List<SelectListItem>();
            try
            {
                IAppCache cache = new CachingService();

                DataSet dsListData = new DataSet();
                bool IsObsolete;
                IsObsolete = false;

                string QueryString = mr.aqqj.s;
                // The key joins the organisation id and the method name, so OrgId 12 gives
                // "12_LoadAssetCategoryDropDown". The query runs only when that key has no entry,
                // and later calls for the same organisation get the stored result without touching
                // the database.
                IEnumerable<SelectListItem> result = await cache.GetOrAddAsync<IEnumerable<SelectListItem>>(SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadAssetCategoryDropDown", async () =>
                {
                    return await clConnObj.ExecuteSQLAsync<SelectListItem>(QueryString, CommandType.Text,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString())
                        );

                }).ConfigureAwait(false);
                // ToList hands the caller a new list built from the cached sequence on every call.
                return result.ToList();
            }
            catch (Exception ex)
            {
                // After logging, control falls through to return the empty listName, so callers
                // never see the exception.
                Log.Error(ex, ex.Message);
            }
            return listName;
        }

        public async Task<List<SelectListItem>> LoadAssetLocationDropDown()
        {
            List<SelectListItem> listName = new List<SelectListItem>();
            try
            {
                DataSet dsListData = new DataSet();
                bool IsObsolete;
                IsObsolete = false;
                IAppCache cache = new CachingService();
                string QueryString = mr.auxg.s;
                // Uses the same per-organisation key scheme as the category list, with its own
                // method-name suffix so the two lists never share an entry.
                IEnumerable<SelectListItem> result = await cache.GetOrAddAsync<IEnumerable<SelectListItem>>(SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadAssetLocationDropDown", async () =>
                {
                    return await clConnObj.ExecuteSQLAsync<SelectListItem>(QueryString, CommandType.Text,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString())
                        );

                }).ConfigureAwait(false);
                return result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return listName;
        }

        /// <summary>
        /// Not cached: the caller's StatusTypeId chooses which status rows come back, and each call
        /// queries again.
        /// </summary>
        public async Task<List<SelectListItem>> LoadStatusDropDown(int StatusTypeId)
        {
            List<SelectListItem> listName = new List<SelectListItem>();
            try
            {
                DataSet dsListData = new DataSet();
                bool IsObsolete;
                IsObsolete = false;

                string QueryString = mr.auqi.s;
                return (await clConnObj.ExecuteSQLAsync<SelectListItem>(QueryString, CommandType.Text,
                    clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, StatusTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString())
                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return listName;
        }
        /// <summary>
        /// Synchronous variant whose status type and row id are fixed inside the method, so callers
        /// cannot choose them.
        /// </summary>
        public List<SelectListItem> LoadAssetOperationalStatusDropDown()
        {
            List<SelectListItem> listName = new List<SelectListItem>();
            try
            {
                DataSet dsListData = new DataSet();
                bool IsObsolete;
                IsObsolete = false;
                int StatusTypeId = 38;
                int Id = 134;
                string QueryString = mr.auln.s;
                // Result blocks the calling thread until the query finishes, and a failure then
                // arrives wrapped in an AggregateException, which the catch below still logs.
                return clConnObj.ExecuteSQLAsync<SelectListItem>(QueryString, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, StatusTypeId),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id)
                    ).Result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return listName;
        }
    }
}
