/*
 * Edits one existing user account: OnGet loads its details and role lists, OnPostDelete removes
 * it, and OnPost saves changes to it. The constructor fixes the connection string, the screen
 * title, the edit and delete permissions, the multi-role mode and the licensed-user flag, and
 * every handler reads these. OnPost runs LoadRole, then the permission and licence checks, then
 * IsValidWebpage (which can reach ValidatePassword and MinimumPasswordCharactersConfigration). It
 * then sends a User record to UserModify, and on success passes role mappings as an XML string
 * from GetXML or GetXMLDropDown. Results reach the page through TempData, and successful writes
 * add an audit entry and clear cached location lists.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LazyCache;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateUser
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Assigned only in the constructor from the Security.IsMultiRole setting. It decides
        /// whether roles come from the single RoleId drop-down or from the RoleListBoxNew list box,
        /// in loading, validation and role XML alike.
        /// </summary>
        readonly bool IsMultiRole = false;
        /// <summary>
        /// Filled only by OnPost in multi-role mode from the posted RoleListBoxNew values. GetXML
        /// reads it, so it must be set earlier in the same request before SaveUserRole runs.
        /// </summary>
        private string[]? selItems;

        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring rather than the
        /// injected options. Every helper property below builds its object from it.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public long Id { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string? UserName { get; set; }
        [BindProperty]
        public string? DisplayName { get; set; }
        [BindProperty]
        public string? NewPassword { get; set; }
        [BindProperty]
        public string? ConfirmPassword { get; set; }
        [BindProperty]
        public string? SourceTypeCheckBoxList { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public bool ResetPassword { get; set; }
        [BindProperty]
        public int SubLocationId { get; set; }
        [BindProperty]
        public int RoleId { get; set; }
        [BindProperty]
        public int RoleId2 { get; set; }
        [BindProperty]
        public int RoleId1 { get; set; }
        [BindProperty]
        public List<SelectListItem>? _StoreLocationList { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlRole { get; set; }
        [BindProperty]
        public List<SelectListItem>? _Rolelist { get; set; }
        [BindProperty]
        public List<SelectListItem>? _Rolelist1 { get; set; }
        [BindProperty]
        public string? MobileNo { get; set; }
        [BindProperty]
        public string? EmailId { get; set; }
        [BindProperty]
        public bool IsLicencedUser { get; set; }

        /// <summary>
        /// Overwritten by MinimumPasswordCharactersConfigration when the configuration row is
        /// found. Otherwise that method returns whatever this already holds: the posted value on a
        /// POST, or 0.
        /// </summary>
        [BindProperty]
        public int MinimumCharacter { get; set; }
        /// <summary>
        /// Each of these properties builds a fresh helper on every read, so no helper state
        /// survives between two uses.
        /// </summary>
        public Core.Common.clConn clConnObj { get { return new Core.Common.clConn(strConnectionString); } }
        public CreateUserCommon CommonObj { get { return new CreateUserCommon(strConnectionString); } }
        public SecurityDB SecurityServiceClient { get { return new SecurityDB(strConnectionString); } }
        Core.Helper helperObj { get { return new Core.Helper(strConnectionString); } }
        public CommonFunction commonFunction { get { return new CommonFunction(strConnectionString,this.Configuration); } }

        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString,
                                IHttpContextAccessor httpContextAccessor,
                                IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // This must come first, because SetScreenTitle and every helper property used below
            // read strConnectionString.
            strConnectionString= getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.CreateUser, strConnectionString); ;
            GetPermission();
            Configuration = configuration;
            // Convert.ToBoolean accepts only "True" or "False" (any case), so any other stored
            // value throws here and the page cannot be built.
            IsMultiRole = Convert.ToBoolean(helperObj.GetUserConfigurationValue("Security.IsMultiRole").ToString());
            IsLicencedUser = CommonObj.GetLicensedUser().Result;
            // This blocks on the async licence check, because constructors cannot await.
            int _result = SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId).Result;
            // The flag stays true only when the licensed-user lookup was true and the org's limit
            // check returned -104, the value this page pairs with its limit-exceeded warning. Any
            // other combination clears it. On a POST, model binding runs after the constructor, so
            // a posted IsLicencedUser replaces this value.
            if (_result == -104 && IsLicencedUser == true)
            {
                IsLicencedUser = true;
            }
            else
            {
                IsLicencedUser = false;
            }
        }
        /// <summary>
        /// Both flags come from the same task id, one for the Update permission and one for Delete.
        /// If the check throws, both stay false, so OnPost and OnPostDelete refuse the action.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Security_Password_Reset_Master, PermissionType.Update);
                AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Security_Password_Reset_Master, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
        }
        /// <summary>
        /// The id arrives encoded and is decoded to a number. A missing id, or one that decodes to
        /// zero or less, leaves the page empty without even loading the role lists.
        /// </summary>
        public async Task OnGet(string? id)//Edit Fetching users
        {
            long intId = Core.Common.Common.CheckNullInt64(Core.Common.Common.Decode(id));
            try
            {
                if (intId > 0)
                {
                    // LoadRole must run before the multi-role branch below, because that branch
                    // removes entries from the _Rolelist it fills.
                    await LoadRole();
                    List<User> dpt = await CommonObj.GetUserDetails(intId);
                    if (dpt.Count > 0)
                    {
                        // When the details hold several rows for this id, the row for the
                        // session's store location is preferred; otherwise the last row with the
                        // id is used. If neither exists, User is null, the next line throws, and
                        // the catch shows the loading error.
                        var User = dpt.AsEnumerable().FirstOrDefault(x => x.Id == intId && x.StoreLocationId == SecuritySession.UserProfile.StoreLocationId);
                        if (User == null)
                        {
                            User = dpt.AsEnumerable().LastOrDefault(x => x.Id == intId);
                        }
                        DisplayName = User.DisplayTitle;
                        UserName = User.LoginTitle;
                        IsObsolete = User.IsObsolete;
                        SubLocationId = Convert.ToInt32(User.StoreLocationId);
                        MobileNo = Convert.ToString(User.MobileNo);
                        EmailId = User.Email;

                        // A source type of 95 is the value this page pairs with the Employee
                        // option, both here and when OnPost saves.
                        if (User.UserSourceTypeId == 95)
                        {
                            EmployeeId = User.UserSourceId;
                            SourceTypeCheckBoxList = "Employee";
                        }
                        else
                        {
                            SourceTypeCheckBoxList = "Other";
                        }
                        if (IsMultiRole == false)
                        {
                            RoleId = User.RoleId;
                        }
                        else
                        {
                            List<Role> _RoleList = new List<Role>();
                            List<Role> _RoleList1 = await SecurityServiceClient.GetRolesOfUser(intId, SecuritySession.UserProfile.OrgId);
                            // Each role the user already has is removed from the available list,
                            // so no role appears in both list boxes. For example, available roles
                            // 1, 2 and 3 with role 2 assigned leave 1 and 3 available and 2 in
                            // _Rolelist1.
                            foreach (Role obj in _RoleList1)
                            {
                                _Rolelist.RemoveAll(x => x.Value == obj.Id.ToString());
                            }
                            _Rolelist1 = _RoleList1.Select(x => new SelectListItem()
                            {
                                Text = x.Title,
                                Value = x.Id.ToString(),
                            }).ToList();

                        }
                        int _result = await SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId);
                        // The warning is set only if TempData holds none yet, so a warning carried
                        // over from OnPost's limit redirect is not written twice.
                        if (_result == -104 && TempData["WarningMessage"] == null)
                        {
                            TempData["WarningTitle"] = "Warning !";
                            TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// The id is decoded before the permission check so that the refusal redirect can send the
        /// same user back to Update, encoded again.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string? id)
        {
            try
            {
                Id = Core.Common.Common.CheckNullInt64(Core.Common.Common.Decode(id));
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete";
                    return RedirectToPage("./Update", "", new { id = Core.Common.Common.Encode(Id.ToString()) });
                }
                IAppCache cache = new CachingService();
                CommonUtilityDB CommonUtilityDBServ = new CommonUtilityDB(strConnectionString);
                int Result = 0;
                // The result codes are handled as follows: -101 gives the referenced-record
                // message, 0 the deletion error, and 1 success. Any other value falls through to
                // the final redirect without a message.
                Result = await CommonUtilityDBServ.DeleteRecord(SecuritySession.UserProfile.OrgId, Id, "sSecurity.tuser");
                if (Result == -101)
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                }
                else if (Result == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (Result == 1)
                {
                    // The audit text reads TempData["Code"]; if nothing is stored there, the
                    // concatenation adds an empty string.
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 122, "Delete", 0, "Id-" + Id + ",Code-" + TempData["Code"]);
                    TempData["Message"] = "Deleted Successfully";
                    // After a delete, this user's suggestion-list entry and the org-wide location
                    // caches are dropped, so later lookups rebuild them without the removed user.
                    cache.Remove("GetPagelistForSuggestionNg_" + Id);
                    cache.Remove(SecuritySession.UserProfile.OrgId + "_UserLocation");
                    cache.Remove(SecuritySession.UserProfile.OrgId + "_UserStoreLocation");
                    return RedirectToPage("./Create");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            return RedirectToPage("./Update", "", new { id = Core.Common.Common.Encode(Id.ToString()) });
        }
        public async Task<IActionResult> OnPost(string? id)//Edit Saving users
        {
            // The lists are loaded before any early return, so every Page() result below can
            // render its drop-downs.
            await LoadRole();
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return Page();
            }
            try
            {

                // With the licensed flag set, a -104 limit result stops the save. The redirect
                // passes the id still in its encoded form, as it arrived.
                if (IsLicencedUser == true)
                {
                    int _result = await SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId);
                    if (_result == -104)
                    {
                        TempData["WarningTitle"] = "Warning !";
                        TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                        return RedirectToPage("./Update", new { id = id.ToString() });
                    }
                }
                Id = Core.Common.Common.CheckNullInt64(Core.Common.Common.Decode(id));
                IAppCache cache = new CachingService();
                
                if (IsMultiRole==true)
                {
                    // Multi-role selections are read straight from the form field rather than
                    // through a bound property. An empty selection stops the save before
                    // validation.
                    var SelectedValues = HttpContext.Request.Form["RoleListBoxNew"];
                    selItems = SelectedValues.ToArray();
                    if (selItems.Length == 0)
                    {
                        TempData["ErrorMessage"] = "Please Select Atlease single Role";
                        return Page();
                    }
                }

                // On failure, IsValidWebpage has already put its message in TempData, and the else
                // branch below redisplays the page.
                bool isValid = await IsValidWebpage();
                if (isValid == true)
                {
                    User UserData = new();
                    UserData.Id = Id;
                    // For Employee users a positive EmployeeId is required and the source type is
                    // set to 95. Every other choice stores source id 0 with type 1.
                    if (SourceTypeCheckBoxList.ToUpper() == "EMPLOYEE")
                    {
                        if (EmployeeId > 0)
                        {
                            UserData.UserSourceId = EmployeeId;
                            UserData.UserSourceTypeId = 95;
                        }
                        else
                        {
                            EmployeeId = 0;
                            TempData["ErrorMessage"] = "Please Select Employee Name";
                            return Page();
                        }
                    }
                    else
                    {
                        UserData.UserSourceId = 0;
                        UserData.UserSourceTypeId = 1;

                    }

                    // Mobile number and email are kept only for the Other source; Employee users
                    // get empty strings. A null field for Other leaves the record's default value
                    // untouched.
                    if (SourceTypeCheckBoxList.ToUpper() == "OTHER")
                    {
                        if (MobileNo != null)
                        {
                            UserData.MobileNo = MobileNo;
                        }
                        if (EmailId != null)
                        {
                            UserData.Email = EmailId;
                        }
                    }
                    else
                    {
                        UserData.MobileNo = string.Empty;
                        UserData.Email = string.Empty;
                    }

                    UserData.LoginTitle = UserName ?? "";
                    UserData.DisplayTitle = DisplayName ?? "";
                    UserData.OrgId = SecuritySession.UserProfile.OrgId;
                    // Only a requested reset with a supplied password is hashed. Otherwise an
                    // empty NewPassword goes to UserModify.
                    if (ResetPassword == true && NewPassword != null)
                    {
                        UserData.NewPassword = Core.Common.Common.EncryptToHashString(NewPassword, Configuration);
                    }
                    else
                    {
                        UserData.NewPassword = "";
                    }
                    UserData.CreatedUserId = SecuritySession.UserProfile.UserId;
                    // A SubLocationId of zero or less is stored as 0.
                    if (SubLocationId > 0)
                    {
                        UserData.StoreLocationId = SubLocationId;
                    }
                    else { UserData.StoreLocationId =0; }
                    
                    UserData.IsObsolete = IsObsolete;
                    try
                    {
                        // Only a result of 1 counts as success. Any other value sets the update
                        // error and falls through to the final redirect back to Update.
                        int intresult = await SecurityServiceClient.UserModify(UserData);
                        if (intresult == 1)
                        {
                            if (UserData.Id == 0)
                                UserData.Id = Id;
                            // Roles are saved only after the user row is saved. A role failure
                            // only writes an error message, and the success or warning message
                            // below is still set alongside it.
                            SaveUserRole(UserData.Id);
                            int _result = await SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId);
                            if (_result == -104)
                            {
                                TempData["WarningTitle"] = "Updated Successfully !";
                                TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                            }
                            else
                            {
                                TempData["Message"] = "User Updated Successfully";
                            }
                            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 122, "Update", 0, "Id-" + Id);
                            // The suggestion-list cache entry is dropped only when the user is
                            // marked obsolete, while both location caches are dropped on every
                            // successful update.
                            if (IsObsolete == true)
                                cache.Remove("GetPagelistForSuggestionNg_" + Id);
                            cache.Remove(SecuritySession.UserProfile.OrgId + "_UserLocation");
                            cache.Remove(SecuritySession.UserProfile.OrgId + "_UserStoreLocation");
                            return RedirectToPage("./Create");
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "User Update Error";
                        }
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                    }
                }
                else
                {
                    // Validation failed, so the assigned and available role lists are rebuilt as
                    // in OnGet. ResetPassword is cleared so the reset option shows unticked when
                    // the page redisplays.
                    List<Role> _RoleList = new();
                    List<Role> _RoleList1 = await SecurityServiceClient.GetRolesOfUser(Id, SecuritySession.UserProfile.OrgId);
                    foreach (Role obj in _RoleList1)
                    {
                        _Rolelist.RemoveAll(x => x.Value == obj.Id.ToString());
                    }
                    _Rolelist1 = _RoleList1.Select(x => new SelectListItem()
                    {
                        Text = x.Title,
                        Value = x.Id.ToString(),
                    }).ToList();
                    ResetPassword = false;
                    return Page();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // This is reached after a failed UserModify, a caught exception, or the inner catch.
            // It reloads the page for the same encoded id.
            return RedirectToPage("./Update", new { id = Core.Common.Common.Encode(Id.ToString()) });
        }
        /// <summary>
        /// The checks run in order and stop at the first failure, leaving that failure's message in
        /// TempData. The role check covers only single-role mode, since OnPost already checked
        /// multi-role selections.
        /// </summary>
        async Task<bool> IsValidWebpage()
        {

            if (IsMultiRole == false && RoleId == 0)
            {
                TempData["ErrorMessage"] = "Please Select User Role";
                return false;
            }
            // A null EmployeeCode is not equal to "", so only an empty posted code fails this
            // check.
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
            if (ResetPassword == true && NewPassword == null)
            {
                TempData["ErrorMessage"] = "Please Enter New Password";
                return false;
            }
            else if (ResetPassword == true && bool.Parse(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword")) && ResetPassword == true && NewPassword.ToUpper() == UserName.ToUpper())
            {
                TempData["ErrorMessage"] = "Username and Password should not be same";
                return false;
            }
            else if (ResetPassword == true && ConfirmPassword == null)
            {
                TempData["ErrorMessage"] = "Please Enter Confirm Password";
                return false;
            }
            else if (ResetPassword == true && NewPassword != ConfirmPassword)
            {
                TempData["ErrorMessage"] = "New Password and Confirm Password are not matched";
                return false;
            }
            if (ResetPassword == true && NewPassword == null)
            {
                TempData["ErrorMessage"] = "Please Enter New Password";
                return false;
            }
            else if (ResetPassword == true && NewPassword != null && NewPassword != string.Empty && bool.Parse(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword")))
            {
                bool _Status = await ValidatePassword(NewPassword);
                if (!_Status)
                    return false;
            }
            if (ResetPassword == true && ConfirmPassword == null)
            {
                TempData["ErrorMessage"] = "Please Enter Confirm Password";
                return false;
            }
            else if (ResetPassword == true && ConfirmPassword != null && ConfirmPassword != string.Empty && bool.Parse(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword")))
            {
                bool _Status = await ValidatePassword(NewPassword);
                if (!_Status)
                    return false;
            }
            if (SourceTypeCheckBoxList.ToUpper() == "OTHER" && EmailId != null)
            {
                Regex regexItem = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
                Match match = regexItem.Match(EmailId);
                if (!match.Success)
                {
                    TempData["ErrorMessage"] = "Please Enter Email In Proper Format";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A null or whitespace-only password throws here rather than returning false. In OnPost
        /// that reaches the outer catch, which logs the error and redirects back to Update.
        /// </summary>
        private async Task<bool> ValidatePassword(string password)
        {
            string pwd = password;
            //Check whether password is not white space or NULL  
            if (string.IsNullOrWhiteSpace(pwd))
            {
                throw new KeyNotFoundException("Password should not be empty");
            }
            else
            {
                // This local shadows the MinimumCharacter property, so the value used below is
                // whatever MinimumPasswordCharactersConfigration returns.
                int MinimumCharacter = await MinimumPasswordCharactersConfigration();
                // The lookaheads require a total length from MinimumCharacter to 15, at least one
                // digit, one uppercase letter, one lowercase letter and one of $@!%*?&#, and a
                // first character that is not a dot. With a minimum of 8, "Abcdef1!" passes, while
                // "abcdef1!" fails for lacking an uppercase letter.
                Regex? regex = new Regex(@"^(?=.{" + MinimumCharacter + @",15}$)((?=.*\d)|(?=.*\W+))(?![.\n])(?=.*[$@$!%*?&#])(?=.*[0-9])(?=.*[A-Z])(?=.*[a-z]).*$", RegexOptions.IgnorePatternWhitespace);
                if (!regex.IsMatch(pwd))
                {
                    TempData["ErrorMessage"] = "Password should be between " + MinimumCharacter + " to 15 characters, " +
                   "contain at least 1 Uppercase, 1 Lowercase, 1 Numeric and 1 Special character.";
                    return false;
                }
                // For Employee users, the employee code and first name are loaded (each selected
                // twice, giving four columns). Any password that contains one of them, ignoring
                // case, is rejected.
                if (SourceTypeCheckBoxList.ToUpper() == "EMPLOYEE" && EmployeeId > 0)
                {
                    string sqlCmdEmployee = "select EmployeeCode,EmployeeCode,FirstName,FirstName from [hEmployee].[tEmployee] where Id=(@rEmployeeId)";

                    IDataReader _reader = await clConnObj.getIDataReaderAsync(sqlCmdEmployee, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()) });
                    DataTable _dt1 = new DataTable();
                    _dt1.Load(_reader);
                    for (int j = 0; j <= _dt1.Columns.Count - 1; j++)
                    {
                        // DBNull converts to an empty string, so empty or missing values are
                        // skipped instead of matching every password.
                        if (_dt1.Rows[0][j].ToString() != null && _dt1.Rows[0][j].ToString() != "")
                        {
                            if (password.ToUpper().Contains(_dt1.Rows[0][j].ToString().ToUpper()) == true)
                            {
                                TempData["ErrorMessage"] = "Password Should Not Belong from your Private Environment";
                                return false;
                            }
                        }
                    }
                }
            }
            return true;

        }

        /// <summary>
        /// The setting is found with a LIKE match and the first column of the first row is read.
        /// IsNull turns a null value into 0. The result is also stored in the MinimumCharacter
        /// property.
        /// </summary>
        public async Task<int> MinimumPasswordCharactersConfigration()
        {
            try
            {
                string sqlCommand = "select IsNull(ConfigurationValue,0) from hconfiguration.tconfigurationoptions where ConfigurationOptionName like '%Security.PasswordMinimumCharacter%'";
                DataSet result = await clConnObj.getDataSetAsync(sqlCommand, CommandType.Text,
                                                                              new SqlParameter[] { clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : Startup.DefaultOrgId) });
                DataTable dt = result.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    MinimumCharacter = Convert.ToInt32(dt.Rows[0][0]);
                }
                return MinimumCharacter;
            }
            catch
            {
                return MinimumCharacter;
            }
        }
        /// <summary>
        /// The multi-role setting picks the XML builder. A failed mapping save only sets an error
        /// message, because OnPost has already saved the user.
        /// </summary>
        private void SaveUserRole(long UserId)
        {
            string strXML = "";

            if (IsMultiRole == true)
            {
                strXML = GetXML(UserId);
            }
            else
            {
                strXML = GetXMLDropDown(UserId);
            }

            bool sucess = SecurityServiceClient.AddOrDeleteUserRoleMappings(long.Parse(UserId.ToString()), strXML, long.Parse(SecuritySession.UserProfile.UserId.ToString()));
            if (sucess == false)
            {
                TempData["ErrorMessage"] = "User Role Not Saved";
            }
        }
        private async Task LoadRole()
        {
            // Two separate lists come from two calls, so the role removals OnGet and OnPost make
            // in _Rolelist do not affect ddlRole.
            _Rolelist = await CommonObj.LoadRole();
            ddlRole = await CommonObj.LoadRole();
            int BankId = 0;
            // The location drop-down is always requested with a BankId of 0.
            _StoreLocationList = await commonFunction.GetLocationDropDownList(BankId);

        }
        /// <summary>
        /// This builds a single mapping item. When RoleId is 0, the RoleID is empty and IsAdded and
        /// IsPrimary are both 0. Otherwise, with user 42 and role 7, the item carries UserID 42,
        /// RoleID 7, IsAdded 1 and IsPrimary 1.
        /// </summary>
        private string GetXMLDropDown(long UserId)  //for user role mapping
        {

            StringBuilder xSB = new StringBuilder();
            xSB.Append("<Items>");
            if (RoleId == 0)
            {
                xSB.Append("<Item>");
                xSB.Append("<UserID>");
                xSB.Append(UserId.ToString());
                xSB.Append("</UserID>");
                xSB.Append("<RoleID>");
                xSB.Append(@"");
                xSB.Append("</RoleID>");
                xSB.Append("<IsAdded>");
                xSB.Append("0");
                xSB.Append("</IsAdded>");
                xSB.Append("<IsPrimary>");
                xSB.Append("0");
                xSB.Append("</IsPrimary>");
                xSB.Append("</Item>");
            }
            else
            {
                xSB.Append("<Item>");
                xSB.Append("<UserID>");
                xSB.Append(UserId.ToString());
                xSB.Append("</UserID>");
                xSB.Append("<RoleID>");
                xSB.Append(RoleId);
                xSB.Append("</RoleID>");
                xSB.Append("<IsAdded>");
                xSB.Append("1");
                xSB.Append("</IsAdded>");
                xSB.Append("<IsPrimary>");
                xSB.Append("1");
                xSB.Append("</IsPrimary>");
                xSB.Append("</Item>");
            }
            xSB.Append("</Items>");
            return xSB.ToString();
        }
        /// <summary>
        /// In multi-role mode this adds one item per entry in selItems, each escaped with
        /// SecurityElement.Escape and marked IsAdded 1. Only the first selection is marked primary:
        /// selections 3 and 5 give role 3 IsPrimary 1 and role 5 IsPrimary 0.
        /// </summary>
        private string GetXML(long UserId) //for multirole
        {
            StringBuilder xSB = new StringBuilder();
            xSB.Append("<Items>");
            if (IsMultiRole == false)
            {

                xSB.Append("<Item>");
                xSB.Append("<UserID>");
                xSB.Append(UserId.ToString());
                xSB.Append("</UserID>");
                xSB.Append("<RoleID>");
                xSB.Append(RoleId);
                xSB.Append("</RoleID>");
                xSB.Append("<IsAdded>");
                xSB.Append("0");
                xSB.Append("</IsAdded>");
                xSB.Append("<IsPrimary>");
                xSB.Append("0");
                xSB.Append("</IsPrimary>");
                xSB.Append("</Item>");
            }
            else
            {
                for (var j = 0; j < selItems.Length; j++)
                {
                    xSB.Append("<Item>");
                    xSB.Append("<UserID>");
                    xSB.Append(UserId.ToString());
                    xSB.Append("</UserID>");
                    xSB.Append("<RoleID>");
                    xSB.Append(System.Security.SecurityElement.Escape(selItems[j]));
                    xSB.Append("</RoleID>");
                    xSB.Append("<IsAdded>");
                    xSB.Append("1");
                    xSB.Append("</IsAdded>");
                    if (j == 0)
                    {
                        xSB.Append("<IsPrimary>");
                        xSB.Append("1");
                        xSB.Append("</IsPrimary>");
                    }
                    else
                    {
                        xSB.Append("<IsPrimary>");
                        xSB.Append("0");
                        xSB.Append("</IsPrimary>");
                    }
                    xSB.Append("</Item>");
                }
            }
            xSB.Append("</Items>");
            return xSB.ToString();
        }
    }
}
