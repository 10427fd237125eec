/*
 * Backs the examination maintenance page. The constructor resolves the connection string, screen
 * title and per-user flags, and the handlers answer AJAX posts with JSON. Dropdown, location and
 * round data come from ExaminationDB or a stored procedure, and clConn turns DataSet tables into
 * JSON. The plain post handler empties the LazyCache in-memory store by reflection and then sends
 * the user to logout. Each data handler passes the session user's OrgId to its query.
 */
using LazyCache;
using LazyCache.Providers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace LordeFen.Web.Pages.Pages.Administration.ExaminationMaintenance
{
    public partial class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        public readonly IHttpContextAccessor _ContextAccessor;
        private readonly IConfiguration _configuration;
        private readonly IWebHostEnvironment env;
        public string StorageConnection;
        public string ScreenName { get; set; }
        public string hdnvalue { get; set; }
        public bool isClearAllCacheVisible { get; set; }

        /// <summary>
        /// Static, so one value is shared by all requests and is overwritten each time a page model
        /// is constructed.
        /// </summary>
        public static string UploadConfiguration { get; private set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {

            // The connection string comes from configuration through getconnectionstring, not from
            // the injected option. It must be set before SetScreenTitle on the next line, which
            // reads it.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExaminationMaintenance, strConnectionString);
            _ContextAccessor = httpContextAccessor;
            appSetting = _appSetting;
            _configuration = configuration;
            env = _env;
            // With no user profile, isClearAllCacheVisible keeps its default of false.
            if (SecuritySession.UserProfile != null)
            {
                // The flag is true only when the user's RoleId equals the id that GetIntIdForOrg
                // returns for the user's org and 2.
                if (SecuritySession.UserProfile.RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2))
                {
                    isClearAllCacheVisible = true;
                }
                else
                {
                    isClearAllCacheVisible = false;
                }
            }
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            StorageConnection = configuration["appSettings:StorageConnection"];
        }

        /// <summary>
        /// Builds a new clConn on every access, so each GetSqlParam call in OnPostBindRounds uses
        /// its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Also a fresh ExaminationDB per access, built with the resolved connection string and app
        /// settings.
        /// </summary>
        LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB ExaminationService
        {
            get
            {
                return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB(strConnectionString, appSetting);
            }
        }
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _ContextAccessor, _configuration, env);
            }
        }
        public void OnGet()
        {          

            // Upper-casing makes the match case-insensitive, so "Admin" also sets hdnvalue;
            // otherwise hdnvalue stays null.
            if(SecuritySession.UserProfile.DisplayTitle.ToString().ToUpper() == "ADMIN")
            {
                hdnvalue = "1";
            }
        }

        public void OnPost()
        {

            try
            {
                IAppCache cache = new CachingService();
                // MemoryCacheProvider keeps its MemoryCache in a non-public field named "cache",
                // so reflection reads it. EntriesCollection on the next steps is reached the same
                // way to list the stored entries.
                var field = typeof(MemoryCacheProvider)
               .GetField("cache", BindingFlags.Instance | BindingFlags.NonPublic);

                var provider = cache.CacheProvider as MemoryCacheProvider;
                var innerCache = field.GetValue(provider) as MemoryCache;


                var prop = typeof(MemoryCache).GetProperty("EntriesCollection", BindingFlags.NonPublic | BindingFlags.Instance);
                var innerCol = prop.GetValue(innerCache) as ICollection;

                if (innerCol != null)
                {
                    foreach (var entry in innerCol)
                    {
                        // Entry objects are of a non-public type, so their Key is read through
                        // reflection rather than a cast.
                        var keyProp = entry.GetType().GetProperty("Key");
                        var key = keyProp.GetValue(entry);

                        if (key != null)
                        {
                            // Keys are removed through the IAppCache by their string form.
                            cache.Remove(key.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any reflection or removal failure is logged and swallowed, so the redirect below
                // still runs.
                Log.Error(ex, ex.Message);
            }
            // Passing true ends the response after the redirect to logout.
            Response.Redirect(Url.Content("~/Pages/Baseframework/Security/logout"), true);
        }
        public JsonResult OnPostGetSession()
        {
            // Returns the org id as a string, or "0" when there is no session profile.
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }
        public async Task<JsonResult> OnPostBindDropDowns()
        {
            // Only the first table of the returned DataSet is sent to the client.
            var result = await ExaminationService.GetAllDropDowns(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId, 1);
            return new JsonResult(clConnObj.DataTableToJSON(result.Tables[0]));
        }
        public async Task<JsonResult> OnPostBindLocation([FromBody] int locationId)
        {
            var result = await ExaminationService.GetLocationSubLocationList(SecuritySession.UserProfile.OrgId, locationId);
            return new JsonResult(result);
        }
        public async Task<JsonResult> OnPostBindRounds([FromBody] object str)
        {
            // The body is parsed as JSON, and each id is read with .Value and then int.Parse. So
            // ids must arrive as strings, e.g.
            // {"MainTypeId":"3","RoundGroupId":"1","StoreLocationId":"5"} gives 3, 1 and 5.
            dynamic json = JObject.Parse(str.ToString());
            int MainTypeId = int.Parse(json.MainTypeId.Value);
            int RoundGroupId = int.Parse(json.RoundGroupId.Value);
            int StoreLocationId = int.Parse(json.StoreLocationId.Value);
            // The parsed ints are turned back into strings because GetSqlParam takes text values,
            // which are typed as Int for the stored procedure.
            var result = await clConnObj.getDataSetAsync("[sExamination].[pBindRounds]", CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rMainTypeId",System.Data.SqlDbType.Int,MainTypeId.ToString()),
                clConnObj.GetSqlParam("@rRoundGroupId",System.Data.SqlDbType.Int,RoundGroupId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int,StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            });
            return new JsonResult(clConnObj.DataTableToJSON(result.Tables[0]));
        }

    }
}
