/*
 * Serves the security configuration page for the organization held in the session. OnGet reads the
 * stored licence settings through LoadLicencedUser into the bound properties. OnPost checks the
 * same session guard, then acts on whichever submit button name is in the form: save licence
 * settings, set a new hashed admin password, reset admin permissions or reset employee
 * permissions. Each database call goes through a fresh SecurityDB built from the connection string
 * resolved in the constructor. Outcomes travel in TempData across the redirect back to Index,
 * where OnGet reloads the stored values.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System.ComponentModel.DataAnnotations;
using Serilog;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.SecurityConfiguration
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from configuration by getconnectionstring in the constructor; the injected
        /// options are only passed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Kept so OnPost can hand it to EncryptToHashString when hashing the admin password.
        /// </summary>
        public readonly IConfiguration Configuration;
       
        public string ScreenName { get; set; }
        /// <summary>
        /// Filled from the session value of the same name in OnGet; OnPost reads the session again
        /// rather than this bound value.
        /// </summary>
        [BindProperty]
        public string DisplayTitle { get; set; }
        /// <summary>
        /// OnPost never consults ModelState, so these attributes do not stop a post; LicencedUser
        /// and AdminPassword are checked by hand in their branches.
        /// </summary>
        [Required]
        [BindProperty]               
        public string LicencedUser { get; set; }
        [Required]
        [BindProperty]
        public string LicencedLocation { get; set; }

        [Required]
        [BindProperty]
        public string LicencedUsername { get; set; }
        [Required]
        [BindProperty]
        public bool IsLicencedUser { get; set; }
        [Required]
        [BindProperty]
        public bool IsLicencedEmployee { get; set; }
        [Required]
        [BindProperty]
        public bool IsLicencedLocation { get; set; }
        [Required]
        [BindProperty]
        public string LicencedEmployee { get; set; }
        [Required]
        [BindProperty]
        public string AdminPassword { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // A failure here is only logged, leaving strConnectionString and Configuration unset
            // for every later call on this instance.
            try
            {
                ScreenName = "Security Configuration";
                strConnectionString = this.getconnectionstring(configuration);
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Every read builds a new SecurityDB, so each handler call below works on its own
        /// instance.
        /// </summary>
        public SecurityDB securityDBObj
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }
        public async Task<IActionResult> OnGet()
        {
            try
            {
                // Both the session org id and the session display title must be non-empty after
                // CheckNullString; otherwise nothing is loaded and the form renders with empty
                // fields.
                if (((LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "") &&
                                                        (LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")))
                {
                    DisplayTitle = LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle"));
                    // LoadLicencedUser catches its own errors and sets TempData, so its failures
                    // never reach the catch below.
                    await LoadLicencedUser();
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        public async Task LoadLicencedUser()
        {
            try
            {               
                    DataSet result = null;
                    // The org id is converted with CheckNullInt before the lookup, so the query is
                    // always keyed by an int.
                    result = await securityDBObj.GetSystemConfiguration(LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId));
                    // The first row of the first table is read only when CheckDsIsNull returns
                    // true; any other result clears the text fields.
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(result))
                    {
                        LicencedUser = result.Tables[0].Rows[0]["LicencedUser"].ToString();
                        LicencedLocation = result.Tables[0].Rows[0]["LicencedLocation"].ToString();
                        // The employee and username columns use the "Licensed" spelling while the
                        // properties use "Licenced".
                        LicencedEmployee = result.Tables[0].Rows[0]["LicensedEmployee"].ToString();
                        LicencedUsername = result.Tables[0].Rows[0]["LicensedUsername"].ToString();
                        // Convert.ToBoolean accepts "True" or "False" in any case; any other text,
                        // including the empty string from a DBNull, throws FormatException and
                        // lands in the catch.
                        IsLicencedUser = Convert.ToBoolean(result.Tables[0].Rows[0]["IsLicencedUser"].ToString());
                        IsLicencedLocation = Convert.ToBoolean(result.Tables[0].Rows[0]["IsLicencedLocation"].ToString());
                        IsLicencedEmployee = Convert.ToBoolean(result.Tables[0].Rows[0]["IsLicensedEmployee"].ToString());
                    }
                    else
                    {
                        // The three flags are left alone here, so they stay false on a fresh
                        // request.
                        LicencedUser = string.Empty;
                        LicencedLocation = string.Empty;
                        LicencedEmployee = string.Empty;
                        LicencedUsername = string.Empty;
                    }
                }
            
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading Data";
            }
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (((LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "") &&
                                                        (LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")))
                {
                    // SuccessMessage is a separate key from Message and ErrorMessage, so it stays
                    // set whatever the branch below reports.
                    TempData["SuccessMessage"] = "System Configured";
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization first";
                    // Returning Page instead of redirecting re-renders the posted values and skips
                    // the final redirect.
                    return Page();
                }
                // The buttons are tested in this order and only the first one present in the form
                // runs; a post with none of them just redirects.
                if (Request.Form["SaveLicencedUser"].Count > 0)
                {
                    if (LordeFen.Core.Common.Common.CheckNullString(LicencedUser) == "")
                    {
                        TempData["ErrorMessage"] = "Please Enter Licenced User";
                        return Page();
                    }
                    int OrgId = LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId);
                    long result = await securityDBObj.ResetSystemConfiguration(OrgId, LicencedUser, LicencedLocation, LicencedEmployee, LicencedUsername, IsLicencedUser, IsLicencedLocation, IsLicencedEmployee);
                    // Only a result of exactly 1 counts as saved; 0 or any larger value is
                    // reported as an error.
                    if (result == 1)
                    {
                        TempData["Message"] = "Licenced User Configurations Saved Successfully";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in saving Licenced User";
                    }
                }
                else if (Request.Form["ResetAdminPassword"].Count > 0)
                {
                    if (LordeFen.Core.Common.Common.CheckNullString(AdminPassword) == "")
                    {
                        TempData["ErrorMessage"] = "Please Enter Admin Password";
                        return Page();
                    }

                    User obj = new User();
                    // The target user id is derived from the org id through IdHelper with the
                    // constant 3, not taken from the logged-in user.
                    obj.Id = IdHelper.GetBigIntIdForOrg(LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId), 3);
                    obj.OrgId = LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId);
                    // No existing password is sent; only the hashed form of the new password
                    // leaves this page.
                    obj.ExistingPassword = string.Empty;
                    obj.NewPassword = LordeFen.Core.Common.Common.EncryptToHashString(AdminPassword,Configuration);

                    long result = await securityDBObj.ChangePassword(obj, true);
                    if (result == 1)
                    {
                        TempData["Message"] = "Admin Password Saved Successfully";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in saving Admin Password";
                    }
                }
                 else if (Request.Form["ResetAdminPermission"].Count > 0)
                {
                   
                    // No form field beyond the button is needed; the reset is keyed by the session
                    // org id alone.
                    int OrgId = LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId);
                    long result = await securityDBObj.ResetPermission(OrgId);
                    if (result == 1)
                    {
                        TempData["Message"] = "Reset Admin Permission Successfully";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Reset Admin Permission";
                    }
                } 
                 else if (Request.Form["ResetEmployeePermission"].Count > 0)
                {
                    int OrgId = LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId);
                    long result = await securityDBObj.ResetEmployeePermission(OrgId);
                    if (result == 1)
                    {
                        TempData["Message"] = "Reset Employee Permission Successfully";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Reset Employee Permission";
                    }
                } 
            }

            catch (Exception ex)
            {
                // Any exception in a branch ends here; the message still reaches the next page
                // because TempData survives the redirect.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
            }
            // Redirecting after the post means a browser refresh repeats the GET, not the save or
            // reset.
            return RedirectToPage("./Index");
        }
    }
}
