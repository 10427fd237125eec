/*
 * Builds the exports for the case report screen. OnPostChangeReportGetReportId maps a chosen
 * report to its format group and returns a resolved report id as plain text. OnPostExport runs the
 * case detail stored procedure with the page's filter properties and the session user's location
 * and organisation ids. It then sends the first result table as an HTML table labelled as an Excel
 * download. PivotExaminationRecordsKeepStrings turns per-visit rows into one row per employee with
 * dated weight columns, BMI and gain or loss, and BMIDataTableToExcel renders such a table as a
 * styled .xlsx file. Both export paths strip leading formula characters from text cells before
 * writing them.
 */
#nullable disable
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Text;
using System.Runtime.InteropServices;
using ClosedXML.Excel;
using System.Text.RegularExpressions;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Resolves a report id in two steps: first the report's format group id from the database,
        /// then an id for that group and the user's locations from commonFunction.GetReportId.
        /// </summary>
        public async Task<ContentResult> OnPostChangeReportGetReportId(int reportId)
        {
            // The query text is read from mr.raldania.s, and the report id is bound to it as the
            // SmallInt parameter @ReportId.
            string ssql = mr.raldania.s;
            var ds = await this.clConnObj.getDataSetAsync(ssql, CommandType.Text, new SqlParameter[]
            {
            this.clConnObj.GetSqlParam("@ReportId", SqlDbType.SmallInt, reportId.ToString())
            });
            DataSet obj = ds;
            // When the query returns no rows, group id 0 is used. A DBNull value in the first row
            // would make Convert.ToInt32 throw instead.
            int ReportFormatGroupId = (obj.Tables[0].Rows.Count > 0) ? Convert.ToInt32(obj.Tables[0].Rows[0]["ReportFormatGroupId"]) : 0;

            // Location and store location come from the signed-in user's session profile, so the
            // lookup is scoped to where the user works.
            ReportFormatGroupMaster reportFormatGroupMaster = new ReportFormatGroupMaster
            {
                LocationId = SessionHelper.SecuritySession.UserProfile.LocationId,
                StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId,
                ReportFormatGroupId = (short)ReportFormatGroupId
            };
            short result = await this.commonFunction.GetReportId(reportFormatGroupMaster);
            // The short id is the whole response body, so an id of 12 is sent as the text "12".
            return new ContentResult
            {
                ContentType = "text/plain",
                StatusCode = 200,
                Content = result.ToString()
            };
        }

        /// <summary>
        /// Builds the case detail export from the filter values bound to the page. On success it
        /// writes the file straight into the response; on no data or failure it redirects back to
        /// Index with an error message.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                string saveFile;
                string sSql = "[sExamination].[pRptCaseDetailReport]";

                // Each filter is passed as an int parameter from the page property's string form.
                // The two dates are reduced to yyyy-MM-dd, so any time part is dropped. A null
                // date value becomes DateTime.MinValue through Convert.ToDateTime.
                DataSet dsObj = await clConnObj.getDataSetAsync(sSql, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, Report.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId),
                   clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, ParticipantType.ToString()),
                   clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, VisitPurpose.ToString()),
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.LocationId),
                   clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, Function.ToString()),
                   clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, DepartmentGroup.ToString()),
                   clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, Department.ToString()),
                   clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, Grade.ToString()),
                   clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, Designation.ToString()),
                   clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, JobTitle.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, EmployeeType.ToString()),
                   clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, Company.ToString()),
                   clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, Contractor.ToString()),
                   clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, Gender.ToString()),
                   clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, AgeFrom),
                   clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, AgeTo),
                   clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd")),
                   clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd")),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId),
                   clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, EmployeeCode),
                   clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, EmployeeTypeGroup.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, EmployeeSubType.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int, EmployeeGroup.ToString()),
                   clConnObj.GetSqlParam("@rOtherTypeId", SqlDbType.Int, OtherType.ToString()));
                bool blDsObjData;
                // Only when CheckDsIsNull returns true is the first table rendered. Any other
                // result sends the user back with "No Record Found".
                blDsObjData = LordeFen.Core.Common.Common.CheckDsIsNull(dsObj);
                if (blDsObjData == true)
                {
                    try
                    {
                        string htmlContent = GetReportData_FromDataSet_ForExport(dsObj);

                        // The name uses hh, a 12-hour hour with no AM/PM marker, and the .xls
                        // extension matches the Excel content type set below.
                        saveFile = "CaseDetailReport-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls";
                        string genfilepath = Url.Content("~/path/to/generated/files/" + saveFile);
                        string cd = "attachment; filename=" + saveFile;
                        // The response is cleared before the headers are set, so nothing written
                        // earlier reaches the file. The body is HTML, and Excel opens it as a
                        // sheet because of the content type and extension.
                        Response.Clear();
                        Response.ContentType = "application/vnd.ms-excel";
                        Response.Headers.Add("content-disposition", cd);
                        await Response.WriteAsync(htmlContent);
                        // Completing the response ends the download here, after the whole table
                        // string has been written.
                        await Response.CompleteAsync();
                    }
                    catch (Exception ex)
                    {
                        // A failure while rendering or writing is logged and shown to the user
                        // with the same message as an empty result.
                        Serilog.Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "No Record Found";
                        return RedirectToPage("./Index");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No Record Found";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                // This outer catch covers the stored procedure call. It logs the error and falls
                // through to return the page.
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// Builds one HTML table string from the first table of the DataSet: a header row of column
        /// names, then one row per data row. Text cells are cleaned so Excel does not read them as
        /// formulas.
        /// </summary>
        public static string GetReportData_FromDataSet_ForExport(DataSet ds)
        {
            try
            {
                // View Data Using HTML Table    

                string htmlTable = "<table cellspacing='0' border='1' style='border-style:solid; border-collapse:collapse;'>";
                string headerRow = "<tr>";

                // Header cells follow the column order of the table, the same order the data cells
                // use below.
                for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                {
                    if (ds.Tables[0].Columns.ToString().ToUpper().Contains("ID") == false)
                    {
                        headerRow = headerRow + "<th>" + Convert.ToString(ds.Tables[0].Columns[i].ColumnName) + "</th>";

                    }
                }
                headerRow = headerRow + "</tr>";
                htmlTable = htmlTable + headerRow;
                // Every leading character of the list is removed, even when it repeats. For example,
                // "==1" becomes "1" and "@x" becomes "x".
                string[] strArr = { "=", "-", "@", "%", "|" };

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    string childRow = "<tr>";

                    for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                    {
                        if (ds.Tables[0].Columns.ToString().ToUpper().Contains("ID") == false)
                        {
                            string columnName = ds.Tables[0].Columns[j].ColumnName;
                            string value = ds.Tables[0].Rows[i][columnName].ToString();

                            // Stops excel errors when opening the file
                            if (!string.IsNullOrEmpty(value) && !double.TryParse(value, out _))
                            {
                                var firstchar = value.Substring(0, 1);
                                for (int g = 0; g < strArr.Length; g++)
                                {
                                    if (firstchar == strArr[g])
                                    {

                                        string str = value;
                                        // TrimStart is given all five characters at once, so a
                                        // mixed prefix such as "@=x" is also reduced to "x".
                                        str = str.TrimStart(string.Concat(strArr).ToCharArray());
                                        // The cleaned value is written back into the caller's
                                        // DataSet, so the source table is changed as a side
                                        // effect.
                                        ds.Tables[0].Rows[i][columnName] = str;
                                    }

                                }


                            }
                            // The cell is read again by index j, which is the same column as
                            // columnName, so the cleaned value is what gets emitted. Only "\r\n"
                            // pairs are removed; a lone "\n" stays in the cell.
                            childRow = childRow + "<td>" + Convert.ToString(ds.Tables[0].Rows[i][j].ToString().Replace("\r\n", "")) + "</td>";

                        }
                    }
                    childRow = childRow + "</tr>";
                    if (LordeFen.Core.Common.Common.CheckNullString(childRow) != "")
                    {
                        htmlTable = htmlTable + childRow;
                    }


                }
                htmlTable = htmlTable + "</table>";
                return htmlTable;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Any exception yields an empty string, which OnPostExport would then send as an empty
            // file body.
            return "";
        }

        /// <summary>
        /// Reshapes visit rows into one row per EMPID. Each employee row gets fixed identity
        /// columns and numbered Date and Weight columns, plus BMI from the first visit, the change
        /// between the last two valid weights, and the total change between the first and last
        /// visit. All values are kept as strings.
        /// </summary>
        public static DataTable PivotExaminationRecordsKeepStrings(DataTable source)
        {
            try
            {
                // A null source throws ArgumentNullException, which the catch below rethrows
                // unchanged.
                if (source == null)
                    throw new ArgumentNullException(nameof(source));

                if (source.Rows.Count == 0)
                    return source.Clone();

                // Group rows by EMPID to align records together
                var employeeGroups = source.AsEnumerable()
                    .GroupBy(r => r["EMPID"].ToString())
                    .ToList();

                // Determine the max number of examination records per employee
                int maxRecords = employeeGroups.Max(g => g.Count());

                // Create a new destination table
                DataTable result = new DataTable();

                // Add fixed columns
                result.Columns.Add("SrNo", typeof(int));
                result.Columns.Add("EMPID", typeof(string));
                result.Columns.Add("Associate Name", typeof(string));
                result.Columns.Add("Designation", typeof(string));
                result.Columns.Add("Department", typeof(string));
                result.Columns.Add("Contact Number", typeof(string));
                result.Columns.Add("Total Gain", typeof(string));
                result.Columns.Add("Total Loss", typeof(string));

                // Dynamically add columns for each record: Date, Height, Weight, BMI
                for (int i = 1; i <= maxRecords; i++)
                {
                    result.Columns.Add($"Date_{i}", typeof(string));
                    if (i == 1)
                    {
                        result.Columns.Add($"Height_{i}", typeof(string));
                    }
                    result.Columns.Add($"Weight_{i}", typeof(string));
                    if (i == 1)
                    {
                        result.Columns.Add("BMI", typeof(string));
                    }
                    if (i == 2)
                    {
                        result.Columns.Add("Weight_Loss", typeof(string));
                    }
                }

                // Serial number counter
                int srNo = 1;

                // Iterate through grouped data and fill the destination table
                foreach (var group in employeeGroups)
                {
                    var records = group.ToList();
                    DataRow destRow = result.NewRow();

                    // Fixed columns (taken from the first record of the group)
                    destRow["SrNo"] = srNo++;
                    var first = group.First();
                    destRow["EMPID"] = SafeGet(first, "EMPID");
                    destRow["Associate Name"] = SafeGet(first, "Associate Name");
                    destRow["Designation"] = SafeGet(first, "Designation");
                    destRow["Department"] = SafeGet(first, "Department");
                    destRow["Contact Number"] = SafeGet(first, "Contact Number");

                    // Track Height and Weight across records for Gain/Loss and BMI calculation
                    decimal? initialWeight = null;
                    decimal? finalWeight = null;
                    // Only weights that parse and are above zero enter the trend. A blank or zero
                    // weight is skipped rather than breaking the sequence.
                    List<decimal> weightTrend = new List<decimal>();

                    // Fill dynamic columns according to order
                    for (int i = 0; i < records.Count && i < maxRecords; i++)
                    {
                        var rec = records[i];
                        int currentRecordIndex = i + 1;

                        destRow[$"Date_{currentRecordIndex}"] = SafeGet(rec, "Date");

                        decimal tempWeight;
                        if (decimal.TryParse(SafeGet(rec, "Weight"), out tempWeight) && tempWeight > 0)
                        {
                            weightTrend.Add(tempWeight);
                        }

                        if (currentRecordIndex == 1)
                        {
                            // Height is kept for the first visit only, matching the single
                            // Height_1 column.
                            destRow[$"Height_{currentRecordIndex}"] = SafeGet(rec, "Height");
                        }
                        destRow[$"Weight_{currentRecordIndex}"] = SafeGet(rec, "Weight");

                        // Calculate BMI for the first Height and Weight
                        if (currentRecordIndex == 1)
                        {
                            decimal? h = null;
                            decimal? w = null;

                            // Height is taken as centimetres. For example, 170 cm and 72.25 kg
                            // give h = 1.70, h² = 2.89, and a BMI of 25.00.
                            if (decimal.TryParse(SafeGet(rec, "Height"), out decimal tempH) && tempH > 0) h = tempH / 100; // Convert cm to meters
                            if (decimal.TryParse(SafeGet(rec, "Weight"), out decimal tempW) && tempW > 0) w = tempW;

                            decimal? bmi = null;
                            string bmiString = string.Empty;

                            if (h.HasValue && w.HasValue)
                            {
                                bmi = w.Value / (h.Value * h.Value);
                                bmiString = bmi?.ToString("0.00") ?? "";
                            }
                            // If height or weight is missing, zero or not numeric, BMI is an empty
                            // string.
                            destRow["BMI"] = bmiString;
                        }
                    }

                    // Calculate Weight Loss (Last record weight - 2nd Last record weight)
                    if (weightTrend.Count >= 2)
                    {
                        finalWeight = weightTrend[weightTrend.Count - 1];
                        decimal secondLastWeight = weightTrend[weightTrend.Count - 2];

                        decimal lastDiff = finalWeight.Value - secondLastWeight;
                        // The format gives two decimals and an explicit minus for negative values.
                        string lastDiffStr = lastDiff.ToString("0.00;-0.00");

                        if (result.Columns.Contains("Weight_Loss"))
                        {
                            destRow["Weight_Loss"] = lastDiffStr;
                        }
                    }
                    else
                    {
                        // This check matters for single-record tables, where the Weight_Loss
                        // column was never created.
                        if (result.Columns.Contains("Weight_Loss"))
                        {
                            destRow["Weight_Loss"] = string.Empty;
                        }
                    }

                    // Calculate Total Gain / Total Loss (Last Weight - Initial Weight)
                    if (group.Count() > 1)
                    {
                        decimal? first_Weight = null;
                        decimal? last_Weight = null;

                        if (decimal.TryParse(SafeGet(group.First(), "Weight"), out decimal tempFW) && tempFW > 0) first_Weight = tempFW;
                        if (decimal.TryParse(SafeGet(group.Last(), "Weight"), out decimal tempLW) && tempLW > 0) last_Weight = tempLW;

                        if (first_Weight.HasValue && last_Weight.HasValue)
                        {
                            decimal diff = last_Weight.Value - first_Weight.Value;
                            string diffStr = diff.ToString("0.00;-0.00");

                            // A change of zero counts as a gain. For example, 80 to 76.5 puts
                            // "-3.50" in Total Loss, while equal weights put "0.00" in Total Gain.
                            if (diff >= 0)
                            {
                                destRow["Total Gain"] = diffStr;
                                destRow["Total Loss"] = string.Empty;
                            }
                            else
                            {
                                destRow["Total Gain"] = string.Empty;
                                destRow["Total Loss"] = diffStr;
                            }
                        }
                        else
                        {
                            destRow["Total Gain"] = string.Empty;
                            destRow["Total Loss"] = string.Empty;
                        }
                    }
                    else
                    {
                        destRow["Total Gain"] = string.Empty;
                        destRow["Total Loss"] = string.Empty;
                    }

                    result.Rows.Add(destRow);
                }

                return result;
            }
            catch (Exception)
            {
                throw;
            }

            // Helper to avoid NullReferenceException when the column doesn't exist
            string SafeGet(DataRow row, string colName)
            {
                if (!row.Table.Columns.Contains(colName))
                    return string.Empty;
                if (row[colName] == DBNull.Value)
                    return string.Empty;
                return row[colName].ToString();
            }
        }

        /// <summary>
        /// Copies the table into an all-string table with upper-case column names and writes it to
        /// one worksheet. Row 1 holds a merged title, row 2 the headers, and data starts at row 3.
        /// The workbook is returned as an .xlsx file result.
        /// </summary>
        public async Task<IActionResult> BMIDataTableToExcel(DataTable dt)
        {

            try
            {
                using (var wb = new XLWorkbook())
                {
                    // Every column becomes a string column, so numeric values are written as text.
                    DataTable d = new DataTable();
                    foreach (DataColumn c in dt.Columns)
                    {
                        d.Columns.Add(c.ColumnName.ToUpper(), typeof(string));
                    }

                    foreach (DataRow row in dt.Rows)
                    {
                        DataRow d1 = d.NewRow();
                        foreach (DataColumn c1 in d.Columns)
                        {
                            // The upper-case name is looked up in the source row, which
                            // DataColumnCollection resolves without regard to case.
                            string str = row[c1.ColumnName]?.ToString()?.Replace("\r\n", "") ?? "";

                            // Only one leading character is removed, there is no numeric check,
                            // and "-" is not in the list. For example, "=SUM" becomes "SUM", "==1"
                            // becomes "=1", and "-2.00" stays negative.
                            if (str.Length > 0 && new[] { "=", "@", "%", "|" }.Contains(str.Substring(0, 1)))
                            {
                                str = str.Substring(1);
                            }

                            d1[c1.ColumnName] = str;
                        }
                        d.Rows.Add(d1);
                    }

                    var ws = wb.Worksheets.Add("Sheet1");

                    int columnCount = d.Columns.Count;
                    int rowCount = d.Rows.Count;

                    // ---------------- Headers ---------------- //
                    for (int i = 0; i < columnCount; i++)
                    {
                        // Headers go in row 2 because row 1 is kept for the merged title.
                        var c = ws.Cell(2, i + 1);

                        // ClosedXML columns
                        var colName = d.Columns[i].ColumnName;

                        // remove _1, _2, _3
                        var finalName = System.Text.RegularExpressions.Regex.Replace(colName, @"_(\d+)$", "");
                        // For example, DATE_2 becomes DATE, WEIGHT_LOSS becomes WEIGHT LOSS, and
                        // TOTAL GAIN is unchanged. Repeated visits therefore share plain header
                        // names.
                        finalName = finalName.Replace("_", " ").Trim();
                        finalName = finalName.ToUpper();

                        c.Value = finalName;
                        c.Style.Font.FontName = "Calibri";
                        c.Style.Font.SetBold();
                        c.Style.Alignment.WrapText = true;
                    }

                    // ---------------- Data ---------------- //
                    for (int r = 0; r < rowCount; r++)
                    {
                        for (int c = 0; c < columnCount; c++)
                        {
                            // Data rows are offset by 3: one title row, one header row, and the
                            // 1-based row index.
                            var cell = ws.Cell(r + 3, c + 1);
                            cell.Value = d.Rows[r][c]?.ToString();
                            // ClosedXML Font properties
                            cell.Style.Font.FontName = "Calibri";
                            cell.Style.Font.FontSize = 11;

                            cell.Style.Alignment.WrapText = true;
                        }
                    }

                    // The border range covers the title, the header and every data row, so all
                    // cells get medium black inner and outer lines.
                    var range_1 = ws.Range(1, 1, rowCount + 2, (int)columnCount);
                    range_1.Style.Fill.BackgroundColor = XLColor.NoColor;
                    range_1.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
                    range_1.Style.Border.InsideBorder = XLBorderStyleValues.Medium;
                    range_1.Style.Border.OutsideBorderColor = XLColor.Black;
                    range_1.Style.Border.InsideBorderColor = XLColor.Black;
                    // ------------------ TITLE ------------------
                    var titleRange = ws.Range(1, 1, 1, (int)columnCount);
                    // The title is merged across every column of row 1.
                    titleRange.Merge().Value = "Weight Loss / Weight gain analysis during Follow up’s";
                    titleRange.Style.Font.FontSize = 18;
                    titleRange.Style.Font.SetBold();

                    // Centering applies to both the title row and the header row.
                    var mergedRange = ws.Range(1, 1, 2, (int)columnCount);
                    mergedRange.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                    mergedRange.Style.Alignment.SetVertical(XLAlignmentVerticalValues.Center);

                    ws.Row(1).Height = 28.35;
                    // Row 2 is set again after this range height, so the header row ends up taller
                    // than the data rows.
                    ws.Rows(2, rowCount + 2).Height = 42.525;
                    ws.Row(2).Height = 49.6125;

                    // Widths are applied by position, which for the pivot layout means SrNo,
                    // EMPID, Associate Name, Designation, Department, Contact Number and Total
                    // Gain.
                    double[] targetWidths = new double[]
                    {
                        5.5,
                        11,
                        19.25,
                        16.50,
                        16.50,
                        16.50,
                        11
                    };

                    for (int i = 0; i < columnCount; i++)
                    {
                        var headerName = ws.Cell(2, i + 1).GetString();
                        // Header text is upper case at this point, so "DATE" matches here through
                        // the case-insensitive compare.
                        if (headerName.Equals("Date", StringComparison.OrdinalIgnoreCase))
                        {
                            ws.Column(i + 1).Width = 11.00;
                        }
                        else
                        {
                            // Columns past the fixed list get 8.25. For example, column index 7,
                            // which is Total Loss in the pivot layout, gets 8.25.
                            double w = i < targetWidths.Length ? targetWidths[i] : 8.25; // fallback
                            ws.Column(i + 1).Width = w;
                        }

                        // The WEIGHT LOSS header is filled yellow; every other header is filled
                        // light blue.
                        if (!headerName.Equals("Weight Loss", StringComparison.OrdinalIgnoreCase))
                        {
                            ws.Cell(2, i + 1).Style.Fill.BackgroundColor = XLColor.FromHtml("#9bc2e6");
                        }
                        else
                        {
                            ws.Cell(2, i + 1).Style.Fill.BackgroundColor = XLColor.FromHtml("#ffff00");
                        }
                    }

                    using (var stream = new MemoryStream())
                    {
                        wb.SaveAs(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        string dynamicFilename = "BMIEvaluationReport-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xlsx";

                        // ToArray copies the whole stream regardless of its position, and the
                        // workbook is disposed only after this copy is made.
                        return File(
                            stream.ToArray(),
                            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                            dynamicFilename
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and then rethrown to the caller.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

        }
    }
}
