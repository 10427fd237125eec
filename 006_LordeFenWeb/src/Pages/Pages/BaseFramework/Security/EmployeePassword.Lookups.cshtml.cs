/*
 * Builds the lookup data for the employee password page. It fills role dropdowns for the current
 * organisation, returns employee password rows filtered by department, location and code, and
 * lists departments and locations. It also checks new passwords against a pattern whose minimum
 * length is read from the organisation's password setting. Queries go through the shared
 * clConnObj, and almost every call reads OrgId from SecuritySession.UserProfile, so a signed-in
 * profile is expected.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using System.Text.RegularExpressions;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using Serilog;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class EmployeePasswordModel : MasterPageModel
    {
        /// <summary>
        /// Runs one stored-procedure call and projects the same rows three times. RoleList gets
        /// every role, ExistingRoleList gets the roles whose PermissionPresent is true, and
        /// NewRoleList gets those where it is false, each as Title/Id select items.
        /// </summary>
        public async Task GetRoleList()
        {
            List<dynamic> data = (await this.clConnObj.ExecuteSQLAsync<dynamic>("sSecurity.pRoleGet", CommandType.StoredProcedure
                , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();

            RoleList = data.Select
                (
                m => new SelectListItem
                {
                    Text = m.Title,
                    Value = m.Id.ToString()
                }
                ).ToList();

            ExistingRoleList = data.Where(m => m.PermissionPresent == true)
                .Select
                (
                m => new SelectListItem
                {
                    Text = m.Title,
                    Value = m.Id.ToString()
                }
                ).ToList();

            NewRoleList = data.Where(m => m.PermissionPresent == false)
               .Select
               (
               m => new SelectListItem
               {
                   Text = m.Title,
                   Value = m.Id.ToString()
               }
               ).ToList();
        }

        /// <summary>
        /// Razor Pages routes this as the GET handler named LoadDepartment and returns the employee
        /// rows as JSON. When the lookup returns null or no rows, or throws (the exception is only
        /// logged), _EmployeePasswordList is left unchanged, so the response holds whatever that
        /// field already held.
        /// </summary>
        public async Task<JsonResult> OnGetLoadDepartment(int _DepartmentId, bool isCheckboxForUser, int _locationId, string _code, string _codelike)
        {
            try
            {
                LordeFen.Core.Framework.BaseFrameworkBE.EmployeePassword employeePassword = new LordeFen.Core.Framework.BaseFrameworkBE.EmployeePassword();                
                employeePassword.DepartmentId = _DepartmentId;
                employeePassword.OrgId = SecuritySession.UserProfile.OrgId;               
                employeePassword.LocationId = _locationId;
                employeePassword.Code = _code;
                employeePassword.Codelike = _codelike;

                // isCheckboxForUser is passed straight through to the data layer alongside the
                // filter object built above.
                List<EmployeePassword> _EmployeePassword = await this.EmployeePasswordDBObject.GetEmployeePassword(employeePassword,isCheckboxForUser);

                if (_EmployeePassword != null && _EmployeePassword.Count > 0)
                {
                    _EmployeePasswordList = _EmployeePassword;    
                }                              
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return new JsonResult(_EmployeePasswordList);
        }

        /// <summary>
        /// Returns the non-obsolete departments of the current organisation as select items, with
        /// no error handling, so query failures reach the caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDepartment()
        {
            bool isObsolete = false;
            string sql = SQLHelper.BasicFramework.Security.LoadUserDepartment;
            IEnumerable<SelectListItem> LoadDepartment = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text
                 , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, isObsolete.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return LoadDepartment.ToList();
        }

        /// <summary>
        /// Runs the same filtered lookup as OnGetLoadDepartment but returns the list directly for
        /// server-side use. The fallback is the same: an empty result or an exception leaves the
        /// previous _EmployeePasswordList in place.
        /// </summary>
        public async Task<List<EmployeePassword>> GetDepartmentList(int _DepartmentId, bool isCheckboxForUser, int _locationId, string _code, string _codelike)
        {
            try
            {
                LordeFen.Core.Framework.BaseFrameworkBE.EmployeePassword employeePassword = new LordeFen.Core.Framework.BaseFrameworkBE.EmployeePassword();
                employeePassword.DepartmentId = _DepartmentId;
                employeePassword.OrgId = SecuritySession.UserProfile.OrgId;
                employeePassword.LocationId = _locationId;
                employeePassword.Code = _code;
                employeePassword.Codelike = _codelike;

                List<EmployeePassword> _EmployeePassword = await this.EmployeePasswordDBObject.GetEmployeePassword(employeePassword, isCheckboxForUser);

                if (_EmployeePassword != null && _EmployeePassword.Count > 0)
                {
                    _EmployeePasswordList = _EmployeePassword;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return _EmployeePasswordList;
        }

        private async Task<bool> ValidatePassword(string password)
        {
            string input = password;

            int MinimumPasswordCharacters = await MinimumPasswordCharactersConfigration();

            // The pattern accepts lengths from the configured minimum up to 15. It requires at
            // least one digit, one uppercase letter, one lowercase letter and one of $@!%*?&#, and
            // the first character may not be a period or newline. For example, with a minimum of
            // 8, "Abcdef1!" passes, while "abcdef1!" fails for lack of an uppercase letter.
            string pattern = @"(?=^.{" + $"{MinimumPasswordCharacters},15" + "}$)((?=.*\\d)|(?=.*\\W+))(?![.\\n])(?=.*[$@$!%*?&#])(?=.*[0-9])(?=.*[A-Z])(?=.*[a-z]).*$";

            Regex regex = new Regex(pattern);

            if (!regex.IsMatch(input))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the first column of the first row of the password setting query. With no rows, or
        /// if anything throws, it returns the current value of MinimumCharacter unchanged.
        /// </summary>
        public async Task<int> MinimumPasswordCharactersConfigration()
        {
            try
            {
                string sql = SQLHelper.GeneralSetting.Configuration.SelectPassWordSetting;

                DataSet ds = await this.clConnObj.getDataSetAsync(sql, CommandType.Text, clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt,
                    LordeFen.SessionHelper.SecuritySession.UserProfile != null ? LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() : Startup.DefaultOrgId));

                DataTable dtNDP = ds.Tables[0];

                if (dtNDP.Rows.Count > 0)
                {
                    MinimumCharacter = Convert.ToInt32(dtNDP.Rows[0][0]);
                }
                return MinimumCharacter;
            }
            catch
            {
                return MinimumCharacter;
            }
        }

        /// <summary>
        /// Blocks on the async query through .Result and returns non-obsolete locations of the
        /// current organisation, further filtered by a status type id of 4.
        /// </summary>
        public List<SelectListItem> BindLocationDropDownList()
        {
            bool isObsolete = false;

            string sql = SQLHelper.BasicFramework.AdminToolSettings.SelectLocation;
            var rl = clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                                  clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()),
                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                  clConnObj.GetSqlParam("@rStatusTypeId", System.Data.SqlDbType.Int, "4")).Result;

            return rl.ToList();
        }
    }
}
