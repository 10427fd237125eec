/*
 * Creates a user account from a Razor page form. The constructor resolves the connection string,
 * screen title, create permission, multi-role setting and licence state before any handler runs.
 * On GET the page loads role and store-location lists and warns when the licensed-user limit check
 * returns -104. On POST it checks permission, the licence limit, role selection and the form
 * fields, builds a User with a hashed password, and saves it through SecurityDB.UserCreate. It
 * then writes role mappings as an XML string, clears two per-organization cache keys and records
 * an audit entry. Validation failures reach the page as TempData messages, and the first failing
 * rule wins.
 */
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LazyCache;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateUser;

public class CreateModel : MasterPageModel
{
    /// <summary>
    /// Read once in the constructor from "Security.IsMultiRole". It decides whether roles come from
    /// the RoleListBoxNew list box (selItems, GetXML) or from the single RoleId dropdown
    /// (GetXMLDropDown), and whether IsValidWebpage requires RoleId.
    /// </summary>
    private readonly bool IsMultiRole;
    private readonly IOptions<ConnectionStrings> strConnectionString;
    /// <summary>
    /// Filled in OnPost only when IsMultiRole is set. GetXML reads it later, so SaveUserRole
    /// depends on that assignment having run first.
    /// </summary>
    private string[] selItems;
    public readonly IConfiguration Configuration;

    public CreateModel(
        IOptions<ConnectionStrings> _strConnectionString,
        IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor,
        _strConnectionString)
    {
        // The value from getconnectionstring(configuration) replaces the injected options, and
        // every helper property below is built from this field.
        strConnectionString = getconnectionstring(configuration);
        ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.User, strConnectionString);
        GetPermission();

        Configuration = configuration;


        // Convert.ToBoolean needs the setting text to read "True" or "False", ignoring case; any
        // other text throws during construction.
        IsMultiRole = Convert.ToBoolean(helperObj.GetUserConfigurationValue("Security.IsMultiRole").ToString());
        IsLicencedUser = CommonObj.GetLicensedUser().Result;

