/*
 * Page model for adding a general template. GET fills the template group dropdown, and POST sends
 * the bound Code, Title, group and order index to
 * CommonGeneralTemplateMastercs.CreateGeneralTemplateGroup. The returned dictionary decides the
 * outcome: Id "1" stores a success message and redirects to a fresh Create page, while Id "2"
 * stores the error and re-renders this page. Both outcomes remove the organisation's cached group
 * list.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.Examination.GeneralTemplateMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and passed on redirects, so the navigation
        /// id survives the round trip.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }
        #region properties
        [BindProperty] public string Code { get; set; }
        [BindProperty] public string Title { get; set; }
        [BindProperty] public int GeneralTemplateGroupId { get; set; }
        [BindProperty] public int OrderIndex { get; set; }
        public List<SelectListItem> ddlGeneralTemplateGroup { get; set; }

        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

        #endregion

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The injected connection options are replaced by ones built from configuration;
                // SetScreenTitle and _common both use the replaced value.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Examination.GeneralTemplateMaster, strConnectionString);
                // Any exception in these steps is logged and swallowed, so the page model is still
                // built with whatever was set before the failing step.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds a new helper on every read, so nothing in its ds or Result fields carries over
        /// between calls.
        /// </summary>
        public CommonGeneralTemplateMastercs _common { get => new CommonGeneralTemplateMastercs(strConnectionString); }
        public async Task<IActionResult> OnGet()
        {
            try
            {
                ddlGeneralTemplateGroup = await _common.FillGeneralTemplateGroup();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            // Only used to remove the group list entry keyed by organisation; for example, org 12
            // removes "12_LoadGeneralTemplateGroupLists".
            IAppCache cache = new CachingService();

            // Invalid input redirects instead of re-rendering, so the user gets a fresh form with
            // the message in TempData.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                return RedirectToPage("./Create");
            }


            try
            {
                if (ModelState.IsValid)
                {


                    keyValuePairs = await _common.CreateGeneralTemplateGroup(Code, Title, GeneralTemplateGroupId, OrderIndex);

                    if (keyValuePairs != null)
                    {
                        // Success redirects to a fresh Create form with hdnNavId, so a browser
                        // refresh does not post the same record again.
                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_LoadGeneralTemplateGroupLists");
                            TempData["Message"] = keyValuePairs["TempData"].ToString();

                            return RedirectToPage("./Create", new { hdnNavId });

                        }
                        else if (keyValuePairs["Id"].ToString() == "2")
                        {
                            // On Id "2" the page is re-rendered below, with the posted values
                            // still in the bound properties.
                            cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_LoadGeneralTemplateGroupLists");
                            TempData["ErrorMessage"] = keyValuePairs["TempData"].ToString();
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Saving Data";
            }
            // ddlGeneralTemplateGroup is not a bound property, so it is empty after a post and
            // must be reloaded before re-rendering; this covers the failure, exception and
            // null-result paths.
            ddlGeneralTemplateGroup = await _common.FillGeneralTemplateGroup();
            return Page();

        }
    }
}
