/*
 * Imports disease master records from a spreadsheet-built DataSet into sExamination.tDiseaseMaster
 * for the signed-in user's organisation. ImportClickValidate loads the existing disease systems
 * and diseases, reads the current Id counter through GetMaxIdForProvider, then checks and fills in
 * each sheet row. Every problem it finds is collected into one HTML string joined with <br>. Only
 * when nothing was collected are the rows written with SqlBulkCopy and the counter in
 * sCommon.tTableRowId moved to the highest stored Id. The organisation and user come from
 * SecuritySession.UserProfile, and the result is a dictionary holding one status code and its
 * message.
 */
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

public class ImportDiseaseMaterDB
{
    private readonly IOptions<ConnectionStrings> strConnectionString;
    private clConn clConnObj => new clConn(strConnectionString);

    public ImportDiseaseMaterDB(IOptions<ConnectionStrings> strConnectionString,
        IHttpContextAccessor context)
    {
        this.strConnectionString = strConnectionString;
    }

    /// <summary>
    /// Returns the Id counter row for the disease master table of the current organisation, reading
    /// a null counter as 0. When no such row exists, the returned table is empty.
    /// </summary>
    public async Task<DataSet> GetMaxIdForProvider()
    {
        var dataSet = new DataSet();
        try
        {
            var strsql = "select isnull(CurrentNumber,0) as 'CurrentNumber' from sCommon.tTableRowId where OrgId=@rOrgId and TableTitle='sExamination.tDiseaseMaster'";
            dataSet = await clConnObj.getDataSetAsync(strsql, CommandType.Text,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return dataSet;
    }

    /// <summary>
    /// Lists the import field names registered for ImportDiseaseMaster, ordered by ColumnIndex.
    /// </summary>
    public async Task<DataSet> GetImportField()
    {
        var dataSet = new DataSet();
        try
        {
            var strsql =
                "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName=@rFunctionalityName order by ColumnIndex";
            dataSet = await clConnObj.getDataSetAsync(strsql, CommandType.Text,
                clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.NVarChar, "ImportDiseaseMaster"));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return dataSet;
    }

    /// <summary>
    /// Sheet positions are fixed: column 0 is the code, 1 the disease name, 2 the disease system
    /// title, and 4 to 7 the yes/no flags. The bulk copy also reads columns named Code, Title and
    /// Reminder. Result keys are -2 for no rows, -101 for validation messages, 1 for imported and
    /// -3 when the counter batch does not return 1. Any caught exception leaves the dictionary
    /// empty.
    /// </summary>
    public async Task<Dictionary<string, object>> ImportClickValidate(DataSet dtExcelData,
        IOptions<ConnectionStrings> ConnectionString)
    {
        var Validate = "";
        var dt = dtExcelData.Tables[0];
        var dysresult = new Dictionary<string, object>();

        try
        {
            // Both selects run in one batch, so the DataSet gets two tables: systems first,
            // diseases second.
            var strSql =
                " select Id,Title from sExamination.tDiseaseSystemMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
            strSql += " select Id,Title,Code from sExamination.tDiseaseMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
            var Ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

            var DiseaseSystemMasterDs = Ds.Tables[0];
            var DiseaseMasterDs = Ds.Tables[1];

            // Rows[0] expects a counter row to exist; without one the index throws and the method
            // ends through the catch.
            var IdForDiseaseMaster = Convert.ToInt32((await GetMaxIdForProvider()).Tables[0].Rows[0][0]);

            // The columns are added to the caller's own table. Passing the same DataSet twice
            // makes the second Add throw a duplicate-column error.
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("DiseaseSystemId", typeof(int));
            dt.Columns.Add("IsCommon", typeof(byte));
            dt.Columns.Add("IsForOPD", typeof(byte));
            dt.Columns.Add("IsCommonForExamination", typeof(byte));
            dt.Columns.Add("IsGenetic", typeof(byte));
            dt.Columns.Add("CreatedUserId", typeof(long));
            dt.Columns.Add("CreatedDateTime", typeof(DateTime));
            dt.Columns.Add("UpdatedUserId", typeof(long));
            dt.Columns.Add("UpdatedDateTime", typeof(DateTime));
            dt.Columns.Add("IsObsolete", typeof(bool));
            dt.Columns.Add("OrgId", typeof(int));

            if (dt.Rows.Count > 0)
            {
                var line = 1;
                for (var i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    line = line + 1;
                    // A row whose code, name and system are all blank stops the scan. Its message
                    // also blocks the whole import, so rows above it are not saved either.
                    if (string.IsNullOrEmpty(dt.Rows[i][0].ToString().Trim()) &&
                        string.IsNullOrEmpty(dt.Rows[i][1].ToString().Trim()) &&
                        string.IsNullOrEmpty(dt.Rows[i][2].ToString().Trim()))
                    {
                        if (Validate != null && Validate != "")
                            Validate = Validate + "<br> Line No  " + line + " Please Enter Proper Value.";
                        else
                            Validate = " Line No  " + line + " Please Enter Proper Value.";
                        break;
                    }
                    
                    // New Ids continue from the counter: with a counter of 40, three rows get 41,
                    // 42 and 43. Ids are assigned before validation finishes, but nothing is
                    // written unless every row passes.
                    if (IdForDiseaseMaster >= 0)
                    {
                        // The "Id" lookup finds the "ID" column added above, because DataRow
                        // column names match regardless of case when there is no exact match.
                        dt.Rows[i]["Id"] = IdForDiseaseMaster + 1;
                        IdForDiseaseMaster = IdForDiseaseMaster + 1;
                    }
                    if (dt.Rows[i][0].ToString().Trim() != null && dt.Rows[i][0].ToString().Trim() != "")
                    {
                        // Single quotes are doubled for DataTable filter syntax, so O'Neil is
                        // searched as 'O''Neil'. A code counts as a duplicate when it is stored
                        // for the organisation or appears on an earlier sheet row.
                        var rows = DiseaseMasterDs.Select("Code = '" + dt.Rows[i][0].ToString().Replace("'", "''") + "'");
                        if (rows.Length > 0 || IsRepeatedInSheet(dt, i, 0))
                        {

                            if (Validate != null && Validate != "") Validate = Validate + "<br> Line No  " + line + " Code is Duplicate.";
                            else Validate = " Line No  " + line + " Code is Duplicate.";
                        }

                        // The length is measured on the untrimmed text.
                        if (dt.Rows[i][0].ToString().Length > 51)
                        {
                            if (Validate != null && Validate != "")
                                Validate = Validate + "<br> Line No  " + line + " You cannot Enter Code More then 50 character.";
                            else
                                Validate = " Line No  " + line + " You cannot Enter Code More then 50 character.";
                        }
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                            Validate = Validate + "<br> Line No  " + line + " Code Cannot be blank.";
                        else
                            Validate = " Line No  " + line + " Code Cannot be blank.";

                    }
                    if (dt.Rows[i][1].ToString().Trim() != null && dt.Rows[i][1].ToString().Trim() != "")
                    {
                        // Disease names follow the same duplicate rule as codes: stored for the
                        // organisation, or repeated on an earlier row.
                        var rows = DiseaseMasterDs.Select("Title = '" + dt.Rows[i][1].ToString().Replace("'", "''") + "'");
                        if (rows.Length > 0 || IsRepeatedInSheet(dt, i, 1))
                        {

                            if (Validate != null && Validate != "") Validate = Validate + "<br> Line No  " + line + " Disease Name is Duplicate.";
                            else Validate = " Line No  " + line + " Disease Name is Duplicate.";
                        }

                        if (dt.Rows[i][1].ToString().Length > 101)
                        {
                            if (Validate != null && Validate != "")
                                Validate = Validate + "<br> Line No  " + line + "You cannot Enter Disease Name More then 100 character.";
                            else
                                Validate = "  Line No  " + line + " You cannot Enter Disease Name More then 100 character.";
                        }
                    }

                    if (dt.Rows[i][2].ToString().Trim() != null && dt.Rows[i][2].ToString().Trim() != "")
                    {
                        // Before the lookup, non-breaking spaces written as &#160; or U+00A0
                        // become plain spaces, HTML entities are decoded and quotes are doubled.
                        var rows = DiseaseSystemMasterDs.Select("Title = '" + ReplaceReverseSpecialChar(dt.Rows[i][2].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")).Replace("'", "''") + "'");
                        if (rows.Length > 0)
                        {
                            // DataTable.Select compares without regard to case by default. This
                            // second check of the decoded, upper-cased titles must also agree
                            // before the system Id is copied into the row.
                            if (ReplaceReverseSpecialChar(dt.Rows[i][2].ToString().Trim()).ToUpper() !=
                                ReplaceReverseSpecialChar(rows[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (Validate != null && Validate != "")
                                    Validate = Validate + "<br> Line  No  " + line + " Disease System Cannot be found.";
                                else
                                    Validate = "  Line No  " + line + " Disease System Cannot be found.";
                            }

                            else
                            {
                                dt.Rows[i]["DiseaseSystemId"] = rows[0].ItemArray[0].ToString();
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                                Validate = Validate + "<br> Line  No  " + line + " Disease System Cannot be found.";
                            else
                                Validate = "  Line No  " + line + " Disease System Cannot be found.";
                        }
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                            Validate = Validate + "<br> Line  No  " + line + "Disease System Cannot be blank.";
                        else
                            Validate = "  Line No  " + line + "Disease System Cannot be blank.";
                    }
               

                    // Each flag is 1 only for the exact trimmed text Yes, Y or 1. Values such as
                    // yes, y, blank or anything else give 0.
                    if (dt.Rows[i][4].ToString().Trim() != "Yes" && dt.Rows[i][4].ToString().Trim() != "Y" &&
                        dt.Rows[i][4].ToString().Trim() != "1")
                        dt.Rows[i]["IsCommon"] = 0;
                    else
                        dt.Rows[i]["IsCommon"] = 1;

                    if (dt.Rows[i][5].ToString().Trim() != "Yes" && dt.Rows[i][5].ToString().Trim() != "Y" &&
                        dt.Rows[i][5].ToString().Trim() != "1")
                        dt.Rows[i]["IsForOPD"] = 0;
                    else
                        dt.Rows[i]["IsForOPD"] = 1;

                    if (dt.Rows[i][6].ToString().Trim() != "Yes" && dt.Rows[i][6].ToString().Trim() != "Y" &&
                        dt.Rows[i][6].ToString().Trim() != "1")
                        dt.Rows[i]["IsCommonForExamination"] = 0;
                    else
                        dt.Rows[i]["IsCommonForExamination"] = 1;
                    
                  
                    if (dt.Rows[i][7].ToString().Trim() != "Yes" && dt.Rows[i][7].ToString().Trim() != "Y" &&
                        dt.Rows[i][7].ToString().Trim() != "1")
                        dt.Rows[i]["IsGenetic"] = 0;
                    else
                        dt.Rows[i]["IsGenetic"] = 1;

                    // Audit fields carry the session user and DateTime.Today, which is the current
                    // date at midnight with no time part.
                    dt.Rows[i]["CreatedUserId"] = SecuritySession.UserProfile.UserId.ToString();
                    dt.Rows[i]["CreatedDateTime"] =
                        DateTime.Today;
                    dt.Rows[i]["UpdatedUserId"] = SecuritySession.UserProfile.UserId.ToString();
                    dt.Rows[i]["UpdatedDateTime"] =
                        DateTime.Today;
                    dt.Rows[i]["IsObsolete"] = false;
                    dt.Rows[i]["OrgId"] = SecuritySession.UserProfile.OrgId;
                }
            }
            else
            {
                dysresult.Add("-2", "No Record Found");
                return dysresult;
            }

            // Rows are saved only when no message was collected.
            if (string.IsNullOrEmpty(Validate))
            {
                if (dt.Rows.Count > 0)
                {
                    // SqlBulkCopy opens its own connection from the ConnectionString argument,
                    // separate from clConn. The mappings pair sheet column names with table
                    // columns, for example Reminder to Remark.
                    using (var copy = new SqlBulkCopy(ConnectionString.Value.DefaultConnection))
                    {
                        copy.DestinationTableName = "[sExamination].[tDiseaseMaster]";

                        copy.ColumnMappings.Add("Id", "Id".Trim());
                        copy.ColumnMappings.Add("Code",
                            "Code".Trim().Replace("\u00A0", "").Replace("&nbsp", " "));
                        copy.ColumnMappings.Add("Title",
                               "Title".Trim().Replace("\u00A0","").Replace("&nbsp"," "));
                        copy.ColumnMappings.Add("DiseaseSystemId", "DiseaseSystemId".Trim());
                        copy.ColumnMappings.Add("Reminder", "Remark".Trim());
                        copy.ColumnMappings.Add("IsCommon", "IsCommon");
                        copy.ColumnMappings.Add("IsForOPD", "IsForOPD");
                        copy.ColumnMappings.Add("IsCommonForExamination", "IsCommonForExamination");
                        copy.ColumnMappings.Add("IsGenetic", "IsGenetic");
                        copy.ColumnMappings.Add("CreatedUserId", "CreatedUserId".Trim());
                        copy.ColumnMappings.Add("CreatedDateTime", "CreatedDateTime".Trim());
                        copy.ColumnMappings.Add("UpdatedUserId", "UpdatedUserId".Trim());
                        copy.ColumnMappings.Add("UpdatedDateTime", "UpdatedDateTime".Trim());
                        copy.ColumnMappings.Add("IsObsolete", "IsObsolete".Trim());
                        copy.ColumnMappings.Add("OrgId", "OrgId".Trim());
                        // Rows go to the server in batches of up to 10,000, and WriteToServer runs
                        // synchronously.
                        copy.BatchSize = 10000;
                        copy.WriteToServer(dt);
                    }

                    // The batch starts with select 1, so the scalar call yields 1 once the batch
                    // runs. The update then sets the organisation's counter to the highest Id in
                    // tDiseaseMaster, so the next import numbers after these rows.
                    strSql =
                        "select 1; update sCommon.tTableRowId set CurrentNumber = (select max(Id) from sExamination.tDiseaseMaster) where OrgId=@rOrgId and TableTitle='sExamination.tDiseaseMaster'";
                    var result = await clConnObj.ExecuteSQLScalarAsync(strSql, CommandType.Text,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                            SecuritySession.UserProfile.OrgId.ToString()));
                    if (Convert.ToInt32(result) == 1) dysresult.Add("1", "Data Imported Successfully.");
                    else dysresult.Add("-3", "Data Save Some problem");
                }
            }
            else
            {
                dysresult.Add("-101", Validate);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return dysresult;
    }

    /// <summary>
    /// Decodes a fixed set of HTML entities. &amp;amp; is replaced first and any leftover amp; is
    /// dropped, so &amp;amp;amp; becomes &amp;.
    /// </summary>
    private string ReplaceReverseSpecialChar(string str)
    {
        str = str.Replace("&amp;", "&");
        str = str.Replace("&gt;", ">");
        str = str.Replace("&quot;", "\"");
        str = str.Replace("&lt;", "<");
        str = str.Replace("&39;", "'");
        str = str.Replace("amp;", "");
        str = str.Replace("&#176;", "°");
        str = str.Replace("&#39;", "'");
        return str;
    }

    /// <summary>
    /// Checks only the rows above row, so the first occurrence of a value passes and each later one
    /// is reported. Values are trimmed and compared ordinally ignoring case, which makes validation
    /// quadratic in the row count.
    /// </summary>
    private static bool IsRepeatedInSheet(DataTable dt, int row, int col)
    {
        for (var k = 0; k < row; k++)
        {
            if (string.Equals(dt.Rows[k][col].ToString().Trim(), dt.Rows[row][col].ToString().Trim(), StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }
}
