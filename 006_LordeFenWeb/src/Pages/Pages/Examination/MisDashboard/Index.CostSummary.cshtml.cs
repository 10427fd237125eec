/*
 * Builds HTML table markup from DataTable query results for a cost summary page, and returns chart
 * data held in session. PrintHtmlReport writes one row per record across eight fixed expense
 * columns, with a per-row total and a footer of column totals. It stores the grand total in
 * TotalCost, and when IsExportExcel is set it also writes the markup to the HTTP response as an
 * .xls download. PrintHtmlReportForDetails renders any table generically, one cell per column.
 * When a table has no rows, both methods emit a header of column names plus one "No Record Found"
 * row spanning every column. OnGetLineChartData reads the list stored under the session key
 * "MISChartData" and returns its items as JSON strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Infrastructure;
using Serilog;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.MisDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Turns any cell or property value into text with Convert.ToString, which gives an empty
        /// string for DBNull and null, and then HTML-encodes it. Characters such as &lt; &amp; '
        /// become entities, so a value cannot break out of the single-quoted attributes or the cell
        /// content it is placed in.
        /// </summary>
        private static string HtmlText(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// Expects a non-null table with the columns Title, Medicine Expance, First Aid Expance,
        /// Ambulance Medicine, Other Stock Issue, Bio-Medical Expance, Vehicle Expance,
        /// MaintenenceExpance and Other Expance. The DataRow indexer throws if any of these names
        /// is missing. The method returns the markup and also sets TotalCost as a side effect.
        /// </summary>
        public string PrintHtmlReport(DataTable dt, string ReportName)
        {
            StringBuilder htmlstring = new StringBuilder();

            // Running sums for each expense column across all rows, used for the footer row.
            // grandTotal adds up the per-row totals, so it equals the sum of the eight column
            // sums.
            decimal OTHERS = 0;
            decimal Vehicle = 0;
            decimal BIO = 0;
            decimal Maintainance = 0;
            decimal Medicine = 0;
            decimal FirstAid = 0;
            decimal Ambulance = 0;
            decimal OtherStock = 0;
            decimal grandTotal = 0;

            string report = "";

            // A table with zero rows goes to the else branch, which shows the query's own column
            // names instead of these fixed labels.
            if (dt.Rows.Count > 0)
            {
                // The header labels are fixed text, and their order must match the order in which
                // the loop below emits cells for each row, including Bio-Medical before Vehicle.
                // Reordering either one misaligns the columns.
                htmlstring.Append("<table  class='Kmreport'  cellspacing=1 width='100%' style='background-color:#2e9462; color:#2e9462'>");
                htmlstring.Append("<tr>");
                htmlstring.Append("<td colspan='1' style='text-align:center;background-color:White;'><b>Department</b></td>");
                htmlstring.Append("<td colspan='1' style='text-align:center;background-color:White;'><b>Medicine Expance</b></td>");
                htmlstring.Append("<td colspan='1' style='text-align:center;background-color:White;'><b>First Aid Expance</b></td>");
                htmlstring.Append("<td colspan='1' style='text-align:center;background-color:White;'><b>Ambulance Medicine</b></td>");
                htmlstring.Append("<td colspan='1' style='text-align:center;background-color:White;'><b>Other Stock Issue</b></td>");
                htmlstring.Append("<td colspan='1' style='text-align:center;background-color:White;'><b>Bio-Medical Expance</b></td>");
                htmlstring.Append("<td colspan='1' style='text-align:center;background-color:White;'><b>VehicleExpance</b></td>");
                htmlstring.Append("<td colspan='1' style='text-align:center;background-color:White;'><b>MainteanceExpance</b></td>");
                htmlstring.Append("<td colspan='1' style='text-align:center;background-color:White;'><b>OtherExpance</b></td>");
                htmlstring.Append("<td colspan='1' style='text-align:center;background-color:White;'><b>Grand Total</b></td>");
                htmlstring.Append("</tr>");

                for (int j = 0; j <= dt.Rows.Count - 1; j++)
                {
                    // Reset for every row, so each row's Grand Total cell covers only that row's
                    // non-null expense values.
                    decimal total = 0;
                    htmlstring.Append("<tr>");
                    // A DBNull title becomes a non-breaking space so the cell still takes up its
                    // place in the row.
                    if (dt.Rows[j]["Title"] != System.DBNull.Value)
                    {
                        htmlstring.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + HtmlText(dt.Rows[j]["Title"]) + "</td>");
                    }
                    else
                    {
                        htmlstring.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                    }

					// Each of the eight expense columns follows the same pattern. A non-null value
					// emits a cell carrying attributes for the expense category, the row title,
					// FromDate, ToDate and SubLocationid, and adds the value both to the column
					// sum and to the row total. A null value emits a blank cell and adds nothing.
					// Convert.ToDecimal throws if a value is non-numeric text.
					if (dt.Rows[j]["Medicine Expance"] != System.DBNull.Value)
					{
						if ((!AllowExecute) == true)
						{

							htmlstring.Append("<td attrtitle='Medicine Expense' attrMtitle='" + HtmlText(dt.Rows[j]["Title"]) + "' attrfdate='" + HtmlText(FromDate) + "' attrtdate='" + HtmlText(ToDate) + "' attrstore='" + HtmlText(SubLocationid) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + HtmlText(dt.Rows[j]["Medicine Expance"]) + "</td>");
						}
						else
						{

							htmlstring.Append("<td attrtitle='Medicine Expense' attrMtitle='" + HtmlText(dt.Rows[j]["Title"]) + "' attrfdate='" + HtmlText(FromDate) + "' attrtdate='" + HtmlText(ToDate) + "' attrstore='" + HtmlText(SubLocationid) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + HtmlText(dt.Rows[j]["Medicine Expance"]) + "</td></a>");

						}

						// Example: a row with Medicine 120.50, First Aid 30 and every other column
						// null gets a row total of 150.50. That amount adds 120.50 to Medicine and
						// 30 to FirstAid.
						Medicine = Medicine + Convert.ToDecimal(dt.Rows[j]["Medicine Expance"]);
						total = total + Convert.ToDecimal(dt.Rows[j]["Medicine Expance"]);
					}
					else
					{
						htmlstring.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
						Medicine = Medicine + 0;
						total = total + 0;
					}
                    if (dt.Rows[j]["First Aid Expance"] != System.DBNull.Value)
                    {
                        htmlstring.Append("<td attrtitle='First Aid Expense' attrMtitle='" + HtmlText(dt.Rows[j]["Title"]) + "' attrfdate='" + HtmlText(FromDate) + "' attrtdate='" + HtmlText(ToDate) + "' attrstore='" + HtmlText(SubLocationid) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + HtmlText(dt.Rows[j]["First Aid Expance"]) + "</td></a>");
                        FirstAid = FirstAid + Convert.ToDecimal(dt.Rows[j]["First Aid Expance"]);
                        total = total + Convert.ToDecimal(dt.Rows[j]["First Aid Expance"]);
                    }
                    else
                    {
                        htmlstring.Append("<td style='text-align:center;adding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        FirstAid = FirstAid + 0;
                        total = total + 0;
                    }
                    if (dt.Rows[j]["Ambulance Medicine"] != System.DBNull.Value)
                    {
                        htmlstring.Append("<td attrtitle='Ambulance Medicine Expense' attrMtitle='" + HtmlText(dt.Rows[j]["Title"]) + "' attrfdate='" + HtmlText(FromDate) + "' attrtdate='" + HtmlText(ToDate) + "' attrstore='" + HtmlText(SubLocationid) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + HtmlText(dt.Rows[j]["Ambulance Medicine"]) + "</td></a>");
                        Ambulance = Ambulance + Convert.ToDecimal(dt.Rows[j]["Ambulance Medicine"]);
                        total = total + Convert.ToDecimal(dt.Rows[j]["Ambulance Medicine"]);
                    }
                    else
                    {
                        htmlstring.Append("<td style='text-align:center;adding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        Ambulance = Ambulance + 0;
                        total = total + 0;
                    }

                    if (dt.Rows[j]["Other Stock Issue"] != System.DBNull.Value)
                    {
                        htmlstring.Append("<td attrtitle='Other Stock Issue Expense' attrMtitle='" + HtmlText(dt.Rows[j]["Title"]) + "' attrfdate='" + HtmlText(FromDate) + "' attrtdate='" + HtmlText(ToDate) + "' attrstore='" + HtmlText(SubLocationid) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + HtmlText(dt.Rows[j]["Other Stock Issue"]) + "</td></a>");
                        OtherStock = OtherStock + Convert.ToDecimal(dt.Rows[j]["Other Stock Issue"]);
                        total = total + Convert.ToDecimal(dt.Rows[j]["Other Stock Issue"]);
                    }
                    else
                    {
                        htmlstring.Append("<td style='text-align:center;adding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        OtherStock = OtherStock + 0;
                        total = total + 0;
                    }
                    if (dt.Rows[j]["Bio-Medical Expance"] != System.DBNull.Value)
                    {
                        htmlstring.Append("<td attrtitle='Bio Medical Expense' attrMtitle='" + HtmlText(dt.Rows[j]["Title"]) + "' attrfdate='" + HtmlText(FromDate) + "' attrtdate='" + HtmlText(ToDate) + "' attrstore='" + HtmlText(SubLocationid) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + HtmlText(dt.Rows[j]["Bio-Medical Expance"]) + "</td></a>");
                        BIO = BIO + Convert.ToDecimal(dt.Rows[j]["Bio-Medical Expance"]);
                        total = total + Convert.ToDecimal(dt.Rows[j]["Bio-Medical Expance"]);
                    }
                    else
                    {
                        htmlstring.Append("<td style='text-align:center;'>&nbsp;</td>");
                        BIO = BIO + 0;
                        total = total + 0;
                    }
                    if (dt.Rows[j]["Vehicle Expance"] != System.DBNull.Value)
                    {
                        htmlstring.Append("<td attrtitle='Vehicle Expense' attrMtitle='" + HtmlText(dt.Rows[j]["Title"]) + "' attrfdate='" + HtmlText(FromDate) + "' attrtdate='" + HtmlText(ToDate) + "' attrstore='" + HtmlText(SubLocationid) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + HtmlText(dt.Rows[j]["Vehicle Expance"]) + "</td></a>");
                        Vehicle = Vehicle + Convert.ToDecimal(dt.Rows[j]["Vehicle Expance"]);
                        total = total + Convert.ToDecimal(dt.Rows[j]["Vehicle Expance"]);
                    }
                    else
                    {
                        htmlstring.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        Vehicle = Vehicle + 0;
                        total = total + 0;
                    }

                    if (dt.Rows[j]["MaintenenceExpance"] != System.DBNull.Value)
                    {
                        htmlstring.Append("<td  attrtitle='Maintenence Expense' attrMtitle='" + HtmlText(dt.Rows[j]["Title"]) + "' attrfdate='" + HtmlText(FromDate) + "' attrtdate='" + HtmlText(ToDate) + "' attrstore='" + HtmlText(SubLocationid) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + HtmlText(dt.Rows[j]["MaintenenceExpance"]) + "</td></a>");
                        Maintainance = Maintainance + Convert.ToDecimal(dt.Rows[j]["MaintenenceExpance"]);
                        total = total + Convert.ToDecimal(dt.Rows[j]["MaintenenceExpance"]);
                    }
                    else
                    {
                        htmlstring.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        Maintainance = Maintainance + 0;
                        total = total + 0;
                    }

                    if (dt.Rows[j]["Other Expance"] != System.DBNull.Value)
                    {
                        htmlstring.Append("<td attrtitle='Other Expense' attrMtitle='" + HtmlText(dt.Rows[j]["Title"]) + "' attrfdate='" + HtmlText(FromDate) + "' attrtdate='" + HtmlText(ToDate) + "' attrstore='" + HtmlText(SubLocationid) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + HtmlText(dt.Rows[j]["Other Expance"]) + "</td></a>");
                        OTHERS = OTHERS + Convert.ToDecimal(dt.Rows[j]["Other Expance"]);
                        total = total + Convert.ToDecimal(dt.Rows[j]["Other Expance"]);
                    }
                    else
                    {
                        htmlstring.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        OTHERS = OTHERS + 0;
                        total = total + 0;
                    }

                    // decimal.ToString formats with the current culture and keeps the operands'
                    // scale without rounding, so 120.50 + 30 prints as 150.50, with the culture's
                    // decimal separator.
                    htmlstring.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + total.ToString() + "</b></td>");
                    htmlstring.Append("</tr>");

                    // Accumulated only after the row is finished, so grandTotal grows by exactly
                    // one row total per record.
                    grandTotal = grandTotal + total;
                }

                // The footer row lists the column sums in the same order as the header, then the
                // grand total.
                htmlstring.Append("<tr>");
                htmlstring.Append("<td style='text-align:center;background-color:white'><b>Total</b></td>");
                htmlstring.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + Medicine.ToString() + "</b></td>");
                htmlstring.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + FirstAid.ToString() + "</b></td>");
                htmlstring.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + Ambulance.ToString() + "</b></td>");
                htmlstring.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + OtherStock.ToString() + "</b></td>");
                htmlstring.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + BIO.ToString() + "</b></td>");
                htmlstring.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + Vehicle.ToString() + "</b></td>");
                htmlstring.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + Maintainance.ToString() + "</b></td>");
                htmlstring.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + OTHERS.ToString() + "</b></td>");
                htmlstring.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + grandTotal.ToString() + "</b></td>");
                htmlstring.Append("</tr>");
                htmlstring.Append("</tr>");
                htmlstring.Append("</table>");
                // TotalCost carries the grand total as a string for use outside this method, for
                // example "150.50" when the table holds only the row in the example above.
                TotalCost = grandTotal.ToString();

            }
            else
            {
                // With no rows there is nothing to sum, so TotalCost is set to "0" explicitly
                // rather than left at an earlier value.
                TotalCost = "0";
                htmlstring.Append("<table  class='Kmreport'  cellspacing=1 width='100%' style='background-color:#2e9462; color:#2e9462'>");
                htmlstring.Append("<tr>");
                // Counts the table's columns so the message row can span all of them. A ten-column
                // table gives colspan=10, and a table with no columns gives colspan=0.
                int HeaderForNull = 0;
                foreach (DataColumn header in dt.Columns)
                {
                    HeaderForNull = HeaderForNull + 1;
                    htmlstring.Append("<td style='text-align:center;background-color:white'><b>" + HtmlText(header.ColumnName) + "</td>");
                }
                htmlstring.Append("<tr>");
                htmlstring.Append("<td colspan=" + HeaderForNull.ToString() + " style=text-align:center>No Record Found</td>");
                htmlstring.Append("</tr>");
                htmlstring.Append("</table>");
            }

            report = "";

            // In export mode the same HTML markup becomes the response body, labelled with a
            // spreadsheet content type and an attachment filename. The string is still returned to
            // the caller afterwards.
            if (IsExportExcel)
            {
                report = htmlstring.ToString();
                _ContextAccessor.HttpContext.Response.ContentType = "application/ms-excel";

                // ReportName is used as given in the filename. When it is null or empty, a freshly
                // generated GUID string names the file instead, so the download always has a name.
                if (!string.IsNullOrEmpty(ReportName))
                {
                    _ContextAccessor.HttpContext.Response.Headers.Append("Content-Disposition", "attachment;filename=" + ReportName.ToString() + ".xls");
                }
                else
                {
                    var guid1 = Guid.NewGuid();
                    _ContextAccessor.HttpContext.Response.Headers.Append("Content-Disposition", "attachment;filename=" + guid1.ToString() + ".xls");
                }

                // The status code and headers are set before the body is written, because they can
                // no longer change once the response has started.
                _httpContextAccessor.HttpContext.Response.StatusCode = 200;
                // Blocks on the asynchronous write with GetAwaiter().GetResult(), so the method
                // returns only after the body has been handed to the response.
                _ContextAccessor.HttpContext.Response.WriteAsync(report.ToString()).GetAwaiter().GetResult();

            }
            else
            {
                report = htmlstring.ToString();

            }

            return report;
        }


        /// <summary>
        /// A generic renderer for any table: the header comes from the column names and every row
        /// shows every column in the table's own order. It computes no totals, does not touch
        /// TotalCost and has no export path; it only returns the markup.
        /// </summary>
        public string PrintHtmlReportForDetails(DataTable dt)
        {
            StringBuilder htmlstring = new StringBuilder();



            string report = "";

            if (dt.Rows.Count > 0)
            {
                // The table text colour is white, so the header cells below set black text
                // explicitly.
                htmlstring.Append("<table cellspacing='1' width='100%' style='background-color:#2e9462; color:white'>");


                htmlstring.Append("<tr>");
                foreach (DataColumn header in dt.Columns)
                {
                    htmlstring.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + HtmlText(header.ColumnName) + "</td>");

                }
                int j = 0;
                foreach (DataRow Row in dt.Rows)
                {
                    htmlstring.Append("<tr>");
                    j = j + 1;
                    foreach (DataColumn Col in dt.Columns)
                    {
                        // Cells are looked up by column name and passed through HtmlText, so
                        // DBNull values appear as empty cells.
                        htmlstring.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + HtmlText(Row[Col.ColumnName]) + "</td>");

                    }

                    htmlstring.Append("</tr>");

                }

                htmlstring.Append("</tr>");
                htmlstring.Append("</table>");

            }
            else
            {
                // The empty-table layout matches the one in PrintHtmlReport: column names as
                // headers, then one message row spanning them.
                htmlstring.Append("<table class='Kmreport' cellspacing='1' width='100%' style='background-color:#2e9462; color:white'>");
                htmlstring.Append("<tr>");
                int HeaderForNull = 0;
                foreach (DataColumn header in dt.Columns)
                {
                    HeaderForNull = HeaderForNull + 1;
                    htmlstring.Append("<td style='text-align:center;background-color:white'><b>" + HtmlText(header.ColumnName) + "</td>");
                }
                htmlstring.Append("<tr>");
                htmlstring.Append("<td colspan=" + HeaderForNull.ToString() + " style=text-align:center>No Record Found</td>");
                htmlstring.Append("</tr>");
                htmlstring.Append("</table>");

            }
            report = htmlstring.ToString();

            return report;
        }
        /// <summary>
        /// A Razor Pages handler that, by the OnGet{Handler} naming convention, answers GET
        /// requests whose handler value is LineChartData. It returns the chart items previously
        /// stored in session.
        /// </summary>
        public JsonResult OnGetLineChartData()
        {
            List<object> LineChartData = new List<object>();
            // Any exception while reading the session is logged and swallowed. The list then keeps
            // its empty initial value and the handler returns an empty JSON array.
            try
            {
                LineChartData = (List<object>)_ContextAccessor.HttpContext.Session.GetObject<List<object>>("MISChartData");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Each element is sent as its ToString text, so the client receives a JSON array of
            // strings rather than the stored objects' shapes. A null element would throw here.
            if (LineChartData != null)
            {
                string[] IdName = new string[LineChartData.Count];
                int i = 0;
                foreach (var Id in LineChartData)
                {
                    IdName[i] = Id.ToString();
                    i++;
                }
                return new JsonResult(IdName);
            }
            // Reached only when the session read returned null, in which case the result is
            // serialized as JSON null.
            return new JsonResult(LineChartData);
        }

    }
}
