/*
 * Supplies the option lists for stock item dropdowns. Each method runs a fixed, parameterized
 * SELECT against one master table and maps each row's Id and Title onto a SelectListItem's Value
 * and Text. Every method has the same shape: it starts with an empty list, builds the query,
 * passes IsObsolete as 0 plus any organisation or group filter through clConn, and turns the
 * result into a list. Failures are logged with Serilog and swallowed, so callers get an empty list
 * instead of an exception and cannot tell an error from a table with no matching rows. The only
 * shared state is the injected connection options.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Serilog;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class StockItemDB
    {
        /// <summary>
        /// Connection settings handed to clConn each time clConnObj is read. They are set once in
        /// the constructor and never replaced.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public StockItemDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Because this property is expression-bodied, every read builds a new clConn. A single
        /// query reads it once for ExecuteSQLAsync and once more for each GetSqlParam call.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);

        #region GetStockItemMainGroupDropDownList

        public async Task<List<SelectListItem>> BindMainGroupDropDownList(int OrgId)
        {
            // The list starts empty so the catch path still returns a usable list. It is only
            // reassigned after the awaited query completes without throwing.
            var MainGrouplist = new List<SelectListItem>();
            try
            {
                // Only non-obsolete rows for the given organisation are returned, sorted by Title
                // so the dropdown is alphabetical. The Value and Text aliases let the columns bind
                // to SelectListItem.
                string strSql = $"select Id as Value,Title as Text from sIp.tItemMainGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId  order by Title";

                MainGrouplist = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                                new Microsoft.Data.SqlClient.SqlParameter[]
                                { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())})).ToList();
            }
            catch (Exception ex)
            {
                // The error is logged but not rethrown, so the caller receives the empty
                // MainGrouplist.
                Log.Error(ex, ex.Message);
            }
            return MainGrouplist;
        }
        #endregion

        #region GetStockItemSubGroupDropDownList

        public async Task<List<SelectListItem>> BindSubGroupDropDownList(int MainGroupId, int OrgId)
        {
            var SubGroupList = new List<SelectListItem>();
            try
            {
                // Adds the main group filter, so the sub groups depend on an Id taken from
                // BindMainGroupDropDownList's values. A main group with no sub groups, or one from
                // another organisation, yields an empty list.
                string strSql = $"select Id as Value,Title as Text from sIp.tItemSubGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and ItemMainGroupId = @rItemMainGroupId order by Title";

                SubGroupList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                                new Microsoft.Data.SqlClient.SqlParameter[]
                                { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                                clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int, MainGroupId)})).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return SubGroupList;
        }
        #endregion

        #region GetStockItemCategoryDropDownList

        public async Task<List<SelectListItem>> BindCategoryDropDownList(int OrgId)
        {
            var CategoryList = new List<SelectListItem>();
            try
            {
               // This query follows the same filter and ordering as the main group list, but reads
               // the category master instead.
               string strSql = $"select Id as Value,Title as Text from sIp.tStockItemCategoryMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";

                CategoryList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                                new Microsoft.Data.SqlClient.SqlParameter[]
                                { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())})).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CategoryList;
        }
        #endregion

        #region GetIssueQuantityUnitDropDownList

        public async Task<List<SelectListItem>> BindIssueUOMDropDownList(int OrgId)
        {
            var IssueUOMList = new List<SelectListItem>();
            try
            {
                // This list reads from the sFinanceCommon schema, while the other lists here read
                // from sIp.
                string strSql = $"select Id as Value,Title as Text From sFinanceCommon.tStockUomMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";

                IssueUOMList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                                new Microsoft.Data.SqlClient.SqlParameter[]
                                { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())})).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return IssueUOMList;
        }
        #endregion
        #region GetDoseFrequencyDropDownList
        public async Task<List<SelectListItem>> BindDrugDosageFrequencyDropDownList()
        {
            var DrugDosageFrequencyList = new List<SelectListItem>();
            try
            {
                // This query has no OrgId filter and no ORDER BY. Non-obsolete frequencies from
                // every organisation come back in whatever order the database returns them.
                string strSql = $"select Id as Value,Title as Text from sIp.tDrugDosageFrequencyMaster WHERE IsObsolete =@rIsObsolete";

                DrugDosageFrequencyList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                                new Microsoft.Data.SqlClient.SqlParameter[]
                                { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0)  })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DrugDosageFrequencyList;
        }
        #endregion
        #region GetDrugDosageScheduleDropDownList
        public async Task<List<SelectListItem>> BindDrugDosageScheduleDropDownList()
        {
            var DrugDosageScheduleList = new List<SelectListItem>();
            try
            {
                // Like the frequency list, this query is not scoped to an organisation or sorted,
                // so only IsObsolete limits the rows.
                string strSql = $"select Id as Value,Title as Text from sIp.tDrugScheduleMaster WHERE IsObsolete = @rIsObsolete";

                DrugDosageScheduleList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                                new Microsoft.Data.SqlClient.SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On failure this is still the empty list created at the start of the method.
            return DrugDosageScheduleList;
        }
        #endregion
    }
}
