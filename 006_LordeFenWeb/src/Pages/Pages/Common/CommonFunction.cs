/*
 * Builds dropdown lists, report links and lookups for the web pages from SQL Server queries, and
 * caches most query results with LazyCache. Query names come from the StoreProcedures constants
 * and run as CommandType.Text through clConn. Organisation and user details come from
 * SecuritySession, and the current user's StoreLocationId filters several lists after the cached
 * data is read. Most methods catch their own exceptions, log them through Serilog and return an
 * empty result. Callers therefore get empty lists or data sets, not errors.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Serilog;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        /// <summary>
        /// Passed to every data-access helper built below, so all queries use these configured
        /// connection strings.
        /// </summary>
        public readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public readonly IHttpContextAccessor _context;
        /// <summary>
        /// The two-argument overload leaves _context null, so code that relies on the HTTP context
        /// needs the three-argument overload.
        /// </summary>
        public CommonFunction(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            Configuration = configuration;
            strConnectionString = _strConnectionString;
        }
        public  CommonFunction(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor context)
        {
            Configuration = configuration;
            _context = context;
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each of these three expression-bodied properties creates a new helper on every access,
        /// so two uses within one method do not share an instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        private CommonUtilityDB commonUtilityDB => new CommonUtilityDB(strConnectionString);
        private CommonFunctionsDB commonFunctionsDB => new CommonFunctionsDB(strConnectionString);


        /// <summary>
        /// Packs the row id, table and screen-name flag into a CommonUtility object and passes it
        /// to CheckForReferalIntigrity, returning that call's result unchanged.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(long tableRowId, TableEnum tableEnum, bool IsScreenNameReturn)
        {
            CommonUtility commonUtilityBE = new CommonUtility();

            commonUtilityBE.TableEnumValue = tableEnum;
            commonUtilityBE.IsScreenNameReturn = IsScreenNameReturn;
            commonUtilityBE.TableRowId = Convert.ToInt64(tableRowId);

            return await commonUtilityDB.CheckForReferalIntigrity(commonUtilityBE);

        }
        /// <summary>
        /// Stores the report parameters as JSON in the database and returns a URL that points to
        /// the stored record, or an empty string if any step throws.
        /// </summary>
        public async Task<string> GetReportDetail(ReportDetail ReportDetailData, int ReportId)
        {
            try
            {
                // The login title and organisation come from the session, so the stored JSON
                // always reflects the signed-in user, whatever the caller set.
                ReportDetailData.LoginTitle = SecuritySession.UserProfile.LoginTitle;
                ReportDetailData.OrgId = SecuritySession.UserProfile.OrgId;


                Log.Error("---------Report.Log------", ReportDetailData);
                Log.Error("---------JSON String------", JsonConvert.SerializeObject(ReportDetailData));
                var spName = StoreProcedures.UP_INSERT_REPORT_DETAIL_DATA;
                // The whole ReportDetail object travels as one NVarChar JSON parameter, together
                // with the report id and the creating user id.
                var Response = await clConnObj.ExecuteSQLScalarAsync(spName, CommandType.Text,
                    clConnObj.GetSqlParam("@rReportDetail", SqlDbType.NVarChar, JsonConvert.SerializeObject(ReportDetailData)),
                    clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, ReportId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    );
                // The scalar result must parse as a long. A null or non-numeric response throws
                // here, and the catch returns "".
                var IdReport = long.Parse(Response);
                Log.Error("---------Report Id------", IdReport);

                // Appends the encoded id directly to the configured ReportURL, then adds OrgId and
                // TaskId query pairs. With ReportURL "R" and id 42 the result is "R" +
                // Encode("42") + "&OrgId=" + Encode(org) + "&TaskId=" + Encode(task).
                var url = Configuration["appSettings:ReportURL"] + LordeFen.Core.Common.Common.Encode(IdReport.ToString()) + "&OrgId=" + LordeFen.Core.Common.Common.Encode(SecuritySession.UserProfile.OrgId.ToString()) + "&TaskId=" + LordeFen.Core.Common.Common.Encode(SecuritySession.TaskId.ToString());
                return url;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return "";
            }
        }

        /// <summary>
        /// Returns the department list for the user's organisation, cached under the key
        /// "&lt;OrgId&gt;_DepartmentDropDownList".
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownList()
        {
            try
            {
                IAppCache cache = new CachingService();
                bool isObsolete = false;
                var query = LordeFen.Core.StoreProcedures.UP_GET_DEPARTMENT_DROPDOWN_LIST;
                // GetOrAddAsync runs the query only when no entry exists for this key, so later
                // calls for the same organisation reuse the stored list.
                var contents = await cache.GetOrAddAsync($"{SecuritySession.UserProfile.OrgId}_DepartmentDropDownList",
                    async () => await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                    clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Int, isObsolete.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    ));

                // The cast requires the stored value to be a List<SelectListItem>. Any exception
                // in this method is logged and an empty list is returned.
                return (List<SelectListItem>)contents;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new List<SelectListItem>();
            }
        }

        /// <summary>
        /// Builds the vehicle list for the user's store location from the organisation-wide cached
        /// data set.
        /// </summary>
        public async Task<List<SelectListItem>> LoadVehicleDropDowns()
        {
            try
            {
                var selectListItems = new List<SelectListItem>();
                var isObsolete = false;

                IAppCache cache = new CachingService();
                var query = LordeFen.Core.StoreProcedures.UP_GET_VEHICLE_DROPDOWN;
                // The cache holds every location's rows for the organisation, and the location
                // filter below runs again on each call.
                var contents = await cache.GetOrAddAsync($"{SecuritySession.UserProfile.OrgId}_LoadVehicleDropDowns",
                    async () => await clConnObj.getDataSetAsync(query, CommandType.Text,
                    clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())));

                if (contents != null)
                {
                    // Field<int> throws if StoreLocationId is DBNull. CopyToDataTable throws when
                    // no row matches, which the catch turns into an empty list.
                    var filteredRows = contents.Tables[0].AsEnumerable()
                   .Where(r => r.Field<int>("StoreLocationId") == int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()));

                    DataTable resultTable = filteredRows.CopyToDataTable();
                    // Columns are read by position: column 0 gives the option value and column 1
                    // its text.
                    foreach (DataRow vlcl in resultTable.Rows)
                    {
                        var item = new SelectListItem
                        {
                            Text = vlcl[1].ToString(),
                            Value = vlcl[0].ToString()
                        };
                        selectListItems.Add(item);
                    }
                }
                return selectListItems;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new List<SelectListItem>();

            }
        }

        /// <summary>
        /// Returns expense groups for the organisation from a per-organisation cache entry. It has
        /// no try block, so query errors reach the caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadExpenseGroup()
        {
            IAppCache cache = new CachingService();
            bool IsObsolete = false;
            var q =  LordeFen.Core.StoreProcedures.UP_GET_GROUP_DISIPLENE_MASTER_DROPDOWNS;

            var contents = await cache.GetOrAddAsync($"{SecuritySession.UserProfile.OrgId.ToString()}_LoadExpenseGroupDropDown",
                () => clConnObj.ExecuteSQLAsync<SelectListItem>(q, CommandType.Text,
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                ));
            // ToList returns a new list, so callers can change the result without touching the
            // cached sequence.
            return contents.ToList();
        }


        /// <summary>
        /// Runs the caller's query text with the caller's parameters, with no caching and no error
        /// handling.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDown(string queryString, params SqlParameter[] sqlParamList)
        {
            var contents = await clConnObj.ExecuteSQLAsync<SelectListItem>(queryString, CommandType.Text, sqlParamList);

            return contents.ToList();
        }
        /// <summary>
        /// Returns a JSON array with one row of prebuilt HTML option strings for the canteen and
        /// inspection dropdowns.
        /// </summary>
        public async Task<JsonResult> LoadCanteenDropDowns()
        {
            try
            {
                IAppCache cache = new CachingService();
                string queryString = LordeFen.Core.StoreProcedures.UP_GET_CANTEEN_DROPDOWN;
                // The two query texts are joined into one batch, and the code reads the first
                // result as Tables[0] and the second as Tables[1].
                queryString += LordeFen.Core.StoreProcedures.UP_GET_FOOD_ESTABLISHMENT_INSPECTION_DROPDOWN;
                // The cache key has no OrgId, so one cached data set serves every organisation.
                // Only the location filter below differs per user.
                var ds = await cache.GetOrAddAsync("LoadCanteenDropDown", async () =>
                {
                    SqlParameter[] Parameters = new SqlParameter[] {
                        clConnObj.GetSqlParam("@IdObsolete", System.Data.SqlDbType.Bit, false.ToString())
                    };

                    return await clConnObj.getDataSetAsync(queryString, CommandType.Text, Parameters);
                });
                string resultStr1, resultStr2, resultStr3 = "", resultStr4 = "";
                // Each string starts with a placeholder option whose value is 0, so a selection of
                // 0 means nothing chosen or all.
                resultStr1 = "<option value='0'> -- Select -- </option>";
                resultStr2 = "<option value='0'> -- All -- </option>";
                resultStr3 = "<option value='0'> -- Select -- </option>";
                resultStr4 = "";
                if (ds != null)
                {
                    // Each row becomes an option with HTML-encoded value and text. A row (5,
                    // "A&B") becomes "<option value='5'>A&amp;B</option>".
                    resultStr1 += ds.Tables[0].Rows.Cast<DataRow>().Aggregate("", (current, row) => $"{current}<option value='{System.Net.WebUtility.HtmlEncode(Convert.ToString(row[0]))}'>{System.Net.WebUtility.HtmlEncode(Convert.ToString(row[1]))}</option>");
                    // Rows with a null StoreLocationId are skipped before Field<int> is read, so
                    // they cannot throw.
                    var filteredDataRows = ds.Tables[1].AsEnumerable().Where(r => !r.IsNull("StoreLocationId") && r.Field<int>("StoreLocationId") == SecuritySession.UserProfile.StoreLocationId);

                    var filteredDataTable = new DataTable();
                    // CopyToDataTable throws on an empty sequence, so when nothing matches, the
                    // empty DataTable created above is kept and resultStr4 stays "".
                    if (filteredDataRows.Any())
                    {
                        filteredDataTable = filteredDataRows.CopyToDataTable();
                    }
                    resultStr4 = filteredDataTable.Rows.Cast<DataRow>().Aggregate("", (current, row) => $"{current}<option value='{System.Net.WebUtility.HtmlEncode(Convert.ToString(row[0]))}'>{System.Net.WebUtility.HtmlEncode(Convert.ToString(row[1]))}</option>");

                }

                var contentTemp = new DataTable();
                contentTemp.Columns.Add("CanteenList");
                contentTemp.Columns.Add("ResultString");
                contentTemp.Columns.Add("InspectionDate");
                contentTemp.Columns.Add("CanteenInspectionStatus");

                var newRow = contentTemp.NewRow();
                // The columns combine the strings this way: CanteenInspectionStatus holds Select
                // plus the Tables[0] options, CanteenList holds All plus the filtered Tables[1]
                // options, InspectionDate holds Select only, and ResultString holds Select plus
                // the filtered Tables[1] options.
                newRow["CanteenInspectionStatus"] = resultStr1;
                newRow["CanteenList"] = resultStr2 + resultStr4;
                newRow["InspectionDate"] = resultStr3;
                newRow["ResultString"] = resultStr3 + resultStr4;

                contentTemp.Rows.Add(newRow);

                // The single-row table is converted to a JSON array. Both catch blocks return a
                // JsonResult holding an empty string instead.
                return new JsonResult(clConnObj.DataTableToJSONArray(contentTemp, false));
            }
            catch (SqlException ex)
            {
                Log.Error(ex, "SQL Exception: " + ex.Message);
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Builds a DataSet of HTML option strings for pantry dropdowns, filtered by the user's
        /// store location. It returns an empty DataSet when the guard fails or an error occurs.
        /// </summary>
        public async Task<DataSet> LoadPantryDropDowns()
        {
            DataSet pantryDataSet = new DataSet();

            try
            {
                IAppCache cache = new CachingService();
                var query = LordeFen.Core.StoreProcedures.UP_GET_PANTRY_DROPDOWN;
                query += LordeFen.Core.StoreProcedures.UP_GET_FOOD_ESTABLISHMENT_INSPECTION_DROPDOWN;
                // Execute the query
                var ds = await cache.GetOrAddAsync("LoadPantryDropDown", async () =>
                {
                    SqlParameter[] Parameters = new SqlParameter[] {
                        clConnObj.GetSqlParam("@IdObsolete", System.Data.SqlDbType.Bit, false.ToString())
                    };
                    return await clConnObj.getDataSetAsync(query, CommandType.Text, Parameters);
                });

                // The block runs only when CheckDsIsNull returns true for the fetched data set.
                // Only Tables[0] is read afterwards.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    // Filter the rows based on StoreLocationId
                    var filteredRows = ds.Tables[0].AsEnumerable()
                        .Where(r => r.Field<int>("StoreLocationId") == int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()));

                    // Create a new DataTable from the filtered rows
                    DataTable resultTable = filteredRows.Any() ? filteredRows.CopyToDataTable() : ds.Tables[0].Clone();
                    StringBuilder resultStrBuilder = new StringBuilder();
                    // Construct the result strings
                    foreach (DataRow row in resultTable.Rows)
                    {
                        // Values and texts are HTML-encoded, so characters such as & or ' in the
                        // data cannot break the markup.
                        resultStrBuilder.AppendFormat("<option value='{0}'>{1}</option>", System.Net.WebUtility.HtmlEncode(Convert.ToString(row[0])), System.Net.WebUtility.HtmlEncode(Convert.ToString(row[1])));
                    }
                    string resultStr = resultStrBuilder.ToString();

                    // Create a new DataTable for pantry list
                    DataTable pantryList = new DataTable();
                    pantryList.Columns.Add("CanteenList");
                    DataRow pantryRow = pantryList.NewRow();
                    // With matching rows, the first table holds one CanteenList column: a Select
                    // option followed by the location's pantry options.
                    pantryRow["CanteenList"] = "<option value='0'> -- Select -- </option>" + resultStr;
                    pantryList.Rows.Add(pantryRow);

                    // Add the pantry list DataTable to the result DataSet
                    pantryDataSet.Tables.Add(pantryList);

                    // Create a new DataTable for pantry all list
                    DataTable pantryAllList = new DataTable();
                    pantryAllList.Columns.Add("PantryList");
                    pantryAllList.Columns.Add("PantryListAll");
                    // PentryInspectionStatus is added but never assigned, so it stays DBNull in
                    // the returned row.
                    pantryAllList.Columns.Add("PentryInspectionStatus");
                    DataRow pantryAllRow = pantryAllList.NewRow();
                    // PantryList and PantryListAll hold the same options and differ only in the
                    // leading Select or All placeholder.
                    pantryAllRow["PantryList"] = "<option value='0'> -- Select -- </option>" + resultStr;
                    pantryAllRow["PantryListAll"] = "<option value='0'> -- All -- </option>" + resultStr;
                    pantryAllList.Rows.Add(pantryAllRow);

                    // Add the pantry all list DataTable to the result DataSet
                    pantryDataSet.Tables.Add(pantryAllList);

                }
            }
            catch (SqlException ex)
            {
                Log.Error(ex, "SQL Exception: " + ex.Message);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // The DataSet holds two tables when the guard passed and none otherwise, including
            // after a caught exception.
            return pantryDataSet;
        }

        /// <summary>
        /// Returns ambulances at the user's store location as SelectListItems, or an empty list
        /// when nothing matches or an error is logged.
        /// </summary>
        public async Task<List<SelectListItem>> LoadAmbulanceDropDown()
        {
            var selectListItems = new List<SelectListItem>();
            var query = LordeFen.Core.StoreProcedures.UP_GET_AMBULENCE_DROPDOWNS;
            DataSet contents = new DataSet();
            IAppCache cache = new CachingService();
            try
            {
                // The cache key carries the OrgId, but only the obsolete flag is passed to the
                // query.
                contents = await cache.GetOrAddAsync($"{SecuritySession.UserProfile.OrgId}_LoadAmbulanceDropDowns", () => 
                clConnObj.getDataSetAsync(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
));


                if (LordeFen.Core.Common.Common.CheckDsIsNull(contents))
                {

                    // Filter the rows based on StoreLocationId
                    var filteredRows = contents.Tables[0].AsEnumerable().Where(r => r.Field<int>("StoreLocationId") == int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()));


                    // The Any check avoids calling CopyToDataTable on an empty sequence, which
                    // would throw.
                    if (filteredRows.Any())
                    {
                        DataTable resultTable = filteredRows.CopyToDataTable();
                        foreach (DataRow ambulanceResult in resultTable.Rows)
                        {
                            var id = ambulanceResult[0].ToString();
                            var displayText = ambulanceResult[1].ToString();

                            var item = new SelectListItem
                            {
                                Text = displayText,
                                Value = id
                            };
                            selectListItems.Add(item);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Returns asset categories for the organisation from a per-organisation cache entry.
        /// Errors are not caught here.
        /// </summary>
        public async Task<List<SelectListItem>> LoadoAmbulanceAssetCategoryDropDown()
        {
            IAppCache cache = new CachingService();
            bool IsObsolete = false;
            var q =  LordeFen.Core.StoreProcedures.UP_GET_ASSET_CATEGORY_DROPDOWN;

            var contents = await cache.GetOrAddAsync($"{SecuritySession.UserProfile.OrgId.ToString()}_LoadAmbulanceAssetCategoryDropDowns",
                () => clConnObj.ExecuteSQLAsync<SelectListItem>(q, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString())
                ));
            return contents.ToList();
        }

        /// <summary>
        /// Same pattern as the asset category list, using the question main group query and its own
        /// cache key.
        /// </summary>
        public async Task<List<SelectListItem>> LoadQuestionMainGroupDropDown()
        {
            IAppCache cache = new CachingService();
            bool IsObsolete = false;
            var q =  LordeFen.Core.StoreProcedures.UP_GET_QUESTION_MAIN_GROUP_DROPDOWN;
            var contents = await cache.GetOrAddAsync($"{SecuritySession.UserProfile.OrgId.ToString()}_LoadQuestionMainGroupDropDowns",
                () => clConnObj.ExecuteSQLAsync<SelectListItem>(q, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString())
                ));
            return contents.ToList();
        }
        /// <summary>
        /// Searches assets by tag and name without caching, and returns the matching rows for the
        /// user's store location in a new DataSet.
        /// </summary>
        public async Task<DataSet> LoadAssetTag(string assetTag, string assetname, bool isIncharge)
        {
            DataSet allCodes = new DataSet();
            var query = new StringBuilder();
            // The incharge branch adds inner joins to the incharge-user and user tables, so only
            // assets with an incharge user are returned, and it uses a different WHERE fragment.
            if (isIncharge)
            {
                query.Append(StoreProcedures.UP_SEARCH_ASSET_TAG_SEARCH_BOX)
                 .Append("From sAssetManagement.tAssetMaster am ")
                 .Append(" WITH (NOLOCK)")
                  .Append(" left join [sFixedAsset].[tLocationMaster] cm")
                 .Append(" WITH (NOLOCK)")
                 .Append(" on am.locationid = cm.id ")
                 .Append("inner join sAssetManagement.tAssetInchargeUser AI")
                 .Append(" WITH (NOLOCK)")
                 .Append(" on am.Id=AI.AssetId ")
                .Append("INNER JOIN sSecurity.tUser U")
                .Append(" WITH (NOLOCK)")
                .Append(" ON AI.InchargeUserId = U.Id ")
                .Append(StoreProcedures.UP_SEARCH_ASSET_INCHARGE_TAG_SEARCH_BOX_WHERE);
            }
            else
            {
                query.Append(StoreProcedures.UP_SEARCH_ASSET_TAG_SEARCH_BOX)
                .Append("From sAssetManagement.tAssetMaster am")
                .Append(" WITH (NOLOCK)")
                .Append(" left join [sFixedAsset].[tLocationMaster] cm")
                .Append(" WITH (NOLOCK)")
                .Append(" on am.locationid = cm.id ")
                .Append(StoreProcedures.UP_SEARCH_ASSET_CODE_TAG_SEARCH_BOX_WHERE);
            }


            // The query runs outside the try block, so database errors reach the caller, while
            // errors in the filtering below are logged and leave the DataSet empty.
            var contents = await clConnObj.getDataSetAsync(query.ToString(), CommandType.Text,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, assetTag),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, assetname),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                );

            try
            {
                if (LordeFen.Core.Common.Common.CheckDsIsNull(contents))
                {
                    // Filter the rows based on StoreLocationId
                    var filteredRows = contents.Tables[0].AsEnumerable()
                        .Where(r => r.Field<int>("StoreLocationId") == int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()));

                    // Create a new DataTable from the filtered rows
                    DataTable resultTable = filteredRows.CopyToDataTable();

                    if (resultTable.Rows.Count > 0)
                    {
                        allCodes.Tables.Add(resultTable);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return allCodes;
        }

        /// <summary>
        /// Reads the cached health connect types into SelectListItems using the columns named Value
        /// and Text. Unlike the other lists, it applies no location filter.
        /// </summary>
        public async Task<List<SelectListItem>> LoadHealthConnectTypeDropDown()
        {
            var listName = new List<SelectListItem>();
            IAppCache cache = new CachingService();
            string QueryString = LordeFen.Core.StoreProcedures.UP_GET_HEALTH_CONNECT_TYPE_DROPDOWN;
            // Query errors here are outside the try block and propagate. Only errors while reading
            // the rows are caught.
            var contents = await cache.GetOrAddAsync($"{SecuritySession.UserProfile.OrgId.ToString()}_LoadHealthConnectTypeDropDowns",
               () => clConnObj.getDataSetAsync(QueryString, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            ));

            try
            {
                if (LordeFen.Core.Common.Common.CheckDsIsNull(contents))
                {
                    for (var i = 0; i < contents.Tables[0].Rows.Count; i++)
                    {
                        listName.Add(new SelectListItem { Value = contents.Tables[0].Rows[i]["Value"].ToString(), Text = contents.Tables[0].Rows[i]["Text"].ToString() });

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return listName;
        }
        
        /// <summary>
        /// The cache key includes Code, so each searched code gets its own entry per organisation,
        /// and repeating a code within the cache lifetime skips the database.
        /// </summary>
        public async Task<DataSet> LoadPolicyNumberSearchBox(string Code)
        {
            DataSet newPolicyNo = new DataSet();
            IAppCache cache = new CachingService();
            string QueryString = LordeFen.Core.StoreProcedures.UP_GET_OCCUPATIONAL_PLANCODEDROPDOWN;
            var contents = await cache.GetOrAddAsync($"{SecuritySession.UserProfile.OrgId.ToString()}_{Code}_LoadPolicyNumberSearchBox",
               () => clConnObj.getDataSetAsync(QueryString, CommandType.Text,
               clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            ));
            try
            {
                if (LordeFen.Core.Common.Common.CheckDsIsNull(contents))
                {
                    // Returns the cached DataSet object itself, so changes made by a caller affect
                    // what later calls for the same key receive.
                    return contents;

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            // Returned when the guard fails or an exception is logged: a new DataSet with no
            // tables.
            return newPolicyNo;
        }

    }
}
