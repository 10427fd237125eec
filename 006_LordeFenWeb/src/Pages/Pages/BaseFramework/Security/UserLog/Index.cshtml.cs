/*
 * Serves a Razor page for searching user login records, viewing one login's activity log and
 * archiving matching records. The constructor resolves the connection settings, the screen title
 * and three permission flags before any handler runs. The GET handler fills default dates, the
 * role list and the consent flag, and the POST handler checks the date range before calling
 * SearchUserList. Two JSON handlers read raw request bodies: OnPostUserLog returns activity rows
 * for one login over a period, and OnPostArchieveUserLogDatas sends the same kind of filters to an
 * archive procedure and then writes an audit entry. Every database call goes through a clConn that
 * clConnObj builds on each access.
 */
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.UserLog
{
    using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using LordeFen.Core;
    using LordeFen.Core.Framework;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.SessionHelper;
    using LordeFen.Core.Common;
    using Microsoft.AspNetCore.Mvc.Rendering;
    
    /// <summary>
    /// Class for Index.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The string connection string.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        
        /// <summary>
        /// Gets or sets Screen name.
        /// </summary>
        public string ScreenName { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether Gets or sets Permissions.
        /// </summary>
        public bool AllowCreate { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether allow edit.
        /// </summary>
        public bool AllowEdit { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether view detail.
        /// </summary>
        public bool ViewDetail { get; set; }
        
        /// <summary>
        /// Gets or sets the Role.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int Role { get; set; }
        
        /// <summary>
        /// Gets or sets the LogType.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int LogType { get; set; }
        
        /// <summary>
        /// Gets or sets the _Role.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> _Role { get; set; }
        
        /// <summary>
        /// Gets or sets the LoginFrom.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int LoginFrom { get; set; }
        
        /// <summary>
        /// Gets or sets the EmployeeName.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string EmployeeName { get; set; }
        
        /// <summary>
        /// Gets or sets the _LoginFrom.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> _LoginFrom { get; set; }
        
        /// <summary>
        /// Gets or sets the DisplayName.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string DisplayName { get; set; }
        
        /// <summary>
        /// Gets or sets the LoginTitle.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string LoginTitle { get; set; }
        
        /// <summary>
        /// Gets or sets the LoggedinDateTime.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string LoggedinDateTime { get; set; }
        
        /// <summary>
        /// Gets or sets the IDNocode.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string IDNocode { get; set; }
        
        /// <summary>
        /// Gets or sets the _userList.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<LordeFen.Core.Framework.BaseFrameworkBE.User> _userList { get; set; }
        
        /// <summary>
        /// Gets or sets the _SubLocation.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> _SubLocation { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether IsDetail.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public bool IsDetail { get; set; }
        
        /// <summary>
        /// Gets or sets the Employee.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        [System.ComponentModel.DataAnnotations.Required()]
        public short Employee { get; set; }
        
        /// <summary>
        /// Gets or sets the SourceTypeCheckBoxList.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string SourceTypeCheckBoxList { get; set; }
        
        /// <summary>
        /// Gets or sets the FromDate.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        [System.ComponentModel.DataAnnotations.DataTypeAttribute(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [System.ComponentModel.DataAnnotations.DisplayFormatAttribute(ApplyFormatInEditMode=true, DataFormatString="{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> FromDate { get; set; }
        
        /// <summary>
        /// Gets or sets the ToDate.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        [System.ComponentModel.DataAnnotations.DataTypeAttribute(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [System.ComponentModel.DataAnnotations.DisplayFormatAttribute(ApplyFormatInEditMode=true, DataFormatString="{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> ToDate { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether consent form is activated.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public bool IsConsentForm { get; set; }
        
        /// <summary>
        /// Gets the Connstring.
        /// </summary>
        public clConn clConnObj
        {
            // Each read of this property constructs a new clConn from strConnectionString, and no
            // instance is cached on the model, so two reads in one method give two separate
            // objects.
            get { return new clConn(strConnectionString); }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="IndexModel"/> class.
        /// </summary>
        /// <param name="_strConnectionString">The str connection string.</param>
        /// <param name="httpContextAccessor">The http context accessor.</param>
        /// <param name="configuration">The configuration.</param>
        public IndexModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : 
                base(httpContextAccessor, _strConnectionString)
        {
            // The field is filled from configuration rather than from the injected options. It
            // must be set before the next line, because SetScreenTitle receives it.
            this.strConnectionString = getconnectionstring(configuration);
            /*To initialize the screen name.*/
            this.ScreenName = this.SetScreenTitle(BaseframeworkScreenId.Security.UserLog, this.strConnectionString);
            // The permission flags are computed once per page instance, in the constructor, so
            // SearchUserList can read AllowCreate in any handler without calling this again.
            this.GetPermission();
        }
        
        /// <summary>
        /// Method to control permission of buttons based on user access.
        /// </summary>
        public void GetPermission()
        {
            // Besides driving the buttons, AllowCreate decides in SearchUserList whether the
            // posted LogType is sent or replaced by 1.
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Security.UserLog, PermissionType.Create);
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Security.UserLog, PermissionType.Update);
            // ViewDetail is checked against the Update permission, the same check as AllowEdit, so
            // after this method the two flags hold the same value.
            this.ViewDetail = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Security.UserLog, PermissionType.Update);
        }
        
        /// <summary>
        /// To load the model details.
        /// </summary>
        /// <returns>a task.</returns>
        public async System.Threading.Tasks.Task Onget()
        {
            try
            {
                // Both bounds start at the current moment, so the form first opens on a single-day
                // range that passes the checks in OnPost.
                this.FromDate = System.DateTime.Now;
                this.ToDate = System.DateTime.Now;
                this._Role = await this.LoadDropDownListRole();
                Helper objHelper = new Helper(this.strConnectionString);
                // The setting is read for the session's organisation with 0 as the second key and
                // 0 as the default, then converted to bool. A missing setting therefore leaves the
                // consent feature off, while a value Convert.ToBoolean cannot read throws and
                // lands in the catch below.
                if (Convert.ToBoolean(objHelper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.IsActivateConsentForm", 0)))
                {
                    this.IsConsentForm = true;
                }
                else
                {
                    this.IsConsentForm = false;
                }
            }
            catch (System.Exception e)
            {
                // Errors are only logged, so the page still renders with whatever fields were set
                // before the failure, for example the dates without the role list.
                Serilog.Log.Error(e, e.Message);
            }
        }
        
        /// <summary>
        /// Method to retrieve data based on the fields or columns.
        /// </summary>
        /// <returns>the Index Model with values.</returns>
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.IActionResult> OnPost()
        {
            LordeFen.Core.Helper objHelper;
            try
            {
                // The checks run in order and stop at the first failure. Each one stores its
                // message in TempData and rebuilds the role list, so the redisplayed page still
                // has options in its dropdown.
                if ((this.FromDate == null))
                {
                    this.TempData["ErrorMessage"] = "Select From Date";
                    this._Role = await this.LoadDropDownListRole();
                    return this.Page();
                }
                
                if ((this.ToDate == null))
                {
                    this.TempData["ErrorMessage"] = "Select To Date";
                    this._Role = await this.LoadDropDownListRole();
                    return this.Page();
                }
                
                // Only a strictly earlier To date is rejected. Equal dates, or the same day with
                // an earlier time, pass.
                if ((this.ToDate < this.FromDate))
                {
                    this.TempData["ErrorMessage"] = "To Date Always greater than  From Date";
                    this._Role = await this.LoadDropDownListRole();
                    return this.Page();
                }
                
                // SearchUserList catches its own errors and returns an empty list, so a failed
                // query shows no rows rather than reaching the catch below.
                this._userList = await this.SearchUserList();
            }
            catch (System.Exception e)
            {
                // Execution continues after a logged error, so the consent flag and role list
                // below are still prepared before the page is returned.
                Serilog.Log.Error(e, e.Message);
            }
            
            objHelper = new Helper(this.strConnectionString);
            // The flag is read again from configuration, so a posted IsConsentForm value is
            // overwritten and never decides the page state.
            if (Convert.ToBoolean(objHelper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Security.IsActivateConsentForm", 0)))
            {
                this.IsConsentForm = true;
            }
            else
            {
                this.IsConsentForm = false;
            }
            // The roles are reloaded on the success path too, because the posted form does not
            // bring the option list back.
            this._Role = await this.LoadDropDownListRole();
            return this.Page();
        }
        
        /// <summary>
        /// Method to search user list.
        /// </summary>
        /// <returns>the list of user.</returns>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<LordeFen.Core.Framework.BaseFrameworkBE.User>> SearchUserList()
        {
            // An empty list is the fallback result if the query or the mapping throws.
            System.Collections.Generic.List<BaseFrameworkBE.User> ListUserScreenData = new System.Collections.Generic.List<BaseFrameworkBE.User>();
            try
            {
                System.Collections.Generic.Dictionary<string, string> dtoMapping = new System.Collections.Generic.Dictionary<string, string>();
                dtoMapping.Add("LoginUser", "LoginTitle");
                // The mapping is registered so that the procedure's LoginUser column fills the
                // User property LoginTitle.
                this.clConnObj.customMapper<BaseFrameworkBE.User>(dtoMapping);
                // Role 0 or below is sent as 0, and Role 4 is sent as "4". A source type of
                // "OTHER" in any letter case sends 1, and anything else, including null, sends 95.
                // Null text filters become empty strings. Both dates are formatted as yyyy-MM-dd,
                // so a time such as 14:30 is dropped and only the day is passed. LogType is sent
                // only when AllowCreate is true; otherwise 1 is sent in its place.
                System.Collections.Generic.IEnumerable<LordeFen.Core.Framework.BaseFrameworkBE.User> listUserScreenDatas = await this.clConnObj.ExecuteSQLAsync<BaseFrameworkBE.User>("sSecurity.pUserLogDetailGet", System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                                this.clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                                (Role > 0) ? this.clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, Role.ToString()) : this.clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, 0),
                                (SourceTypeCheckBoxList?.ToUpper() == "OTHER") ? this.clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, 1.ToString()) : this.clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, 95.ToString()),
                                clConnObj.GetSqlParam("@rSourcename", System.Data.SqlDbType.NVarChar, EmployeeName ?? ""),
                                clConnObj.GetSqlParam("@rSourceCode", System.Data.SqlDbType.NVarChar, IDNocode ?? ""),
                                clConnObj.GetSqlParam("@rDisplayTitle", System.Data.SqlDbType.NVarChar, DisplayName ?? ""),
                                clConnObj.GetSqlParam("@rLoginTitle", System.Data.SqlDbType.NVarChar, LoginTitle ?? ""),
                                clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(this.FromDate).ToString("yyyy-MM-dd")),
                                clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(this.ToDate).ToString("yyyy-MM-dd")),
                                this.AllowCreate ? this.clConnObj.GetSqlParam("@rLogType", System.Data.SqlDbType.Int, this.LogType.ToString()) : this.clConnObj.GetSqlParam("@rLogType", System.Data.SqlDbType.Int, 1.ToString()),});
                ListUserScreenData = listUserScreenDatas.ToList();
            }
            catch (Exception ex)
            {
                // The error is logged and the empty list from above is returned, so callers never
                // see an exception from this method.
                Serilog.Log.Error(ex, ex.Message);
            }
            
            return ListUserScreenData;
        }
        
        /// <summary>
        /// To load the list of drop down of role.
        /// </summary>
        /// <returns>the list of drop down.</returns>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> LoadDropDownListRole()
        {
            // False is passed as its string form "False" into a Bit parameter, so only roles not
            // marked obsolete are listed, for the session's organisation only.
            bool IsObsolete = false;
            // The statement text holds the same select three times, separated by SplitSQL markers.
            // Value carries RoleID and Text carries Title, so the Role bound on post is a RoleID.
            System.Collections.Generic.IEnumerable<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> dropDownRoles = await this.clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>("select RoleID as [Value],Title as [Text] from sSecurity.tRole where IsObsolete = @rIsObsolete " +
                    "and Orgid=@rOrgId" +
                    "/*SplitSQL*/select RoleID as [Value],Title as [Text] from sSecurity.tRole where IsObsolete = @rIsObsolete " +
                    "and Orgid=@rOrgId" +
                    "/*SplitSQL*/select RoleID as [Value],Title as [Text] from sSecurity.tRole where IsObsolete = @rIsObsolete " +
                    "and Orgid=@rOrgId", System.Data.CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[] {
                            this.clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                            this.clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())});
            // An exception here is not caught, so it reaches the calling handler's catch.
            return dropDownRoles.ToList();
        }
        
        /// <summary>
        /// Create User Log Data.
        /// </summary>
        /// <param name="Obj">the object.</param>
        /// <returns>the result.</returns>
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.IActionResult> OnPostUserLog([Microsoft.AspNetCore.Mvc.FromBody()] object Obj)
        {
            try
            {                
                // The body is parsed as a JSON object and read dynamically. If FromDate, ToDate or
                // LoginTitle is missing, the ToString call below throws and the error goes back to
                // the caller.
                dynamic ObjData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                // Convert.ToDateTime parses with the server's current culture, so the meaning of a
                // day/month string depends on that culture.
                System.DateTime dteFromdate = Convert.ToDateTime(ObjData.FromDate.ToString());
                System.DateTime dteTodate = Convert.ToDateTime(ObjData.ToDate.ToString());
                List<BaseFrameworkBE.User> listUserScreenData = new List<BaseFrameworkBE.User>();

                // This query is keyed by login name and the period only, with no organisation
                // parameter. Unlike SearchUserList, the dates keep their time, formatted to the
                // second.
                DataSet dataset = await clConnObj.getDataSetAsync("[sAudit].[pActivityLogDetailGet]",
                                CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, ObjData.LoginTitle.ToString()),
                                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, dteFromdate.ToString("yyyy-MM-dd HH:mm:ss")),
                                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, dteTodate.ToString("yyyy-MM-dd HH:mm:ss")));

                // Only the first table of the returned DataSet is turned into the JSON array. Any
                // further tables are ignored.
                return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSONArray(dataset.Tables[0], true));
            }
            catch (System.Exception)
            {
                // The exception is rethrown unchanged and not logged here.
                throw;
            }
        }
                
        /// <summary>
        /// Archieve user log data.
        /// </summary>
        /// <param name="str">request object.</param>
        /// <returns>the archieve user log data.</returns>
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.JsonResult> OnPostArchieveUserLogDatas([Microsoft.AspNetCore.Mvc.FromBody()] object str)
        {
            try
            {
                Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
                // A missing or blank Role becomes 0. A value of "7" becomes 7, while "abc" makes
                // int.Parse throw, which is logged and rethrown below. SourceType follows the same
                // rule.
                int role = data["Role"] != null && !string.IsNullOrWhiteSpace(data["Role"].ToString()) ? int.Parse(data["Role"].ToString()) : 0;
                int sourceType = data["SourceType"] != null && !string.IsNullOrWhiteSpace(data["SourceType"].ToString()) ? int.Parse(data["SourceType"].ToString()) : 0;
                // A missing text field becomes an empty string, so the ?? "" in the call below
                // never applies.
                string displayName = data["DisplayName"]?.ToString() ?? "";
                string loginTitle = data["LoginTitle"]?.ToString() ?? "";
                string idNocode =  data["IDNocode"]?.ToString() ?? "";
                string employeeName = data["EmployeeName"]?.ToString() ?? "";
                string fromDate = data["FromDate"]?.ToString() ?? "";
                string toDate = data["ToDate"]?.ToString() ?? "";

                // Both dates must parse before anything is archived. An empty string, which is
                // what a missing FromDate or ToDate becomes above, throws FormatException here.
                DateTime n1 = ConvertToDate(fromDate);
                DateTime n2 = ConvertToDate(toDate);

                // The archive call runs synchronously and is not awaited. The dates go out through
                // DateTime.ToString in the current culture, into Date parameters, so any time part
                // is dropped.
                this.clConnObj.ExecuteNonQuerySQL("[sSecurity].[pArchiveUserLogDetailGet]",
                this.clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                 this.clConnObj.GetSqlParam("@rRole", System.Data.SqlDbType.Int, role.ToString()),
                 this.clConnObj.GetSqlParam("@rSourceType", System.Data.SqlDbType.Int, sourceType.ToString()),
                 this.clConnObj.GetSqlParam("@rSourcename", System.Data.SqlDbType.NVarChar, employeeName ?? ""),
                 this.clConnObj.GetSqlParam("@rSourceCode", System.Data.SqlDbType.NVarChar, idNocode ?? ""),
                 this.clConnObj.GetSqlParam("@rDisplayTitle", System.Data.SqlDbType.NVarChar, displayName ?? ""),
                 this.clConnObj.GetSqlParam("@rLoginTitle", System.Data.SqlDbType.NVarChar, loginTitle ?? ""),
                 this.clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, n1.ToString()),
                 this.clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, n2.ToString()));

                // The audit entry is written only when the session has a non-empty SessionId.
                // Without one, the archive still happens but goes unrecorded.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    // Action Save the log information 
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)BaseFrameworkBE.BaseframeworkScreenId.Security.UserLog, "Archieve Data", 0L, "", 3, 2023, false, false, null);
                }

                // A successful archive always returns JSON 1. Every failure surfaces as an
                // exception instead of a different value.
                return new Microsoft.AspNetCore.Mvc.JsonResult(1);
            }
            catch (System.Exception e)
            {
                // The error is logged before it is rethrown, so it is recorded even though the
                // request fails.
                Serilog.Log.Error(e, e.Message);
                throw;
            }
        }
        
        /// <summary>
        /// Method to convert string date to date.
        /// </summary>
        /// <param name="dateString">the date string.</param>
        /// <returns>the date.</returns>
        private DateTime ConvertToDate(string dateString)
        {
            DateTime dateTime;
            // The screen's date inputs send yyyy-MM-dd; dd/MM/yyyy is read too.
            string[] formats = { "dd/MM/yyyy", "yyyy-MM-dd" };

            // With a null provider the current culture is used, and DateTimeStyles.None means the
            // whole string must match one format exactly. A day/month/four-digit-year string
            // matches the first format, while a string with a time part or a two-digit year
            // matches neither.
            bool isSuccess = DateTime.TryParseExact(dateString, formats, null, System.Globalization.DateTimeStyles.None, out dateTime);

            if (!isSuccess)
            {
                // An empty or unparseable date is rejected, so the archive does not run and the
                // error reaches the caller.
                // This message goes to the console only, not to Serilog.
                Console.WriteLine("Failed to parse date: " + dateString);
                throw new FormatException("Failed to parse date: " + dateString);
            }

            // The parsed value always has a midnight time, because neither format carries a time
            // part.
            return dateTime;
        }
    }
}
