/*
 * Checks and prepares rows imported from a spreadsheet for the document search controller.
 * ValidateImportFile scans every cell of a DataTable for markup fragments, HTML-encodes cells in
 * place and strips one leading formula-like character, returning an HTML-formatted error list.
 * MergeDataTable copies the imported rows into a string-typed table and resolves lookup titles
 * such as location, setup, remark, doctor, gender and contractor to ids, using the passed DataSets
 * and database calls, while it collects messages. Only when no message arises does it store the
 * merged rows and the parameter table as JSON in session state. The smaller helpers check, encode
 * or decode the characters & > " < ' in single values.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using System.Data;
using System.Text;
using System.Web;

namespace LordeFen.Web.Controllers
{
    public partial class DocumentSearchController : ControllerBase
    {
        /// <summary>
        /// Changes dt in place and returns the collected messages; an empty string means no cell
        /// held any listed fragment. A cell adds one message per fragment it contains, so
        /// "&lt;script&gt;&lt;/script&gt;" yields two messages, one for "&lt;script" and one for
        /// "&lt;/".
        /// </summary>
        public static string ValidateImportFile(System.Data.DataTable dt)
        {
            #region Script Validation

            // A fragment counts wherever it stands in the cell, not only at the start, so "x</y"
            // matches "</".
            string[] errCharTypes = { "<script", "<img", "<?", "</", "?>", "alert(", "<html", "<applet", "<body", "<embed", "<frame", "<frameset", "<style", "<layer", "<link", "<ilayer", "<meta", "<object", "</html", "</applet", "</body", "</embed", "</frame", "</frameset", "</style", "</layer", "</link", "</ilayer", "</meta", "</object" };

            // Each message starts with "</br>", so two findings build "</br>A In Excel ( 2 )
            // contains html tags</br>B In Excel ( 3 ) contains html tags".
            string strmessage = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    string strColumnName = dt.Columns[j].ColumnName;
                    // strCellvalue is read once before the fragment loop, so every pass of that
                    // loop tests and encodes the same original text. Repeated write-backs
                    // therefore give the same result and never encode an already encoded value a
                    // second time.
                    string strCellvalue = dt.Rows[i][strColumnName].ToString();
                    for (int k = 0; k < errCharTypes.Length; k++)
                    {
                        if (strCellvalue.Contains(errCharTypes[k]))
                        {
                            // Adding 2 to the zero-based index reports the row in spreadsheet
                            // numbering, so index 0 is reported as row 2; MergeDataTable uses the
                            // same offset.
                            strmessage = strmessage + "</br>" + strColumnName + " In Excel ( " + (i + 2) + " ) contains html tags";
                        }
                        else
                        {
                            //Remove <" & "/"> HTML Tags
                            StringBuilder sb = new StringBuilder(HttpUtility.HtmlEncode(strCellvalue));
                            // Opening <b> and <i> are restored and their closing tags are removed.
                            // For example "a & <b>x" becomes "a &amp; <b>x".
                            sb.Replace("&lt;b&gt;", "<b>");
                            sb.Replace("&lt;/b&gt;", "");
                            sb.Replace("&lt;i&gt;", "<i>");
                            // Only these four exact lowercase forms are handled, so "<B>" or "<b
                            // class=x>" stays encoded.
                            sb.Replace("&lt;/i&gt;", "");

                            // The else branch also runs for fragments a flagged cell does not
                            // contain, so a cell that produced a message is still encoded. An
                            // empty or DBNull cell, whose ToString gives "", is left as it is.
                            if (dt.Rows[i][strColumnName].ToString() != "")
                            {
                                dt.Rows[i][strColumnName] = sb.ToString();
                            }
                        }
                    }

                    #region 

                    // This step runs after the tag step for the same cell, one cell at a time.
                    string[] errStartingChar = { "=", "-", "@", "%", "|" };
                    string columnname = dt.Columns[j].ColumnName;
                    // The cell is read again because the tag step above may already have encoded
                    // it. For example "=1<2" became "=1&lt;2" and now ends as "1&lt;2".
                    string cellvalue = dt.Rows[i][columnname].ToString();
                    // Values that parse as a double are skipped. Text such as "=SUM(A1)" does not
                    // parse and becomes "SUM(A1)".
                    if (!string.IsNullOrEmpty(cellvalue) && !double.TryParse(cellvalue, out _))
                    {
                        // The length is used only to keep a lone "-".
                        int ncellvalue = cellvalue.Length;
                        string CellFirstChar = cellvalue.Substring(0, 1);
                        for (int k = 0; k < errStartingChar.Length; k++)
                        {
                            // At most one list entry can equal the first character, so at most one
                            // removal happens per cell.
                            if (CellFirstChar == errStartingChar[k])
                            {
                                // Only one leading character is removed, so "==x" becomes "=x". A
                                // lone "-" and a number such as "-5" are kept.
                                if ((errStartingChar[k] == "-" && ncellvalue > 1) || errStartingChar[k] != "-")
                                {
                                    string value = cellvalue;
                                    value = value.Remove(0, 1);
                                    // cellvalue is not read again after this write, so later
                                    // entries are still compared with the original first
                                    // character.
                                    dt.Rows[i][columnname] = value;
                                }
                            }
                        }
                    }
                    #endregion
                }
            }

            #endregion

            // The messages are HTML fragments joined without any other separator.
            return strmessage;
        }

        /// <summary>
        /// Turns the entity forms back into their characters before titles are compared.
        /// "&amp;amp;" is handled first, and any remaining "amp;" is then dropped wherever it
        /// stands. For example, "&amp;amp;amp;" becomes "&amp;amp;" after the first replace and
        /// "&amp;" after the last one.
        /// </summary>
        private static string ReplaceReverseSpecialChar1(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            str = str.Replace("amp;", "");
            return str;
        }

        /// <summary>
        /// Returns the string "true" or "false", not a bool. A value passes only if it holds none
        /// of the five special characters, parses as an int and is at most 256. So "256" and "-3"
        /// pass, while "257", "12a" and "&lt;5" fail.
        /// </summary>
        public static string ValidateAudiometryDatas(string ParameterValue)
        {
            string ret = "true";

            int r;

            // Every check runs even after an earlier one has failed. Any failing check sets the
            // result to "false", and no check sets it back.
            string splChar = CheckSpecialChar(ParameterValue);

            if (splChar == "true")
            {
                ret = "false";
            }
            // int.TryParse with default styles accepts a leading sign and surrounding white space,
            // so " 12" passes. Text outside the int range, such as "99999999999", fails here.
            if (!int.TryParse(ParameterValue, out r))
            {
                ret = "false";
            }
            else if (int.Parse(ParameterValue) > 256)
            {
                ret = "false";
            }

            return ret;
        }

        /// <summary>
        /// Reports "true" as soon as any of &amp;, &gt;, ", &lt; or ' appears anywhere in Val. An
        /// empty string gives "false".
        /// </summary>
        private static string CheckSpecialChar(string Val)
        {
            string ret = "false";

            if (Val.Contains("&") || Val.Contains(">") || Val.Contains("\"") || Val.Contains("<") || Val.Contains("'"))
            {
                ret = "true";
            }
            return ret;
        }

        /// <summary>
        /// Encodes the same five characters with a '#' prefix, so "a&lt;'b'" becomes
        /// "a#lt;#39;b#39;". The inserted text holds no '&amp;', so later replacements never touch
        /// earlier ones. Its output is not turned back by ReplaceReverseSpecialChar1, which looks
        /// for '&amp;'-prefixed forms.
        /// </summary>
        private static string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }

        /// <summary>
        /// Returns the collected messages, trimmed; an empty result means the merged rows were
        /// stored in session. ExcelDs.Tables[0] must have SubLocation and Code columns, because
        /// they are read without a check. Each lookup DataSet's first table is read with the id in
        /// column 0 and the title in column 1. LocationDs also supplies the main location in column
        /// 2, and SetupDs supplies the setup group in column 3.
        /// </summary>
        private async Task<string> MergeDataTable(System.Data.DataSet TableDs, System.Data.DataSet ListDs, System.Data.DataSet CodeDs, System.Data.DataSet LocationDs, System.Data.DataSet SetupDs, System.Data.DataSet NatureDs, System.Data.DataSet ExcelDs, System.Data.DataSet MedicalDs, System.Data.DataSet ProcessDs, System.Data.DataSet TargetGroupDs, System.Data.DataSet ColorVisionDs, System.Data.DataSet RemarkDs, int ExaminationTypeId, int OrgId, System.Data.DataSet GenderDs, System.Data.DataSet ContractorDs)
        {
            string str = "";
            string strnew = "";

            // The optional-column checks use this collection, so they reflect the uploaded sheet
            // and not the id columns added to DetailDt below.
            var ExcelColumns = ExcelDs.Tables[0].Columns;

            DataSet DetailDs = new DataSet();
            DataTable DetailDt = new DataTable();
            var partiParameterDS = await objExam.GetParameterDS();
            foreach (DataColumn item in ExcelDs.Tables[0].Columns)
            {
                // Each imported column becomes a string column, in the same order as the sheet.
                DetailDt.Columns.Add(new DataColumn(item.ColumnName, typeof(string)));
            }
            // The id columns are appended after the imported ones. The default "0" marks a title
            // that was not resolved.
            DataColumn column1 = new DataColumn("LocationId", typeof(string));
            column1.DefaultValue = "0";
            DetailDt.Columns.Add(column1);

            DataColumn column2 = new DataColumn("SetupId", typeof(string));
            column2.DefaultValue = "0";
            DetailDt.Columns.Add(column2);

            DataColumn column4 = new DataColumn("NatureId", typeof(string));
            column4.DefaultValue = "0";
            DetailDt.Columns.Add(column4);

            DataColumn column5 = new DataColumn("MedicalId", typeof(string));
            column5.DefaultValue = "0";
            DetailDt.Columns.Add(column5);

            DataColumn column6 = new DataColumn("ProcessId", typeof(string));
            column6.DefaultValue = "0";
            DetailDt.Columns.Add(column6);

            DataColumn column7 = new DataColumn("TargetGroupId", typeof(string));
            column7.DefaultValue = "0";
            DetailDt.Columns.Add(column7);

            DataColumn column9 = new DataColumn("ColorVisionId", typeof(string));
            column9.DefaultValue = "0";
            DetailDt.Columns.Add(column9);


            DataColumn column10 = new DataColumn("LeftAcRemarkId", typeof(string));
            column10.DefaultValue = "0";
            DetailDt.Columns.Add(column10);

            DataColumn column11 = new DataColumn("RightAcRemarkId", typeof(string));
            column11.DefaultValue = "0";
            DetailDt.Columns.Add(column11);

            DataColumn column12 = new DataColumn("DoctorId", typeof(long));
            column11.DefaultValue = "0";
            DetailDt.Columns.Add(column12);

            // The long-typed columns take the string "0" as a default, and ADO.NET converts it to
            // the column type.
            DataColumn column13 = new DataColumn("GenderId", typeof(long));
            column13.DefaultValue = "0";
            DetailDt.Columns.Add(column13);

            DataColumn column14 = new DataColumn("ContractorId", typeof(long));
            column14.DefaultValue = "0";
            DetailDt.Columns.Add(column14);

            DataColumn column16 = new DataColumn("MainLocationId", typeof(long));
            column16.DefaultValue = "0";
            DetailDt.Columns.Add(column16);

            foreach (System.Data.DataRow item in ExcelDs.Tables[0].Rows)
            {
                // ItemArray fills columns by position, so the sheet's values land in the first
                // columns. The appended id columns start at their defaults.
                DetailDt.Rows.Add(item.ItemArray);
            }

            #region Create Table

            // This builds a comma list with a trailing comma and one entry for each row whose
            // setup was resolved, duplicates included, for example "4,4,7,".
            string strSetupIds = "";
            for (int i = 0; i < DetailDt.Rows.Count; i++)
            {
                // Every row uses this same setup title.
                string SetupName = "Pre Employment";
                SetupName = SetupName.Replace("'", "''");

                string StoreLocation = DetailDt.Rows[i]["SubLocation"].ToString();
                // Doubling single quotes keeps the text valid inside the quoted literal of a
                // DataTable.Select filter, so "O'Neil" is written as 'O''Neil'.
                StoreLocation = StoreLocation.Replace("'", "''");

                string Participants = DetailDt.Rows[i]["Code"].ToString();
                Participants = Participants.Replace("'", "''");

                long ParticipantSourceId = 0;

                string Left_acRemark = "";
                string Right_acRemark = "";
                string Doctor = "";
                string Gender = "";
                string Contractor = "";

                // An optional column is read only when the sheet has it; otherwise the value stays
                // empty and its lookup is skipped.
                if (ExcelColumns.Contains("Left_acRemark"))
                {
                    Left_acRemark = DetailDt.Rows[i]["Left_acRemark"].ToString().Replace("'", "''");
                }

                if (ExcelColumns.Contains("Right_acRemark"))
                {
                    Right_acRemark = DetailDt.Rows[i]["Right_acRemark"].ToString().Replace("'", "''");
                }

                if (ExcelColumns.Contains("Doctor"))
                {
                    Doctor = DetailDt.Rows[i]["Doctor"].ToString().Trim().ToLower();
                }

                if (ExcelColumns.Contains("Gender"))
                {
                    Gender = DetailDt.Rows[i]["Gender"].ToString().Trim().ToLower();
                }

                if (ExcelColumns.Contains("Contractor"))
                {
                    Contractor = DetailDt.Rows[i]["Contractor"].ToString().Trim().ToLower();
                }

                if (Left_acRemark != String.Empty)
                {
                    // Two sheet labels are mapped to the titles stored in RemarkDs before the
                    // lookup. The comparison ignores case, so "NORMAL HEARING" maps to "Normal".
                    if (Left_acRemark.ToUpper() == "Normal hearing".ToUpper())
                    {
                        Left_acRemark = "Normal";
                    }
                    else if (Left_acRemark.ToUpper() == "Conductive hearing loss".ToUpper())
                    {
                        Left_acRemark = "Conduction hearing loss";
                    }

                    // The Select filter follows the table's CaseSensitive setting. The second
                    // check then confirms, ignoring case, that the first match's trimmed title
                    // equals the text before the id from column 0 is copied.
                    var drAcRemark = RemarkDs.Tables[0].Select("Title = '" + Left_acRemark + "'");

                    if (drAcRemark.Length > 0 && Left_acRemark.ToUpper() == drAcRemark[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        DetailDt.Rows[i]["LeftAcRemarkId"] = drAcRemark[0].ItemArray[0];
                    }
                }


                // The right-ear remark follows the same mapping and lookup as the left one.
                if (Right_acRemark != String.Empty)
                {
                    if (Right_acRemark.ToUpper() == "Normal hearing".ToUpper())
                    {
                        Right_acRemark = "Normal";
                    }
                    else if (Right_acRemark.ToUpper() == "Conductive hearing loss".ToUpper())
                    {
                        Right_acRemark = "Conduction hearing loss";
                    }

                    var drAcRemark = RemarkDs.Tables[0].Select("Title = '" + Right_acRemark + "'");

                    if (drAcRemark.Length > 0 && Right_acRemark.ToUpper() == drAcRemark[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        DetailDt.Rows[i]["RightAcRemarkId"] = drAcRemark[0].ItemArray[0];
                    }
                }

                // The doctor name is trimmed and lowercased, then sent with the organisation id to
                // the GetDoctorByName query. If no row comes back, DoctorId keeps its starting
                // value.
                if (!string.IsNullOrEmpty(Doctor))
                {

                    var DocId = (long)0;
                    DataSet Doctords = new();
                    {
                        if (!string.IsNullOrEmpty(Doctor))
                        {
                            string Qry = ExaminationQueries.GetDoctorByName;

                            Doctords = await clConnObj.getDataSetAsync(Qry, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@DoctorName", System.Data.SqlDbType.VarChar, Doctor ?? ""), });
                        }


                        if (Doctords != null)
                        {
                            if (Doctords.Tables.Count > 0 && Doctords.Tables[0].Rows.Count > 0)
                            {
                                // In this result, column 1 of the first row is taken as the id,
                                // not column 0.
                                DocId = Convert.ToInt64(Doctords.Tables[0].Rows[0][1].ToString());

                                DetailDt.Rows[i]["DoctorId"] = DocId;

                            }

                        }


                    }
                }

                DataRow[] drLoc;

                // Both the filter and the confirming comparison use decoded text, so an encoded
                // cell such as "A &amp; B" matches a stored title "A & B".
                drLoc = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(StoreLocation) + "'");


                if (drLoc.Length > 0)
                {
                    if (ReplaceReverseSpecialChar1(StoreLocation).ToUpper() == ReplaceReverseSpecialChar1(drLoc[0].ItemArray[1].ToString().Trim()).ToUpper())
                    {
                        DetailDt.Rows[i]["LocationId"] = drLoc[0].ItemArray[0];
                        // Column 2 of the location row supplies the main location id.
                        DetailDt.Rows[i]["MainLocationId"] = drLoc[0].ItemArray[2];
                    }
                }

                // For examination types 1, 6 and 7, the setup must belong to the resolved
                // location. If no location matched, an empty array is used, so SetupId stays "0"
                // and the flag check is skipped.
                if (ExaminationTypeId == 1 || ExaminationTypeId == 6 || ExaminationTypeId == 7)
                {
                    // A filter built here reads, for example, Title = 'Pre Employment' and
                    // LocationId = 12.
                    var drSetup = drLoc.Length > 0 ? SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SetupName) + "' and LocationId = " + drLoc[0].ItemArray[0].ToString()) : new DataRow[0];
                    if (drSetup.Length > 0)
                    {
                        if (ReplaceReverseSpecialChar1(SetupName).ToUpper() == ReplaceReverseSpecialChar1(drSetup[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["SetupId"] = drSetup[0].ItemArray[0];

                            int SetupId = int.Parse(drSetup[0].ItemArray[0].ToString());
                            int SetupGroupId = int.Parse(drSetup[0].ItemArray[3].ToString());

                            // The stored procedure receives ParticipantSourceId as @rCode,
                            // together with the setup id and its setup group from column 3. Its
                            // scalar result is parsed as an int, and a value of 1 adds a message
                            // for this row.
                            string result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagEmployeesBySetupGroup]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.BigInt, ParticipantSourceId.ToString()), clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, SetupId.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, SetupGroupId.ToString()), });
                            object flag = result;
                            if (int.Parse(flag.ToString()) == 1)
                            {
                                // The message text is followed by the spreadsheet row number, "!"
                                // and two line breaks.
                                strnew += mr.ascd.s + (i + 2) + " ! <br/><br/>";
                            }
                            // Setups that are flagged are still added to the list used by the area
                            // check below.
                            strSetupIds += drSetup[0].ItemArray[0].ToString() + ",";
                        }
                    }
                }
                else
                {
                    // Other examination types look only for a setup whose LocationId is 0, and
                    // they make no flag check.
                    var drSetup = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SetupName) + "' and LocationId = " + 0);
                    if (drSetup.Length > 0)
                    {
                        if (ReplaceReverseSpecialChar1(SetupName).ToUpper() == ReplaceReverseSpecialChar1(drSetup[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["SetupId"] = drSetup[0].ItemArray[0];
                            strSetupIds += drSetup[0].ItemArray[0].ToString() + ",";
                        }
                    }
                }

                if (ExcelColumns.Contains("Nature_Of_Work"))
                {
                    string Nature = DetailDt.Rows[i]["Nature_Of_Work"].ToString();
                    Nature = Nature.Replace("'", "''");
                    // Nature and target group titles are compared after decoding, while process,
                    // gender, contractor and colour vision titles are compared as they stand.
                    var drNature = NatureDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Nature) + "'");
                    if (drNature.Length > 0)
                    {
                        if (ReplaceReverseSpecialChar1(Nature).ToUpper() == ReplaceReverseSpecialChar1(drNature[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["NatureId"] = drNature[0].ItemArray[0];
                        }
                    }
                }


                if (ExcelColumns.Contains("AgencyName"))
                {

                    string Medical = DetailDt.Rows[i]["AgencyName"].ToString();
                    Medical = Medical.Replace("'", "''");
                    var drMedical = MedicalDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Medical) + "'");
                    // Unlike the other lookups, a failed agency match adds a message, so one
                    // unknown agency in any row blocks the session save. The text is appended once
                    // per row without a separator, so two rows give "Agency Name Not ExistsAgency
                    // Name Not Exists".
                    if (drMedical.Length > 0 && ReplaceReverseSpecialChar1(Medical).ToUpper() == ReplaceReverseSpecialChar1(drMedical[0].ItemArray[1].ToString().Trim()).ToUpper())
                    {
                        DetailDt.Rows[i]["MedicalId"] = drMedical[0].ItemArray[0];
                    }
                    else
                    {
                        strnew += "Agency Name Not Exists";
                    }
                }


                if (ExcelColumns.Contains("ProcessType"))
                {
                    string Process = DetailDt.Rows[i]["ProcessType"].ToString();
                    Process = Process.Replace("'", "''");
                    // The filter text still holds doubled quotes, and the confirming comparison
                    // uses it as well.
                    var drProcess = ProcessDs.Tables[0].Select("Title = '" + Process + "'");
                    if (drProcess.Length > 0)
                    {
                        if (Process.ToUpper() == drProcess[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["ProcessId"] = drProcess[0].ItemArray[0];
                        }
                    }
                }

                if (ExcelColumns.Contains("Gender"))
                {
                    string Gender1 = DetailDt.Rows[i]["Gender"].ToString();
                    Gender1 = Gender1.Replace("'", "''");
                    // The gender lookup uses the raw cell text, not the trimmed and lowercased
                    // Gender value read earlier.
                    var drGender = GenderDs.Tables[0].Select("Title = '" + Gender1 + "'");
                    if (drGender.Length > 0)
                    {
                        if (Gender1.ToUpper() == drGender[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["GenderId"] = drGender[0].ItemArray[0];
                        }
                    }
                }



                if (ExcelColumns.Contains("Contractor"))
                {
                    string Contractor1 = DetailDt.Rows[i]["Contractor"].ToString();
                    Contractor1 = Contractor1.Replace("'", "''");
                    var drContractor = ContractorDs.Tables[0].Select("Title = '" + Contractor1 + "'");
                    if (drContractor.Length > 0)
                    {
                        if (Contractor1.ToUpper() == drContractor[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["ContractorId"] = drContractor[0].ItemArray[0];
                        }
                    }
                }


                if (ExcelColumns.Contains("TargetGroup"))
                {
                    string TargetGroup = DetailDt.Rows[i]["TargetGroup"].ToString();
                    TargetGroup = TargetGroup.Replace("'", "''");
                    var drTargetGroup = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(TargetGroup) + "'");
                    if (drTargetGroup.Length > 0)
                    {
                        if (ReplaceReverseSpecialChar1(TargetGroup).ToUpper() == ReplaceReverseSpecialChar1(drTargetGroup[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["TargetGroupId"] = drTargetGroup[0].ItemArray[0];
                        }
                    }
                }

                if (ExcelColumns.Contains("ColorVision"))
                {
                    string ColorVision = DetailDt.Rows[i]["ColorVision"].ToString();
                    ColorVision = ColorVision.Replace("'", "''");
                    var drColorVision = ColorVisionDs.Tables[0].Select("Title = '" + ColorVision + "'");
                    if (drColorVision.Length > 0)
                    {
                        if (ColorVision.ToUpper() == drColorVision[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["ColorVisionId"] = drColorVision[0].ItemArray[0];
                        }
                    }
                }
            }

            // This phase decides whether the sheet touches a parameter area that needs the setup
            // check.
            var isEmpEnabled = false;

            for (int i = 0; i < TableDs.Tables[0].Rows.Count; i++)
            {
                var pName = TableDs.Tables[0].Rows[i]["ParameterName"].ToString();
                // Flag and Area must hold integers, because int.Parse throws on anything else.
                var pFlag = int.Parse(TableDs.Tables[0].Rows[i]["Flag"].ToString());
                var pArea = int.Parse(TableDs.Tables[0].Rows[i]["Area"].ToString());

                // If any parameter with Area 9 or 10 appears as an imported column, the check
                // below runs once for the whole sheet.
                if (pArea == 9 || pArea == 10)
                {
                    if (ExcelColumns.Contains(pName))
                    {
                        isEmpEnabled = true;
                    }
                }
            }

            if (isEmpEnabled)
            {
                // The procedure gets the full comma list, trailing comma included, and its scalar
                // result becomes the start of the message text.
                string setupResult2 = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckSetupAreaIsDone]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rSetupIds", System.Data.SqlDbType.VarChar, -1, strSetupIds) });
                str = setupResult2;
            }

            // Row messages follow the procedure's result, so its text comes first.
            str += strnew;

            // Session values are written only when there is no message. A non-empty result leaves
            // any earlier values under "dtExaminationAll" and "dtTable" untouched.
            if (str == "")
            {
                DetailDs.Tables.Add(DetailDt);


                // The merged rows, including every resolved or default id column, are stored as a
                // JSON array string.
                string ExaminationAll = clConnObj.DataTableToJSONArray(DetailDt, false);

                string dtTable = clConnObj.DataTableToJSONArray(TableDs.Tables[0], false);

                HttpContext.Session.SetObject("dtExaminationAll", ExaminationAll);

                HttpContext.Session.SetObject("dtTable", dtTable);
            }

            #endregion

            // Surrounding white space is removed only after the empty check above.
            str = str.Trim();

            return str;
        }


    }
}
