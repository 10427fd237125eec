/*
 * Builds the HTML tables for the clinic sections of the dashboard from the DataTables held in the
 * page's shared DataSet dScomman. Each Load method reads a fixed table index (10 to 13), passes it
 * to its matching PrintHtmlReport…Details renderer, and stores the returned markup in an HTML
 * property. The renderer also sets a matching Total string property. Each renderer prints one
 * table row per data row with a per-row total, then a footer of per-column sums built through a
 * scratch DataTable keyed by column position. PrintHtmlReport1 renders a fixed
 * Employee/Dependent/Others layout, sets TotalOPDCount, and, when IsExportExcel is set, writes the
 * same markup to the response as an .xls download. dScomman must be filled before any Load method
 * runs, and their failures are logged and swallowed.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

namespace LordeFen.Web.Pages.Pages.Examination.MisDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Renders the table as bordered HTML with an extra Total column and a Total footer row,
        /// and sets TotalShifts to the grand total. A non-empty, non-numeric cell in any column
        /// other than Title makes Convert.ToDecimal throw, and the exception leaves the method
        /// before TotalShifts is assigned.
        /// </summary>
        private string PrintHtmlReportShiftsDetails(System.Data.DataTable dt)
        {
            // Running sum of the current row's numeric cells; it is reset to zero at the start of
            // every row.
            decimal vActualAmt = 0;
            var sb = new System.Text.StringBuilder();
            // Scratch table of (Id, Total) pairs, one per non-Title cell. Id is the column's
            // 1-based position among the non-Title columns, so the footer can sum each column with
            // DataTable.Compute.
            var dtTotal = new DataTable();
            dtTotal.Columns.AddRange(new[] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            // With no data rows, the else branch prints only a header row and a "No Record Found"
            // row, and the total becomes "0".
            if (dt.Rows.Count > 0)
            {
                dtTotal.Rows.Clear();
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");

                foreach (DataColumn dc in dt.Columns)
                {
                    // The column named Title holds the row label and is shown under the heading
                    // "Sub Location". Every other heading is the HTML-encoded column name.
                    if (dc.ToString() == "Title")
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                    }
                }
                // Heading for the per-row total, appended after the last source column.
                sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                var i = 0;
                var Id = 0;
                decimal total = 0; ;
                // Each data row yields one table row. Every cell, Title included, is echoed
                // HTML-encoded, and only the non-Title cells are summed.
                foreach (DataRow dr in dt.Rows)
                {
                    decimal vAmt = 0;
                    sb.Append("<tr>");
                    i = i + 1;
                    // Id restarts on each row so that a given column always gets the same Id. For
                    // example, with columns Title, A, B, column A is Id 1 and B is Id 2 in every
                    // row.
                    Id = 0;
                    vActualAmt = 0;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Title is skipped for summing, so it neither advances Id nor adds to any
                        // total.
                        if (dc.ToString() != "Title")
                        {
                            vAmt = 0;
                            Id = Id + 1;
                            // A DBNull cell's ToString() is empty, so null database values take
                            // the else path and count as zero instead of reaching
                            // Convert.ToDecimal. String values are parsed with the current
                            // culture.
                            if (dr[dc.ColumnName].ToString() != "" && dr[dc.ColumnName].ToString() != null)
                            {
                                vActualAmt = vActualAmt + Convert.ToDecimal(dr[dc.ColumnName]);
                                vAmt = Convert.ToDecimal(dr[dc.ColumnName]);
                                // Example: a row with Title="North", A=3, B=null adds (1, 3) and
                                // (2, 0) to dtTotal and gives a row total of 3.
                                dtTotal.Rows.Add(Id, vAmt);
                            }
                            else
                            {
                                // A zero is still recorded for the empty cell, so every Id gets
                                // exactly one dtTotal entry per data row.
                                dtTotal.Rows.Add(Id, vAmt);
                            }
                        }

                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dr[dc.ColumnName].ToString()) + "</td>");
                    }
                    // The format "0.#####" drops trailing zeros and keeps at most five decimals,
                    // so 3.50 prints as 3.5.
                    sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToDecimal(vActualAmt).ToString("0.#####") + "</b></td>");
                    // The grand total is the sum of all row totals, which equals the sum of every
                    // non-Title cell in the table.
                    total = total + vActualAmt;
                    sb.Append("</tr>");
                }

                sb.Append("<tr>");
                // This label cell takes the first position, so the column sums that follow sit
                // under their headings when Title is the first source column.
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                // k walks the non-Title columns in the same order Id was assigned, so SUM(Total)
                // filtered on Id = k is that column's total over all rows.
                var k = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() != "Title")
                    {
                        k = k + 1;
                        // Convert.ToInt32 rounds the decimal sum to a whole number, with halves
                        // going to the even neighbour. A column summing to 2.5 therefore shows 2,
                        // while the row totals keep their decimals.
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(dtTotal.Compute("SUM(Total)", "Id = " + k.ToString() + "")).ToString() + "</b></td>");
                    }

                }
                // The grand total uses decimal's default ToString, not "0.#####", so 12.50 shows
                // as 12.50 in this cell but as 12.5 in TotalShifts.
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + total.ToString() + "</b></td>");
                sb.Append("</tr>");

                sb.Append("</tr>");

                sb.Append("</table>");
                // TotalShifts is assigned only after the whole table has been built.
                TotalShifts = Convert.ToDecimal(total).ToString("0.#####");
            }
            else
            {
                // Empty-result layout: the headings are the raw column names (Title is not
                // renamed), and no Total column is added.
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");
                var i = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    // i counts the columns so the message cell spans the full width; three columns
                    // give colspan=3.
                    i = i + 1;
                    sb.Append("<th>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                }

                sb.Append("<tr>");
                sb.Append("<td colspan=" + i.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                // A result with no rows sets the total to "0" rather than keeping an earlier
                // value.
                TotalShifts = "0";
            }
            var html = sb.ToString();
            return html;
        }
        /// <summary>
        /// Reads table 10 of the shared dScomman DataSet and stores its rendered markup in
        /// HTMLFurtherActionList. dScomman must already hold at least eleven tables.
        /// </summary>
        private void LoadFurtherActionList()
        {
            try
            {
                DataSet dsData = dScomman;
                DataTable dtToDate = dsData.Tables[10];
                HTMLFurtherActionList = PrintHtmlReportFurtherActionDetails(dtToDate);
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing table, a null dScomman or a non-numeric cell, is
                // logged and not rethrown. HTMLFurtherActionList and TotalFurtherAction then keep
                // their earlier values.
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Works like PrintHtmlReportShiftsDetails, except that the non-Title headings are th cells
        /// and the grand total goes to TotalFurtherAction.
        /// </summary>
        private string PrintHtmlReportFurtherActionDetails(System.Data.DataTable dt)
        {
            decimal vActualAmt = 0;
            var sb = new System.Text.StringBuilder();
            var dtTotal = new DataTable();
            dtTotal.Columns.AddRange(new[] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            if (dt.Rows.Count > 0)
            {
                dtTotal.Rows.Clear();
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");

                foreach (DataColumn dc in dt.Columns)
                {
                    // Only the Title heading is a td cell relabelled "Sub Location"; the row
                    // values under it are printed unchanged.
                    if (dc.ToString() == "Title")
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        sb.Append("<th style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</th>");
                    }
                }
                sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                var i = 0;
                var Id = 0;
                decimal total = 0; ;
                foreach (DataRow dr in dt.Rows)
                {
                    decimal vAmt = 0;
                    sb.Append("<tr>");
                    i = i + 1;
                    Id = 0;
                    vActualAmt = 0;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dc.ToString() != "Title")
                        {
                            vAmt = 0;
                            Id = Id + 1;
                            // Empty cells, DBNull included, count as zero. Any other value must
                            // convert to decimal, or the whole render fails and
                            // LoadFurtherActionList logs the error.
                            if (dr[dc.ColumnName].ToString() != "" && dr[dc.ColumnName].ToString() != null)
                            {
                                vActualAmt = vActualAmt + Convert.ToDecimal(dr[dc.ColumnName]);
                                vAmt = Convert.ToDecimal(dr[dc.ColumnName]);
                                // Each entry keys the value by the column's position among the
                                // non-Title columns, restarting at 1 on every row.
                                dtTotal.Rows.Add(Id, vAmt);
                            }
                            else
                            {
                                dtTotal.Rows.Add(Id, vAmt);
                            }
                        }

                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dr[dc.ColumnName].ToString()) + "</td>");
                    }
                    // Row total for this table, shown with up to five decimals and no trailing
                    // zeros.
                    sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToDecimal(vActualAmt).ToString("0.#####") + "</b></td>");
                    total = total + vActualAmt;
                    sb.Append("</tr>");
                }

                sb.Append("<tr>");
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                var k = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() != "Title")
                    {
                        k = k + 1;
                        // Sums the one-per-row dtTotal entries for Id k and rounds the result to a
                        // whole number.
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(dtTotal.Compute("SUM(Total)", "Id = " + k.ToString() + "")).ToString() + "</b></td>");
                    }

                }
                // Unformatted grand total; TotalFurtherAction below holds the same value with
                // trailing zeros removed.
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + total.ToString() + "</b></td>");
                sb.Append("</tr>");

                sb.Append("</tr>");

                sb.Append("</table>");
                TotalFurtherAction = Convert.ToDecimal(total).ToString("0.#####");
            }
            else
            {
                // No data rows: the output is the column names plus a spanning "No Record Found"
                // row, and TotalFurtherAction becomes "0".
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");
                var i = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    i = i + 1;
                    sb.Append("<th>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                }

                sb.Append("<tr>");
                sb.Append("<td colspan=" + i.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                TotalFurtherAction = "0";
            }
            var html = sb.ToString();
            return html;
        }
        /// <summary>
        /// Renders table 12th-position index 11 of dScomman into HTMLDoctorAppointmentList. Errors
        /// are logged and the property keeps its previous value.
        /// </summary>
        private void LoadDoctorAppointmentList()
        {
            try
            {
                DataSet dsData = dScomman;
                DataTable dtToDate = dsData.Tables[11];
                HTMLDoctorAppointmentList = PrintHtmlReportDoctorAppointmentDetails(dtToDate);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Same layout and totals as the other clinic renderers, but both the Sub Location heading
        /// and the other headings are th cells. The grand total is stored in
        /// TotalDoctorAppointment.
        /// </summary>
        private string PrintHtmlReportDoctorAppointmentDetails(System.Data.DataTable dt)
        {
            decimal vActualAmt = 0;
            var sb = new System.Text.StringBuilder();
            var dtTotal = new DataTable();
            dtTotal.Columns.AddRange(new[] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            if (dt.Rows.Count > 0)
            {
                dtTotal.Rows.Clear();
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");

                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() == "Title")
                    {
                        sb.Append("<th style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</th>");
                    }
                    else
                    {
                        sb.Append("<th style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</th>");
                    }
                }
                sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                var i = 0;
                var Id = 0;
                decimal total = 0; ;
                foreach (DataRow dr in dt.Rows)
                {
                    decimal vAmt = 0;
                    sb.Append("<tr>");
                    i = i + 1;
                    Id = 0;
                    vActualAmt = 0;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dc.ToString() != "Title")
                        {
                            vAmt = 0;
                            // Id counts only the non-Title columns, so columns Title, X, Y, Z get
                            // ids 1, 2, 3 on every row.
                            Id = Id + 1;
                            if (dr[dc.ColumnName].ToString() != "" && dr[dc.ColumnName].ToString() != null)
                            {
                                vActualAmt = vActualAmt + Convert.ToDecimal(dr[dc.ColumnName]);
                                vAmt = Convert.ToDecimal(dr[dc.ColumnName]);
                                // Example: cells X=2, Y=5 and an empty Z record (1,2), (2,5) and
                                // (3,0), giving a row total of 7.
                                dtTotal.Rows.Add(Id, vAmt);
                            }
                            else
                            {
                                dtTotal.Rows.Add(Id, vAmt);
                            }
                        }

                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dr[dc.ColumnName].ToString()) + "</td>");
                    }
                    sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToDecimal(vActualAmt).ToString("0.#####") + "</b></td>");
                    // Adds this row's total to the grand total, which at the end equals the sum of
                    // all non-Title cells.
                    total = total + vActualAmt;
                    sb.Append("</tr>");
                }

                sb.Append("<tr>");
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                var k = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() != "Title")
                    {
                        k = k + 1;
                        // Column sum over all data rows for Id k, rounded by Convert.ToInt32; the
                        // row totals and grand total are not rounded.
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(dtTotal.Compute("SUM(Total)", "Id = " + k.ToString() + "")).ToString() + "</b></td>");
                    }

                }
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + total.ToString() + "</b></td>");
                sb.Append("</tr>");

                sb.Append("</tr>");

                sb.Append("</table>");
                // TotalDoctorAppointment receives the grand total formatted with "0.#####".
                TotalDoctorAppointment = Convert.ToDecimal(total).ToString("0.#####");
            }
            else
            {
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");
                var i = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    i = i + 1;
                    sb.Append("<th>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                }

                sb.Append("<tr>");
                // colspan equals the number of source columns counted just above.
                sb.Append("<td colspan=" + i.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                TotalDoctorAppointment = "0";
            }
            var html = sb.ToString();
            return html;
        }
        /// <summary>
        /// Renders table 12 of dScomman into HTMLDoctorPatientRegisterList. Any exception is logged
        /// through Serilog and swallowed, so the page still renders.
        /// </summary>
        private void LoadDoctorPatientRegisterList()
        {
            try
            {
                DataSet dsData = dScomman;
                DataTable dtToDate = dsData.Tables[12];
                HTMLDoctorPatientRegisterList = PrintHtmlReportDoctorPatientRegisterDetails(dtToDate);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Same structure as PrintHtmlReportShiftsDetails, with td headings, and the grand total is
        /// written to TotalDoctorPatientRegister.
        /// </summary>
        private string PrintHtmlReportDoctorPatientRegisterDetails(System.Data.DataTable dt)
        {
            decimal vActualAmt = 0;
            var sb = new System.Text.StringBuilder();
            var dtTotal = new DataTable();
            dtTotal.Columns.AddRange(new[] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            if (dt.Rows.Count > 0)
            {
                dtTotal.Rows.Clear();
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");

                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() == "Title")
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                    }
                }
                sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                var i = 0;
                var Id = 0;
                decimal total = 0; ;
                foreach (DataRow dr in dt.Rows)
                {
                    decimal vAmt = 0;
                    sb.Append("<tr>");
                    i = i + 1;
                    Id = 0;
                    vActualAmt = 0;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dc.ToString() != "Title")
                        {
                            vAmt = 0;
                            Id = Id + 1;
                            // DBNull and empty strings are treated as zero here; they are still
                            // printed as empty cells below.
                            if (dr[dc.ColumnName].ToString() != "" && dr[dc.ColumnName].ToString() != null)
                            {
                                vActualAmt = vActualAmt + Convert.ToDecimal(dr[dc.ColumnName]);
                                vAmt = Convert.ToDecimal(dr[dc.ColumnName]);
                                dtTotal.Rows.Add(Id, vAmt);
                            }
                            else
                            {
                                dtTotal.Rows.Add(Id, vAmt);
                            }
                        }

                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dr[dc.ColumnName].ToString()) + "</td>");
                    }
                    // Shows the row's summed value, such as 7 for cells 2, 5 and empty.
                    sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToDecimal(vActualAmt).ToString("0.#####") + "</b></td>");
                    total = total + vActualAmt;
                    sb.Append("</tr>");
                }

                sb.Append("<tr>");
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                var k = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() != "Title")
                    {
                        k = k + 1;
                        // Per-column footer sum; it is correct only because Id was reset for every
                        // row, so entries for the same column share an Id.
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(dtTotal.Compute("SUM(Total)", "Id = " + k.ToString() + "")).ToString() + "</b></td>");
                    }

                }
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + total.ToString() + "</b></td>");
                sb.Append("</tr>");

                sb.Append("</tr>");

                sb.Append("</table>");
                // Set only on the non-empty path, after every row and the footer have been built.
                TotalDoctorPatientRegister = Convert.ToDecimal(total).ToString("0.#####");
            }
            else
            {
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");
                var i = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    i = i + 1;
                    sb.Append("<th>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                }

                sb.Append("<tr>");
                sb.Append("<td colspan=" + i.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                // No rows: TotalDoctorPatientRegister is "0".
                TotalDoctorPatientRegister = "0";
            }
            var html = sb.ToString();
            return html;
        }
        /// <summary>
        /// Renders table 13 of dScomman into HTMLFitnessStatusList, so dScomman needs at least
        /// fourteen tables. Failures are logged and swallowed.
        /// </summary>
        private void LoadFitnessStatusList()
        {
            try
            {
                DataSet dsData = dScomman;
                DataTable dtToDate = dsData.Tables[13];
                HTMLFitnessStatusList = PrintHtmlReportFitnessStatusDetails(dtToDate);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Same rendering and totals as the other clinic renderers; the grand total goes to
        /// TotalFitnessStatus.
        /// </summary>
        private string PrintHtmlReportFitnessStatusDetails(System.Data.DataTable dt)
        {
            decimal vActualAmt = 0;
            var sb = new System.Text.StringBuilder();
            var dtTotal = new DataTable();
            dtTotal.Columns.AddRange(new[] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            if (dt.Rows.Count > 0)
            {
                dtTotal.Rows.Clear();
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");

                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() == "Title")
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                    }
                }
                sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                var i = 0;
                var Id = 0;
                decimal total = 0; ;
                foreach (DataRow dr in dt.Rows)
                {
                    decimal vAmt = 0;
                    sb.Append("<tr>");
                    i = i + 1;
                    Id = 0;
                    vActualAmt = 0;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dc.ToString() != "Title")
                        {
                            vAmt = 0;
                            Id = Id + 1;
                            // Empty and DBNull cells count as zero; a non-numeric value throws and
                            // is caught by LoadFitnessStatusList.
                            if (dr[dc.ColumnName].ToString() != "" && dr[dc.ColumnName].ToString() != null)
                            {
                                vActualAmt = vActualAmt + Convert.ToDecimal(dr[dc.ColumnName]);
                                vAmt = Convert.ToDecimal(dr[dc.ColumnName]);
                                dtTotal.Rows.Add(Id, vAmt);
                            }
                            else
                            {
                                dtTotal.Rows.Add(Id, vAmt);
                            }
                        }

                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dr[dc.ColumnName].ToString()) + "</td>");
                    }
                    // Row total formatted with "0.#####", so 4.00 prints as 4.
                    sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToDecimal(vActualAmt).ToString("0.#####") + "</b></td>");
                    total = total + vActualAmt;
                    sb.Append("</tr>");
                }

                sb.Append("<tr>");
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                var k = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() != "Title")
                    {
                        k = k + 1;
                        // Column footer: SUM(Total) for this Id, rounded to an int.
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(dtTotal.Compute("SUM(Total)", "Id = " + k.ToString() + "")).ToString() + "</b></td>");
                    }
                }
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + total.ToString() + "</b></td>");
                sb.Append("</tr>");

                sb.Append("</tr>");

                sb.Append("</table>");
                // TotalFitnessStatus holds the grand total with trailing zeros removed.
                TotalFitnessStatus = Convert.ToDecimal(total).ToString("0.#####");
            }
            else
            {
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");
                var i = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    i = i + 1;
                    sb.Append("<th>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                }

                sb.Append("<tr>");
                sb.Append("<td colspan=" + i.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                // An empty source table gives a total of "0".
                TotalFitnessStatus = "0";
            }
            var html = sb.ToString();
            return html;
        }

        /// <summary>
        /// Renders a fixed four-column table from the Title, Employee, Dep and Oth columns and sets
        /// TotalOPDCount. When IsExportExcel is set, it also writes the markup to the HTTP response
        /// as an .xls download; the markup is returned either way. The method has no exception
        /// handling, and a source table without any of those column names throws as soon as the
        /// first row is read.
        /// </summary>
        public string PrintHtmlReport1(System.Data.DataTable dt)
        {
            var mystring = "";
            decimal vEmpTotal = 0;
            decimal vDepTotal = 0;
            decimal vOtherTotal = 0;
            // Base name of the download file used when exporting.
            string fileName = "OtherCostReport";
            var sb = new System.Text.StringBuilder();
            // The non-empty case uses fixed headings; the empty case falls back to the source
            // column names.
            if (dt.Rows.Count > 0)
            {
                // Nullable accumulator for the overall total. It starts at 0 and only non-null
                // decimals are added, so here it never becomes null.
                decimal? accTotal = 0;
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");
                sb.Append("<th style=text-align:center;background-color:white>Sub Location</th>");
                sb.Append("<th style=text-align:center;background-color:white>Employee</th>");
                sb.Append("<th style=text-align:center;background-color:white>Dependent</th>");
                sb.Append("<th style=text-align:center;background-color:white>Others</th>");
                sb.Append("<th style=text-align:center;background-color:white>Total</th>");
                sb.Append("</tr>");
                // Each row gets one cell per category. A DBNull value prints as &nbsp; and counts
                // as zero in both the row total and the category total.
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    decimal vAmt = 0;
                    sb.Append("<tr>");
                    if (dt.Rows[i]["Title"] != DBNull.Value)
                    {
                        // The row label is HTML-encoded before being placed in the cell.
                        sb.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + WebUtility.HtmlEncode(dt.Rows[i]["Title"].ToString()) + "</td>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                    }
                    if (dt.Rows[i]["Employee"] != DBNull.Value)
                    {
                        // When AllowExecute is false, the Employee count is plain text. When it is
                        // true, the cell carries data-toggle and data-target attributes that point
                        // at the #ModalFormpatient modal.
                        if (!AllowExecute)
                        {
                            // attrtitle names the category and attrMtitle carries the encoded row
                            // label, so each cell identifies both its category and its sub
                            // location.
                            sb.Append("<td attrtitle='Employee'  attrMtitle='" + WebUtility.HtmlEncode(dt.Rows[i]["Title"].ToString()) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;'>" + WebUtility.HtmlEncode(dt.Rows[i]["Employee"].ToString()) + "</td>");
                        }
                        else
                        {
                            sb.Append("<td attrtitle='Employee'  attrMtitle='" + WebUtility.HtmlEncode(dt.Rows[i]["Title"].ToString()) + "' data-toggle='modal' data-target='#ModalFormpatient' style='text-align:center;padding:3pt 3pt 3pt 3pt;color: #06804b'>" + WebUtility.HtmlEncode(dt.Rows[i]["Employee"].ToString()) + "</a></td>");
                        }
                        // The Employee value must convert to decimal; a non-numeric string throws
                        // and ends the whole render.
                        vEmpTotal = vEmpTotal + Convert.ToDecimal(dt.Rows[i]["Employee"]);
                        vAmt = vAmt + Convert.ToDecimal(dt.Rows[i]["Employee"]);
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;adding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        vEmpTotal = vEmpTotal + 0;
                        vAmt = vAmt + 0;
                    }
                    if (dt.Rows[i]["Dep"] != DBNull.Value)
                    {
                        // Dependent cells always carry the modal attributes, whatever the value of
                        // AllowExecute.
                        sb.Append("<td attrtitle='Dependent'  attrMtitle='" + WebUtility.HtmlEncode(dt.Rows[i]["Title"].ToString()) + "' data-toggle='modal' data-target='#ModalFormpatient' style='text-align:center;padding:3pt 3pt 3pt 3pt;color: #06804b'>" + WebUtility.HtmlEncode(dt.Rows[i]["Dep"].ToString()) + "</td></a>");
                        vDepTotal = vDepTotal + Convert.ToDecimal(dt.Rows[i]["Dep"]);
                        vAmt = vAmt + Convert.ToDecimal(dt.Rows[i]["Dep"]);
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;adding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        vDepTotal = vDepTotal + 0;
                        vAmt = vAmt + 0;
                    }
                    if (dt.Rows[i]["Oth"] != DBNull.Value)
                    {
                        // Other cells also always carry the modal attributes, with attrtitle set
                        // to Other.
                        sb.Append("<td attrtitle='Other'  attrMtitle='" + WebUtility.HtmlEncode(dt.Rows[i]["Title"].ToString()) + "' data-toggle='modal' data-target='#ModalFormpatient' style='text-align:center;padding:3pt 3pt 3pt 3pt;color: #06804b'>" + WebUtility.HtmlEncode(dt.Rows[i]["Oth"].ToString()) + "</td></a>");
                        vOtherTotal = vOtherTotal + Convert.ToDecimal(dt.Rows[i]["Oth"]);
                        vAmt = vAmt + Convert.ToDecimal(dt.Rows[i]["Oth"]);
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;adding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        vOtherTotal = vOtherTotal + 0;
                        vAmt = vAmt + 0;
                    }
                    // Row total of the three categories. Example: Employee=4, Dep=null, Oth=1
                    // prints &nbsp; for Dep and 5 here.
                    sb.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + vAmt.ToString() + "</b></td>");
                    sb.Append("</tr>");
                    // Because every category value is also added to its column total, accTotal at
                    // the end equals vEmpTotal + vDepTotal + vOtherTotal.
                    accTotal = accTotal + vAmt;
                }

                sb.Append("<tr>");
                sb.Append("<td style='text-align:center;background-color:white'><b>Total</b></td>");
                // Column totals use default decimal formatting, so the scale of the source values
                // is kept.
                sb.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + vEmpTotal.ToString() + "</b></td>");
                sb.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + vDepTotal.ToString() + "</b></td>");
                sb.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + vOtherTotal.ToString() + "</b></td>");
                sb.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + accTotal.ToString() + "</b></td>");
                sb.Append("</tr>");

                sb.Append("</tr>");

                sb.Append("</table>");
                // TotalOPDCount is set only when there are rows; the empty branch leaves it
                // unchanged.
                TotalOPDCount = accTotal.ToString();
            }
            else
            {
                // Empty result: the headings are the raw column names, and one row spanning them
                // says "No Record Found".
                sb.Append(@"<table  id='example' class='table table-bordered table-hover' style='width:auto' >");
                sb.Append("<tr>");
                var i = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    i = i + 1;
                    sb.Append("<th>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                }

                sb.Append("<tr>");
                sb.Append("<td colspan=" + i.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
            }

            // Export path: the same markup is sent as the response body with an Excel content
            // type, so the browser saves HTML under an .xls name.
            if (IsExportExcel)
            {
                mystring = sb.ToString();
                _ContextAccessor.HttpContext.Response.ContentType = "application/ms-excel";
                if (fileName.ToString().Length > 0 && string.IsNullOrEmpty(fileName) == false)
                {
                    // The header becomes attachment;filename=OtherCostReport.xls, which makes the
                    // browser download the body instead of displaying it.
                    _ContextAccessor.HttpContext.Response.Headers.Append("Content-Disposition", "attachment;filename=" + fileName + ".xls");
                }
                else
                {
                    var GUIDNumber = Guid.NewGuid();
                    _ContextAccessor.HttpContext.Response.Headers.Append("Content-Disposition", "attachment;filename=" + GUIDNumber + ".xls");
                }
                _httpContextAccessor.HttpContext.Response.StatusCode = 200;
                // The write is waited on synchronously, so the body has been written before the
                // string is returned to the caller.
                _ContextAccessor.HttpContext.Response.WriteAsync(mystring.ToString()).GetAwaiter().GetResult();
            }
            else
            {
                mystring = sb.ToString();
            }

            return mystring;
        }
    }
}
