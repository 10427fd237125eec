/*
 * Fills page drop-down lists as lists of SelectListItem. A general loader takes a LoadDropDown
 * request and builds an optional placeholder entry. It then either filters and sorts rows of a
 * DataSet in memory or hands the request to commonFunctionsDB. The other loaders each run one
 * query from QueryConstants through clConnObj, passing the organisation id and, for most, the
 * location id from SecuritySession.UserProfile. Most store the rows in LazyCache under a key built
 * from those ids and the method name, so repeated calls reuse the first result, and a few log
 * exceptions with Serilog and return null instead of throwing.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Core.Business.FrontOfficeBE;
using LazyCache;
using Serilog;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        /// <summary>
        /// Returns an empty list without running any query whenever TableName, KeyFieldName or
        /// FieldName is null or empty. The request object is changed in place, since Condition and
        /// DelimiterCharacter may be rewritten, so reusing the same LoadDropDown for a second call
        /// sees the altered values.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownList(LoadDropDown LoadDropDownData)
        {
            List<SelectListItem> LoadDropDownItems = new List<SelectListItem>();
            DataSet DataSet = new DataSet();
            // Holds the returned list. It stays empty unless at least one item was built, so
            // callers get an empty list rather than null.
            List<SelectListItem> DropDownControlName = new List<SelectListItem>();
            string Sorting = string.Empty;
            if (!string.IsNullOrEmpty(LoadDropDownData.TableName) && !string.IsNullOrEmpty(LoadDropDownData.KeyFieldName) && !string.IsNullOrEmpty(LoadDropDownData.FieldName))
            {
                LoadDropDownItems.Clear();
                // When IsCacheEnabled is false, the whole request, including its sorting and
                // placeholder flags, goes to the database helper instead of the in-memory path
                // below.
                if (LoadDropDownData.IsCacheEnabled)
                {
                    if (DataSet != null)
                    {
                        LoadDropDownItems.Clear();
                        SelectListItem Select = new SelectListItem();
                        // The placeholder carries value "-1" so a posted form can tell "nothing
                        // chosen" apart from a real key. When IsSelectNotRequired is true no
                        // placeholder is added at all, even if DisplayDefaultTextAsAll is set.
                        if (!LoadDropDownData.IsSelectNotRequired)
                        {
                            Select.Value = "-1";
                            Select.Text = "- Select -";
                        }

                        // Only the text changes here. With a placeholder required and
                        // DisplayDefaultTextAsAll set, the first item is "- ALL -" with value
                        // "-1".
                        if (LoadDropDownData.DisplayDefaultTextAsAll)
                        {
                            Select.Text = "- ALL -";
                        }

                        if (!LoadDropDownData.IsSelectNotRequired)
                        {
                            LoadDropDownItems.Add(Select);
                        }

                        // Builds the sort string for DataTable.Select; for example FieldName
                        // "Name" with AscendingDescription gives "Name ASC ". Both ranking cases
                        // sort on SortField, which must therefore name a column of the table.
                        switch (LoadDropDownData.SortOrderObject)
                        {
                            case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.AscendingDescription:
                                Sorting = LoadDropDownData.FieldName + " ASC ";
                                break;
                            case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.DescendingDescription:
                                Sorting = LoadDropDownData.FieldName + " DESC ";
                                break;
                            case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.AscendingID:
                                Sorting = LoadDropDownData.KeyFieldName + " ASC ";
                                break;
                            case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.DescendingID:
                                Sorting = LoadDropDownData.KeyFieldName + " DESC ";
                                break;
                            case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.DescendingRanking:
                                Sorting = LoadDropDownData.SortField + " DESC ";
                                break;
                            case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.DescendingSortBasedColumn:
                                Sorting = LoadDropDownData.SortField + " DESC ";
                                break;
                            // NoSorting leaves Sorting empty, which later picks the Select
                            // overloads without a sort argument, so rows keep table order.
                            case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.NoSorting:
                                break;
                            // Any other enum value falls back to ascending order by the display
                            // column.
                            default:
                                Sorting = LoadDropDownData.FieldName + " ASC ";
                                break;
                        }

                        DataRow[] drowDesc = null;

                        // A non-empty filter is widened so the row with IncludeId always shows.
                        // For example Condition "IsActive = 1", KeyFieldName "Id" and IncludeId 7
                        // give "IsActive = 1 OR Id = 7", so a stored value that the filter would
                        // drop stays selectable. IncludeId is joined as text, so it must render as
                        // a valid value in DataColumn expression syntax.
                        if (!string.IsNullOrEmpty(LoadDropDownData.Condition))
                        {
                            LoadDropDownData.Condition = LoadDropDownData.Condition + " OR " + LoadDropDownData.KeyFieldName + " = " + LoadDropDownData.IncludeId;
                        }

                        if (!string.IsNullOrEmpty(LoadDropDownData.Condition) && !string.IsNullOrEmpty(Sorting))
                        {
                            drowDesc = DataSet.Tables[0].Select(LoadDropDownData.Condition, Sorting);
                        }
                        else if (!string.IsNullOrEmpty(LoadDropDownData.Condition) && string.IsNullOrEmpty(Sorting))
                        {
                            drowDesc = DataSet.Tables[0].Select(LoadDropDownData.Condition);
                        }
                        else if (string.IsNullOrEmpty(LoadDropDownData.Condition) && !string.IsNullOrEmpty(Sorting))
                        {
                            // "1 = 1" is an always-true filter, needed because the Select overload
                            // that takes a sort string also requires a filter expression.
                            drowDesc = DataSet.Tables[0].Select("1 = 1", Sorting);
                        }
                        else if (string.IsNullOrEmpty(LoadDropDownData.Condition) && string.IsNullOrEmpty(Sorting))
                        {
                            // The four branches cover every combination of empty and non-empty
                            // Condition and Sorting, so drowDesc is set before the loop.
                            drowDesc = DataSet.Tables[0].Select();
                        }

                        // Each selected row becomes one item after the placeholder, in the order
                        // Select returned, with the key column as its value.
                        foreach (DataRow dr in drowDesc)
                        {
                            SelectListItem SelectListItem = new SelectListItem();
                            SelectListItem.Value = Convert.ToString(dr[LoadDropDownData.KeyFieldName]);
                            // Without DescriptionFieldName the text is just the FieldName column.
                            // Convert.ToString turns a DBNull cell into an empty string.
                            if (string.IsNullOrEmpty(LoadDropDownData.DescriptionFieldName))
                            {
                                SelectListItem.Text = Convert.ToString(dr[LoadDropDownData.FieldName]);
                            }
                            else
                            {
                                // A missing delimiter defaults to "-" and is written back into the
                                // request, so the remaining rows in the loop reuse it.
                                if (string.IsNullOrEmpty(LoadDropDownData.DelimiterCharacter))
                                {
                                    LoadDropDownData.DelimiterCharacter = "-";
                                }

                                // With a description column the text joins both columns, for
                                // example "Manager", "-" and "Senior" give "Manager-Senior".
                                SelectListItem.Text = Convert.ToString(dr[LoadDropDownData.FieldName]) + LoadDropDownData.DelimiterCharacter + Convert.ToString(dr[LoadDropDownData.DescriptionFieldName]);
                            }

                            LoadDropDownItems.Add(SelectListItem);
                        }
                    }
                }
                else
                {
                    // The helper's list is used as returned, with a placeholder only if the helper
                    // adds one. Nothing from the in-memory branch above applies here.
                    List<SelectListItem> LoadDropDownItemsLKP = await commonFunctionsDB.LoadDropDownList(LoadDropDownData);
                    LoadDropDownItems = LoadDropDownItemsLKP;
                }

                if (LoadDropDownItems.Count > 0)
                {
                    // Each item is copied into a new SelectListItem with Selected forced to false.
                    // Any selection set by the source is dropped, so the page must mark the chosen
                    // value itself.
                    List<SelectListItem> DropDownItems = LoadDropDownItems.ConvertAll(item =>
                                    {
                                        return new SelectListItem()
                                        {
                                            Text = item.Text.ToString(),
                                            Value = item.Value.ToString(),
                                            Selected = false
                                        };
                                    });
                    DropDownControlName = DropDownItems;
                }
            }

            return DropDownControlName;
        }

        /// <summary>
        /// The cache key joins the organisation id, the location id and the method name, for
        /// example OrgId 12 and LocationId 3 give "12_3_LoadDropDownsContractor". The query factory runs only when that key is
        /// missing, so later calls with the same key get the stored rows without touching the
        /// database.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsContractor()
        {
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query059;
            // IsObsolete is sent as false along with the organisation and location ids. Because
            // the key carries both ids, each location of an organisation gets its own cached list.
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + SecuritySession.UserProfile.LocationId + "_" + "LoadDropDownsContractor", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()) }));
            return result.ToList();
        }
        /// <summary>
        /// Same shape as the contractor loader, but the cache key holds only the organisation id
        /// and method name, for example OrgId 12 gives "12_LoadDropDownsFunction". The location id
        /// still goes to the query, yet the rows first cached for an organisation are returned for
        /// every location in it.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsFunction()
        {
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query125;
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsFunction", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()) }));
            return result.ToList();
        }

        /// <summary>
        /// Loads designation rows as SelectListItem, cached per organisation under
        /// "{OrgId}_LoadDropDownsEmployeeDesignationMaster".
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsEmployeeDesignationMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query002;
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsEmployeeDesignationMaster", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()) }));
            return result.ToList();
        }
        /// <summary>
        /// Returns designations as typed id and title pairs from a separate query under a separate
        /// cache key. This keeps it and the SelectListItem loader above from sharing or overwriting
        /// each other's cached rows, which have different element types.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadDDLEmployeeDesignationMaster()
        {
            List<CommonIDTitle<int, string>>  items=new List<CommonIDTitle<int, string>>();
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query003;
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDDLEmployeeDesignationMaster", async () => await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()) }));
            // Replaces the list created at the top, so the result is the query rows alone.
            var results = result.ToList();
            items=results;
            return items;
        }
        public async Task<List<SelectListItem>> LoadDropDownsGradeMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query007;
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsGradeMaster", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()) }));
            return result.ToList();
        }

        /// <summary>
        /// Loads grades with a different query and cache key from LoadDropDownsGradeMaster. Only
        /// IsObsolete and the organisation id are sent, using the GetSqlParam overload without a
        /// size argument.
        /// </summary>
        public async Task<List<SelectListItem>> LoadAllGradeMaster()
        {
            try
            {
                IAppCache cache = new CachingService();
                var Qur = QueryConstants.strgenSql_Query134;
                var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadAllGradeMaster", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) }));
                return result.ToList();
            }
            catch (Exception ex)
            {
                // Any failure inside the try is logged and turned into null rather than an empty
                // list, so callers must check for null. This includes the query and reading
                // SecuritySession to build the key.
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Loads employee types, cached per organisation like the other master loaders, with
        /// organisation and location ids sent to the query.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsEmployeeTypeMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query008;
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsEmployeeTypeMaster", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()) }));
            return result.ToList();
        }

        /// <summary>
        /// Loads gender rows, cached per organisation under "{OrgId}_LoadDropDownsGenderMaster".
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsGenderMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query004;
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsGenderMaster", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()) }));
            return result.ToList();
        }

        /// <summary>
        /// The query receives only IsObsolete, yet the cache key still starts with the organisation
        /// id. Each organisation therefore holds its own copy of the same rows.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsLanguagePreference()
        {
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query074;
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsLanguagePreference", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()) }));
            return result.ToList();
        }

        /// <summary>
        /// Loads status rows, cached per organisation. Like the other cached loaders without a try
        /// block, it lets database exceptions reach the caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsStatusMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query009;
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsStatusMaster", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()) }));
            return result.ToList();
        }
        /// <summary>
        /// Not cached, so every call runs the query. Besides the organisation id, it sends the Org1
        /// and StatusType enum values cast to int, which restrict the rows to those two ids.
        /// </summary>
        public async Task<List<SelectListItem>> LoadCommonStatusDropDown()
        {
            try
            {
                string query = QueryConstants.strgenSql_Query049;
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, 
                    new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rOrg1Id", SqlDbType.Int, 4, ((int)Org1.Employee_management_365_mobility).ToString()),
                    clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, 4, ((int)StatusType.EmployeeType).ToString()) });
                return result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // After logging, returns null instead of a list, so a failed load and an empty
                // result look different to callers.
                return null;
            }
            
        }
        /// <summary>
        /// Sends the same four parameters as LoadCommonStatusDropDown, including
        /// StatusType.EmployeeType, but runs a different query. It is also uncached and returns
        /// null after logging an error.
        /// </summary>
        public async Task<List<SelectListItem>> LoadBloodGroupDropDown()
        {
            try
            {
                string query = QueryConstants.strgenSql_Query064;
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rOrg1Id", SqlDbType.Int, 4, ((int)Org1.Employee_management_365_mobility).ToString()),
                    clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, 4, ((int)StatusType.EmployeeType).ToString()) });
                return result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Loads employee sub-types, cached per organisation, with organisation and location ids
        /// sent to the query.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsEmployeeSubTypeMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query014;
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsEmployeeSubTypeMaster", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()) }));
            return result.ToList();
        }

        /// <summary>
        /// Loads employee groups, cached per organisation in the same way as the sub-type loader
        /// above.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsEmployeeGroupMaster()
        {
            IAppCache cache = new CachingService();
            var Qur = QueryConstants.strgenSql_Query017;
            var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadDropDownsEmployeeGroupMaster", async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(Qur, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()) }));
            return result.ToList();
        }
    }
}
