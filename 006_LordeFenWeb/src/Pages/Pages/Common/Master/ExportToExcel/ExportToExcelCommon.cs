/*
 * Builds spreadsheet exports and checks spreadsheet imports. For export, the first table of a
 * DataSet, or a ready string, becomes a byte array; table cells are written as tab-separated text
 * after leading formula symbols are stripped from non-numeric cells. For import, a sheet is read
 * into a DataSet through ExcelDataReader or an OLE DB provider, chosen by configuration. Separate
 * checks then compare its headers with expected names, flag cells holding markup, HTML-encode the
 * rest, strip one leading symbol and test required employee fields. The checks write cleaned
 * values back into the caller's table and return messages, which are empty when nothing was found.
 */
using ExcelDataReader;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

namespace LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel
{
    using Common = LordeFen.Core.Common.Common;
    /// <summary>
    /// The instance part only holds connection options for clConnObj; every import and export
    /// helper below is static and does not use them.
    /// </summary>
    public class ExportToExcelCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ExportToExcelCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            // Each read builds a new clConn from the stored options, so two reads never return the
            // same object.
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Works on ds.Tables[0] only. A DataSet with no tables throws inside the try and ends in
        /// the catch, which returns an empty array.
        /// </summary>
        public static byte[] GetByteData_FromDataSet_ForExport(DataSet ds)
        {
            try
            {
                string str = "";
                string columnnames = "";

                byte[] res = null;

                for (Int32 iClm = 0; iClm < ds.Tables[0].Columns.Count; iClm++)
                {
                    if (!ds.Tables[0].Columns.ToString().ToUpper().Contains("ID"))
                        columnnames = columnnames.ToString() + Convert.ToString(ds.Tables[0].Columns[iClm].ColumnName) + "\t";
                }


                // The header line goes first, so the byte output starts with column names, then
                // one line per data row.
                str = str + columnnames + "\r\n";

                char[] ethicArray = { '=', '+', '-', '@', '%', '|' };

                for (Int32 iRow = 0; iRow < ds.Tables[0].Rows.Count; iRow++)
                {
                    String strRowData = "";
                    for (Int32 jColumn = 0; jColumn < ds.Tables[0].Columns.Count; jColumn++)
                    {

                        if (!ds.Tables[0].Columns.ToString().ToUpper().Contains("ID"))
                        {
                            string columnName = ds.Tables[0].Columns[jColumn].ColumnName;
                            // Cells are read and written by column name, while the output step
                            // reads by index; both refer to the same column within one pass.
                            string col_ethic = ds.Tables[0].Rows[iRow][columnName].ToString();

                            // Values that parse as a double are left alone, so a number keeps its
                            // sign; only non-numeric text is trimmed.
                            if (!string.IsNullOrEmpty(col_ethic) && !double.TryParse(col_ethic, out _))
                            {
                                // TrimStart removes every leading symbol from the set, not just
                                // one. For example, "=+-5" becomes "5"; a number such as "-12" is kept.
                                string into_eth = col_ethic.TrimStart(ethicArray);
                                if (into_eth != col_ethic)
                                {
                                    // Writes the trimmed value back into the caller's DataSet.
                                    // That is why the output step below sees it, and the caller's
                                    // data stays changed after the call.
                                    ds.Tables[0].Rows[iRow][columnName] = into_eth;
                                }
                            }


                            // Only the two-character pair CR LF is removed, so a cell cannot split
                            // its row in the output; each cell ends with a tab, including the last
                            // one.
                            strRowData = strRowData.ToString() + Convert.ToString(ds.Tables[0].Rows[iRow][jColumn].ToString().Replace("\r\n", "")) + "\t";
                            // Runs on the whole row built so far, so a "$v" in any earlier cell is
                            // removed too; for example "a$vb" becomes "ab".
                            strRowData = strRowData.Replace("$v", "");
                        }
                    }
                    if (LordeFen.Core.Common.Common.CheckNullString(strRowData) != "")
                    {
                        str = str + strRowData + "\r\n";
                    }
                }
                if (LordeFen.Core.Common.Common.CheckNullString(str) != "")
                {

                    // Encoding.Unicode gives UTF-16 little-endian bytes with no byte-order mark,
                    // two bytes per character for ordinary text.
                    res = Encoding.Unicode.GetBytes(str);
                }
                return res;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e.ToString());
                // The catch path returns a zero-length array, while the normal path leaves res
                // null when CheckNullString gives an empty string, so callers may see either.
                return Encoding.Unicode.GetBytes("");
            }

        }
        /// <summary>
        /// Trims all leading symbols, with no number check, unlike the import validators. "-5"
        /// becomes "5", a lone "-" becomes "" and null or empty input comes back unchanged.
        /// </summary>
        public static string replaceThatChar(string str)
        {
            char[] ethicArray = { '=', '+', '-', '@', '%', '|' };


            if (!string.IsNullOrEmpty(str))
            {
                str = str.TrimStart(ethicArray);
            }


            return str;
        }

        /// <summary>
        /// Changes the table in place: cells are HTML-encoded and one leading symbol is stripped.
        /// The returned string collects one "contains html tags" message per matching pattern in a
        /// cell. A cell holding "&lt;/html" matches both "&lt;/" and "&lt;/html", so it adds two
        /// messages.
        /// </summary>
        public static string ValidateImportFile(DataTable dt)
        {
            string[] invalid_value = new string[] { "<script",
            "<img",
            "<?",
            "</", "?>", "alert(",
            "<html", "<applet", "<body", "<embed", "<frame", "<frameset", "<style", "<layer", "<link", "<ilayer", "<meta", "<object",
            "</html", "</applet", "</body", "</embed", "</frame", "</frameset", "</style", "</layer", "</link", "</ilayer", "</meta", "</object"};
            string strMessage = "";

            string[] ethicArray = { "=", "+", "-", "@", "%", "|" };


            DataColumnCollection dtColumns = dt.Columns;
            for (int rowcnt = 0; rowcnt < dt.Rows.Count; rowcnt++)
            {
                for (int j = 0; j < dtColumns.Count; j++)
                {
                    string columnName = dtColumns[j].ColumnName;
                    string cellvalue = dt.Rows[rowcnt][columnName].ToString();
                    for (int i = 0; i < invalid_value.Length; i++)
                    {
                        if (cellvalue.Contains(invalid_value[i]))
                        {

                            // The reported row is rowcnt + 2, counting the header as row 1, so the
                            // first data row (rowcnt 0) is reported as row 2.
                            strMessage = strMessage + "</br>" + columnName + " In Excel ( " + (rowcnt + 2).ToString() + " ) contains html tags";
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder(HttpUtility.HtmlEncode(cellvalue));
                            // After encoding, the opening b and i tags are put back and their
                            // closing tags removed. For example, "<b>x" goes to "&lt;b&gt;x" and
                            // then back to "<b>x".
                            sb.Replace("&lt;b&gt;", "<b>");
                            sb.Replace("&lt;/b&gt;", "");
                            sb.Replace("&lt;i&gt;", "<i>");
                            sb.Replace("&lt;/i&gt;", "");


                            // Only non-empty cells are overwritten, so DBNull and empty cells keep
                            // their original value.
                            if (dt.Rows[rowcnt][columnName].ToString() != "")
                            {
                                dt.Rows[rowcnt][columnName] = sb.ToString();
                            }
                        }
                    }



                    // Runs on the already encoded value, and removes at most one leading symbol.
                    // "==1" becomes "=1". A lone "-" and a number such as "-5" are kept.
                    string columnName_eth = dtColumns[j].ColumnName;
                    string col_ethic = dt.Rows[rowcnt][columnName_eth].ToString();

                    // The test runs on the value after encoding, so text starting with "<" now
                    // starts with "&" and matches no symbol in the list.
                    if (!string.IsNullOrEmpty(col_ethic) && !double.TryParse(col_ethic, out _))
                    {
                        int main_length = col_ethic.Length;
                        string first_char = col_ethic.Substring(0, 1);
                        for (int e = 0; e < ethicArray.Length; e++)
                        {
                            if (first_char == ethicArray[e])
                            {
                                // A "-" is removed only when more text follows, so a lone "-" is
                                // kept while "-abc" becomes "abc"; the other symbols are removed
                                // even when they stand alone.
                                if ((ethicArray[e] == "-" && main_length > 1) || ethicArray[e] != "-")
                                {

                                    string into_eth = col_ethic;
                                    into_eth = into_eth.Remove(0, 1);
                                    dt.Rows[rowcnt][columnName_eth] = into_eth;

                                }
                            }
                        }
                    }
                }
            }
            return strMessage;
        }
        /// <summary>
        /// Does the same work as ValidateImportFile, but a cell gives at most one markup message
        /// and is not encoded when flagged. Cells holding a Boolean are set back to a Boolean
        /// instead of a string.
        /// </summary>
        public static string ValidateImportFileCheckDataType(DataTable dt)
        {
            string[] invalid_value = new string[] { "<script",
            "<img",
            "<?",
            "</", "?>", "alert(",
            "<html", "<applet", "<body", "<embed", "<frame", "<frameset", "<style", "<layer", "<link", "<ilayer", "<meta", "<object",
            "</html", "</applet", "</body", "</embed", "</frame", "</frameset", "</style", "</layer", "</link", "</ilayer", "</meta", "</object"};
            string strMessage = "";

            string[] ethicArray = { "=", "+", "-", "@", "%", "|" };


            DataColumnCollection dtColumns = dt.Columns;
            for (int rowcnt = 0; rowcnt < dt.Rows.Count; rowcnt++)
            {
                for (int j = 0; j < dtColumns.Count; j++)
                {
                    string columnName = dtColumns[j].ColumnName;
                    string cellvalue = dt.Rows[rowcnt][columnName].ToString();

                    bool isValidate = true;
                    // Splitting on spaces does not change which cells are flagged, since no
                    // pattern contains a space; Distinct only trims the list of matching words.
                    string[] contentsstr = cellvalue.Split(' ');
                    string[] foundNonNumerics = contentsstr.Where(a => invalid_value.Any(w => a.Contains(w))).Distinct().ToArray();
                    if (foundNonNumerics.Length > 0)
                    {
                        strMessage = strMessage + "</br>" + columnName + " In Excel ( " + (rowcnt + 2).ToString() + " ) contains html tags";
                        isValidate = false;
                    }
                    if (isValidate)
                    {
                        StringBuilder sb = new StringBuilder(HttpUtility.HtmlEncode(cellvalue));
                        sb.Replace("&lt;b&gt;", "<b>");
                        sb.Replace("&lt;/b&gt;", "");
                        sb.Replace("&lt;i&gt;", "<i>");
                        sb.Replace("&lt;/i&gt;", "");

                        // The test is on the runtime type of the stored value, so DBNull in a
                        // Boolean column is not converted. For example, true gives "True", and
                        // lower-cased that is "true", so true is stored; any other text stores
                        // false.
                        if (dt.Rows[rowcnt][columnName].GetType().Name == "Boolean")
                        {
                            if (sb.ToString() != null && sb.ToString().ToLower() == "true")
                            {
                                dt.Rows[rowcnt][columnName] = true;
                            }
                            else
                            {
                                dt.Rows[rowcnt][columnName] = false;
                            }

                        }
                        else if (dt.Rows[rowcnt][columnName].ToString() != "")
                        {
                            dt.Rows[rowcnt][columnName] = sb.ToString();
                        }
                    }

                    // Runs after encoding and for flagged cells as well, so a flagged cell can
                    // still lose one leading symbol.
                    string columnName_eth = dtColumns[j].ColumnName;
                    string col_ethic = dt.Rows[rowcnt][columnName_eth].ToString();

                    if (!string.IsNullOrEmpty(col_ethic) && !double.TryParse(col_ethic, out _))
                    {
                        int main_length = col_ethic.Length;
                        string first_char = col_ethic.Substring(0, 1);
                        for (int e = 0; e < ethicArray.Length; e++)
                        {
                            if (first_char == ethicArray[e])
                            {
                                if ((ethicArray[e] == "-" && main_length > 1) || ethicArray[e] != "-")
                                {

                                    string into_eth = col_ethic;
                                    into_eth = into_eth.Remove(0, 1);
                                    dt.Rows[rowcnt][columnName_eth] = into_eth;

                                }
                            }
                        }
                    }


                }
            }
            return strMessage;
        }
        /// <summary>
        /// Dt's first table lists the expected column names, one per row in its first column;
        /// DtExcel's first table is the imported sheet. A DataSet with no tables is replaced by an
        /// empty DataTable, and an empty expected list returns "".
        /// </summary>
        public static string ValidateImportFields(DataSet Dt, DataSet DtExcel)
        {
            StringBuilder stExcptnMsg = new StringBuilder();

            DataTable excelDt = new DataTable();
            if (DtExcel.Tables.Count > 0)
            {
                excelDt = DtExcel.Tables[0];
            }

            DataTable dt = new DataTable();
            if (Dt.Tables.Count > 0)
            {
                dt = Dt.Tables[0];
            }

            for (int dtrowcnt = 0; dtrowcnt <= dt.Rows.Count - 1; dtrowcnt++)
            {
                try
                {
                    // The count check happens on the first pass. On a mismatch the method reports
                    // only missing names and then stops, so no name-by-name comparison is done.
                    if (dt.Rows.Count != excelDt.Columns.Count)
                    {
                        string noncolumnexist = string.Empty;

                        //get all columns
                        var actcolumnexist = excelDt.Columns.Cast<DataColumn>()
                                         .Select(x => x.ColumnName.Trim())
                                         .ToArray();
                        //get expected columns
                        var expcolumnexist = dt.Rows.Cast<DataRow>()
                                         .Select(x => x.Field<string>(0)).ToArray();
                        foreach (string str in expcolumnexist)
                        {
                            // This membership test trims both sides but is case-sensitive, unlike
                            // the positional check below.
                            if (!actcolumnexist.Contains(str.Trim()))
                            {
                                noncolumnexist = noncolumnexist + str + ", ";
                            }
                        }
                        if (!string.IsNullOrEmpty(noncolumnexist))
                        {
                            // Drops the trailing ", "; for example "Code, Name, " becomes "Code,
                            // Name".
                            noncolumnexist = noncolumnexist.Remove(noncolumnexist.Length - 2);
                            stExcptnMsg.Append(noncolumnexist + " Column(s) is missing in sheet");
                        }
                        // Also stops when the sheet only has extra columns and every expected name
                        // is present; in that case nothing is appended.
                        break;
                    }

                    // With equal counts, the columns must match in order: expected row i against
                    // sheet column i, trimmed and compared case-insensitively.
                    if (dt.Rows[dtrowcnt][0].ToString().ToUpper().Trim() != excelDt.Columns[dtrowcnt].ColumnName.ToString().ToUpper().Trim())
                    {
                        if (stExcptnMsg != null && stExcptnMsg.Length > 0)
                        {
                            stExcptnMsg.Append(Environment.NewLine + "Column Name  In Excel ( " + excelDt.Columns[dtrowcnt].ColumnName + " ) is not matching with the expected Column Name  ( " + dt.Rows[dtrowcnt][0].ToString() + " )");
                        }
                        else
                        {
                            stExcptnMsg.Append("Column Name  In Excel ( " + excelDt.Columns[dtrowcnt].ColumnName + " ) is not matching with the expected Column Name  ( " + dt.Rows[dtrowcnt][0].ToString() + " )");
                        }
                    }

                }
                catch
                {
                    // Any exception in one pass adds the generic message and the loop goes on to
                    // the next expected row.
                    if (stExcptnMsg != null && stExcptnMsg.Length > 0)
                    {
                        stExcptnMsg.Append(Environment.NewLine + " Some Problem In Excel Data Please check Excel");
                    }
                    else
                    {
                        stExcptnMsg.Append("Some Problem In Excel Data Please check Excel");
                    }

                }

            }

            return stExcptnMsg.ToString();
        }
        /// <summary>
        /// A null path returns an empty DataSet. The ExcelDataReader branch uses the first row of
        /// each sheet as column names and returns one table per sheet; the OLE DB branch fills a
        /// single sheet.
        /// </summary>
        public static DataSet ReadExcelDataSet(string ExcelPath)
        {
            DataSet Data = new DataSet();
            if (ExcelPath != null)
            {
                string ExcelEngineValue = ConfigurationHelper.GetUserConfigurationValue("Common.ExcelImportEngineOleDb");
                // The setting is compared after ToUpper, so any casing of "EXTERNAL" selects
                // ExcelDataReader; every other value, including a missing one, uses OLE DB.
                if (LordeFen.Core.Common.Common.CheckNullString(ExcelEngineValue).ToUpper() == "EXTERNAL")
                {
                    using (var stream = File.Open(ExcelPath, FileMode.Open, FileAccess.Read))
                    {
                        using (var reader = ExcelReaderFactory.CreateReader(stream))
                        {
                            Data = reader.AsDataSet(new ExcelDataSetConfiguration()
                            {
                                ConfigureDataTable = (tableReader) => new ExcelDataTableConfiguration()
                                {
                                    UseHeaderRow = true
                                }
                            });
                            reader.Close();
                        }
                    }
                }
                else
                {
                    string connectionString = "";
                    string Engine = ConfigurationHelper.GetUserConfigurationValue("Common.ExcelImportEngine");
                    // Only the exact value "Excel 03" selects the Jet provider with Excel 8.0
                    // properties; everything else uses the ACE provider with Excel 12.0.
                    if (Engine == "Excel 03")
                    {
                        connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ExcelPath + ";Extended Properties='Excel 8.0;HDR={1}';";
                    }
                    else
                    {
                        connectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + ExcelPath + ";Extended Properties='Excel 12.0;HDR={1}';";
                    }
                    using (OleDbConnection oledb = new OleDbConnection(connectionString))
                    {
                        oledb.Open();
                        string sheetName = "";
                        // The screen the current user is on fixes the sheet name for the two stock
                        // item imports; other screens take the first table row the provider lists
                        // in its schema.
                        if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItem)
                        {
                            sheetName = "StockItems$";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == (int)BaseframeworkScreenId.Utilities.ImportStockItemAndInward)
                        {
                            sheetName = "StockItemsInward$";
                        }
                        else
                        {
                            sheetName = oledb.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, null).Rows[0]["TABLE_NAME"].ToString();
                        }

                        using (OleDbDataAdapter dataAdapter = new OleDbDataAdapter(Convert.ToString("SELECT * FROM [") + sheetName + "]", oledb))
                        {
                            // Fill on a DataSet adds the result as a new table, so callers read it
                            // as Tables[0] as long as the DataSet started empty.
                            dataAdapter.Fill(Data);
                        }
                    }
                }
            }
            return Data;
        }

        /// <summary>
        /// Checks each row for a non-blank EmployeeCode and Location and, if present, a MobileNo
        /// that parses as a long. Rows are numbered rowNumber + 2, as in the other validators.
        /// Messages are joined with new lines, with no new line before the first.
        /// </summary>
        public static string ValidateEmployeeCode(DataTable excelDt)
        {
            string validateMessage = string.Empty;
            // The try wraps the whole loop. A missing column makes the DataRow indexer throw, so
            // the generic message is appended after any found so far and the rows after it are not
            // checked.
            try
            {

                for (int rowNumber = 0; rowNumber <= excelDt.Rows.Count - 1; rowNumber++)
                {
                    if (excelDt.Rows[rowNumber]["EmployeeCode"].ToString().Trim() == "")
                    {
                        if (validateMessage != null && validateMessage != "")
                        {
                            validateMessage = validateMessage + Environment.NewLine + " Line No " + (rowNumber + 2) + " Employee Code Cannot be blank.";

                        }
                        else
                        {
                            validateMessage = validateMessage + " Line No " + (rowNumber + 2) + " Employee Code Cannot be blank.";

                        }
                    }


                    if (excelDt.Rows[rowNumber]["Location"].ToString().Trim() == "")
                    {
                        if (validateMessage != null && validateMessage != "")
                        {
                            validateMessage = validateMessage + Environment.NewLine + " Line No " + (rowNumber + 2) + " Location Cannot be blank.";

                        }
                        else
                        {
                            validateMessage = validateMessage + " Line No " + (rowNumber + 2) + " Location Cannot be blank.";

                        }
                    }

                    long mobileno;


                    // long.TryParse accepts a leading sign and surrounding spaces, so
                    // "+919876543210" passes. "98 76" fails, and so does any number above
                    // long.MaxValue, which has 19 digits.
                    if (excelDt.Rows[rowNumber]["MobileNo"].ToString().Trim() != "" &&
                        (!long.TryParse(excelDt.Rows[rowNumber]["MobileNo"].ToString().Trim(), out mobileno)))
                    {
                        if (validateMessage != null && validateMessage != "")
                        {
                            validateMessage = validateMessage + Environment.NewLine + " Line No " + (rowNumber + 2) + " MobileNo is not proper.";

                        }
                        else
                        {
                            validateMessage = validateMessage + " Line No " + (rowNumber + 2) + " MobileNo is not proper.";

                        }
                    }

                }
            }
            catch (Exception)
            {
                if (validateMessage != null && validateMessage != "")
                {
                    validateMessage = validateMessage + Environment.NewLine + " Some Problem In Excel Data Please check Excel";
                }
                else
                {
                    validateMessage += "Some Problem In Excel Data Please check Excel";
                }


            }
            return validateMessage;
        }






        /// <summary>
        /// Unlike the DataSet export, this uses ASCII. Characters outside ASCII become '?', and
        /// each character takes one byte instead of two.
        /// </summary>
        public static byte[] GetByteData_FromDataSet_ForExportFromString(string stOutput)
        {
            try
            {

                byte[] res = null;
                if (LordeFen.Core.Common.Common.CheckNullString(stOutput) != "")
                {


                    res = Encoding.ASCII.GetBytes(stOutput);
                }
                // Returns null when CheckNullString gives an empty string; the catch returns an
                // empty array instead.
                return res;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e.ToString());
                return Encoding.Unicode.GetBytes("");
            }


        }
    }
}
