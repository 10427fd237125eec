/*
 * Serves a Razor page that resets a password from a reset token. OnGet hashes the token from the
 * request, checks that hash against the database and keeps the raw token in TemporaryCode so the
 * posted form can carry it back. OnPost repeats that check, applies the organization's password
 * rules through CheckConfigration and ValidatePassword, then calls a stored procedure that changes
 * the password and reports whether it did. ValidateCodeDetails and ChangePassword do a similar
 * check and change from a JSON body, using the raw code rather than its hash. Each database call
 * uses a new clConn built from the injected connection options, and the organization id comes from
 * the session profile or a startup default.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.Collections.Generic;
using Serilog;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using System.IO;
using LordeFen.Web;
using mr = MasterRepository.SQLScripts;
using Microsoft.Data.SqlClient;

namespace lordefen.web.Pages.Login
{
    public class ResetPasswordModel : PageModel
    {
        #region Property Initialization
        /// <summary>
        /// Connection options passed to each clConn that clConnObj creates.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;

        private readonly IWebHostEnvironment _environment;

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string? ScreenName { get; set; }
        public bool AllowPrint { get; set; }

        [BindProperty] public int Id { get; set; }
        [BindProperty] public string? UserName { get; set; }
        /// <summary>
        /// Holds the raw reset token: OnGet sets it once the token checks out, and OnPost reads it
        /// back from the posted form and hashes it again before each lookup.
        /// </summary>
        [BindProperty] public string? TemporaryCode { get; set; }
        [BindProperty] public string? Password { get; set; }
        [BindProperty] public string? ConfirmPassword { get; set; }
        [BindProperty] public string? EmailAddress { get; set; }
        [BindProperty] public string? VersionNo { get; set; }
        /// <summary>
        /// Set by CheckConfigration to the organization's flag; when it is false, OnPost and
        /// ChangePassword skip ValidatePassword, so only the empty and confirm checks apply.
        /// </summary>
        [BindProperty] public bool IsPrivacyPolicy { get; set; }
        /// <summary>
        /// Filled by MinimumPasswordCharactersConfigration; because it is also bound from the form,
        /// it keeps the posted value, or 0, when the configuration query returns no row or fails.
        /// </summary>
        [BindProperty]
        public int MinimumCharacter { get; set; }
        #endregion

        #region Constructor execute first time before any all methods
        public ResetPasswordModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment env,
            IConfiguration configuration)
        {
            try
            {
                strConnectionString = _strConnectionString;
                ScreenName = "Reset Password";
                Configuration = configuration;
                _environment = env;
            }
            catch (Exception e)
            {
                Log.Error(e.ToString());
            }
        }
        #endregion

        #region Database Object initialization
        /// <summary>
        /// Each access builds a new clConn, so the calls below never share one instance.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }
        #endregion

        #region To Get Configuration Values
        public IConfiguration Configuration { get; }
        #endregion

        #region To Load the Data on first time run
    /// <summary>
    /// Accepts the page only when the token's hash matches a record; a blank or unknown token sends
    /// the user to the forgot-password page with an error, and any exception keeps the user on this
    /// page with a generic message.
    /// </summary>
    public async Task<ActionResult> OnGet(string Token)
    {
        try
        {
            GetBackGroundImage();
            // Clears messages left from an earlier request so a stale success or error is not
            // shown here.
            if (TempData["Message"] != null)
            {
                TempData["Message"] = null;
            }
            if (TempData["ErrorMessage"] != null)
            {
                TempData["ErrorMessage"] = null;
            }
            if (string.IsNullOrWhiteSpace(Token))
            {
                TempData["ErrorMessage"] = "Password reset link is invalid or expired.";
                return RedirectToPage(Url.Content("~/Pages/BaseFramework/Security/ForgotPassword"));
            }
            // Only the hash of the token reaches the query; OnPost and ValidatePassword hash with
            // the same function and configuration, so their lookups match this one.
            string tokenHash = Common.EncryptToHashString(Token, Configuration);
            string strVSQL = mr.Login.ResetPassword.ValidCodeDetails;
            string strCodeVSQL = await clConnObj.ExecuteSQLScalarAsync(
                        strVSQL, CommandType.Text,
                        new SqlParameter[]
                        {
                        clConnObj.GetSqlParam("@TokenHash", SqlDbType.VarChar,255, tokenHash)
                        });
            // An empty scalar means no record matched the hash, which is treated the same as a
            // missing token.
            if (string.IsNullOrWhiteSpace(strCodeVSQL))
            {
                TempData["ErrorMessage"] = "Password reset link is invalid or expired.";
                return RedirectToPage(Url.Content("~/Pages/BaseFramework/Security/ForgotPassword"));
            }
            TemporaryCode = Token;
            // Called for its side effect of setting IsPrivacyPolicy for the page; the returned
            // flag is not used here.
            await CheckConfigration();
            return Page();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex.ToString());
            TempData["ErrorMessage"] = "Error on loading data";
            return Page();
        }
    }
    #endregion

    #region Common method to get Background image

    /// <summary>
    /// Puts the login background URL in ViewData, using the first file in the order
    /// Directory.GetFiles returns that has a .jpg, .jpeg, .gif or .png extension and a name
    /// containing "loginbg" in any case, or the default LoginBG.jpg when none is found.
    /// </summary>
    public void GetBackGroundImage()
        {
            try
            {
                string strServerImagePath = _environment.WebRootPath;
                strServerImagePath += "/ContentTemplates/Brand/login";
                if (Directory.Exists(strServerImagePath))
                {
                    string[] files = Directory.GetFiles(strServerImagePath);
                    foreach (string file in files)
                    {
                        if (Path.GetExtension(file).ToLower() == ".jpg" || Path.GetExtension(file).ToLower() == ".jpeg" || Path.GetExtension(file).ToLower() == ".gif"
        || Path.GetExtension(file).ToLower() == ".png")
                        {
                            if (Path.GetFileNameWithoutExtension(file).ToLower().Contains("loginbg"))
                            {
                                // Turns the physical path into a site path, e.g.
                                // C:\site\wwwroot\ContentTemplates\Brand\login\LoginBG.png becomes
                                // /ContentTemplates/Brand/login/LoginBG.png; a path without
                                // "\wwwroot" has no second part, so indexing throws and the catch
                                // below logs it, leaving ViewData unset.
                                string imgPath = file.Split("\\wwwroot")[1].Replace("\\", "/");

                                ViewData["background-image"] = Url.Content(imgPath);
                                return;
                            }
                        }
                    }
                }
                ViewData["background-image"] = Url.Content("~/ContentTemplates/Brand/login/LoginBG.jpg");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region To Load the Data on Post Action
        /// <summary>
        /// Checks run in order and the first failure returns the page with its message: token
        /// present, password present, confirmation matches, token hash still valid, username and
        /// complexity rules, then the change itself.
        /// </summary>
        public async Task<ActionResult> OnPost()
    {
        try
        {
            GetBackGroundImage();
            if (string.IsNullOrWhiteSpace(TemporaryCode))
            {
                TempData["ErrorMessage"] = "Password reset link is invalid or expired.";
                return Page();
            }
            if (string.IsNullOrWhiteSpace(Password))
            {
                TempData["ErrorMessage"] = "Password should not be empty";
                return Page();
            }
            if (Password != ConfirmPassword)
            {
                TempData["ErrorMessage"] = "New Password And Confirm Password Does Not Match";
                return Page();
            }
            // Hashed again from the posted TemporaryCode, so the check repeats even though OnGet
            // accepted the token, and it still holds if the token is used up between the two
            // requests.
            string tokenHash = Common.EncryptToHashString(TemporaryCode, Configuration);
            string validateResetCodeSql = mr.Login.ResetPassword.ValidCodeDetails;
            string loginTitle = await clConnObj.ExecuteSQLScalarAsync(
                validateResetCodeSql, CommandType.Text,
                new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@TokenHash", SqlDbType.VarChar, 255, tokenHash)
                });
            if (string.IsNullOrWhiteSpace(loginTitle))
            {
                TempData["ErrorMessage"] = "Password reset link is invalid or expired.";
                return Page();
            }
            string Massge = "";
            if (Password != "")
            {
                bool PrivacyPolicy = await CheckConfigration();
                if (PrivacyPolicy)
                {
                    // The scalar returned for the token is compared, ignoring case, as the
                    // username: a user named "Admin" cannot choose "ADMIN".
                    if (!string.IsNullOrEmpty(loginTitle) && loginTitle.ToUpper() == Password.ToUpper())
                    {
                        TempData["ErrorMessage"] = "Username and Password should not be same";
                        return Page();
                    }
                    Massge = await ValidatePassword(Password, TemporaryCode);
                }
            }
            // ValidatePassword returns an empty string when all rules pass, so any other text is a
            // reason to reject.
            if (Massge != string.Empty)
            {
                TempData["ErrorMessage"] = Massge;
                return Page();
            }
            // The procedure receives both values as hashes, the token under @rResetTokenHash and
            // the new password under @rPassword, never as raw text.
            DataSet dsResetPassword = await clConnObj.getDataSetAsync(
                "[sSecurity].[pChangePassword_New]",
                CommandType.StoredProcedure,
                new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rResetTokenHash", SqlDbType.VarChar, 255, tokenHash),
                    clConnObj.GetSqlParam("@rPassword", SqlDbType.VarChar, 255, Common.EncryptToHashString(Password, Configuration))
                });
            bool passwordChanged = false;
            // A missing table or row counts as not changed, so that outcome and a false
            // PasswordChanged both show the invalid-or-expired message.
            if (dsResetPassword != null && dsResetPassword.Tables.Count > 0 && dsResetPassword.Tables[0].Rows.Count > 0)
            {
                passwordChanged = Convert.ToBoolean(dsResetPassword.Tables[0].Rows[0]["PasswordChanged"]);
            }
            if (!passwordChanged)
            {
                TempData["ErrorMessage"] = "Password reset link is invalid or expired.";
                return Page();
            }
            TempData["Message"] = "Password has been Changed Successfully";
            // The success message goes in TempData so it survives the redirect to the login page.
            return RedirectToPage(Url.Content("~/Pages/BaseFramework/Security/Login"));
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex.ToString());
            TempData["ErrorMessage"] = "Error on loading data";
            return Page();
        }
    }
        #endregion

        #region To Validate Verification Code
        /// <summary>
        /// Reads TemporaryCode from a JSON body and returns the procedure's scalar as a JSON
        /// string; it returns null when the call or the conversion throws.
        /// </summary>
        public async Task<IActionResult> ValidateCodeDetails([FromBody] object _object)
        {
            // Parsing happens before the try, so malformed JSON throws to the caller instead of
            // returning null.
            dynamic _jsonObject = JObject.Parse(_object.ToString());
            try
            {
                object objCode = await clConnObj.ExecuteSQLScalarAsync(
                            "[sSecurity].[pValidateLoginCode]", CommandType.StoredProcedure,
                            new SqlParameter[] { clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 100, _jsonObject.TemporaryCode.ToString()) });
                return new JsonResult(objCode.ToString());
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region To Change the password
        /// <summary>
        /// Returns a JSON string that is empty on success or holds the validation message, and null
        /// when anything inside the try throws; unlike OnPost, the code is sent to pChangePassword
        /// unhashed and no PasswordChanged result is read.
        /// </summary>
        public async Task<IActionResult> ChangePassword([FromBody] object _object)
        {
            dynamic _jsonObject = JObject.Parse(_object.ToString());
            try
            {
                string Massge = "";
                if (_jsonObject.Password.ToString() != "")
                {
                    bool PrivacyPolicy = await CheckConfigration();
                    if (PrivacyPolicy)
                    {
                        Massge = await ValidatePassword(_jsonObject.Password.ToString(), _jsonObject.TemporaryCode.ToString());
                    }
                }
                if (Massge != string.Empty)
                {
                    return new JsonResult(Massge);
                }

                // The scalar result is discarded; success is assumed once the call returns without
                // throwing.
                await clConnObj.ExecuteSQLScalarAsync("[sSecurity].[pChangePassword]", CommandType.StoredProcedure,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 100, _jsonObject.TemporaryCode.ToString()),
                        clConnObj.GetSqlParam("@rPassword", SqlDbType.VarChar, 255, Common.EncryptToHashString(_jsonObject.Password.ToString(), Configuration)) });
                return new JsonResult(Massge);
            }

            catch
            {
                return null;
            }
        }
        #endregion

        #region Checking the password configuration from the notification framework
        /// <summary>
        /// Reads the organization's flag from the first cell of the first row, defaulting to false
        /// when there is no row; on an exception it returns false without updating IsPrivacyPolicy.
        /// </summary>
        public async Task<bool> CheckConfigration()
        {
            try
            {
                string strVSQL = mr.Login.ResetPassword.CheckConfiguration;
                // The organization id is the logged-in profile's OrgId when a profile exists,
                // otherwise Startup.DefaultOrgId, passed as text to a BigInt parameter.
                DataSet dsPrivacyPolicy = await clConnObj.getDataSetAsync(strVSQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt,
                        SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : Startup.DefaultOrgId));

                DataTable dtPrivacyPolicy = dsPrivacyPolicy.Tables[0];
                bool IsPrivacyPolicy = false;
                if (dtPrivacyPolicy.Rows.Count > 0)
                {
                    IsPrivacyPolicy = Convert.ToBoolean(dtPrivacyPolicy.Rows[0][0]);
                }
                this.IsPrivacyPolicy = IsPrivacyPolicy;
                return IsPrivacyPolicy;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Reads the minimum length from the first cell of the first row for the same organization
        /// id; with no row or an exception it returns MinimumCharacter unchanged.
        /// </summary>
        public async Task<int> MinimumPasswordCharactersConfigration()
        {
            try
            {
                string strVSQL = mr.Login.ResetPassword.MinimumPasswordConfiguration;
                DataSet dsPrivacyPolicy = await clConnObj.getDataSetAsync(strVSQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt,
                        SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : Startup.DefaultOrgId));
                DataTable dtPrivacyPolicy = dsPrivacyPolicy.Tables[0];

                if (dtPrivacyPolicy.Rows.Count > 0)
                {
                    MinimumCharacter = Convert.ToInt32(dtPrivacyPolicy.Rows[0][0]);
                }
                return MinimumCharacter;
            }
            catch
            {
                return MinimumCharacter;
            }
        }
        #endregion

        #region check the password is match with Secure configuration
        /// <summary>
        /// Returns an empty string when the password passes every rule, otherwise the message to
        /// show; the reset token is hashed here so the lookups use the same key as OnPost.
        /// </summary>
        public async Task<string> ValidatePassword(string password, string resetToken)
        {
            try
            {
                string Massge = "";
                var input = password;
                bool type = false;
                string resetTokenHash = Common.EncryptToHashString(resetToken, Configuration);
                if (string.IsNullOrWhiteSpace(input))
                {
                    // Thrown only to reach the KeyNotFoundException catch, which returns this text
                    // as the message.
                    throw new KeyNotFoundException("Password should not be empty");
                }
                // Uppercase [A-Z]
                // Lowercase [a-z]
                // Digits [0-9]
                // Special characters [$@!%*?&#]
                var MinimumCharactersOfPassword = await MinimumPasswordCharactersConfigration();
                // Requires a length from the configured minimum to 15, at least one of $@!%*?&#, a
                // digit, an uppercase and a lowercase letter, and no leading '.' or line break;
                // with a minimum of 8, "Abcdef1!" passes and "abcdef1!" fails for lack of an
                // uppercase letter. A minimum above 15 makes the quantifier invalid, so the Regex
                // constructor throws and the generic catch message is returned.
                string allowedCharacters = $@"^(?=.{{{MinimumCharactersOfPassword},15}}$)((?=.*\d)|(?=.*\W+))(?![.\n])(?=.*[$@$!%*?&#])(?=.*[0-9])(?=.*[A-Z])(?=.*[a-z]).*$";
                var hasCustomValidation = new Regex(allowedCharacters, RegexOptions.IgnorePatternWhitespace);
                if (!hasCustomValidation.IsMatch(input))
                {
                    Massge = $"Password should be between {MinimumCharactersOfPassword} to 15 characters, " +
                    $"contain at least 1 Uppercase, 1 Lowercase, 1 Numeric and 1 Special character.";
                }
                else
                {
                    // Runs only when the pattern matches; looks up values tied to the reset token
                    // that the password must not contain.
                    DataSet dsAccess = await clConnObj.getDataSetAsync(mr.Login.ResetPassword.AccessInformation, CommandType.Text,
                        clConnObj.GetSqlParam("@rResetTokenHash", SqlDbType.VarChar, resetTokenHash));
                    var accessInfoDataTable = dsAccess.Tables[0];
                    if (Common.CheckDsIsNull(dsAccess))
                    {
                        // Checks every column of the first row, ignoring case and skipping empty
                        // cells, so one matching value is enough to set the message; later columns
                        // do not clear it.
                        for (var i = 0; i <= accessInfoDataTable.Columns.Count - 1; i++)
                        {
                            if (accessInfoDataTable.Rows.Count > 0 && accessInfoDataTable.Rows[0][i].ToString() != null && accessInfoDataTable.Rows[0][i].ToString() != "")
                            {
                                type = password.ToUpper().Contains(accessInfoDataTable.Rows[0][i].ToString().ToUpper());
                                if (type)
                                {
                                    Massge = "Password Should Not Belong from your Private Environment";
                                }
                            }
                        }
                    }

                    // The candidate is hashed the same way as in OnPost so it can be compared with
                    // stored password hashes.
                    DataSet dsPassword = await clConnObj.getDataSetAsync(
                        mr.Login.ResetPassword.CheckLastPasswords,
                        CommandType.Text,
                        clConnObj.GetSqlParam("@rResetTokenHash", SqlDbType.VarChar, resetTokenHash),
                        clConnObj.GetSqlParam("@rPassword", SqlDbType.VarChar, Common.EncryptToHashString(password, Configuration)));
                    // A result here returns at once and replaces any message set by the column
                    // check above.
                    if (Common.CheckDsIsNull(dsPassword))
                    {
                        return "You used this password recently. Please choose a different one.";
                    }
                }
                return Massge;
            }
            catch (KeyNotFoundException ex)
            {
                // Returns the message of the KeyNotFoundException thrown for an empty password.
                return ex.Message;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any other failure, including a database error or an invalid pattern, is logged
                // and reported as a non-empty message, so callers refuse the change.
                return "Password could not be validated. Please try again.";
            }
        }
        #endregion
    }
}
