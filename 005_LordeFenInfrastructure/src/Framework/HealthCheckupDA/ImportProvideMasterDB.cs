/*
 * Imports provider rows from a spreadsheet-style DataSet into sSupport.tProviderMaster for the
 * organisation in the current session. ImportClickValidate loads reference lists in one query
 * batch and reads the row counter through GetMaxIdForProvider and the setup group through
 * GetActiveSetupGroupId. It then checks every row by column position, gathering all problems into
 * one "<br>"-joined message while it fills in Ids, lookup Ids and audit columns. Only when no
 * message was produced does it bulk copy the table, optionally link the rows to a setup group and
 * send emails, and then move the counter to the highest stored Id.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Serilog;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Helper;
using System.Linq;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using Microsoft.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Net.Http;


namespace LordeFen.Infrastructure.Framework.HealthCheckupDA
{
    /// <summary>
    /// Holds no data between calls; every database helper it uses is created fresh from the
    /// injected options, and user and organisation values are read from SecuritySession at the
    /// moment each query runs.
    /// </summary>
    public class ImportProvideMasterDB
    {
        /// <summary>
        /// Connection settings passed to every clConn the class builds; the bulk copy in
        /// ImportClickValidate uses the caller-supplied options instead.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Configuration handed on to ProviderSetupWiseDB; this class does not read it directly.
        /// </summary>
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// App settings held only so they can be passed on to ProviderSetupWiseDB.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;

        /// <summary>
        /// HTTP context accessor stored from the constructor and passed on to ProviderSetupWiseDB.
        /// </summary>
        public readonly IHttpContextAccessor _context;

        /// <summary>
        /// Builds a new clConn on every read, so each query below runs through its own helper
        /// instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Only stores the four injected dependencies; no connection or query is opened here.
        /// </summary>
        public ImportProvideMasterDB(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            this.strConnectionString = strConnectionString;
            _Configuration = configuration;
            _context = context;
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// Returns a new ProviderSetupWiseDB on every access, built from the same four dependencies
        /// as this class; ImportClickValidate uses it only to send emails after auto-approval.
        /// </summary>
        public ProviderSetupWiseDB _CommonProviderDB { get { return new ProviderSetupWiseDB(strConnectionString, appSettingsProperties, _context, _Configuration); } }
        /// <summary>
        /// Reads the last used provider Id for the current organisation. ISNULL turns a null
        /// counter into 0, but an organisation with no counter row gets an empty table. Any error
        /// is logged and an empty DataSet with no tables is returned, so a caller indexing
        /// Tables[0] then throws.
        /// </summary>
        public async Task<DataSet> GetMaxIdForProvider()
        {
            DataSet dsResult = new DataSet();
            try
            {
                // The row is chosen by organisation and by the fixed table title; the same title
                // is used in the counter updates at the end of ImportClickValidate, so the two
                // must stay in step.
                string strSql = " select isnull(CurrentNumber,0) as 'CurrentNumber' from sCommon.tTableRowId where OrgId=@rOrgId and TableTitle='sSupport.tProviderMaster'";
                dsResult = await clConnObj.getDataSetAsync(strSql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dsResult;
        }
        /// <summary>
        /// Finds the setup group that is flagged for provider health checkups with MainTypeId 1 in
        /// the current organisation. Errors are logged and an empty DataSet is returned, just as in
        /// GetMaxIdForProvider.
        /// </summary>
        public async Task<DataSet> GetActiveSetupGroupId()
        {
            DataSet dsResult = new DataSet();
            try
            {
                // TOP 1 without ORDER BY gives one matching row, and the query sets no order among
                // several matches; a null IsProviderHealthCheckup counts as not flagged.
                string strSql = " select Top 1 Id from [sExamination].[tSetupGroupMaster] where MainTypeId = 1 and OrgId = @rOrgId and Isnull(IsProviderHealthCheckup,0)=1";
                dsResult = await clConnObj.getDataSetAsync(strSql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dsResult;
        }
        /// <summary>
        /// Returns the import field names for the ImportProviderMaster functionality, sorted by
        /// ColumnIndex so they follow the sheet's column order; on error it logs and returns an
        /// empty DataSet.
        /// </summary>
        public async Task<DataSet> GetImportField()
        {
            DataSet dsResult = new DataSet();
            try
            {
                // The functionality name is passed as a parameter rather than joined into the SQL
                // text.
                string strSql = " select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName=@rFunctionalityName order by ColumnIndex";
                dsResult = await clConnObj.getDataSetAsync(strSql, CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.NVarChar, "ImportProviderMaster"));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dsResult;
        }
        /// <summary>
        /// Validates and imports the first table of dtExcelData, reading columns by position. In
        /// order they are provider type, hospital name, three street lines, country, state, city,
        /// pin code, contact number, remark, website, email, alternate email and Sunday
        /// availability. The table is changed in place: fourteen columns are added and filled.
        /// Because of this, calling the method twice on the same table makes Columns.Add throw, and
        /// the outer catch logs it. Result keys are "1" for success, "-2" for no rows, "-3" when
        /// the counter update does not report success, and "-101" for validation messages; an empty
        /// dictionary is returned after a logged exception.
        /// </summary>
        public async Task<Dictionary<string, object>> ImportClickValidate(DataSet dtExcelData, IOptions<ConnectionStrings> ConnectionString)
        {
            // Accumulates every row's messages. An empty string at the end is the only condition
            // under which data is written.
            string Validate = "";
            // Read before the try block, so a DataSet with no tables throws to the caller instead
            // of being logged.
            DataTable dt = dtExcelData.Tables[0];
            // Each return path adds exactly one entry, so the caller reads a single status code
            // and its message.
            Dictionary<string, object> dicResult = new Dictionary<string, object>();
            try
            {
                // Four SELECTs are joined into one batch, and their result sets come back as
                // Tables 0 to 3 in this order; reordering the statements would mix up the lookups
                // below.
                String strSql = " select Id,Title from sCommon.tCountryMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId AND IsShow = 1 order by Title";
                strSql += " select Id,Title,CountryId from sCommon.tStateMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId AND IsShow = 1 order by Title";
                strSql += " select Id,Title from sSupport.tProviderTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                strSql += " select Id,Title,Code from sSupport.tProviderMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                // Both parameters are shared by all four statements. IsObsolete is bound as false,
                // so only live countries, states, provider types and providers take part in the
                // lookups.
                DataSet ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                // Country and state lists are also limited to IsShow = 1, so hidden entries fail
                // lookup with "Cannot be found".
                DataTable CountryDs = ds.Tables[0];
                DataTable StateDs = ds.Tables[1];
                DataTable ProviderTypeDs = ds.Tables[2];
                // Existing providers for this organisation; used only to reject hospital names
                // that are already stored.
                DataTable ProviderMasterDs = ds.Tables[3];
                DataSet dsMax = await GetMaxIdForProvider();
                // Rows[0] requires a counter row to exist for the organisation; without one the
                // index throws and the outer catch logs it, so nothing is imported and the
                // dictionary comes back empty.
                int Id = Convert.ToInt32(dsMax.Tables[0].Rows[0][0]);
                DataSet dsSetupGroupId = await GetActiveSetupGroupId();
                // The user configuration flag decides both the Status written below and whether
                // rows are linked to the setup group and emailed after the insert.
                bool AutoApproveProvider = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.AutoApproveProvider"));
                // A found setup group always gives its Id. With no group and auto-approve off the
                // value is 0. With auto-approve on but no group, Rows[0] throws and the outer
                // catch ends the import.
                int SetupGroupId = (AutoApproveProvider || dsSetupGroupId.Tables[0].Rows.Count > 0) ? Convert.ToInt32(dsSetupGroupId.Tables[0].Rows[0][0]) : 0;
                // DataTable column names match without regard to case, so the later writes to "Id"
                // land in this "ID" column; each Add throws if the sheet already has a column with
                // the same name.
                dt.Columns.Add("ID", typeof(Int32));
                dt.Columns.Add("ProviderTypeId", typeof(Int64));
                dt.Columns.Add("CountryId", typeof(Int32));
                dt.Columns.Add("StateId", typeof(Int32));
                dt.Columns.Add("CreatedUserId", typeof(Int64));
                dt.Columns.Add("CreatedDateTime", typeof(DateTime));
                dt.Columns.Add("UpdatedUserId", typeof(Int64));
                dt.Columns.Add("UpdatedDateTime", typeof(DateTime));
                dt.Columns.Add("IsObsolete", typeof(Boolean));
                dt.Columns.Add("OrgId", typeof(Int32));
                dt.Columns.Add("Status", typeof(short));
                dt.Columns.Add("SetupGroupId", typeof(Int32));
                dt.Columns.Add("IsConfirmByProvider", typeof(Boolean));
                dt.Columns.Add("IsEmailSend", typeof(Boolean));
                // An empty sheet skips validation entirely and returns "-2" without touching the
                // database.
                if (dt.Rows.Count > 0)
                {
                    int k = 1;
                    for (int i = 0; i <= dt.Rows.Count - 1; i++)
                    {
                        k++;
                        // When all of the first five cells are blank, the loop stops with break.
                        // Later rows are not checked and Validate is non-empty, so nothing from
                        // the sheet is saved.
                        if (string.IsNullOrEmpty(dt.Rows[i][0].ToString().Trim()) && string.IsNullOrEmpty(dt.Rows[i][1].ToString().Trim()) && string.IsNullOrEmpty(dt.Rows[i][2].ToString().Trim()) && string.IsNullOrEmpty(dt.Rows[i][3].ToString().Trim()) && string.IsNullOrEmpty(dt.Rows[i][4].ToString().Trim()))
                        {
                            if (Validate != null && Validate != "")
                            { Validate = Validate + "<br> Line No  " + k.ToString() + " Please Enter Proper Value."; break; }
                            else
                            { Validate = " Line No  " + k.ToString() + " Please Enter Proper Value."; break; }
                        }
                        // Ids continue from the stored counter; a counter of 0 (ISNULL default)
                        // starts at 1.
                        // Example: counter 57 and three rows give Ids 58, 59, 60.
                        if (Id >= 0) { dt.Rows[i]["Id"] = Id + 1; Id = Id + 1; }

                        // Trim never returns null, so the emptiness test alone decides between
                        // lookup and the "blank" message.
                        if (dt.Rows[i][0].ToString().Trim() != null && dt.Rows[i][0].ToString().Trim() != "")
                        {
                            // The cell is trimmed, its non-breaking spaces are turned into
                            // ordinary spaces, entity text is decoded, and single quotes are
                            // doubled so the value sits safely inside the filter's quoted literal.
                            // For example, O'Neil becomes Title = 'O''Neil'.
                            DataRow[] ProviderTypeDr = ProviderTypeDs.Select("Title = '" + ReplaceReverseSpecialChar(dt.Rows[i][0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")).Replace("'", "''") + "'");
                            if (ProviderTypeDr.Length > 0)
                            {
                                // The value is decoded and upper-cased on both sides, so a sheet
                                // value "clinic" is accepted for a stored "Clinic"; only the first
                                // match is compared.
                                if (ReplaceReverseSpecialChar(dt.Rows[i][0].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(ProviderTypeDr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                {
                                    if (Validate != null && Validate != "")
                                    { Validate = Validate + "<br> Line  No  " + k.ToString() + " Provider Type Cannot be found."; }
                                    else
                                    { Validate = "  Line No  " + k.ToString() + " Provider Type Cannot be found."; }
                                }
                                else
                                {
                                    // The Id string is written into the Int64 column, which
                                    // converts it; a failed lookup leaves the column DBNull.
                                    dt.Rows[i]["ProviderTypeId"] = ProviderTypeDr[0].ItemArray[0].ToString().Trim();
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line  No  " + k.ToString() + " Provider Type Cannot be found."; }
                                else
                                { Validate = "  Line No  " + k.ToString() + " Provider Type Cannot be found."; }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            { Validate = Validate + "<br> Line  No  " + k.ToString() + "Provider Type Cannot be blank."; }
                            else
                            { Validate = "  Line No  " + k.ToString() + "Provider Type Cannot be blank."; }
                        }
                        // The hospital name is required; the duplicate check and the 200-character
                        // limit both run on the trimmed text.
                        if (dt.Rows[i][1].ToString().Trim() != null && dt.Rows[i][1].ToString().Trim() != "")
                        {
                            // Duplicates are looked up only among providers already stored for the
                            // organisation, after entity decoding and quote doubling, in the same
                            // way as the provider type lookup.
                            if (ProviderMasterDs.Select("Title = '" + ReplaceReverseSpecialChar(dt.Rows[i][1].ToString().Trim()).Replace("'", "''") + "'").Length > 0)
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line No  " + k.ToString() + " Hospital Name is Duplicate."; }
                                else
                                { Validate = " Line No  " + k.ToString() + " Hospital Name is Duplicate."; }
                            }
                            else
                            {
                                // Stores the decoded name back into the sheet's HospitalName
                                // column, which the bulk copy maps to Title; a duplicate keeps the
                                // raw text but blocks the import anyway.
                                dt.Rows[i]["HospitalName"] = ReplaceReverseSpecialChar(dt.Rows[i][1].ToString().Trim());
                            }
                            // The length is measured on the trimmed but undecoded text. For
                            // example, 195 characters plus encoded ampersands can exceed 200 here
                            // even though the decoded name is shorter.
                            if (dt.Rows[i][1].ToString().Trim().Length > 200)
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line No  " + k.ToString() + "You cannot Enter Hospital Name More then 200 character."; }
                                else
                                { Validate = "  Line No  " + k.ToString() + " You cannot Enter Hospital Name More then 200 character."; }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            { Validate = Validate + "<br> Line No  " + k.ToString() + " Hospital Name Cannot be blank."; }
                            else
                            { Validate = " Line No  " + k.ToString() + " Hospital Name Cannot be blank."; }
                        }
                        // Street lines are optional; only non-blank values are length-checked, and
                        // the check uses the untrimmed text, so leading or trailing spaces count
                        // toward the 150 limit.
                        if (dt.Rows[i][2].ToString().Trim() != null && dt.Rows[i][2].ToString().Trim() != "")
                        {
                            if (dt.Rows[i][2].ToString().Length > 150)
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br>  Line No  " + k.ToString() + "You cannot Enter StreetOne More then 150 character."; }
                                else
                                { Validate = "  Line No  " + k.ToString() + " You cannot Enter StreetOne More then 150 character."; }
                            }
                        }
                        if (dt.Rows[i][3].ToString().Trim() != null && dt.Rows[i][3].ToString().Trim() != "")
                        {
                            if (dt.Rows[i][3].ToString().Length > 150)
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br>  Line No  " + k.ToString() + "You cannot Enter StreetTwo More then 150 character."; }
                                else
                                { Validate = "  Line No  " + k.ToString() + " You cannot Enter StreetTwo More then 150 character."; }
                            }
                        }
                        if (dt.Rows[i][4].ToString().Trim() != null && dt.Rows[i][4].ToString().Trim() != "")
                        {
                            if (dt.Rows[i][4].ToString().Length > 150)
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br>  Line No  " + k.ToString() + "You cannot Enter StreetThree More then 150 character."; }
                                else
                                { Validate = "  Line No  " + k.ToString() + " You cannot Enter StreetThree More then 150 character."; }
                            }
                        }
                        // Country is required and is resolved in the same way as provider type, by
                        // filter lookup and then an upper-case comparison of the decoded values.
                        if (dt.Rows[i][5].ToString().Trim() != null && dt.Rows[i][5].ToString().Trim() != "")
                        {
                            // Non-breaking spaces become ordinary spaces before decoding, so a
                            // title copied with such spaces still matches the stored title.
                            DataRow[] CountryDr = CountryDs.Select("Title = '" + ReplaceReverseSpecialChar(dt.Rows[i][5].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")).Replace("'", "''") + "'");
                            if (CountryDr.Length > 0)
                            {
                                if (ReplaceReverseSpecialChar(dt.Rows[i][5].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(CountryDr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                {
                                    if (Validate != null && Validate != "")
                                    { Validate = Validate + "<br> Line  No  " + k.ToString() + " Issue Country Cannot be found."; }
                                    else
                                    { Validate = "  Line No  " + k.ToString() + " Issue Country Cannot be found."; }
                                }
                                else
                                {
                                    // CountryId must be filled before the state check below, which
                                    // compares against it.
                                    dt.Rows[i]["CountryId"] = CountryDr[0].ItemArray[0].ToString();
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line  No  " + k.ToString() + " Issue Country Cannot be found."; }
                                else
                                { Validate = "  Line No  " + k.ToString() + " Issue Country Cannot be found."; }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            { Validate = Validate + "<br> Line No  " + k.ToString() + " Country Cannot be blank."; }
                            else
                            { Validate = " Line No  " + k.ToString() + " Country Cannot be blank."; }
                        }
                        // State is required; it must exist and must also belong to the country
                        // resolved on this row.
                        if (dt.Rows[i][6].ToString().Trim() != null && dt.Rows[i][6].ToString().Trim() != "")
                        {
                            // The state filter uses Title alone, so when two countries share a
                            // state name the first match is taken and the country check below can
                            // reject it.
                            DataRow[] StateDr = StateDs.Select("Title = '" + ReplaceReverseSpecialChar(dt.Rows[i][6].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")).Replace("'", "''") + "'");
                            if (StateDr.Length > 0)
                            {
                                if (ReplaceReverseSpecialChar(dt.Rows[i][6].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(StateDr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                {
                                    if (Validate != null && Validate != "")
                                    { Validate = Validate + "<br> Line  No  " + k.ToString() + " Issue State Cannot be found."; }
                                    else
                                    { Validate = "  Line No  " + k.ToString() + " Issue State Cannot be found."; }
                                }
                                else
                                {
                                    // The resolved Id is written first so the next filter can read
                                    // it back from the row.
                                    dt.Rows[i]["StateId"] = StateDr[0].ItemArray[0].ToString();
                                    // When the country did not resolve, CountryId is DBNull and
                                    // ToString gives "", so no state matches and the row also gets
                                    // the "not Available for given Country" message.
                                    if (StateDs.Select("Id = '" + dt.Rows[i]["StateId"]?.ToString() + "' and CountryId = '" + dt.Rows[i]["CountryId"]?.ToString() + "'").Length == 0)
                                    {
                                        if (Validate != null && Validate != "")
                                        { Validate = Validate + "<br> Line  No  " + k.ToString() + " State is not Available for given Country."; }
                                        else
                                        { Validate = "  Line No  " + k.ToString() + " State is not Available for given Country."; }
                                    }
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line  No  " + k.ToString() + " Issue State Cannot be found."; }
                                else
                                { Validate = "  Line No  " + k.ToString() + " Issue State Cannot be found."; }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            { Validate = Validate + "<br> Line No  " + k.ToString() + " State Cannot be blank."; }
                            else
                            { Validate = " Line No  " + k.ToString() + " State Cannot be blank."; }
                        }
                        // City is required and must not exceed 50 characters, counted on the
                        // untrimmed text.
                        if (dt.Rows[i][7].ToString().Trim() != null && dt.Rows[i][7].ToString().Trim() != "")
                        {
                            if (dt.Rows[i][7].ToString().Length > 50)
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line No  " + k.ToString() + " You cannot Enter City More then 50 character."; }
                                else
                                { Validate = " Line No  " + k.ToString() + " You cannot Enter City More then 50 character."; }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            { Validate = Validate + "<br> Line No  " + k.ToString() + " City Cannot be blank."; }
                            else
                            { Validate = " Line No  " + k.ToString() + " City Cannot be blank."; }
                        }
                        // Pin code, contact number, remark and website are optional; each is
                        // checked only against its maximum length (20, 10, 500 and 100) on the
                        // untrimmed text.
                        if (dt.Rows[i][8].ToString().Trim() != null && dt.Rows[i][8].ToString().Trim() != "")
                        {
                            if (dt.Rows[i][8].ToString().Length > 20)
                            {

                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line No  " + k.ToString() + " You cannot Enter PinCode More then 20 character."; }
                                else
                                { Validate = " Line No  " + k.ToString() + " You cannot Enter PinCode More then 20 character."; }
                            }
                        }
                        // Only the length is checked here. For example, "98765 43210" is 11
                        // characters and fails even though it holds ten digits.
                        if (dt.Rows[i][9].ToString().Trim() != null && dt.Rows[i][9].ToString().Trim() != "")
                        {
                            if (dt.Rows[i][9].ToString().Length > 10)
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line No  " + k.ToString() + " You cannot Enter ContactNo More then 10 character."; }
                                else
                                { Validate = " Line No  " + k.ToString() + " You cannot Enter ContactNo More then 10 character."; }
                            }
                        }
                        if (dt.Rows[i][10].ToString().Trim() != null && dt.Rows[i][10].ToString().Trim() != "")
                        {
                            if (dt.Rows[i][10].ToString().Length > 500)
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line No  " + k.ToString() + " You cannot Enter Remark More then 500 character."; }
                                else
                                { Validate = " Line No  " + k.ToString() + " You cannot Enter Remark More then 500 character."; }
                            }
                        }
                        if (dt.Rows[i][11].ToString().Trim() != null && dt.Rows[i][11].ToString().Trim() != "")
                        {
                            if (dt.Rows[i][11].ToString().Length > 100)
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line No  " + k.ToString() + " You cannot Enter website More then 100 character."; }
                                else
                                { Validate = " Line No  " + k.ToString() + " You cannot Enter website More then 100 character."; }
                            }
                        }
                        // Email is required and must match the pattern below; the alternate email
                        // uses the same pattern but may be left blank.
                        if (dt.Rows[i][12].ToString().Trim() != null && dt.Rows[i][12].ToString().Trim() != "")
                        {
                            if (!Regex.IsMatch(dt.Rows[i][12].ToString(), @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$"))
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line No  " + k.ToString() + " Please enter valid email."; }
                                else
                                { Validate = " Line No  " + k.ToString() + " Please enter valid email."; }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            { Validate = Validate + "<br> Line No  " + k.ToString() + " Email Cannot be blank."; }
                            else
                            { Validate = " Line No  " + k.ToString() + " Email Cannot be blank."; }
                        }
                        // The same pattern as the primary email; untrimmed text is tested, so
                        // surrounding spaces make the value fail.
                        if (dt.Rows[i][13].ToString().Trim() != null && dt.Rows[i][13].ToString().Trim() != "")
                        {
                            if (!Regex.IsMatch(dt.Rows[i][13].ToString(), @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$"))
                            {
                                if (Validate != null && Validate != "")
                                { Validate = Validate + "<br> Line No  " + k.ToString() + " Please enter valid alternate email."; }
                                else
                                { Validate = " Line No  " + k.ToString() + " Please enter valid alternate email."; }
                            }
                        }
                        // The position check uses column 14, but the value is read by the name
                        // IsSundayAvailable, so the sheet must carry that header.
                        if (dt.Rows[i][14].ToString().Trim() != null && dt.Rows[i][14].ToString().Trim() != "")
                        {
                            // The comparison is exact after decoding, so "true" or "TRUE" are
                            // rejected; only "True" or "False" pass.
                            string SundayValue = ReplaceReverseSpecialChar(dt.Rows[i]["IsSundayAvailable"].ToString().Trim());
                            if (SundayValue != "True" && SundayValue != "False")
                            {
                                // Unlike the other checks, this message always starts with "<br>"
                                // and ends with one, even when it is the first message.
                                Validate += $"<br> Line No {k}: Please enter a valid IsSundayAvailable value ('True' or 'False').<br>";
                            }
                        }
                        // Audit fields are filled for every checked row, even one that failed
                        // validation, because a failure blocks the whole import rather than the
                        // single row.
                        dt.Rows[i]["CreatedUserId"] = SecuritySession.UserProfile.UserId.ToString();
                        // Today's date is stored directly in the DateTime column; time of day is
                        // always midnight.
                        dt.Rows[i]["CreatedDateTime"] = System.DateTime.Today;
                        // Created and updated values are the same user and the same date, since
                        // the row is new.
                        dt.Rows[i]["UpdatedUserId"] = SecuritySession.UserProfile.UserId.ToString();
                        dt.Rows[i]["UpdatedDateTime"] = System.DateTime.Today;
                        // IsObsolete false keeps imported providers visible to the IsObsolete =
                        // @rIsObsolete lookups used by later imports.
                        dt.Rows[i]["IsObsolete"] = false;
                        dt.Rows[i]["OrgId"] = SecuritySession.UserProfile.OrgId;
                        // Status becomes 3 when auto-approve is on and 2 otherwise; these values
                        // are written as they stand, and the Int32 result is converted into the
                        // Int16 column.
                        dt.Rows[i]["Status"] = AutoApproveProvider ? 3 : 2;
                        // The same setup group Id goes on every row; it is used only by the second
                        // bulk copy when auto-approve is on.
                        dt.Rows[i]["SetupGroupId"] = SetupGroupId.ToString();
                        // 0 and 1 are converted by the Boolean columns, so every row starts as not
                        // confirmed by the provider and flagged for email.
                        dt.Rows[i]["IsConfirmByProvider"] = 0;
                        dt.Rows[i]["IsEmailSend"] = 1;
                    }
                }

                else
                {
                    // Reached only when the sheet has no rows; the added columns stay on the
                    // caller's table.
                    dicResult.Add("-2", "No Record Found");
                    return dicResult;
                }
                // Any message at all blocks the whole import, so one bad row out of a thousand
                // leaves the database untouched and returns every message together under "-101".
                if (string.IsNullOrEmpty(Validate))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // The bulk copy uses the connection string passed in by the caller, not
                        // the one held by this class, and is disposed after the write.
                        using (SqlBulkCopy objSQLBulk = new(ConnectionString.Value.DefaultConnection))
                        {
                            objSQLBulk.DestinationTableName = "[sSupport].[tProviderMaster]";
                            // Each mapping pairs a source column in dt with a destination column
                            // in tProviderMaster. Source names such as HospitalName and StreetOne
                            // must exist in the sheet's table, or WriteToServer fails.
                            objSQLBulk.ColumnMappings.Add("ID", "Id".Trim());
                            // HospitalName, filled with the decoded name during validation, feeds
                            // Title.
                            objSQLBulk.ColumnMappings.Add("HospitalName", "Title".Trim().Replace("\u00A0", "").Replace("&nbsp", " ").Replace("&#160;", " "));
                            objSQLBulk.ColumnMappings.Add("ProviderTypeId", "ProviderTypeId".Trim());
                            objSQLBulk.ColumnMappings.Add("StreetOne", "StreetOne".Trim());
                            objSQLBulk.ColumnMappings.Add("StreetTwo", "StreetTwo".Trim());
                            objSQLBulk.ColumnMappings.Add("StreetThree", "StreetThree".Trim());
                            objSQLBulk.ColumnMappings.Add("CountryId", "CountryId".Trim());
                            objSQLBulk.ColumnMappings.Add("StateId", "StateId".Trim());
                            objSQLBulk.ColumnMappings.Add("City", "City".Trim());
                            // The sheet column name and the table column name differ here and for
                            // AlternateEmail and IsSundayAvailable; the mapping is the only place
                            // that links them.
                            objSQLBulk.ColumnMappings.Add("PinCode", "ZipCode".Trim());
                            objSQLBulk.ColumnMappings.Add("ContactNo", "ContactNo".Trim());
                            objSQLBulk.ColumnMappings.Add("Remark", "Remark".Trim());
                            objSQLBulk.ColumnMappings.Add("website", "website".Trim());
                            objSQLBulk.ColumnMappings.Add("EmailId", "EmailId".Trim());
                            objSQLBulk.ColumnMappings.Add("AlternateEmail", "AlternateEmailId".Trim());
                            objSQLBulk.ColumnMappings.Add("IsSundayAvailable", "IsSunday".Trim());
                            objSQLBulk.ColumnMappings.Add("CreatedUserId", "CreatedUserId".Trim());
                            objSQLBulk.ColumnMappings.Add("CreatedDateTime", "CreatedDateTime".Trim());
                            objSQLBulk.ColumnMappings.Add("UpdatedUserId", "UpdatedUserId".Trim());
                            objSQLBulk.ColumnMappings.Add("UpdatedDateTime", "UpdatedDateTime".Trim());
                            objSQLBulk.ColumnMappings.Add("IsObsolete", "IsObsolete".Trim());
                            objSQLBulk.ColumnMappings.Add("OrgId", "OrgId".Trim());
                            objSQLBulk.ColumnMappings.Add("Status", "Status".Trim());
                            // Rows are sent in batches of up to 10000. Without an internal
                            // transaction option, batches already sent stay in the table if a
                            // later batch fails.
                            objSQLBulk.BatchSize = 10000;
                            // Explicit Ids from validation are written. A run of 3 rows starting
                            // after counter 57 inserts Ids 58 to 60, and the counter update
                            // further down then records them.
                            objSQLBulk.WriteToServer(dt);
                        }
                        // Only auto-approved imports are linked to the setup group and emailed;
                        // otherwise the rows stay at Status 2 with no link.
                        if (AutoApproveProvider)
                        {
                            // A second bulk copy reads the same in-memory table, now mapping ID to
                            // ProviderId, so each link row points at the provider just inserted
                            // with that Id.
                            using (SqlBulkCopy objSQLBulk = new(ConnectionString.Value.DefaultConnection))
                            {
                                objSQLBulk.DestinationTableName = "[sSupport].[tSetupGroupWiseProviderMaster]";
                                objSQLBulk.ColumnMappings.Add("SetupGroupId", "SetupGroupId".Trim());
                                // The link rows take their Id, IsObsolete, OrgId and audit values
                                // from the same row as the provider, so both tables agree.
                                objSQLBulk.ColumnMappings.Add("ID", "ProviderId".Trim());
                                objSQLBulk.ColumnMappings.Add("IsObsolete", "IsObsolete".Trim());
                                objSQLBulk.ColumnMappings.Add("IsConfirmByProvider", "IsConfirmByProvider".Trim());
                                objSQLBulk.ColumnMappings.Add("OrgId", "OrgId".Trim());
                                objSQLBulk.ColumnMappings.Add("CreatedUserId", "CreatedUserId".Trim());
                                objSQLBulk.ColumnMappings.Add("CreatedDateTime", "CreatedDateTime".Trim());
                                objSQLBulk.ColumnMappings.Add("UpdatedUserId", "UpdatedUserId".Trim());
                                objSQLBulk.ColumnMappings.Add("UpdatedDateTime", "UpdatedDateTime".Trim());
                                objSQLBulk.ColumnMappings.Add("IsEmailSend", "IsEmailSend".Trim());
                                objSQLBulk.BatchSize = 10000;
                                try
                                {
                                    objSQLBulk.WriteToServer(dt);
                                    // Field<int>("ID") reads the Id assigned during validation;
                                    // any failure surfaces as the wrapped exception below.
                                    var ListProviderResultVM = dt.AsEnumerable()
                                   .Select(row => new ProviderMaster
                                   {
                                       ProviderId = row.Field<int>("ID"),
                                       IsObsolete = row.Field<bool>("IsObsolete"),
                                       IsConfirmByProvider = row.Field<bool>("IsConfirmByProvider"),
                                       OrgId = row.Field<int>("OrgId"),
                                       EmailId = row.Field<string>("EmailId")
                                   })
                                   .ToList();
                                    // Passes the projected providers with the session's
                                    // organisation and user to ProviderSetupWiseDB.SendEmail; this
                                    // awaited call runs after both bulk copies have written.
                                    await _CommonProviderDB.SendEmail(ListProviderResultVM, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                                }
                                catch (Exception ex)
                                {
                                    // Providers are already saved by this point, so the counter is
                                    // moved past their Ids before the rethrown exception is caught
                                    // and logged by the outer handler.
                                    await clConnObj.ExecuteSQLScalarAsync("update sCommon.tTableRowId set CurrentNumber = (select max(Id) from sSupport.tProviderMaster) where OrgId=@rOrgId and TableTitle='sSupport.tProviderMaster'", CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                                    // Wrapping keeps the original error as the inner exception;
                                    // the outer catch then logs it and the method returns an empty
                                    // dictionary.
                                    throw new Exception("Bulk insert failed.", ex);
                                }
                            }
                        }
                        // The leading SELECT 1 gives the scalar that the next line compares with
                        // 1. The UPDATE sets the counter to the highest Id in tProviderMaster; for
                        // example, after inserting 58 to 60 with no higher Id stored, the counter
                        // becomes 60.
                        strSql = "select 1; update sCommon.tTableRowId set CurrentNumber = (select max(Id) from sSupport.tProviderMaster) where OrgId=@rOrgId and TableTitle='sSupport.tProviderMaster'";
                        // Any scalar other than 1 is reported as "-3", even though the providers
                        // were already written.
                        if (Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strSql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))) == 1)
                        { dicResult.Add("1", "Data Imported Successfully."); return dicResult; }
                        else
                        { dicResult.Add("-3", "Data Save Some problem"); return dicResult; }
                    }
                }
                else
                {
                    // Returns all collected messages in one string separated by "<br>", ready to
                    // be shown as HTML.
                    dicResult.Add("-101", Validate);
                    return dicResult;
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try, from the lookup batch to the bulk copies and the
                // email step, ends here; it is logged and does not reach the caller.
                Log.Error(ex, ex.Message);
            }
            // Reached only after a logged exception, since every other path returns earlier; the
            // dictionary is then empty.
            return dicResult;
        }
        /// <summary>
        /// Turns entity-like text back into characters by applying a fixed sequence of Replace
        /// calls, each working on the result of the ones before it, so reordering the lines changes
        /// the output. For example, "A &amp;amp; B" becomes "A &amp; B" at the first step. A null
        /// argument would throw, but callers always pass ToString results.
        /// </summary>
        private string ReplaceReverseSpecialChar(string str)
        {
            // The "&"-prefixed forms are handled before the "#"-prefixed ones below, so a sequence
            // is decoded by its full "&..." form where one is present.
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "`");
            // Removes any remaining "amp;" left after the full "&amp;" form was handled above, so
            // "&amp;amp;" becomes "&" in the end.
            str = str.Replace("amp;", "");
            str = str.Replace("&#176;", "°");
            str = str.Replace("&#39;", "`");
            str = str.Replace("#amp;", "&");
            str = str.Replace("#gt;", ">");
            str = str.Replace("#quot;", "\"");
            str = str.Replace("#lt;", "<");
            str = str.Replace("#39;", "``");
            str = str.Replace("#40;", "{");
            str = str.Replace("#41;", "}");
            str = str.Replace("#43;", ",");
            str = str.Replace("#45;", "^");
            str = str.Replace("#46;", "%");
            str = str.Replace("#47;", "!");
            str = str.Replace("#48;", "@");
            str = str.Replace("#49;", "#");
            str = str.Replace("#50;", "$");
            str = str.Replace("#51;", ")");
            str = str.Replace("#52;", "(");
            str = str.Replace("#53;", "?");
            str = str.Replace("#54;", "\"");
            str = str.Replace("#55;", "/");
            str = str.Replace("#56;", "");
            str = str.Replace("#57;", "\"\"");
            // Runs last and removes "&#160;" outright, whereas the lookups replace it with a space
            // before calling this method, so in those lookups it has already become a space.
            str = str.Replace("&#160;", "");
            return str;
        }

    }
}
