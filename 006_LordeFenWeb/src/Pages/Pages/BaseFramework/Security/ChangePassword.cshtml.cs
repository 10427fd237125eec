/*
 * Runs the change-password page for the signed-in user. A post is checked field by field, and
 * optionally against a strong-password rule. The old and new passwords are then hashed and passed
 * to SecurityDB.ChangePassword, whose integer result picks the message shown. Messages travel in
 * TempData, and most paths call OnGet so UserName is refilled from the session before Page()
 * re-renders. ValidatePassword adds database checks through clConn queries: a minimum length per
 * organisation, personal data for patient users, and recent-password history.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text.RegularExpressions;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    /// <summary>
    /// Page model for the change-password screen: title and permissions are set at construction,
    /// while validation and saving happen in OnPost.
    /// </summary>
    public class ChangePasswordModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value from getconnectionstring(configuration), not the injected options; the
        /// injected options go only to the base class.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }

        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string? UserName { get; set; }

        [StringLength(maximumLength: 100)]
        [BindProperty]
        public string? OldPassword { get; set; }

        [StringLength(maximumLength: 100)]
        [BindProperty]
        public string? NewPassword { get; set; }

        [BindProperty]
        public string? ConfirmPassword { get; set; }

        /// <summary>
        /// Bound from the form, so it is also the fallback MinimumPasswordCharactersConfigration
        /// returns when its query yields no rows or throws; it is 0 when the form omits it.
        /// </summary>
        [BindProperty]
        public int MinimumCharacter { get; set; }
        /// <summary>
        /// Builds a new clConn on every access, so each query below works on its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public IConfiguration Configuration { get; }
        public ChangePasswordModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
             : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, which receives this connection value.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)BaseframeworkScreenId.Security.ChangePassword, strConnectionString);
            Configuration = configuration;
            GetPermission();
        }

        private SecurityDB SecurityDBObject
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }

        /// <summary>
        /// Looks up create, update and delete rights for the change-password task; AllowPrint is
        /// not set here.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Security.ChangePassword, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Security.ChangePassword, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Security.ChangePassword, PermissionType.Delete);
        }
        /// <summary>
        /// Refills UserName from the session login title, so the rendered page shows the signed-in
        /// user rather than whatever was posted.
        /// </summary>
        public void OnGet()
        {
            try
            {
                UserName = SecuritySession.UserProfile.LoginTitle;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Returns Page() on every path, so the user learns the outcome only through TempData
        /// messages.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                bool IsValid =await ValidateChangePassword();

                if (!IsValid)
                {
                    return Page();
                }
                User UserData = new User();

                // Both passwords are hashed with the same configuration, so the store can compare
                // the old hash with the saved one; plain text is not passed to ChangePassword.
                UserData.ExistingPassword = LordeFen.Core.Common.Common.EncryptToHashString(OldPassword, this.Configuration);
                UserData.NewPassword = LordeFen.Core.Common.Common.EncryptToHashString(NewPassword, this.Configuration);
                UserData.Id = SecuritySession.UserProfile.UserId;

                var Output = await SecurityDBObject.ChangePassword(UserData, false);

                // Any result other than the three listed sets no message, and the page re-renders
                // without feedback.
                if (Output == (int)OPERATION_RESULT.SUCCESSFULLY_UPDATED)
                {
                    TempData["Message"] = "Password is changed Successfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)BaseframeworkScreenId.Security.ChangePassword, "Change Password", UserData.Id, "Id :" + UserData.Id.ToString(), (int)AuditActionType.Modify, (int)PageName.ChangePassword);
                    OnGet();
                }
                else if (Output == (int)OPERATION_RESULT.FAILED)
                {
                    TempData["ErrorMessage"] = "Password Change Failed";
                }
                else if (Output == (int)OPERATION_RESULT.INVALID_OLD_PASSWORD)
                {
                    TempData["ErrorMessage"] = "Old Password is not matching for the user";
                }

                // Runs after every result branch, so on success OnGet runs twice, which only
                // reassigns UserName.
                OnGet();
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e.ToString());
                // Unlike validation failures, exceptions here are reported through
                // TempData["Message"]. These include a FormatException from bool.Parse on the
                // strong-password setting and the exception ValidatePassword throws for
                // whitespace-only input.
                TempData["Message"] = "Error on loading data";
            }

            return Page();

        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, leaving one message in
        /// TempData["ErrorMessage"]. The null checks come first so the comparisons after them never
        /// see null.
        /// </summary>
        private async Task<Boolean> ValidateChangePassword()
        {
            bool IsValid = true;

            if (OldPassword == null)
            {
                TempData["ErrorMessage"] = "Old Password cannot be blank";
                OnGet();
                return false;
            }
            if (NewPassword == null)
            {
                TempData["ErrorMessage"] = "New Password cannot be blank";
                OnGet();
                return false;
            }
            if (ConfirmPassword == null)
            {
                TempData["ErrorMessage"] = "Confirm Password cannot be blank";
                OnGet();
                return false;
            }
            // Once this passes, ConfirmPassword equals NewPassword, so the later checks on
            // NewPassword cover both fields.
            if (NewPassword != ConfirmPassword)
            {
                TempData["ErrorMessage"] = "New Password and Confirm Password does not match";
                OnGet();
                return false;
            }
            if (OldPassword == NewPassword)
            {
                TempData["ErrorMessage"] = "Old Password and New Password cannot be same";
                OnGet();
                return false;
            }
            // Empty strings get past the null checks above, so blank fields that arrive as empty
            // text are caught here.
            if (NewPassword == string.Empty)
            {
                TempData["ErrorMessage"] = "New Password cannot be blank";
                OnGet();
                return false;
            }
            else if (NewPassword == UserName)
            {
                TempData["ErrorMessage"] = "Username and Password should not be same";
                return false;
            }
            else if (NewPassword != "" && NewPassword != string.Empty && bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword")))
            {

                // With strong passwords enabled, the whole decision passes to ValidatePassword and
                // its result is returned as is.
                var IsValidNewPassword = await ValidatePassword(NewPassword);

                OnGet();
                return IsValidNewPassword;
            }

            else if (ConfirmPassword == string.Empty)
            {
                TempData["ErrorMessage"] = "Confirm Password cannot be blank";
                return false;
            }
            else if (ConfirmPassword != "" && ConfirmPassword != string.Empty && bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword")))
            {
                var IsValidConfirmPassword = await ValidatePassword(ConfirmPassword);
                return IsValidConfirmPassword;
            }

            // Reached when strong passwords are disabled and all the basic checks above have
            // passed.
            return IsValid;
        }

        /// <summary>
        /// Returns false with a message in TempData["ErrorMessage"] at the first failed rule, in
        /// this order: same as login title, pattern mismatch, personal data for patient users, then
        /// password history. Whitespace-only input throws instead.
        /// </summary>
        private async Task<bool> ValidatePassword(string password)
        {
            string input = password;
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new KeyNotFoundException("Password should not be empty");
            }


            // Queried on each call; see MinimumPasswordCharactersConfigration for its fallback.
            var minimumcharactervalue = await MinimumPasswordCharactersConfigration();
            var count = minimumcharactervalue;
            // Requires a length from count to 15, at least one uppercase letter, one lowercase
            // letter, one digit and one of $@!%*?&#, and a first character that is not a period or
            // newline. With count 8, "Abcdef1!" matches, while "abcdef1!" fails for lacking an
            // uppercase letter.
            Regex regex = new (@"^(?=.{" + count + @",15}$)((?=.*\d)|(?=.*\W+))(?![.\n])(?=.*[$@$!%*?&#])(?=.*[0-9])(?=.*[A-Z])(?=.*[a-z]).*$", RegexOptions.IgnorePatternWhitespace);
            // Case-insensitive, unlike the check in ValidateChangePassword, which compares exactly
            // against the posted UserName.
            if (input.ToUpper() == SecuritySession.UserProfile.LoginTitle.ToUpper())
            {
                TempData["ErrorMessage"] = "Username and Password should not be same";
                OnGet();
                return false;
            }
            else if (!(regex.IsMatch(input)))
            {
                TempData["ErrorMessage"] = $"Password should be between {count} to 15 characters, " +
                                   "contain at least 1 Uppercase, 1 Lowercase, 1 Numeric and 1 Special character.";
                OnGet();
                return false;
            }
            else if (SecuritySession.UserProfile != null)
            {
                // Only patient-source users are checked against their own names and birth date and
                // the names of a linked related person.
                if (SecuritySession.UserProfile.UserSourceTypeId == (int)SourceType.Patient)
                {
                    string sqlForPrivateUser = @"SELECT  PIUP.patfirstname,PIUP.patmiddlename,PIUP.patlastname,PIUP.patbirthdate,
                                                    PIUP.patimmreqname, PIUP.patimmreqrelname
                    	                        FROM ( SELECT U.lastname patlastname, U.firstname  patfirstname,U.middlename  patmiddlename,
                                                         U.dob as patbirthdate,  MU.lastname patimmreqname,  MU.firstname  patimmreqrelname
                                                 FROM signup.dbo.PatientUser PU
                                                 INNER JOIN signup.dbo.[User] U on PU.rppatprofileid = U.sourceid
                                                left JOIN signup.dbo.patimmreq PIR ON PIR.patimmreqprofileid = PU.rppatprofileid
                                                    left JOIN signup.dbo.[User] MU ON MU.sourceid = PIR.patimmreqrelid
                                                where U.sourceid =@rUserId AND U.isactive = 1 ) as PIUP";
                    var dtPrivateUser = await clConnObj.getDataSetAsync(sqlForPrivateUser
                                , CommandType.Text, clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()));

                    DataTable dtPrivateUserDetails = dtPrivateUser.Tables[0];

                    if (LordeFen.Core.Common.Common.CheckDsIsNull(dtPrivateUser))
                    {
                        for (int i = 0; i <= dtPrivateUserDetails.Columns.Count - 1; i++)
                        {
                            if (dtPrivateUserDetails.Rows[0][i].ToString() != null && dtPrivateUserDetails.Rows[0][i].ToString() != "")
                            {
                                // Substring match ignoring case: with a first name of "Ann",
                                // "Annabel#1X" is rejected. Every non-empty column of the first
                                // row is tried, including the birth date in its string form.
                                if (password.ToUpper().Contains(dtPrivateUserDetails.Rows[0][i].ToString().ToUpper()))
                                {
                                    TempData["ErrorMessage"] = "Password Should Not Belong from your Private Environment";
                                    OnGet();
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            // The stored procedure receives the user id and the hash of the candidate password,
            // not its text.
            string sqlForpassword = @"exec dbo.bflspPasswordValidation @rUserId,@rPassword";
            var dtpassword = await clConnObj.getDataSetAsync(sqlForpassword
                                , CommandType.Text
                                , clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                                clConnObj.GetSqlParam("@rPassword", SqlDbType.Int, LordeFen.Core.Common.Common.EncryptToHashString(password, this.Configuration).ToString()));

            // A result for which CheckDsIsNull returns true is treated as a match in recent
            // history and rejects the password.
            if (LordeFen.Core.Common.Common.CheckDsIsNull(dtpassword))
            {
                TempData["ErrorMessage"] = "You used this password recently. Please choose a different one.";
                OnGet();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the organisation's minimum password length, using Startup.DefaultOrgId when no
        /// profile is in session.
        /// </summary>
        public async Task<int> MinimumPasswordCharactersConfigration()
        {
            try
            {

                string sql = @"exec dbo.cfspMinimumPasswordCharactersConfigration @rSourceId";

                var dt = await clConnObj.getDataSetAsync(sql
                            , CommandType.Text
                            , clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SecuritySession.UserProfile !=null ? SecuritySession.UserProfile.OrgId.ToString():Startup.DefaultOrgId));
                DataTable dtresult = dt.Tables[0];

                if (dtresult.Rows.Count > 0)
                {
                    // Only the first column of the first row is used; the value is stored in
                    // MinimumCharacter as well as returned.
                    MinimumCharacter = Convert.ToInt32(dtresult.Rows[0][0]);
                }

                return MinimumCharacter;
            }
            catch
            {
                // Any failure, including a missing table, returns the current MinimumCharacter,
                // which then sets the regex lower bound. With 0 the length rule allows 0 to 15
                // characters, though the other lookaheads still require at least four characters.
                return MinimumCharacter;
            }
        }
    }
}
