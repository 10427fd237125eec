/*
 * Builds the HTML tables of an examination dashboard page as strings and stores them, with summary
 * totals, in page properties. Each Load method reads one table by fixed position from the shared
 * dataset dScomman (positions 1, 2, 3, 7, 8 and 9), passes it to a matching Print method, and
 * catches and logs any failure, so dScomman must be filled before they run. The Print methods walk
 * a table's columns and rows and HTML-encode header and cell text. Several also add per-row and
 * per-column totals and set TotalVisitPurpose, TotalEmployeeType or TotalVisitType as a side
 * effect. PrintHtmlReport4 runs its own stored procedures and lookup queries to build a nested
 * grid of counts, and PrintHtmlReportTrackerDetails can write its table straight to the response
 * as an Excel download.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.CookiePolicy;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Examination.MisDashboard
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Renders dt as a two-level grid. The first row has one header cell per column of dt. In
        /// the second row, the Title column becomes a list of store-location labels and every other
        /// column becomes an inner table of counts. Each inner table has one column per row of the
        /// VisitplanWiseTypeforMisDataGet result and one row per store location. Filters come from
        /// the page members FromDate, ToDate, ParticipantTypeId and SubLocationid.
        /// </summary>
        private string PrintHtmlReport4(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();

            // d1 supplies the inner column headings, read by position below: column 0 is the
            // heading text, column 1 the participant source type id and column 2 the participant
            // type id. This and the second procedure run before the row check, so both run even
            // when dt is empty.
            DataSet ds = clConnObj.getDataSet("VisitplanWiseTypeforMisDataGet", new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, 100, SecuritySession.UserProfile.OrgId.ToString()) });

            DataTable d1 = ds.Tables[0];
            // Dates are passed to the procedure as yyyy-MM-dd text; an unparsable FromDate or
            // ToDate makes Convert.ToDateTime throw out of this method.
            string FromDate1 = "";
            string ToDate1 = "";
            // With no start date, the literal text MIN(Ed.ExaminationDate) is sent as the
            // @rFromDate value instead of a date; a missing ToDate sends MAX(Ed.ExaminationDate)
            // as @rToDate the same way.
            if (!string.IsNullOrEmpty(FromDate))
            { DateTime dt1 = Convert.ToDateTime(FromDate); FromDate1 = dt1.ToString("yyyy-MM-dd"); }
            else
            { FromDate1 = "MIN(Ed.ExaminationDate)"; }

            if (!string.IsNullOrEmpty(ToDate))
            { DateTime dt2 = Convert.ToDateTime(ToDate); ToDate1 = dt2.ToString("yyyy-MM-dd"); }
            else
            { ToDate1 = "MAX(Ed.ExaminationDate)"; }
            // Any ParticipantTypeId of zero or less is sent to the procedure as 0.
            long ParticipantTypeID = 0;
            if (ParticipantTypeId > 0) {

                ParticipantTypeID = Convert.ToInt64(ParticipantTypeId);
            }
            else
            {
                ParticipantTypeID = 0;
            }
            // ds1.Tables[0] holds the count rows searched by Select further down; it must carry
            // StorelocationId, CauseId, ParticipantSourceTypeId and ParticipantTypeId columns for
            // that filter, and its first column is the value shown.
            DataSet ds1 = clConnObj.getDataSet("[VisitplanWiseTypeDataGet]", new SqlParameter[] { clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, 100, FromDate1.ToString()), clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, 100, ToDate1.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rPaticipantTypeID", SqlDbType.BigInt, ParticipantTypeID.ToString()) });

            // dtHeader collects the row labels as Id and Name pairs. It stays empty until the
            // Title column is reached in the second loop, so the count grids of columns that come
            // before Title in dt get no data rows.
            DataTable dtHeader = new DataTable();
            dtHeader.Columns.AddRange(new DataColumn[] { new DataColumn("Id", typeof(long)), new DataColumn("Name", typeof(string)), });
            // With rows, the two-level grid is built; with none, a plain header row and a No
            // Record Found row are written.
            if (dt.Rows.Count > 0)
            {
                sb.Append("<table id='tblDRecord' class='represent1 table2'>");
                sb.Append("<tr>");
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    // The Title header spans two cells so it sits over the label column; every
                    // other column name is encoded into a bold header cell.
                    if (column.ToString() == "Title")
                    {
                        sb.Append("<th colspan='2' class='tab2'   id='thIndex' style='white-space: nowrap;'>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</b>");
                    }
                    sb.Append("</td>");
                }
                sb.Append("<tr>");
                // Second pass: each column of dt becomes one outer cell that holds either the
                // label table (for Title) or a count grid (for any other column).
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    DataTable dt1;
                    DataSet ds10 = new DataSet();
                    // Looks up the cause whose Title equals this column name within the user's
                    // organisation; the query runs for every column, Title included.
                    string str = "select isnull(Id,0) as Id from  sExamination.tCauseMaster where Title=@rTitle and OrgId=@rOrgId";
                    ds10 = clConnObj.pgetDataSet(str, new SqlParameter[] { clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, 100, column.ColumnName.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                    dt1 = ds10.Tables[0];
                    sb.Append("<td>");
                    if (column.ToString() != "Title")
                    {
                        // If d1 has no rows, this column's cell stays empty.
                        if (d1.Rows.Count > 0)
                        {
                            sb.Append("<table id='tblDRecord' class='represent1 table3'>");
                            sb.Append("<tr>");
                            // One heading per d1 row, in d1 order; the data loop below walks d1 in
                            // the same order, so each value lands under its own heading.
                            for (int i = 0; i <= d1.Rows.Count - 1; i++)
                            {

                                sb.Append("<th class='tabb3' style='text-align:center;color:black;font-style:bold;'>" + System.Net.WebUtility.HtmlEncode(d1.Rows[i][0]?.ToString()) + "</td>");
                            }

                            sb.Append("</tr>");

                            // One grid row per dtHeader entry, in the same order the label table
                            // uses, so row l of every grid matches label l.
                            for (int l = 0; l <= dtHeader.Rows.Count - 1; l++)
                            {

                                sb.Append("<tr>");

                                for (int m = 0; m <= d1.Rows.Count - 1; m++)
                                {
                                    // Columns 1 and 2 of d1 must hold numbers; a null there makes
                                    // Convert throw.
                                    int varPST = Convert.ToInt32(d1.Rows[m][1]);
                                    long varpaticipantType = Convert.ToInt64(d1.Rows[m][2]);
                                    long varpaticipantSubType = 0;
                                    // Only the first cause match is used; with no match, the
                                    // CauseId filter is 0.
                                    if (dt1.Rows.Count > 0) {
                                        varpaticipantSubType = Convert.ToInt64(dt1.Rows[0][0]);
                                    }
                                    
                                    // The filter compares all four keys as text. For example, with
                                    // dtHeader Id 12, cause id 4 and a d1 row whose columns 1 and
                                    // 2 are 2 and 7, it selects rows where StorelocationId is 12,
                                    // CauseId is 4, ParticipantSourceTypeId is 2 and
                                    // ParticipantTypeId is 7.
                                    DataRow[] varResult = ds1.Tables[0].Select("StorelocationId = '" + dtHeader.Rows[l][0]?.ToString() + "' and CauseId='" + varpaticipantSubType.ToString() + "' and ParticipantSourceTypeId ='" + varPST.ToString() + "' and ParticipantTypeId = '" + varpaticipantType.ToString() + "' ");

                                    // Only the first matching row is shown, taken from its first
                                    // column; no match gives a blank cell, so the grid keeps its
                                    // shape.
                                    if (varResult.Length != 0)
                                    {

                                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(varResult[0].ItemArray[0].ToString()) + "</td>");
                                    }
                                    else
                                    {
                                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>&nbsp;</td>");
                                    }
                                }
                                sb.Append("</tr>");
                            }

                            sb.Append("</table>");
                        }
                    }
                    else
                    {
                        // A chosen sub-location replaces the lookup: dtHeader then holds only that
                        // Id and SubLocationText, so every grid has a single data row.
                        if (SubLocationid > 0)
                        {
                            dtHeader.Rows.Add(new object[] { Convert.ToInt64(SubLocationid), SubLocationText });
                        }
                        else
                        {
                            // Otherwise each dt row's Title text is matched against store-location
                            // titles. A title with no match adds no label, so that dt row has no
                            // line in the grids; a title with several matches adds one label per
                            // match.
                            foreach (System.Data.DataRow row in dt.Rows)
                            {

                                string str1 = "select ISNULL(ID,0) from sIp.tStoreLocationMaster where Title =@rTitle";
                                DataSet ds2 = clConnObj.pgetDataSet(str1, new SqlParameter[] { clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, 100, row[column.ColumnName].ToString()) });
                                DataTable dt2 = ds2.Tables[0];
                                if (dt2.Rows.Count > 0)
                                {
                                    for (int i = 0; i <= dt2.Rows.Count - 1; i++)
                                    {
                                        dtHeader.Rows.Add(new object[] { dt2.Rows[i][0], row[column.ColumnName].ToString() });
                                    }
                                }
                            }
                        }
                        // The leading blank cell stands opposite the heading row of the count
                        // grids, which keeps label l level with data row l.
                        sb.Append("<table>");
                        sb.Append("<tr>");
                        sb.Append("<td>&nbsp;</td>");

                        for (int l = 0; l <= dtHeader.Rows.Count - 1; l++)
                        {
                            sb.Append("<tr>");
                            // A chosen sub-location gets an indented, non-wrapping label;
                            // otherwise labels use the tabb2 class and span two columns. The first
                            // and later rows use the same markup.
                            if (SubLocationid > 0)
                            {
                                sb.Append("<td style='text-align:center;color:black;font-style:bold;padding-left:16pt;white-space:nowrap;'>" + System.Net.WebUtility.HtmlEncode(dtHeader.Rows[l][1].ToString()) + "</td>");
                            }
                            else if (l == 0)
                            {
                                sb.Append("<td style='color:#000000;' class='tabb2' a scope='row' colspan='2' >" + System.Net.WebUtility.HtmlEncode(dtHeader.Rows[l][1].ToString()) + "</td>");
                            }
                            else
                            {
                                sb.Append("<td style='color:#000000;' class='tabb2' a scope='row' colspan='2' >" + System.Net.WebUtility.HtmlEncode(dtHeader.Rows[l][1].ToString()) + "</td>");
                            }
                            sb.Append("</tr>");
                        }

                        sb.Append("</table>");
                    }
                    sb.Append("</td>");
                }
                sb.Append("<tr>");
                sb.Append("</tr>");
                sb.Append("</table>");
            }
            else
            {
                // Empty dt: each column name becomes a header cell, and nNoOfColumn sets the span
                // of the No Record Found cell so it stretches across them.
                sb.Append("<table id='tblDRecord' border=1 cellpadding=1 cellspacing=0 style='font-size:7pt;font-family:Calibri,Verdana;font-weight:100;width:100%;'>");
                sb.Append("<tr>");
                int nNoOfColumn = 0;
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    nNoOfColumn++;
                    sb.Append("<td style='color:White;text-align:center;background-color:#b77506;padding:5pt 5pt 5pt 5pt;scope='col''>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</td>");
                }
                sb.Append("<tr>");
                sb.Append("<td colspan=" + nNoOfColumn.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Renders every column and row of dt as encoded text cells, with the Title header shown as
        /// Sub Location. No totals are added, and an empty dt returns an empty string rather than a
        /// No Record Found table.
        /// </summary>
        private string PrintHtmlReportCanteen(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();

            if (dt.Rows.Count > 0)
            {
                sb.Append("<table id='tblDRecord' border=1 cellpadding=1 cellspacing=0 style='font-size:7pt;font-family:Calibri,Verdana;font-weight:100;width:100%;'>");
                sb.Append("<tr>");
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    if (column.ToString() == "Title")
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</td>");
                    }
                }

                int i = 0;
                #region
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    sb.Append("<tr>");
                    i = i + 1;
                    foreach (System.Data.DataColumn column in dt.Columns)
                    {
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(row[column.ColumnName].ToString()) + "</td>");
                    }
                    sb.Append("</tr>");
                }
                #endregion
                sb.Append("</tr>");
                sb.Append("</table>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Renders the table the same way as PrintHtmlReportCanteen: a Sub Location header for
        /// Title, one encoded cell per value, no totals, and an empty string for an empty dt.
        /// </summary>
        private string PrintHtmlReportPantry(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();

            if (dt.Rows.Count > 0)
            {
                sb.Append("<table id='tblDRecord' border=1 cellpadding=1 cellspacing=0 style='font-size:7pt;font-family:Calibri,Verdana;font-weight:100;width:100%;'>");
                sb.Append("<tr>");
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    if (column.ToString() == "Title")
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</td>");
                    }
                }

                int i = 0;
                #region
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    sb.Append("<tr>");
                    i = i + 1;
                    foreach (System.Data.DataColumn column in dt.Columns)
                    {
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(row[column.ColumnName].ToString()) + "</td>");
                    }
                    sb.Append("</tr>");
                }
                #endregion
                sb.Append("</tr>");
                sb.Append("</table>");
            }
            return sb.ToString();
        }
        /// <summary>
        /// Fills HTMLData from dScomman.Tables[3]. A dataset with no tables only sets
        /// TotalVisitPurpose to 0. Any error, such as a dataset with fewer than four tables or a
        /// non-numeric cell, is logged and leaves HTMLData as it was.
        /// </summary>
        private void LoadData()
        {
            try
            {
                DataSet umrresult = dScomman;
                if (umrresult.Tables.Count > 0)
                {
                    DataTable dt1 = umrresult.Tables[3];
                    DataTable dt2 = umrresult.Tables[3];
                    HTMLData = PrintHtmlReport3(dt1);
                }
                else
                {
                    this.TotalVisitPurpose = "0";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Renders dt with a Total column per row and a footer row of column totals, and stores the
        /// grand total in TotalVisitPurpose. The Title column is shown but left out of all sums.
        /// </summary>
        private string PrintHtmlReport3(System.Data.DataTable dt)
        {
            Decimal Mytotal = 0; var sb = new System.Text.StringBuilder();
            System.Data.DataTable dt1 = new System.Data.DataTable();
            // dt1 gets one (Id, Total) row per non-Title cell. Id is the cell's 1-based position
            // among the non-Title columns, so each column's total can be taken with Compute after
            // all rows are read.
            dt1.Columns.AddRange(new System.Data.DataColumn[] { new System.Data.DataColumn("Id", typeof(int)), new System.Data.DataColumn("Total", typeof(decimal)), });
            if (dt.Rows.Count > 0)
            {
                dt1.Rows.Clear();
                sb.Append("<table id='tblDRecord' style='font-size:9pt;font-family:Franklin_Gothic_Book;width:100%;'>");
                sb.Append("<tr>");
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    if (column.ToString() == "Title")
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</td>");
                    }
                }
                sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");
                int RowIndex = 0;
                int ColIndex = 0;
                Decimal Exatotal = 0;
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    Decimal Myvalue = 0;
                    sb.Append("<tr>");
                    RowIndex = RowIndex + 1;
                    ColIndex = 0;
                    Mytotal = 0;
                    foreach (System.Data.DataColumn column in dt.Columns)
                    {
                        if (column.ToString() != "Title")
                        {
                            Myvalue = 0;
                            ColIndex = ColIndex + 1;
                            // DBNull renders as an empty string, so a missing cell counts as 0 in
                            // the row total and still adds a 0 row to dt1. That gives every
                            // non-Title column at least one dt1 row, so the footer SUM never runs
                            // on an empty set. Non-numeric text makes Convert.ToDecimal throw.
                            if (row[column.ColumnName].ToString() != "" && row[column.ColumnName].ToString() != null)
                            {
                                Mytotal = Mytotal + Convert.ToDecimal(row[column.ColumnName]);
                                Myvalue = Convert.ToDecimal(row[column.ColumnName]);
                                dt1.Rows.Add(new object[] { ColIndex, Myvalue, });
                            }
                            else
                            {
                                dt1.Rows.Add(new object[] { ColIndex, Myvalue, });
                            }
                        }
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(row[column.ColumnName].ToString()) + "</td>");
                    }
                    // The row total drops trailing zeros, keeping up to five decimals: 12.50 shows
                    // as 12.5 and 3.00 as 3.
                    sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToDecimal(Mytotal).ToString("0.#####") + "</b></td>");
                    // Sum of total row
                    Exatotal = Exatotal + Mytotal;
                    sb.Append("</tr>");
                }

                // Footer row. For example, with columns Title, A and B and rows (2, 3) and (5,
                // empty), the row totals are 5 and 5. dt1 then holds (1,2), (2,3), (1,5), (2,0),
                // so the footer shows A 7, B 3 and a grand total of 10.
                sb.Append("<tr>");
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");
                int ColIndex2 = 0;
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    if (column.ToString() != "Title")
                    {
                        ColIndex2 = ColIndex2 + 1;
                        // Compute sums the dt1 rows of this column, and Convert.ToInt32 rounds the
                        // sum to a whole number. A column summing to 7.5 shows as 8, while the row
                        // totals keep their decimals.
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(dt1.Compute("SUM(Total)", "Id = " + ColIndex2)).ToString() + "</b></td>");
                    }

                }
                // The grand total uses default decimal formatting, so it keeps the scale of its
                // inputs (2.50 plus 3 shows as 5.50), unlike the formatted TotalVisitPurpose set
                // below.
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Exatotal.ToString() + "</b></td>");
                sb.Append("</tr>");
                sb.Append("</tr>");
                sb.Append("</table>");
                //Total Visit Purpose
                this.TotalVisitPurpose = Convert.ToDecimal(Exatotal).ToString("0.#####");
            }
            else
            {
                sb.Append("<table id='tblDRecord' border=1 cellpadding=1 cellspacing=0 style='font-size:7pt;font-family:Calibri,Verdana;font-weight:100;width:100%;'>");
                sb.Append("<tr>");
                int nNoOfColumn = 0;
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    nNoOfColumn++;
                    sb.Append("<td style='color:White;text-align:center;background-color:#b77506;padding:5pt 5pt 5pt 5pt;scope='col''>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</td>");
                }
                sb.Append("<tr>");
                sb.Append("<td colspan=" + nNoOfColumn.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                // An empty table still resets TotalVisitPurpose, so a value from an earlier render
                // is not shown.
                this.TotalVisitPurpose = "0";
            }


            return sb.ToString();
        }

        /// <summary>
        /// Fills HTMLCostAndCount from dScomman.Tables[2]. A dataset with no tables only sets
        /// TotalEmployeeType to 0; errors are logged and leave HTMLCostAndCount unchanged.
        /// </summary>
        private void LoadCostAndCount()
        {
            try
            {
                DataSet umrresult = dScomman;
                if (umrresult.Tables.Count > 0)
                {
                    DataTable dt1 = umrresult.Tables[2];
                    DataTable dt2 = umrresult.Tables[2];
                    HTMLCostAndCount = PrintHtmlReport2(dt1);
                }
                else
                {
                    this.TotalEmployeeType = "0";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Renders dt with the same row totals, column totals and grand total as PrintHtmlReport3,
        /// in the bordered compact table style, and stores the grand total in TotalEmployeeType
        /// instead.
        /// </summary>
        public string PrintHtmlReport2(DataTable dt)
        {
            Decimal Mytotal = 0;
            var sb = new StringBuilder();
            DataTable dt1 = new DataTable();
            dt1.Columns.AddRange(new DataColumn[] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)), });
            if (dt.Rows.Count > 0)
            {
                sb.Append("<table id='tblDRecord' border=1 cellpadding=1 cellspacing=0 style='font-size:7pt;font-family:Calibri,Verdana;font-weight:100;width:100%;'>");
                sb.Append("<tr>");
                // myEnded holds the current cell's value and is reset to 0 before each non-Title
                // cell, so an empty cell records 0 in dt1.
                decimal myEnded;
                myEnded = 0;
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    if (column.ToString() == "Title")
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</td>");
                    }
                }
                sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                int RowIndex = 0;
                int ColIndex = 0;
                Decimal Exatotal = 0;
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    sb.Append("<tr>");
                    RowIndex = RowIndex + 1;
                    ColIndex = 0;
                    Mytotal = 0;
                    foreach (System.Data.DataColumn column in dt.Columns)
                    {
                        if (column.ToString() != "Title")
                        {
                            ColIndex = ColIndex + 1;
                            myEnded = 0;
                            // As in PrintHtmlReport3, empty and DBNull cells count as 0, which
                            // keeps one dt1 row per non-Title cell so each column's SUM has rows
                            // to add.
                            if (row[column.ColumnName].ToString() != "" && row[column.ColumnName].ToString() != null)
                            {
                                Mytotal = Mytotal + Convert.ToDecimal(row[column.ColumnName]);
                                myEnded = Convert.ToDecimal(row[column.ColumnName]);
                                dt1.Rows.Add(new object[] { ColIndex, myEnded, });
                            }
                            else
                            {
                                dt1.Rows.Add(new object[] { ColIndex, myEnded, });
                            }
                        }
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(row[column.ColumnName].ToString()) + "</td>");
                    }
                    sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToDecimal(Mytotal).ToString("0.#####") + "</b></td>");
                    // Sum of total row
                    Exatotal = Exatotal + Mytotal;
                    sb.Append("</tr>");
                }

                sb.Append("<tr>");
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");
                int ColIndex2 = 0;
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    if (column.ToString() != "Title")
                    {
                        ColIndex2 = ColIndex2 + 1;
                        // Column totals are rounded to whole numbers by Convert.ToInt32, while the
                        // row totals and TotalEmployeeType keep up to five decimals.
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(dt1.Compute("SUM(Total)", "Id = " + ColIndex2)).ToString() + "</b></td>");
                    }

                }
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Exatotal.ToString() + "</b></td>");
                sb.Append("</tr>");
                sb.Append("</tr>");
                sb.Append("</table>");
                //Total Employee Type
                this.TotalEmployeeType = Convert.ToDecimal(Exatotal).ToString("0.#####");
            }
            else
            {
                sb.Append("<table id='tblDRecord' border=1 cellpadding=1 cellspacing=0 style='font-size:7pt;font-family:Calibri,Verdana;font-weight:100;width:100%;'>");
                sb.Append("<tr>");
                int nNoOfColumn = 0;
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    nNoOfColumn++;
                    sb.Append("<td style='color:White;text-align:center;background-color:#b77506;padding:5pt 5pt 5pt 5pt;scope='col''>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</td>");
                }
                sb.Append("<tr>");
                sb.Append("<td colspan=" + nNoOfColumn.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                // An empty table sets TotalEmployeeType to 0 alongside the No Record Found table.
                this.TotalEmployeeType = "0";
            }
            return sb.ToString();
        }

        /// <summary>
        /// Renders dScomman.Tables[1] into HTMLCostList and keeps the same table in session under
        /// dtother. There is no table-count check here; a missing table throws and is logged.
        /// </summary>
        private void LoadCostList()
        {
            try
            {
                // The session entry is cleared first, so if reading Tables[1] fails it holds null
                // rather than a table from an earlier request.
                _ContextAccessor.HttpContext.Session.SetObject("dtother", null);
                DataSet umrresult = dScomman;
                DataTable dt1 = umrresult.Tables[1];
                DataTable dt2 = umrresult.Tables[1];
                // The session gets the same DataTable instance that is rendered below.
                _ContextAccessor.HttpContext.Session.SetObject("dtother", dt2);
                HTMLCostList = PrintHtmlReport1(dt1);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Renders dScomman.Tables[7] into HTMLTrackerList; when export is on, the render also
        /// writes the Excel response. Errors are logged and leave HTMLTrackerList unchanged.
        /// </summary>
        private void LoadTrackerList()
        {
            try
            {
                DataSet umrresult = dScomman;
                DataTable dtableDepartment = umrresult.Tables[7];
                HTMLTrackerList = PrintHtmlReportTrackerDetails(dtableDepartment);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Renders the fixed columns Title, High Risk and Pediatric with a footer of column totals.
        /// dt must contain all three columns by name. When IsExportExcel is set, the same HTML is
        /// also written to the response as an attachment.
        /// </summary>
        public string PrintHtmlReportTrackerDetails(System.Data.DataTable dt)
        {
            string ss = "";
            decimal MyRiskwise = 0;
            decimal MyPediatricwise = 0;
            string FileName = "OtherCostReport";

            StringBuilder sb = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                Decimal? TotalPatient = 0;
                // FileName gives the table id a suffix, tblDRecord_OtherCostReport, and later
                // names the exported file.
                sb.Append("<div class='table-responsive'><table aria-describedby='mydesc'   id='tblDRecord_" + FileName.ToString() + "' class='table table-bordered'  style='font-size:9pt;font-family:Franklin_Gothic_Book;width:100%;'>");
                sb.Append("<tr>");
                sb.Append("<th class='tabf' style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;scope='col''>Title</th>");
                sb.Append("<th class='tabf' style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;scope='col''>High Risk</th>");
                sb.Append("<th class='tabf' style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;scope='col''>Pediatric</th>");
                sb.Append("</tr>");
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    Decimal CountPatient = 0;
                    sb.Append("<tr>");
                    // A null Title gives a blank cell. The count cells below still read Title for
                    // their attrMtitle attribute, where a null becomes an empty string.
                    if (dt.Rows[i]["Title"] != DBNull.Value)
                    {
                        sb.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["Title"].ToString()) + "</td>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;padding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                    }

                    // Non-null High Risk values are shown and added to both the column total and
                    // the row count; a null shows a blank cell and adds nothing.
                    if (dt.Rows[i]["High Risk"] != DBNull.Value)
                    {
                        // Without AllowExecute the count is plain centred text; with it, the count
                        // is right-aligned and wrapped in a link that calls TrackerListCount(2,1)
                        // in the browser.
                        if (!AllowExecute)
                        {
                            sb.Append("<td attrtitle='HighRisk'  attrMtitle='" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["Title"].ToString()) + "' style='text-align:center;padding:3pt 3pt 3pt 3pt;'>" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["High Risk"].ToString()) + "</td>");
                        }
                        else
                        {
                            sb.Append("<td attrtitle='HighRisk'  attrMtitle='" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["Title"].ToString()) + "' style='text-align:right;padding:3pt 3pt 3pt 3pt;'><a onclick='TrackerListCount(2,1)'>" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["High Risk"].ToString()) + "</a></td>");
                        }
                        MyRiskwise = MyRiskwise + Convert.ToDecimal(dt.Rows[i]["High Risk"]);
                        CountPatient = CountPatient + Convert.ToDecimal(dt.Rows[i]["High Risk"]);
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;adding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        MyRiskwise = MyRiskwise + 0;
                        CountPatient = CountPatient + 0;
                    }

                    // Pediatric counts are always links, calling TrackerListCount(3,2), whatever
                    // AllowExecute is set to.
                    if (dt.Rows[i]["Pediatric"] != DBNull.Value)
                    {
                        sb.Append("<td attrtitle='Pediatric'  attrMtitle='" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["Title"].ToString()) + "' style='text-align:right;padding:3pt 3pt 3pt 3pt;'><a onclick='TrackerListCount(3,2)'>" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["Pediatric"].ToString()) + "</td></a>");
                        MyPediatricwise = MyPediatricwise + Convert.ToDecimal(dt.Rows[i]["Pediatric"]);
                        CountPatient = CountPatient + Convert.ToDecimal(dt.Rows[i]["Pediatric"]);
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;adding:3pt 3pt 3pt 3pt;scope='col''>&nbsp;</td>");
                        MyPediatricwise = MyPediatricwise + 0;
                        CountPatient = CountPatient + 0;
                    }

                    sb.Append("</tr>");
                    TotalPatient = TotalPatient + CountPatient;
                }

                // The footer shows the summed High Risk and Pediatric columns with default decimal
                // formatting. For example, rows (2, 1) and (null, 4) give totals of 2 and 5.
                sb.Append("<tr>");
                sb.Append("<td style='text-align:center;background-color:white'><b>Total</b></td>");
                sb.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + MyRiskwise.ToString() + "</b></td>");
                sb.Append("<td style='text-align:center;background-color:white;padding:3pt 3pt 3pt 3pt;scope='col''><b>" + MyPediatricwise.ToString() + "</b></td>");
                sb.Append("</tr>");
                sb.Append("</tr>");
                sb.Append("</table>");
            }
            else
            {
                // An empty dt gives one header cell per column of dt, not the three fixed
                // headings, followed by a No Record Found row spanning them.
                sb.Append("<div class='table-responsive'><table aria-describedby='mydesc'   id='tblDRecord_" + FileName.ToString() + "' class='table table-bordered'  style='font-size:9pt;font-family:Franklin_Gothic_Book;width:100%;'>");
                sb.Append("<tr>");
                int nNoOfColumn = 0;
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    nNoOfColumn++;
                    sb.Append("<td class='tabf' style='color:White;text-align:center;padding:5pt 5pt 5pt 5pt;scope='col''>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</td>");
                }
                sb.Append("<tr>");
                sb.Append("<td colspan=" + nNoOfColumn.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
            }


            // On export, the HTML is written to the response with an Excel content type. The
            // string is still returned to the caller.
            if (IsExportExcel)
            {
                ss = sb.ToString();
                _ContextAccessor.HttpContext.Response.ContentType = "application/ms-excel";
                // FileName is set to a non-empty value above, so the attachment is named
                // OtherCostReport.xls; a new Guid is used as the name only when FileName is empty.
                if (FileName.ToString().Length > 0 && !string.IsNullOrEmpty(FileName))
                {

                    _ContextAccessor.HttpContext.Response.Headers.Append("Content-Disposition", "attachment;filename=" + FileName + ".xls");
                }
                else
                {
                    Guid strFileName = Guid.NewGuid();
                    _ContextAccessor.HttpContext.Response.Headers.Append("Content-Disposition", "attachment;filename=" + strFileName + ".xls");
                }
                _httpContextAccessor.HttpContext.Response.StatusCode = StatusCodes.Status200OK;
                // The async write is waited on synchronously, so the body is written before this
                // method returns.
                _ContextAccessor.HttpContext.Response.WriteAsync(ss.ToString()).GetAwaiter().GetResult();
            }
            else
            {
                ss = sb.ToString();
            }
            return ss;
        }

        /// <summary>
        /// Renders dScomman.Tables[8] into HTMLVisitTypeList; errors are logged and leave the
        /// property unchanged.
        /// </summary>
        private void LoadVisitTypeList()
        {
            try
            {
                DataSet umrresult = dScomman;
                DataTable dtableDepartment = umrresult.Tables[8];
                HTMLVisitTypeList = PrintHtmlReportVisitTypeDetails(dtableDepartment);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Renders dt with the same row totals, column totals and grand total as PrintHtmlReport3,
        /// and stores the grand total in TotalVisitType.
        /// </summary>
        private string PrintHtmlReportVisitTypeDetails(System.Data.DataTable dt)
        {
            Decimal Mytotal = 0;
            var sb = new System.Text.StringBuilder();
            System.Data.DataTable dt1 = new System.Data.DataTable();
            dt1.Columns.AddRange(new System.Data.DataColumn[] { new System.Data.DataColumn("Id", typeof(int)), new System.Data.DataColumn("Total", typeof(decimal)), });
            if (dt.Rows.Count > 0)
            {
                dt1.Rows.Clear();
                sb.Append("<table id='tblDRecord' border=1 cellpadding=1 cellspacing=0 style='font-size:7pt;font-family:Calibri,Verdana;font-weight:100;width:100%;'>");
                sb.Append("<tr>");
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    if (column.ToString() == "Title")
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</td>");
                    }
                }
                sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");

                int RowIndex = 0;
                int ColIndex = 0;
                Decimal Exatotal = 0;
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    decimal myEndDCount;
                    // myEndDCount is reset to 0 before each non-Title cell, so an empty or DBNull
                    // cell records 0 in dt1 and the column SUM always has rows to add.
                    myEndDCount = 0;
                    sb.Append("<tr>");
                    RowIndex = RowIndex + 1;
                    ColIndex = 0;
                    Mytotal = 0;
                    foreach (System.Data.DataColumn column in dt.Columns)
                    {
                        if (column.ToString() != "Title")
                        {
                            myEndDCount = 0;
                            ColIndex = ColIndex + 1;
                            if (row[column.ColumnName].ToString() != "" && row[column.ColumnName].ToString() != null)
                            {
                                Mytotal = Mytotal + Convert.ToDecimal(row[column.ColumnName]);
                                myEndDCount = Convert.ToDecimal(row[column.ColumnName]);
                                dt1.Rows.Add(new object[] { ColIndex, myEndDCount, });
                            }
                            else
                            {
                                dt1.Rows.Add(new object[] { ColIndex, myEndDCount, });
                            }
                        }
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + System.Net.WebUtility.HtmlEncode(row[column.ColumnName].ToString()) + "</td>");
                    }
                    sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToDecimal(Mytotal).ToString("0.#####") + "</b></td>");
                    // Sum of total row
                    Exatotal = Exatotal + Mytotal;
                    sb.Append("</tr>");
                }

                sb.Append("<tr>");
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");
                int ColIndex2 = 0;
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    if (column.ToString() != "Title")
                    {
                        ColIndex2 = ColIndex2 + 1;
                        // Column totals are rounded to whole numbers by Convert.ToInt32, while row
                        // totals and TotalVisitType keep up to five decimals.
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(dt1.Compute("SUM(Total)", "Id = " + ColIndex2)).ToString() + "</b></td>");
                    }

                }
                sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Exatotal.ToString() + "</b></td>");
                sb.Append("</tr>");
                sb.Append("</tr>");
                sb.Append("</table>");
                //Total Visit Type
                this.TotalVisitType = Convert.ToDecimal(Exatotal).ToString("0.#####");
            }
            else
            {
                sb.Append("<table id='tblDRecord' border=1 cellpadding=1 cellspacing=0 style='font-size:7pt;font-family:Calibri,Verdana;font-weight:100;width:100%;'>");
                sb.Append("<tr>");
                int nNoOfColumn = 0;
                foreach (System.Data.DataColumn column in dt.Columns)
                {
                    nNoOfColumn++;
                    sb.Append("<td style='color:White;text-align:center;background-color:#b77506;padding:5pt 5pt 5pt 5pt;scope='col''>" + System.Net.WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</td>");
                }
                sb.Append("<tr>");
                sb.Append("<td colspan=" + nNoOfColumn.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                // An empty table sets TotalVisitType to 0 so an earlier value is not shown.
                this.TotalVisitType = "0";
            }


            return sb.ToString();
        }

        /// <summary>
        /// Renders dScomman.Tables[9] into HTMLShiftsList; errors are logged and leave
        /// HTMLShiftsList unchanged.
        /// </summary>
        private void LoadShiftsList()
        {
            try
            {
                DataSet umrresult = dScomman;
                DataTable dtableDepartment = umrresult.Tables[9];
                HTMLShiftsList = PrintHtmlReportShiftsDetails(dtableDepartment);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
    }
}
