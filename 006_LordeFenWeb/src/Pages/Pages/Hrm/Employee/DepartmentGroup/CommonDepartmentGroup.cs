/*
 * Shared helpers for the department-group pages: a drop-down source, a save call and a reference
 * check. All three use the connection settings passed to the constructor, and each call builds its
 * own clConn, DepartmentGroupDB or CommonUtilityDB from them. Organisation and user ids come from
 * SecuritySession, so the session profile must be populated before any call.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.DepartmentGroup
{

    public class CommonDepartmentGroup
    {
        public readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonDepartmentGroup(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A fresh clConn is built on every access. BindDropDownList reads this property three
        /// times, so the query and its two parameters come from separate instances that share the
        /// same settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public async Task<List<SelectListItem>> BindDropDownList()
        {
            try
            {
                string strSQL = DynamicSQL.Common.Employee.DepartmentGroup.BindFunction;
                IEnumerable<SelectListItem> ilstEmployee = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text,
                    new SqlParameter[]{
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
    });

                return ilstEmployee.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Saves through CreateDepartmentGroup with the session user id and converts the returned
        /// value with Convert.ToInt32. The pages treat a positive result as success, -103 as a
        /// duplicate name and -102 as a duplicate code.
        /// </summary>
        public async Task<int> CreateUpdate(LordeFen.Core.Business.Hrm.EmployeeBE.DepartmentGroup departmentGroup)
        {
            DepartmentGroupDB dgDB = new DepartmentGroupDB(strConnectionString);
            int Result = Convert.ToInt32(await dgDB.CreateDepartmentGroup(departmentGroup, SecuritySession.UserProfile.UserId));
            return Result;
        }

        /// <summary>
        /// Asks CheckForReferalIntigrity whether the given row of the department-group master table
        /// is referenced elsewhere. The pages call this only when a record is being marked
        /// obsolete.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tblRowId)
        {
            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);

            CommonUtility commonObj = new CommonUtility();
            commonObj.TableEnumValue = TableEnum.sCommon_tDepartmentGroupMaster;
            commonObj.TableRowId = Convert.ToInt32(tblRowId);
            commonObj.IsScreenNameReturn = true;
            bool isRefered;
            isRefered = await commonUtilityDB.CheckForReferalIntigrity(commonObj);
            return isRefered;
        }

    }
}
