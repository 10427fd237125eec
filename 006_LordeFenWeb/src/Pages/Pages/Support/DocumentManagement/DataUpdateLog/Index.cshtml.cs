/*
 * Lists data update log entries for the current org and store location, filtered by document and
 * version type. GET loads the document types and runs the list query; on GET, bound properties are
 * not bound, so both filters are 0. POST binds the filters, reloads both drop-downs and re-runs
 * the query with the posted values. OnGetVersionType returns the version types for a document type
 * as JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.Web.Pages.Pages.Support.DocumentManagement.VersionUpdateLog;
using Quartz.Impl.Triggers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.DataUpdateLog
{
    public class IndexModel : MasterPageModel

    {
        /// <summary>
        /// Replaced in the constructor by getconnectionstring(configuration), and used by
        /// clConnObj, _Common and SetScreenTitle.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int DocumentTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDocumentType { get; set; }

        [BindProperty]
        public int VersionTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVersionType { get; set; }

        /// <summary>
        /// Has a private setter, so it is set only from the query string in the constructor.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Filled by GetAvailableList with the query rows.
        /// </summary>
        [BindProperty]
        public List<GetSelectList> List { get; set; }

        public readonly IWebHostEnvironment Environment;
        public readonly IConfiguration _config;

        /// <summary>
        /// Builds a new helper on each access from Environment, strConnectionString and _config.
        /// </summary>
        public CommonVersionUppdateLog _Common { get { return new CommonVersionUppdateLog(Environment, strConnectionString,_config); } }

        /// <summary>
        /// GetPermission runs before Environment and _config are assigned. An exception at any step
        /// skips the later assignments, leaving _Common without its environment or configuration.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment Env, IConfiguration configuration) : base(httpContextAccessor,_strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle((long)SupportScreenId.DocumentManagement.DataUpdateLog, strConnectionString);
                GetPermission();
                Environment = Env;
                _config = configuration;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A new clConn is created on every access.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Support.DataUpdateLog, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Support.DataUpdateLog, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Support.DataUpdateLog, PermissionType.Delete);
        }
        public async Task OnGet()
        {
            try
            {
                ddlDocumentType = await _Common.DocumentTypeDropDown();
                await GetAvailableList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Returns no result, so the page renders with the refreshed lists and rows; errors are
        /// only logged.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                ddlDocumentType = await _Common.DocumentTypeDropDown();
                ddlVersionType = await _Common.VersionTypeDropDown(DocumentTypeId);
                await GetAvailableList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
        }
        public async Task<JsonResult> OnGetVersionType(int doctypeid)
        {
            ddlVersionType = await _Common.VersionTypeDropDown(doctypeid);
            return new JsonResult(ddlVersionType);
        }
        /// <summary>
        /// Sends the bound filters together with the session's store location and org id. The rows
        /// are then copied into List so the page can render them.
        /// </summary>
        public async Task GetAvailableList()
        {
            IEnumerable<GetSelectList> _List = await clConnObj.ExecuteSQLAsync<GetSelectList>("[sSupport].[pDataUpdateLogGet]",
                 CommandType.StoredProcedure, clConnObj.GetSqlParam("@rDocumentTypeId", SqlDbType.Int, DocumentTypeId.ToString()),
                clConnObj.GetSqlParam("@rVersionTypeId", SqlDbType.Int, VersionTypeId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


            List = _List.ToList();
        }
        /// <summary>
        /// Row shape that ExecuteSQLAsync maps the list query's results onto.
        /// </summary>
        public class GetSelectList
        {
            public string Username { get; set; }

            public string UpdatedLogDate { get; set; }

            public string DocumentType { get; set; }

            public string VersionType { get; set; }

            public string Title { get; set; }

            public int Id { get; set; }
            public bool IsObsolete { get; set; }

         
        }
    }
}
