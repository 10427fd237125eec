/*
 * Sets up an upload controller for each request: it reads storage and path settings from
 * configuration and works out who is calling and which database to use. If a session user profile
 * exists, the caller's organisation, user and store location come from that profile. Otherwise the
 * request is treated as an API call, and those values come from request headers. The chosen
 * connection options then feed the connection and helper objects, which are built fresh on each
 * access.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using LordeFen.Core;
using Microsoft.AspNetCore.Identity;
using Microsoft.Azure;
using LordeFen.Core.Common;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Authentication;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Controllers
{
    [DisableRequestSizeLimit]
    [Microsoft.AspNetCore.Mvc.Route("[Controller]/[Action]")]
    [ApiExplorerSettings(IgnoreApi = true)]
    public partial class CommonDocumentUploadController : Microsoft.AspNetCore.Mvc.Controller
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// These static values are shared by all instances, and each new controller overwrites them
        /// from configuration.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }
        public static string ApplicationPath { get; private set; }
        public static string ContentLength { get; private set; }
        public int cOrgId { get; set; }
        public int Id { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsSendByAPI { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        public int StoreLocationId { get; set; }
        public long UserId { get; set; }

        /// <summary>
        /// A new connection object is created on every read, so it always uses the connection
        /// options chosen in the constructor.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }

        Core.Helper helperObj
        {
            get
            {
                return new Core.Helper(strConnectionString);
            }
        }

        public CommonDocumentUploadController(IWebHostEnvironment _env, IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor HttpContextAccessor, IConfiguration configuration)
        {
            _configuration = configuration;
            httpContextAccessor = HttpContextAccessor;
            // This makes the current request reachable through ControllerContext while the
            // constructor is still running.
            ControllerContext.HttpContext = httpContextAccessor.HttpContext;
            env = _env;
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
            ApplicationPath = configuration["appSettings:ApplicationPath"];
            ContentLength = configuration["appSettings:MaxContentLength"];
            if (SecuritySession.UserProfile != null)
            {
                IsSendByAPI = false;
                cOrgId = SecuritySession.UserProfile.OrgId;
                UserId = SecuritySession.UserProfile.UserId;
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // A non-empty configured DefaultConnection takes priority. When it is an empty
                // string, the connection options are looked up by the profile's OrgId instead.
                strConnectionString = _strConnectionString.Value.DefaultConnection.Length > 0 ? _strConnectionString : Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _configuration);
            }
            else
            {
                IsSendByAPI = true;
                // If a header is missing, ToString() gives an empty string, so the conversion
                // throws and the request fails before any action runs.
                UserId = Convert.ToInt64(httpContextAccessor.HttpContext.Request.Headers["UserId"].ToString());
                cOrgId = Convert.ToInt32(httpContextAccessor.HttpContext.Request.Headers["OrgId"].ToString());
                StoreLocationId = Convert.ToInt32(httpContextAccessor.HttpContext.Request.Headers["StoreLocationId"].ToString());
                // OrgId is parsed a second time here so that the per-organisation connection
                // options can be looked up.
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(httpContextAccessor.HttpContext.Request.Headers["OrgId"]), _configuration);
            }
        
        }
    }
}
