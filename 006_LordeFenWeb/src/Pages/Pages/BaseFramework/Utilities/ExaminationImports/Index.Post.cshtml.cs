/*
 * Turns an examination sheet that was parsed earlier into session JSON into a set of XML
 * documents, sends them to a single import call, and then archives the sheet file. The posted JSON
 * supplies the examination type and the file name. The sheet rows come from session key
 * dtExaminationAll and the parameter definitions from dtTable. Each sheet row adds one element to
 * each per-row document, and the definitions decide which columns become attributes and which
 * become separate Test and Clinic elements. For each row the handler looks up age and gender by
 * stored procedure, evaluates predicted lung-function formulas with NCalc and can compute eGFR
 * from serum creatinine. The reply is an empty string when the import returns no messages; only in
 * that case is the file read from under the web root, uploaded as a document and deleted.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using NCalc;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Handles the import post. dtNewExamination must be a JSON object with maintypeid (an
        /// integer, as a number or text) and str (the file name). These reads happen before the try
        /// block, so malformed JSON or a non-integer maintypeid throws out of the handler instead
        /// of producing the "Some Error Occurred" reply. Every path inside the try ends in a
        /// JsonResult wrapping strFileId.
        /// </summary>
        public async Task<JsonResult> OnPostAsync(string dtNewExamination)
        {
            dynamic dictionary = JObject.Parse(dtNewExamination.ToString());
            // ExaminationTypeId is set here, outside the try, and is copied into Examid below; the
            // import call near the end reads it again as its examination-type argument.
            ExaminationTypeId = int.Parse(dictionary.maintypeid.Value.ToString());
            // The file name is not checked or changed; it is handed as it stands to the import
            // call.
            dynamic strFileName = dictionary.str.Value.ToString();
            // strFileId is both the reply text and the success flag. It stays empty only if
            // nothing below produces a message, and only that empty value lets the file upload
            // run.
            string strFileId = "";

            try
            {
                // Examid receives the same type id before any row is built, so it holds the value
                // for the whole request.
                Examid = ExaminationTypeId;
                string strExamination = "";
                string strVitals = "";
                string strDiseases = "";
                string strHabits = "";
                string strHistorys = "";
                string strDiagnosiss = "";
                string strTests = "";
                string strClinics = "";
                string strPulmonarys = "";
                string strData = "";

                // Ten builders, one for each XML document sent to the import. Eight of them get
                // one self-closing element per sheet row. The Tests and General builders only
                // receive separate Test and Clinic child elements, which is why those children
                // repeat ParticipantSourceId themselves.
                StringBuilder strExaminationBuilder = new();
                StringBuilder strVitalsBuilder = new();
                StringBuilder strDiseasesBuilder = new();
                StringBuilder strHabitsBuilder = new();
                StringBuilder strHistorysBuilder = new();
                StringBuilder strDiagnosissBuilder = new();
                StringBuilder strTestsBuilder = new ();
                StringBuilder strClinicsBuilder = new();
                StringBuilder strPulmonarysBuilder = new();
                StringBuilder strdataBuilder = new();
                // When the session holds no sheet, only the message is set. The closing tags and
                // the import call after this if/else still run, so the import receives root
                // elements with no children and the message is returned.
                if (HttpContext.Session.GetObject<object>("dtExaminationAll") == null)
                {
                    strFileId = "File not exists, Please import file again";
                }
                else
                {
                    DataSet dsNew = new DataSet();
                    DataSet dsTable = new DataSet();
                    // Session values come back as objects whose text is JSON. Json.NET
                    // deserialises that text into a DataTable, and each table is put in its own
                    // DataSet so it can be reached as Tables[0].
                    object dynobj = HttpContext.Session.GetObject<object>("dtExaminationAll");
                    DataTable dt1 = (DataTable)JsonConvert.DeserializeObject(dynobj.ToString(), (typeof(DataTable)));
                    dsNew.Tables.Add(dt1);
                    // dtTable holds the parameter definitions; its ParameterName, Area,
                    // TestDetailId and TestParameterId columns are read below. It has no null
                    // check of its own, so it must be in session whenever dtExaminationAll is.
                    // Otherwise dynobj.ToString() throws and the catch returns the generic error.
                    dynobj = HttpContext.Session.GetObject<object>("dtTable");
                    dt1 = (DataTable)JsonConvert.DeserializeObject(dynobj.ToString(), (typeof(DataTable)));
                    dsTable.Tables.Add(dt1);

                    // columns is the live column collection of the sheet table, not a copy. When
                    // the eGFR step below adds a column to dsNew.Tables[0], later Contains checks
                    // through this variable see it. That is how a computed eGFR can become a Test
                    // element even when the sheet had no eGFR column.
                    DataColumnCollection columns = dsNew.Tables[0].Columns;
                    // Root tags are opened before any row is read, so a sheet with no rows still
                    // yields well-formed documents that contain only their roots.
                    strExaminationBuilder.Append("<Examinations>");
                    strVitalsBuilder.Append("<Vitals>");
                    strDiseasesBuilder.Append("<Diseases>");
                    strHabitsBuilder.Append("<Habits>");
                    strHistorysBuilder.Append("<Historys>");
                    strDiagnosissBuilder.Append("<Diagnosiss>");
                    strTestsBuilder.Append("<Tests>");
                    strClinicsBuilder.Append("<General>");
                    strPulmonarysBuilder.Append("<Pulmonarys>");
                    // The audiometry document uses the same root name as the examination document
                    // but is a separate string. It carries remark ids, result ids and
                    // per-frequency values that the examination element does not.
                    strdataBuilder.Append("<Examinations>");

                    // One pass per sheet row. Nothing in the body skips a row, so an exception
                    // anywhere (a number that will not parse, a required column that is absent)
                    // abandons the whole loop, and the import call is never reached.
                    for (int i = 0; i < dsNew.Tables[0].Rows.Count; i++)
                    {
                        // strEx, strRightAc, strLeftBc and strP gather this row's values from the
                        // Left_ac, Right_ac, Left_BC and Right_BC columns. They are declared
                        // inside the loop, so values never carry over from one participant to the
                        // next.
                        string strEx = "", strRightAc = "", strLeftBc = "", strP = "";
                        // Only the eight per-row documents open an element here; each stays open
                        // while attributes are added and is closed at the end of the iteration.
                        strExaminationBuilder.Append("<Examination");
                        strVitalsBuilder.Append("<Vital");
                        strDiseasesBuilder.Append("<Disease");
                        strHabitsBuilder.Append("<Habit");
                        strHistorysBuilder.Append("<History");
                        strDiagnosissBuilder.Append("<Diagnosis");
                        strPulmonarysBuilder.Append("<Pulmonary");
                        strdataBuilder.Append("<Examination");

                        // Several columns are read with the plain indexer and so must exist in
                        // every sheet: ParticipantSourceId, LocationId, SetupId, NatureId,
                        // MedicalId, ProcessId, TargetGroupId, ColorVisionId, Examination_Date,
                        // LeftAcRemarkId and RightAcRemarkId. If any of them is absent, the
                        // indexer throws and the import fails.
                        string PatientId = dsNew.Tables[0].Rows[i]["ParticipantSourceId"].ToString();
                        // The id is escaped once and reused on every element built for this row,
                        // including the Test and Clinic children. The unescaped PatientId is kept
                        // for the stored-procedure parameter, where it is sent as a BigInt.
                        string PatientIdAttr = SecurityElement.Escape(PatientId);
                        // Every attribute value is wrapped in single quotes.
                        // SecurityElement.Escape turns an apostrophe into &apos;, which stops a
                        // value containing one from ending the attribute early.
                        strExaminationBuilder.Append(" ParticipantSourceId='" + PatientIdAttr + "'");
                        strVitalsBuilder.Append(" ParticipantSourceId='" + PatientIdAttr + "'");
                        strDiseasesBuilder.Append(" ParticipantSourceId='" + PatientIdAttr + "'");
                        strHabitsBuilder.Append(" ParticipantSourceId='" + PatientIdAttr + "'");
                        strHistorysBuilder.Append(" ParticipantSourceId='" + PatientIdAttr + "'");
                        strDiagnosissBuilder.Append(" ParticipantSourceId='" + PatientIdAttr + "'");
                        strPulmonarysBuilder.Append(" ParticipantSourceId='" + PatientIdAttr + "'");
                        strdataBuilder.Append(" ParticipantSourceId='" + PatientIdAttr + "'");

                        // These identifiers go only to the examination element; the other per-row
                        // elements carry just the participant id from this group.
                        string LocationId = dsNew.Tables[0].Rows[i]["LocationId"].ToString();
                        strExaminationBuilder.Append(" LocationId='" + SecurityElement.Escape(LocationId) + "'");

                        string SetupId = dsNew.Tables[0].Rows[i]["SetupId"].ToString();
                        strExaminationBuilder.Append(" SetupId='" + SecurityElement.Escape(SetupId) + "'");

                        string NatureId = dsNew.Tables[0].Rows[i]["NatureId"].ToString();
                        strExaminationBuilder.Append(" NatureId='" + SecurityElement.Escape(NatureId) + "'");

                        string MedicalId = dsNew.Tables[0].Rows[i]["MedicalId"].ToString();
                        strExaminationBuilder.Append(" MedicalId='" + SecurityElement.Escape(MedicalId) + "'");

                        string ProcessId = dsNew.Tables[0].Rows[i]["ProcessId"].ToString();
                        strExaminationBuilder.Append(" ProcessId='" + SecurityElement.Escape(ProcessId) + "'");

                        string TargetGroupId = dsNew.Tables[0].Rows[i]["TargetGroupId"].ToString();
                        strExaminationBuilder.Append(" TargetGroupId='" + SecurityElement.Escape(TargetGroupId) + "'");

                        string ColorVisionId = dsNew.Tables[0].Rows[i]["ColorVisionId"].ToString();
                        strExaminationBuilder.Append(" ColorVisionId='" + SecurityElement.Escape(ColorVisionId) + "'");

                        // Only the text before the first space is kept. A dd/MM/yyyy value
                        // followed by a time loses the time, and an empty value stays empty and is
                        // written as an empty attribute.
                        string ExaminationDate = dsNew.Tables[0].Rows[i]["Examination_Date"].ToString();
                        if (!string.IsNullOrEmpty(ExaminationDate))
                        {
                            ExaminationDate = (ExaminationDate.Trim().Split(' '))[0];
                        }
                        strExaminationBuilder.Append(" Examination_Date='" + SecurityElement.Escape(ExaminationDate) + "'");

                        // The two remark-id columns are required for the audiometry element, while
                        // the manual remarks and result ids that follow are optional.
                        string LeftAcRemarkId = dsNew.Tables[0].Rows[i]["LeftAcRemarkId"].ToString();
                        strdataBuilder.Append(" LeftAcRemarkId='" + SecurityElement.Escape(LeftAcRemarkId) + "'");

                        string RightAcRemarkId = dsNew.Tables[0].Rows[i]["RightAcRemarkId"].ToString();
                        strdataBuilder.Append(" RightAcRemarkId='" + SecurityElement.Escape(RightAcRemarkId) + "'");

                        // Manual remarks pass through ReplaceSpecialChar rather than
                        // SecurityElement.Escape. A missing column gives an empty attribute
                        // instead of an error.
                        string LeftManualRemark = columns.Contains("LeftManualRemark") ? ReplaceSpecialChar(dsNew.Tables[0].Rows[i]["LeftManualRemark"].ToString()) : "";
                        strdataBuilder.Append(" LeftManualRemark='" + LeftManualRemark + "'");

                        string RightManualRemark = columns.Contains("RightManualRemark") ? ReplaceSpecialChar(dsNew.Tables[0].Rows[i]["RightManualRemark"].ToString()) : "";
                        strdataBuilder.Append(" RightManualRemark='" + RightManualRemark + "'");

                        // A missing result-id column defaults to "0", not to an empty string. As a
                        // result, the audiometry element carries a value for each of the four
                        // result ids even on sheets without those columns.
                        string LeftAcResultId = columns.Contains("LeftAcResultId") ? dsNew.Tables[0].Rows[i]["LeftAcResultId"].ToString() : "0";
                        strdataBuilder.Append(" LeftAcResultId='" + SecurityElement.Escape(LeftAcResultId) + "'");
                        string LeftBcResultId = columns.Contains("LeftBcResultId") ? dsNew.Tables[0].Rows[i]["LeftBcResultId"].ToString() : "0";
                        strdataBuilder.Append(" LeftBcResultId='" + SecurityElement.Escape(LeftBcResultId) + "'");
                        string RightAcResultId = columns.Contains("RightAcResultId") ? dsNew.Tables[0].Rows[i]["RightAcResultId"].ToString() : "0";
                        strdataBuilder.Append(" RightAcResultId='" + SecurityElement.Escape(RightAcResultId) + "'");
                        string RightBcResultId = columns.Contains("RightBcResultId") ? dsNew.Tables[0].Rows[i]["RightBcResultId"].ToString() : "0";
                        strdataBuilder.Append(" RightBcResultId='" + SecurityElement.Escape(RightBcResultId) + "'");

                        // Unlike the other audiometry attributes, By_Rule is left off the element
                        // entirely when the sheet has no such column, instead of being written
                        // empty.
                        if (columns.Contains("By_Rule"))
                        {
                            strdataBuilder.Append(" By_Rule='" + SecurityElement.Escape(dsNew.Tables[0].Rows[i]["By_Rule"]?.ToString()) + "'");
                        }

                        // Each frequency column that exists adds
                        // "<frequency>MAPSTATEPARAMKEYONE<value>MAPSTATEPARAMKEYTWO", in the fixed
                        // order 250 to 8000. For example, Left_ac250 = 20 and Left_ac500 = 25 with
                        // no other Left_ac columns give
                        // "250MAPSTATEPARAMKEYONE20MAPSTATEPARAMKEYTWO500MAPSTATEPARAMKEYONE25MAPSTATEPARAMKEYTWO".
                        // A missing column is skipped, but an empty cell still adds its pair with
                        // no value.
                        if (columns.Contains("Left_ac250"))
                        {
                            // Apostrophes are doubled here and escaped again when the string is
                            // written below, so a cell holding a'b reaches the XML as
                            // a&apos;&apos;b.
                            strEx = strEx + "250MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_ac250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_ac500"))
                        {
                            strEx = strEx + "500MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_ac500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_ac1000"))
                        {
                            strEx = strEx + "1000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_ac1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_ac2000"))
                        {
                            strEx = strEx + "2000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_ac2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_ac3000"))
                        {
                            strEx = strEx + "3000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_ac3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_ac4000"))
                        {
                            strEx = strEx + "4000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_ac4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_ac6000"))
                        {
                            strEx = strEx + "6000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_ac6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_ac8000"))
                        {
                            strEx = strEx + "8000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_ac8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }

                        // The Right_ac columns build strRightAc with the same pair format and
                        // frequency order.
                        if (columns.Contains("Right_ac250"))
                        {
                            strRightAc = strRightAc + "250MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_ac250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_ac500"))
                        {
                            strRightAc = strRightAc + "500MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_ac500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_ac1000"))
                        {
                            strRightAc = strRightAc + "1000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_ac1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_ac2000"))
                        {
                            strRightAc = strRightAc + "2000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_ac2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_ac3000"))
                        {
                            strRightAc = strRightAc + "3000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_ac3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_ac4000"))
                        {
                            strRightAc = strRightAc + "4000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_ac4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_ac6000"))
                        {
                            strRightAc = strRightAc + "6000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_ac6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_ac8000"))
                        {
                            strRightAc = strRightAc + "8000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_ac8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }

                        // The Left_BC columns build strLeftBc with the same pair format and
                        // frequency order.
                        if (columns.Contains("Left_BC250"))
                        {
                            strLeftBc = strLeftBc + "250MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_BC250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_BC500"))
                        {
                            strLeftBc = strLeftBc + "500MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_BC500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_BC1000"))
                        {
                            strLeftBc = strLeftBc + "1000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_BC1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_BC2000"))
                        {
                            strLeftBc = strLeftBc + "2000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_BC2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_BC3000"))
                        {
                            strLeftBc = strLeftBc + "3000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_BC3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_BC4000"))
                        {
                            strLeftBc = strLeftBc + "4000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_BC4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_BC6000"))
                        {
                            strLeftBc = strLeftBc + "6000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_BC6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Left_BC8000"))
                        {
                            strLeftBc = strLeftBc + "8000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Left_BC8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }

                        // The Right_BC values collect in strP with the same pair format and
                        // frequency order as the other three sides.
                        if (columns.Contains("Right_BC250"))
                        {
                            strP = strP + "250MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_BC250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_BC500"))
                        {
                            strP = strP + "500MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_BC500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_BC1000"))
                        {
                            strP = strP + "1000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_BC1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_BC2000"))
                        {
                            strP = strP + "2000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_BC2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_BC3000"))
                        {
                            strP = strP + "3000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_BC3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_BC4000"))
                        {
                            strP = strP + "4000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_BC4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_BC6000"))
                        {
                            strP = strP + "6000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_BC6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }
                        if (columns.Contains("Right_BC8000"))
                        {
                            strP = strP + "8000MAPSTATEPARAMKEYONE" + dsNew.Tables[0].Rows[i]["Right_BC8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        }

                        // All four attributes are written for every row; a side with none of its
                        // frequency columns gives an empty attribute.
                        strdataBuilder.Append(" AudioLeftACIds='" + SecurityElement.Escape(strEx) + "'");
                        strdataBuilder.Append(" AudioRightACIds='" + SecurityElement.Escape(strRightAc) + "'");
                        strdataBuilder.Append(" AudioLeftBCIds='" + SecurityElement.Escape(strLeftBc) + "'");
                        strdataBuilder.Append(" AudioRightBCIds='" + SecurityElement.Escape(strP) + "'");

                        // Doctor and DoctorId must come together. When Doctor exists, DoctorId is
                        // read with the indexer, and its absence throws. Without a Doctor column,
                        // both attributes are written empty.
                        if (columns.Contains("Doctor"))
                        {
                            string Doctor = dsNew.Tables[0].Rows[i]["Doctor"].ToString();
                            string DoctorId = dsNew.Tables[0].Rows[i]["DoctorId"].ToString();
                            strExaminationBuilder.Append(" Doctor='" + SecurityElement.Escape(Doctor) + "'");
                            strExaminationBuilder.Append(" DoctorId='" + SecurityElement.Escape(DoctorId) + "'");
                        }
                        else
                        {
                            string Doctor = "";
                            string DoctorId = "";
                            strExaminationBuilder.Append(" Doctor='" + Doctor + "'");
                            strExaminationBuilder.Append(" DoctorId='" + DoctorId + "'");
                        }

                        // Get Patient Age and Gender
                        var result = await clConnObj.getDataSetAsync("[sHrm].[pGerAgeAndGenderById]", CommandType.StoredProcedure
                            , clConnObj.GetSqlParam("@rPatientId", SqlDbType.BigInt, PatientId)
                            , clConnObj.GetSqlParam("@rExaminationDate", SqlDbType.Date, (System.DateTime.TryParseExact(dsNew.Tables[0].Rows[i]["Examination_Date"].ToString().Trim().Split(' ')[0], "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime examDate) ? examDate : Convert.ToDateTime(dsNew.Tables[0].Rows[i]["Examination_Date"])).ToString("yyyy-MM-dd")));

                        // The age and gender lookup above runs for every row and feeds both the
                        // predicted lung values and eGFR. Only its first row is used. It needs a
                        // parseable Examination_Date in every row: dd/MM/yyyy as validated (a time part
                        // dropped), else as Convert.ToDateTime reads it, which throws on an empty or
                        // DBNull cell and that fails the import.
                        if (columns.Contains("Height"))
                        {
                            // Measured and predicted lung values are written only when the row has
                            // a Height. An empty Height, or no Height column, leaves the Pulmonary
                            // element without FVC, FEV1, PEFR, FEV6 or predicted attributes. The
                            // remark and intensity attributes added at the end of the row still
                            // appear.
                            if (dsNew.Tables[0].Rows[i]["Height"].ToString() != string.Empty)
                            {
                                string FVC;
                                // Each of the four measured values is copied when its column
                                // exists and is otherwise written as an empty attribute, so a row
                                // with a Height carries all four.
                                if (columns.Contains("FVC"))
                                {
                                    strPulmonarysBuilder.Append(" FVC='" + SecurityElement.Escape(dsNew.Tables[0].Rows[i]["FVC"].ToString()) + "'");
                                }
                                else
                                {
                                    FVC = "";
                                    strPulmonarysBuilder.Append(" FVC='" + FVC + "'");
                                }

                                string FEV1;
                                if (columns.Contains("FEV1"))
                                {
                                    strPulmonarysBuilder.Append(" FEV1='" + SecurityElement.Escape(dsNew.Tables[0].Rows[i]["FEV1"].ToString()) + "'");
                                }
                                else
                                {
                                    FEV1 = "";
                                    strPulmonarysBuilder.Append(" FEV1='" + FEV1 + "'");

                                }

                                string PEFR;
                                if (columns.Contains("PEFR"))
                                {
                                    strPulmonarysBuilder.Append(" PEFR='" + SecurityElement.Escape(dsNew.Tables[0].Rows[i]["PEFR"].ToString()) + "'");
                                }
                                else
                                {
                                    PEFR = "";
                                    strPulmonarysBuilder.Append(" PEFR='" + PEFR + "'");
                                }

                                string FEV6;
                                if (columns.Contains("FEV6"))
                                {
                                    strPulmonarysBuilder.Append(" FEV6='" + SecurityElement.Escape(dsNew.Tables[0].Rows[i]["FEV6"].ToString()) + "'");
                                }
                                else
                                {
                                    FEV6 = "";
                                    strPulmonarysBuilder.Append(" FEV6='" + FEV6 + "'");
                                }

                                // Predicted values need the age and gender lookup to have returned
                                // a row. Each fallback branch below writes all twelve predicted
                                // attributes empty: when there is no result table, no result row,
                                // no FEV1 or FVC column, or an empty FEV1 or FVC cell.
                                if (result.Tables.Count > 0)
                                {
                                    if (result.Tables[0].Rows.Count > 0)
                                    {
                                        if (columns.Contains("FEV1") && columns.Contains("FVC"))
                                        {
                                            if (dsNew.Tables[0].Rows[i]["FEV1"].ToString() != string.Empty && dsNew.Tables[0].Rows[i]["FVC"].ToString() != string.Empty)
                                            {
                                                // Age and GenderId must be whole numbers. A
                                                // fractional Height such as "170.5" is rounded to
                                                // a whole number.
                                                int age = int.Parse(result.Tables[0].Rows[0]["Age"].ToString());
                                                int Gender = int.Parse(result.Tables[0].Rows[0]["GenderId"].ToString());
                                                // Math.Round on a decimal rounds halves to the even
                                                // neighbour, so a Height of 170.5 becomes 170 and
                                                // 171.5 becomes 172. decimal.Parse reads the text
                                                // under the current culture and throws when it is
                                                // not a number.
                                                int ht = (int)Math.Round(decimal.Parse(dsNew.Tables[0].Rows[i]["Height"].ToString()));
                                                int height = ht;

                                                List<PulmonaryPredicting> PredictedObj = null;
                                                // If Height rounds to 0 or less, the looked-up Age
                                                // is 0 or less, or no formula list comes back, no
                                                // predicted attributes are written at all. This
                                                // differs from the fallback branches below, which
                                                // write them empty.
                                                if (ht > 0 && age > 0)
                                                {
                                                    PredictedObj = await EDObject.GetPulmonaryPredicting(age, ht, Gender);
                                                    if (PredictedObj != null)
                                                    {
                                                        for (int Pre = 0; Pre < PredictedObj.Count; Pre++)
                                                        {
                                                            // NCalc reads ^ as bitwise XOR, not as a power, so
                                                            // squares are rewritten as products: "0.05*H^2"
                                                            // becomes "0.05*H*H". Only the exact text A^2 and
                                                            // H^2 is rewritten; spaced forms such as "H ^ 2", or
                                                            // other powers, pass through unchanged. A title
                                                            // outside the list below adds nothing.
                                                            string F = PredictedObj[Pre].Formula.Replace("A^2", "A*A").Replace("H^2", "H*H");
                                                            Expression er = new(F);
                                                            // Feed variable values into the expression
                                                            er.Parameters["H"] = height;
                                                            er.Parameters["A"] = age;
                                                            // Evaluate the expression.
                                                            if (PredictedObj[Pre].Title == "FVC") { strPulmonarysBuilder.Append(" FVCP='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "FEV1") { strPulmonarysBuilder.Append(" FEV1P='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "FEV6") { strPulmonarysBuilder.Append(" FEV6P='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "FEV3") { strPulmonarysBuilder.Append(" FEV3P='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "PEF") { strPulmonarysBuilder.Append(" PEFP='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "FEF2575") { strPulmonarysBuilder.Append(" FEF2575P='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "FEF212") { strPulmonarysBuilder.Append(" FEF212P='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "FEF25") { strPulmonarysBuilder.Append(" FEF25P='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "FEF50") { strPulmonarysBuilder.Append(" FEF50P='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "FEF75") { strPulmonarysBuilder.Append(" FEF75P='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "SVC") { strPulmonarysBuilder.Append(" SVCP='" + er.Evaluate().ToString() + "'"); }
                                                            else if (PredictedObj[Pre].Title == "MVV") { strPulmonarysBuilder.Append(" MVVP='" + er.Evaluate().ToString() + "'"); }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Reached when the FEV1 or FVC cell is empty; all
                                                // twelve predicted attributes share the one empty
                                                // string.
                                                string FVCP = "";
                                                strPulmonarysBuilder.Append(" FVCP='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" FEV1P='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" FEV6P='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" FEV3P='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" PEFP='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" FEF2575P='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" FEF212P='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" FEF25P='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" FEF50P='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" FEF75P='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" SVCP='" + FVCP + "'");
                                                strPulmonarysBuilder.Append(" MVVP='" + FVCP + "'");
                                            }
                                        }
                                        else
                                        {
                                            // Reached when the sheet lacks an FEV1 column or an
                                            // FVC column.
                                            string FVCP = "";
                                            strPulmonarysBuilder.Append(" FVCP='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" FEV1P='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" FEV6P='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" FEV3P='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" PEFP='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" FEF2575P='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" FEF212P='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" FEF25P='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" FEF50P='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" FEF75P='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" SVCP='" + FVCP + "'");
                                            strPulmonarysBuilder.Append(" MVVP='" + FVCP + "'");
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the lookup returned a table with no rows.
                                        string FVCP = "";
                                        strPulmonarysBuilder.Append(" FVCP='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" FEV1P='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" FEV6P='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" FEV3P='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" PEFP='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" FEF2575P='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" FEF212P='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" FEF25P='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" FEF50P='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" FEF75P='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" SVCP='" + FVCP + "'");
                                        strPulmonarysBuilder.Append(" MVVP='" + FVCP + "'");
                                    }
                                }
                                else
                                {
                                    // Reached when the lookup returned no tables at all.
                                    string FVCP = "";
                                    strPulmonarysBuilder.Append(" FVCP='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" FEV1P='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" FEV6P='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" FEV3P='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" PEFP='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" FEF2575P='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" FEF212P='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" FEF25P='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" FEF50P='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" FEF75P='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" SVCP='" + FVCP + "'");
                                    strPulmonarysBuilder.Append(" MVVP='" + FVCP + "'");
                                }
                            }
                        }

                        // Every parameter definition is visited for every sheet row, so the work
                        // grows as rows times definitions. Area routes each definition: 2 to 5 add
                        // attributes to the vitals, habits, diseases and history elements, 6 to
                        // diagnosis, 9 creates a Test element and 10 a Clinic element. Other Area
                        // values produce nothing.
                        for (int j = 0; j < dsTable.Tables[0].Rows.Count; j++)
                        {
                            string ParamValue = "";
                            string ParamName = dsTable.Tables[0].Rows[j]["ParameterName"].ToString();
                            // Area must parse as an integer in every definition row; otherwise
                            // int.Parse throws and the import fails.
                            int ParamType = int.Parse(dsTable.Tables[0].Rows[j]["Area"].ToString());
                            // The "_Remark" test is case-sensitive, so a definition named with
                            // "_REMARK" is not skipped here. Remark columns are read separately,
                            // as companions of their result parameters.
                            if (!ParamName.Contains("_Remark") && ParamType >= 2)
                            {
                                if (ParamType == 2)
                                {
                                    ParamValue = columns.Contains(ParamName) ? dsNew.Tables[0].Rows[i][ParamName].ToString() : "";
                                    // ParamName becomes the attribute name exactly as it stands,
                                    // so definition names must be valid XML names and unique
                                    // within an Area. The value is empty when the sheet lacks that
                                    // column.
                                    strVitalsBuilder.Append(" " + ParamName + "='" + ReplaceSpecialChar(ParamValue) + "'");
                                }
                                if (ParamType == 3)
                                {
                                    ParamValue = columns.Contains(ParamName) ? dsNew.Tables[0].Rows[i][ParamName].ToString() : "";
                                    strHabitsBuilder.Append(" " + ParamName + "='" + ReplaceSpecialChar(ParamValue) + "'");
                                }
                                if (ParamType == 4)
                                {
                                    ParamValue = columns.Contains(ParamName) ? dsNew.Tables[0].Rows[i][ParamName].ToString() : "";
                                    strDiseasesBuilder.Append(" " + ParamName + "='" + ReplaceSpecialChar(ParamValue) + "'");
                                }
                                if (ParamType == 5)
                                {
                                    ParamValue = columns.Contains(ParamName) ? dsNew.Tables[0].Rows[i][ParamName].ToString() : "";
                                    strHistorysBuilder.Append(" " + ParamName + "='" + ReplaceSpecialChar(ParamValue) + "'");
                                }
                                // This if begins the chain that continues with Area 9 and 10. It
                                // is separate from the single ifs for Areas 2 to 5.
                                if (ParamType == 6)
                                {
                                    ParamValue = columns.Contains(ParamName) ? dsNew.Tables[0].Rows[i][ParamName].ToString() : "";
                                    // Diagnosis values are escaped with SecurityElement.Escape,
                                    // whereas the four areas above use ReplaceSpecialChar.
                                    strDiagnosissBuilder.Append(" " + ParamName + "='" + SecurityElement.Escape(ParamValue) + "'");
                                }
                                else if (ParamType == 9)
                                {
                                    // Auto calculate eGFR if empty
                                    if (IsRenalParameterAutoCalculate && ParamName.Equals("eGFR", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // eGFR is computed only when four conditions hold: renal
                                        // auto-calculation is on, the definition is named eGFR in
                                        // any case, the row has a non-empty SERUMCREATININE value,
                                        // and the lookup returned a row. The sheet's own eGFR cell
                                        // is not checked first, so when the formula runs its
                                        // result replaces whatever the row held.
                                        int age = 0;
                                        int gender = 0;
                                        decimal scr = 0;
                                        if (columns.Contains("SERUMCREATININE") && dsNew.Tables[0].Rows[i]["SERUMCREATININE"].ToString() != string.Empty && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                                        {
                                            age = int.Parse(result.Tables[0].Rows[0]["Age"].ToString());
                                            gender = int.Parse(result.Tables[0].Rows[0]["GenderId"].ToString());
                                            // Creatinine is parsed with decimal.Parse under the
                                            // current culture; text that is not a number throws
                                            // and fails the import.
                                            scr = decimal.Parse(dsNew.Tables[0].Rows[i]["SERUMCREATININE"].ToString());

                                            // eGFR Formula
                                            if (scr > 0 && (gender == 1 || gender == 2))
                                            {
                                                // This is reached only for creatinine above zero,
                                                // because Math.Pow(0, -1.154) is infinity and the
                                                // decimal cast would throw OverflowException. An Age
                                                // of 0 has the same effect through the second Pow
                                                // and fails the whole import. A GenderId other than
                                                // 1 or 2 does not reach this, so the sheet value
                                                // stands.
                                                decimal eGFR = 0;
                                                if (gender == 1) // male
                                                {
                                                    // Worked example for creatinine 1.0 and age 40: 175
                                                    // × 1 × 40^-0.203 ≈ 175 × 0.4729 ≈ 82.76 for
                                                    // GenderId 1, and 82.76 × 0.742 ≈ 61.41 for GenderId
                                                    // 2. Both are rounded to two places.
                                                    eGFR = Math.Round(175 * (decimal)Math.Pow((double)(double)scr, -1.154) * (decimal)Math.Pow(age, -0.203), 2);
                                                }
                                                else if (gender == 2) // female
                                                {
                                                    eGFR = Math.Round(175 * (decimal)Math.Pow((double)(double)scr, -1.154) * (decimal)Math.Pow(age, -0.203) * 0.742M, 2);
                                                }

                                                // Update eGFR in dataset
                                                if (!dsNew.Tables[0].Columns.Contains(ParamName))
                                                {
                                                    // The column is added, as decimal, only when
                                                    // missing. Later rows then see it through columns,
                                                    // and a row that gets no computed value reads it as
                                                    // DBNull, whose text is empty.
                                                    dsNew.Tables[0].Columns.Add(ParamName, typeof(decimal));
                                                }
                                                // Writing into the sheet row is how the computed
                                                // value reaches the Test element built just below
                                                // for this same definition.
                                                dsNew.Tables[0].Rows[i][ParamName] = eGFR;
                                            }
                                        }
                                    }

                                    // A Test element is built only when the sheet, including any
                                    // column just added, has the parameter's column. An empty cell
                                    // still produces an element with an empty Result.
                                    if (columns.Contains(ParamName))
                                    {
                                        // TestDetailId is first taken from the current definition
                                        // row and then replaced by the value at index 9 of the
                                        // first definition row with the same ParameterName. With
                                        // duplicate names, that first row's value wins. Both
                                        // values must parse as integers.
                                        int TestDetailId = int.Parse(dsTable.Tables[0].Rows[j]["TestDetailId"].ToString());
                                        DataRow[] row = dsTable.Tables[0].Select("ParameterName = '" + ParamName + "'");
                                        if (row.Length > 0)
                                        {
                                            TestDetailId = int.Parse(row[0].ItemArray[9].ToString());
                                        }

                                        string columnName = string.Empty;
                                        // Names are compared upper-cased, so matching ignores
                                        // case. Each listed result parameter pairs with a fixed
                                        // remark column; any other name leaves columnName empty,
                                        // and its Remark comes out empty.
                                        if (ParamName.ToUpper() == "ECG_Result".ToUpper())
                                        {
                                            columnName = "ECG_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "ECHO_Result".ToUpper())
                                        {
                                            columnName = "ECHO_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "TMT_Result".ToUpper())
                                        {
                                            columnName = "TMT_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "Sonography_Result".ToUpper())
                                        {
                                            columnName = "Sonography_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "Xray_Result".ToUpper())
                                        {
                                            columnName = "Xray_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "HIVResult".ToUpper())
                                        {
                                            columnName = "HIV_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "VDRL_Result".ToUpper())
                                        {
                                            columnName = "VDRL_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "WIDAL_Result".ToUpper())
                                        {
                                            columnName = "WIDAL_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "Angiography_Result".ToUpper())
                                        {
                                            columnName = "Angiography_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "Mammography_Result".ToUpper())
                                        {
                                            columnName = "Mammography_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "SMEARSTUDY".ToUpper())
                                        {
                                            columnName = "SMEARSTUDY_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "UTS_Result".ToUpper())
                                        {
                                            columnName = "UTS_Remark";
                                        }
                                        else if (ParamName.ToUpper() == "CRYSTAL".ToUpper())
                                        {
                                            columnName = "CRYSTAL_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "CAST".ToUpper())
                                        {
                                            columnName = "CAST_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "BACTERIA".ToUpper())
                                        {
                                            columnName = "BACTERIA_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "TRICHONOMAS".ToUpper())
                                        {
                                            columnName = "TRICHONOMAS_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "AMORPHOUSMATERIAL".ToUpper())
                                        {
                                            columnName = "AMORPHOUSMATERIAL_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "OCCULTBLOOD".ToUpper())
                                        {
                                            columnName = "OCCULTBLOOD_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "REDUCINGSUBSTANCE".ToUpper())
                                        {
                                            columnName = "REDUCINGSUBSTANCE_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "STOOL_PUSCELLS".ToUpper())
                                        {
                                            columnName = "STOOL_PUSCELLS_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "STOOL_REDBLOODCELLS".ToUpper())
                                        {
                                            columnName = "STOOL_REDBLOODCELLS_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "STOOL_EPITHELIALCELLS".ToUpper())
                                        {
                                            columnName = "STOOL_EPITHELIALCELLS_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "MACROPHAGE".ToUpper())
                                        {
                                            columnName = "MACROPHAGE_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "FATDROPLETS".ToUpper())
                                        {
                                            columnName = "FATDROPLETS_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "VEGETABLES".ToUpper())
                                        {
                                            columnName = "VEGETABLES_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "TROPHOZOITES".ToUpper())
                                        {
                                            columnName = "TROPHOZOITES_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "CYST".ToUpper())
                                        {
                                            columnName = "CYST_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "OVA".ToUpper())
                                        {
                                            columnName = "OVA_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "PERIPHERALSMEAR".ToUpper())
                                        {
                                            columnName = "PERIPHERALSMEAR_Remark";
                                        }

                                        else if (ParamName.ToUpper() == "USG".ToUpper())
                                        {
                                            columnName = "USG_Remark";
                                        }

                                        else if (ParamName.ToUpper() == "SONOMAMMOGRAM".ToUpper())
                                        {
                                            columnName = "SONOMAMMOGRAM_Remark";
                                        }

                                        else if (ParamName.ToUpper() == "PAPSMEAR_RESULT".ToUpper())
                                        {
                                            columnName = "PAPSMEAR_Remark";
                                        }

                                        else if (ParamName.ToUpper() == "GYNEC_IMPRESSION".ToUpper())
                                        {
                                            columnName = "GYNEC_REMARK";
                                        }
                                        else if (ParamName.ToUpper() == "eGFR".ToUpper())
                                        {
                                            columnName = "eGFR_REMARK";
                                        }

                                        // Remark text comes from the paired column of the same row
                                        // and goes through ReplaceSpecialChar, as the Result does.
                                        string Remark = columns.Contains(columnName) ? ReplaceSpecialChar(dsNew.Tables[0].Rows[i][columnName].ToString()) : "";

                                        // Test elements sit under the single Tests root rather
                                        // than inside a per-row element. Each one therefore
                                        // carries ParticipantSourceId to tie it to its row, and a
                                        // row can produce several.
                                        strTestsBuilder.Append("<Test");
                                        strTestsBuilder.Append(" ParticipantSourceId='" + PatientIdAttr + "'");
                                        // TestDetailId is an int, so it is written without
                                        // escaping; Result is read from the same column that the
                                        // presence check above confirmed.
                                        strTestsBuilder.Append(" TestDetailId='" + TestDetailId + "' Result='" + ReplaceSpecialChar(dsNew.Tables[0].Rows[i][ParamName].ToString()) + "' Remark='" + Remark + "'");
                                        strTestsBuilder.Append(" />");
                                    }
                                }
                                else if (ParamType == 10)
                                {
                                    // A Clinic element is written for every Area 10 definition on
                                    // every row, whether or not the sheet has the column. A
                                    // missing column just gives an empty Result and Remark.
                                    strClinicsBuilder.Append("<Clinic");
                                    strClinicsBuilder.Append(" ParticipantSourceId='" + PatientIdAttr + "'");

                                    string Const = string.Empty;
                                    // Only these five names have a remark column. For any other
                                    // name Const stays empty and the Remark is empty.
                                    if (ParamName.ToUpper() == "NearVision".ToUpper())
                                    {
                                        Const = "NearVision_Remark";
                                    }
                                    else if (ParamName.ToUpper() == "DistantVision".ToUpper())
                                    {
                                        Const = "DistantVision_Remark";
                                    }
                                    else if (ParamName.ToUpper() == "LeftEye".ToUpper())
                                    {
                                        Const = "LeftEye_Remark";
                                    }
                                    else if (ParamName.ToUpper() == "RightEye".ToUpper())
                                    {
                                        Const = "RightEye_Remark";
                                    }
                                    else if (ParamName.ToUpper() == "Teeth".ToUpper())
                                    {
                                        Const = "Teeth_Remark";
                                    }
                                    // TestParameterId is read straight from the current definition
                                    // row, without the name lookup used for Tests, and must parse
                                    // as an integer.
                                    int TestParameterId = int.Parse(dsTable.Tables[0].Rows[j]["TestParameterId"].ToString());

                                    string ResultC = string.Empty;
                                    string RemarkP = string.Empty;

                                    if (!columns.Contains(ParamName))
                                    {
                                        ResultC = "";
                                    }
                                    else
                                    {
                                        ResultC = ReplaceSpecialChar(dsNew.Tables[0].Rows[i][ParamName].ToString());
                                    }

                                    if (!columns.Contains(Const))
                                    {
                                        RemarkP = "";
                                    }
                                    else
                                    {
                                        RemarkP = ReplaceSpecialChar(dsNew.Tables[0].Rows[i][Const].ToString());
                                    }
                                    strClinicsBuilder.Append(" ParameterId='" + TestParameterId.ToString() + "' Result='" + ResultC + "' Remark='" + RemarkP + "'");
                                    strClinicsBuilder.Append(" />");
                                }
                            }
                        }

                        // These attributes are appended after the parameter loop, while the row's
                        // vitals and pulmonary elements are still open. A missing column gives an
                        // empty value.
                        string Vital_Remark = columns.Contains("Vital_Remark") ? ReplaceSpecialChar(dsNew.Tables[0].Rows[i]["Vital_Remark"].ToString()) : "";
                        strVitalsBuilder.Append(" Vital_Remark='" + Vital_Remark + "'");

                        string PulmonaryRemark = columns.Contains("PulmonaryRemark") ? ReplaceSpecialChar(dsNew.Tables[0].Rows[i]["PulmonaryRemark"].ToString()) : "";
                        strPulmonarysBuilder.Append(" PulmonaryRemark='" + PulmonaryRemark + "'");

                        // The intensity values are read whether or not Height is filled, so a
                        // Pulmonary element can carry them and the remark with no measured values.
                        string IntensityId = columns.Contains("IntensityId") ? ReplaceSpecialChar(dsNew.Tables[0].Rows[i]["IntensityId"].ToString()) : "";
                        strPulmonarysBuilder.Append(" IntensityId='" + IntensityId + "'");


                        string IntensityResultId = columns.Contains("IntensityResultId") ? ReplaceSpecialChar(dsNew.Tables[0].Rows[i]["IntensityResultId"].ToString()) : "";
                        strPulmonarysBuilder.Append(" IntensityResultId='" + IntensityResultId + "'");

                        // The eight per-row elements are closed only here, which lets each step
                        // above keep adding attributes to them. Test and Clinic children were
                        // closed as they were written.
                        strExaminationBuilder.Append(" />");
                        strVitalsBuilder.Append(" />");
                        strDiseasesBuilder.Append(" />");
                        strHabitsBuilder.Append(" />");
                        strHistorysBuilder.Append(" />");
                        strDiagnosissBuilder.Append(" />");
                        strPulmonarysBuilder.Append(" />");
                        strdataBuilder.Append(" />");
                        PatientId = null;
                        result = null;
                    }

                    dsNew = null;
                    dsTable = null;
                    columns = null;
                }

                // The closing tags are added after both branches of the session check, so the
                // documents are well formed even when no sheet was found.
                strExaminationBuilder.Append("</Examinations>");
                strVitalsBuilder.Append("</Vitals>");
                strDiseasesBuilder.Append("</Diseases>");
                strHabitsBuilder.Append("</Habits>");
                strHistorysBuilder.Append("</Historys>");
                strDiagnosissBuilder.Append("</Diagnosiss>");
                strTestsBuilder.Append("</Tests>");
                strClinicsBuilder.Append("</General>");
                strPulmonarysBuilder.Append("</Pulmonarys>");
                strdataBuilder.Append("</Examinations>");

                // The builders are turned into strings only after every root is closed; the import
                // receives each document as one string.
                strExamination = strExaminationBuilder.ToString();
                strVitals = strVitalsBuilder.ToString();
                strDiseases = strDiseasesBuilder.ToString();
                strHabits = strHabitsBuilder.ToString();
                strHistorys = strHistorysBuilder.ToString();
                strDiagnosiss = strDiagnosissBuilder.ToString();
                strTests = strTestsBuilder.ToString();
                strClinics = strClinicsBuilder.ToString();
                strPulmonarys = strPulmonarysBuilder.ToString();
                strData = strdataBuilder.ToString();

                // One call sends all ten documents, the examination type, the file name and the
                // current user id, and its result carries any messages. The data is sent before
                // the file is read below, so a failure while archiving still ends in the generic
                // error reply.
                DataSet Result = await IEObject.ImportExaminationDatas(strExamination, strVitals, strDiseases, strHabits, strHistorys, strDiagnosiss, strTests, ExaminationTypeId, strFileName, strClinics, SecuritySession.UserProfile.UserId, strPulmonarys, strData);

                // The audit entry is written for any user id other than zero, whether or not the
                // import reported messages; its numeric arguments are passed as they stand.
                if (SecuritySession.UserProfile.UserId != 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20379, "Import", 0, "", 3, 2023, false, false, null);
                }

                // Every e_Message in the first result table is appended with no separator, so two
                // messages run together in the reply. Any message makes strFileId non-empty and
                // skips the upload.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(Result))
                {
                    string Message = string.Empty;
                    for (int k = 0; k < Result.Tables[0].Rows.Count; k++)
                    {
                        Message = Message + Result.Tables[0].Rows[k]["e_Message"].ToString();
                    }
                    strFileId = strFileId + Message;
                }

                // A null result replaces any earlier text with the generic message.
                if (Result == null)
                {
                    strFileId = "Some Error Occurred";
                }

                // The file is archived only when no message exists; otherwise the temporary file
                // is left where it is.
                if (strFileId == "")
                {
                    // The session path is joined under the web root with a slash.
                    string tempPath = Env.WebRootPath + "/" + HttpContext.Session.GetString("ImagePath");

                    // UploadDocument takes a list of IFormFile, so the saved sheet is wrapped as
                    // if it had been posted in a form.
                    List<IFormFile> ufiles = new List<IFormFile>();

                    // The using block releases the file handle before the delete below. The upload
                    // then works only from the memory copy.
                    using (var fileStream = new FileStream(tempPath, FileMode.Open, FileAccess.Read))
                    {
                        // Copy the file stream to a memory stream
                        var memoryStream = new MemoryStream();
                        // CopyTo leaves the memory stream positioned at its end. Resetting
                        // Position to 0 lets the FormFile read the whole content instead of
                        // nothing.
                        fileStream.CopyTo(memoryStream);
                        memoryStream.Position = 0;

                        // The form field is named "file" and the file name is the last segment of
                        // tempPath. The content type is the one for .xlsx workbooks, whatever the
                        // file actually holds.
                        var formFile = new FormFile(memoryStream, 0, memoryStream.Length, "file", Path.GetFileName(tempPath))
                        {
                            Headers = new HeaderDictionary(),
                            ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"
                        };

                        ufiles.Add(formFile);
                    }

                    // The upload reads from the memory copy, so the file on disk is no longer
                    // needed once this returns; the arguments are passed as they stand.
                    await _commonDocumentUpload.UploadDocument(1, 32, "", "", "", "", "", false, "", ufiles, 0, 0);
                    // The delete runs only after the upload returns. If the upload throws, the
                    // delete is skipped and the file stays on disk.
                    System.IO.File.Delete(tempPath);

                    tempPath = null;
                }

                strExaminationBuilder = null;
                strVitalsBuilder = null;
                strDiseasesBuilder = null;
                strHabitsBuilder = null;
                strHistorysBuilder = null;
                strDiagnosissBuilder = null;
                strTestsBuilder = null;
                strClinicsBuilder = null;
                strPulmonarysBuilder = null;
                strdataBuilder = null;
                Result = null;
            }
            catch (Exception Ex)
            {
                // Any exception inside the try, from a bad cell to a failed upload, is logged with
                // Serilog and reduced to the generic message, so the caller never sees the detail.
                Serilog.Log.Error(Ex, Ex.Message);
                strFileId = "Some Error Occurred";
            }
            // isHidden is reset on both the success path and the error path before replying.
            isHidden = false;
            
            // The reply is a JSON string: empty when the import reported nothing and the file was
            // archived, otherwise the message text.
            return new JsonResult(strFileId);
        }
    }
}
