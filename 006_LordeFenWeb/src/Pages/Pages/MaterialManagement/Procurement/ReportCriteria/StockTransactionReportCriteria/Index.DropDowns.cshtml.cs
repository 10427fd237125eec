/*
 * Serves the stock transaction report criteria page with lookups and an Excel export. An item
 * lookup handler and a category-change handler answer browser requests with JSON. Three helper
 * methods load select-list options by running query text through the shared connection object,
 * scoped to the signed-in user's organisation from SecuritySession. DataTableToExcel turns up to
 * two DataTables into a workbook with one worksheet each, writing every value as text and styling
 * headers, borders, heights and widths, then returns it as a file download. The lookups log
 * failures and return 0 or null, while the export logs and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockTransactionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages handler reached with handler=ItemCode. It looks up one item by code or title
        /// for the user's organisation, store location and location, and answers with the item's
        /// id, code and title. It answers 0 when nothing is found or the lookup fails.
        /// </summary>
        public async Task<IActionResult> OnGetItemCode(string ItemCode, string ItemTitle)
        {
            try
            {
                // The handler stops here only when both values are null. One given value is enough
                // to run the query, and empty strings still pass through.
                if (ItemCode == null && ItemTitle == null)
                {
                    return new JsonResult(0);
                }

                var stockRequestDetail = await
                    stockTransferRequestDB.FetchStockTransferRequestDetailItemData(
                        SecuritySession.UserProfile.OrgId, ItemCode, ItemTitle,
                        SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);

                if (stockRequestDetail != null)
                {
                    // These property names are what the client reads, including itemTile as
                    // spelled here.
                    return new JsonResult(new { id = stockRequestDetail.Id, itemCode=stockRequestDetail.ItemCode, itemTile= stockRequestDetail.ItemTitle });
                }

                return new JsonResult(0);
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // An error reaches the client as the same 0 as a miss, so the caller can't tell
                // the two apart.
                return new JsonResult(0);

            }
        }

        /// <summary>
        /// Loads sub-group options from the query text in MaterialManagementQueries, filtered by
        /// the obsolete flag and the user's organisation.
        /// </summary>
        public async Task<List<SelectListItem>> StockSubGroupDropDowns()
        {

            try
            {

                string vQuery = MaterialManagementQueries.fetchStockSubGroupDropDown;


                // GetSqlParam takes values as strings. @rIsObsolete is sent as "False" (from
                // false.ToString()) in a one-byte Bit parameter, and the org id goes in a
                // four-byte Int.
                var defultlist = await clConnObj.ExecuteSQLAsync<SelectListItem>(vQuery,
                    CommandType.Text
                    , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
                );

                return defultlist.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure callers get null rather than an empty list, so they must check before
                // binding it.
                return null;

            }
        }


        public async Task<List<SelectListItem>> FilterDropDowns()
        {

            try
            {

                string vQuery = MaterialManagementQueries.fetchStockLocationFilter;


                var defultlist = await clConnObj.ExecuteSQLAsync<SelectListItem>(vQuery,
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString())
                );

                return defultlist.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Returns null on failure, as the other loaders do.
                return null;

            }
        }

        /// <summary>
        /// Loads main item category options with the same obsolete and organisation parameters as
        /// StockSubGroupDropDowns.
        /// </summary>
        public async Task<List<SelectListItem>> StockMainItemCategoryDropDowns()
        {

            try
            {

                string vQuery = MaterialManagementQueries.fetchStockMainItemCategoryDropdowns;


                var defultlist = await clConnObj.ExecuteSQLAsync<SelectListItem>(vQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4,
                        SecuritySession.UserProfile.OrgId.ToString()));

                return defultlist.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;

            }
        }

        /// <summary>
        /// POST handler that returns, as JSON options, the groups belonging to a chosen main item
        /// category.
        /// </summary>
        public async Task<JsonResult> OnPostMainItemCategoryDropDownChange([FromBody] object Obj)
        {

            // Relies on the body binding to a Newtonsoft JObject that carries a mainItemId
            // convertible to int. With no try block, a missing or wrong-shaped body throws out of
            // the handler instead of returning a fallback.
            var parsedObject = Obj as Newtonsoft.Json.Linq.JObject;

            int mainItemId = parsedObject["mainItemId"].ToObject<int>();

            // Aliasing Id and Title to value and text gives rows shaped like SelectListItem. Only
            // groups with IsObsolete=0, in the user's organisation and under that category, are
            // returned.
            string vQuery = "Select Id as value,Title as text From StkGroup_P Where IsObsolete=0 and OrgId = @rOrgId and ItemCategoryId = @rItemCategoryId";


            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(vQuery,
                System.Data.CommandType.Text,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rItemCategoryId", SqlDbType.Int, 4, mainItemId.ToString()));
            // The query result goes into the JSON response as returned, without a ToList copy.
            return new JsonResult(list);

        }


        /// <summary>
        /// Builds a workbook with a summary sheet from dt and a detail sheet from dt2, adding each
        /// sheet only when its table has rows, and returns it as an .xlsx file result. Both blocks
        /// run identical steps, so a change to one usually belongs in the other too.
        /// </summary>
        public async Task<IActionResult> DataTableToExcel(DataTable dt, DataTable dt2)
        {
            try
            {
                using (var wb = new ClosedXML.Excel.XLWorkbook())
                {
                    // Widths for the first seven columns by position; any column past these gets
                    // 8.25 below.
                    double[] colWidths = { 16.50, 16.50, 16.50, 16.50, 16.50, 16.50, 11.00 };

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Copies into an all-string table with upper-cased column names, so every
                        // cell is written as text.
                        DataTable dt1 = new DataTable();
                        foreach (DataColumn c in dt.Columns)
                        {
                            dt1.Columns.Add(c.ColumnName.ToUpper(), typeof(string));
                        }

                        foreach (DataRow row in dt.Rows)
                        {
                            DataRow rowDt1 = dt1.NewRow();
                            foreach (DataColumn c in dt1.Columns)
                            {
                                // Reading the source row by the upper-cased name works because
                                // DataColumnCollection falls back to a case-insensitive match.
                                // DBNull gives an empty string, and CR LF pairs are removed, so
                                // "a\r\nb" becomes "ab".
                                var cellValue = row[c.ColumnName]?.ToString()?.Replace("\r\n", "") ?? "";
                                // Every leading "=", "@", "%" or "|" is dropped, so "=SUM(A1)"
                                // becomes "SUM(A1)" and "==1" becomes "1". An empty cell skips
                                // the check.
                                if (cellValue.Length > 0 && new[] { "=", "@", "%", "|" }.Contains(cellValue.Substring(0, 1)))
                                {
                                    cellValue = cellValue.TrimStart('=', '@', '%', '|');
                                }
                                rowDt1[c.ColumnName] = cellValue;
                            }
                            dt1.Rows.Add(rowDt1);
                        }




                        var ws = wb.Worksheets.Add("Tray Summary Report");
                        var columnCount = dt1.Columns.Count;
                        var rowCount = dt1.Rows.Count;

                        for (int i = 0; i < columnCount; i++)
                        {
                            // Row 1 holds the headers. ClosedXML cells are 1-based, so table
                            // column i lands in sheet column i + 1.
                            var cell = ws.Cell(1, i + 1); // First row
                            // For example, ITEM_CODE_2 loses its trailing _2 and its other
                            // underscores become spaces, giving ITEM CODE. ITEM_10_CODE keeps its
                            // digits because they are not at the end, giving ITEM 10 CODE.
                            string header1 = dt1.Columns[i].ColumnName;

                            // Remove '_number' suffix
                            string headerWithoutNumber = System.Text.RegularExpressions.Regex.Replace(header1, @"_(\d+)$", "");

                            // Replace underscores with spaces and trim the result
                            headerWithoutNumber = headerWithoutNumber.Replace("_", " ").Trim();

                            // Convert text to uppercase
                            headerWithoutNumber = headerWithoutNumber.ToUpper();

                            cell.Value = headerWithoutNumber; // Setting the cell value for the first row
                            cell.Style.Font.FontName = "Calibri";
                            cell.Style.Font.SetBold(); // Making the text bold
                            cell.Style.Alignment.WrapText = true; // Wrap text
                        }


                        for (int i = 0; i < rowCount; i++)
                        {
                            for (int j = 0; j < columnCount; j++)
                            {
                                // Data starts in row 2, under the header row, and the values are
                                // already strings from the copy.
                                var cell = ws.Cell(i + 2, j + 1);
                                cell.Value = dt1.Rows[i][j]?.ToString();
                                cell.Style.Font.FontName = "Calibri";
                                cell.Style.Font.FontSize = 11;
                                cell.Style.Alignment.WrapText = true; // Wrap text
                            }
                        }

                        // Clear background color for entire data range
                        var dataRange = ws.Range(1, 1, rowCount + 1, columnCount);
                        // The fill is cleared over the header and data rows before row 2 is
                        // coloured below. If the clear came after, it would wipe that colouring.
                        dataRange.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.NoColor;

                        // Add borders around the entire data range
                        dataRange.Style.Border.OutsideBorder = ClosedXML.Excel.XLBorderStyleValues.Medium;
                        dataRange.Style.Border.InsideBorder = ClosedXML.Excel.XLBorderStyleValues.Medium;
                        dataRange.Style.Border.OutsideBorderColor = ClosedXML.Excel.XLColor.Black;
                        dataRange.Style.Border.InsideBorderColor = ClosedXML.Excel.XLColor.Black;

                        var headerRange = ws.Range(1, 1, 1, columnCount);
                        // Centres the header text both ways. Together with wrapping and the taller
                        // first row, this keeps long headers readable.
                        headerRange.Style.Alignment.SetHorizontal(ClosedXML.Excel.XLAlignmentHorizontalValues.Center);
                        headerRange.Style.Alignment.SetVertical(ClosedXML.Excel.XLAlignmentVerticalValues.Center);



                        // Set height for rows containing data and for the rows above and below them
                        ws.Rows(1, rowCount + 2).Height = 42.525000000000006;


                        // This is set after the range height so row 1 ends up taller than the
                        // rest. With 3 data rows, rows 1 to 5 first get 42.525, then row 1 is
                        // raised to 49.6125.
                        ws.Row(1).Height = 49.612500000000004;


                        for (int i = 0; i < columnCount; i++)
                        {
                            // The text read here comes from row 2, the first data row. It decides
                            // both that column's width and that cell's fill.
                            var headerText = ws.Cell(2, i + 1).GetString();

                            if (headerText.Equals("Date", StringComparison.OrdinalIgnoreCase))
                            {
                                ws.Column(i + 1).Width = 11.00; // Width for the "Date" column
                            }
                            else
                            {
                                // With 9 columns, indexes 0 to 6 take their colWidths entry and
                                // indexes 7 and 8 take 8.25. A column whose row 2 text is Date, in
                                // any case, gets 11 instead.
                                ws.Column(i + 1).Width = i < colWidths.Length ? colWidths[i] : 8.25; // Default width
                            }

                            if (!headerText.Equals("Weight Loss", StringComparison.OrdinalIgnoreCase))
                            {
                                // Row 2 cells get light blue, except a cell reading Weight Loss in
                                // any case, which gets yellow.
                                ws.Cell(2, i + 1).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromHtml("#9bc2e6");
                            }
                            else
                            {
                                ws.Cell(2, i + 1).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromHtml("#ffff00"); // Yellow
                            }

                        }
                    }


                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        // Applies the same copy, header, styling and sizing steps as the summary
                        // sheet to dt2 on a second worksheet. colWidths is shared by both sheets.
                        DataTable dt1 = new DataTable();
                        foreach (DataColumn c in dt2.Columns)
                        {
                            dt1.Columns.Add(c.ColumnName.ToUpper(), typeof(string));
                        }

                        foreach (DataRow row in dt2.Rows)
                        {
                            DataRow rowDt1 = dt1.NewRow();
                            foreach (DataColumn c in dt1.Columns)
                            {
                                // Same cleanup as the first sheet: CR LF pairs are removed, and
                                // leading =, @, % and | characters are stripped.
                                var cellValue = row[c.ColumnName]?.ToString()?.Replace("\r\n", "") ?? "";
                                if (cellValue.Length > 0 && new[] { "=", "@", "%", "|" }.Contains(cellValue.Substring(0, 1)))
                                {
                                    cellValue = cellValue.TrimStart('=', '@', '%', '|');
                                }
                                rowDt1[c.ColumnName] = cellValue;
                            }
                            dt1.Rows.Add(rowDt1);
                        }




                        var ws = wb.Worksheets.Add("Tray Detail Report");
                        var columnCount = dt1.Columns.Count;
                        var rowCount = dt1.Rows.Count;

                        for (int i = 0; i < columnCount; i++)
                        {
                            var cell = ws.Cell(1, i + 1); // First row
                            string header1 = dt1.Columns[i].ColumnName;

                            // Remove '_number' suffix
                            string headerWithoutNumber = System.Text.RegularExpressions.Regex.Replace(header1, @"_(\d+)$", "");

                            // Replace underscores with spaces and trim the result
                            headerWithoutNumber = headerWithoutNumber.Replace("_", " ").Trim();

                            // Convert text to uppercase
                            headerWithoutNumber = headerWithoutNumber.ToUpper();

                            cell.Value = headerWithoutNumber; // Setting the cell value for the first row
                            cell.Style.Font.FontName = "Calibri";
                            cell.Style.Font.SetBold(); // Making the text bold
                            cell.Style.Alignment.WrapText = true; // Wrap text
                        }


                        for (int i = 0; i < rowCount; i++)
                        {
                            for (int j = 0; j < columnCount; j++)
                            {
                                // Data again starts in row 2, one column to the right of its
                                // zero-based table index.
                                var cell = ws.Cell(i + 2, j + 1);
                                cell.Value = dt1.Rows[i][j]?.ToString();
                                cell.Style.Font.FontName = "Calibri";
                                cell.Style.Font.FontSize = 11;

                                cell.Style.Alignment.WrapText = true; // Wrap text
                            }
                        }

                        // Clear background color for entire data range
                        var dataRange = ws.Range(1, 1, rowCount + 1, columnCount);
                        // As on the first sheet, this clear must stay ahead of the row 2 fill set
                        // further down.
                        dataRange.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.NoColor;

                        // Add borders around the entire data range
                        dataRange.Style.Border.OutsideBorder = ClosedXML.Excel.XLBorderStyleValues.Medium;
                        dataRange.Style.Border.InsideBorder = ClosedXML.Excel.XLBorderStyleValues.Medium;
                        dataRange.Style.Border.OutsideBorderColor = ClosedXML.Excel.XLColor.Black;
                        dataRange.Style.Border.InsideBorderColor = ClosedXML.Excel.XLColor.Black;

                        var headerRange = ws.Range(1, 1, 1, columnCount);
                        headerRange.Style.Alignment.SetHorizontal(ClosedXML.Excel.XLAlignmentHorizontalValues.Center);
                        headerRange.Style.Alignment.SetVertical(ClosedXML.Excel.XLAlignmentVerticalValues.Center);



                        // Set height for rows containing data and for the rows above and below them
                        ws.Rows(1, rowCount + 2).Height = 42.525000000000006;


                        // As on the first sheet, row 1 is raised after the shared height is
                        // applied.
                        ws.Row(1).Height = 49.612500000000004;


                        for (int i = 0; i < columnCount; i++)
                        {
                            var headerText = ws.Cell(2, i + 1).GetString();

                            if (headerText.Equals("Date", StringComparison.OrdinalIgnoreCase))
                            {
                                ws.Column(i + 1).Width = 11.00; // Width for the "Date" column
                            }
                            else
                            {
                                ws.Column(i + 1).Width = i < colWidths.Length ? colWidths[i] : 8.25; // Default width
                            }

                            if (!headerText.Equals("Weight Loss", StringComparison.OrdinalIgnoreCase))
                            {
                                ws.Cell(2, i + 1).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromHtml("#9bc2e6");
                            }
                            else
                            {
                                ws.Cell(2, i + 1).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromHtml("#ffff00"); // Yellow
                            }

                        }
                    }

                    // The sheets are saved into memory and copied out with ToArray, so the
                    // returned file does not depend on the stream after it is disposed.
                    using (var stream = new System.IO.MemoryStream())
                    {
                        wb.SaveAs(stream);
                        stream.Seek(0, System.IO.SeekOrigin.Begin);
                        // The name uses local time and the 12-hour hh with no AM/PM marker, so
                        // 2:05:09 in the afternoon appears as 02_05_09.
                        string csp = "GroupItemWiseReport-" + System.DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") +
                                     ".xlsx";
                        return File(stream.ToArray(),
                            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", csp);
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the loaders, the export rethrows after logging, so the caller receives
                // the exception instead of a fallback value.
                throw;
            }
        }
    }
}
