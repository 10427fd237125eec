/*
 * Handles the form that creates a legal entity master record. The constructor resolves the
 * connection strings, the screen title, the navigation id from the query string and the create
 * permission before any handler runs. OnGet only reads a configuration value that controls whether
 * the email field is shown. OnPost builds a LegalEntitymasterBE from the bound fields and inserts
 * it under the session user's organisation. It then maps the integer result to a TempData message,
 * and on success writes an audit entry and redirects back to an empty Create page.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using SessionSecurity = LordeFen.SessionHelper.SecuritySession;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.LegalEntityMaster
{
    public class CreateModel : MasterPageModel
    {

        /// <summary>
        /// Connection settings come from getconnectionstring(configuration) in the constructor, not
        /// from the injected options, and every data call on this page uses them.
        /// </summary>
        public readonly IOptions<ConnectionStrings> strConnectionStrings;

        [BindProperty]
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

         [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]

        public string Code { get; set; }
        [BindProperty]
        public bool CheckCode { get; set; }

        public long CreatedUserId { get; set; }
        [BindProperty]
        public string Emailids { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

      /// <summary>
      /// Expression-bodied, so each access builds a new LegalEntityMasterDB over the current
      /// connection settings; no instance is kept between calls.
      /// </summary>
      private LegalEntityMasterDB legalEntityMasterdb => new LegalEntityMasterDB(strConnectionStrings);
        [BindProperty]

        public string legalEntityMasterId { get; set; }

        public string LegalMasterCode { get; set; }
        [BindProperty]
        public string LegalMasterTitle { get; set; }
        [BindProperty]
        public string OldTitle {get; set; }
        [BindProperty]
        public string OldCode {get; set; }

        [BindProperty]
        public int LegalEntityMasterId { get; set; }

        /// <summary>
        /// Not a bound property, so its value is lost on a post; every handler branch that
        /// re-renders the page must read it again.
        /// </summary>
        public string EmailVisible { get; set; }

        /// <summary>
        /// Runs on every request before model binding, so the screen title, hdnNavId and
        /// AllowCreate are set for both GET and POST.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.LegalEntityMaster, strConnectionStrings);
            // Taken from the query string here rather than from form binding, so redirects and
            // re-rendered pages keep the caller's navigation id.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

         public void GetPermission()
         {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LegalEntityMaster,PermissionType.Create);
         }

        public void OnGet()
        {
            EmailVisible = ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible");
        }

        public async Task<IActionResult> OnPost()
        {
            // The permission is checked on the server because AllowCreate is also set on POST; the
            // page is re-rendered with an error instead of redirecting.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                EmailVisible = ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible");
                return Page();
            }
            try
            {
                     LegalEntitymasterBE LegalEntity = new LegalEntitymasterBE();
                     // An Id of 0 marks the record as new for the insert call.
                     LegalEntity.Id = 0;
                    LegalEntity.Code=Code;
                    LegalEntity.Title=Title;
                   LegalEntity.IsObsolete=IsObsolete;
                    LegalEntity.CreatedUserId = SessionSecurity.UserProfile.UserId;
                    // Converts a missing email list to an empty string, so the data layer always
                    // receives a non-null value.
                    LegalEntity.Emailids = Emailids != null ? Emailids.ToString() : "";

               
                    // The insert is scoped to the session user's OrgId. The returned code drives
                    // the branches below: greater than zero means success, -102 a duplicate code,
                    // -103 a duplicate name and -1 a failed insert.
                    int IntResult = await legalEntityMasterdb.InsertLegalEntityMaster(SessionSecurity.UserProfile.OrgId,LegalEntity);
                    int result = Convert.ToInt32(IntResult);
                    // Any other result, such as 0 or an unlisted negative value, matches no branch
                    // and falls through to the final Page() with no message.
                    if (result > 0)
                    {
                        TempData["Message"] = "Created Successfully";

                    // An audit entry is written only when the session carries a SessionId; the
                    // creation itself has already succeeded either way.
                    if (!string.IsNullOrEmpty(SessionSecurity.UserProfile.SessionId))
                      {
                          await AuditHelper.CreateAuditActivityLog(SessionSecurity.UserProfile.OrgId, SessionSecurity.UserProfile.UserId, SessionSecurity.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.LegalEntityMaster, "Create", LegalEntityMasterId, " Title - " + Title + " Code-" + Code, 3, 2023, false, false, null);
                      }
                   // Redirecting after a successful post shows a fresh, empty form and stops a
                   // browser refresh from inserting the record again.
                   return RedirectToPage("./Create");
                    }
                    else if (result == -102)
                    {
                    TempData["ErrorMessage"] = "Code Already Exists";
                     // Re-read because EmailVisible is not posted back; without this the email
                     // field's visibility would be lost when the form is shown again with its
                     // error.
                     EmailVisible = ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible");
                     return Page();
                    }
                     else if (result == -103)
                    {
                    TempData["ErrorMessage"] = "Name Already Exists";
                     EmailVisible = ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible");
                     return Page();
                    }
                    else if (result == -1)
                    {
                    TempData["ErrorMessage"] = "Error in Creation";
                    EmailVisible = ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible");
                     return Page();
                    }
                }
            catch (Exception ex)
            {
                // The exception is only logged; control drops to Page(), which re-renders the
                // posted values with no error message and without refreshing EmailVisible.
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
           }



    }
}
