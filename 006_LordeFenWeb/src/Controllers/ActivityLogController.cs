/*
 * Declares a bearer-authenticated, versioned API controller for activity logs whose constructor
 * keeps only the HTTP context accessor and the configuration, in public members.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
using LordeFen.Portal;
using Asp.Versioning;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest()]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ActivityLogController : ControllerBase
    {
        public readonly IConfiguration _Configuration;
        public IHttpContextAccessor _context { get; set; }
        public ActivityLogController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
        }
    }

}
