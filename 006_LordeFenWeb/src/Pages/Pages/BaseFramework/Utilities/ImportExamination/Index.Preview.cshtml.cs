/*
 * Handles the preview post of an examination import: it reads the uploaded sheet and a parameter
 * list from session, reshapes every sheet row, splits the sheet into ten column-specific tables,
 * and passes them with the exam type and the client string to IEObject.ImportExaminationDatatable.
 * The sheet first gains every expected column it lacks, so the later projections cannot fail on a
 * missing name. For each row, audiometry frequency columns are packed into four encoded strings,
 * and the parameter list decides which result and remark columns fill the test and general-exam
 * slots. Messages from the import's result set, or a fixed error text, are sent back to the caller
 * as a JSON string.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using ArrayList = System.Collections.ArrayList;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportExamination
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Expects _str to be a JSON object with a maintypeid that parses as an integer and a str
        /// field. It always answers with a JSON-encoded string, which is empty when nothing was
        /// reported.
        /// </summary>
        public async Task<JsonResult> OnPostPreviewAsync([FromForm] string _str)
        {
            // Accumulates the text returned to the client. It starts empty and gets a
            // session-missing notice, import messages or the generic error text.
            string sResult = "";
            // These parsing lines run before the try block, so a malformed _str or a maintypeid
            // that is not an integer throws out of the handler instead of producing the JSON error
            // message.
            dynamic jsonData = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());
            ExaminationTypeId = int.Parse(jsonData.maintypeid.Value.ToString());
            // The str value is not inspected here. It is handed unchanged to the import call
            // together with the tables.
            dynamic strValue = jsonData.str.Value.ToString();
            try
            {
                // Examid is set to the same type id that is later passed to the import.
                Examid = ExaminationTypeId;
                // All ten tables start empty. If the session sheet is missing, these empty tables
                // are what the import call receives.
                DataTable dtArea = new DataTable();
                DataTable dtPhyExamination = new DataTable();
                DataTable dtSummary = new DataTable();
                DataTable dtSocialHistory = new DataTable();
                DataTable dtdisease = new DataTable();
                DataTable dtpasthistory = new DataTable();
                DataTable dtother = new DataTable();
                DataTable dtGeneralExam = new DataTable();
                DataTable dtLungFunction = new DataTable();
                DataTable dtAudioMetery = new DataTable();
                // The session key holds the uploaded sheet as JSON. Without it there is nothing to
                // reshape, so only a notice is set and the empty tables go on to the import.
                if (HttpContext.Session.GetObject<object>("dtExaminationAll") == null)
                {
                    sResult = "File not exists, Please import file again";
                }
                else
                {
                    // ExcelDs.Tables[0] becomes the sheet (one row per participant).
                    // dsArea.Tables[0] becomes the parameter list, which is read through its
                    // ParameterName, Area, TestDetailId and TestParameterId columns.
                    DataSet ExcelDs = new DataSet();
                    DataSet dsArea = new DataSet();
                    object jsonformat = HttpContext.Session.GetObject<object>("dtExaminationAll");
                    // Session values are stored as JSON text and rebuilt into DataTables with
                    // Newtonsoft. If dtTable is missing from session, the ToString call two lines
                    // down throws, and the catch turns that into the generic error.
                    DataTable TempdtArea = (DataTable)JsonConvert.DeserializeObject(jsonformat.ToString(), (typeof(DataTable)));
                    ExcelDs.Tables.Add(TempdtArea);
                    object jsonformat2 = HttpContext.Session.GetObject<object>("dtTable");
                    TempdtArea = (DataTable)JsonConvert.DeserializeObject(jsonformat2.ToString(), (typeof(DataTable)));
                    dsArea.Tables.Add(TempdtArea);

                    // Each array lists the columns of one output table, in output order. Every
                    // array starts with ParticipantSourceId, so rows in every table can be matched
                    // to the same participant.
                    string[] mDA = {"ParticipantSourceId", "LocationId", "SetupId", "NatureId", "Examination_Date",
                        "Doctor", "DoctorId", "MedicalId", "ProcessId",
                        "TargetGroupId","ColorVisionId"};
                    string[] arPE = {"ParticipantSourceId", "Height", "Weight", "Pulse", "BPSys",
                        "BPDia", "Respiration", "AbdominalGirth", "ChestExpansion",
                        "Waist", "Hip", "ElbowWidth", "Temperature","Inhalation","Exhalation"};
                    string[] arSummary = {"ParticipantSourceId", "Diagnosis", "Recommendation"
                    };
                    string[] arSocial = {"ParticipantSourceId", "Alcohol", "Chewer",
                        "Smoker","AlcoholSocial","Drug"
                    };
                    string[] arSelf = { "ParticipantSourceId", "DiseaseSelf","OtherDiseaseSelf"
                    };
                    string[] arPast = { "ParticipantSourceId", "PastHistorySelf", "PastHistoryMother",
                        "PastHistoryFather", "PastHistoryBrother", "PastHistorySister", "Surgery",
                        "TreatmentHistoryRemark","PastHistoryRemark"
                    };
                    string[] arOther = { "ParticipantSourceId",  "TestDetailId","TestResult","TestRemark"
                    };
                    string[] arGExam = { "ParticipantSourceId", "ParameterId", "GeneralResult", "GeneralRemark"
                    };
                    string[] arColumnLungFunction = { "ParticipantSourceId",  "FVC",
                        "FEV1", "PEFR", "FVCP", "FEV1P", "FEV3P", "PEFP", "FEF2575P", "FEF212P", "FEF25P", "FEF50P",
                        "FEF75P", "SVCP", "MVVP"
                    };
                    // LocationId and SetupId also appear in mDA, so the area and audiometry tables
                    // both carry them.
                    string[] arColumnAudioMetery = { "ParticipantSourceId", "LocationId", "SetupId",
                        "LeftAcRemarkId", "RightAcRemarkId", "By_Rule","AudioLeftACIds","AudioRightACIds",
                        "AudioLeftBCIds","AudioRightBCIds"
                    };


                    // Builds the set of expected column names that the sheet lacks. Union removes
                    // duplicates, so a shared name such as ParticipantSourceId is added only once;
                    // adding it twice would make Columns.Add throw.
                    IEnumerable<string> strArrSummary = from o in mDA where !ExcelDs.Tables[0].Columns.Contains(o.ToString()) select o;
                    strArrSummary = strArrSummary.Union(from o in arPE where !ExcelDs.Tables[0].Columns.Contains(o.ToString()) select o);
                    strArrSummary = strArrSummary.Union(from o in arSummary where !ExcelDs.Tables[0].Columns.Contains(o.ToString()) select o);
                    strArrSummary = strArrSummary.Union(from o in arSocial where !ExcelDs.Tables[0].Columns.Contains(o.ToString()) select o);
                    strArrSummary = strArrSummary.Union(from o in arSelf where !ExcelDs.Tables[0].Columns.Contains(o.ToString()) select o);
                    strArrSummary = strArrSummary.Union(from o in arPast where !ExcelDs.Tables[0].Columns.Contains(o.ToString()) select o);
                    strArrSummary = strArrSummary.Union(from o in arOther where !ExcelDs.Tables[0].Columns.Contains(o.ToString()) select o);
                    strArrSummary = strArrSummary.Union(from o in arGExam where !ExcelDs.Tables[0].Columns.Contains(o.ToString()) select o);
                    strArrSummary = strArrSummary.Union(from o in arColumnLungFunction where !ExcelDs.Tables[0].Columns.Contains(o.ToString()) select o);
                    strArrSummary = strArrSummary.Union(from o in arColumnAudioMetery where !ExcelDs.Tables[0].Columns.Contains(o.ToString()) select o);

                    // The query is evaluated lazily while this loop runs. After this loop, every
                    // name in all ten arrays exists as a column, which the ToTable projections at
                    // the end depend on.
                    foreach (var str in strArrSummary)
                    {
                        // Added columns have no values, so for rows where nothing below sets them,
                        // the projected tables carry nulls.
                        ExcelDs.Tables[0].Columns.Add(str);
                    }

                    // Each sheet row is reshaped in place. The audiometry strings come first, then
                    // the parameter-driven test and general-exam columns.
                    for (int i = 0; i < ExcelDs.Tables[0].Rows.Count; i++)
                    {

                        // Four accumulators, one per ear and conduction type: left AC, right AC,
                        // left BC and right BC. Each starts empty, so a sheet without any of its
                        // frequency columns stores an empty string.
                        string vPIntStr = "";
                        string vPIntstrS1 = "";
                        string vStrArea = "";
                        string vStrAl = "";
                        // Each frequency that has a column adds the frequency, then the ONE
                        // marker, the cell value with single quotes doubled, then the TWO marker.
                        // For example, Left_ac250 = 20 and Left_ac500 = 25 give
                        // "250MAPSTATEPARAMKEYONE20MAPSTATEPARAMKEYTWO500MAPSTATEPARAMKEYONE25MAPSTATEPARAMKEYTWO".
                        if (ExcelDs.Tables[0].Columns.Contains("Left_ac250"))
                            vPIntStr += "250MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_ac250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_ac500"))
                            vPIntStr += "500MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_ac500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_ac1000"))
                            vPIntStr += "1000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_ac1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_ac2000"))
                            vPIntStr += "2000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_ac2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_ac3000"))
                            vPIntStr += "3000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_ac3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_ac4000"))
                            vPIntStr += "4000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_ac4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_ac6000"))
                            vPIntStr += "6000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_ac6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_ac8000"))
                            vPIntStr += "8000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_ac8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";

                        // Same encoding for the right-ear AC columns, kept in ascending frequency
                        // order.
                        if (ExcelDs.Tables[0].Columns.Contains("Right_ac250"))
                            vPIntstrS1 += "250MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_ac250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_ac500"))
                            vPIntstrS1 += "500MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_ac500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_ac1000"))
                            vPIntstrS1 += "1000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_ac1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_ac2000"))
                            vPIntstrS1 += "2000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_ac2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_ac3000"))
                            vPIntstrS1 += "3000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_ac3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_ac4000"))
                            vPIntstrS1 += "4000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_ac4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_ac6000"))
                            vPIntstrS1 += "6000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_ac6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_ac8000"))
                            vPIntstrS1 += "8000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_ac8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";

                        // Same encoding for the left-ear BC columns. Their names use an uppercase
                        // BC, unlike the lowercase ac above.
                        if (ExcelDs.Tables[0].Columns.Contains("Left_BC250"))
                            vStrArea += "250MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_BC250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_BC500"))
                            vStrArea += "500MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_BC500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_BC1000"))
                            vStrArea += "1000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_BC1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_BC2000"))
                            vStrArea += "2000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_BC2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_BC3000"))
                            vStrArea += "3000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_BC3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_BC4000"))
                            vStrArea += "4000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_BC4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_BC6000"))
                            vStrArea += "6000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_BC6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Left_BC8000"))
                            vStrArea += "8000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Left_BC8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";

                        // Same encoding for the right-ear BC columns.
                        if (ExcelDs.Tables[0].Columns.Contains("Right_BC250"))
                            vStrAl += "250MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_BC250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_BC500"))
                            vStrAl += "500MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_BC500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_BC1000"))
                            vStrAl += "1000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_BC1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_BC2000"))
                            vStrAl += "2000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_BC2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_BC3000"))
                            vStrAl += "3000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_BC3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_BC4000"))
                            vStrAl += "4000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_BC4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_BC6000"))
                            vStrAl += "6000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_BC6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";
                        if (ExcelDs.Tables[0].Columns.Contains("Right_BC8000"))
                            vStrAl += "8000MAPSTATEPARAMKEYONE" + ExcelDs.Tables[0].Rows[i]["Right_BC8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO";

                        // These four target columns are guaranteed to exist because they are in
                        // arColumnAudioMetery and were added above if missing.
                        ExcelDs.Tables[0].Rows[i]["AudioLeftACIds"] = vPIntStr;
                        ExcelDs.Tables[0].Rows[i]["AudioRightACIds"] = vPIntstrS1;
                        ExcelDs.Tables[0].Rows[i]["AudioLeftBCIds"] = vStrArea;
                        ExcelDs.Tables[0].Rows[i]["AudioRightBCIds"] = vStrAl;

                        // Walks the whole parameter list for every sheet row, so the cost is sheet
                        // rows times parameter rows.
                        for (int j = 0; j < dsArea.Tables[0].Rows.Count; j++)
                        {
                            string strNone = "";
                            strNone = dsArea.Tables[0].Rows[j]["ParameterName"].ToString();
                            // Area must parse as an integer for every parameter row. A blank or
                            // text value throws, and the catch turns it into the generic error.
                            int vArea = Int32.Parse(dsArea.Tables[0].Rows[j]["Area"].ToString());
                            // Remark parameters are skipped as their own entries; they are read
                            // only as companions of a result parameter. Areas below 2 are ignored
                            // entirely.
                            if (!strNone.Contains("_Remark") && vArea >= 2)
                            {
                                // An area-9 parameter is handled only when the sheet has a column
                                // with exactly its ParameterName.
                                if (vArea == 9 && ExcelDs.Tables[0].Columns.Contains(strNone))
                                {
                                    // Starts from the row's own TestDetailId. It is then replaced
                                    // by the value at position 9 of the first parameter row with
                                    // the same name; that first row is normally row j itself
                                    // unless the name is duplicated.
                                    var dExamid = Int32.Parse(dsArea.Tables[0].Rows[j]["TestDetailId"].ToString());
                                    DataRow[] result = dsArea.Tables[0].Select("ParameterName = '" + strNone + "'");
                                    if (result.Length != 0)
                                    {
                                        dExamid = Int32.Parse(result[0].ItemArray[9].ToString());
                                    }
                                    string vRemarkPName = string.Empty;
                                    // Maps a result parameter to the name of its remark column.
                                    // Both sides are uppercased, so the match ignores case. Names
                                    // not listed keep vRemarkPName as string.Empty, and that is
                                    // what gets looked up.
                                    if (strNone.ToUpper() == "ECG_Result".ToUpper())
                                    {
                                        vRemarkPName = "ECG_Remark";
                                    }
                                    else if (strNone.ToUpper() == "ECHO_Result".ToUpper())
                                    {
                                        vRemarkPName = "ECHO_Remark";
                                    }
                                    else if (strNone.ToUpper() == "TMT_Result".ToUpper())
                                    {
                                        vRemarkPName = "TMT_Remark";
                                    }
                                    else if (strNone.ToUpper() == "Sonography_Result".ToUpper())
                                    {
                                        vRemarkPName = "Sonography_Remark";
                                    }
                                    else if (strNone.ToUpper() == "Xray_Result".ToUpper())
                                    {
                                        vRemarkPName = "Xray_Remark";
                                    }
                                    else if (strNone.ToUpper() == "HIVResult".ToUpper())
                                    {
                                        vRemarkPName = "HIV_Remark";
                                    }
                                    else if (strNone.ToUpper() == "VDRL_Result".ToUpper())
                                    {
                                        vRemarkPName = "VDRL_Remark";
                                    }
                                    else if (strNone.ToUpper() == "WIDAL_Result".ToUpper())
                                    {
                                        vRemarkPName = "WIDAL_Remark";
                                    }
                                    else if (strNone.ToUpper() == "Angiography_Result".ToUpper())
                                    {
                                        vRemarkPName = "Angiography_Remark";
                                    }
                                    else if (strNone.ToUpper() == "Mammography_Result".ToUpper())
                                    {
                                        vRemarkPName = "Mammography_Remark";
                                    }
                                    else if (strNone.ToUpper() == "SMEARSTUDY".ToUpper())
                                    {
                                        vRemarkPName = "SMEARSTUDY_Remark";
                                    }
                                    else if (strNone.ToUpper() == "UTS_Result".ToUpper())
                                    {
                                        vRemarkPName = "UTS_Remark";
                                    }
                                    else if (strNone.ToUpper() == "CRYSTAL".ToUpper())
                                    {
                                        vRemarkPName = "CRYSTAL_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "CAST".ToUpper())
                                    {
                                        vRemarkPName = "CAST_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "BACTERIA".ToUpper())
                                    {
                                        vRemarkPName = "BACTERIA_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "TRICHONOMAS".ToUpper())
                                    {
                                        vRemarkPName = "TRICHONOMAS_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "AMORPHOUSMATERIAL".ToUpper())
                                    {
                                        vRemarkPName = "AMORPHOUSMATERIAL_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "OCCULTBLOOD".ToUpper())
                                    {
                                        vRemarkPName = "OCCULTBLOOD_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "REDUCINGSUBSTANCE".ToUpper())
                                    {
                                        vRemarkPName = "REDUCINGSUBSTANCE_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "STOOL_PUSCELLS".ToUpper())
                                    {
                                        vRemarkPName = "STOOL_PUSCELLS_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "STOOL_REDBLOODCELLS".ToUpper())
                                    {
                                        vRemarkPName = "STOOL_REDBLOODCELLS_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "STOOL_EPITHELIALCELLS".ToUpper())
                                    {
                                        vRemarkPName = "STOOL_EPITHELIALCELLS_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "MACROPHAGE".ToUpper())
                                    {
                                        vRemarkPName = "MACROPHAGE_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "FATDROPLETS".ToUpper())
                                    {
                                        vRemarkPName = "FATDROPLETS_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "VEGETABLES".ToUpper())
                                    {
                                        vRemarkPName = "VEGETABLES_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "TROPHOZOITES".ToUpper())
                                    {
                                        vRemarkPName = "TROPHOZOITES_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "CYST".ToUpper())
                                    {
                                        vRemarkPName = "CYST_REMARK";
                                    }
                                    else if (strNone.ToUpper() == "OVA".ToUpper())
                                    {
                                        vRemarkPName = "OVA_REMARK";
                                    }
                                    // The remark is empty when the sheet has no such column;
                                    // otherwise the cell text goes through ReplaceSpecialChar.
                                    string vRemark = ExcelDs.Tables[0].Columns.Contains(vRemarkPName) ? ReplaceSpecialChar(ExcelDs.Tables[0].Rows[i][vRemarkPName].ToString()) : "";

                                    // These three columns are single slots per sheet row, so each
                                    // matching area-9 parameter overwrites the previous one. With
                                    // ECG_Result and Xray_Result both present, the row keeps
                                    // whichever comes later in the parameter list. Unlike the
                                    // remark, the result is copied as plain text without
                                    // ReplaceSpecialChar.
                                    ExcelDs.Tables[0].Rows[i]["TestDetailId"] = dExamid;
                                    ExcelDs.Tables[0].Rows[i]["TestResult"] = ExcelDs.Tables[0].Rows[i][strNone].ToString();
                                    ExcelDs.Tables[0].Rows[i]["TestRemark"] = vRemark;


                                }
                                // Area 10 fills the general-exam slots instead. Only the two
                                // vision names have a remark-column mapping; any other name keeps
                                // an empty remark name.
                                if (vArea == 10 && ExcelDs.Tables[0].Columns.Contains(strNone))
                                {
                                    string vRemarkPName = string.Empty;
                                    if (strNone.ToUpper() == "NearVision".ToUpper())
                                    {
                                        vRemarkPName = "NearVision_Remark";
                                    }
                                    else if (strNone.ToUpper() == "DistantVision".ToUpper())
                                    {
                                        vRemarkPName = "DistantVision_Remark";
                                    }
                                    // General-exam rows take TestParameterId, whereas area 9 uses
                                    // TestDetailId.
                                    var dExamid = Int32.Parse(dsArea.Tables[0].Rows[j]["TestParameterId"].ToString());
                                    var generalResult = "";
                                    var generalRemark = "";
                                    if (!ExcelDs.Tables[0].Columns.Contains(strNone))
                                    {
                                        generalResult = "";
                                    }
                                    else
                                    {
                                        generalResult = ReplaceSpecialChar(ExcelDs.Tables[0].Rows[i][strNone].ToString());
                                    }
                                    if (!ExcelDs.Tables[0].Columns.Contains(vRemarkPName))
                                    {
                                        generalRemark = "";
                                    }
                                    else
                                    {
                                        generalRemark = ReplaceSpecialChar(ExcelDs.Tables[0].Rows[i][vRemarkPName].ToString());
                                    }
                                    // Like the area-9 columns, these are overwritten for every
                                    // area-10 parameter whose sheet column exists. A parameter
                                    // with no column leaves the earlier values here.
                                    ExcelDs.Tables[0].Rows[i]["ParameterId"] = dExamid;
                                    ExcelDs.Tables[0].Rows[i]["GeneralResult"] = generalResult;
                                    ExcelDs.Tables[0].Rows[i]["GeneralRemark"] = generalRemark;

                                }
                            }
                        }
                    }

                    // Projects the reshaped sheet into one table per column list. Passing false
                    // keeps every row, duplicates included, and the columns appear in the array's
                    // order. This works because every listed name was guaranteed to exist earlier.
                    dtArea = new DataView(ExcelDs.Tables[0]).ToTable(false, mDA);

                    dtPhyExamination = new DataView(ExcelDs.Tables[0]).ToTable(false, arPE);
                    dtSummary = new DataView(ExcelDs.Tables[0]).ToTable(false, arSummary);
                    dtSocialHistory = new DataView(ExcelDs.Tables[0]).ToTable(false, arSocial);
                    dtdisease = new DataView(ExcelDs.Tables[0]).ToTable(false, arSelf);
                    dtpasthistory = new DataView(ExcelDs.Tables[0]).ToTable(false, arPast);
                    dtother = new DataView(ExcelDs.Tables[0]).ToTable(false, arOther);
                    dtGeneralExam = new DataView(ExcelDs.Tables[0]).ToTable(false, arGExam);
                    dtLungFunction = new DataView(ExcelDs.Tables[0]).ToTable(false, arColumnLungFunction);
                    dtAudioMetery = new DataView(ExcelDs.Tables[0]).ToTable(false, arColumnAudioMetery);
                }

                // Runs for both branches, so a missing session sheet still makes this call, only
                // with the ten empty tables. The current user's id is passed along with the
                // tables, the type id and the client string.
                DataSet dsResult = await IEObject.ImportExaminationDatatable(dtArea,
                    dtPhyExamination,
                    dtdisease,
                    dtSocialHistory,
                    dtpasthistory, dtSummary, dtother, ExaminationTypeId, strValue, dtGeneralExam,
                    SecuritySession.UserProfile.UserId, dtLungFunction,
                    dtAudioMetery);
                // An audit entry is written only for a non-zero user id, and only after the import
                // call has returned.
                if (SecuritySession.UserProfile.UserId != 0)
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20379, "Import", 0, "", 3, 2023);
                // When Common.CheckDsIsNull(dsResult) is true, the e_Message of every row in the
                // first result table is joined with no separator, so "A." and "B." become "A.B.".
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsResult))
                {
                    string messageOutput = string.Empty;
                    for (int i = 0; i < dsResult.Tables[0].Rows.Count; i++)
                    {
                        messageOutput = messageOutput + dsResult.Tables[0].Rows[i]["e_Message"].ToString();
                    }

                    // Appended rather than assigned, so any text already in sResult stays in front
                    // of the import messages.
                    sResult = sResult + messageOutput;

                }
                // A null result set replaces everything collected so far with the generic error
                // text.
                if (dsResult == null)
                {
                    sResult = "Some Error Occurred";
                }
                dsResult = null;
            }
            catch (Exception ex)
            {
                // Any exception inside the try, including bad Area values, missing session data or
                // an import failure, is logged with Serilog, and the client gets only the generic
                // text.
                Serilog.Log.Error(ex, ex.Message);
                sResult = "Some Error Occurred";
            }
            // Reached on both the success and the caught-error paths, but not when the parsing
            // before the try throws.
            isHidden = false;

            // The result is serialized as a plain JSON string rather than an object.
            return new JsonResult(sResult);
        }
    }
}
