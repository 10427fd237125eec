using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.RateLimiting;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker
{
    public partial class IndexModel : MasterPageModel
    {
    }
}
