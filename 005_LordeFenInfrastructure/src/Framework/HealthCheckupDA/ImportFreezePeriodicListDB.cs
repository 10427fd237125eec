/*
 * Provides data access for importing an uploaded spreadsheet of employees into health-checkup
 * rounds, along with the lookups and updates the import screen uses around it. Every query is
 * scoped to the organisation, and sometimes the user, held in SecuritySession.UserProfile.
 * ImportClickValidate is the central path. It loads the reference tables in one batch and checks
 * each sheet row against them in memory, filling in resolved ids and collecting line-numbered
 * messages. Only when no message was produced does it send the whole table as XML to a stored
 * procedure and then assign health packages for the round group. Apart from the location and round
 * dropdown loaders, the public methods log exceptions and return an empty or zero result instead
 * of throwing.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Http;
using LordeFen.SessionHelper;
using RestSharp;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Reflection.PortableExecutable;
using System.Xml.XPath;
using LordeFen.Infrastructure.Helper;
using System.Data.Common;
using LazyCache;

namespace LordeFen.Infrastructure.Framework.HealthCheckupDA
{
    /// <summary>
    /// Instances hold only the injected connection options; every database helper is built fresh
    /// from them on each access.
    /// </summary>
    public class ImportFreezePeriodicListDB
    {
        /// <summary>
        /// Connection options that are passed to every clConn and AssignHealthPackageDB this class
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each read of this property builds a new clConn. A single statement such as
        /// getDataSetAsync(..., GetSqlParam(...)) therefore touches several separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public ImportFreezePeriodicListDB(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context)
        {
            this.strConnectionString = strConnectionString!;
        }

        /// <summary>
        /// Builds a new AssignHealthPackageDB over the same connection options. It is used only
        /// after a successful import save.
        /// </summary>
        private AssignHealthPackageDB _AssignHealthPackageDB
        {
            get
            {
                return new AssignHealthPackageDB(strConnectionString);
            }
        }

        /// <summary>
        /// Reads the stored row counter for sExamination.tSetupEmployee in the session
        /// organisation. ISNULL turns a NULL counter into 0. If no counter row exists, the table
        /// comes back empty, and ImportClickValidate's Rows[0] read then throws into its own catch.
        /// </summary>
        public async Task<DataSet> GetMaxIdForFreezePeriodic()
        {
            DataSet dataSet = new DataSet();
            try
            {
                string sql = "select isnull(CurrentNumber,0) as 'CurrentNumber' from sCommon.tTableRowId where OrgId=@rOrgId and TableTitle='sExamination.tSetupEmployee'";
                dataSet = await clConnObj.getDataSetAsync(sql, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers receive an empty DataSet with
                // no tables rather than an error.
                Log.Error(ex, ex.Message);
            }
            return dataSet;
        }

        /// <summary>
        /// Returns the expected import column names for the fixed functionality
        /// "ImportFreezePeriodicList", ordered by ColumnIndex so callers can match them to sheet
        /// columns by position.
        /// </summary>
        public async Task<DataSet> GetImportField()
        {
            DataSet dataSet = new DataSet();
            try
            {
                var sql = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName=@rFunctionalityName order by ColumnIndex";
                dataSet = await clConnObj.getDataSetAsync(sql, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", System.Data.SqlDbType.NVarChar, "ImportFreezePeriodicList"));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataSet;
        }

        /// <summary>
        /// Returns the round's AppointerId. If the query or the conversion throws, the result stays
        /// 0 after the error is logged.
        /// </summary>
        public async Task<int> LoadAssignAppointerId(string RoundId)
        {
            int Result = 0;
            try
            {
                // ISNULL makes a NULL AppointerId come back as 2 instead of NULL, so a round with
                // no appointer still converts to an integer.
                var sql = "select ISNULl(AppointerId,2) as AppointerId from sExamination.tSetupMaster where Id = @rRoundId";


                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.Text, clConnObj.GetSqlParam("@rRoundId", SqlDbType.NVarChar, RoundId)));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Returns the default AssignStatusId of a round group. A NULL column is mapped to 0 by
        /// ISNULL, and any failure also leaves 0.
        /// </summary>
        public async Task<int> LoadAssignDefaultStatusId(string RoundGroupId)
        {
            int Result = 0;
            try
            {
                var sql = "select ISNULl(AssignStatusId,0) as AssignStatusId from sExamination.tSetupGroupMaster where Id = @rRoundGroupId";


                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.Text, clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.NVarChar, RoundGroupId)));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Lists the store locations linked to the session user through sSecurity.tUserLocation,
        /// sorted by title. Results are cached per organisation and user, so later calls with the
        /// same key are served without the query.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadLocationDropDownLists()
        {
            var sql = "";
            var appCache = new CachingService();

            List<CommonIDTitle<int, string>> CommonIDTitle = new List<CommonIDTitle<int, string>>();
            try
            {
                sql = "select Id,Title from sIp.tStoreLocationMaster as SLM WITH (NOLOCK) inner join ";
                sql += " sSecurity.tUserLocation UL on UL.StoreLocationId = SLM.Id where";
                sql += " UL.UserId = @rUserId And IsObsolete = @rIsObsolete AND OrgId = @rOrgId Order by Title asc";

                // Example key: organisation 3 and user 17 give "3_17_LoadLocationDropDownListsNg".
                // The factory hands back the query task itself, and GetOrAddAsync awaits and
                // caches its result.
                CommonIDTitle = (await appCache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadLocationDropDownListsNg", () =>
                                                {
                                                    var values = clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sql, CommandType.Text,
                                                         clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                                                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                                                            clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.UserId.ToString()));
                                                    return values;
                                                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike most methods here, this one rethrows after logging, so a failed load
                // reaches the caller instead of showing up as an empty list.
                throw;
            }

            return CommonIDTitle;
        }

        /// <summary>
        /// Returns open, non-obsolete rounds for one setup group and store location, newest
        /// RoundNumber first. Both dictionary keys must be present: a missing key or a non-numeric
        /// value throws, and nothing here catches it.
        /// </summary>
        public async Task<DataSet> LoadRoundDropDownLists(Dictionary<string,string> keyValuePairs)
        {
            var sql = "";

            long SetupGroupId = Convert.ToInt64(keyValuePairs["SetupGroupId"]);
            long SubLocationId = Convert.ToInt64(keyValuePairs["SubLocationId"]);

            // The ORDER BY sits at the end of this condition, so any extra filter must go before
            // it, not after.
            var Condition = "IsObsolete = @rIsObsolete AND " +
                           "IsClosed = @rIsClosed AND " +
                           "StoreLocationId = @rStoreLocationId And " +
                           " OrgId = @rOrgId and SetupGroupId=@rSetupGroupId order by RoundNumber desc";
            // Only the fixed Condition text is concatenated into the query; both ids reach SQL as
            // parameters.
            sql += "select Id,Title,StoreLocationId,SetupGroupId from sExamination.vExtSetupMaster WITH (NOLOCK) where " + Condition;

            return await clConnObj.getDataSetAsync(sql, System.Data.CommandType.Text,
                                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                                clConnObj.GetSqlParam("@rIsClosed", System.Data.SqlDbType.Bit, false.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, SetupGroupId.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SubLocationId.ToString()));
        }

        /// <summary>
        /// Runs the round-appointer update procedure and returns its scalar as an int, or 0 when
        /// the call fails.
        /// </summary>
        public async Task<int> UpdateAppointerByRoundId(string AppointerId, string RoundId)
        {
            int Result = 0;
            try
            {
                var sql = "[sExamination].[pUpdateRoundAppointer]";

                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rAppointerId", SqlDbType.NVarChar, AppointerId),
                                                      clConnObj.GetSqlParam("@rRoundId", SqlDbType.NVarChar, RoundId)));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Validates and imports the first table of dtExcelData, reading cells by position. Column
        /// 0 is the round title, 1 the sub-location title, 2 the employee code, 3 the target group
        /// title, and 4–7 the central doctor, site doctor, central spoc and site spoc codes. The
        /// single key in the returned dictionary is the outcome: "-2" for no rows, "-101" with the
        /// messages, "1" when saved, "-3" when the procedure did not return 1, and nothing when an
        /// exception was caught.
        /// </summary>
        public async Task<Dictionary<string, object>> ImportClickValidate(DataSet dtExcelData, IOptions<ConnectionStrings> ConnectionString)
        {
            var Validate = "";
            // This is the caller's own table. The method adds columns to it and fills them, and
            // the modified table is what gets serialised for the save.
            var dt = dtExcelData.Tables[0];
            var dtColumns = dtExcelData.Tables[0].Columns;
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();

            try
            {
                //Because tStoreLocationMaster is cross organisation master, so some other SubLocaion having same name.
                //SubLocation should be limited to OrgId.
                var sql = "select SM.Id, SM.Title, SLM.Id as StoreLocationId, SM.SetupGroupId from sExamination.tSetupMaster as SM ";
                sql += "Inner Join sExamination.tSetupGroupMaster SGM on SGM.Id = SM.SetUpGroupId ";
                sql += "Inner Join sIp.tStoreLocationMaster SLM on SLM.Id = SM.StoreLocationId ";
                sql += "Where SGM.MainTypeId = 1 and SGM.IsObsolete = @rIsObsolete and SGM.OrgId = @rOrgId order by SM.Title";

                // One batch of six SELECT statements: rounds, store locations, employees, target
                // groups, existing setup employees and locations. All share the same two
                // parameters.
                sql += " select Id,Title,IsActiveHealth,LocationId from sIp.tStoreLocationMaster where ";
                sql += "IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
                sql += " select Id,Code,StatusId from sHrm.tEmployeeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                sql += " select Id,Title from sHrm.tTargetGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                // These are existing round assignments for the organisation across all rounds.
                // They are later filtered by EmployeeId and SetupGroupId to reject an employee
                // already placed in the round group.
                sql += " select SE.Id,SE.EmployeeId, SM.SetupGroupId from sExamination.tSetupEmployee as SE ";
                sql += " INNER JOIN sExamination.tSetupMaster SM ON SM.Id = SE.SetUpId ";
                sql += "where SE.OrgId = @rOrgId";
                sql += " select Id,Title,IsActiveHealth from sCommon.tLocationMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";

                var ds = await clConnObj.getDataSetAsync(sql, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                // The table indexes follow the order of the SELECTs above, so adding, removing or
                // moving a statement shifts every one of them.
                var RoundDs = ds.Tables[0];
                var SubLocationDs = ds.Tables[1];
                var EmployeeDs = ds.Tables[2];
                var TargetGroupDs = ds.Tables[3];
                var SetUpEmployeeDs = ds.Tables[4];
                var LocationDs = ds.Tables[5];

                // The ID numbering starts from this counter. For example, a counter of 500 with
                // three rows gives the IDs 501, 502 and 503.
                long MaxId = Convert.ToInt64((await GetMaxIdForFreezePeriodic()).Tables[0].Rows[0][0]);

                // This setting switches on the checks for the four designation columns (4–7). The
                // value must convert to a boolean, or the outer catch ends the import with an
                // empty dictionary.
                bool AssignDesignationFreezeWiseOrEntityWise = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Provider.AssignDesignationFreezeWiseOrEntityWise"));

                // These columns receive the resolved ids for each row and travel with the sheet
                // data in the XML. A second call on the same DataSet would throw on the duplicate
                // names.
                dt.Columns.Add("ID", typeof(long));
                dt.Columns.Add("SetupId", typeof(long));
                dt.Columns.Add("SetupGroupId", typeof(long));
                dt.Columns.Add("EmployeeId", typeof(long));
                dt.Columns.Add("TargetGroupId", typeof(long));
                dt.Columns.Add("CentralDoctorId", typeof(long));
                dt.Columns.Add("SiteDoctorId", typeof(long));
                dt.Columns.Add("CentralSpocId", typeof(long));
                dt.Columns.Add("SiteSpocId", typeof(long));
                dt.Columns.Add("OrgId", typeof(int));
                // This is set from the first row after the loop. It is used both for the
                // same-group check and for the package assignment after saving.
                string firstSetupGroupId = "";
                // A sheet with no data rows returns "-2" without touching the database again.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // line_no is increased before it is used, so the first data row is reported as
                    // Line No 2.
                    int line_no = 1;
                    for (int f = 0; f <= dt.Rows.Count - 1; f++)
                    {
                        line_no = line_no + 1;
                        // A row whose first four cells are all blank stops the loop at once. Its
                        // message makes the whole import fail, and the rows after it are never
                        // checked.
                        if (String.IsNullOrEmpty(dt.Rows[f][0].ToString().Trim())
                            && String.IsNullOrEmpty(dt.Rows[f][1].ToString().Trim())
                            && String.IsNullOrEmpty(dt.Rows[f][2].ToString().Trim())
                            && string.IsNullOrEmpty(dt.Rows[f][3].ToString().Trim()))
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + line_no + " Please Enter Proper Value.";
                                break;
                            }
                            else
                            {
                                Validate = " Line No  " + line_no + " Please Enter Proper Value.";
                                break;
                            }
                        }

                        // IDs are only assigned when the counter is above zero, so a counter of 0
                        // leaves the ID column null for every row.
                        if (MaxId > 0)
                        {
                            // "Id" finds the "ID" column added above, because DataRow column
                            // lookup falls back to a case-insensitive name match.
                            dt.Rows[f]["Id"] = MaxId + 1;
                            MaxId++;
                        }

                        // Check for Round(Title)
                        if (dt.Rows[f][0].ToString().Trim() != null && dt.Rows[f][0].ToString().Trim() != "")
                        {
                            //Select for fetching record from RoundDs table
                            var RoundRows = RoundDs.Select("Title = '" + EscapeFilterLiteral(ReplaceReverseSpecialChar(dt.Rows[f][0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0"," "))) + "'");
                            // The Select above cleans the cell with the entity and
                            // non-breaking-space replacements and matches regardless of case. The
                            // recheck below compares the cell without the space replacement,
                            // upper-cased, against the first match's Title.
                            if (RoundRows.Length > 0)
                            {
                                //Apply check in current row Title and fetched Record Title, if not match then all record found by query, it is different records.
                                if (ReplaceReverseSpecialChar(dt.Rows[f][0].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(RoundRows[0].ItemArray[1].ToString().Trim()).ToUpper())
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + line_no + " Round Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + line_no + " Round Cannot be found.";
                                    }

                                }
                                //check for SubLocation
                                else if(!string.IsNullOrWhiteSpace(dt.Rows[f][1].ToString().Trim()))
                                {
                                    // Only "&nbsp;" is replaced here, while the round and employee
                                    // cells replace "&#160;" and U+00A0.
                                    string SSubLocation = ReplaceReverseSpecialChar(dt.Rows[f][1].ToString().Trim().Replace("&nbsp;", " "));

                                    //check SubLocation
                                    var SubLocationRows = SubLocationDs.Select("Title = '" + EscapeFilterLiteral(SSubLocation) + "'");
                                    // A sub-location row that is found continues to the activity
                                    // check even when the title recheck just below adds a "not
                                    // found" message.
                                    if (SubLocationRows.Length > 0)
                                    {
                                        if (ReplaceReverseSpecialChar(dt.Rows[f][1].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(SubLocationRows[0].ItemArray[1].ToString().Trim()).ToUpper())
                                        {
                                            Validate = string.IsNullOrEmpty(Validate) ? $"Line No {line_no} Sub Location Cannot be found." : $"{Validate} Line No {line_no} Sub Location Cannot be found.";
                                        }

                                        // Column 3 is the sub-location's LocationId. A null
                                        // LocationId yields no parent row, and that row is then
                                        // reported as an inactive location.
                                        var ParentLocationRows = SubLocationRows[0].IsNull(3) ? new DataRow[0] : LocationDs.Select("Id = '" + EscapeFilterLiteral(ReplaceReverseSpecialChar(SubLocationRows[0].ItemArray[3].ToString().Trim().Replace("&nbsp;", " "))) + "'");
                                        // IsActiveHealth is compared through its string form. A
                                        // false bit gives "False" and fails the check, while a
                                        // DBNull gives "" and passes it.
                                        if (ParentLocationRows.Length == 0 || ParentLocationRows[0].ItemArray[2].ToString() == "False" || SubLocationRows[0].ItemArray[2].ToString() == "False")
                                        {
                                            // When both the sub-location and its parent are
                                            // inactive, only the sub-location message is added.
                                            if (SubLocationRows[0].ItemArray[2].ToString() == "False")
                                            {
                                                Validate = string.IsNullOrEmpty(Validate) ? $"Line No {line_no} Sub Location is Inactive Health." : $"{Validate} Line No {line_no} Sub Location is Inactive Health.";
                                            }
                                            else
                                            {
                                                Validate = string.IsNullOrEmpty(Validate) ? $"Line No {line_no} Location is Inactive Health." : $"{Validate} Line No {line_no} Location is Inactive Health.";
                                            }
                                        }
                                        else
                                        {
                                            var SRound = ReplaceReverseSpecialChar(dt.Rows[f][0].ToString().Trim().Replace("&nbsp;", " "));
                                            // The round must exist at this exact store location.
                                            // For example, a title shared by two locations
                                            // resolves only to the round whose StoreLocationId
                                            // equals the sub-location's Id.
                                            var RoundRowsSub = RoundDs.Select($"Title = '{EscapeFilterLiteral(SRound)}' and StoreLocationId = '{EscapeFilterLiteral(SubLocationRows[0].ItemArray[0].ToString())}'");

                                            if (RoundRowsSub.Length == 0)
                                            {
                                                Validate = string.IsNullOrEmpty(Validate) ? $"Line No {line_no} Round is not Available for given Location." : $"{Validate} Line No {line_no} Round is not Available for given Location.";
                                            }
                                            else
                                            {
                                                // This is the only place that sets SetupId and
                                                // SetupGroupId. A row that fails any round or
                                                // location check keeps them empty.
                                                dt.Rows[f]["SetupId"] = RoundRowsSub[0].ItemArray[0].ToString();
                                                dt.Rows[f]["SetupGroupId"] = RoundRowsSub[0].ItemArray[3].ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Validate = string.IsNullOrEmpty(Validate) ? $"Line No {line_no} Sub Location Cannot be found." : $"{Validate} Line No {line_no} Sub Location Cannot be found.";
                                    }
                                }
                                else
                                {
                                    Validate = string.IsNullOrEmpty(Validate) ? $"Line No {line_no} Sub Location Cannot be blank." : $"{Validate} Line No {line_no} Sub Location Cannot be blank.";
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + line_no + " Round Cannot be found.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + line_no + " Round Cannot be found.";
                                }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line  No  " + line_no + "Round Cannot be blank.";
                            }
                            else
                            {
                                Validate = "  Line No  " + line_no + "Round Cannot be blank.";
                            }
                        }


                        // Employee checks run only for rows whose round group was resolved. Rows
                        // that failed earlier checks get no employee messages.
                        if (dt.Rows[f]["SetupGroupId"].ToString() != null && dt.Rows[f]["SetupGroupId"].ToString() != "")
                        {
                            //Check Employee Code
                            if (dt.Rows[f][2].ToString().Trim() != null && dt.Rows[f][2].ToString().Trim() != "")
                            {
                                //Check whether the employee has already left
                                if (EmployeeDs.Select("Code = '" + EscapeFilterLiteral(ReplaceReverseSpecialChar(dt.Rows[f][2].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " "))) + "' and StatusId=9").Length > 0)
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + line_no + " Employee Already Left.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + line_no + " Employee Already Left.";
                                    }
                                }
                                // A match on the StatusId=9 filter above only adds "Employee
                                // Already Left". The lookup below still runs, and it can set
                                // EmployeeId and add further messages.
                                var EmployeeRows = EmployeeDs.Select("Code = '" + EscapeFilterLiteral(ReplaceReverseSpecialChar(dt.Rows[f][2].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " "))) + "'");
                                if (EmployeeRows.Length > 0)
                                {
                                    if (ReplaceReverseSpecialChar(dt.Rows[f][2].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(EmployeeRows[0].ItemArray[1].ToString().Trim()).ToUpper())
                                    {
                                        if (Validate != null && Validate != "")
                                        {
                                            Validate = Validate + "<br> Line  No  " + line_no + " Employee Code Cannot be found.";
                                        }
                                        else
                                        {
                                            Validate = "  Line No  " + line_no + " Employee Code Cannot be found.";
                                        }
                                    }
                                    else
                                    {
                                        // The resolved EmployeeId is checked against existing
                                        // setup employees of the same round group. Both values are
                                        // compared as quoted text in the filter.
                                        dt.Rows[f]["EmployeeId"] = EmployeeRows[0].ItemArray[0].ToString();

                                        if (SetUpEmployeeDs.Select("EmployeeId = '" + EscapeFilterLiteral(dt.Rows[f]["EmployeeId"].ToString()) + "' and SetupGroupId = '" + EscapeFilterLiteral(dt.Rows[f]["SetupGroupId"].ToString()) + "'").Length > 0)
                                        {
                                            if (Validate != null && Validate != "")
                                            {
                                                Validate = Validate + "<br> Line  No  " + line_no + " Employee Code Already Exist for this Round Group.";
                                            }
                                            else
                                            {
                                                Validate = "  Line No  " + line_no + " Employee Code Already Exist for this Round Group.";
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + line_no + " Employee Code Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + line_no + " Employee Code Cannot be found.";
                                    }
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + line_no + " Employee Code Cannot be blank.";
                                }
                                else
                                {
                                    Validate = " Line No  " + line_no + " Employee Code Cannot be blank.";
                                }
                            }
                        }

                        // Check for Target Group
                        if (dt.Rows[f][3].ToString().Trim() != null && dt.Rows[f][3].ToString().Trim() != "")
                        {
                            //Select for fetching record from TargetGroupDs table
                            var TargetGroupRows = TargetGroupDs.Select("Title = '" + EscapeFilterLiteral(ReplaceReverseSpecialChar(dt.Rows[f][3].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " "))) + "'");
                            // The target group is optional. A blank cell adds no message and
                            // leaves TargetGroupId null.
                            if (TargetGroupRows.Length > 0)
                            {
                                //Apply check in current row Title and fetched Record Title, if not match then all record found by query, it is different records.
                                if (ReplaceReverseSpecialChar(dt.Rows[f][3].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(TargetGroupRows[0].ItemArray[1].ToString().Trim()).ToUpper())
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + line_no + " Target Group Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + line_no + " Target Group Cannot be found.";
                                    }

                                }
                                else
                                {
                                    dt.Rows[f]["TargetGroupId"] = TargetGroupRows[0].ItemArray[0].ToString();
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + line_no + " Target Group Cannot be found.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + line_no + " Target Group Cannot be found.";
                                }
                            }
                        }
                        #region Assing Designation
                        // With the setting on, Central Doctor must be filled in. The other three
                        // designation codes may be left blank, and each filled code is looked up
                        // in the employee table.
                        if (AssignDesignationFreezeWiseOrEntityWise)
                        {
                            // Check for Central Doctor
                            if (dt.Rows[f][4].ToString().Trim() != null && dt.Rows[f][4].ToString().Trim() != "")
                            {
                                //Select for fetching record from EmployeeDs table
                                var EmployeeRows2 = EmployeeDs.Select("Code = '" + EscapeFilterLiteral(ReplaceReverseSpecialChar(dt.Rows[f][4].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " "))) + "'");
                                if (EmployeeRows2.Length > 0)
                                {
                                    //Apply check in current row Title and fetched Record Title, if not match then all record found by query, it is different records.
                                    if (ReplaceReverseSpecialChar(dt.Rows[f][4].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(EmployeeRows2[0].ItemArray[1].ToString().Trim()).ToUpper())
                                    {
                                        if (Validate != null && Validate != "")
                                        {
                                            Validate = Validate + "<br> Line  No  " + line_no + " Central Doctor Cannot be found.";
                                        }
                                        else
                                        {
                                            Validate = "  Line No  " + line_no + " Central Doctor Cannot be found.";
                                        }

                                    }
                                    else
                                    {
                                        dt.Rows[f]["CentralDoctorId"] = EmployeeRows2[0].ItemArray[0].ToString();
                                    }
                                }
                                else
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + line_no + " Central Doctor Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + line_no + " Central Doctor Cannot be found.";
                                    }
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + line_no + " Central Doctor Cannot be blank.";
                                }
                                else
                                {
                                    Validate = " Line No  " + line_no + " Central Doctor Cannot be blank.";
                                }
                            }

                            // Check for Site Doctor
                            if (dt.Rows[f][5].ToString().Trim() != null && dt.Rows[f][5].ToString().Trim() != "")
                            {
                                //Select for fetching record from EmployeeDs table
                                var EmployeeRows3 = EmployeeDs.Select("Code = '" + EscapeFilterLiteral(ReplaceReverseSpecialChar(dt.Rows[f][5].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " "))) + "'");
                                if (EmployeeRows3.Length > 0)
                                {
                                    //Apply check in current row Title and fetched Record Title, if not match then all record found by query, it is different records.
                                    if (ReplaceReverseSpecialChar(dt.Rows[f][5].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(EmployeeRows3[0].ItemArray[1].ToString().Trim()).ToUpper())
                                    {
                                        if (Validate != null && Validate != "")
                                        {
                                            Validate = Validate + "<br> Line  No  " + line_no + "Site Doctor Cannot be found.";
                                        }
                                        else
                                        {
                                            Validate = "  Line No  " + line_no + " Site Doctor Cannot be found.";
                                        }

                                    }
                                    else
                                    {
                                        dt.Rows[f]["SiteDoctorId"] = EmployeeRows3[0].ItemArray[0].ToString();
                                    }
                                }
                                else
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + line_no + " Site Doctor Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + line_no + " Site Doctor Cannot be found.";
                                    }
                                }
                            }

                            // Check for Central Spoc
                            if (dt.Rows[f][6].ToString().Trim() != null && dt.Rows[f][6].ToString().Trim() != "")
                            {
                                //Select for fetching record from EmployeeDs table
                                var EmployeeRows4 = EmployeeDs.Select("Code = '" + EscapeFilterLiteral(ReplaceReverseSpecialChar(dt.Rows[f][6].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " "))) + "'");
                                if (EmployeeRows4.Length > 0)
                                {
                                    //Apply check in current row Title and fetched Record Title, if not match then all record found by query, it is different records.
                                    if (ReplaceReverseSpecialChar(dt.Rows[f][6].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(EmployeeRows4[0].ItemArray[1].ToString().Trim()).ToUpper())
                                    {
                                        if (Validate != null && Validate != "")
                                        {
                                            Validate = Validate + "<br> Line  No  " + line_no + " Central Spoc Cannot be found.";
                                        }
                                        else
                                        {
                                            Validate = "  Line No  " + line_no + " Central Spoc Cannot be found.";
                                        }

                                    }
                                    else
                                    {
                                        dt.Rows[f]["CentralSpocId"] = EmployeeRows4[0].ItemArray[0].ToString();
                                    }
                                }
                            }

                            // Check for Site Spoc
                            if (dt.Rows[f][7].ToString().Trim() != null && dt.Rows[f][7].ToString().Trim() != "")
                            {
                                //Select for fetching record from EmployeeDs table
                                var EmployeeRows5 = EmployeeDs.Select("Code = '" + EscapeFilterLiteral(ReplaceReverseSpecialChar(dt.Rows[f][7].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " "))) + "'");
                                if (EmployeeRows5.Length > 0)
                                {
                                    //Apply check in current row Title and fetched Record Title, if not match then all record found by query, it is different records.
                                    if (ReplaceReverseSpecialChar(dt.Rows[f][7].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(EmployeeRows5[0].ItemArray[1].ToString().Trim()).ToUpper())
                                    {
                                        if (Validate != null && Validate != "")
                                        {
                                            Validate = Validate + "<br> Line  No  " + line_no + " Site Spoc Cannot be found.";
                                        }
                                        else
                                        {
                                            Validate = "  Line No  " + line_no + " Site Spoc Cannot be found.";
                                        }

                                    }
                                    else
                                    {
                                        dt.Rows[f]["SiteSpocId"] = EmployeeRows5[0].ItemArray[0].ToString();
                                    }
                                }
                                else
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + line_no + " Site Spoc Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + line_no + " Site Spoc Cannot be found.";
                                    }
                                }
                            }
                        }
                        #endregion
                        // OrgId is stamped on each processed row whether or not it passed
                        // validation.
                        dt.Rows[f]["OrgId"] = SecuritySession.UserProfile.OrgId;
                    }

                    //Added the check for if Uploaded Sheet have more than 1 Round Group, It should not be allowed to upload in Single Sheet.
                    firstSetupGroupId = dt.Rows[0]["SetupGroupId"].ToString();
                    // Check if all rows have the same "SetupGroupId"
                    var allRowsSameGroupId = dt.AsEnumerable().All(row => row["SetupGroupId"].ToString() == firstSetupGroupId);

                    // Group ids are compared as strings with row 0. For example, if row 0 resolved
                    // to group 12 and a later row failed its round check, its empty value differs
                    // and adds this message.
                    if (!allRowsSameGroupId)
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + "<br> Round Group must be same of all Rounds in sheet.";
                        }
                        else
                        {
                            Validate = " Round Group must be same of all Rounds in sheet.";
                        }
                    }
                }
                else
                {
                    // The early return skips the save, so "-2" is the only entry in the
                    // dictionary.
                    keyValuePairs.Add("-2", "No Record Found");
                    return keyValuePairs;
                }

                // The save happens only when no row produced a message; a single error anywhere
                // blocks the whole sheet.
                if (string.IsNullOrEmpty(Validate))
                {
                    if (dt.Rows.Count > 0)
                    {
                        int output = 0;
                        // The save opens its own SqlConnection from the ConnectionString argument,
                        // not through clConn. The using blocks close the connection once the
                        // scalar has been read.
                        using (SqlConnection connection = new SqlConnection(ConnectionString.Value.DefaultConnection))
                        {
                            await connection.OpenAsync();
                            using (SqlCommand cmdProc
                                = new SqlCommand("[sExamination].[pCreateSetupEmployee]", connection))
                            {
                                cmdProc.CommandType = CommandType.StoredProcedure;
                                cmdProc.Parameters.AddWithValue("@rOrgId", SecuritySession.UserProfile.OrgId);

                                using (StringWriter sw = new StringWriter())
                                {
                                    // The table is renamed before serialising, so each row is
                                    // written as an "Employee" element. XmlWriteMode.WriteSchema
                                    // puts the column types inline ahead of the data.
                                    dt.TableName = "Employee";
                                    dt.WriteXml(sw, XmlWriteMode.WriteSchema, false);
                                    string result = sw.ToString();
                                    cmdProc.Parameters.AddWithValue("@rEmployeeXML", result);
                                }
                                // UserId is passed as a string, so AddWithValue sends it as text,
                                // while OrgId is sent with its numeric type.
                                cmdProc.Parameters.AddWithValue("@rUserId", SecuritySession.UserProfile.UserId.ToString());

                                output = Convert.ToInt32(await cmdProc.ExecuteScalarAsync());
                            }
                        }


                        // Only a scalar of exactly 1 counts as saved. Any other value, including a
                        // null result converted to 0, returns "-3".
                        if (output == 1)
                        {
                            AssignHealthPackage? AssignHealthPackage = new AssignHealthPackage();
                            // Validation guarantees that every row shares the first row's group.
                            // An exception from this assignment reaches the outer catch after the
                            // rows are already saved, and the caller then gets an empty
                            // dictionary.
                            AssignHealthPackage.SetupGroupId = Int32.Parse(firstSetupGroupId);
                            AssignHealthPackage.PatientSourceTypeId = Convert.ToInt16(PatientSourceType.Employee);
                            await _AssignHealthPackageDB.AssignHealthPackageAgeWise(AssignHealthPackage);
                            keyValuePairs.Add("1", "Data Imported Successfully.");
                        }
                        else
                        {
                            keyValuePairs.Add("-3", "Data Save Some problem");
                        }
                    }
                }
                else
                {
                    // All collected messages are returned together under "-101". Most of them are
                    // separated by "<br>" for display.
                    keyValuePairs.Add("-101", Validate);
                }
            }
            catch (Exception ex)
            {
                // After a caught exception, the dictionary is returned as it stood, which is empty
                // in every path before a key is added.
                Log.Error(ex, ex.Message);
            }
            return keyValuePairs;
        }

        /// <summary>
        /// Runs the appointer export procedure for a setup group and user. A failure is logged and
        /// yields an empty DataSet.
        /// </summary>
        public async Task<DataSet> ExportAppointerList(long SetUpGroupId,long UserId)
        {
            DataSet ds = new DataSet();
            try
            {
                var sql = "[sExamination].[pExportAppointerList]";

                ds = await clConnObj.getDataSetAsync(sql, System.Data.CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.BigInt, SetUpGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, UserId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a quoted DataTable.Select literal.
        /// For example, Ward 'A' becomes Ward ''A''.
        /// </summary>
        private static string EscapeFilterLiteral(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Undoes HTML entity encoding in sheet and database text before comparison. "&amp;amp;" is
        /// handled first, so "R&amp;amp;D" becomes "R&amp;D".
        /// </summary>
        private string ReplaceReverseSpecialChar(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            // Runs last and removes any remaining "amp;" text. For example, a double-encoded
            // "&amp;amp;" first becomes "&amp;" and then "&".
            str = str.Replace("amp;", "");
            return str;
        }

        /// <summary>
        /// Runs the procedure that updates the assign status for a round group, with a page limit.
        /// It returns the procedure's scalar as an int, or 0 when the call fails.
        /// </summary>
        public async Task<int> UpdateAssignStatusByRoundGroupId(string AssignStatusId, string RoundGroupId, string PageLimit)
        {
            int Result = 0;
            try
            {
                var sql = "[sExamination].[pUpdateAssignStatusByRoundGroup]";

                // AssignStatusId and PageLimit travel as strings but are declared as Int
                // parameters.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rAssignStatusId", SqlDbType.Int, AssignStatusId),
                                                      clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.NVarChar, RoundGroupId),
                    clConnObj.GetSqlParam("@rPageLimit", SqlDbType.Int, PageLimit.ToString())));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
    }
}
