/*
 * Serves JSON endpoints under Common/{action} for the web pages: page-name suggestions, the user's
 * favourite screens, free-text lookups by context key, resolving a screen name to a URL, and a
 * session check that returns the organisation id. Each endpoint queries through clConnObj and
 * turns the result into a JSON array or value. Suggestion, favourite and lookup results are cached
 * with LazyCache and then filtered in memory for the caller. GetSearchCondition writes ObsoletedId
 * and ExcludingIds, and GetNames reads them, so within a request the condition must be parsed
 * before those fields are used. Failures are logged with Serilog and answered with a fallback
 * value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Data.Common;
using LordeFen.SessionHelper;
using System.Collections;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Primitives;
using LazyCache;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;


namespace LordeFen.Web.Controllers
{
    [Route("[controller]/[action]")]
    [ApiExplorerSettings(IgnoreApi = true)]
    public partial class CommonController : CommonBaseController
    {
        IWebHostEnvironment _env;
        /// <summary>
        /// Built from the connection string held by the base controller, and every query in this
        /// controller runs through it.
        /// </summary>
        private readonly clConn clConnObj;
        private readonly CommonFunction commonFunction;
        /// <summary>
        /// Set by GetSearchCondition from an "ObsoletedId:" entry of a context key and reduced to
        /// numeric ids joined by commas. GetNames uses it in its cache key and its query text. It
        /// stays empty when the key has no such entry.
        /// </summary>
        string ObsoletedId = "";
        /// <summary>
        /// Filled the same way as ObsoletedId, but from an "ExcludingIds:" entry.
        /// </summary>
        string ExcludingIds = "";
        /// <summary>
        /// The environment is kept so it can be passed to MyDashboardService when a screen's URL is
        /// resolved.
        /// </summary>
        public CommonController(IOptions<ConnectionStrings> strConnectionString,
            IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration, IWebHostEnvironment env) : base(strConnectionString, httpContextAccessor, configuration)
        {
            _env = env;
            clConnObj = new clConn(_strConnectionString);
            commonFunction = new CommonFunction(_strConnectionString, _configuration, _httpContextAccessor);
        }

        public void OnGet()
        {

        }

        /// <summary>
        /// Returns at most 10 page names that contain term, ignoring case. The full list of names
        /// is cached, and each call only filters that list.
        /// </summary>
        public async Task<JsonResult> ProcessRequest(string term)
        {
            try
            {
                IEnumerable<string> str;
                IAppCache cachingService = new CachingService();
                // A user is limited to the role's page list only when multi-role login is off and
                // the profile's UserPermission is "N". Any other case takes the per-user list.
                if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Security.IsAllowLoginWithMultiRole")) == false &&
                SecuritySession.UserProfile.UserPermission.ToString() == "N")
                {
                    // The cache key holds the role id, so every user of that role shares the first
                    // list that was loaded.
                    str = await cachingService.GetOrAddAsync($"GetPagelistForSuggestionRoleWiseNg_{SecuritySession.UserProfile.RoleId}", async () =>
                    {
                        // @rtext is sent empty, so the procedure is not asked to filter and the
                        // whole list is cached. Matching on term happens in memory afterwards.
                        var result = await clConnObj.ExecuteSQLAsync<string>("[sCommon].[pGetScreenDatasRoleWise]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rtext", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, SecuritySession.UserProfile.CurrentScreenId.ToString()),
                        clConnObj.GetSqlParam("@rRoleId", SqlDbType.BigInt, SecuritySession.UserProfile.RoleId.ToString())
                        );
                        return result;
                    });
                    // Example: term "Stock" keeps "Stock Issue" and "Other Stock Batch" alike,
                    // because the match is a lowercase substring test anywhere in the name.
                    str = str.Where(o => o.ToLower().Contains(term.ToLower()));
                    str = str.Take(10).ToList();
                    return new JsonResult(str);
                }
                else
                {
                    // The cache key holds the user id, so each user gets a separate cached list
                    // from pGetScreenDatas.
                    str = await cachingService.GetOrAddAsync($"GetPagelistForSuggestionNg_{SecuritySession.UserProfile.UserId}", async () =>
                {
                    var result = await clConnObj.ExecuteSQLAsync<string>("[sCommon].[pGetScreenDatas]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rtext", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, SecuritySession.UserProfile.CurrentScreenId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                        );
                        return result;
                });
                }
                // ToList fixes the result before it is serialised. If term is null, ToLower throws
                // here and the catch below answers instead.
                str = str.Where(o => o.ToLower().Contains(term.ToLower()));

                str = str.Take(10).ToList();

                return new JsonResult(str);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On any failure the client receives the number 0 rather than an array.
            return new JsonResult(0);
        }

        /// <summary>
        /// Returns the current user's favourite screens as a JSON array, with PagePath rewritten
        /// for the screens named in the list below.
        /// </summary>
        public async Task<JsonResult> OnPostSearchDivFaourite()
        {
            try
            {
                IAppCache cachingService = new CachingService();
                // The procedure is called with user id 0, and its result is cached under the
                // organisation's key. The rows are split by UserId in the next step, so callers of
                // the same organisation share one fetch.
                var sSetFav = await cachingService.GetOrAddAsync($"{SecuritySession.UserProfile.OrgId}_UserFavouriteListsNg", async () =>
                {
                    var result = await clConnObj.getDataSetAsync("[sSecurity].[pUserFavoriteScreenGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, 0.ToString()));
                    return result;
                });
                // UserId is converted to text and parsed back as a long so it can be compared with
                // the row's long UserId column.
                var sSetFilter = sSetFav.Tables[0].AsEnumerable().Where(r => r.Field<long>("UserId") == long.Parse(SecuritySession.UserProfile.UserId.ToString())).ToList();
                var dtFilters = new System.Data.DataTable();
                if (sSetFilter.Any())
                {
                    // CopyToDataTable throws when there are no rows, hence the check. Because it
                    // copies the rows, the PagePath edits below do not change the cached DataSet.
                    // With no favourites, the empty table is serialised instead.
                    dtFilters = sSetFilter.CopyToDataTable();
                }
                var ds = new DataSet();
                ds.Tables.Add(dtFilters);
                string resultDiv = "";
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    resultDiv += " (" + ds.Tables[0].Rows.Count.ToString() + ")";

                    // Rows are visited in the order the procedure returned them, and only the
                    // matched ones are changed.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        string screenName = ds.Tables[0].Rows[i]["UserFavoraiteScreen"].ToString();
                        // Screens on this fixed list get their URL from MyDashboardService. All
                        // others keep the PagePath that came from the database. Matching is exact
                        // and case-sensitive.
                        if (screenName == "Stock Status" || screenName == "Stock Inward" || screenName == "Appointment" || screenName == "Patient Register" || screenName == "Time Slot Master" || screenName == "Visiting Doctor Master" || screenName == "Visiting Doctor Appointment" || screenName == "Time Slot Setup" || screenName == "Patient Register Analysis" || screenName == "Test Listing" || screenName == "Test Listing OPD" || screenName == "Test Update" || screenName == "Pulmonary Update" || screenName == "Audiometry Update" || screenName == "Test Analysis" || screenName == "Employee Analysis" || screenName == "Examination Request" || screenName == "Examination All" || screenName == "Vital Bulk Update" || screenName == "Diagnosis Update" || screenName == "Periodic Dashboard" || screenName == "Newly Diagnosed" || screenName == "General Examination Update" || screenName == "Letter Issue" || screenName == "Unfit Listing" || screenName == "Fitness Certificate" || screenName == "Examination Counselling" || screenName == "OPD List" || screenName == "Request Appointment" || screenName == "OPD" || screenName == "Criteria Group" || screenName == "Search Criteria Group" || screenName == "Employee Freeze Status" || screenName == "Examination Planning" || screenName == "Freeze Periodic List" || screenName == "Freeze Periodic All List" || screenName == "Test Due" || screenName == "Consolidated Cost" || screenName == "Import OPD" || screenName == "OPD DashBoard" || screenName == "Referral List" || screenName == "Lipid Profile Update" || screenName == "Nursing Listing" || screenName == "Pharmacy Queue Listing" || screenName == "Pharmacy Issue Return" || screenName == "Stock Batch" || screenName == "Stock Enquiry" || screenName == "Stock Inward Request" || screenName == "Stock Inward Return" || screenName == "Stock Issue" || screenName == "Stock Issue Request" || screenName == "Stock Issue Return" || screenName == "Stock Issue Bulk" || screenName == "Stock Issue Count" || screenName == "Other Stock Batch" || screenName == "Stock Transfer" || screenName == "Stock Transaction" || screenName == "Import Stock Item Restrictive" || screenName == "Stock Reset" || screenName == "Update WAC Cost" || screenName == "Stock Discard" || screenName == "Other Stock Issue" || screenName == "Stock Transfer Request" || screenName == "Stock Adjustment" || screenName == "Employee Direct Appointment" || screenName == "Employee Medical Records" || screenName == "Document Search Employee" || screenName == "My DashBoard")
                        {
                            // A new MyDashboardService is created for each matching row.
                            ds.Tables[0].Rows[i]["PagePath"] = new LordeFen.Portal.Portal.Service.MyDashboardService(_strConnectionString, _httpContextAccessor, _httpContextAccessor, _env).GetPageUrlByScreenName(screenName);
                        }

                    }

                }
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On failure an empty string is returned, not an empty array.
            return new JsonResult("");
        }

        /// <summary>
        /// Searches a lookup for names that match text. The body carries contextKey, which chooses
        /// the base SQL and the filters, and text, which is the search value.
        /// </summary>
        public async Task<JsonResult> GetNames([FromBody] object _object)
        {

            try
            {
                var str = Newtonsoft.Json.Linq.JObject.Parse(_object.ToString());
                IAppCache cachingService = new CachingService();
                // The interpolated parts are evaluated left to right. GetSearchCondition therefore
                // runs, and fills ObsoletedId and ExcludingIds, before those two fields are read
                // into the key. Each distinct text gets its own cache entry.
                var ds = await cachingService.GetOrAddAsync($"{GetContextKey(str.GetValue("contextKey").ToString())}_{GetSearchCondition(str.GetValue("contextKey").ToString())}_{str.GetValue("text").ToString()}_{ObsoletedId}_{ExcludingIds}",
                async () =>
                {

                    // The base query comes from the full context key, including any "#" or "@"
                    // part. The filters added next are appended with AND, so the base query must
                    // already end in a WHERE clause.
                    string sSql = clConnObj.getSQLFromTable(str.GetValue("contextKey").ToString());
                    // The search text is wrapped in % for a contains match and takes parameter
                    // position 0, so filter numbering starts at 1.
                    var sqlParams = new List<SqlParameter> { clConnObj.GetSqlParam("@rSearchText", SqlDbType.NVarChar, "%" + str.GetValue("text").ToString() + "%") };

                    // Each filter of the condition is a column and its value: the column goes in quoted, the value as a parameter.
                    if (GetSearchCondition(str.GetValue("contextKey").ToString()) != "")
                        foreach (string sFilter in Regex.Split(GetSearchCondition(str.GetValue("contextKey").ToString()), " AND ", RegexOptions.IgnoreCase))
                        {
                            // Example: the condition "StoreId=5 AND Type='A'" adds " AND [StoreId]
                            // = @rFilter1" and then " AND [Type] = @rFilter2". Any "]" in a column
                            // name is doubled so the name stays inside its brackets.
                            sSql += " AND [" + sFilter.Split('=')[0].Trim().Replace("]", "]]") + "] = @rFilter" + sqlParams.Count;
                            // The value is everything after the first "=", trimmed and stripped of
                            // surrounding single quotes, so 'A' is sent as A.
                            sqlParams.Add(clConnObj.GetSqlParam("@rFilter" + sqlParams.Count, SqlDbType.NVarChar, sFilter.Substring(sFilter.IndexOf('=') + 1).Trim().Trim('\'')));
                        }

                    string sObsoleteCondition = "";
                    // These three checks cover every case where one or both lists are non-empty.
                    // When both are empty, no clause is added.
                    if (ObsoletedId != "" && ExcludingIds != "")
                        sObsoleteCondition = " AND " + ObsoletedId + " AND " + ExcludingIds;
                    if (ObsoletedId != "" && ExcludingIds == "")
                        sObsoleteCondition = " AND " + ObsoletedId;
                    if (ObsoletedId == "" && ExcludingIds != "")
                        sObsoleteCondition = " AND " + ExcludingIds;

                    // The search clause built by clConn for this context key is wrapped in
                    // parentheses, so any OR inside it cannot escape the AND chain.
                    sSql = sSql + " AND (" + clConnObj.getSearchQuery(str.GetValue("contextKey").ToString(), str.GetValue("text").ToString(), "") + ") " + sObsoleteCondition;

                    return await clConnObj.getDataSetAsync(sSql, CommandType.Text, sqlParams.ToArray());
                });
                // The DataView is turned straight back into a table without a filter or sort, so
                // the rows are serialised as cached.
                var dv = new DataView(ds.Tables[0]);
                return new JsonResult(clConnObj.DataTableToJSONArray(dv.ToTable(), false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(new y<string>(""));
        }

        /// <summary>
        /// Returns the part before the first "#". If there is no "#", it returns the part before
        /// the first "@", or the whole key when neither is present. Example: "Employee@StoreId:5"
        /// gives "Employee".
        /// </summary>
        private string GetContextKey(string contextKey)
        {
            if (contextKey.Contains('#'))
            {
                return (contextKey.Split('#')[0]);
            }
            else
            {
                var a = (contextKey.Split('@'));
                return a[0].ToString();
            }
        }
        /// <summary>
        /// Turns a context key into an AND-joined condition, and also sets the ObsoletedId and
        /// ExcludingIds fields as a side effect.
        /// </summary>
        private string GetSearchCondition(string contextKey)
        {
            string Condition = "";
            try
            {
                if (contextKey.Contains('#'))
                {
                    // In the "#" form, the text between the first and second "#" is taken as it
                    // is, and the id fields are not touched.
                    Condition = (contextKey.Split('#')[1]);
                    return Condition;
                }
                else
                {
                    if (contextKey.Contains(":"))
                    {
                        // A key with ":" but no "@" has no a[1]. The IndexOutOfRangeException is
                        // caught below, the condition stays empty, and the id cleanup is skipped.
                        var a = (contextKey.Split('@'));
                        // Example: "Employee@StoreId:5/Type:A/ObsoletedId:3,x,4" splits into
                        // "Employee"-free parts "StoreId:5", "Type:A" and "ObsoletedId:3,x,4".
                        var KeyValue = a[1].Split('/');
                        for (int i = 0; i < KeyValue.Length; i++)
                        {
                            if (KeyValue[i].Contains(":"))
                            {

                                // The test is a substring match, so any part whose text contains
                                // "ObsoletedId" is taken as the id list and left out of the
                                // condition.
                                if (KeyValue[i].Contains("ObsoletedId"))
                                {
                                    ObsoletedId = KeyValue[i];
                                    continue;
                                }
                                if (KeyValue[i].Contains("ExcludingIds"))
                                {
                                    ExcludingIds = KeyValue[i];
                                    continue;
                                }
                                // Only the first pass rewrites ":" into "=". The second pass then
                                // keeps any part that has "=", including parts that already used
                                // "=".
                                KeyValue[i] = KeyValue[i].ToString().Replace(':', '=');

                            }
                        }
                        for (int i = 0; i < KeyValue.Length; i++)
                        {
                            if (KeyValue[i].Contains("="))
                            {
                                // For the example key, the result is "StoreId=5 AND Type=A".
                                Condition = (Condition == "" ? "" : Condition + " AND ") + KeyValue[i].ToString();
                            }
                        }

                    }
                    // Every ":" is removed, not only the first one. For the example,
                    // "ObsoletedId:3,x,4" becomes "3,x,4".
                    ObsoletedId = ObsoletedId.Replace("ObsoletedId", "");
                    ObsoletedId = ObsoletedId.Replace(":", "");
                    ExcludingIds = ExcludingIds.Replace("ExcludingIds", "");
                    ExcludingIds = ExcludingIds.Replace(":", "");
                    // Both are id lists that GetNames adds to its query text, so only their ids are kept.
                    ObsoletedId = string.Join(",", ObsoletedId.Split(',').Where(id => long.TryParse(id, out _)));
                    ExcludingIds = string.Join(",", ExcludingIds.Split(',').Where(id => long.TryParse(id, out _)));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Condition;
        }

        /// <summary>
        /// Finds a screen by name and returns its URL. If no one is logged in, it returns the login
        /// page URL instead.
        /// </summary>
        public JsonResult GetScreenByScreenName([FromBody] object str)
        {
            // The body is parsed before the try, so a body that is not valid JSON is not handled
            // by the catch below.
            dynamic n = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            DataSet ds;
            string returnurl;
            try
            {
                if (SecuritySession.UserProfile != null)
                {

                    // The screen name is sent as a varchar of length 200, and only the first
                    // returned row is used.
                    ds = clConnObj.getDataSet("[sSecurity].[pGetScreenNames]", clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, 200, n.ScreenName.Value));
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {

                        returnurl = string.Empty;
                        string screenName = ds.Tables[0].Rows[0]["Title"].ToString();

                        // Titles on this fixed list get their URL from MyDashboardService. Any
                        // other title builds its URL from the row's Page column.
                        if (screenName == "Stock Status" || screenName == "Stock Inward" || screenName == "Appointment" || screenName == "Patient Register" || screenName == "Time Slot Master" || screenName == "Visiting Doctor Master" || screenName == "Visiting Doctor Appointment" || screenName == "Time Slot Setup" || screenName == "Patient Register Analysis" || screenName == "Test Listing" || screenName == "Test Listing OPD" || screenName == "Test Update" || screenName == "Pulmonary Update" || screenName == "Audiometry Update" || screenName == "Test Analysis" || screenName == "Employee Analysis" || screenName == "Examination Request" || screenName == "Examination All" || screenName == "Vital Bulk Update" || screenName == "Diagnosis Update" || screenName == "Periodic Dashboard" || screenName == "Newly Diagnosed" || screenName == "General Examination Update" || screenName == "Letter Issue" || screenName == "Unfit Listing" || screenName == "Fitness Certificate" || screenName == "Examination Counselling" || screenName == "OPD List" || screenName == "Request Appointment" || screenName == "OPD" || screenName == "Criteria Group" || screenName == "Search Criteria Group" || screenName == "Employee Freeze Status" || screenName == "Examination Planning" || screenName == "Freeze Periodic List" || screenName == "Freeze Periodic All List" || screenName == "Test Due" || screenName == "Consolidated Cost" || screenName == "Import OPD" || screenName == "OPD DashBoard" || screenName == "Referral List" || screenName == "Lipid Profile Update" || screenName == "Nursing Listing" || screenName == "Pharmacy Queue Listing" || screenName == "Pharmacy Issue Return" || screenName == "Stock Batch" || screenName == "Stock Enquiry" || screenName == "Stock Inward Request" || screenName == "Stock Inward Return" || screenName == "Stock Issue" || screenName == "Stock Issue Request" || screenName == "Stock Issue Return" || screenName == "Stock Issue Bulk" || screenName == "Stock Issue Count" || screenName == "Other Stock Batch" || screenName == "Stock Transfer" || screenName == "Stock Transaction" || screenName == "Import Stock Item Restrictive" || screenName == "Stock Reset" || screenName == "Update WAC Cost" || screenName == "Stock Discard" || screenName == "Other Stock Issue" || screenName == "Stock Transfer Request" || screenName == "Stock Adjustment" || screenName == "Employee Direct Appointment" || screenName == "Employee Medical Records" || screenName == "Document Search Employee" || screenName == "My DashBoard")
                        {
                            returnurl = new LordeFen.Portal.Portal.Service.MyDashboardService(_strConnectionString, _httpContextAccessor, _httpContextAccessor, _env).GetPageUrlByScreenName(screenName);
                        }
                        else
                        {
                            returnurl = string.Format("{0}://{1}{2}", this._httpContextAccessor.HttpContext.Request.Scheme, this._httpContextAccessor.HttpContext.Request.Host, this._httpContextAccessor.HttpContext.Request.PathBase) + ds.Tables[0].Rows[0]["Page"].ToString().Replace(".aspx", "").Replace("~", "");
                        }
                        return new JsonResult(new y<string>(returnurl));

                    }

                }
                else
                {
                    // This URL is built from the current request's scheme, host and path base.
                    string defaulturl = string.Format("{0}://{1}{2}", this._httpContextAccessor.HttpContext.Request.Scheme, this._httpContextAccessor.HttpContext.Request.Host, this._httpContextAccessor.HttpContext.Request.PathBase) + "/Pages/BaseFramework/Security/Login";
                    return new JsonResult(new y<string>(defaulturl));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // This is reached when no screen matches the name or the lookup fails, and it yields
            // an empty URL.
            return new JsonResult(new y<string>(""));
        }

        /// <summary>
        /// Returns the current organisation id as text. It returns "0" when there is no profile, or
        /// when single-session mode finds the user recorded under another session.
        /// </summary>
        public async Task<JsonResult> OrgId()
        {
            string OrgId = "0";
            try
            {
                // The logged-in-user check runs only when Startup.AllowMoreSessions is false.
                if (!Startup.AllowMoreSessions && SecuritySession.UserProfile != null)
                {
                    LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB objSec = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB(_strConnectionString, _httpContextAccessor);
                    var objResult = await objSec.GetLoggedInUser(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.StoreLocationId);
                    // A stored SessionId that differs from this session's "SessionID" value means
                    // another session holds the login, so "0" is returned. A null stored SessionId
                    // passes the check.
                    if (objResult.SessionId != null && !objResult.SessionId.ToString().Equals(_httpContextAccessor.HttpContext.Session.GetString("SessionID")))
                    {
                        return new JsonResult(OrgId);
                    }
                }
                if (SecuritySession.UserProfile != null)
                    OrgId = SecuritySession.UserProfile.OrgId.ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // If an exception occurs, OrgId is still "0" unless it was already assigned.
            return new JsonResult(OrgId);
        }
    }
}
