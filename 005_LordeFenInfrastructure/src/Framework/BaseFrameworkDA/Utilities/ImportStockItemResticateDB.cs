/*
 * Imports stock items from a spreadsheet and provides the lookup data the import needs. Org,
 * location and user ids come from SecuritySession.UserProfile on every call. ImportClickValidate
 * takes the sheet as a DataTable and resolves each row's sub group, category, unit and dosage
 * titles to ids through the lookup methods. It appends every problem to one message string. Only
 * when that string stays empty are the rows bulk-copied into [sIp].[tTempStockItemImport] and
 * [sIp].[pImportStockIemBluck] run, after which DeleteTempStockItemImport clears the temp rows.
 * Errors are logged through Serilog and turned into empty results, except where
 * ImportClickValidate reads the first input table before its try block.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities
{
    /// <summary>
    /// Holds no per-user state: each method reads the session profile again, and the only field is
    /// the connection settings.
    /// </summary>
    public class ImportStockItemResticateDB
    {
        /// <summary>
        /// Connection settings from configuration. Every clConn built by clConnObj gets this same
        /// object, as do the CommonMasterDB and ItemSubGroupDB instances created below.
        /// </summary>
        IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Builds a new clConn on every read, so a query and the GetSqlParam calls that build its
        /// parameters each use their own instance.
        /// </summary>
        clConn clConnObj { get { return new clConn(this.strConnectionString); } }
        /// <summary>
        /// Keeps the connection settings for clConnObj and the helper DB classes built in later
        /// methods.
        /// </summary>
        public ImportStockItemResticateDB(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context)
        {
            this.strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Holds one sheet row with every cell as text. The property order, Code through
        /// IsIssueInSingleUnit, is the same as the cell positions 0 to 16 that ImportClickValidate
        /// reads. Flags such as IsDrug or IsBatch are judged there from text like YES, Y or 1, and
        /// DrawSize or DrugDosageQty from decimal text.
        /// </summary>
        public class ImportStockItemResticate
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public string SubGroup { get; set; }
            public string StockItemCategory { get; set; }
            public string IssueUOM { get; set; }
            public string IsDrug { get; set; }
            public string PatentDrugName { get; set; }
            public string Remark { get; set; }
            public string AllowDirectIssue { get; set; }
            public string NotInStore { get; set; }
            public string FirstAid { get; set; }
            public string DrawSize { get; set; }
            public string DrugDosageQty { get; set; }
            public string DrugDosageFrequency { get; set; }
            public string DrugDosageSchedule { get; set; }
            public string IsBatch { get; set; }
            public string IsIssueInSingleUnit { get; set; }
        }
        /// <summary>
        /// Pairs a main group id with a list of parsed rows. ImportClickValidate takes the main
        /// group separately as MainGroupId and uses it to limit sub group lookups.
        /// </summary>
        public class ImportStockItemResticateList
        {
            public int MainGroupId { get; set; }
            public List<ImportStockItemResticate> ImportStockItemResticatesDetail { get; set; }
        }
        /// <summary>
        /// Returns id/title pairs for the non-obsolete main groups of the user's org, sorted by
        /// title. On failure the error is logged and an empty list comes back, so a caller cannot
        /// tell a failure from an org with no groups.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadMainGroupDropDownList()
        {
            List<CommonIDTitle<int, string>> commonIDTitle = new();
            try
            {
                string strquery = @"select Id,Title from sIp.tItemMainGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId  order by Title";
                var lst = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(strquery, CommandType.Text,
                    new SqlParameter[]
                    {                        
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    }).ConfigureAwait(false);
                // The result is copied into a List so it matches the return type whatever
                // enumerable ExecuteSQLAsync yields.
                commonIDTitle = lst.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonIDTitle;
        }
        /// <summary>
        /// Returns category id/title rows for the user's org. Like the other loaders, a failure
        /// yields a DataSet with no tables. A caller that then reads Tables[0], as
        /// ImportClickValidate does, throws at that point and ends in its own catch.
        /// </summary>
        public async Task<DataSet> LoadStockItemCategoryList()
        {
            DataSet ds = new DataSet();
            try
            {
                string strquery = @"select Id,Title from sIp.tStockItemCategoryMaster where OrgId = @rOrgId";
                ds = await clConnObj.getDataSetAsync(strquery, CommandType.Text, new SqlParameter[]
                    {                        
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns stock unit id/title rows for the user's org. ImportClickValidate matches the
        /// sheet's issue UOM column against these titles.
        /// </summary>
        public async Task<DataSet> LoadStockUomList()
        {
            DataSet ds = new DataSet();
            try
            {
                string strquery = @"select Id,Title from sFinanceCommon.tStockUomMaster where OrgId = @rOrgId";
                ds = await clConnObj.getDataSetAsync(strquery, CommandType.Text, new SqlParameter[]
                    {                        
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
   
        /// <summary>
        /// Returns drug instruction id/title rows for the user's org. In the code shown it only
        /// feeds ReturnListOfDataSets, because the import writes DrugInstructionId as 0 rather than
        /// looking it up.
        /// </summary>
        public async Task<DataSet> LoadDrugInstruction()
        {
            DataSet ds = new DataSet();
            try
            {
                string strquery = @"select Id,Title from sExamination.tDrugInstructionMaster where OrgId = @rOrgId";
                ds = await clConnObj.getDataSetAsync(strquery, CommandType.Text, new SqlParameter[]
                    {                        
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns non-obsolete drug schedules. Unlike the org-scoped loaders, this query has no
        /// OrgId filter, so every organisation gets the same rows.
        /// </summary>
        public async Task<DataSet> LoadDrugSchedule()
        {
            DataSet ds = new DataSet();
            try
            {
                string strquery = @"select id,Title from sIp.tDrugScheduleMaster where IsObsolete = @rIsObsolete";
                ds = await clConnObj.getDataSetAsync(strquery, CommandType.Text, new SqlParameter[]
                    {                        
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns non-obsolete dosage frequencies, also without an org filter. ImportClickValidate
        /// matches sheet column 13 against these titles.
        /// </summary>
        public async Task<DataSet> LoadDrugDosageFrequency()
        {
            DataSet ds = new DataSet();
            try
            {
                string strquery = @"select id,Title from sIp.tDrugDosageFrequencyMaster where IsObsolete = @rIsObsolete";
                ds = await clConnObj.getDataSetAsync(strquery, CommandType.Text, new SqlParameter[]
                    {                        
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Runs [sIp].[pGetMaxId] for the user's org. ImportClickValidate reads the first cell of
        /// the first table as the highest existing id and numbers new rows upward from it. The org
        /// id is sent as BigInt here, while the other queries send it as Int.
        /// </summary>
        public async Task<DataSet> GetMaxId()
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync(@"sIp.[pGetMaxId]", CommandType.StoredProcedure, new SqlParameter[]
                {                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns, in ColumnIndex order, the field names registered under 'ImportStockResticate',
        /// leaving out AllowDirectIssue.
        /// </summary>
        public async Task<DataSet> GetImportField()
        {
            DataSet ds = new DataSet();
            try
            {
                string strquery = @"select FieldName from [sCommon].[tImportFieldMaster] where FieldName NOT IN ('AllowDirectIssue')  and FunctionalityName=@rFunctionalityName order by ColumnIndex";
                ds = await clConnObj.getDataSetAsync(strquery, CommandType.Text, new SqlParameter[]
                {
                        clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.NVarChar, "ImportStockResticate"),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Counts the items at the user's location whose code equals the given code or whose title
        /// equals the given title. The count is in the first cell of the first table. Both inputs
        /// go through UndoReplace first, so 'A&amp;amp;B' is searched as 'A&amp;B'.
        /// </summary>
        public async Task<DataSet> GetStockItem(string SearchByCode, string SearchByTitle)
        {
            DataSet SList = new DataSet();
            try
            {
                // An empty or null search value is sent as '', and ISNULL also turns a null into
                // ''. So when one side is empty, the count also includes items whose code or title
                // is exactly ''.
                string strQuery = @"Select count(*) from sIp.tStockItemMaster where (Code = ISNULL(@rCode,'') or Title = ISNULL(@rTitle,'')) AND LocationId=@rLocationId";
                SList = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, new SqlParameter[]
                {
                       !string.IsNullOrEmpty(SearchByCode) ? clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, UndoReplace(SearchByCode)) :
                       clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ""),
                       !string.IsNullOrEmpty(SearchByTitle) ? clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, UndoReplace(SearchByTitle)) :
                       clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ""),
                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return SList;
        }
        /// <summary>
        /// Returns the sub groups of one main group within the user's org. ImportClickValidate
        /// calls this for every sheet row, with the same MainGroupId each time.
        /// </summary>
        public async Task<DataSet> GetItemSubGroup(int MainGroupId)
        {
            DataSet ds = new DataSet();
            try
            {
                string strQuery = @"select Id,Title from sIp.tItemSubGroupMaster where OrgId = @rOrgId and ItemMainGroupId=@rItemMainGroupId";
                ds = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, new SqlParameter[]
                {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int, MainGroupId.ToString())
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns the code and title of every item at the user's location, wrapped as the single
        /// element of a list. On failure the list is empty rather than holding an empty DataSet.
        /// </summary>
        public async Task<List<DataSet>> GetMasterData()
        {
            List<DataSet> dslist = new List<DataSet>();
            try
            {
                string strQuery = @"Select Code,Title from sIp.tStockItemMaster where LocationId=@rLocationId";
                DataSet SList = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, new SqlParameter[]
                {
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                });
                dslist.Add(SList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dslist;
        }
        /// <summary>
        /// Runs [sIp].[pDeleteStockItemtemptable] for the current org and user, the same call
        /// DeleteTempStockItemImport makes. It runs synchronously, and failures are only logged.
        /// </summary>
        public void ImportValidateClicked()
        {
            try
            {
                clConnObj.ExecuteNonQuerySQL(@"[sIp].[pDeleteStockItemtemptable]", new SqlParameter[]
                                {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Gathers lookup data in a fixed order: category, unit, drug instruction, schedule,
        /// frequency, max id. Callers reach them by index 0 to 5. Each loader catches its own
        /// errors, so the list still has six entries when a query fails; the failed entry is a
        /// DataSet with no tables.
        /// </summary>
        public async Task< List<DataSet>> ReturnListOfDataSets()
        {
            List<DataSet> test = new List<DataSet>();
            try
            {
                DataSet ds = await LoadStockItemCategoryList();
                test.Add(ds);
                ds = null;
                ds = await LoadStockUomList();
                test.Add(ds);
                ds = null;
                ds = await LoadDrugInstruction();
                test.Add(ds);
                ds = null;
                ds = await LoadDrugSchedule();
                test.Add(ds);
                ds = null;
                ds = await LoadDrugDosageFrequency();
                test.Add(ds);
                ds = null;
                ds = await GetMaxId();
                test.Add(ds);
                ds = null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return test;
        }
        /// <summary>
        /// HTML-decodes a search value for GetStockItem. A literal 'amp;' is removed wherever it
        /// appears, not only after '&amp;', so 'Clamp;' becomes 'Cl'.
        /// </summary>
        private string UndoReplace(string str)
        {
            str = str.Replace("&amp;", "&");
            // Each replacement is applied to the whole string before the next one runs. The last
            // step removes any "amp;" left over from double-encoded text. Example: "&amp;amp;"
            // becomes "&amp;" after the first step and "&" after the last.
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            str = str.Replace("amp;", "");
            return str;
        }
        /// <summary>
        /// Validates every sheet row, fills in ids and defaults, and saves only when no row has a
        /// problem. The result dictionary has one of these keys: '-2' for no rows, 'InValidMessage'
        /// with the joined messages, 'Success' with the filled table, '-3', or a status code
        /// together with 'DataIssue'. The bulk copy uses ConnectionString, and MainGroupId limits
        /// the sub group lookup and is passed to the import procedure.
        /// </summary>
        public async Task<Dictionary<string, dynamic>> ImportClickValidate(DataSet dtExcelData, IOptions<ConnectionStrings> ConnectionString, int MainGroupId, bool IsNotInStore)
        {
            var Validate = "";
            DataSet ds = new DataSet();
            // This line is outside the try, so a null DataSet or one with no tables throws to the
            // caller instead of producing a dictionary. The table is changed in place: columns are
            // added and cells overwritten, and this same table is what 'Success' returns.
            var dio = dtExcelData.Tables[0];
            Dictionary<string, dynamic> obj = new Dictionary<string, dynamic>();
            try
            {

                // An empty result from GetMaxId makes Rows[0] throw. The catch then returns an
                // empty dictionary, and the temp table is not cleared.
                var Maxidset = await GetMaxId();
                // Convert.ToInt32 throws on a DBNull cell or a value beyond int range, which also
                // ends in the catch.
                int Id = Convert.ToInt32(Maxidset.Tables[0].Rows[0][0]);

                // These columns hold the ids and defaults that the bulk copy maps to the temp
                // table. Adding a name that already exists throws, so the same table cannot be
                // passed in twice. The id column is added as 'ID' but written and mapped as 'Id'.
                // A DataRow name lookup falls back to a case-insensitive match, so the row writes
                // reach this column.
                dio.Columns.Add("ID", typeof(int));
                dio.Columns.Add("ItemSubGroupId", typeof(long));
                dio.Columns.Add("StockItemCategoryId", typeof(int));
                dio.Columns.Add("IssueStockUomId", typeof(int));
                dio.Columns.Add("DrugDosageFrequencyId", typeof(int));
                dio.Columns.Add("DrugDosageScheduleId", typeof(int));
                dio.Columns.Add("CreatedUserId", typeof(long));
                dio.Columns.Add("CreatedDateTime", typeof(DateTime));
                dio.Columns.Add("UpdatedUserId", typeof(long));
                dio.Columns.Add("UpdatedDateTime", typeof(DateTime));
                dio.Columns.Add("IsObsolete", typeof(bool));
                dio.Columns.Add("SafetyStock", typeof(decimal));
                dio.Columns.Add("VendorID", typeof(int));
                dio.Columns.Add("IsBatchWiseTracking", typeof(bool));
                dio.Columns.Add("OrgId", typeof(int));
                dio.Columns.Add("TaxGroupId", typeof(int));
                dio.Columns.Add("LocationId", typeof(int));
                dio.Columns.Add("Reminder", typeof(string));
                dio.Columns.Add("IsBlockedForIssue", typeof(bool));
                dio.Columns.Add("IsPsychotropic", typeof(bool));
                dio.Columns.Add("IsDangerousDrug", typeof(bool));
                dio.Columns.Add("IsPoison", typeof(bool));
                dio.Columns.Add("BinId", typeof(int));
                dio.Columns.Add("StandardDose", typeof(string));
                dio.Columns.Add("DrugInstructionId", typeof(int));
                dio.Columns.Add("IsAllowDirectIssue", typeof(bool));
                dio.Columns.Add("IsCritical", typeof(bool));

                // A table with no rows returns '-2' straight away, before
                // DeleteTempStockItemImport runs.
                if (dio.Rows.Count > 0)
                {
                    // rowCnt is incremented before each row is checked, so the first data row is
                    // reported as Line No 2 and the fifth as Line No 6.
                    int rowCnt = 1;

                    for (int i = 0; i < dio.Rows.Count; i++)
                    {
                        rowCnt++;

                        // DBNull cells become '' through ToString. A row whose first five cells
                        // are empty or whitespace counts as blank.
                        if (dio.Rows[i][0].ToString().Trim() == "" && dio.Rows[i][1].ToString().Trim() == "" && dio.Rows[i][2].ToString().Trim() == "" && dio.Rows[i][3].ToString().Trim() == "" && dio.Rows[i][4].ToString().Trim() == "")
                        {

                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + (rowCnt).ToString() + " Please Enter Proper Value.";
                            }
                            else
                            {
                                Validate = " Line No  " + (rowCnt).ToString() + " Please Enter Proper Value.";
                            }
                            // The break stops at the first blank row, so later rows are neither
                            // numbered nor checked. Validate is now non-empty, so nothing is saved
                            // even if the earlier rows were valid.
                            break;
                        }

                        // Ids continue upward from the value returned by GetMaxId, one per row.
                        // Example: a max of 120 gives rows Ids 121, 122, 123. When the max is 0,
                        // ids start at 1.
                        if (Id >= 0)
                        {
                            dio.Rows[i]["Id"] = Id + 1;
                            Id = Id + 1;
                        }
                        // Code is required, and its length is measured on the untrimmed text.
                        // 'ABCDEFGHIJ ' with a trailing space is 11 characters and is rejected.
                        if (dio.Rows[i][0].ToString().Trim() != "" && dio.Rows[i][0].ToString().Trim() != null)
                        {
                            if (dio.Rows[i][0].ToString().Length > 10)
                            {

                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + (rowCnt).ToString() + " You cannot Enter Code More then 10 character.";
                                }
                                else
                                {
                                    Validate = " Line No  " + (rowCnt).ToString() + " You cannot Enter Code More then 10 character.";
                                }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + (rowCnt).ToString() + " Code Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + (rowCnt).ToString() + " Code Cannot be blank.";
                            }
                        }

                        // Name follows the same rule with a 100-character limit, also measured
                        // before trimming.
                        if (dio.Rows[i][1].ToString().Trim() != "" && dio.Rows[i][1].ToString().Trim() != null)
                        {
                            if (dio.Rows[i][1].ToString().Length > 100)
                            {

                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + (rowCnt).ToString() + "You cannot Enter Name More then 100 character.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + (rowCnt).ToString() + " You cannot Enter Name More then 100 character.";
                                }
                            }
                        }
                        else
                        {

                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + (rowCnt).ToString() + " Name Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + (rowCnt).ToString() + " Name Cannot be blank.";
                            }
                        }

                        // The sub group text is required and limited to 100 characters. The lookup
                        // below runs even when the cell is blank.
                        if (dio.Rows[i][2].ToString().Trim() != "" && dio.Rows[i][2].ToString().Trim() != null)
                        {
                            if (dio.Rows[i][2].ToString().Length > 100)
                            {

                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br>  Line No  " + (rowCnt).ToString() + "You cannot Enter Sub Group  More then 100 character.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + (rowCnt).ToString() + " You cannot Enter Sub Group More then 100 character.";
                                }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + " Sub Group Cannot be blank.";
                            }
                            else
                            {
                                Validate = "  Line No  " + (rowCnt).ToString() + " Sub Group Cannot be blank.";
                            }
                        }

                        //Item Subgroup validation
                        var ItemSubGroupDatset = await GetItemSubGroup(MainGroupId);

                        // The sub group list is loaded again for every row. The cell is
                        // HTML-decoded and each single quote doubled to fit the Select filter
                        // syntax, so 'Baby's' becomes Title = 'Baby''s'. How Select compares case
                        // follows the table's CaseSensitive setting.
                        DataRow[] ItemSubGroupRow = ItemSubGroupDatset.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar(dio.Rows[i][2].ToString().Trim()).Replace("'", "''") + "'");
                        if (ItemSubGroupRow.Length > 0)
                        {
                            // Only the first match is used. It must equal the cell once both are
                            // decoded and upper-cased, or the row gets 'Sub Group Cannot be
                            // found.' A blank cell, already reported above, usually gets this
                            // message too.
                            if (ReplaceReverseSpecialChar(dio.Rows[i][2].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(ItemSubGroupRow[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + " Sub Group Cannot be found.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + (rowCnt).ToString() + " Sub Group Cannot be found.";
                                }
                            }
                            else
                            {
                                // The id text is converted to the column's long type when stored.
                                dio.Rows[i]["ItemSubGroupId"] = ItemSubGroupRow[0].ItemArray[0].ToString();
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + " Sub Group Cannot be found.";
                            }
                            else
                            {
                                Validate = "  Line No  " + (rowCnt).ToString() + " Sub Group Cannot be found.";
                            }
                        }
                        // Audit user ids come from the session. The text is converted back to long
                        // by the column.
                        dio.Rows[i]["CreatedUserId"] = SecuritySession.UserProfile.UserId.ToString();
                        // The date is stored directly in the DateTime column. Only the date is
                        // kept, with no time of day.
                        dio.Rows[i]["CreatedDateTime"] = DateTime.Today;
                        dio.Rows[i]["UpdatedUserId"] = SecuritySession.UserProfile.UserId.ToString();
                        dio.Rows[i]["UpdatedDateTime"] = DateTime.Today;
                        // Every row gets the same fixed defaults: not obsolete, zero safety stock
                        // and no vendor.
                        dio.Rows[i]["IsObsolete"] = false;
                        dio.Rows[i]["SafetyStock"] = 0;
                        dio.Rows[i]["VendorID"] = DBNull.Value;
                        // Batch flag, column 15. 'YES' in any case, '1' or 'Y' gives true;
                        // anything else, blank included, gives false. The Y test here is exact, so
                        // a lower-case 'y' gives false, while columns 9, 10 and 16 upper-case the
                        // value first. Values are not trimmed, so ' 1' also gives false.
                        if (dio.Rows[i][15].ToString().Trim() != null && dio.Rows[i][15].ToString().Trim() != "")
                        {
                            if (dio.Rows[i][15].ToString().ToUpper() == "YES" || dio.Rows[i][15].ToString() == "1" || dio.Rows[i][15].ToString() == "Y")
                            {


                                dio.Rows[i]["IsBatchWiseTracking"] = true;
                            }
                            else if (dio.Rows[i][15].ToString().ToUpper() == "NO" || dio.Rows[i][15].ToString() == "0" || dio.Rows[i][15].ToString() == "N")
                            {
                                dio.Rows[i]["IsBatchWiseTracking"] = false;
                            }
                            else
                            {
                                dio.Rows[i]["IsBatchWiseTracking"] = false;
                            }
                        }
                        else
                        {
                            dio.Rows[i]["IsBatchWiseTracking"] = false;
                        }

                        // Org and location come from the session and match the ids later passed to
                        // the import procedure.
                        dio.Rows[i]["OrgId"] = SecuritySession.UserProfile.OrgId;
                        dio.Rows[i]["TaxGroupId"] = 0;
                        dio.Rows[i]["LocationId"] = SecuritySession.UserProfile.LocationId;
                        dio.Rows[i]["Reminder"] = DBNull.Value;
                        dio.Rows[i]["IsBlockedForIssue"] = false;
                        dio.Rows[i]["IsPsychotropic"] = false;
                        dio.Rows[i]["IsDangerousDrug"] = false;
                        dio.Rows[i]["IsPoison"] = false;
                        // The text '0' is converted to int by the BinId column. Tax group, bin and
                        // the restriction flags all start at zero or false for every row.
                        dio.Rows[i]["BinId"] = "0";
                        dio.Rows[i]["StandardDose"] = DBNull.Value;
                        dio.Rows[i]["IsAllowDirectIssue"] = false;
                        dio.Rows[i]["IsCritical"] = false;

                        //Validate Item Category
                        if (dio.Rows[i][3].ToString().Trim() != "" && dio.Rows[i][3].ToString().Trim() != null)
                        {
                            // Category is optional. A blank cell adds no message and leaves
                            // StockItemCategoryId as DBNull. The category list is read again for
                            // each row that has a value.
                            var ItemCategoryDatset = await LoadStockItemCategoryList();
                            // Before matching, the cell is decoded, and both the '&#160;' entity
                            // and the U+00A0 character become ordinary spaces. Text pasted with
                            // non-breaking spaces therefore still finds its category.
                            DataRow[] ItemCategoryRow = ItemCategoryDatset.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar(dio.Rows[i][3].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")).Replace("'", "''") + "'");
                            if (ItemCategoryRow.Length > 0)
                            {
                                // Both sides get the same decoding, space replacement and
                                // upper-casing before this comparison decides the match.
                                if (ReplaceReverseSpecialChar(dio.Rows[i][3].ToString().Trim()).ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " ") != ReplaceReverseSpecialChar(ItemCategoryRow[0].ItemArray[1].ToString().Trim()).ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " "))
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + " Item Category Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + (rowCnt).ToString() + " Item Category Cannot be found.";
                                    }
                                }
                                else
                                {
                                    // The id text is converted to the column's int type when
                                    // stored.
                                    dio.Rows[i]["StockItemCategoryId"] = ItemCategoryRow[0].ItemArray[0].ToString();
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + " Item Category Cannot be found.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + (rowCnt).ToString() + " Item Category Cannot be found.";
                                }
                            }
                        }

                        //Validate Issue UOM
                        if (dio.Rows[i][4].ToString().Trim() != "" && dio.Rows[i][4].ToString().Trim() != null)
                        {
                            // The issue unit is required, and the unit list is read again for each
                            // row that has one.
                            var IssueUMO = await LoadStockUomList();
                            DataRow[] IssueRow = IssueUMO.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar(dio.Rows[i][4].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")).Replace("'", "''") + "'");
                            if (IssueRow.Length > 0)
                            {
                                // The match found by Select must also equal the cell after both
                                // are decoded and upper-cased. Otherwise the row is reported as
                                // not found.
                                if (ReplaceReverseSpecialChar(dio.Rows[i][4].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(IssueRow[0].ItemArray[1].ToString().Trim()).ToUpper())
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + " Issue UMO Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + (rowCnt).ToString() + " Issue UMO Cannot be found.";
                                    }
                                }
                                else
                                {
                                    dio.Rows[i]["IssueStockUomId"] = IssueRow[0].ItemArray[0].ToString();
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + " Issue UMO Cannot be found.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + (rowCnt).ToString() + " Issue UMO Cannot be found.";
                                }
                            }
                        }
                        else
                        {
                            // A blank issue unit is always an error, unlike the optional category.
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + " Issue UOM Cannot be blank.";
                            }
                            else
                            {
                                Validate = "  Line No  " + (rowCnt).ToString() + " Issue UOM Cannot be blank.";
                            }
                        }

                        // Drug flag, column 5. YES/1/Y gives true and NO/0/N gives false, each
                        // with DrugInstructionId 0. Any other text leaves the cell as typed and
                        // DrugInstructionId as DBNull.
                        if (dio.Rows[i][5].ToString().Trim() != null && dio.Rows[i][5].ToString().Trim() != "")
                        {
                            if (dio.Rows[i][5].ToString().ToUpper() == "YES" || dio.Rows[i][5].ToString() == "1" || dio.Rows[i][5].ToString() == "Y")
                            {
                                dio.Rows[i]["IsDrug"] = true;
                                dio.Rows[i]["DrugInstructionId"] = 0;
                            }
                            else if (dio.Rows[i][5].ToString().ToUpper() == "NO" || dio.Rows[i][5].ToString() == "0" || dio.Rows[i][5].ToString() == "N")
                            {
                                dio.Rows[i]["IsDrug"] = false;
                                dio.Rows[i]["DrugInstructionId"] = 0;


                            }
                        }
                        else
                        {
                            // A blank drug cell defaults to true, while the other flags default to
                            // false when blank.
                            dio.Rows[i]["IsDrug"] = true;
                            dio.Rows[i]["DrugInstructionId"] = 0;
                        }
                        // A blank patent drug name is stored as DBNull rather than as empty text.
                        if (dio.Rows[i][6].ToString().Trim() == "" || dio.Rows[i][6].ToString().Trim() == null)
                        {
                            dio.Rows[i]["PatentDrugName"] = DBNull.Value;
                        }

                        // Not-in-store flag, column 9. It is read only when the caller passes
                        // IsNotInStore as true; otherwise every row gets false whatever the sheet
                        // says. Here a lower-case 'y' counts, because the value is upper-cased
                        // first.
                        if (dio.Rows[i][9].ToString().Trim() != null && dio.Rows[i][9].ToString().Trim() != "" && IsNotInStore == true)
                        {
                            if (dio.Rows[i][9].ToString().ToUpper() == "YES" || dio.Rows[i][9].ToString() == "1" || dio.Rows[i][9].ToString().ToUpper() == "Y")
                            {
                                dio.Rows[i]["NotInStore"] = true;
                            }

                            else if (dio.Rows[i][9].ToString().ToUpper() == "NO" || dio.Rows[i][9].ToString() == "0" || dio.Rows[i][9].ToString().ToUpper() == "N")
                            {
                                dio.Rows[i]["NotInStore"] = false;
                            }
                            else
                            {
                                dio.Rows[i]["NotInStore"] = false;
                            }
                        }
                        else
                        {
                            dio.Rows[i]["NotInStore"] = false;
                        }

                        // First aid flag, column 10. Same values as column 9, but it is always
                        // read.
                        if (dio.Rows[i][10].ToString().Trim() != null && dio.Rows[i][10].ToString().Trim() != "")
                        {
                            if (dio.Rows[i][10].ToString().ToUpper() == "YES" || dio.Rows[i][10].ToString() == "1" || dio.Rows[i][10].ToString().ToUpper() == "Y")
                            {
                                dio.Rows[i]["FirstAid"] = true;
                            }

                            else if (dio.Rows[i][10].ToString().ToUpper() == "NO" || dio.Rows[i][10].ToString() == "0" || dio.Rows[i][10].ToString().ToUpper() == "N")
                            {
                                dio.Rows[i]["FirstAid"] = false;
                            }
                            else
                            {
                                dio.Rows[i]["FirstAid"] = false;
                            }
                        }
                        else
                        {
                            dio.Rows[i]["FirstAid"] = false;
                        }
                        // DrawSize, column 11, must parse as a decimal in the current culture, so
                        // '2.5' passes where '.' is the decimal mark. Valid text is left as it is
                        // for the bulk copy to convert, and a blank becomes 0.
                        if (dio.Rows[i][11].ToString().Trim() != "" && dio.Rows[i][11].ToString().Trim() != null)
                        {
                            if (!decimal.TryParse(dio.Rows[i][11].ToString(), out _))
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + " DrawSize must be int or decimal.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + (rowCnt).ToString() + " DrawSize must be int or decimal.";
                                }
                            }
                        }
                        else
                        {
                            dio.Rows[i]["DrawSize"] = 0;
                        }
                        // Dosage quantity, column 12, uses the same decimal rule and blank default
                        // as DrawSize.
                        if (dio.Rows[i][12].ToString().Trim() != "" && dio.Rows[i][12].ToString().Trim() != null)
                        {
                            if (!decimal.TryParse(dio.Rows[i][12].ToString(), out _))
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + " DrugDosageQty must be int or decimal.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + (rowCnt).ToString() + " DrugDosageQty must be int or decimal.";
                                }
                            }
                        }
                        else
                        {
                            dio.Rows[i]["DrugDosageQty"] = 0;
                        }
                        // Dosage frequency, column 13, is optional. A blank cell leaves
                        // DrugDosageFrequencyId as DBNull and adds no message.
                        if (dio.Rows[i][13].ToString().Trim() != "" && dio.Rows[i][13].ToString().Trim() != null)
                        {
                            var DrugDosageFrequency = await LoadDrugDosageFrequency();
                            // This lookup does not HTML-decode the cell, so '&amp;' stays literal.
                            // It only replaces non-breaking spaces and doubles quotes for the
                            // filter.
                            DataRow[] DrugDosageFrequencyRow = DrugDosageFrequency.Tables[0].Select("Title = '" + dio.Rows[i][13].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'");
                            if (DrugDosageFrequencyRow.Length > 0)
                            {
                                if (dio.Rows[i][13].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " ") != DrugDosageFrequencyRow[0].ItemArray[1].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " "))
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + "Drug Dosage Frequency Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + (rowCnt).ToString() + " Drug Dosage Frequency Cannot be found.";
                                    }
                                }
                                else
                                {
                                    dio.Rows[i]["DrugDosageFrequencyId"] = DrugDosageFrequencyRow[0].ItemArray[0].ToString();
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + "Drug Dosage Frequency Cannot be found.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + (rowCnt).ToString() + " Drug Dosage Frequency Cannot be found.";
                                }
                            }
                        }
                        // Dosage schedule, column 14, uses the same optional lookup against the
                        // non-obsolete schedule list.
                        if (dio.Rows[i][14].ToString().Trim() != "" && dio.Rows[i][14].ToString().Trim() != null)
                        {
                            var DrugDosageSchedule = await LoadDrugSchedule();
                            DataRow[] DrugDosageScheduleRow = DrugDosageSchedule.Tables[0].Select("Title = '" + dio.Rows[i][14].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'");
                            if (DrugDosageScheduleRow.Length > 0)
                            {
                                if (dio.Rows[i][14].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " ") != DrugDosageScheduleRow[0].ItemArray[1].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " "))
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + "Drug Dosage Schedule Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + (rowCnt).ToString() + " Drug Dosage Schedule Cannot be found.";
                                    }
                                }
                                else
                                {
                                    dio.Rows[i]["DrugDosageScheduleId"] = DrugDosageScheduleRow[0].ItemArray[0].ToString();
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + (rowCnt).ToString() + "Drug Dosage Schedule Cannot be found.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + (rowCnt).ToString() + " Drug Dosage Schedule Cannot be found.";
                                }
                            }
                        }
                        // Single-unit issue flag, column 16. YES/1/Y in any case gives true;
                        // anything else, blank included, gives false.
                        if (dio.Rows[i][16].ToString().Trim() != null && dio.Rows[i][16].ToString().Trim() != "")
                        {
                            if (dio.Rows[i][16].ToString().ToUpper() == "YES" || dio.Rows[i][16].ToString() == "1" || dio.Rows[i][16].ToString().ToUpper() == "Y")
                            {
                                dio.Rows[i]["IsIssueInSingleUnit"] = true;
                            }

                            else if (dio.Rows[i][16].ToString().ToUpper() == "NO" || dio.Rows[i][16].ToString() == "0" || dio.Rows[i][16].ToString().ToUpper() == "N")
                            {
                                dio.Rows[i]["IsIssueInSingleUnit"] = false;
                            }
                            else
                            {
                                dio.Rows[i]["IsIssueInSingleUnit"] = false;
                            }
                        }
                        else
                        {
                            dio.Rows[i]["IsIssueInSingleUnit"] = false;
                        }

                    }
                }
                else
                {
                    // With no rows the method answers '-2' and returns before the temp table is
                    // cleared.
                    obj.Add("-2", "No Record Found");
                    return obj;
                }
                // A single message from any row blocks the whole save. Rows are never saved one at
                // a time.
                if (string.IsNullOrEmpty(Validate))
                {
                    if (dio.Rows.Count > 0)
                    {
                        // The bulk copy builds its own connection from the ConnectionString
                        // argument, not from the instance's settings.
                        using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(ConnectionString.Value.DefaultConnection))
                        {

                            // Rows go into the temp table first, and the procedure below works
                            // from there.
                            sqlBulkCopy.DestinationTableName = "[sIp].[tTempStockItemImport]";
                            // With explicit mappings, only the listed columns are copied. Text
                            // columns such as SubGroup, StockItemCategory and IssueUOM are left
                            // out; their resolved ids are copied instead. The first name is the
                            // DataTable column and the second is the temp-table column.
                            sqlBulkCopy.ColumnMappings.Add("Id", "Id".Trim());
                            sqlBulkCopy.ColumnMappings.Add("Code", "Code".Trim().Replace("\u00A0", "").Replace("&nbsp", " "));
                            // The source column 'Name' goes to the destination column 'Title'. The
                            // Trim and Replace calls leave these literal names as written.
                            sqlBulkCopy.ColumnMappings.Add("Name", "Title".Trim().Replace("\u00A0", "").Replace("&nbsp", " "));
                            sqlBulkCopy.ColumnMappings.Add("CreatedUserId", "CreatedUserId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("CreatedDateTime", "CreatedDateTime".Trim());
                            sqlBulkCopy.ColumnMappings.Add("UpdatedUserId", "UpdatedUserId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("UpdatedDateTime", "UpdatedDateTime".Trim());
                            sqlBulkCopy.ColumnMappings.Add("StockItemCategoryId", "StockItemCategoryId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("IsBatchWiseTracking", "IsBatchWiseTracking".Trim());
                            sqlBulkCopy.ColumnMappings.Add("IssueStockUomId", "IssueStockUomId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("ItemSubGroupId", "ItemSubGroupId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("SafetyStock", "SafetyStock".Trim());
                            sqlBulkCopy.ColumnMappings.Add("VendorID", "VendorID".Trim());
                            sqlBulkCopy.ColumnMappings.Add("IsObsolete", "IsObsolete".Trim());
                            sqlBulkCopy.ColumnMappings.Add("DrugInstructionId", "DrugInstructionId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("OrgId", "OrgId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("TaxGroupId", "TaxGroupId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("LocationId", "LocationId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("Reminder", "Reminder".Trim());
                            sqlBulkCopy.ColumnMappings.Add("Remark", "Remark".Trim());
                            sqlBulkCopy.ColumnMappings.Add("IsDrug", "IsDrug".Trim());
                            sqlBulkCopy.ColumnMappings.Add("IsBlockedForIssue", "IsBlockedForIssue".Trim());
                            // The two sides have different names here, as they do for FirstAid and
                            // DrugDosageQty. The destination names must stay exactly as written to
                            // match the temp table.
                            sqlBulkCopy.ColumnMappings.Add("NotInStore", "IsNotInStore".Trim());
                            sqlBulkCopy.ColumnMappings.Add("IsAllowDirectIssue", "IsAllowDirectIssue".Trim());
                            sqlBulkCopy.ColumnMappings.Add("PatentDrugName", "PatentDrugName".Trim());

                            sqlBulkCopy.ColumnMappings.Add("IsPsychotropic", "IsPsychotropic".Trim());
                            sqlBulkCopy.ColumnMappings.Add("IsCritical", "IsCritical".Trim());
                            sqlBulkCopy.ColumnMappings.Add("IsDangerousDrug", "IsDangerousDrug".Trim());
                            sqlBulkCopy.ColumnMappings.Add("IsPoison", "IsPoison".Trim());
                            sqlBulkCopy.ColumnMappings.Add("FirstAid", "IsFirstAdd".Trim());
                            sqlBulkCopy.ColumnMappings.Add("BinId", "BinId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("StandardDose", "StandardDose".Trim());
                            sqlBulkCopy.ColumnMappings.Add("DrawSize", "DrawSize".Trim());
                            sqlBulkCopy.ColumnMappings.Add("DrugDosageQty", "DurgDosageQty".Trim());
                            sqlBulkCopy.ColumnMappings.Add("DrugDosageFrequencyId", "DrugDosageFrequencyId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("DrugDosageScheduleId", "DrugDosageScheduleId".Trim());
                            sqlBulkCopy.ColumnMappings.Add("IsIssueInSingleUnit", "IsIssueInSingleUnit".Trim());

                            // Rows are sent in batches of 10,000, so a 25,000-row sheet goes in
                            // three batches.
                            sqlBulkCopy.BatchSize = 10000;
                            // WriteToServer is synchronous, so the procedure below runs only after
                            // every row has been sent.
                            sqlBulkCopy.WriteToServer(dio);
                        }
                        // The procedure gets org, user, location and main group. Its first table
                        // has a status in the first cell and, in the duplicate cases, the
                        // offending text in the second.
                        DataTable di = (await this.clConnObj.getDataSetAsync(@"[sIp].[pImportStockIemBluck]", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                      {
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rMainGroup", System.Data.SqlDbType.Int, MainGroupId.ToString()),
                      })).Tables[0];
                        // An empty status table produces '-3'.
                        if (di.Rows.Count > 0)
                        {
                            // These checks are separate ifs. A listed code adds its own key, and
                            // the test further down then adds 'DataIssue' too, so -108 gives both
                            // '-108' and 'DataIssue'. A status that is not a number makes
                            // Convert.ToInt64 throw into the catch.
                            if (Convert.ToInt64(di.Rows[0][0].ToString()) == -1)
                            {
                                obj.Add("-1", "Data Save Some problem");
                            }
                            if (Convert.ToInt64(di.Rows[0][0].ToString()) == -108)
                            {
                                // The offending code is shown with non-breaking spaces turned into
                                // plain spaces.
                                obj.Add("-108", "Stock data duplicate code Found code Like " + di.Rows[0][1].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " "));
                            }
                            if (Convert.ToInt64(di.Rows[0][0].ToString()) == -101)
                            {
                                obj.Add("-101", "Stock data duplicate Item Found Item Name Like " + di.Rows[0][1].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " "));
                            }
                            if (Convert.ToInt64(di.Rows[0][0].ToString()) == -105)
                            {
                                obj.Add("-105", "Stock data duplicate code Found code Like " + di.Rows[0][1].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " "));
                            }
                            if (Convert.ToInt64(di.Rows[0][0].ToString()) == -106)
                            {
                                obj.Add("-106", "Stock data duplicate Item Found For Item Name like  " + di.Rows[0][1].ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " "));
                            }

                            // -201 and -301 have no message of their own and produce only
                            // 'DataIssue'. Any other status, 0 for example, counts as success and
                            // returns the filled input table.
                            if (Convert.ToInt64(di.Rows[0][0].ToString()) != -201 && Convert.ToInt64(di.Rows[0][0].ToString()) != -106 && Convert.ToInt64(di.Rows[0][0].ToString()) != -105 && Convert.ToInt64(di.Rows[0][0].ToString()) != -301 && Convert.ToInt64(di.Rows[0][0].ToString()) != -101 && Convert.ToInt64(di.Rows[0][0].ToString()) != -1 && Convert.ToInt64(di.Rows[0][0].ToString()) != -108)
                            {
                                obj.Add("Success", dio);
                            }
                            else
                            {
                                obj.Add("DataIssue", "Data Save Some problem");
                            }
                        }
                        else
                        {
                            obj.Add("-3", "Data Save Some problem");
                        }


                    }
                }
                else
                {
                    // The joined messages are returned under 'InValidMessage' for display. They
                    // contain '<br>' separators.
                    obj.Add("InValidMessage", Validate);
                }
                // Runs on both the invalid path and the save path, so the temp rows are removed
                // after the procedure has read them. It is skipped on the '-2' return and when an
                // exception reaches the catch.
                DeleteTempStockItemImport();
            }
            catch (Exception ex)
            {
                // The error is logged, and any keys already added are returned. A failure before
                // the first key leaves the dictionary empty.
                Log.Error(ex, ex.Message);
            }
            return obj;
        }
        /// <summary>
        /// Runs [sIp].[pDeleteStockItemtemptable] for the session org and user. Errors are logged
        /// and never thrown.
        /// </summary>
        public void DeleteTempStockItemImport()
        {
            try
            {
                clConnObj.ExecuteNonQuerySQL(@"[sIp].[pDeleteStockItemtemptable]", new SqlParameter[]
                            {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                            });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Loads a common master's details, then queries its entries for the user's org with
        /// MasterCode and MasterDescription set to '*'. Each entry's RemarkField becomes a row in a
        /// one-column 'Title' table. If the details are null or the query returns nothing, the
        /// DataSet has no tables.
        /// </summary>
        public async Task<DataSet> EptStockItemCatOREptIssueUOMClicked(CommonMaster Cmaster)
        {
            DataSet ds = new DataSet();
            try
            {
                CommonMasterDB CommonMasterService = new CommonMasterDB(strConnectionString);
                // Cmaster is reassigned to the loaded details, and the org and '*' values below
                // are set on that object.
                Cmaster = await CommonMasterService.GetMasterDetails(Cmaster);

                if (Cmaster is not null)
                {
                    Cmaster.OrgId = SecuritySession.UserProfile.OrgId;
                    Cmaster.MasterCode = "*";
                    Cmaster.MasterDescription = "*";
                    List<CommonMaster> masterlst = await CommonMasterService.BuildQuery(Cmaster);
                    if (masterlst is not null && masterlst.Count > 0)
                    {
                        DataTable dt = new DataTable();

                        dt.Columns.Add("Title");
                        foreach (var item in masterlst)
                        {
                            // Each entry contributes only its RemarkField to the exported list.
                            dt.Rows.Add(item.RemarkField);
                        }
                        ds.Tables.Add(dt);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Builds a two-column table, 'Name' and 'Item Main Group', from every available sub group.
        /// The table is added even when the list is empty, so callers get headers with no rows.
        /// </summary>
        public async Task<DataSet> ExportItemSubGroupClicked()
        {
            DataSet ds = new DataSet();
            try
            {
                var apisubgname = await GetAvailableItemSubGroup();
                DataTable dt = new DataTable();
                dt.Columns.Add("Name");
                dt.Columns.Add("Item Main Group");
                foreach (var item in apisubgname)
                {
                    dt.Rows.Add(item.Name, item.ItemMainGroupName);
                }
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Fetches the org's sub groups through ItemSubGroupDB using a request with Code and Name
        /// set to '*' and main group 0. On failure it logs the error and returns an empty list.
        /// </summary>
        public async Task<List<ItemSubGroup>> GetAvailableItemSubGroup()
        {
            List<ItemSubGroup> ItemSubGroup = new List<ItemSubGroup>();
            try
            {
                ItemSubGroup ItemSubGroupobjreq = new ItemSubGroup();
                ItemSubGroupobjreq.Code = "*";
                ItemSubGroupobjreq.Name = "*";
                ItemSubGroupobjreq.ItemMainGroupId = 0;
                ItemSubGroupDB itemSubGroupService = new ItemSubGroupDB(strConnectionString);
                ItemSubGroup = await itemSubGroupService.GetItemSubGroupList(SecuritySession.UserProfile.OrgId, ItemSubGroupobjreq, true);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ItemSubGroup;
        }
        /// <summary>
        /// Performs the same decoding as UndoReplace, for the sub group, category and unit lookups
        /// in ImportClickValidate.
        /// </summary>
        private string ReplaceReverseSpecialChar(string str)
        {
            // The order of the replacements matters. '&amp;' is decoded first, so '&amp;lt;'
            // becomes '&lt;' here and '<' two lines later.
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            // This mirrors UndoReplace. After the first line, any remaining "amp;" is stripped, so
            // "A&amp;amp;B" becomes "A&B".
            str = str.Replace("amp;", "");
            return str;
        }
    }
}
