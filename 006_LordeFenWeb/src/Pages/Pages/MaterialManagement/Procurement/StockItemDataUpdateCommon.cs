/*
 * Builds dropdown option lists for stock item screens by running SQL text and mapping each row to
 * a SelectListItem. Each method gets a fresh clConn from the injected connection strings and binds
 * an obsolete flag taken from a local false value. Most lists are scoped to the organisation of
 * the current session user. Query text comes from MaterialInformationQueryStore, except for two
 * inline queries in LoadDropDown.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement
{
    public class StockItemDataUpdateCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public StockItemDataUpdateCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access creates a new clConn, so a method that reads it several times (once for the
        /// call and once per parameter) uses separate instances built from the same connection
        /// strings.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public async Task<List<SelectListItem>> LoadMainGroup()
        {

            // false.ToString() yields the text "False", and that text is what gets bound to
            // @rIsObsolete as an Int parameter.
            var param = false;
            string sQuery = MaterialInformationQueryStore.LoadMainGroup;
            // The organisation id is read from the session user profile at call time, so the
            // returned list depends on who is logged in.
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, param.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                );
            return result.ToList();
        }
        public async Task<List<SelectListItem>> LoadSubGroup(int MainGroupId)
        {

            var param = false;
            string sQuery = MaterialInformationQueryStore.LoadSubGroup;
            // MainGroupId narrows the sub groups to one main group and is passed as text, like the
            // other parameter values.
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, param.ToString()),
                clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int, MainGroupId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                );
            return result.ToList();
        }
        public async Task<List<SelectListItem>> LoadCategory()
        {

            var param = false;
            string sQuery = MaterialInformationQueryStore.LoadCategory;
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, param.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                );
            return result.ToList();
        }
        public async Task<List<SelectListItem>> LoadParameter()
        {

            var param = false;
            string sQuery = MaterialInformationQueryStore.LoadParameter;
            // Unlike the other loaders, this binds no organisation id and filters by the fixed sub
            // functionality name StockItemMaster instead.
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, param.ToString()),
                clConnObj.GetSqlParam("@SubFunctionalityName", SqlDbType.NVarChar, "StockItemMaster")
                );
            return result.ToList();
        }
        public async Task<List<SelectListItem>> LoadDropDown(string SubCategory)
        {

            var param = false;
            string sQuery = string.Empty;
            // Matching is exact and case sensitive, and both IssueStockUom and StockIssueUOM
            // select the same UOM query.
            if (SubCategory == "StockItemCategory") sQuery = MaterialInformationQueryStore.LoadCategory;
            else if (SubCategory == "IssueStockUom" || SubCategory == "StockIssueUOM") sQuery = MaterialInformationQueryStore.LoadIssueStockUom;
            else if (SubCategory == "ItemSubGroup") sQuery = MaterialInformationQueryStore.LoadSubGroup;
            else if (SubCategory == "DrugInstruction") sQuery = MaterialInformationQueryStore.LoadDrugInstruction;
            else if (SubCategory == "DrugDosageFrequency") sQuery = "select Id as Value,Title as Text from sIp.tDrugDosageFrequencyMaster where IsObsolete=@rIsObsolete";
            else if (SubCategory == "DrugDosageSchedule") sQuery = "select Id as Value,Title as Text from  sIp.tDrugScheduleMaster where  IsObsolete=@rIsObsolete";
            if (sQuery.Length > 0)
            {
                // Here the obsolete flag is bound as Bit rather than Int, and @rOrgId is passed
                // for every choice, even the two inline queries that do not use it.
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, param.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
               );
                return result.ToList();
            }
            else
            {
                // An unrecognised name leaves sQuery empty, so the caller gets null rather than an
                // empty list.
                return null;
            }
        }
    }
}
