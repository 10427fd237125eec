/*
 * Runs the page where a signed-in user turns on two-factor sign-in with an authenticator app. A
 * GET builds a setup key and QR image from a secret derived from the session user's id. A POST
 * checks the typed code against the same derived secret. On a match it sets the user's enable flag
 * in the database, marks the session as two-factor authenticated and redirects to a dashboard
 * chosen by the user's profile and settings.
 */
using Google.Authenticator;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using System;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TwoFactorAuthentication
{
    public class EnableModel : PageModel
    {
        /// <summary>
        /// Manual-entry form of the secret, shown for users who cannot scan the QR image.
        /// </summary>
        [BindProperty]
        public string SetupCode { get; set; }
        [BindProperty]
        public string InputCode { get; set; }
        [BindProperty]
        public string BarcodeImageUrl { get; set; }
        [BindProperty]
        public string ErrorMessage { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Each read builds a new clConn over the injected connection strings, so no connection
        /// object is kept between calls.
        /// </summary>
        public clConn clOnnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public EnableModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            Configuration = configuration;
        }

        /// <summary>
        /// Regenerates the setup data on every load. The secret comes from auth.TwoFactorKey with
        /// the user id, so repeated loads show the same key.
        /// </summary>
        public IActionResult OnGet()
        {
            AuthenticationCommon auth = new AuthenticationCommon();
            TwoFactorAuthenticator authenticator = new TwoFactorAuthenticator();
            String UserName = "";

            // The account label in the authenticator app is the full name, or the display title
            // when the full name is null or empty.
            if (!String.IsNullOrEmpty(SecuritySession.UserProfile.UserFullName))
            {
                UserName = SecuritySession.UserProfile.UserFullName;
            }
            else
            {
                UserName = SecuritySession.UserProfile.DisplayTitle;
            }
            // Passing false means the derived secret is plain text that the library encodes
            // itself. The 3 is the QR image's pixels per module.
            SetupCode setupInfo = authenticator.GenerateSetupCode("LordeFen", UserName, auth.TwoFactorKey(SecuritySession.UserProfile.UserId.ToString()), false, 3);
            SetupCode = setupInfo.ManualEntryKey;
            BarcodeImageUrl = setupInfo.QrCodeSetupImageUrl;


            return Page();
        }
        /// <summary>
        /// Validates the code, then either redisplays the setup with an error or enables the
        /// feature and routes the user onward.
        /// </summary>
        public IActionResult OnPost()
        {
            AuthenticationCommon auth = new AuthenticationCommon();
            TwoFactorAuthenticator authenticator = new TwoFactorAuthenticator();

            if (SecuritySession.UserProfile == null)
            {
                // Keeps the part of the encoded URL before the first "/Pages" as the app base, so
                // "/app/Pages/X" becomes "/app". If "/Pages" is absent, the whole URL is kept.
                return Redirect(Request.GetEncodedUrl().Split("/Pages", StringSplitOptions.None)[0] + "/Pages/Baseframework/Security/Login");
            }

            // Uses the same derived secret and the same plain-text flag as the setup code, so a
            // code from the app scanned on GET can match here.
            var isValid = authenticator.ValidateTwoFactorPIN(auth.TwoFactorKey(SecuritySession.UserProfile.UserId.ToString()), InputCode, false);
            String UserName = "";

            if (!String.IsNullOrEmpty(SecuritySession.UserProfile.UserFullName))
            {
                UserName = SecuritySession.UserProfile.UserFullName;
            }
            else
            {
                UserName = SecuritySession.UserProfile.DisplayTitle;
            }

            if (!isValid)
            {
                ErrorMessage = "Authentication Failed,Please Try Again";
                // Rebuilds the setup data from the same secret so the page still shows the key and
                // QR image after a failed try.
                SetupCode setupInfo = authenticator.GenerateSetupCode("LordeFen",UserName , auth.TwoFactorKey(SecuritySession.UserProfile.UserId.ToString()), false, 3);
                SetupCode = setupInfo.ManualEntryKey;
                BarcodeImageUrl = setupInfo.QrCodeSetupImageUrl;
                return Page();
            }
            else
            {
                String query = "update [sSecurity].[tUser] set IsAuthenticationEnabled = 1 where id =" + SecuritySession.UserProfile.UserId.ToString();
                clOnnObj.ExecuteSQLQuery(query);

                // Set after the database update, so the redirects below reach pages that check
                // this session flag.
                SecuritySession.TwoFactorAuthenticated = true;
                var currentPath = Request.GetEncodedUrl().Split("/Pages", StringSplitOptions.None)[0];

                if (SecuritySession.UserProfile != null)
                {
                    SecurityDB _securityDB = new SecurityDB(strConnectionString);
                    Helper objHelper = new Helper(strConnectionString);

                    // Reads the org-level "Security.HSEPortalAccess" setting and converts it to a
                    // boolean.
                    Boolean IsHSEPortal = Convert.ToBoolean(objHelper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.HSEPortalAccess", 0));
                    // Checks run in order: the SysSuperAdmin title wins over the HSE portal
                    // setting, and that setting wins over the portal flags.
                    if (SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
                    {
                        return Redirect(currentPath + "/Pages/BaseFramework/Security/CreateCompanyMaster");
                    }
                    else if (IsHSEPortal)
                    {

                        return Redirect(currentPath + "/main/HseDashboard");
                    }
                    else
                    {
                        Boolean isEmpPortal = SecuritySession.UserProfile.IsEmployeePortal;
                        Boolean isCoachPortal = SecuritySession.UserProfile.IsCoachPortal;
                        var isWellness = Configuration.GetValue<bool>("appSettings:IsWellness");

                        string partialDashboardUrl;

                        // In wellness mode the employee portal flag is checked before the coach
                        // flag, so a user with both goes to MyDashboard.
                        if (isWellness)
                        {
                            if (isEmpPortal)
                            {
                                partialDashboardUrl = "/main/wellness/MyDashboard";
                            }
                            else if (isCoachPortal)
                            {
                                partialDashboardUrl = "/main/wellness/CoachDashboard";
                            }
                            else
                            {
                                partialDashboardUrl = "/main/wellness/WellnessDashboard";
                            }
                        }
                        else
                        {
                            if (isEmpPortal)
                            {
                                partialDashboardUrl = "/main/employee/Dashboard";
                            }
                            else
                            {
                                // Compares the role with the org-specific id that IdHelper returns
                                // for this org and 24.
                                if (SecuritySession.UserProfile.RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 24))
                                {
                                    partialDashboardUrl = "/main/provider/hospitaldashboard";
                                }
                                else
                                {
                                    partialDashboardUrl = "/main/baseframework/MyDashboard";
                                }
                            }
                        }

                        return Redirect(currentPath + partialDashboardUrl);
                    }

                }
                // Reached only when the profile is null after the update.
                return Redirect(currentPath + "/Pages/Baseframework/Security/Login");
            }
        }
    }
}
