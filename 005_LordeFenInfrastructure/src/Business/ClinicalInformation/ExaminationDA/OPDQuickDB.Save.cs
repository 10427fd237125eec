/*
 * Saves an outpatient examination from one screen submit: it validates prescription quantities and
 * form fields, creates or updates the examination row, then saves all its detail sections and
 * links. Form values arrive as a string-keyed dictionary, and most keys are read with the indexer,
 * so a missing key throws. Prescriptions are turned into one XML document. The section strings use
 * the placeholder $EXAMINATIONID$, which is filled with the saved id before they are saved. The
 * result is a status object plus the examination. On success its Data holds an encrypted JSON list
 * of name/value flags that tell the caller what to do next.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using SendGrid.Helpers.Mail;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http.Headers;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {
        /// <summary>
        /// Turns any value into text that can sit inside a quoted XML attribute.
        /// SecurityElement.Escape replaces &lt;, &gt;, &amp;, " and ', which matters because every
        /// attribute below is written in single quotes. The ?? fallback turns a null result into an
        /// empty string, so the builder never appends null.
        /// </summary>
        private static string XmlAttributeValue(object value)
        {
            return SecurityElement.Escape(Convert.ToString(value)) ?? string.Empty;
        }

        /// <summary>
        /// Runs the whole save in a fixed order: quantity check, field validation, the blood-group
        /// step, creating the examination, building the prescription XML, saving the details, then
        /// the follow-up links and alerts. Each failure returns StatusCode -1 with a message.
        /// Exceptions are logged and rethrown, not turned into a status.
        /// </summary>
        public async Task<Tuple<CommonDataOut, Examination>> SaveBtnClicked(List<Prescription> Prescriptions, Dictionary<string, Object> keyValuePairs, Examination Examination)
        {

            // Used only as the out target of the TryParse for IsSaveAndNew.
            bool isFirstRequestToken;
            CommonDataOut commonDataOut = new CommonDataOut();
            // Collects the name/value pairs sent back to the caller. They are serialized in the
            // order they were added, as Item1/Item2 objects, and only on a successful save.
            List<Tuple<string, object>> Tuple = new List<Tuple<string, object>>();
            // Null arguments become empty instances, so later code never dereferences null. An
            // empty dictionary still fails at the first required key.
            if (Prescriptions == null)
            {
                Prescriptions = new List<Prescription>();
            }
            if (keyValuePairs == null)
            {
                keyValuePairs = new Dictionary<string, Object>();
            }
            if (Examination == null)
            {
                Examination = new Examination();
            }
            try
            {

                // Item2 of the result is the pass flag and Item1 the message shown when it fails.
                // Nothing else runs until this passes.
                var results = await ValidateQuantity(Prescriptions);
                if (results.Item2)
                {
                    // From here on, each key read with the indexer is required. A missing key
                    // throws KeyNotFoundException, which the catch below logs and rethrows.
                    int drpFitUnFit = Convert.ToInt32(keyValuePairs["drpFitUnFit"]);
                    string drpFitUnFitText = Convert.ToString(keyValuePairs["drpFitUnFitText"]);


                    int CauseId = Convert.ToInt32(keyValuePairs["CauseId"]);
                    long AppointmentId = Convert.ToInt64(keyValuePairs["AppointmentId"]);
                    long VisitingAppointmentId = Convert.ToInt64(keyValuePairs["VisitingAppointmentId"]);
                    long RegistrationId = Convert.ToInt64(keyValuePairs["RegistrationId"]);
                    long EmployeeId = Convert.ToInt64(keyValuePairs["EmployeeId"]);
                    long AccidentId = Convert.ToInt64(keyValuePairs["AccidentId"]);
                    string hdnFitnessDate = keyValuePairs["hdnFitnessDate"].ToString();
                    string hdnSpecificationRemark = keyValuePairs["hdnSpecificationRemark"].ToString();
                    string lblUnit = keyValuePairs["lblUnit"].ToString();
                    string Vitals = keyValuePairs["Vitals"].ToString();
                    string Appointments = keyValuePairs["Appointments"].ToString();
                    string Disese = keyValuePairs["Disese"].ToString();
                    string DiseaseDetails = keyValuePairs["DiseaseDetails"].ToString();
                    string Prescription = keyValuePairs["Prescription"].ToString();
                    string Complaint = keyValuePairs["Complaint"].ToString();
                    string Tests = keyValuePairs["Tests"].ToString();
                    string Referrals = keyValuePairs["Referrals"].ToString();
                    string Others = keyValuePairs["Others"].ToString();
                    string Personal = keyValuePairs["Personal"].ToString();
                    string History = keyValuePairs["History"].ToString();
                    // GroupItemPrescription is the only optional string field. It stays empty when
                    // absent, and it becomes null when the key is present with a null value.
                    string GroupItemPrescription = "";
                    if (keyValuePairs.ContainsKey("GroupItemPrescription"))
                    {
                        GroupItemPrescription = keyValuePairs["GroupItemPrescription"]?.ToString();
                    }
                    // If the form sends an empty Habitstr, the default is an empty Habits root
                    // element, so the details save still gets well-formed XML. Teststr below
                    // follows the same rule with a Tests root.
                    string Habitstr = "<Habits></Habits>";
                    string temp = keyValuePairs["Habitstr"].ToString();
                    if (temp != "" && temp != null)
                    {
                        Habitstr = temp;
                    }
                    string Teststr = "<Tests></Tests>";
                    string tempTest = keyValuePairs["Teststr"].ToString();
                    if (tempTest != "" && tempTest != null)
                    {
                        Teststr = tempTest;
                    }
                    // bool.Parse accepts only "True" or "False" in any case. Any other text,
                    // including an empty string, throws.
                    bool IsonSugarMedication = bool.Parse(keyValuePairs["hdnIsonSugarMedication"].ToString());
                    bool IsonBPMedication = bool.Parse(keyValuePairs["hdnIsonBPMedication"].ToString());
                    bool IsCustomLog = bool.Parse(keyValuePairs["IsCustomLog"].ToString());
                    bool isDataEntryTemplateModal = bool.Parse(keyValuePairs["isDataEntryTemplateModal"].ToString());

                    bool IsNewLSD = bool.Parse(keyValuePairs["hdnIsNewLSD"].ToString());

                    // Optional flag. It is false when the key is absent or its value does not
                    // parse as a boolean, and true only for a parsed true.
                    bool IsSaveAndNew = keyValuePairs.ContainsKey("IsSaveAndNew") && bool.TryParse(Convert.ToString(keyValuePairs["IsSaveAndNew"]), out isFirstRequestToken) && isFirstRequestToken;

                    string employeeStatusText = Convert.ToString(keyValuePairs["EmployeeStatusText"]);
                    string datePickerFollowupText = Convert.ToString(keyValuePairs["datePickerFollowupText"]);
                    string txtFollowupafterdaysText = Convert.ToString(keyValuePairs["txtFollowupafterdaysText"]);
                    int vaccineDropDownListValue = Convert.ToInt32(keyValuePairs["vaccineDropDownListValue"]);
                    bool trTrackForFitnessVisible = bool.Parse(keyValuePairs["trTrackForFitnessVisible"].ToString());
                    bool IsFirstTime = false;

                    // An Id of 0 marks an examination that has not been created yet. IsFirstTime
                    // later decides whether to roll back on failure and which incident-log branch
                    // runs.
                    if (Examination.Id == 0)
                    {
                        IsFirstTime = true;
                    }
                    bool IsBloodGroupDrpEnabled = Convert.ToBoolean(keyValuePairs["IsBloodGroupDrpEnabled"]);

                    // Flags of the selected cause come from the first row of the first table. An
                    // empty result throws here. The IsTrackIncidentLog and IsCustomLog columns are
                    // read from the same row after saving.
                    DataSet cds = await CauseFlagsGet(CauseId);
                    long ExecutiveStatusCode = 0;
                    int causeTypeId = int.Parse(cds.Tables[0].Rows[0]["CauseTypeId"].ToString());
                    bool IsTrackForFitness = bool.Parse(cds.Tables[0].Rows[0]["IsTrackForFitness"].ToString());
                    bool blnValid = true;

                    // Each failed check overwrites err, so only the last failure is reported. For
                    // example, with no status picked and no vaccine on a cause of type 4, the
                    // message is "Please select Vaccine".
                    string err = string.Empty;
                    // Status checks apply only when the cause tracks fitness or an accident is
                    // linked.
                    if (IsTrackForFitness || AccidentId > 0)
                    {
                        if (drpFitUnFit <= 0)
                        {
                            err = "Select Status";
                            blnValid = false;
                        }
                        if (drpFitUnFitText == "UnFit" && drpFitUnFitText.ToUpper() == "UNFIT")
                        {
                            // A follow-up is required when the status is UnFit. Either a date or a
                            // day count will do. A null day count does not trigger this message,
                            // because only an empty string is tested.
                            if (datePickerFollowupText == "" || datePickerFollowupText == null)
                            {
                                if (txtFollowupafterdaysText == "")
                                {
                                    err = "Enter Followup date or days";
                                    blnValid = false;
                                }
                            }
                            if (employeeStatusText == "SENT BACK TO WORK")
                            {
                                err = "Please select another employee status";
                                blnValid = false;
                            }
                        }

                    }
                    // Only for a new examination. Any follow-up date up to and including yesterday
                    // is rejected. If it is now any time on day D, d2 is midnight of D-1, so a
                    // date of D-1 fails and a date of D passes. The helper's output must be in
                    // dd/MM/yyyy form, or ParseExact throws.
                    if (datePickerFollowupText != string.Empty && IsFirstTime)
                    {
                        DateTime d2;
                        DateTime d1 = DateTime.Now;
                        d1 = d1.AddDays(-1);
                        d2 = d1.Date;
                        if (DateTime.ParseExact(GetDateN(datePickerFollowupText), "dd/MM/yyyy", CultureInfo.InvariantCulture) <= d2)
                        {
                            err = "Followup date should be grater than or equal to todays date";
                            blnValid = false;
                        }
                    }

                    if (causeTypeId == 4 && vaccineDropDownListValue <= 0)
                    {
                        err = "Please select Vaccine";
                        blnValid = false;
                    }
                    if (blnValid)
                    {
                        // A false result stops the save with the generic error before any
                        // examination row is written.
                        bool success = await GeneralMethod(EmployeeId, IsBloodGroupDrpEnabled, Convert.ToInt32(keyValuePairs["DefaultBloodGroup"]));

                        if (success)
                        {
                            // The return value is either a new or existing id (positive) or a
                            // negative code. It is stored in Examination.Id before it is checked,
                            // so on the -101/-102/-103 returns the caller gets the code in Id.
                            long ret = await _ExaminationCommonDB.CreateExamination(Examination);
                            ExecutiveStatusCode = ret;
                            Examination.Id = ExecutiveStatusCode;

                            // -101 and -102/-103 have their own messages. Zero or any other
                            // negative falls through to the generic error further down.
                            if (ExecutiveStatusCode == -101)
                            {
                                commonDataOut.StatusCode = -1;
                                commonDataOut.StatusMessage = "User not found on save";
                                return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                            }
                            else if (ExecutiveStatusCode == -102 || ExecutiveStatusCode == -103)
                            {
                                commonDataOut.StatusCode = -1;
                                commonDataOut.StatusMessage = "Employee not found on save";
                                return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                            }
                            else if (ExecutiveStatusCode > 0)
                            {
                                long AreaStatusCode = 0;

                                // Reloads the saved row. Its Id and AccidentId drive everything
                                // that follows, and the whole DataSet is sent back to the caller
                                // as "Employeeds".
                                DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pExaminationGet]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ExecutiveStatusCode.ToString()));

                                long hdnAccidentLogId;
                                // Holds the row's AccidentId, with 0 meaning no accident is
                                // linked. It decides which incident-log branch runs for an
                                // existing examination.
                                if (long.Parse(ds.Tables[0].Rows[0]["AccidentId"].ToString()) == 0)
                                {
                                    hdnAccidentLogId = 0;
                                }
                                else
                                {
                                    hdnAccidentLogId = long.Parse(ds.Tables[0].Rows[0]["AccidentId"].ToString());
                                }

                                Tuple.Add(new Tuple<string, object>("ExecutiveStatusCode", ExecutiveStatusCode));
                                Tuple.Add(new Tuple<string, object>("Employeeds", ds));

                                AreaStatusCode = 1;
                                // Builds one root element with one self-closing Prescription
                                // element per row. With no prescriptions the document is just the
                                // empty root.
                                StringBuilder PrescriptionDetailString = new StringBuilder();
                                PrescriptionDetailString.Append("<ExaminPrescriptionDetail>");

                                bool IsFirst = true;
                                if (Prescriptions.Count > 0)
                                {
                                    // The config text is parsed only when it is not null. In that
                                    // case it must be "true" or "false". IsAutoDispense is parsed
                                    // at once and must parse, or this throws.
                                    string OPDIssueInWholeUnitItemwise = ConfigurationHelper.GetUserConfigurationValue("Examination.OPDIssueInWholeUnitItemwise");
                                    bool IsAutoDispense = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAutoDispense"));
                                    foreach (var PrescriptionDrRow in Prescriptions)
                                    {
                                        // Attributes come from the row, the session user profile
                                        // and the reloaded examination id. Free-text values go
                                        // through XmlAttributeValue, while numeric ids are
                                        // appended as they are.
                                        PrescriptionDetailString.Append("<Prescription PrescriptionId = '" + XmlAttributeValue(PrescriptionDrRow.PrescriptionID) + "'");
                                        PrescriptionDetailString.Append(" OrgId = '" + SecuritySession.UserProfile.OrgId.ToString() + "'");
                                        PrescriptionDetailString.Append(" PrescriptionDetailId = '" + XmlAttributeValue(PrescriptionDrRow.PrescriptiondetailId) + "'");
                                        PrescriptionDetailString.Append(" StockItemId = '" + PrescriptionDrRow.StockitemId.ToString() + "'");
                                        PrescriptionDetailString.Append(" DrugFrequencyId = '" + PrescriptionDrRow.DrugFreqId.ToString() + "'");
                                        PrescriptionDetailString.Append(" DrugQuantity = '" + XmlAttributeValue(PrescriptionDrRow.DrugQty) + "'");
                                        PrescriptionDetailString.Append(" Dosage = '" + XmlAttributeValue(PrescriptionDrRow.DrugQty) + "'");
                                        PrescriptionDetailString.Append(" DrugFrequencyText = '" + XmlAttributeValue(PrescriptionDrRow.DrugFrequencyText.ToString()) + "'");
                                        PrescriptionDetailString.Append(" DrugFrequencyPattern = '" + XmlAttributeValue(!string.IsNullOrWhiteSpace(PrescriptionDrRow.DrugFrequencyPattern) ? PrescriptionDrRow.DrugFrequencyPattern.ToString() : "") + "'");
                                        PrescriptionDetailString.Append(" DrugInstruction = '" + XmlAttributeValue(PrescriptionDrRow.DrugInstruction.ToString()) + "'");
                                        PrescriptionDetailString.Append(" DrugScheduleId = '" + PrescriptionDrRow.DrugScheduleId.ToString() + "'");
                                        PrescriptionDetailString.Append(" ExaminationId = '" + ds.Tables[0].Rows[0]["Id"].ToString() + "'");
                                        PrescriptionDetailString.Append(" StockRemark = '" + XmlAttributeValue(ReplaceSpecialChar(PrescriptionDrRow.Remark)) + "'");

                                        // Duration and Total are checked during building, so one
                                        // bad row aborts the whole save. These returns come before
                                        // the details are saved, after the examination row was
                                        // created above.
                                        if (PrescriptionDrRow.Duration <= 0)
                                        {
                                            commonDataOut.StatusCode = -1;
                                            commonDataOut.StatusMessage = "Add Prescription days";
                                            return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                                        }
                                        PrescriptionDetailString.Append(" Duration = '" + PrescriptionDrRow.Duration + "'");
                                        if (PrescriptionDrRow.Total <= 0)
                                        {
                                            commonDataOut.StatusCode = -1;
                                            commonDataOut.StatusMessage = "Add Prescription quantity";
                                            return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                                        }
                                        // Total is formatted, cleaned of special characters and
                                        // parsed back to a decimal. A result that is not a number
                                        // throws FormatException. Because of this step, the Total
                                        // <= 0 branch that follows is checked again on the cleaned
                                        // value.
                                        PrescriptionDrRow.Total = Convert.ToDecimal(RemoveAllSpecialCharacters(PrescriptionDrRow.Total.ToString()));
                                        // A dispensed quantity that is zero or negative is written
                                        // as "0".
                                        string DispenseQty = PrescriptionDrRow.DispensedQuantity <= 0 ? "0" : PrescriptionDrRow.DispensedQuantity.ToString();
                                        if (PrescriptionDrRow.Total <= 0)
                                        {
                                            PrescriptionDetailString.Append(" Total = '" + PrescriptionDrRow.Total + "'");
                                            PrescriptionDetailString.Append(" DispensedQty = '" + DispenseQty + "'");
                                        }
                                        else
                                        {
                                            // When the whole-unit setting is missing, this row
                                            // gets no Total or DispensedQty attributes.
                                            if (OPDIssueInWholeUnitItemwise != null)
                                            {

                                                // "true" looks up the whole-unit flag per stock
                                                // item. "false" looks it up per subgroup at the
                                                // user's store location. Each row costs one database
                                                // round trip, and the scalar must parse as an int.
                                                if (bool.Parse(OPDIssueInWholeUnitItemwise))
                                                {
                                                    var ItemForWholeUnit = int.Parse((await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagForStockItem]", CommandType.StoredProcedure,
                                                              clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, PrescriptionDrRow.StockitemId.ToString())
                                                             )).ToString());
                                                    // A flag of 1 forces Total to 1. DispensedQty is 1
                                                    // when auto-dispense is on and 0 otherwise. For
                                                    // example, Total 14 with flag 1 and auto-dispense
                                                    // off writes Total='1' DispensedQty='0'.
                                                    if (ItemForWholeUnit == 1)
                                                    {
                                                        PrescriptionDetailString.Append(" Total = '" + 1 + "'");
                                                        PrescriptionDetailString.Append(" DispensedQty = '" + (IsAutoDispense == true ? 1 : 0) + "'");
                                                    }
                                                    else
                                                    {
                                                        PrescriptionDetailString.Append(" Total = '" + PrescriptionDrRow.Total + "'");
                                                        PrescriptionDetailString.Append(" DispensedQty = '" + DispenseQty + "'");
                                                    }

                                                }
                                                else
                                                {
                                                    var ItemForWholeUnit = int.Parse((await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagForStockItemSubGroup]", CommandType.StoredProcedure,
                                                              clConnObj.GetSqlParam("@rSubGroupId", SqlDbType.Int, PrescriptionDrRow.SubGroupId.ToString()),
                                                              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                                                             )).ToString());
                                                    if (ItemForWholeUnit == 1)
                                                    {
                                                        PrescriptionDetailString.Append(" Total = '" + 1 + "'");
                                                        PrescriptionDetailString.Append(" DispensedQty = '" + (IsAutoDispense == true ? 1 : 0) + "'");
                                                    }
                                                    else
                                                    {
                                                        PrescriptionDetailString.Append(" Total = '" + PrescriptionDrRow.Total + "'");
                                                        PrescriptionDetailString.Append(" DispensedQty = '" + DispenseQty + "'");
                                                    }
                                                }

                                            }
                                        }
                                        PrescriptionDetailString.Append(" IsAllowDirectIssue = '" + XmlAttributeValue(PrescriptionDrRow.IsAllowDirectIssue) + "'");
                                        PrescriptionDetailString.Append(" IsNotInStore = '" + XmlAttributeValue(PrescriptionDrRow.IsNotInStore) + "'");
                                        PrescriptionDetailString.Append(" IsDispensed = '" + XmlAttributeValue(PrescriptionDrRow.IsDispensed) + "'");
                                        PrescriptionDetailString.Append(" CreatedUserId = '" + SecuritySession.UserProfile.UserId + "'");
                                        PrescriptionDetailString.Append(" StoreLocationId = '" + SecuritySession.UserProfile.StoreLocationId.ToString() + "'");
                                        PrescriptionDetailString.Append(" SourceTypeId = '" + 48 + "'");
                                        PrescriptionDetailString.Append(" QueueTypeId = '" + 1 + "'");
                                        PrescriptionDetailString.Append(" LocationId = '" + SecuritySession.UserProfile.LocationId.ToString() + "'");
                                        // IsFirst is set true above and never changed in the loop,
                                        // so every element carries Isobsolete='True'.
                                        PrescriptionDetailString.Append(" Isobsolete = '" + IsFirst.ToString() + "'");
                                        PrescriptionDetailString.Append(" ConsumeUOM = '" + XmlAttributeValue(lblUnit) + "'");
                                        PrescriptionDetailString.Append(" />");

                                    }

                                }
                                string xmlExaminPrescriptionDetail = string.Empty;
                                // The root is closed after the loop, so early returns inside the
                                // loop never produce a finished document.
                                PrescriptionDetailString.Append("</ExaminPrescriptionDetail>");
                                xmlExaminPrescriptionDetail = PrescriptionDetailString.ToString();

                                // Every section string gets the saved examination id in place of
                                // $EXAMINATIONID$. For example, id 5021 turns "<Vital
                                // ExaminationId='$EXAMINATIONID$'/>" into "...'5021'/>". Habitstr,
                                // Teststr and GroupItemPrescription are passed on without this
                                // substitution.
                                Vitals = Vitals.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                Appointments = Appointments.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                Disese = Disese.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                DiseaseDetails = DiseaseDetails.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                Prescription = Prescription.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                xmlExaminPrescriptionDetail = xmlExaminPrescriptionDetail.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                Tests = Tests.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                Referrals = Referrals.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                Complaint = Complaint.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                Others = Others.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                Personal = Personal.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                History = History.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());

                                // One call saves all detail sections. Its result must parse as an
                                // int, and only 1 counts as success.
                                int retvalue = int.Parse((await SaveOPDDetails(Vitals, Appointments, Disese, DiseaseDetails, Prescription, xmlExaminPrescriptionDetail, Complaint, Tests, Referrals, Others, Habitstr, Teststr, GroupItemPrescription, IsonSugarMedication, IsonBPMedication, IsNewLSD, isDataEntryTemplateModal)).ToString());

                                if (retvalue == 1)
                                {
                                    // Personal and History are saved only for the data-entry
                                    // template modal, after the main details have succeeded.
                                    if (isDataEntryTemplateModal)
                                    {
                                        await CreateGeneralTemplateExamination(ExecutiveStatusCode, 1002, SecuritySession.UserProfile.OrgId, Personal);
                                        _ExaminationDB.SaveHistory(Examination, History, 0, "", "", "");
                                    }
                                    // With no prescriptions, the existing prescription details for
                                    // this examination id are updated through this procedure.
                                    if (Prescriptions.Count == 0)
                                    {
                                        await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdatePrescriptionDetail]", CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ds.Tables[0].Rows[0]["Id"].ToString())
                                        );
                                    }
                                    // The remark comes encoded with #gt; and #lt;, which are
                                    // turned back into > and < before saving. For example, "a #lt;
                                    // b" is stored as "a < b".
                                    if (!string.IsNullOrEmpty(hdnSpecificationRemark))
                                    {
                                        await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pSaveSpecification]", CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ds.Tables[0].Rows[0]["Id"].ToString()),
                                         clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, -1, hdnSpecificationRemark.Replace("#gt;", ">").Replace("#lt;", "<"))
                                        );
                                    }
                                    // Each link is updated only when its id is positive. The
                                    // visiting appointment id is passed under the @rRegistrationId
                                    // parameter name.
                                    if (RegistrationId > 0)
                                    {
                                        await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateRegistration]", CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.BigInt, RegistrationId.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ds.Tables[0].Rows[0]["Id"].ToString())
                                      );
                                    }
                                    if (VisitingAppointmentId > 0)
                                    {
                                        await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateVisitingAppointment]", CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.BigInt, VisitingAppointmentId.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ds.Tables[0].Rows[0]["Id"].ToString())
                                        );
                                    }
                                    if (AppointmentId > 0)
                                    {
                                        await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateAppointmentRegistration]", CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.BigInt, AppointmentId.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ds.Tables[0].Rows[0]["Id"].ToString())
                                        );
                                    }

                                    long examinationId = Convert.ToInt64(ds.Tables[0].Rows[0]["Id"].ToString());
                                    // The alert flag is read back for the saved id, and it is set
                                    // on the returned Examination.
                                    Examination.IsSendAlert = await GetIsSendAlertAsync(examinationId);

                                    // The caller is told to open the medical certificate only for
                                    // a new examination of participant source type 95 whose alert
                                    // flag is set.
                                    if (IsFirstTime && Examination.ParticipantSourceTypeId == 95 && Examination.IsSendAlert)
                                    {
                                        Tuple.Add(new Tuple<string, object>("OpenMedicalCertificate", true));
                                    }

                                    // Any follow-up date on a source type 95 examination raises
                                    // the follow-up SMS alert event. The request carries the
                                    // session user and organisation.
                                    if (!string.IsNullOrEmpty(datePickerFollowupText) && Examination.ParticipantSourceTypeId == 95)
                                    {
                                        var objAlert = new SMSPredefine();
                                        objAlert.ExaminationId = examinationId;
                                        objAlert.ScriptType = "StoredProcedure";
                                        objAlert.UserId = SecuritySession.UserProfile.UserId;
                                        objAlert.OrgId = SecuritySession.UserProfile.OrgId;
                                        objAlert.SourceEvent = "Custom";
                                        await AlertNotificationClient.SendAlert(AlertModules.FollowupDateSetSMSEvent, objAlert, objAlert.OrgId, objAlert.UserId);

                                    }
                                    Tuple.Add(new Tuple<string, object>("AreaStatusCode", AreaStatusCode));
                                    // What follows are three paths. An existing examination on a
                                    // cause that tracks an incident or custom log, with source
                                    // type 95 or 1009, is handled first. A new examination with
                                    // the same flags is handled second. Everything else runs
                                    // SaveIncidentN.
                                    if (AreaStatusCode > 0)
                                    {
                                        bool isIncidentLogHandled = false;
                                        {
                                            if (long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()) > 0)
                                            {
                                                // The cause's IsTrackIncidentLog and IsCustomLog
                                                // columns are used here, not the request's
                                                // IsCustomLog value.
                                                if ((bool.Parse(cds.Tables[0].Rows[0]["IsTrackIncidentLog"].ToString()) || bool.Parse(cds.Tables[0].Rows[0]["IsCustomLog"].ToString())) && !IsFirstTime)
                                                {
                                                    if (Examination.ParticipantSourceTypeId == 95 || Examination.ParticipantSourceTypeId == 1009)
                                                    {
                                                        // With no linked accident, the caller is told to
                                                        // open the incident log. When an accident is already
                                                        // linked, Save-and-new only clears the screen with
                                                        // no fitness alert. Otherwise it sends the alert and
                                                        // returns the detail set as "Sds".
                                                        if (hdnAccidentLogId == 0)
                                                        {
                                                            // The fitness alert is sent only when a status was
                                                            // selected.
                                                            if (drpFitUnFit > 0)
                                                            {
                                                                await FitnessAlert(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()));
                                                            }
                                                            Tuple.Add(new Tuple<string, object>("SavedSuccessfully", true));
                                                            Tuple.Add(new Tuple<string, object>("CallAfterSave", true));
                                                            Tuple.Add(new Tuple<string, object>("OpenIncidentLog", true));

                                                            DataSet Sds = await GetExaminationDetail(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()));
                                                        }
                                                        else
                                                        {
                                                            if (IsSaveAndNew)
                                                            {
                                                                Tuple.Add(new Tuple<string, object>("ClearButtonClick", true));
                                                                Tuple.Add(new Tuple<string, object>("NewScreenState", true));
                                                            }
                                                            else
                                                            {
                                                                if (drpFitUnFit > 0)
                                                                {
                                                                    await FitnessAlert(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()));
                                                                }
                                                                Tuple.Add(new Tuple<string, object>("SavedSuccessfully", true));

                                                                DataSet Sds = await GetExaminationDetail(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()));
                                                                Tuple.Add(new Tuple<string, object>("Sds", Sds));

                                                                Tuple.Add(new Tuple<string, object>("CallAfterSave", true));
                                                            }
                                                        }

                                                        // Marks the result as handled. Flags added on these
                                                        // paths reach the caller through the final return
                                                        // after the try block.
                                                        isIncidentLogHandled = true;
                                                    }
                                                }
                                            }
                                        }
                                        // A new examination always lands here rather than in the
                                        // block above, because that block requires !IsFirstTime.
                                        if ((bool.Parse(cds.Tables[0].Rows[0]["IsTrackIncidentLog"].ToString()) || bool.Parse(cds.Tables[0].Rows[0]["IsCustomLog"].ToString())) && IsFirstTime)
                                        {
                                            if (Examination.ParticipantSourceTypeId == 95 || Examination.ParticipantSourceTypeId == 1009)
                                            {
                                                if (drpFitUnFit > 0)
                                                {
                                                    await FitnessAlert(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()));
                                                }
                                                Tuple.Add(new Tuple<string, object>("SavedSuccessfully", true));
                                                Tuple.Add(new Tuple<string, object>("OpenIncidentLog", true));

                                                DataSet Sds = await GetExaminationDetail(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()));
                                                Tuple.Add(new Tuple<string, object>("Sds", Sds));

                                                Tuple.Add(new Tuple<string, object>("CallAfterSave", true));

                                                isIncidentLogHandled = true;
                                            }


                                        }

                                        // The default path records incident or fitness data from
                                        // the form values. The caller is then told either to reset
                                        // for a new entry or to redirect, and the method returns
                                        // with an empty message.
                                        if (!isIncidentLogHandled)
                                        {
                                            await SaveIncidentN(trTrackForFitnessVisible, AccidentId, hdnFitnessDate, drpFitUnFit, IsCustomLog);
                                            if (IsSaveAndNew)
                                            {
                                                Tuple.Add(new Tuple<string, object>("ClearButtonClick", true));
                                                Tuple.Add(new Tuple<string, object>("NewScreenState", true));
                                            }
                                            else
                                            {
                                                Tuple.Add(new Tuple<string, object>("IsRedirect", true));
                                            }
                                            // The flag list is serialized with Newtonsoft.Json and
                                            // then encrypted, so the caller must decrypt Data
                                            // before reading it.
                                            commonDataOut.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(Tuple));
                                            commonDataOut.StatusCode = 1;
                                            commonDataOut.StatusMessage = "";
                                            return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                                        }

                                    }
                                    else
                                    {
                                        commonDataOut.StatusCode = -1;
                                        commonDataOut.StatusMessage = "Error while Saving";
                                        return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                                    }
                                }
                                else
                                {
                                    // Only a newly created examination is removed when its details
                                    // fail. An existing examination keeps the row written above.
                                    if (IsFirstTime)
                                        _ExaminationCommonDB.DeleteOPDById(ExecutiveStatusCode);

                                    commonDataOut.StatusCode = -1;
                                    commonDataOut.StatusMessage = "Error while Saving";
                                    return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                                }
                            }
                            else
                            {
                                commonDataOut.StatusCode = -1;
                                commonDataOut.StatusMessage = "Error while Saving";
                                return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                            }
                        }
                        else
                        {
                            commonDataOut.StatusCode = -1;
                            commonDataOut.StatusMessage = "Error while Saving";
                            return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                        }
                    }
                    else
                    {
                        commonDataOut.StatusCode = -1;
                        commonDataOut.StatusMessage = err;
                        return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                    }

                }
                else
                {
                    commonDataOut.StatusCode = -1;
                    // The message comes from the quantity validation. No examination row has been
                    // created at this point.
                    commonDataOut.StatusMessage = results.Item1.ToString();
                    return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its message and then rethrown. Failures such as a
                // missing key, a bad parse or an empty table reach the caller as exceptions.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            // Only the two handled incident-log paths reach this point, because every other path
            // returns earlier. They get StatusCode 1 with the message "Success", while the default
            // path sends an empty message.
            commonDataOut.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(Tuple));
            commonDataOut.StatusCode = 1;
            commonDataOut.StatusMessage = "Success";
            return new Tuple<CommonDataOut, Examination>(commonDataOut, Examination);
        }
    }
}
