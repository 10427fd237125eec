/*
 * Page model behind the permit request create form: a GET restores the return address from the
 * returnUrl cookie, and the report texts and field list are public properties the Razor view can
 * read.
 */
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Application.Services.Common;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.Web.Resources;
using RepoDb.Enumerations;

namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitRequest
{
    public class CreateModel : PageModelBase
    {
        /// <summary>
        /// Starts as an empty string so the view never reads null before a value is set.
        /// </summary>
        public string ReportTitle { get; set; } = string.Empty;
        public string ReportSubTitle { get; set; } = string.Empty;
        public string ReportFooter { get; set; } = string.Empty;

        /// <summary>
        /// Starts as an empty list so the view can loop over it without a null check.
        /// </summary>
        public List<FieldDto> AllFields { get; set; } = new();

        public void OnGet()
        {
            string? returnUrl = Request.Cookies["returnUrl"]; //read cookie from Request  
            // ReturnUrl is set only when the cookie is present; otherwise it keeps whatever value
            // it already had.
            if (returnUrl != null)
            {
                ReturnUrl = returnUrl;
            }
        }
        public void OnPostSaveDetail() { }

        public void OnPostTest()
        {
        }

        #region Private and Internal
        #endregion
    }
}