        // Both calls block on .Result inside the constructor. The -104 result is the code this
        // page treats as "extra user limit exceeded".
        var flag = SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId).Result; // Check Licensed User Limit

        // IsLicencedUser ends true only for a licensed organization whose limit check returns
        // -104; every other combination leaves it false, for example a licensed organization with
        // a result of 0.
        if (flag == -104 && IsLicencedUser)
        {
            IsLicencedUser = true;
            return;
        }

        IsLicencedUser = false;


    }

    public string ScreenName { get; set; }

    /// <summary>
    /// This expression-bodied property, like the others below, builds a new instance on each
    /// access, so nothing is shared between calls.
    /// </summary>
    public clConn clConnObj => new(strConnectionString);
    public SecurityDB SecurityServiceClient => new(strConnectionString);

    public CreateUserCommon CommonObj => new(strConnectionString);

    public bool AllowCreate { get; set; }

    private Helper helperObj => new(strConnectionString);

    [BindProperty] public int Id { get; set; }
    [BindProperty] public long EmployeeId { get; set; }
    [BindProperty] public string EmployeeCode { get; set; }
    [BindProperty] public string Code { get; set; }
    [BindProperty] public string UserName { get; set; }
    [BindProperty] public string DisplayName { get; set; }
    [BindProperty] public string NewPassword { get; set; }
    [BindProperty] public string ConfirmPassword { get; set; }
    [BindProperty] public string SourceTypeCheckBoxList { get; set; }
    [BindProperty] public bool IsObsolete { get; set; }
    [BindProperty] public int SubLocationId { get; set; }
    [BindProperty] public int RoleId { get; set; }
    [BindProperty] public int RoleId1 { get; set; }


    [BindProperty] public List<SelectListItem> _StoreLocationList { get; set; }
    [BindProperty] public List<SelectListItem> _Rolelist { get; set; }
    [BindProperty] public List<SelectListItem> _Rolelist1 { get; set; }

    [BindProperty] public string MobileNo { get; set; }
    [BindProperty] public string EmailId { get; set; }

    [BindProperty] public bool IsLicencedUser { get; set; }

    /// <summary>
    /// Set by MinimumPasswordCharactersConfigration. Because it is form-bound, its starting value
    /// is whatever was posted, or 0 if nothing was.
    /// </summary>
    [BindProperty] public int MinimumCharacter { get; set; }

    public CommonFunction commonFunction
    {
        get
        {
            return new CommonFunction(strConnectionString, Configuration);
        }
    }


    /// <summary>
    /// If the permission lookup throws, the exception is only logged and AllowCreate stays false,
    /// so OnPost then answers "Permission denied".
    /// </summary>
    public void GetPermission()
    {
        try
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.Create, PermissionType.Create);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }

    public async Task Onget()
    {
        try
        {
            await LoadRole();

            var flag = await SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId); // Check Licensed User Limit
            // The warning is set only when no warning is already in TempData, so a message carried
            // over from a redirect is not replaced.
            if (flag == -104 && TempData["WarningMessage"] == null)
            {
                TempData["WarningTitle"] = "Warning !";
                TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// Steps run in order: reload lists, check permission, check the licence limit, check roles,
    /// validate fields, build and save the user, then save roles, clear cache, audit and redirect.
    /// Exceptions outside the inner try are logged and end in a redirect back to Create.
    /// </summary>
    public async Task<IActionResult> OnPost()
    {
        IAppCache cache = new CachingService();

        // The lists are reloaded before any early Page() return, so a re-rendered form still has
        // its dropdowns.
        await LoadRole();
        if (!AllowCreate)
        {
            TempData["ErrorMessage"] = "Permission denied";
            return Page();
        }
        try
        {
            // The user-limit check applies only when the organization is licensed; an unlicensed
            // organization skips straight to the role check.
            if (await CommonObj.GetLicensedUser())
            { 
                var flag = await SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId); // Check Licensed User Limit
                if (flag == -104)
                {
                    TempData["WarningTitle"] = "Warning !";
                    TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                    return Page();
                }
            }

            if (IsMultiRole)
            {
                selItems = HttpContext.Request.Form["RoleListBoxNew"];
                // An empty selection stops the post before field validation runs.
                if (selItems.Length == 0)
                {
                    TempData["ErrorMessage"] = "Please Select Atlease single Role";
                    return Page();
                }
            }


            var isValidWebPage = await IsValidWebpage();
            if (isValidWebPage)
            {
                User UserData = new();
                UserData.Id = 0;
                // The first else pairs with the EmployeeId test and the second with the
                // source-type test. An employee source needs EmployeeId > 0; any other source
                // text, "OTHER" included, is stored as Others with source id 0.
                if (SourceTypeCheckBoxList.ToUpper() == "EMPLOYEE")
                    if (EmployeeId > 0)
                    {
                        UserData.UserSourceId = EmployeeId;
                        UserData.UserSourceTypeId = (int)SourceType.Employee;
                    }
                    else
                    {
                        EmployeeId = 0;
                        TempData["ErrorMessage"] = "Please Select Employee Name";
                        return Page();
                    }
                else
                {
                    UserData.UserSourceId = 0;
                    UserData.UserSourceTypeId = (int)SourceType.Others;
                }

                // Mobile and email are kept only for the OTHER source; every other source gets
                // empty strings, whatever was posted.
                if (SourceTypeCheckBoxList.ToUpper() == "OTHER")
                {
                    if (MobileNo != null) UserData.MobileNo = MobileNo;
                    if (EmailId != null) UserData.Email = EmailId;
                }
                else
                {
                    UserData.MobileNo = string.Empty;
                    UserData.Email = string.Empty;
                }

                UserData.LoginTitle = UserName == null ? "" : UserName;
                UserData.DisplayTitle = DisplayName == null ? "" : DisplayName;
                UserData.OrgId = SecuritySession.UserProfile.OrgId;
                // Only the hash from EncryptToHashString, keyed by Configuration, is put on the
                // User; the plain password is not.
                if (NewPassword != null) UserData.NewPassword = LordeFen.Core.Common.Common.EncryptToHashString(NewPassword, Configuration);
                UserData.CreatedUserId = SecuritySession.UserProfile.UserId;
                // SubLocationId has already been reset by LoadRole at the start of OnPost, so this
                // is the session user's store location. A value of 0 or less is stored as 0.
                if (SubLocationId > 0)
                    UserData.StoreLocationId = SubLocationId;
                else
                    UserData.StoreLocationId = 0;
                UserData.EmployeeCode = Code;

                try
                {
                    var ValError = "";
                    // The duplicate-employee check runs only for employee sources. An empty string
                    // from ValidateEmployee means the check passed.
                    if (UserData.UserSourceTypeId == (int)SourceType.Employee)
                    {
                        var employeeValidate = await ValidateEmployee(UserData.EmployeeCode, UserData.UserSourceId);
                        ValError = employeeValidate;
                    }

                    if (ValError == "")
                    {
                        // A positive result is the new user id and -1 means the login already
                        // exists. Any other non-positive result falls through to the redirect at
                        // the end with no message.
                        var Id = await SecurityServiceClient.UserCreate(UserData);
                        if (Id > 0)
                        {
                            if (UserData.Id == 0) UserData.Id = Id;
                            // SaveUserRole runs synchronously. A failed role save only sets
                            // ErrorMessage and does not stop the success path, so both messages
                            // can be set.
                            SaveUserRole(UserData.Id);

                            // These two organization-scoped keys are removed so that location
                            // lists built from the cache are rebuilt with the new user included.
                            cache.Remove(SecuritySession.UserProfile.OrgId + "_UserLocation");
                            cache.Remove(SecuritySession.UserProfile.OrgId + "_UserStoreLocation");
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                (int)BaseframeworkScreenId.Security.User, AuditLogType.Create.ToString(), 0,
                                "Id-" + Id, (int)ActivityLogType.Administration, 2023, false, false);

                            // The limit is checked again after the insert. If this user reached
                            // the limit, the success title is shown together with the limit
                            // warning instead of the plain success message.
                            var flag = await SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId); // Check Licensed User Limit
                            if (flag == -104)
                            {
                                TempData["WarningTitle"] = "Created Successfully !";
                                TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                            }
                            else
                            {
                                TempData["Message"] = "User Created Successfully";
                            }

                            return RedirectToPage("./Index");
                        }

                        if (Id == -1)
                            TempData["ErrorMessage"] = "User Already Exist";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = ValError;
                        return Page();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }

                // Reached after a -1 result, a non-positive id or a caught exception. The redirect
                // drops the bound form values, but the TempData messages survive it.
                return RedirectToPage("./Create");
            }

            // A validation failure re-renders the same page with the posted values still bound.
            return Page();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return RedirectToPage("./Create");
    }


    /// <summary>
    /// Rules run in a fixed order, and the first failure sets ErrorMessage and returns false. The
    /// strong-password rules apply only when "Security.IsEnableStrongPassword" parses true with
    /// bool.Parse.
    /// </summary>
    private async Task<bool> IsValidWebpage()
    {
        if (!IsMultiRole && RoleId == 0)
        {
            TempData["ErrorMessage"] = "Please Select User Role";
            return false;
        }

        // Only an empty string counts as a missing employee code here; a null EmployeeCode passes
        // this check.
        if (SourceTypeCheckBoxList.ToUpper() == "EMPLOYEE" && EmployeeCode == "")
        {
            TempData["ErrorMessage"] = "Please Select Employee";
            return false;
        }

        if (UserName == null)
        {
            TempData["ErrorMessage"] = "Please Enter UserName";
            return false;
        }

        if (DisplayName == null)
        {
            TempData["ErrorMessage"] = "Please Enter DispalyName";
            return false;
        }

        if (NewPassword == null)
        {
            TempData["ErrorMessage"] = "Please Enter New Password";
            return false;
        }

        // The comparison is case-insensitive through ToUpper, so user "Admin" with password
        // "ADMIN" is rejected.
        if ((bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword"))) && (NewPassword.ToUpper() == UserName.ToUpper() ))
        {
            TempData["ErrorMessage"] = "Username and Password should not be same";
            return false;
        }

        if (ConfirmPassword == null)
        {
            TempData["ErrorMessage"] = "Please Enter Confirm Password";
            return false;
        }

        if (NewPassword != ConfirmPassword)
        {
            TempData["ErrorMessage"] = "New Password and Confirm Password are not matched";
            return false;
        }

        if (NewPassword == null)
        {
            TempData["ErrorMessage"] = "Please Enter New Password";
            return false;
        }

        // ValidatePassword is called only for a non-empty password when strong passwords are
        // enabled, and it writes its own ErrorMessage.
        if (NewPassword != null && NewPassword != string.Empty &&
            bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword")) &&
            !await ValidatePassword(NewPassword))
            return false;

        if (ConfirmPassword == null)
        {
            TempData["ErrorMessage"] = "Please Enter Confirm Password";
            return false;
        }

        if (ConfirmPassword != null && ConfirmPassword != string.Empty &&
            bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword")) &&
            !await ValidatePassword(NewPassword))
            return false;

        if (SourceTypeCheckBoxList.ToUpper() == "OTHER" && EmailId != null)
        {
            const string MatchEmailPattern =
                @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$";
            var rEx = new Regex(MatchEmailPattern);
            var isEmailValid = rEx.Match(EmailId);
            if (!isEmailValid.Success)
            {
                TempData["ErrorMessage"] = "Please Enter Email In Proper Format";
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A whitespace-only password passes the caller's empty-string check and throws here; OnPost's
    /// outer catch logs it and redirects to Create.
    /// </summary>
    private async Task<bool> ValidatePassword(string password)
    {
        var input = password;
        if (string.IsNullOrWhiteSpace(input))
        {
            throw new KeyNotFoundException("Password should not be empty");
        }

        var min = await MinimumPasswordCharactersConfigration();

        // Despite its name, the pattern requires a length from min to 15, a first character that
        // is not "." or a newline, one of $@!%*?&#, a digit, an uppercase letter and a lowercase
        // letter. With min 8, "Abcdef1!" passes and "abcdef1!" fails. If min is above 15, no
        // password can match.
        var hasNumber = new Regex($"^(?=.{{{min},15}}$)((?=.*\\d)|(?=.*\\W+))(?![.\\n])(?=.*[$@$!%*?&#])(?=.*[0-9])(?=.*[A-Z])(?=.*[a-z]).*$", RegexOptions.IgnorePatternWhitespace);
        if (!hasNumber.IsMatch(input))
        {
            TempData["ErrorMessage"] = $"Password should be between {min} to 15 characters, " +
                                        "contain at least 1 Uppercase, 1 Lowercase, 1 Numeric and 1 Special character.";
            return false;
        }

        // For an employee source, each non-empty column of the employee's first row is tested as a
        // case-insensitive substring of the password. For example, a column holding "abc" rejects
        // "XyAbc#12". The code reads Rows[0], so an empty result throws.
        if (SourceTypeCheckBoxList.ToUpper() == "EMPLOYEE" && EmployeeId > 0)
        {

            // The query text comes from mr.aqmd.s and takes the @rEmployeeId parameter.
            var selectEmployeText = mr.aqmd.s;

            var selectEmployeReader = await clConnObj.getIDataReaderAsync(selectEmployeText, CommandType.Text,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()));

            var selectEmployeTable = new DataTable();
            selectEmployeTable.Load(selectEmployeReader);

            // DBNull.ToString() returns "", so the empty-string test skips null columns and keeps
            // them from matching every password.
            for (var i = 0; i <= selectEmployeTable.Columns.Count - 1; i++)
                if (selectEmployeTable.Rows[0][i].ToString() != null && selectEmployeTable.Rows[0][i].ToString() != "")
                {
                    var temoval = password.ToUpper().Contains(selectEmployeTable.Rows[0][i].ToString().ToUpper());
                    if (temoval)
                    {
                        TempData["ErrorMessage"] = "Password Should Not Belong from your Private Environment";
                        return false;
                    }
                }
        }

        return true;
    }

    /// <summary>
    /// The organization id comes from the session profile, or from Startup.DefaultOrgId when there
    /// is no profile. The first cell of the first row becomes MinimumCharacter. With no rows, or on
    /// any exception, the current MinimumCharacter is returned unchanged.
    /// </summary>
    public async Task<int> MinimumPasswordCharactersConfigration()
    {
        try
        {
            var strText = mr.aqsn.s;
            var minimumCount = await clConnObj.getDataSetAsync(strText, CommandType.Text,
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : Startup.DefaultOrgId));

            var dt = minimumCount.Tables[0];

            if (dt.Rows.Count > 0)
                MinimumCharacter = Convert.ToInt32(dt.Rows[0][0]);

            return MinimumCharacter;
        }
        catch
        {
            return MinimumCharacter;
        }
    }



    /// <summary>
    /// IsMultiRole selects the XML builder. The mapping call runs synchronously, and the long.Parse
    /// of ToString round-trips the same values.
    /// </summary>
    private void SaveUserRole(long UserId)
    {
        string xml = null;
        if (IsMultiRole)
            xml = GetXML(UserId);
        else
            xml = GetXMLDropDown(UserId);

        var Status = SecurityServiceClient.AddOrDeleteUserRoleMappings(long.Parse(UserId.ToString()), xml,
            long.Parse(SecuritySession.UserProfile.UserId.ToString()));
        if (!Status) TempData["ErrorMessage"] = "User Role Not Saved";
    }

    /// <summary>
    /// Builds exactly one Item. With RoleId 0, RoleID is empty and IsAdded and IsPrimary are 0.
    /// Otherwise, for user 42 with role 3, the result is
    /// &lt;Items&gt;&lt;Item&gt;&lt;UserID&gt;42&lt;/UserID&gt;&lt;RoleID&gt;3&lt;/RoleID&gt;&lt;IsAdded&gt;1&lt;/IsAdded&gt;&lt;IsPrimary&gt;1&lt;/IsPrimary&gt;&lt;/Item&gt;&lt;/Items&gt;.
    /// From OnPost, IsValidWebpage has already rejected RoleId 0.
    /// </summary>
    private string GetXMLDropDown(long UserId)
    {
        var strXml = new StringBuilder();
        strXml.Append("<Items>");
        if (RoleId == 0)
        {
            strXml.Append("<Item>");
            strXml.Append("<UserID>");
            strXml.Append(UserId.ToString());
            strXml.Append("</UserID>");

            strXml.Append("<RoleID>");
            strXml.Append("");
            strXml.Append("</RoleID>");
            strXml.Append("<IsAdded>");
            strXml.Append("0");
            strXml.Append("</IsAdded>");
            strXml.Append("<IsPrimary>");
            strXml.Append("0");
            strXml.Append("</IsPrimary>");

            strXml.Append("</Item>");
        }
        else
        {
            strXml.Append("<Item>");
            strXml.Append("<UserID>");
            strXml.Append(UserId.ToString());
            strXml.Append("</UserID>");

            strXml.Append("<RoleID>");
            strXml.Append(RoleId.ToString());
            strXml.Append("</RoleID>");
            strXml.Append("<IsAdded>");
            strXml.Append("1");
            strXml.Append("</IsAdded>");
            strXml.Append("<IsPrimary>");
            strXml.Append("1");
            strXml.Append("</IsPrimary>");

            strXml.Append("</Item>");
        }

        strXml.Append("</Items>");
        return strXml.ToString();
    }

    /// <summary>
    /// SaveUserRole calls this only when IsMultiRole is set, so that call always takes the loop
    /// branch. There is one Item per selected role, and only the first is marked primary; for
    /// example, ["5","9"] makes role 5 primary and role 9 non-primary. Escape guards the posted
    /// values against XML special characters.
    /// </summary>
    private string GetXML(long UserId)
    {
        var strXml = new StringBuilder();
        strXml.Append("<Items>");
        if (!IsMultiRole)
        {
            strXml.Append("<Item>");
            strXml.Append("<UserID>");
            strXml.Append(UserId.ToString());
            strXml.Append("</UserID>");

            strXml.Append("<RoleID>");
            strXml.Append(RoleId.ToString());
            strXml.Append("</RoleID>");
            strXml.Append("<IsAdded>");
            strXml.Append("0");
            strXml.Append("</IsAdded>");
            strXml.Append("<IsPrimary>");
            strXml.Append("0");
            strXml.Append("</IsPrimary>");

            strXml.Append("</Item>");
        }
        else
        {
            for (var i = 0; i < selItems.Length; i++)
            {
                strXml.Append("<Item>");
                strXml.Append("<UserID>");
                strXml.Append(UserId.ToString());
                strXml.Append("</UserID>");
                strXml.Append("<RoleID>");
                strXml.Append(System.Security.SecurityElement.Escape(selItems[i]));
                strXml.Append("</RoleID>");
                strXml.Append("<IsAdded>");
                strXml.Append("1");
                strXml.Append("</IsAdded>");

                if (i == 0)
                {
                    strXml.Append("<IsPrimary>");
                    strXml.Append("1");
                    strXml.Append("</IsPrimary>");
                }
                else
                {
                    strXml.Append("<IsPrimary>");
                    strXml.Append("0");
                    strXml.Append("</IsPrimary>");
                }

                strXml.Append("</Item>");
            }
        }

        strXml.Append("</Items>");
        return strXml.ToString();
    }

    /// <summary>
    /// Loads roles and store locations (facility id 0) and then sets SubLocationId to the session's
    /// store location. Because OnPost calls this first, any posted SubLocationId is overwritten.
    /// </summary>
    private async Task LoadRole()
    {
        _Rolelist = await CommonObj.LoadRole();

        var facilityid = 0;
        _StoreLocationList = await commonFunction.GetLocationDropDownList(facilityid);
        SubLocationId = SecuritySession.UserProfile.StoreLocationId;
    }


    /// <summary>
    /// Looks up existing logins linked to this employee code and id within the session
    /// organization. Any row returned produces the "already exists" message; an empty string means
    /// no user is linked yet.
    /// </summary>
    public async Task<string> ValidateEmployee(string code, long empid)
    {
        var loginTitleFilterObj = new User
        {
            DisplayTitle = "",
            LoginTitle = "",
            OrgId = SecuritySession.UserProfile.OrgId,
            RoleId = 0,
            UserSourceId = empid,
            UserSourceTypeId = (int)SourceType.Employee,
            EmployeeCode = code,
            EmployeeFullName = "",
            IsObsolete = IsObsolete
        };
        var loginTitleFilterData = await SecurityServiceClient.LoginUserNameGet(loginTitleFilterObj, 0);
        var _csLogintiteleFilterData = loginTitleFilterData;
        var Textdesc = "";

        if (_csLogintiteleFilterData.Count > 0)
            Textdesc = "User for this Employee is already exists";
        else
            Textdesc = "";

        return Textdesc;
    }
}
