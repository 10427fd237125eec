/*
 * Builds the HTML tables for several sections of a dashboard page. Each Load method gets a DataSet
 * from a stored procedure or from the shared dScomman set. It passes one table to a Print method
 * and stores the returned HTML in a page property such as HTMLDisease or HTMLCanteen. The stored
 * procedures read FromDate, ToDate, SubLocationid and the session user profile. Print methods
 * render a non-empty table with row, column and grand totals, or its headers above a "No Record
 * Found" row when empty. PrintHtmlReportDesisDetails also runs further queries and nests a
 * per-location table inside each column cell; it sets ShowDiseaseAnalysis.
 */
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Examination.MisDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Returns one outer table with one cell per column of dt. The Title column's cell lists
        /// the locations. Each other column is treated as a disease system, and its cell holds a
        /// grid of locations by diseases filled from DiseaseDetailDataGet. The result is an empty
        /// string as soon as a column named "Result" is reached.
        /// </summary>
        private string PrintHtmlReportDesisDetails(DataTable dt)
        {
            StringBuilder html = new StringBuilder();
            clConn clCon = this.clConnObj;


            #region 2 || Disease Details

            // dtt is the disease list for the session's organisation with @rIsObsolete false.
            // Column 0 is the display name and column 1 is the integer disease id used in every
            // lookup below.
            var diseasedt = clCon.getDataSet("DiseaseDetailDataformisGet",
                clCon.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clCon.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));

            DataTable dtt = diseasedt.Tables[0];
            string frdt = "";
            string todt = "";
            // A set date is normalised to yyyy-MM-dd. Either way the value goes to the procedure
            // as a varchar(100), not as a date parameter.
            if (!string.IsNullOrEmpty(FromDate))
            {
                frdt = Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd");
            }
            else
            {
                // With no FromDate the text of an aggregate expression is sent instead of a date.
                // The same applies to todt below.
                frdt = "MIN(Ed.ExaminationDate)";
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                todt = Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd");
            }
            else
            {
                todt = "MAX(Ed.ExaminationDate)";
            }
            // disData.Tables[0] is searched by DiseaseSystemId, DiseaseID and StorelocationId. The
            // count for a match is read from its first field.
            var disData = clCon.getDataSet("[DiseaseDetailDataGet]", clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.VarChar, 100, frdt), clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.VarChar, 100, todt),
                        clCon.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
            // dtDetails holds the locations that become the rows of each disease grid. It is
            // filled only when the Title column is visited. Rows are added with two values, so
            // Total stays null.
            var dtDetails = new DataTable();
            dtDetails.Columns.AddRange(new[]
            {
                    new DataColumn("Id",typeof(long)),
                    new DataColumn("Name",typeof(string)),
                    new DataColumn("Total",typeof(decimal)),
            });
            if (dt.Rows.Count > 0)
            {

                html.Append(Resources.BillTable.s);

                html.Append("<tr>");
                // The header row uses the SubLocationHeaderTag resource for the Title column and
                // the bold, encoded column name for every other column. Each is closed with
                // "</td>".
                foreach (DataColumn cls in dt.Columns)
                {
                    if (cls.ToString() == "Title")
                    {
                        html.Append(Resources.SubLocationHeaderTag.s);
                    }
                    else
                    {
                        html.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>" + WebUtility.HtmlEncode(cls.ColumnName.ToString()) + "</b>");
                    }
                    html.Append("</td>");

                }
                html.Append("<tr>");
                // Second pass over the same columns in the same order, so each body cell lines up
                // under its header.
                foreach (DataColumn cls in dt.Columns)
                {
                    string getStore = Resources.GetDiseaseDetail.s;
                    // The column name is the @rTitle parameter of the GetDiseaseDetail query. The
                    // first field of its first row becomes the disease system id. When the query
                    // returns no rows, 0 is used.
                    var storeLocationSystemIds = clConnObj.pgetDataSet(getStore, clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, 100, cls.ColumnName.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                    DataTable locationdt = storeLocationSystemIds.Tables[0];
                    // disTotal holds one running sum per disease, indexed like dtt rows, for the
                    // grid's footer row.
                    var disTotal = new decimal[dtt.Rows.Count];
                    html.Append("<td>");
                    // A "Result" column stops the whole method. The partly built HTML is dropped,
                    // "" is returned and ShowDiseaseAnalysis is false. Reaching any other column
                    // first sets the flag true.
                    if (cls.ToString() == "Result")
                    {
                        ShowDiseaseAnalysis = false;
                        return "";
                    }
                    ShowDiseaseAnalysis = true;
                    if (cls.ToString() != "Title")
                    {
                        if (dtt.Rows.Count > 0)
                        {
                            html.Append(Resources.TableTag.s);
                            html.Append("<tr>");
                            // A disease gets a header cell only if disData has at least one record
                            // for it in this system. The row and footer loops below use the same
                            // test, so their cells line up with these headers.
                            for (int s = 0; s <= dtt.Rows.Count - 1; s++)
                            {
                                int Disid = Convert.ToInt32(dtt.Rows[s][1]);
                                long disSyId = 0; if (locationdt.Rows.Count > 0) { disSyId = Convert.ToInt64(locationdt.Rows[0][0]); }
                                // The ids are numeric, so quoting them inside the Select filter
                                // still matches the numeric columns.
                                DataRow[] foundRow = disData.Tables[0].Select("DiseaseSystemId='" + disSyId + "' and DiseaseID ='" + Disid + "' ");
                                if (foundRow.Length > 0)
                                {
                                    html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + ">" + WebUtility.HtmlEncode(dtt.Rows[s][0]?.ToString()) + "</td>");
                                }
                            }
                            html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + "><b>Total</b></td>");

                            // One grid row per location in dtDetails. If the Title column has not
                            // been visited yet, dtDetails is empty and the grid has only its
                            // header and footer rows.
                            for (int i = 0; i <= dtDetails.Rows.Count - 1; i++)
                            {
                                StringBuilder req = new StringBuilder();
                                decimal tot = 0;
                                decimal ptotal = 0;
                                html.Append("<tr>");

                                for (int j = 0; j <= dtt.Rows.Count - 1; j++)
                                {
                                    int Id = Convert.ToInt32(dtt.Rows[j][1]);
                                    long disS = 0;
                                    if (locationdt.Rows.Count > 0) { disS = Convert.ToInt64(locationdt.Rows[0][0]); }
                                    // foundRow matches this location, system and disease.
                                    // foundRow1 drops the location and only tells whether the
                                    // disease appears anywhere in the system.
                                    DataRow[] foundRow = disData.Tables[0].Select("StorelocationId = '" + dtDetails.Rows[i][0]?.ToString() + "' and DiseaseSystemId='" + disS + "' and DiseaseID ='" + Id + "' ");

                                    DataRow[] foundRow1 = disData.Tables[0].Select("DiseaseSystemId='" + disS + "' and DiseaseID ='" + Id + "' ");
                                    // Only the first matching record counts. Its value is added to
                                    // the row total and to the disease's column total and is
                                    // printed as is. Example: values 3 and 4 for two diseases give
                                    // ptotal 7, and each adds to its own disTotal slot.
                                    if (foundRow.Length > 0)
                                    {
                                        ptotal += Convert.ToDecimal(foundRow[0].ItemArray[0].ToString());
                                        tot += Convert.ToDecimal(foundRow[0].ItemArray[0].ToString());
                                        disTotal[j] += Convert.ToDecimal(foundRow[0].ItemArray[0].ToString());
                                        html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + ">" + foundRow[0].ItemArray[0].ToString() + "</td>");
                                    }

                                    else if (foundRow1.Length > 0)
                                    {

                                        // The disease has data elsewhere in this system but not
                                        // for this location, so a 0 cell keeps the row aligned
                                        // with the header. A disease with no data in the system
                                        // gets no cell at all.
                                        html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + ">0</td>");

                                    }
                                }


                                // "0.#####" shows up to five decimals and drops trailing zeros, so
                                // 7.50 prints as 7.5.
                                html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + "><b>" + Convert.ToDecimal(ptotal).ToString("0.#####") + "</b></td>");
                                html.Append("</tr>");
                            }

                            // The footer adds every disTotal slot into tot1. Diseases without data
                            // stay at 0, so skipping their cells does not change the grand total.
                            html.Append("<tr>");
                            decimal tot1 = 0;
                            for (int i = 0; i <= dtt.Rows.Count - 1; i++)
                            {
                                tot1 += disTotal[i];
                                int Disid = Convert.ToInt32(dtt.Rows[i][1]);
                                long disS = 0; if (locationdt.Rows.Count > 0) { disS = Convert.ToInt64(locationdt.Rows[0][0]); }
                                DataRow[] foundRow = disData.Tables[0].Select("DiseaseSystemId='" + disS + "' and DiseaseID ='" + Disid + "' ");
                                if (foundRow.Length > 0)
                                {
                                    html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + ">" + disTotal[i].ToString() + "</td>");
                                }
                            }


                            html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + "><b>" + Convert.ToDecimal(tot1).ToString("0.#####") + "</b></td>");
                            html.Append("</tr>");
                            html.Append("</table>");
                        }

                    }

                    else
                    {
                        // A chosen sub-location makes it the only row. Otherwise each Title value
                        // in dt is looked up in the store location master.
                        if (SubLocationid > 0)
                        {
                            dtDetails.Rows.Add(Convert.ToInt64(SubLocationid), SubLocationText);
                        }
                        else
                        {
                            foreach (DataRow cl in dt.Rows)
                            {
                                string StoreLocationSysID = @"select ISNULL(ID,0) from sIp.tStoreLocationMaster where Title =@rTitle";
                                // A title matching several master IDs adds one dtDetails row per
                                // ID, each with the same name. A title with no match adds nothing.
                                DataSet dsStoreLocationSysID = clConnObj.pgetDataSet(StoreLocationSysID, clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, 100, cl[cls.ColumnName].ToString()));
                                DataTable dtStoreLocationSysID = dsStoreLocationSysID.Tables[0];
                                if (dtStoreLocationSysID.Rows.Count > 0)
                                {
                                    for (int ld = 0; ld <= dtStoreLocationSysID.Rows.Count - 1; ld++)
                                    {
                                        dtDetails.Rows.Add(dtStoreLocationSysID.Rows[ld][0], cl[cls.ColumnName].ToString());
                                    }
                                }
                            }
                        }
                        // The leading blank cell sits opposite the disease-name header row of the
                        // other columns' grids.
                        html.Append("<table>");
                        html.Append("<tr>");
                        html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + ">&nbsp;</td>");
                        html.Append("</tr>");
                        for (int i = 0; i <= dtDetails.Rows.Count - 1; i++)
                        {
                            html.Append("<tr>");
                            // The single-sub-location case indents the name. In the list case only
                            // the first row gets extra top padding.
                            if (SubLocationid > 0)
                            {
                                html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding-left:16pt;'" + ">" + WebUtility.HtmlEncode(dtDetails.Rows[i][1].ToString()) + "</td>");
                            }
                            else if (i == 0)
                            {
                                html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:14pt 5pt 5pt 5pt;'" + ">" + WebUtility.HtmlEncode(dtDetails.Rows[i][1].ToString()) + "</td>");
                            }
                            else
                            {
                                html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + ">" + WebUtility.HtmlEncode(dtDetails.Rows[i][1].ToString()) + "</td>");
                            }
                            html.Append("</tr>");

                        }
                        // The TotalTrTdTag resource is appended after the location rows, then the
                        // nested table is closed.
                        html.Append(Resources.TotalTrTdTag.s);
                        html.Append("</table>");
                    }
                    html.Append("</td>");

                }
                html.Append("<tr>");

                html.Append("</tr>");
                html.Append("</table>");
            }
            else
            {
                // Empty dt: the column names become header cells after the TdEndTag resource. One
                // "No Record Found" cell spans all of them. ShowDiseaseAnalysis is not changed on
                // this path.
                html.Append(Resources.BorderTableTag.s);
                html.Append("<tr>");

                int ColumnCount = 0;

                foreach (DataColumn cls in dt.Columns)
                {
                    ColumnCount++;
                    html.Append(Resources.TdEndTag.s + WebUtility.HtmlEncode(cls.ColumnName.ToString()) + "</td>");
                }
                html.Append("<tr>");
                html.Append("<td colspan=" + ColumnCount.ToString() + " style=text-align:center>No Record Found</td>");
                html.Append("</tr>");
                html.Append("</table>");
            }
            #endregion 2 || Disease Details

            string HTML = html.ToString();
            return HTML;
        }
        /// <summary>
        /// Renders table 5 of the shared dScomman set into HTMLDisease. Any exception, including a
        /// set with too few tables, is logged and leaves HTMLDisease as it was.
        /// </summary>
        private void LoadDisease()
        {
            try
            {

                DataSet sds = dScomman;


                if (sds.Tables.Count > 0)
                {
                    // Only Tables.Count > 0 is checked before index 5 is read.
                    DataTable tbl = sds.Tables[5];
                    DataTable take = sds.Tables[5];
                    HTMLDisease = PrintHtmlReportDisis(tbl);
                }

            }

            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Renders a grid of locations by disease columns. Each row gets a row total, each
        /// non-Title column a column total, and a grand total closes the grid. The grand total is
        /// also stored in TotalDiseaseSystemAnalysis.
        /// </summary>
        private string PrintHtmlReportDisis(DataTable dt)
        {
            decimal Total = 0;

            StringBuilder html = new StringBuilder();
            // diseaseanalysisdt collects one (column number, value) pair per non-Title cell.
            // Column totals are summed from it per column number.
            DataTable diseaseanalysisdt = new DataTable();
            diseaseanalysisdt.Columns.AddRange(new[]
            {
                new DataColumn("Id",typeof(int)),
                new DataColumn("Total",typeof(decimal)),
            });


            #region 1  || Disease Analysis
            if (dt.Rows.Count > 0)
            {
                diseaseanalysisdt.Rows.Clear();
                html.Append(Resources.DiseaseTableTag.s);

                html.Append("<tr>");
                foreach (DataColumn cls in dt.Columns)
                {
                    if (cls.ToString() == "Title")
                    {
                        // The Title column's header reads "Sub Location". Its cell values are
                        // still printed in every row.
                        html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + ">Sub Location</td>");
                    }
                    else
                    {
                        html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + ">" + WebUtility.HtmlEncode(cls.ColumnName.ToString()) + "</td>");
                    }

                }
                html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + "><b>Total</b></td>");


                decimal dgtotal = 0;
                int rowIndex = 0;
                int colIndex = 0;
                decimal subTot;
                // Example: columns Title, A, B with rows (X, 2, 3) and (Y, empty, 4). Row totals
                // are 5 and 4, column totals are A = 2 and B = 7, and the grand total is 9.
                foreach (DataRow dr in dt.Rows)
                {
                    decimal coltotdata = 0;

                    html.Append("<tr>");
                    rowIndex++;
                    colIndex = 0;
                    Total = 0;

                    foreach (DataColumn cls in dt.Columns)
                    {

                        if (cls.ToString() != "Title")
                        {
                            coltotdata = 0;
                            // colIndex counts only non-Title columns, from 1. The footer loop
                            // counts them the same way.
                            colIndex++;
                            // A null cell renders as an empty string. It adds nothing to the row
                            // total but still records a 0 pair, so every column number has at
                            // least one pair once dt has rows.
                            if (dr[cls.ColumnName].ToString() != "" && dr[cls.ColumnName].ToString() != null)
                            {
                                // Convert.ToDecimal throws on non-numeric text. The exception ends
                                // the render and is logged by the caller.
                                Total += Convert.ToDecimal(dr[cls.ColumnName]);
                                coltotdata = Convert.ToDecimal(dr[cls.ColumnName]);
                                diseaseanalysisdt.Rows.Add(colIndex, coltotdata);
                            }
                            else
                            {
                                diseaseanalysisdt.Rows.Add(colIndex, coltotdata);
                            }
                        }
                        html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + ">" + WebUtility.HtmlEncode(dr[cls.ColumnName].ToString()) + "</td>");
                    }
                    html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + "><b>" + Convert.ToDecimal(Total).ToString("0.#####") + "</b></td>");
                    dgtotal = dgtotal + Total;
                    html.Append("</tr>");
                }

                html.Append("<tr>");
                html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + "><b>Total</b></td>");
                int diseaseanalysiscolIndex = 0;
                foreach (DataColumn cls in dt.Columns)
                {
                    if (cls.ToString() != "Title")
                    {
                        diseaseanalysiscolIndex++;
                        // Convert.ToInt32 rounds the decimal sum to a whole number with banker's
                        // rounding, so 2.5 shows as 2 and 3.5 as 4. Row totals keep their
                        // decimals.
                        subTot = Convert.ToInt32(diseaseanalysisdt.Compute("SUM(Total)", "Id = " + diseaseanalysiscolIndex.ToString()));
                        html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + "><b>" + Convert.ToInt32(subTot).ToString() + "</b></td>");
                    }
                }

                // The grand total cell prints the plain decimal string. The stored
                // TotalDiseaseSystemAnalysis uses the "0.#####" format.
                html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + "><b>" + dgtotal.ToString() + "</b></td>");

                html.Append("</tr>");
                html.Append("</tr>");
                html.Append("</table>");
                TotalDiseaseSystemAnalysis = Convert.ToDecimal(dgtotal).ToString("0.#####");
            }
            else
            {
                html.Append(Resources.BorderTableTag.s);
                html.Append("<tr>");
                int ColumnCount = 0;
                foreach (DataColumn cls in dt.Columns)
                {
                    ColumnCount++;
                    html.Append(Resources.BodTableTag.s + WebUtility.HtmlEncode(cls.ColumnName.ToString()) + "</td>");
                }
                html.Append("<tr>");
                html.Append("<td colspan=" + ColumnCount.ToString() + " style=text-align:center>No Record Found</td>");
                html.Append("</tr>");
                html.Append("</table>");
                // With no rows the grand total is set to "0" so the page still has a value to
                // show.
                TotalDiseaseSystemAnalysis = "0";
            }
            #endregion 1 || Disease Analysis

            string HTML = html.ToString();
            return HTML;
        }
        /// <summary>
        /// Gets a per-employee count from pHelthConnectEmplWiseCount for the date range,
        /// sub-location, organisation and user. Table 0 is rendered by PrintHtmlReport6 into
        /// HTMLHelthConsling, and errors are logged.
        /// </summary>
        private void LoadHelthConsling()
        {
            try
            {
                // Only a null FromDate or ToDate selects DateTime.MinValue or DateTime.MaxValue as
                // an open bound. A set date is sent as yyyy-MM-dd.
                var workList = clConnObj.getDataSet("[sExamination].[pHelthConnectEmplWiseCount]",
                       clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, (FromDate == null ? DateTime.MinValue.ToString() : Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd"))),
                       clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, (ToDate == null ? DateTime.MaxValue.ToString() : Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd"))),
                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, SubLocationid.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()));

                if (workList.Tables.Count > 0)
                {
                    DataTable dt = workList.Tables[0];
                    HTMLHelthConsling = PrintHtmlReport6(dt);
                }

            }

            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Reads canteen figures for the date range, sub-location and user, and renders table 0
        /// with PrintHtmlReportCanteen into HTMLCanteen. No organisation parameter is sent.
        /// </summary>
        private void LoadCanteen()
        {
            try
            {
                // A null or empty FromDate or ToDate falls back to DateTime.MinValue or
                // DateTime.MaxValue. Otherwise the raw string is passed on without reformatting.
                var workList = clConnObj.getDataSet("[sCanteen].[pCanteenDashboardGet]",
                        clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, !string.IsNullOrEmpty(FromDate) ? FromDate : DateTime.MinValue.ToString()),
                       clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, !string.IsNullOrEmpty(ToDate) ? ToDate : DateTime.MaxValue.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, SubLocationid.ToString()),
                       clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
                if (workList.Tables.Count > 0)
                {
                    DataTable dt = workList.Tables[0];
                    HTMLCanteen = PrintHtmlReportCanteen(dt);
                }

            }

            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Same flow and parameters as LoadCanteen, but uses the pantry procedure, renders with
        /// PrintHtmlReportPantry and stores the HTML in HTMLPantry.
        /// </summary>
        private void LoadPantry()
        {
            try
            {
                var workList = clConnObj.getDataSet("[sCanteen].[pPantryDashboardGet]",
                        clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, !string.IsNullOrEmpty(FromDate) ? FromDate : DateTime.MinValue.ToString()),
                       clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, !string.IsNullOrEmpty(ToDate) ? ToDate : DateTime.MaxValue.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, SubLocationid.ToString()),
                       clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
                if (workList.Tables.Count > 0)
                {
                    DataTable dt = workList.Tables[0];
                    HTMLPantry = PrintHtmlReportPantry(dt);
                }

            }

            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Same totals layout as PrintHtmlReportDisis, except that "SubLocation" is the column left
        /// out of totals and all headers use their column names. No page total is stored.
        /// </summary>
        private string PrintHtmlReport6(DataTable dt)
        {
            decimal Total = 0;

            StringBuilder html = new StringBuilder();
            DataTable dataDt = new DataTable();
            dataDt.Columns.AddRange(new[]
            {
                new DataColumn("Id",typeof(int)),
                new DataColumn("Total",typeof(decimal)),
            });
            if (dt.Rows.Count > 0)
            {
                dataDt.Rows.Clear();
                html.Append(Resources.BorderTableTag.s);

                html.Append("<tr>");
                foreach (DataColumn cls in dt.Columns)
                {
                    html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + ">" + WebUtility.HtmlEncode(cls.ColumnName.ToString()) + "</td>");
                }
                html.Append("<td style='text-align:center;" + "color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'" + "><b>Total</b></td>");


                decimal dgtotal = 0;
                int rowIndex = 0;
                int colIndex = 0;
                decimal subTot;
                foreach (DataRow dr in dt.Rows)
                {
                    decimal coltotdata = 0;

                    html.Append("<tr>");
                    rowIndex++;
                    colIndex = 0;
                    Total = 0;

                    foreach (DataColumn cls in dt.Columns)
                    {

                        // Columns other than "SubLocation" count as numeric. A text column under
                        // another name makes Convert.ToDecimal throw.
                        if (cls.ToString() != "SubLocation")
                        {
                            coltotdata = 0;
                            colIndex++;
                            if (dr[cls.ColumnName].ToString() != "" && dr[cls.ColumnName].ToString() != null)
                            {
                                Total += Convert.ToDecimal(dr[cls.ColumnName]);
                                coltotdata = Convert.ToDecimal(dr[cls.ColumnName]);
                                dataDt.Rows.Add(colIndex, coltotdata);
                            }
                            else
                            {
                                dataDt.Rows.Add(colIndex, coltotdata);
                            }
                        }
                        html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + ">" + WebUtility.HtmlEncode(dr[cls.ColumnName].ToString()) + "</td>");
                    }
                    html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + "><b>" + Convert.ToDecimal(Total).ToString("0.#####") + "</b></td>");
                    dgtotal = dgtotal + Total;
                    html.Append("</tr>");
                }

                html.Append("<tr>");
                html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + "><b>Total</b></td>");
                int dataDtcolIndex = 0;
                foreach (DataColumn cls in dt.Columns)
                {
                    if (cls.ToString() != "SubLocation")
                    {
                        dataDtcolIndex++;
                        // The summed total for each column is rounded to a whole number by
                        // Convert.ToInt32 before display, as in PrintHtmlReportDisis.
                        subTot = Convert.ToInt32(dataDt.Compute("SUM(Total)", "Id = " + dataDtcolIndex.ToString()));
                        html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + "><b>" + Convert.ToInt32(subTot).ToString() + "</b></td>");
                    }
                }

                html.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'" + "><b>" + dgtotal.ToString() + "</b></td>");

                html.Append("</tr>");
                html.Append("</tr>");
                html.Append("</table>");
            }
            else
            {
                // With no rows, the headers use the BodTableTag resource and one "No Record Found"
                // cell spans all columns.
                html.Append(Resources.BorderTableTag.s);
                html.Append("<tr>");
                int ColumnCount = 0;
                foreach (DataColumn cls in dt.Columns)
                {
                    ColumnCount++;
                    html.Append(Resources.BodTableTag.s + WebUtility.HtmlEncode(cls.ColumnName.ToString()) + "</td>");
                }
                html.Append("<tr>");
                html.Append("<td colspan=" + ColumnCount.ToString() + " style=text-align:center>No Record Found</td>");
                html.Append("</tr>");
                html.Append("</table>");
            }

            string HTML = html.ToString();
            return HTML;
        }
        /// <summary>
        /// Renders table 4 of the shared dScomman set with PrintHtmlReport4 into
        /// HTMLVisitplanWiseType. A set with fewer tables throws inside the try, and the exception
        /// is logged.
        /// </summary>
        private void LoadVisitplanWiseType()
        {
            try
            {

                DataSet sds = dScomman;


                if (sds.Tables.Count > 0)
                {
                    DataTable tbl = sds.Tables[4];
                    DataTable take = sds.Tables[4];
                    HTMLVisitplanWiseType = PrintHtmlReport4(tbl);
                }

            }

            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

        }
    }
}
