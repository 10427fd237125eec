/*
 * Loads the expense group and sub-group option lists of the accounting expense pages. Sub-groups
 * come from one parameterised query over the session user's organisation, returning either all of
 * them or those of one group.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.Expense
{
    public class CommonAccountingExpense
    {
        /// <summary>
        /// A group id of 0 lifts the group filter: 0 lists every sub-group, and 5 lists only those
        /// of group 5.
        /// </summary>
        private const string _ExpenseSubGroupList = "select Id as Value, Title as Text from sAccounting.tExpenseSubGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and (ExpenseGroupId = @rExpenseGroupId or @rExpenseGroupId = 0) order by Title";

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public CommonAccountingExpense(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }

        /// <summary>
        /// Each read builds a new clConn from the stored connection settings.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        public async Task<List<SelectListItem>> LoadExpenseGroup()
        {
            // Delegates to a CommonFunction built from the same settings.
            return await new Common.CommonFunction(strConnectionString, configuration).LoadExpenseGroup();
        }

        public async Task<List<SelectListItem>> LoadExpenseSubGroup()
        {
            return await LoadExpenseSubGroupById(0);
        }

        public async Task<List<SelectListItem>> LoadExpenseSubGroupById(long ExpenseGroupId)
        {
            // Binding false excludes obsolete rows. Every value is passed as text together with
            // its SQL type.
            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(_ExpenseSubGroupList, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rExpenseGroupId", SqlDbType.BigInt, ExpenseGroupId.ToString()));
            return list.ToList();
        }
    }
}
