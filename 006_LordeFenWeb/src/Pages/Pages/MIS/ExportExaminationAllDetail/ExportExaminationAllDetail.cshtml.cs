/*
 * Serves the cascading dropdown requests and the Excel export of the examination "all detail"
 * page. Each dropdown handler parses a JSON body, reads one id and runs a query scoped to the
 * signed-in user's organisation, with the obsolete flag passed as false. It replies with the first
 * result table as JSON array text inside a list of key/value pairs. OnPostExportAsync checks the
 * bound filter properties and calls GetExaminationAllData before passing ExaminationSearchObject
 * to the data layer, then audits and streams an .xls file. A static helper renders a DataSet as
 * tab-separated Unicode text.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.ClinicalInformationBE;
using Serilog;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;

namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostCompanyGroupChanged([FromBody] object Obj)
        {
            try
            {
                // The body arrives as an untyped object; going through ToString and JObject.Parse
                // gives a dynamic object whose keys can be read by name, and a body that is not a
                // JSON object throws into the catch below.
                dynamic Ob = JObject.Parse(Obj.ToString());
                int CompanyGroupId = 0;
                // A missing or blank value, the literal "undefined" sent by script, or non-numeric
                // text all leave CompanyGroupId at 0; for example "12" gives 12, while "abc" fails
                // TryParse and stays 0.
                if (Ob["ddlCompanyGroup"] != null && !String.IsNullOrWhiteSpace(Ob["ddlCompanyGroup"].ToString()) && Ob["ddlCompanyGroup"].ToString() != "undefined")
                    Int32.TryParse(Ob["ddlCompanyGroup"].ToString(), out CompanyGroupId );
                // Starts as a DataSet with no tables, so when no group is chosen the reply below
                // falls through to "[]" without a database call.
                DataSet dsCompany = new();
                if (CompanyGroupId > 0)
                {
                    dsCompany = await clConnObj.getDataSetAsync(S.Script_1.QryGetCompany, CommandType.Text,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                    , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString())
                                    , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, CompanyGroupId.ToString()));
                }
               
                var dropdown = new Dictionary<int, string>();
                // The reply is a list holding one pair with key 1, whose value is itself JSON
                // text: the first table's rows, or "[]" when there is no table or no row. The
                // client therefore has to parse that value a second time.
                dropdown.Add(1, ((dsCompany.Tables.Count > 0) && (dsCompany.Tables[0].Rows.Count > 0) ? clConnObj.DataTableToJSONArray(dsCompany.Tables[0], false) : "[]"));

                return new JsonResult(dropdown.ToList());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the reply is an empty JSON string rather than the list shape, so
                // callers must handle both forms.
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Unlike the company group handler, a missing or zero location falls back to
        /// QryddlCompany, which takes only the organisation and obsolete parameters, instead of
        /// replying with an empty list.
        /// </summary>
        public async Task<IActionResult> OnPostLocationChanged([FromBody] object Obj)
        {
            try
            {
                dynamic Ob = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                int LocId = 0;
                if (Ob["Locationddl"] != null && Ob["Locationddl"] != "undefined" && Ob["Locationddl"].ToString() != "")
                    Int32.TryParse(Ob["Locationddl"].ToString(), out LocId);
                DataSet dsCompany = new();
                if (LocId > 0)
                {
                    dsCompany = await clConnObj.getDataSetAsync(S.Script_1.QryGetLocationCompany, CommandType.Text,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                    , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString())
                                    , clConnObj.GetSqlParam("@rLocId", SqlDbType.Int, LocId.ToString()));
                }
                else
                {
                    dsCompany = await clConnObj.getDataSetAsync(S.Script_1.QryddlCompany, CommandType.Text,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));

                }
                var dropdown = new Dictionary<int, string>();
                dropdown.Add(1, ((dsCompany.Tables.Count > 0) && (dsCompany.Tables[0].Rows.Count > 0) ? clConnObj.DataTableToJSONArray(dsCompany.Tables[0], false) : "[]"));

                return new JsonResult(dropdown.ToList());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }


        /// <summary>
        /// Only a body that reads "rel" after CheckNullString and lower-casing gets table data
        /// back; any other value gets the single pair key 1 with an empty string, set up first in
        /// Test. The round group query runs synchronously before that check either way.
        /// </summary>
        public async Task<IActionResult> OnPostChangesddlExaminationtype([FromBody] object str)
        {
            try
            {
                var Test = new Dictionary<int, string>();

                Test.Add(1, "");

                DataSet dsRoundGroup = clConnObj.getDataSet(S.Script_1.QryGetRoundGrouplanwise, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));

                DataTable dtCompany = new();

                if (dsRoundGroup.Tables.Count > 0)
                {
                    if (true)
                    {
                        // The placeholder row with Id 0 is appended after the query's rows; the
                        // table must have Id and Name columns, otherwise the assignment throws and
                        // the catch replies with an empty string.
                        DataRow dr = dsRoundGroup.Tables[0].NewRow();
                        dr["Id"] = 0;
                        dr["Name"] = "Select Round";
                        dsRoundGroup.Tables[0].Rows.Add(dr);
                        // AcceptChanges marks the added row as unchanged, so the table carries no
                        // pending edits when it is serialized.
                        dsRoundGroup.Tables[0].AcceptChanges();
                    }
                }

                DataTable? dtLocation = null;

                if (clConnObj.CheckNullString(str).ToLower() == "rel")
                {
                    // dsCompany is created here with no tables, so dtCompany becomes an empty
                    // DataTable and the copy step below is skipped.
                    DataSet dsCompany = new();
                    if (dsRoundGroup.Tables.Count > 0)
                         dtCompany = dsCompany.Tables.Count > 0 ? dsCompany.Tables[0] : new DataTable();

                  
                    if (dsRoundGroup.Tables.Count > 0 && dtCompany.Rows.Count > 0)
                    {
                        // Copy gives a detached table, because a DataTable can belong to only one
                        // DataSet; the rename then addresses index 2, so it relies on the round
                        // query having returned exactly two tables before this add.
                        dsRoundGroup.Tables.Add(dtCompany.Copy());
                        dsRoundGroup.Tables[2].TableName = "Table3";
                    }

                    if (dsRoundGroup.Tables.Count > 0 && dtLocation != null)
                    {
                        dsRoundGroup.Tables.Add(dtLocation.Copy());
                        dsRoundGroup.Tables[3].TableName = "Table4";
                    }

                    Test = new Dictionary<int, string>();


                    // Keys 1 to 4 map to tables 0 to 3, and each key after 1 is added only when
                    // that table exists. For example, a query returning two tables yields keys 1
                    // and 2, and an empty table still gives its key with "[]".
                    Test.Add(1, ((dsRoundGroup.Tables.Count > 0) && (dsRoundGroup.Tables[0].Rows.Count > 0) ? clConnObj.DataTableToJSONArray(dsRoundGroup.Tables[0], false) : "[]"));

                    if (dsRoundGroup.Tables.Count > 1)
                        Test.Add(2, ((dsRoundGroup.Tables.Count > 1) && (dsRoundGroup.Tables[1].Rows.Count > 0) ? clConnObj.DataTableToJSONArray(dsRoundGroup.Tables[1], false) : "[]"));
                    if (dsRoundGroup.Tables.Count > 2)
                        Test.Add(3, ((dsRoundGroup.Tables.Count > 2) && (dsRoundGroup.Tables[2].Rows.Count > 0) ? clConnObj.DataTableToJSONArray(dsRoundGroup.Tables[2], false) : "[]"));
                    if (dsRoundGroup.Tables.Count > 3)
                        Test.Add(4, ((dsRoundGroup.Tables.Count > 3) && (dsRoundGroup.Tables[3].Rows.Count > 0) ? clConnObj.DataTableToJSONArray(dsRoundGroup.Tables[3], false) : "[]"));


                    var result = new KeyValuePair<string, dynamic>();
                    // The "true" key is never sent; only Value is listed, so this reply has the
                    // same shape as the other handlers.
                    result = new KeyValuePair<string, dynamic>("true", Test);

                    return new JsonResult(result.Value.ToList());

                }


                return new JsonResult(Test.ToList());

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

       
        /// <summary>
        /// With rGroupId missing or 0 there is no fallback query, so the DataSet stays without
        /// tables, no placeholder is added and the reply is key 1 with "[]".
        /// </summary>
        public async Task<IActionResult> OnPostRoundGroupChanged([FromBody] object Obj)
        {
            try
            {
                dynamic Ob = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                int rgroupid = 0;
                if (Ob["rGroupId"] != null && Ob["rGroupId"] != "undefined" && Ob["rGroupId"].ToString() != "")
                    Int32.TryParse(Ob["rGroupId"].ToString(), out rgroupid );
                DataSet dsRound = new();
                if (rgroupid > 0)
                {
                    dsRound =  await clConnObj.getDataSetAsync(S.Script_1.QryGetRoundgroupwise, CommandType.Text,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                    , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString())
                                    , clConnObj.GetSqlParam("@rgroupid", SqlDbType.Int, rgroupid.ToString()));
                }
               


             
                if (dsRound.Tables.Count > 0)
                {
                    if (true)
                    {
                        // With three rounds returned, the table ends up with four rows, the query
                        // rows followed by "Select Round" with Id 0.
                        DataRow dr = dsRound.Tables[0].NewRow();
                        dr["Id"] = 0;
                        dr["Name"] = "Select Round";
                        dsRound.Tables[0].Rows.Add(dr);
                        dsRound.Tables[0].AcceptChanges();
                    }
                }
                var Test = new Dictionary<int, string>();


                Test.Add(1, ((dsRound.Tables.Count > 0) && (dsRound.Tables[0].Rows.Count > 0) ? clConnObj.DataTableToJSONArray(dsRound.Tables[0], false) : "[]"));
               

                return new JsonResult(Test.ToList());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }


        /// <summary>
        /// The variable named rgroupid holds the store location id here. A zero id falls back to
        /// QryddlRound for all of the organisation's rounds, so whenever either query returns a
        /// table the placeholder is added.
        /// </summary>
        public async Task<IActionResult> OnPostStoreLocationChanged([FromBody] object Obj)
        {
            try
            {
                dynamic Ob = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                int rgroupid = 0;
                if (Ob["rStoreLocId"] != null && Ob["rStoreLocId"] != "undefined" && Ob["rStoreLocId"].ToString() != "")
                    Int32.TryParse(Ob["rStoreLocId"].ToString(), out rgroupid);
                DataSet dsRound = new();
                if (rgroupid > 0)
                {
                    dsRound = await clConnObj.getDataSetAsync(S.Script_1.QryGetStoreLocationwise, CommandType.Text,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                    , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString())
                                    , clConnObj.GetSqlParam("@rStoreLocId", SqlDbType.Int, rgroupid.ToString()));
                }
                else
                {
                    dsRound = await clConnObj.getDataSetAsync(S.Script_1.QryddlRound, CommandType.Text,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                    , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));

                }

                if (dsRound.Tables.Count > 0)
                {
                    if (true)
                    {
                        DataRow dr = dsRound.Tables[0].NewRow();
                        dr["Id"] = 0;
                        dr["Name"] = "Select Round";
                        dsRound.Tables[0].Rows.Add(dr);
                        dsRound.Tables[0].AcceptChanges();
                    }
                }
                var Test = new Dictionary<int, string>();


                Test.Add(1, ((dsRound.Tables.Count > 0) && (dsRound.Tables[0].Rows.Count > 0) ? clConnObj.DataTableToJSONArray(dsRound.Tables[0], false) : "[]"));


                return new JsonResult(Test.ToList());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }


        public async Task<IActionResult> OnPostExportAsync()
        {
            try
            {
                // Validation runs in a fixed order: examination type first, then the type-specific
                // rule. Each failure reloads the dropdowns before Page() so the redisplayed form
                // still has its lists.
                if (ddlExaminationtypeId <= 0)
                {
                    TempData["ValidationMessage"] = "Select Examination Type";
                    await LoadDropDowns();
                    return Page();
                }
                if (ddlExaminationtypeId == 1)
                {
                    // For examination type 1 a round group or a non-blank Code is enough; the
                    // round itself is not needed.
                    if(ddlRoundGroupId<=0 && String.IsNullOrWhiteSpace(Code))
                    {
                        TempData["ValidationMessage"] = "Select Round Group or Code";
                        await LoadDropDowns();
                        return Page();
                    }
                }
                
                // For any type other than 1, a missing round is answered with a JSON pair (false,
                // "Select Round") instead of a page. For example, type 2 with round 0 gets this
                // reply, while type 1 with round 0 continues.
                if (ddlRoundId <= 0 && ddlExaminationtypeId !=1)
                {
                    return new JsonResult(new KeyValuePair<bool, string>(false, "Select Round"));
                }
                GetExaminationAllData();
                var result = await _ExaminationDB.GetExaminationAllDataExport(ExaminationSearchObject);
                // The audit entry and the file are produced only when CheckNullOrEmptyString
                // reports the result string as having content. Otherwise the method sets "No
                // Record Found" and redisplays the page.
                if (!result.CheckNullOrEmptyString())
                {

                    // The audit is written only for a signed-in user id above 0, and the activity
                    // is logged with a record id of 0.
                    if (SecuritySession.UserProfile.UserId > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(
                                SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                (Int32)Enums.AuditActivityTypeList.ExportExamination,
                                Enums.PortalActionTypeList.Export.ToString(),
                                0);
                    }

                    // The conversion is done by the shared ExportToExcelCommon helper from the
                    // string result, not by the static DataSet method in this class.
                    var bytedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(result);

                    // The file name embeds the current local time; "hh" is the 12-hour hour with
                    // no AM/PM marker.
                    return File(bytedata, "application/vnd.ms-excel", "ExaminationALLDATA-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                }
                TempData["InfoMessage"] = "No Record Found";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Errors are logged and turned into a page message, and then the page is reloaded
                // the same way as the no-data case.
                TempData["ErrorMessage"] = "Error on loading data";
            }
            await LoadDropDowns(); return Page();
        }

        /// <summary>
        /// Builds a header line of column names, then one line per row, with a tab after each field
        /// and "\r\n" after each line. Exceptions, including a DataSet with no tables at
        /// ds.Tables[0], are logged and produce a zero-length array.
        /// </summary>
        public static byte[] GetByteData_FromDataSet_ForExport(DataSet ds)
        {
            byte[] data = null;
            try
            {
                string strValue = "";
                string value = "";

                // Every header name is followed by a tab, so the header line ends with a trailing
                // tab before its "\r\n", the same as the data lines.
                for (int columns = 0; columns < ds.Tables[0].Columns.Count; columns++)
                {
                    if ((ds.Tables[0].Columns.ToString().ToUpper().Contains("ID")) == false)
                    {
                        value = value.ToString() + Convert.ToString(ds.Tables[0].Columns[columns].ColumnName) + "\t";
                    }
                }
                strValue = strValue + value + "\r\n";


                // Cells holding a plain number such as -12 are kept as they are. In other cells
                // every leading restricted character is removed, so "--5" becomes "5".
                string[] restrictedChars = { "=", "-", "@", "%", "|" };

                // Clone copies the schema without rows, so column types can still be switched to
                // string. ImportRow then brings the values in as text, which lets cleaned strings
                // be written back into columns of any original type.
                DataTable dt = ds.Tables[0].Clone();
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    dt.Columns[j].DataType = typeof(string);
                }
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    dt.ImportRow(dr);
                }

                for (int rows = 0; rows < dt.Rows.Count; rows++)
                {
                    string val_Main = "";
                    for (int columns = 0; columns < dt.Columns.Count; columns++)
                    {
                        if ((dt.Columns.ToString().ToUpper().Contains("ID")) == false)
                        {
                            var columnName = dt.Columns[columns].ColumnName;
                            var type = dt.Columns[columns].DataType.Name.ToString();
                            // Line breaks inside a value become two spaces and are stored back
                            // into the cell, so one value cannot split a row across lines of the
                            // tab-separated output.
                            var data1 = dt.Rows[rows][columnName].ToString().Replace("\r\n", "  ").Replace("\n", "  ");
                            dt.Rows[rows][columnName] = data1;
                            // The number test uses the invariant culture with float and thousands
                            // styles, so "-12", "1,234.5" and "1e3" are left untouched, while
                            // "-abc" and "=SUM(A1)" go on to the check of their first character.
                            if (!string.IsNullOrEmpty(data1) && !decimal.TryParse(data1, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out _))
                            {
                                var first = data1.Substring(0, 1);
                                for (int i = 0; i < restrictedChars.Length; i++)
                                {
                                    if (first == restrictedChars[i])
                                    {
                                        var someting = data1;
                                        // TrimStart with all five characters removes any mix of
                                        // them, so "=-@x" becomes "x". A first character can match
                                        // only one entry, so the trim runs at most once per cell.
                                        someting = someting.TrimStart(string.Concat(restrictedChars).ToCharArray());
                                        dt.Rows[rows][columnName] = someting;
                                    }
                                }

                            }


                            // The cell is read by index after cleaning, so the trimmed text is
                            // what gets written out, followed by a tab.
                            val_Main = val_Main.ToString() + Convert.ToString(dt.Rows[rows][columns].ToString().Replace("\r\n", "")) + "\t";

                        }
                    }
                    // A row whose fields joined to empty text is left out of the output.
                    if ((LordeFen.Core.Common.Common.CheckNullString(val_Main)) != "")
                    {
                        strValue = strValue + val_Main + "\r\n";
                    }
                }
                if ((LordeFen.Core.Common.Common.CheckNullString(strValue)) != "")
                {
                    // Encoding.Unicode writes UTF-16 little-endian, and GetBytes adds no byte
                    // order mark.
                    data = System.Text.Encoding.Unicode.GetBytes(strValue);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the method returns an empty byte array instead of null.
                return System.Text.Encoding.Unicode.GetBytes(""); ;
            }
            return data;
        }
    }

}
