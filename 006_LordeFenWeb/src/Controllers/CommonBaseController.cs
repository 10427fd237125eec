/*
 * Base controller that, at construction, picks an organization's connection string and reads
 * storage settings from configuration for derived controllers. The organization comes from the
 * session profile first, then the OrgId request header, then Startup.DefaultOrgId.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.SessionHelper;
using System;

namespace LordeFen.Web.Controllers
{
    public class CommonBaseController : ControllerBase
    {
        protected readonly IOptions<ConnectionStrings> _strConnectionString = null;
        protected readonly IHttpContextAccessor _context;
        protected readonly IConfiguration _configuration;
        public string StorageConnection;
        public string DocumentPath;
        /// <summary>
        /// Both alias properties return the same accessor held in _context.
        /// </summary>
        protected IHttpContextAccessor httpContextAccessorObj => _context;
        protected IHttpContextAccessor _httpContextAccessor => _context;
        protected IConfiguration Configuration => _configuration;
        public CommonBaseController(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            try
            {
                _configuration = configuration;
                _context = httpContextAccessor;

                if (SecuritySession.UserProfile != null)
                {
                    _strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _configuration);
                }
                else if (httpContextAccessor.HttpContext.Request.Headers["OrgId"].ToString() != "")
                {
                    _strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(httpContextAccessor.HttpContext.Request.Headers["OrgId"]), _configuration);
                }
                else
                {
                    _strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(Convert.ToInt32(Startup.DefaultOrgId), _configuration);
                }
                // Read from the appSettings configuration section; a missing key yields null.
                this.StorageConnection = configuration["appSettings:StorageConnection"];
                this.DocumentPath = configuration["appSettings:DocumentPath"];
            }
            catch (Exception ex)
            {
                // Errors such as a non-numeric OrgId header are logged and swallowed, leaving the
                // connection string and any storage settings not yet read unassigned.
                Serilog.Log.Error(ex, ex.Message);
            }

        }
    }
}
