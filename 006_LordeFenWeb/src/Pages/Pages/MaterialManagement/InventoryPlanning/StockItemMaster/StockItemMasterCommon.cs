/*
 * Supplies the stock item master pages with the next item code, the option lists for their
 * dropdowns, and the save step for item records. Each query builds a connection object from the
 * injected connection strings and filters by the organisation, location or store location held in
 * the session's user profile. Each read method starts from an empty default and only logs
 * exceptions, so a failed query yields an empty string or an empty list instead of throwing.
 * Saving passes the whole item list to the data-access class and turns its numeric result into a
 * status dictionary; on success it clears cached code and title entries and writes an audit
 * record.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemMaster
{
    public class StockItemMasterCommon
    {
        /// <summary>
        /// Kept so that both the per-call clConn objects and the StockItemDB used for saving are
        /// built from the same connection settings.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public StockItemMasterCommon(IOptions<Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Expression-bodied property, so every read constructs a new clConn; within one method the
        /// query call and each GetSqlParam call each use their own instance.
        /// </summary>
        public Core.Common.clConn clConnObj => new Core.Common.clConn(strConnectionString);
        public async Task<string> GetMaxCode()
        {
            // Stays empty when the query throws, because the catch below only logs, so callers get
            // "" rather than an exception.
            string ReturnCode = "";
            try
            {
                string strSQL = DbSql.GetMaxCodeItemMaster;
                // The scalar is scoped to the session's organisation and location and passed
                // through CheckNullString before being returned; the location id is handed over as
                // its string form while typed as Int.
                ReturnCode = LordeFen.Core.Common.Common.CheckNullString((await clConnObj.ExecuteSQLScalarAsync(strSQL, CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString()) })));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// method to get Main group dropdown list
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> BindMainGroupDropDownList()
        {
            // Starts as an empty list so that a failed query returns an empty dropdown rather than
            // null.
            List<SelectListItem> MainGrouplist = new List<SelectListItem>();
            try
            {
                string strSQL = DbSql.GetMainGroupDropDownList;
                // The obsolete flag is bound to 0, the same value the inline queries further down
                // use to keep rows not marked obsolete.
                MainGrouplist = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,0),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return MainGrouplist;
        }
        /// <summary>
        /// method to get sub group dropdown list
        /// </summary>
        /// <param name="MainGroupId"></param>
        /// <returns></returns>
        public async Task<List<SelectListItem>> BindSubGroupDropDownList(int MainGroupId)
        {
            // The result depends on the main group id passed in; an id with no matching sub groups
            // gives an empty list, as does a failed query.
            List<SelectListItem> SubGroupList = new List<SelectListItem>();
            try
            {
                string strSQL = DbSql.GetSubGroupDropDownList;
                // Filtered by the session's organisation as well as by the chosen main group.
                SubGroupList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,0),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                  clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int,MainGroupId) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return SubGroupList;
        }
        /// <summary>
        /// method to get category dropdown list
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> BindCategoryDropDownList()
        {
            List<SelectListItem> CategoryList = new List<SelectListItem>();
            try
            {
                string strSQL = DbSql.GetCategoryDropDownList;
                // Same pattern as the main group list: obsolete flag 0 and the session
                // organisation, with an empty list on failure.
                CategoryList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,0),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CategoryList;
        }
        /// <summary>
        /// Method to get Issue UOM
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> BindIssueUOMDropDownList()
        {
            List<SelectListItem> IssueUOMList = new List<SelectListItem>();
            try
            {
                string strSQL = DbSql.GetIssueUOMDropDownList;
                // Issue units of measure are filtered only by obsolete flag and organisation, not
                // by location.
                IssueUOMList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,0),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return IssueUOMList;
        }
        /// <summary>
        /// method to get BIn Name
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> BindBinNameDropDownList()
        {
            List<SelectListItem> BinList = new List<SelectListItem>();
            try
            {
                string strSQL = DbSql.GetBinNameDropDownList;
                // Bins are scoped by the session's store location rather than by its general
                // location id, so users at different store locations get different lists.
                BinList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,0),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return BinList;
        }
        /// <summary>
        /// method to get drug dosage frequency drop down list
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> BindDrugDosageFrequencyDropDownList()
        {
            List<SelectListItem> DrugDosageFrequencyList = new List<SelectListItem>();
            try
            {
                // Inline query that aliases Id and Title to Value and Text so each row maps onto
                // SelectListItem; it has no organisation filter, so every organisation sees the
                // same frequencies.
                string strSQL = "select Id as Value,Title as Text from sIp.tDrugDosageFrequencyMaster WHERE IsObsolete =@rIsObsolete";
                DrugDosageFrequencyList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,0) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DrugDosageFrequencyList;
        }
        /// <summary>
        /// method to get drug dosage schedule drop down list
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> BindDrugDosageScheduleDropDownList()
        {
            List<SelectListItem> DrugDosageScheduleList = new List<SelectListItem>();
            try
            {
                // Same shape as the frequency query, read from the schedule master table, with
                // only the obsolete filter applied.
                string strSQL = "select Id as Value,Title as Text from sIp.tDrugScheduleMaster WHERE IsObsolete = @rIsObsolete";
                DrugDosageScheduleList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,0) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DrugDosageScheduleList;
        }
        /// <summary>
        /// method to get tag dropdown list
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> BindTagList()
        {
            List<SelectListItem> TagList = new List<SelectListItem>();
            try
            {
                string strSQL = DbSql.GetAuxiliaryValueDropDownList;
                // Tags come from the auxiliary value query, scoped by organisation and location,
                // both passed as strings while typed as Int.
                TagList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,0),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString()) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return TagList;
        }
        /// <summary>
        /// method to CreateOrUpdate item master
        /// </summary>
        /// <param name="ObjStockItemList"></param>
        /// <returns></returns>
        public async Task<IDictionary<string, string>> CreateOrUpdateItem(List<StockItem> ObjStockItemList)
        {
            // A CachingService instance used only to remove entries after a successful save.
            var cashe = new CachingService();
            // Stays 0 if the save throws; a result of 0 falls through to the "Error On Creation"
            // or "Error On Updation" branch.
            long Result = 0;
            try
            {
                StockItemDB objSave = new StockItemDB(strConnectionString);
                Result = await objSave.CreateStockItemMaster(ObjStockItemList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // A positive result means the save succeeded; an Id of 0 on the first item marks a new
            // record, otherwise it was an update. The list needs at least one item, since every
            // branch except the -102 and -103 cases reads element 0.
            if (Result > 0 && ObjStockItemList[0].Id == 0)
            {
                // Removes the plain and organisation-scoped code cache entries and the all-titles
                // entry so later reads rebuild them with the changed item included.
                cashe.Remove("Ip.StockItemMasterCode");
                cashe.Remove("Ip.StockItemMasterCode|" + SecuritySession.UserProfile.OrgId + "||");
                cashe.Remove("InventoryPlanning.ItemTitleAll");
                // Audits a "Create" action on the item master menu, recording only the first
                // item's code and title in the form "Code-X,Name-Y".
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MenuMaster.ItemMaster, "Create", 0, "Code-" + ObjStockItemList[0].Code + ",Name-" + ObjStockItemList[0].Title, (int)ProductModuleMaster.IP, 2023);
                // Id "1" marks success and "2" failure; Tempvalue carries the message shown to the
                // user.
                return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Created SuccessFully" } };
            }
            else if (Result > 0)
            {
                // Clears the same three cache entries as on creation, since an update can change
                // the cached code or title.
                cashe.Remove("Ip.StockItemMasterCode");
                cashe.Remove("Ip.StockItemMasterCode|" + SecuritySession.UserProfile.OrgId + "||");
                cashe.Remove("InventoryPlanning.ItemTitleAll");
                // Identical audit call to the create branch except for the "Update" action name.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MenuMaster.ItemMaster, "Update", 0, "Code-" + ObjStockItemList[0].Code + ",Name-" + ObjStockItemList[0].Title, (int)ProductModuleMaster.IP, 2023);
                return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Updated SuccessFully" } };
            }
            else if (Result == -102)
            {
                // The data layer's -102 result is reported as a duplicate code.
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Code Already Exists" } };
            }
            else if (Result == -103)
            {
                // The data layer's -103 result is reported as a duplicate name.
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Name Already Exists" } };
            }
            else if (ObjStockItemList[0].Id == 0)
            {
                // Any other non-positive result, including the 0 left by a thrown exception, is
                // reported as failed creation when the first item has Id 0.
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error On Creation" } };
            }
            else
            {
                // The remaining case, a failed save of an existing item, is reported as an update
                // error.
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error On Updation" } };
            }
        }
    }
}
