/*
 * Razor page model for creating a checking-parameter master record. The constructor resolves the
 * screen title, the navigation id and the create permission before any handler runs. OnPost checks
 * permission and required fields, saves through CommonCheckingParameterMaster, and on success
 * redirects back to this page with a message.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Canteen.CheckingParameterMaster
{
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and passed back on the redirect so the
        /// page keeps its navigation context.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Name { get; set; }

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection options used from here on come from configuration, not from the
            // injected options, which go only to the base class.
            strConnectionString = getconnectionstring(configuration);
            // Get Screen Name
            ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.CanteenScreenId.Master.CheckingParameterMaster, strConnectionString);
            // Runs on every request, including posts, so the value always reflects the current
            // query string.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // Condition to get permission
            GetPermission();
        }
        /// <summary>
        /// A new helper per access; it holds only the connection options.
        /// </summary>
        public CommonCheckingParameterMaster _Common
        {
            get
            {
                return new CommonCheckingParameterMaster(strConnectionString);
            }
        }
        private void GetPermission()
        {
            // To get the permission values
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)Core.Framework.BaseFrameworkBE.TaskId.Master.CheckingParameterMaster, Core.Framework.BaseFrameworkBE.PermissionType.Create);
        }
        #region registration
        /// <summary>
        /// Validation results are shown by re-rendering the page, so the posted values stay in the
        /// form; only a successful save redirects.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Permission is checked first, so a user without create rights never reaches
                // validation or the database.
                if (!AllowCreate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to create";
                    return Page();
                }
                // Null and empty are rejected; whitespace-only values pass through to the
                // procedure.
                if (string.IsNullOrEmpty(Code))
                {
                    TempData["ErrorMessage"] = "Code is required";
                    return Page();
                }
                if (string.IsNullOrEmpty(Name))
                {
                    TempData["ErrorMessage"] = "Name is required";
                    return Page();
                }
                // Id stays 0, which the save method treats as a new record.
                CommonCheckingParameterMaster.CheckingParameterMaster Master = new CommonCheckingParameterMaster.CheckingParameterMaster();
                Master.Code = Code ?? "";
                Master.Title = Name ?? "";
                IDictionary<string, string> AddUpdateDIC = await _Common.OnPostCheckingParameterMasterAddUpdate(Master);
                if (AddUpdateDIC != null)
                {
                    // "1" is the success code from OnPostCheckingParameterMasterAddUpdate.
                    if (AddUpdateDIC["Id"].ToString() == "1")
                    {

                        TempData["Message"] = AddUpdateDIC["Tempvalue"].ToString();
                        // Redirecting after a successful post clears the form and keeps a browser
                        // refresh from submitting it again; TempData carries the message across
                        // the redirect.
                        return RedirectToPage("./Create", new
                        {
                            hdnNavId = hdnNavId
                        });
                    }
                    else if (AddUpdateDIC["Id"].ToString() == "2")
                    {
                        // Failures fall through to Page() so the user can correct the entered
                        // values.
                        TempData["ErrorMessage"] = AddUpdateDIC["Tempvalue"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                // This path sets the general Message key, not ErrorMessage.
                TempData["Message"] = "Error on loading data";
            }
            // Reached by the failure and exception paths.
            return Page();
        }
        #endregion
    }
}
