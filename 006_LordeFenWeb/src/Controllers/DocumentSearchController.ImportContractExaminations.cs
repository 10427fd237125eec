/*
 * Imports one contract-examination sheet: each sheet row is turned into XML fragments, and all of
 * them are passed to a single import call. The request body supplies organisation, user and
 * job-profile values that apply to every row. Session key "dtExaminationAll" holds the sheet rows,
 * and "dtTable" holds parameter definitions whose Area value decides which section an extra sheet
 * column goes into. Fourteen StringBuilders each collect one XML document, and the escaped Code of
 * the sheet row links them across sections. The e_Message rows from the import, or a fixed
 * message, are serialized, encrypted and returned.
 */
using System;
using System.Data;
using System.Text;
using Autofac;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Microsoft.AspNetCore.Http;
using System.Linq;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System.IO;
using System.Security;
using static LordeFen.Core.Common.Common;
using System.Threading.Tasks;
using Path = System.IO.Path;
using Serilog;
using Microsoft.AspNetCore.Authorization;
using LordeFen.SessionHelper;
using LordeFen.Portal.Portal.Entity;
using LordeFen;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class DocumentSearchController : ControllerBase
    {
        /// <summary>
        /// Reads the whole request body as JSON, builds the section documents from session data,
        /// then awaits one import call. Every exception inside the try is logged and reported as
        /// "Some Error Occurred". That covers a missing required sheet column, a non-numeric Area,
        /// TestDetailId or TestParameterId, and a body of literal null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ImportContractExaminations()
        {
            // Passed unchanged to the import call, together with str below; this method changes
            // neither of them.
            int ExaminationTypeId = 2;
            string str = "1,";
            // Outcome text returned to the caller. It stays empty until a session miss, the
            // import's messages, an error, or the final "Done" fills it.
            string strRes = "";
            try
            {
                // The using block disposes the reader, and with it the request body stream, when
                // it ends. The body is read once, in full, before any parsing.
                using (var sr = new StreamReader(Request.Body))
                {
                    var saveFromBody = await sr.ReadToEndAsync();
                    string BodyData = saveFromBody;
                    // A body of literal null deserializes to null, so reading OrgId on the next
                    // line throws and the catch below reports the generic error.
                    var travelAuthorizationEntity = JsonConvert.DeserializeObject<DocumentSearchEntity>(BodyData.ToString());
                    int OrgId1 = travelAuthorizationEntity.OrgId;
                    string qs = travelAuthorizationEntity.LocationId;
                    // The request values read here are written unchanged into every EmployeeJob
                    // element. All sheet rows therefore share one designation, department, type,
                    // company, group, grade, subtype and store location.
                    string storeLocationId = travelAuthorizationEntity.StoreLocationId;
                    string empDesignationId = travelAuthorizationEntity.EmployeeDesignationId;
                    string empDepartmentId = travelAuthorizationEntity.DepartmentId;
                    string empLocationId = travelAuthorizationEntity.EmployeeLocationId;
                    string empTypeId = travelAuthorizationEntity.EmployeeTypeId;
                    string empCompanyId = travelAuthorizationEntity.EmployeeCompanyId;
                    string empGroupId = travelAuthorizationEntity.EmployeeGroupId;
                    string empGradeId = travelAuthorizationEntity.GradeId;
                    string empSubTypeId = travelAuthorizationEntity.EmployeeSubTypeId;
                    // Written into every EmployeePersonal element; this value comes from the
                    // request, not from the sheet.
                    string EmployeeId = travelAuthorizationEntity.EmployeeId;
                    // Passed to the import call as its user argument; no XML element carries it.
                    long UserID = travelAuthorizationEntity.UserId;
                    // Each of these strings receives the final text of one builder after all rows
                    // are processed, and together they are the XML arguments of the import call.
                    string Employees = "";
                    string EmployeePersonals = "";
                    string EmployeeJobs = "";
                    string EmployeeCommunications = "";
                    string Examinations = "";
                    string Vitals = "";
                    string Diseases = "";
                    string Habits = "";
                    string Historys = "";
                    string Diagnosis = "";
                    string Tests = "";
                    string Clinics = "";
                    string Pulmonarys = "";
                    string EmployeeClinics = "";
                    // One builder per section. Every builder except strTestRow and strClinics gets
                    // exactly one self-closing element per sheet row. Those two get one child
                    // element for each matching parameter of each row instead.
                    StringBuilder strEmpRow = new StringBuilder();
                    StringBuilder strEmpPersonalRow = new StringBuilder();
                    StringBuilder strEmpJobRow = new StringBuilder();
                    StringBuilder strEmpCommunicationRow = new StringBuilder();
                    StringBuilder strExaminationRow = new StringBuilder();
                    StringBuilder strVitalRow = new StringBuilder();
                    StringBuilder strDiseaseRow = new StringBuilder();
                    StringBuilder strHabitRow = new StringBuilder();
                    StringBuilder strHistoryRow = new StringBuilder();
                    StringBuilder strDiagnosisRow = new StringBuilder();
                    StringBuilder strTestRow = new StringBuilder();
                    StringBuilder strClinics = new StringBuilder();
                    StringBuilder strPulmonary = new StringBuilder();
                    StringBuilder strAudio = new StringBuilder();
                    // The sheet must already be in session state. When it is absent, only the
                    // message is set: no opening root tags and no rows are written, and execution
                    // continues below.
                    if (HttpContext.Session.GetObject<object>("dtExaminationAll") == null)
                    {
                        strRes = "File not exists, Please import file again";
                    }
                    else
                    {
                        DataSet selectedROWS = new DataSet();
                        DataSet dataType = new DataSet();
                        object dtExaminationAll = HttpContext.Session.GetObject<object>("dtExaminationAll");
                        // The session value is JSON text, so it is turned back into a DataTable
                        // through its string form. Wrapping the table in a DataSet lets the rest
                        // of the method reach it as Tables[0].
                        DataTable dataTable = (DataTable)JsonConvert.DeserializeObject(dtExaminationAll.ToString(), typeof(DataTable));
                        selectedROWS.Tables.Add(dataTable);
                        object dtTable = HttpContext.Session.GetObject<object>("dtTable");
                        // The parameter table must have ParameterName, Area, TestDetailId and
                        // TestParameterId columns, because the inner loop below reads them for
                        // each definition.
                        DataTable dataTable1 = (DataTable)JsonConvert.DeserializeObject(dtTable.ToString(), typeof(DataTable));
                        dataType.Tables.Add(dataTable1);
                        // Columns checked through dc are optional and fall back to empty text.
                        // Columns read directly are required: Code, EmployeeName, GenderId,
                        // ContractorId, ProcessId, LocationId, MainLocationId, SetupId, NatureId,
                        // MedicalId, TargetGroupId, ColorVisionId, Examination_Date,
                        // LeftAcRemarkId and RightAcRemarkId. If any of these is missing, the
                        // DataRow indexer throws into the catch.
                        DataColumnCollection dc = selectedROWS.Tables[0].Columns;

                        // Root tags open here, and the matching closing tags are appended after
                        // the if/else. Test children go under Tests, and Clinic children go under
                        // a root named General.
                        strEmpRow.Append("<Employees>");
                        strEmpPersonalRow.Append("<EmployeesPersonals>");
                        strEmpJobRow.Append("<EmployeesJobs>");
                        strEmpCommunicationRow.Append("<EmployeesCommunications>");
                        strExaminationRow.Append("<Examinations>");
                        strVitalRow.Append("<Vitals>");
                        strDiseaseRow.Append("<Diseases>");
                        strHabitRow.Append("<Habits>");
                        strHistoryRow.Append("<Historys>");
                        strDiagnosisRow.Append("<Diagnosiss>");
                        strTestRow.Append("<Tests>");
                        strClinics.Append("<General>");
                        strPulmonary.Append("<Pulmonarys>");
                        // strAudio uses the same Examinations root and Examination element names
                        // as strExaminationRow, but it is a separate document, passed to the
                        // import as EmployeeClinics.
                        strAudio.Append("<Examinations>");
                        // Each sheet row becomes one element in every per-row section. The
                        // elements are opened here and all closed together after the parameter
                        // loop, so attributes can be added to any of them in any order until then.
                        for (int i = 0; i < selectedROWS.Tables[0].Rows.Count; i++)
                        {
                            // The four audiogram strings are reset for each row, so one row's
                            // readings never carry into the next.
                            string AudioLeftACIds = "";
                            string AudioRightACIds = "";
                            string AudioLeftBCIds = "";
                            string AudioRightBCIds = "";
                            strEmpRow.Append("<Employee");
                            strEmpPersonalRow.Append("<EmployeePersonal");
                            strEmpJobRow.Append("<EmployeeJob");
                            strEmpCommunicationRow.Append("<EmployeeCommunication");
                            strExaminationRow.Append("<Examination");
                            strVitalRow.Append("<Vital");
                            strDiseaseRow.Append("<Disease");
                            strHabitRow.Append("<Habit");
                            strHistoryRow.Append("<History");
                            strDiagnosisRow.Append("<Diagnosis");
                            strPulmonary.Append("<Pulmonary");
                            strAudio.Append("<Examination");
                            // The escaped Code is the shared key. It is written into this row's
                            // element in every section and into each Test and Clinic child, which
                            // lets the import relate them.
                            string code2 = SecurityElement.Escape(selectedROWS.Tables[0].Rows[i]["Code"].ToString());
                            // ParticipantSourceId is the constant 0 for every imported employee.
                            strEmpRow.Append(" ParticipantSourceId='" + ((int)0).ToString() + "'");
                            strEmpRow.Append(" Code='" + code2 + "'");
                            string sourceCode1 = selectedROWS.Tables[0].Rows[i]["EmployeeName"].ToString();
                            strEmpRow.Append(" Name='" + SecurityElement.Escape(sourceCode1) + "'");

                            // FatherName is optional; a sheet without that column writes an empty
                            // attribute.
                            var Fathername = (dc.Contains("FatherName")) ? selectedROWS.Tables[0].Rows[i]["FatherName"].ToString() : "";
                            strEmpRow.Append(" FatherName='" + SecurityElement.Escape(Fathername) + "'");
                            strEmpRow.Append(" OrgId='" + OrgId1.ToString() + "'");
                            // The optional UIDNumber column feeds the UIDNumber attribute. The
                            // local is named Code, but it is unrelated to code2, the row key.
                            var Code = (dc.Contains("UIDNumber")) ? selectedROWS.Tables[0].Rows[i]["UIDNumber"].ToString() : "";
                            strEmpPersonalRow.Append(" UIDNumber='" + SecurityElement.Escape(Code) + "'");
                            strEmpPersonalRow.Append(" Code='" + code2 + "'");
                            var Gender = selectedROWS.Tables[0].Rows[i]["GenderId"].ToString();
                            // A GenderId of "0" is sent as "1", and any other text, including
                            // empty, passes through. For example, "0" becomes "1" and "2" stays
                            // "2".
                            strEmpPersonalRow.Append(" GenderId='" + SecurityElement.Escape((Gender == "0") ? "1" : Gender) + "'");

                            // Only the text before the first space is kept, so a value made of a
                            // date followed by a time keeps just the date text. An absent column
                            // or an empty cell stays empty.
                            string sDOB = (dc.Contains("DOB")) ? selectedROWS.Tables[0].Rows[i]["DOB"].ToString() : "";
                            if (!string.IsNullOrEmpty(sDOB))
                                sDOB = sDOB.Trim().Split(" ")[0];
                            strEmpPersonalRow.Append(" DateofBirth='" + SecurityElement.Escape(sDOB) + "'");
                            strEmpPersonalRow.Append(" OrgId='" + OrgId1.ToString() + "'");
                            // Every EmployeePersonal element gets the same EmployeeId taken from
                            // the request.
                            strEmpPersonalRow.Append(" EmployeeId='" + SecurityElement.Escape(EmployeeId) + "'");
                            var ContractorId = selectedROWS.Tables[0].Rows[i]["ContractorId"].ToString();
                            strEmpJobRow.Append(" ContractorId='" + SecurityElement.Escape(ContractorId) + "'");
                            strEmpJobRow.Append(" Code='" + code2 + "'");

                            // The same ProcessId cell is read here for the job's ProcessTypeId and
                            // again below for the examination's ProcessId.
                            var processTypeId = selectedROWS.Tables[0].Rows[i]["ProcessId"].ToString();
                            strEmpJobRow.Append(" ProcessTypeId='" + SecurityElement.Escape(processTypeId) + "'");
                            // The job element takes MainLocationId, while the examination element
                            // below takes LocationId from the same row.
                            var empLoc = selectedROWS.Tables[0].Rows[i]["LocationId"].ToString();
                            var empMainLoc = selectedROWS.Tables[0].Rows[i]["MainLocationId"].ToString();
                            strEmpJobRow.Append(" LocationId='" + SecurityElement.Escape(empMainLoc) + "'");
                            strEmpJobRow.Append(" OrgId='" + OrgId1.ToString() + "'");
                            strEmpJobRow.Append(" EmployeeDesignationId='" + SecurityElement.Escape(empDesignationId) + "'");

                            strEmpJobRow.Append(" DepartmentId='" + SecurityElement.Escape(empDepartmentId) + "'");
                            strEmpJobRow.Append(" EmployeeTypeId='" + SecurityElement.Escape(empTypeId) + "'");
                            strEmpJobRow.Append(" EmployeeCompanyId='" + SecurityElement.Escape(empCompanyId) + "'");
                            strEmpJobRow.Append(" EmployeeGroupId='" + SecurityElement.Escape(empGroupId) + "'");
                            strEmpJobRow.Append(" GradeId='" + SecurityElement.Escape(empGradeId) + "'");
                            strEmpJobRow.Append(" EmployeeSubTypeId='" + SecurityElement.Escape(empSubTypeId) + "'");
                            strEmpJobRow.Append(" StoreLocationId='" + SecurityElement.Escape(storeLocationId) + "'");
                            // The optional Address1 column becomes PresentStreetOne on the
                            // communication element, and the element is keyed by Code and OrgId
                            // like the others.
                            var PresentStreetOne = (dc.Contains("Address1")) ? selectedROWS.Tables[0].Rows[i]["Address1"].ToString() : "";
                            strEmpCommunicationRow.Append(" PresentStreetOne='" + SecurityElement.Escape(PresentStreetOne) + "'");
                            strEmpCommunicationRow.Append(" Code='" + code2 + "'");
                            strEmpCommunicationRow.Append(" OrgId='" + OrgId1.ToString() + "'");

                            // Every per-row section element carries the same Code, so the rows of
                            // all sections can be matched to each other.
                            strExaminationRow.Append(" Code='" + code2 + "'");
                            strVitalRow.Append(" Code='" + code2 + "'");
                            strDiseaseRow.Append(" Code='" + code2 + "'");
                            strHabitRow.Append(" Code='" + code2 + "'");
                            strHistoryRow.Append(" Code='" + code2 + "'");
                            strDiagnosisRow.Append(" Code='" + code2 + "'");
                            strPulmonary.Append(" Code='" + code2 + "'");
                            strAudio.Append(" Code='" + code2 + "'");

                            strExaminationRow.Append(" LocationId='" + SecurityElement.Escape(empLoc) + "'");
                            var SetupId = selectedROWS.Tables[0].Rows[i]["SetupId"].ToString();
                            strExaminationRow.Append(" SetupId='" + SecurityElement.Escape(SetupId) + "'");
                            var NatureId = selectedROWS.Tables[0].Rows[i]["NatureId"].ToString();
                            strExaminationRow.Append(" NatureId='" + SecurityElement.Escape(NatureId) + "'");
                            var MedicalId = selectedROWS.Tables[0].Rows[i]["MedicalId"].ToString();
                            strExaminationRow.Append(" MedicalId='" + SecurityElement.Escape(MedicalId) + "'");
                            var ProcessId = selectedROWS.Tables[0].Rows[i]["ProcessId"].ToString();
                            strExaminationRow.Append(" ProcessId='" + SecurityElement.Escape(ProcessId) + "'");
                            var TargetGroupId = selectedROWS.Tables[0].Rows[i]["TargetGroupId"].ToString();
                            strExaminationRow.Append(" TargetGroupId='" + SecurityElement.Escape(TargetGroupId) + "'");
                            var ColorVisionId = selectedROWS.Tables[0].Rows[i]["ColorVisionId"].ToString();
                            strExaminationRow.Append(" ColorVisionId='" + SecurityElement.Escape(ColorVisionId) + "'");
                            // Examination_Date is required and is trimmed the same way as DOB,
                            // keeping the text before the first space.
                            string sDate = selectedROWS.Tables[0].Rows[i]["Examination_Date"].ToString();
                            if (!string.IsNullOrEmpty(sDate))
                                sDate = sDate.Trim().Split(" ")[0];
                            strExaminationRow.Append(" Examination_Date='" + SecurityElement.Escape(sDate) + "'");
                            // Both remark ids belong to the strAudio element, not to the main
                            // examination element.
                            var LeftAcRemarkId = selectedROWS.Tables[0].Rows[i]["LeftAcRemarkId"].ToString();
                            strAudio.Append(" LeftAcRemarkId='" + SecurityElement.Escape(LeftAcRemarkId) + "'");
                            var RightAcRemarkId = selectedROWS.Tables[0].Rows[i]["RightAcRemarkId"].ToString();
                            strAudio.Append(" RightAcRemarkId='" + SecurityElement.Escape(RightAcRemarkId) + "'");

                            // By_Rule is optional; when its column is absent, the attribute is
                            // omitted entirely rather than written empty.
                            if (dc.Contains("By_Rule") == true)
                            { strAudio.Append(" By_Rule='" + SecurityElement.Escape(selectedROWS.Tables[0].Rows[i]["By_Rule"]?.ToString()) + "'"); }

                            // Each audiogram side collects one pair per column that is present, in
                            // fixed ascending frequency order: frequency, MAPSTATEPARAMKEYONE,
                            // cell value, MAPSTATEPARAMKEYTWO. For example, Left_ac250 = 20 and
                            // Left_ac500 = 25 give
                            // 250MAPSTATEPARAMKEYONE20MAPSTATEPARAMKEYTWO500MAPSTATEPARAMKEYONE25MAPSTATEPARAMKEYTWO.
                            // An absent column adds nothing, so a sheet with none of them yields
                            // an empty attribute. Single quotes in a cell are doubled.
                            if (dc.Contains("Left_ac250"))
                            { AudioLeftACIds += "250MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_ac250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_ac500"))
                            { AudioLeftACIds += "500MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_ac500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_ac1000"))
                            { AudioLeftACIds += "1000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_ac1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_ac2000"))
                            { AudioLeftACIds += "2000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_ac2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_ac3000"))
                            { AudioLeftACIds += "3000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_ac3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_ac4000"))
                            { AudioLeftACIds += "4000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_ac4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_ac6000"))
                            { AudioLeftACIds += "6000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_ac6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_ac8000"))
                            { AudioLeftACIds += "8000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_ac8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }



                            // The Right_ac columns build AudioRightACIds with the same frequency
                            // order and delimiters as the left side.
                            if (dc.Contains("Right_ac250"))
                            { AudioRightACIds += "250MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_ac250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_ac500"))
                            { AudioRightACIds += "500MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_ac500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_ac1000"))
                            { AudioRightACIds += "1000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_ac1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_ac2000"))
                            { AudioRightACIds += "2000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_ac2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_ac3000"))
                            { AudioRightACIds += "3000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_ac3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_ac4000"))
                            { AudioRightACIds += "4000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_ac4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_ac6000"))
                            { AudioRightACIds += "6000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_ac6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_ac8000"))
                            { AudioRightACIds += "8000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_ac8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }



                            // The Left_BC columns build AudioLeftBCIds in the same pattern.
                            if (dc.Contains("Left_BC250"))
                            { AudioLeftBCIds += "250MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_BC250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_BC500"))
                            { AudioLeftBCIds += "500MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_BC500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_BC1000"))
                            { AudioLeftBCIds += "1000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_BC1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_BC2000"))
                            { AudioLeftBCIds += "2000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_BC2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_BC3000"))
                            { AudioLeftBCIds += "3000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_BC3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_BC4000"))
                            { AudioLeftBCIds += "4000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_BC4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_BC6000"))
                            { AudioLeftBCIds += "6000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_BC6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Left_BC8000"))
                            { AudioLeftBCIds += "8000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Left_BC8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }



                            // The Right_BC columns build AudioRightBCIds in the same pattern.
                            if (dc.Contains("Right_BC250"))
                            { AudioRightBCIds += "250MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_BC250"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_BC500"))
                            { AudioRightBCIds += "500MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_BC500"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_BC1000"))
                            { AudioRightBCIds += "1000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_BC1000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_BC2000"))
                            { AudioRightBCIds += "2000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_BC2000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_BC3000"))
                            { AudioRightBCIds += "3000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_BC3000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_BC4000"))
                            { AudioRightBCIds += "4000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_BC4000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_BC6000"))
                            { AudioRightBCIds += "6000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_BC6000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }
                            if (dc.Contains("Right_BC8000"))
                            { AudioRightBCIds += "8000MAPSTATEPARAMKEYONE" + selectedROWS.Tables[0].Rows[i]["Right_BC8000"].ToString().Replace("'", "''") + "MAPSTATEPARAMKEYTWO"; }

                            // The four strings are inserted as built; doubling single quotes above
                            // is the only change made to their cell values.
                            strAudio.Append(" AudioLeftACIds='" + AudioLeftACIds + "'");
                            strAudio.Append(" AudioRightACIds='" + AudioRightACIds + "'");
                            strAudio.Append(" AudioLeftBCIds='" + AudioLeftBCIds + "'");
                            strAudio.Append(" AudioRightBCIds='" + AudioRightBCIds + "'");

                            // When the Doctor column exists, DoctorId is read as well and must
                            // also exist. Otherwise both attributes are written empty, so the
                            // examination element always carries both.
                            if (dc.Contains("Doctor"))
                            {
                                var Doctor = selectedROWS.Tables[0].Rows[i]["Doctor"].ToString();
                                var DoctorId = selectedROWS.Tables[0].Rows[i]["DoctorId"].ToString();
                                strExaminationRow.Append(" Doctor='" + SecurityElement.Escape(Doctor) + "'");
                                strExaminationRow.Append(" DoctorId='" + SecurityElement.Escape(DoctorId) + "'");
                            }
                            else
                            {
                                var Doctor = "";
                                var DoctorId = "";
                                strExaminationRow.Append(" Doctor='" + Doctor + "'");
                                strExaminationRow.Append(" DoctorId='" + DoctorId + "'");
                            }

                            // Pulmonary values are written only when a Height column exists and
                            // this row's Height is non-empty; otherwise the Pulmonary element
                            // carries just Code. When they are written, FVC, FEV1 and PEFR each
                            // appear, empty if their column is absent.
                            if (dc.Contains("Height") && selectedROWS.Tables[0].Rows[i]["Height"].ToString() != string.Empty)
                            {
                                if (dc.Contains("FVC"))
                                    strPulmonary.Append(" FVC='" + SecurityElement.Escape(selectedROWS.Tables[0].Rows[i]["FVC"].ToString()) + "'");
                                else
                                {
                                    var Value = "";
                                    strPulmonary.Append(" FVC='" + Value + "'");
                                }
                                if (dc.Contains("FEV1"))
                                    strPulmonary.Append(" FEV1='" + SecurityElement.Escape(selectedROWS.Tables[0].Rows[i]["FEV1"].ToString()) + "'");
                                else
                                {
                                    var Value = "";
                                    strPulmonary.Append(" FEV1='" + Value + "'");
                                }
                                if (dc.Contains("PEFR"))
                                    strPulmonary.Append(" PEFR='" + SecurityElement.Escape(selectedROWS.Tables[0].Rows[i]["PEFR"].ToString()) + "'");
                                else
                                {
                                    var Value = "";
                                    strPulmonary.Append(" PEFR='" + Value + "'");
                                }
                            }
                            // The parameter table drives the rest of the row: each definition's
                            // Area picks the section, and its ParameterName picks the sheet
                            // column. Area 2 goes to Vitals, 3 to Habits, 4 to Diseases, 5 to
                            // History, 6 to Diagnosis, 9 to Tests and 10 to Clinics. Any other
                            // Area of 2 or more writes nothing.
                            for (int j = 0; j < dataType.Tables[0].Rows.Count; j++)
                            {
                                string strData = "";
                                string Key = dataType.Tables[0].Rows[j]["ParameterName"].ToString();
                                // int.Parse throws on an empty or non-numeric Area, which aborts
                                // the whole import through the catch.
                                int Area = int.Parse(dataType.Tables[0].Rows[j]["Area"].ToString());
                                // Names containing _Remark are skipped because each remark is read
                                // alongside its result key. Definitions with an Area below 2 are
                                // skipped as well.
                                if (!Key.Contains("_Remark") && Area >= 2)
                                {
                                    // For Areas 2 to 6, the ParameterName becomes an attribute
                                    // name as it is, so it must be a valid XML name and must not
                                    // repeat within one area. A column missing from the sheet
                                    // still writes the attribute, with empty text.
                                    if (Area == 2)
                                    {
                                        if (!dc.Contains(Key))
                                            strData = "";
                                        else
                                            strData = selectedROWS.Tables[0].Rows[i][Key].ToString();
                                        strVitalRow.Append(" " + Key + "='" + ReplaceSpecialChar(strData) + "'");
                                    }

                                    if (Area == 3)
                                    {
                                        if (!dc.Contains(Key))
                                            strData = "";
                                        else
                                            strData = selectedROWS.Tables[0].Rows[i][Key].ToString();
                                        strHabitRow.Append(" " + Key + "='" + ReplaceSpecialChar(strData) + "'");
                                    }

                                    if (Area == 4)
                                    {
                                        if (!dc.Contains(Key))
                                            strData = "";
                                        else
                                            strData = selectedROWS.Tables[0].Rows[i][Key].ToString();
                                        strDiseaseRow.Append(" " + Key + "='" + ReplaceSpecialChar(strData) + "'");
                                    }

                                    if (Area == 5)
                                    {
                                        if (!dc.Contains(Key))
                                            strData = "";
                                        else
                                            strData = selectedROWS.Tables[0].Rows[i][Key].ToString();
                                        strHistoryRow.Append(" " + Key + "='" + ReplaceSpecialChar(strData) + "'");
                                    }

                                    if (Area == 6)
                                    {
                                        if (!dc.Contains(Key))
                                            strData = "";
                                        else
                                            strData = selectedROWS.Tables[0].Rows[i][Key].ToString();
                                        // Diagnosis values go through SecurityElement.Escape,
                                        // while the Vital, Habit, Disease and History values go
                                        // through ReplaceSpecialChar.
                                        strDiagnosisRow.Append(" " + Key + "='" + SecurityElement.Escape(strData) + "'");
                                    }

                                    if (Area == 9)
                                    {
                                        // A Test child is written only when the sheet has the
                                        // column; without it, the parameter is dropped for every
                                        // row.
                                        if (dc.Contains(Key))
                                        {
                                            // RefId starts from this definition's TestDetailId. It
                                            // is then replaced by item 9 of the first definition
                                            // row whose ParameterName equals Key, so when names
                                            // repeat, the first row's value wins. Both parses
                                            // throw on non-numeric text.
                                            int RefId = int.Parse(dataType.Tables[0].Rows[j]["TestDetailId"].ToString());
                                            var Res = dataType.Tables[0].Select("ParameterName = '" + Key + "'");
                                            if (Res.Length > 0)
                                            {
                                                RefId = int.Parse(Res[0].ItemArray[9].ToString());
                                            }

                                            // Result keys are matched to their remark column names
                                            // without regard to case, and a key not in this list
                                            // leaves RemarkTag empty. The names follow no single
                                            // pattern: HIVResult maps to HIV_Remark, and CRYSTAL
                                            // maps to CRYSTAL_REMARK.
                                            string RemarkTag = string.Empty;
                                            if (Key.ToUpper() == "ECG_Result".ToUpper())
                                            {
                                                RemarkTag = "ECG_Remark";
                                            }
                                            else if (Key.ToUpper() == "ECHO_Result".ToUpper())
                                            {
                                                RemarkTag = "ECHO_Remark";
                                            }
                                            else if (Key.ToUpper() == "TMT_Result".ToUpper())
                                            {
                                                RemarkTag = "TMT_Remark";
                                            }
                                            else if (Key.ToUpper() == "Sonography_Result".ToUpper())
                                            {
                                                RemarkTag = "Sonography_Remark";
                                            }
                                            else if (Key.ToUpper() == "Xray_Result".ToUpper())
                                            {
                                                RemarkTag = "Xray_Remark";
                                            }
                                            else if (Key.ToUpper() == "HIVResult".ToUpper())
                                            {
                                                RemarkTag = "HIV_Remark";
                                            }
                                            else if (Key.ToUpper() == "VDRL_Result".ToUpper())
                                            {
                                                RemarkTag = "VDRL_Remark";
                                            }
                                            else if (Key.ToUpper() == "WIDAL_Result".ToUpper())
                                            {
                                                RemarkTag = "WIDAL_Remark";
                                            }
                                            else if (Key.ToUpper() == "Angiography_Result".ToUpper())
                                            {
                                                RemarkTag = "Angiography_Remark";
                                            }
                                            else if (Key.ToUpper() == "Mammography_Result".ToUpper())
                                            {
                                                RemarkTag = "Mammography_Remark";
                                            }
                                            else if (Key.ToUpper() == "SMEARSTUDY".ToUpper())
                                            {
                                                RemarkTag = "SMEARSTUDY_Remark";
                                            }
                                            else if (Key.ToUpper() == "UTS_Result".ToUpper())
                                            {
                                                RemarkTag = "UTS_Remark";
                                            }
                                            else if (Key.ToUpper() == "CRYSTAL".ToUpper())
                                            {
                                                RemarkTag = "CRYSTAL_REMARK";
                                            }
                                            else if (Key.ToUpper() == "CAST".ToUpper())
                                            {
                                                RemarkTag = "CAST_REMARK";
                                            }
                                            else if (Key.ToUpper() == "BACTERIA".ToUpper())
                                            {
                                                RemarkTag = "BACTERIA_REMARK";
                                            }
                                            else if (Key.ToUpper() == "TRICHONOMAS".ToUpper())
                                            {
                                                RemarkTag = "TRICHONOMAS_REMARK";
                                            }
                                            else if (Key.ToUpper() == "AMORPHOUSMATERIAL".ToUpper())
                                            {
                                                RemarkTag = "AMORPHOUSMATERIAL_REMARK";
                                            }
                                            else if (Key.ToUpper() == "OCCULTBLOOD".ToUpper())
                                            {
                                                RemarkTag = "OCCULTBLOOD_REMARK";
                                            }
                                            else if (Key.ToUpper() == "REDUCINGSUBSTANCE".ToUpper())
                                            {
                                                RemarkTag = "REDUCINGSUBSTANCE_REMARK";
                                            }
                                            else if (Key.ToUpper() == "STOOL_PUSCELLS".ToUpper())
                                            {
                                                RemarkTag = "STOOL_PUSCELLS_REMARK";
                                            }
                                            else if (Key.ToUpper() == "STOOL_REDBLOODCELLS".ToUpper())
                                            {
                                                RemarkTag = "STOOL_REDBLOODCELLS_REMARK";
                                            }
                                            else if (Key.ToUpper() == "STOOL_EPITHELIALCELLS".ToUpper())
                                            {
                                                RemarkTag = "STOOL_EPITHELIALCELLS_REMARK";
                                            }
                                            else if (Key.ToUpper() == "MACROPHAGE".ToUpper())
                                            {
                                                RemarkTag = "MACROPHAGE_REMARK";
                                            }
                                            else if (Key.ToUpper() == "FATDROPLETS".ToUpper())
                                            {
                                                RemarkTag = "FATDROPLETS_REMARK";
                                            }
                                            else if (Key.ToUpper() == "VEGETABLES".ToUpper())
                                            {
                                                RemarkTag = "VEGETABLES_REMARK";
                                            }
                                            else if (Key.ToUpper() == "TROPHOZOITES".ToUpper())
                                            {
                                                RemarkTag = "TROPHOZOITES_REMARK";
                                            }
                                            else if (Key.ToUpper() == "CYST".ToUpper())
                                            {
                                                RemarkTag = "CYST_REMARK";
                                            }
                                            else if (Key.ToUpper() == "OVA".ToUpper())
                                            {
                                                RemarkTag = "OVA_REMARK";
                                            }
                                            // A missing remark column gives an empty Remark; a
                                            // present one goes through ReplaceSpecialChar.
                                            var RemarkValue = (!dc.Contains(RemarkTag)) ? ""
                                                : ReplaceSpecialChar(selectedROWS.Tables[0].Rows[i][RemarkTag].ToString());
                                            // Each Test child carries Code, the resolved
                                            // TestDetailId, the result and the remark. It is
                                            // self-closed at once, so one sheet row can add
                                            // several Test children.
                                            strTestRow.Append("<Test");
                                            strTestRow.Append(" Code='" + code2 + "'");
                                            strTestRow.Append(" TestDetailId='" + RefId.ToString() + "' Result='" + ReplaceSpecialChar(selectedROWS.Tables[0].Rows[i][Key].ToString()) + "' Remark='" + RemarkValue + "'");
                                            strTestRow.Append(" />");
                                        }
                                    }
                                    // Unlike Area 9, a Clinic child is written for every Area 10
                                    // parameter, even when the sheet lacks the column, with empty
                                    // Result and Remark.
                                    if (Area == 10)
                                    {
                                        strClinics.Append("<Clinic");
                                        strClinics.Append(" Code='" + code2 + "'");
                                        // Only NearVision, DistantVision, LeftEye and RightEye,
                                        // matched without regard to case, get a remark column;
                                        // other Area 10 keys leave RemarkTag empty.
                                        string RemarkTag = string.Empty;
                                        if (Key.ToUpper() == "NearVision".ToUpper())
                                        {
                                            RemarkTag = "NearVision_Remark";
                                        }
                                        else if (Key.ToUpper() == "DistantVision".ToUpper())
                                        {
                                            RemarkTag = "DistantVision_Remark";
                                        }
                                        else if (Key.ToUpper() == "LeftEye".ToUpper())
                                        {
                                            RemarkTag = "LeftEye_Remark";
                                        }
                                        else if (Key.ToUpper() == "RightEye".ToUpper())
                                        {
                                            RemarkTag = "RightEye_Remark";
                                        }
                                        // Clinic children are keyed by TestParameterId rather than
                                        // TestDetailId; int.Parse throws on non-numeric text.
                                        var RefId1 = int.Parse(dataType.Tables[0].Rows[j]["TestParameterId"].ToString());
                                        var Result = "";
                                        var Remark = "";
                                        if (!dc.Contains(Key))
                                            Result = "";
                                        else
                                            Result = ReplaceSpecialChar(selectedROWS.Tables[0].Rows[i][Key].ToString());

                                        if (!dc.Contains(RemarkTag))
                                            Remark = "";
                                        else
                                            Remark = ReplaceSpecialChar(selectedROWS.Tables[0].Rows[i][RemarkTag].ToString());



                                        strClinics.Append(" ParameterId='" + RefId1.ToString() + "' Result='" + Result + "' Remark='" + Remark + "'");
                                        strClinics.Append(" />");
                                    }
                                }
                            }

                            // Vital_Remark is appended after the parameter loop, which skipped
                            // every _Remark name, so it cannot appear twice on the Vital element.
                            var Vital_Remark = (dc.Contains("Vital_Remark")) ? ReplaceSpecialChar(selectedROWS.Tables[0].Rows[i]["Vital_Remark"].ToString()) : "";
                            strVitalRow.Append(" Vital_Remark='" + Vital_Remark + "'");
                            // Closing every per-row element here keeps each section at one element
                            // per sheet row; the Test and Clinic children were already closed as
                            // they were written.
                            strExaminationRow.Append(" />");
                            strEmpRow.Append(" />");
                            strEmpPersonalRow.Append(" />");
                            strEmpJobRow.Append(" />");
                            strEmpCommunicationRow.Append(" />");
                            strVitalRow.Append(" />");
                            strDiseaseRow.Append(" />");
                            strHabitRow.Append(" />");
                            strHistoryRow.Append(" />");
                            strDiagnosisRow.Append(" />");
                            strPulmonary.Append(" />");
                            strAudio.Append(" />");
                        }
                    }
                    // These closing tags are appended on both branches of the session check, after
                    // the row loop has finished.
                    strExaminationRow.Append("</Examinations>");
                    strEmpRow.Append("</Employees>");
                    strEmpPersonalRow.Append("</EmployeesPersonals>");
                    strEmpJobRow.Append("</EmployeesJobs>");
                    strEmpCommunicationRow.Append("</EmployeesCommunications>");
                    strVitalRow.Append("</Vitals>");
                    strDiseaseRow.Append("</Diseases>");
                    strHabitRow.Append("</Habits>");
                    strHistoryRow.Append("</Historys>");
                    strDiagnosisRow.Append("</Diagnosiss>");
                    strTestRow.Append("</Tests>");
                    strClinics.Append("</General>");
                    strPulmonary.Append("</Pulmonarys>");
                    strAudio.Append("</Examinations>");
                    // Each builder's text is taken only once every row and every closing tag is in
                    // place.
                    Examinations = strExaminationRow.ToString();
                    Employees = strEmpRow.ToString();
                    EmployeePersonals = strEmpPersonalRow.ToString();
                    EmployeeJobs = strEmpJobRow.ToString();
                    EmployeeCommunications = strEmpCommunicationRow.ToString();
                    Vitals = strVitalRow.ToString();
                    Diseases = strDiseaseRow.ToString();
                    Habits = strHabitRow.ToString();
                    Historys = strHistoryRow.ToString();
                    Diagnosis = strDiagnosisRow.ToString();
                    Tests = strTestRow.ToString();
                    Clinics = strClinics.ToString();
                    Pulmonarys = strPulmonary.ToString();
                    EmployeeClinics = strAudio.ToString();
                    // All fourteen XML strings, plus ExaminationTypeId, str and UserID, are passed
                    // to the import in this positional order. Most arguments are strings, so
                    // swapping two of them compiles without any error.
                    DataSet ds = await IEObject.ImportContractExaminationDatas(Examinations, Vitals,
                          Diseases, Habits, Historys, Diagnosis, Tests, ExaminationTypeId, str, Clinics, UserID, Pulmonarys, EmployeeClinics, Employees, EmployeeJobs, EmployeePersonals, EmployeeCommunications);
                    // When Common.CheckDsIsNull accepts the result, every e_Message in the first
                    // table is added in row order, with no separator, after any text already in
                    // strRes.
                    if (Common.CheckDsIsNull(ds))
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            strRes += ds.Tables[0].Rows[i]["e_Message"].ToString();
                        }
                    }
                    // A null result set replaces any earlier text with the generic error message.
                    if (ds == null)
                    {
                        strRes = "Some Error Occurred";
                    }
                    // When no message came from any source, the outcome is reported as "Done".
                    if (strRes == "")
                    {
                        strRes = "Done";
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged through Serilog, and its message replaces whatever text
                // strRes held before.
                Log.Error(ex, ex.Message);
                strRes = "Some Error Occurred";
            }
            // strRes is non-empty on every path by this point, so StatusCode is 1 and
            // StatusMessage is "Success". The outcome text reaches the caller only through Data,
            // serialized to a JSON string and passed to EncryptAPIData_unicode.
            return new CommonDataOut
            {
                Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(strRes)),
                StatusCode = (strRes != "") ? 1 : 0,
                StatusMessage = (strRes != "") ? "Success" : strRes,
            };
        }
    }
}
