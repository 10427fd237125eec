/*
 * Saves posted OPD examination data through _OPDQuickDB and then runs follow-up steps in a fixed
 * order: a tracking log, document upload for a new record, a cause-driven mail, and optional
 * report mails chosen by per-user settings. The private mail helpers fill a ReportDetail through
 * report methods of the controller and hand it to common.GetReportDetail. SaveBtnClicked returns
 * that call's string to the client as the second item of its response. The other endpoints each
 * read a JSON body, call one data-access method, and wrap the result in a CommonDataOut whose Data
 * is JSON passed through EncryptAPIData_unicode. Every endpoint catches exceptions, logs them with
 * Serilog and returns a status code instead of throwing.
 */
#pragma warning disable CS1591

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.MyDashboardBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Safety.Incident.InjuryForm;
using Serilog;
using System.Data;
using static LordeFen.Core.Business.ClinicalInformationBE.OPD;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        #region Method        

        /// <summary>
        /// This function use for save 
        /// </summary>
        [HttpPost]
        public async Task<Tuple<CommonDataOut, string>> SaveBtnClicked()
        {
                // Holds the save status plus the string from the optional report mail, which stays
                // empty when no mail is prepared. Any exception, including one raised after the
                // save has already run, is logged and becomes status 0 with "Please try again".
                // From that reply alone the client cannot tell a failed save from a failed
                // follow-up step.
                Tuple<CommonDataOut, string> returnResultData;
                try
                {

                    LordeFen.Core.Business.ClinicalInformationBE.OPD opdentity;
                    string strfilename = string.Empty;
                    // The body is read by hand and deserialized with Newtonsoft rather than by
                    // model binding. A body that deserializes to null makes the next property
                    // access throw, which ends in the catch below.
                    using (StreamReader sr = new StreamReader(Request.Body))
                    {

                        var newData = await sr.ReadToEndAsync();
                        opdentity = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.OPD>(newData);

                    }

                    // These values are taken from the request before the save, so NewOPD and OpdId
                    // describe what the client sent (Id 0 for a new record), not what the save
                    // returns.
                    var NewOPD = (opdentity.ExaminationData.Id == 0);
                    var EmployeeId = opdentity.ExaminationData.ParticipantSourceId;
                    var LocationId = SecuritySession.UserProfile.LocationId;
                    var OpdId = opdentity.ExaminationData.Id;
                    var ParticipantSourceTypeId = opdentity.ExaminationData.ParticipantSourceTypeId;
                    // The save returns a status object and the stored Examination. Later steps
                    // read Id, CauseId and other details from Item2, and read Item1's StatusCode
                    // to decide whether a report mail is prepared.
                    Tuple<CommonDataOut, LordeFen.Core.Business.ClinicalInformationBE.Examination> resultData = await _OPDQuickDB.SaveBtnClicked(opdentity.PrescriptionData, opdentity.KeyValuePairs, opdentity.ExaminationData);
                    // A tracking log is written only when the save produced an examination with a
                    // positive Id.
                    if (resultData.Item2 != null && resultData.Item2.Id > 0)
                    {
                        await _OPDQuickDB.CreateOPDLogForTracking(resultData.Item2.Id);
                    }
                    // The helper is built from the controller connection string. It supplies the
                    // upload path passed to GetDocuments here and, later, the two mail settings.
                    LordeFen.Core.Helper ConfigurationHelper = new LordeFen.Core.Helper(strConnectionString);
                    string? filePath = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                    // Only a posted Id of 0 runs this block, so documents already stored for this
                    // setup and employee are attached to the examination the save has just
                    // created.
                    if (OpdId == 0)
                    {
                        short OPDTypeId = 0;
                        // Document type 8 and an OPD type of 0 are passed with the setup, employee
                        // code, participant source type, organisation, upload path and session
                        // location; the rows of the first table drive the loop below.
                        DataSet documents = await _OPDQuickDB.GetDocuments(8, opdentity.ExaminationData.SetupId, opdentity.ExaminationData.EmployeeCode, opdentity.ExaminationData.ParticipantSourceTypeId.ToString(), opdentity.ExaminationData.OrgId, filePath, 0, OPDTypeId, LocationId);

                        if ((documents.Tables[0].Rows.Count != 0) || documents.Tables[0].Rows.Count > 0)
                        {
                            // Each stored row becomes a zero-length FormFile that carries only its
                            // stored name. The row's HDId is passed to deleteDocs inside the same
                            // iteration, before the upload below runs.
                            List<Microsoft.AspNetCore.Http.IFormFile> formFilesList = new List<Microsoft.AspNetCore.Http.IFormFile>();
                            foreach (DataRow row in documents.Tables[0].Rows)
                            {
                                string filename = row["name"].ToString();
                                int HDId = Convert.ToInt32(row["HDId"]);

                                MemoryStream stream = new MemoryStream();

                                Microsoft.AspNetCore.Http.IFormFile myfile = new FormFile(stream, 0, 0, "file", filename);
                                formFilesList.Add(myfile);

                                DataSet deletDocsData = await _OPDQuickDB.deleteDocs(HDId, opdentity.ExaminationData.ParticipantSourceTypeId.ToString());
                            }

                            // All collected entries go up in one call, tied to the saved
                            // examination Id and the participant source type captured before the
                            // save.
                            await _commonDocumentUpload.UploadDocument(0, 0, "8", opdentity.ExaminationData.SetupId.ToString(), "OPD", opdentity.ExaminationData.EmployeeCode, "OPD", true, "1", formFilesList, resultData.Item2.Id, ParticipantSourceTypeId);
                        }
                    }
                    // The cause-based mail depends on the IsCustomLog value of the saved CauseId.
                    // The scalar result is compared with the text "True", so any other value skips
                    // the mail, as does a posted record that was not new.
                    if (resultData.Item2 != null)
                    {
                        string chksql = "select IsCustomLog from sExamination.tCauseMaster where id = @rId";
                        var chkcolumn = await clConnObj.ExecuteSQLScalarAsync(chksql, System.Data.CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[1] { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.NVarChar, resultData.Item2.CauseId.ToString()) });
                        if (chkcolumn == "True" && NewOPD)
                        {
                            long Id = Convert.ToInt64(opdentity.ExaminationData.Id);
                            await InjuryFormCommonObj.SendMail(EmployeeId, 0, Id, LocationId);
                        }
                    }

                    #region (Automatic Send mail With Prescription set Logic in Appsettings)
                    // Both settings are read for the creator's organisation, user and store
                    // location. Each is expected to be "True", "False" or "True With
                    // Confirmation". The confirmation case relies on the IsPrescriptionMailConfirm
                    // and IsDocumentMailConfirm flags posted by the client. Convert.ToString turns
                    // a null setting into an empty string, which matches no case and leaves its
                    // flag false.
                    string strSendMailclick = string.Empty;
                    string strPrescriptionData = Convert.ToString(ConfigurationHelper.GetUserConfigurationValueDirect(opdentity.ExaminationData.OrgId, opdentity.ExaminationData.CreatedUserId, "OPD.AutoSendPrescriptionToMail", opdentity.ExaminationData.StoreLocationId));
                    string strDocumentData = Convert.ToString(ConfigurationHelper.GetUserConfigurationValueDirect(opdentity.ExaminationData.OrgId, opdentity.ExaminationData.CreatedUserId, "OPD.AutoSendDocumentToMail", opdentity.ExaminationData.StoreLocationId));
                    bool isPrescriptionSendMail = false;
                    bool isDocumentSendMail = false;

                    // Example: a prescription setting of "True With Confirmation" with its confirm
                    // flag false, plus a document setting of "True", gives isPrescriptionSendMail
                    // false and isDocumentSendMail true.
                    if ((strPrescriptionData == "True With Confirmation" && opdentity.ExaminationData.IsPrescriptionMailConfirm == false) || strPrescriptionData == "False")
                    {
                        isPrescriptionSendMail = false;
                    }
                    else if ((strPrescriptionData == "True With Confirmation" && opdentity.ExaminationData.IsPrescriptionMailConfirm == true) || strPrescriptionData == "True")
                    {
                        isPrescriptionSendMail = true;
                    }
                    if ((strDocumentData == "True With Confirmation" && opdentity.ExaminationData.IsDocumentMailConfirm == false) || strDocumentData == "False")
                    {
                        isDocumentSendMail = false;
                    }
                    else if ((strDocumentData == "True With Confirmation" && opdentity.ExaminationData.IsDocumentMailConfirm == true) || strDocumentData == "True")
                    {
                        isDocumentSendMail = true;
                    }
                    // && binds tighter than ||, so this branch runs when either setting is a
                    // confirmed "True With Confirmation". Otherwise the next branch runs when
                    // either setting is plain "True". In the example above this test fails and the
                    // next one passes through the document setting, so one mail is prepared with
                    // only the document flag set. Either branch prepares the mail only when the
                    // save reported a positive status code. It uses the posted EmailAddress value
                    // as an override recipient.
                    if (strPrescriptionData == "True With Confirmation" && opdentity.ExaminationData.IsPrescriptionMailConfirm == true || strDocumentData == "True With Confirmation" && opdentity.ExaminationData.IsDocumentMailConfirm == true)
                    {
                        if (resultData.Item1.StatusCode > 0)
                        {
                            strSendMailclick = await SendMailData(resultData.Item2, isPrescriptionSendMail, isDocumentSendMail, opdentity.KeyValuePairs["EmailAddress"].ToString());
                        }

                    }
                    else if (strPrescriptionData == "True" || strDocumentData == "True")
                    {
                        if (resultData.Item1.StatusCode > 0)
                        {
                            strSendMailclick = await SendMailData(resultData.Item2, isPrescriptionSendMail, isDocumentSendMail, opdentity.KeyValuePairs["EmailAddress"].ToString());
                        }
                    }
                    #endregion

                    // A fresh CommonDataOut copies only Data, StatusCode and StatusMessage from
                    // the save result and is paired with the mail result string.
                    returnResultData = new Tuple<CommonDataOut, string>(new CommonDataOut
                    {
                        Data = resultData.Item1.Data,
                        StatusCode = resultData.Item1.StatusCode,
                        StatusMessage = resultData.Item1.StatusMessage
                    }, strSendMailclick);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    returnResultData = new Tuple<CommonDataOut, string>(new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Please try again"
                    }, "");
                }
                return returnResultData;
        }

        #region Send mail

        /// <summary>
        /// Prepares a PDF medical certificate for the reporting-manager mail ids returned by
        /// [sAlert].[pReportingManagerMailIds]. The procedure receives the session organisation,
        /// the store location, the given examination and event id "46". An empty string is returned
        /// when the dataset check fails or on any exception.
        /// </summary>
        private async Task<string> SendMedicalCertificate(long ExaminationId)
        {
            ReportDetail reportDetailData = new ReportDetail();
            try
            {

                reportDetailData.PrintMode = "PDF";
                DataSet EmpReportingManagerMailIds = await clConnObj.getDataSetAsync("[sAlert].[pReportingManagerMailIds]", System.Data.CommandType.StoredProcedure,
                  new Microsoft.Data.SqlClient.SqlParameter[4]{
                    clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rExaminationId",System.Data.SqlDbType.BigInt, ExaminationId.ToString()),
                     clConnObj.GetSqlParam("@rEventId",System.Data.SqlDbType.NVarChar, "46"),
                    clConnObj.GetSqlParam("@rSubLocationId",System.Data.SqlDbType.NVarChar,SecuritySession.UserProfile.StoreLocationId.ToString()),
                   });
                // Work continues only when Common.CheckDsIsNull returns true for the returned
                // dataset.
                if (Common.CheckDsIsNull(EmpReportingManagerMailIds))
                {

                    // Null or empty EmailId values are dropped before joining. Three rows with one
                    // empty id therefore give two ids joined by a single comma, with no stray
                    // separator.
                    var emailAddresses2 = EmpReportingManagerMailIds.Tables[0].AsEnumerable()
        .Select(x => x.Field<string>("EmailId"))
        .Where(email => !string.IsNullOrEmpty(email))  // Filter out null or empty email IDs
        .ToList();

                    // Assigning the filtered email addresses to the HealthCardCompanyEmail property
                    reportDetailData.HealthCardCompanyEmail = string.Join(",", emailAddresses2);
                    // The send flag is set before GetShowOPDMedicalCertificate fills the report.
                    // ViewMode "0" is set afterwards, just before common.GetReportDetail builds
                    // the string that is returned.
                    reportDetailData.issendmail = true;
                    await GetShowOPDMedicalCertificate(reportDetailData, ExaminationId);
                    reportDetailData.ViewMode = "0";
                    string medicalcertificatepath = await common.GetReportDetail(reportDetailData, 0);
                    return medicalcertificatepath;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return "";
            }
            return "";
        }
        /// <summary>
        /// Builds the prescription and document report mail for a saved examination. It looks up
        /// the participant row, decides the recipient, fills ReportDetail through
        /// GetReportPrintBtnClicked and returns the string from common.GetReportDetail. It returns
        /// an empty string when no row is found, the recipient is empty, the participant source
        /// type is not 95, 1001 or 1009, or an exception occurs.
        /// </summary>
        private async Task<string> SendMailData(LordeFen.Core.Business.ClinicalInformationBE.Examination examination, bool isSendPrescription, bool isSendDocument, string OtherEmailAddress)
        {
            ReportDetail ReportDetailData = new ReportDetail();
            try
            {
                DataSet dsData = new DataSet();
                ExaminationSetupDB ExaminationSetupDB = new ExaminationSetupDB(strConnectionString);
                ReportDetailData.PrintMode = "PDF";

                #region Fetch SendMailEmail in OPD EmailData
                DataSet getMailData;
                var participantSourceId = examination.ParticipantSourceId;
                // The query reads a CompanyEmail column with the employee code, names and
                // participant source type for the single examination given by examination.Id. The
                // inner joins to employee master and organisation must match, or no row comes
                // back.
                string getMailData_sql = "Select";
                getMailData_sql += @""" "" As CompanyEmail, ISNULL(EM.Code,'''') As Code, EM.FirstName, EM.LastName,EM.GenderId, EM.Code As Employeecode,E.ParticipantSourceTypeId,Case E.ParticipantSourceTypeId
                                                When 1001 Then EM2.FirstName + ' ' + isnull(EM2.LastName,'')
                                                ELSE N/A END As InsuredName";
                getMailData_sql += " FROM sExamination.tExamination E";
                getMailData_sql += @" left join sexamination.tPresentIllness P ON e.id = p.examinationid 
                                    INNER JOIN sHrm.tEmployeeMaster EM on EM.id = E.ParticipantSourceId AND E.ParticipantSourceTypeId = 95
                                    left join shrm.temployeedependent EFD on EFD.id = E.ParticipantSourceId and E.ParticipantSourceTypeId = 1001";
                getMailData_sql += @" LEFT JOIN sHrm.tEmployeeMaster EM2 on Em2.id = EFD.employeeId and E.ParticipantSourceTypeId = 1001";
                getMailData_sql += @" INNER JOIN sHrm.tOrganisationMaster org on em.OrgId=org.Id";
                getMailData_sql += " Left JOIN sHrm.tEmployeeCommunications EC ON EM.Id = EC.EmployeeId";
                getMailData_sql += @" Left JOIN sHrm.tEmployeeCommunications EC1   ON EFD.Employeeid = EC1.EmployeeId";
                getMailData_sql += @" where E.Id =" + examination.Id.ToString();
                getMailData = await clConnObj.getDataSetAsync(getMailData_sql, System.Data.CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[0]);


                #endregion
                // Only the first row of the first table is used. A null dataset, no tables or no
                // rows skip straight to the empty return.
                if (getMailData != null && getMailData.Tables.Count > 0 && getMailData.Tables[0].Rows.Count > 0)
                {
                    // A non-empty OtherEmailAddress overwrites the CompanyEmail value of that row
                    // before the emptiness check.
                    if (OtherEmailAddress != "")
                    {
                        getMailData.Tables[0].Rows[0]["CompanyEmail"] = OtherEmailAddress;
                    }
                    if (Convert.ToString(getMailData.Tables[0].Rows[0]["CompanyEmail"]) != "")
                    {
                        if (examination.ParticipantSourceTypeId == 95 || examination.ParticipantSourceTypeId == 1001 || examination.ParticipantSourceTypeId == 1009)
                        {
                            // The recipient gets ",true" appended, so an override address X
                            // becomes "X,true". issendprescription and issenddocument carry the
                            // flags decided in SaveBtnClicked.
                            ReportDetailData.HealthCardCompanyEmail = getMailData.Tables[0].Rows[0]["CompanyEmail"].ToString() + ",true";
                            ReportDetailData.issendmail = true;
                            ReportDetailData.issendprescription = isSendPrescription;
                            ReportDetailData.issenddocument = isSendDocument;

                            bool value2 = Convert.ToBoolean(true);
                            // The examination date and the current date are passed as strings from
                            // Common.ConvertDateToString. With them go the row's employee code and
                            // the examination's cause, designation, department, Id and participant
                            // source type; the last argument is always true.
                            await GetReportPrintBtnClicked(ReportDetailData, Common.ConvertDateToString(examination.ExaminationDate), Common.ConvertDateToString(DateTime.Now)
, getMailData.Tables[0].Rows[0]["Code"].ToString(), Convert.ToInt32(examination.CauseId), examination.DesignationId, examination.DepartmentGroupId, examination.DepartmentId, examination.Id, examination.ParticipantSourceTypeId, value2);


                            // ViewMode "0" is set after the print method has filled the report and
                            // before GetReportDetail builds the returned string.
                            ReportDetailData.ViewMode = "0";
                            string bytes = await common.GetReportDetail(ReportDetailData, 0);
                            return bytes;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return "";
            }
            return "";
        }

        /// <summary>
        /// Follows the same lookup and report flow as SendMailData, but for pathology, with three
        /// differences. The query is also limited to the session user's organisation, there is no
        /// override address, and only participant source types 95 and 1001 qualify. The result is
        /// an empty string on every other path and on exceptions.
        /// </summary>
        private async Task<string> SendMailPathology(LordeFen.Core.Business.ClinicalInformationBE.Examination examination, bool isSendMailPathology)
        {
            ReportDetail ReportDetailData = new ReportDetail();
            try
            {
                DataSet dsData = new DataSet();
                ExaminationSetupDB ExaminationSetupDB = new ExaminationSetupDB(strConnectionString);
                ReportDetailData.PrintMode = "PDF";

                #region Fetch SendMailEmail in OPD EmailData
                DataSet getMailData;
                var participantSourceId = examination.ParticipantSourceId;
                string getMailData_sql = "Select";
                getMailData_sql += @""" "" As CompanyEmail, ISNULL(EM.Code,'''') As Code, EM.FirstName, EM.LastName,EM.GenderId, EM.Code As Employeecode, E.ParticipantSourceTypeId,Case E.ParticipantSourceTypeId
                                    When 1001 Then EM2.FirstName + ' ' + isnull(EM2.LastName,'')
                                    ELSE N/A END As InsuredName";
                getMailData_sql += " FROM sExamination.tExamination E";
                getMailData_sql += @" left join sexamination.tPresentIllness P ON e.id = p.examinationid 
                                    INNER JOIN sHrm.tEmployeeMaster EM on EM.id = E.ParticipantSourceId AND E.ParticipantSourceTypeId = 95
                                    left join shrm.temployeedependent EFD on EFD.id = E.ParticipantSourceId and E.ParticipantSourceTypeId = 1001";
                getMailData_sql += @" LEFT JOIN sHrm.tEmployeeMaster EM2 on Em2.id = EFD.employeeId and E.ParticipantSourceTypeId = 1001";
                getMailData_sql += @" INNER JOIN sHrm.tOrganisationMaster org on em.OrgId=org.Id";
                getMailData_sql += " Left JOIN sHrm.tEmployeeCommunications EC ON EM.Id = EC.EmployeeId";
                getMailData_sql += @" Left JOIN sHrm.tEmployeeCommunications EC1   ON EFD.Employeeid = EC1.EmployeeId";
                getMailData_sql += @" where EM.OrgId =" + SecuritySession.UserProfile.OrgId.ToString();
                getMailData_sql += @" and E.Id =" + examination.Id.ToString();
                getMailData = await clConnObj.getDataSetAsync(getMailData_sql, System.Data.CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[0]);


                #endregion
                if (getMailData != null && getMailData.Tables.Count > 0 && getMailData.Tables[0].Rows.Count > 0)
                {

                    // With no override, the recipient is whatever the query returned in
                    // CompanyEmail. An empty value ends with an empty return.
                    if (Convert.ToString(getMailData.Tables[0].Rows[0]["CompanyEmail"]) != "")
                    {
                        if (examination.ParticipantSourceTypeId == 95 || examination.ParticipantSourceTypeId == 1001)
                        {
                            ReportDetailData.HealthCardCompanyEmail = getMailData.Tables[0].Rows[0]["CompanyEmail"].ToString() + ",true";
                            ReportDetailData.issendmail = true;
                            ReportDetailData.isSendMailPathology = isSendMailPathology;

                            bool value2 = Convert.ToBoolean(true);
                            // Both ends of the date range are the examination date in yyyy-MM-dd
                            // form, so the report covers that one day. The participant source type
                            // is passed as text.
                            await GetReportDetailPathology(ReportDetailData, examination.EmployeeCode, examination.ExaminationDate.ToString("yyyy-MM-dd"), examination.ExaminationDate.ToString("yyyy-MM-dd"), examination.ParticipantSourceTypeId.ToString());


                            ReportDetailData.ViewMode = "0";
                            string bytes = await common.GetReportDetail(ReportDetailData, 0);
                            return bytes;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return "";
            }
            return "";
        }

        #endregion


        #region Other Sub Group
        [HttpPost]
        public async Task<CommonDataOut> BindOtherSubGroupMasterByEmpId()
        {
            // Reads a bare JSON number as the employee id, so a body of 42 gives 42. A non-numeric
            // body throws and yields status 0.
            CommonDataOut um;
            CommonDataOut CommonDataOutObj = new CommonDataOut();

            try
            {

                long empid = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {

                    var newData = await sr.ReadToEndAsync();
                    empid = JsonConvert.DeserializeObject<long>(newData);

                }
                // The whole dataset is serialized and encoded with status 1, even if its tables
                // are empty.
                DataSet employee = await _OPDQuickDB.OtherSubGroupMasterByEmpId(empid);
                um = new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employee))
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                um = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }

            return um;
        }
        #endregion



        #region Task Dashlet
        [HttpPost]
        public async Task<CommonDataOut> DashletDataBind()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            List<MyDashboard.GetDashletlist> getData = new List<MyDashboard.GetDashletlist>();

            try
            {

                // Status codes here differ from the save endpoints: 1 for data, 3 for an empty
                // list and -1 for an exception. Data is an empty string whenever there is nothing
                // to return.
                getData = await _OPDQuickDB.DashletDataBind();

                if (getData.Count <= 0)
                {
                    CommonDataOutObj.StatusCode = 3;//no record found
                    CommonDataOutObj.StatusMessage = "No Record Found";
                    CommonDataOutObj.Data = string.Empty;
                    return CommonDataOutObj;

                }

                CommonDataOutObj.StatusCode = 1;//Success
                CommonDataOutObj.StatusMessage = "Sucess";
                CommonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(getData));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;

            }

            return CommonDataOutObj;

        }


        [HttpPost]
        public async Task<CommonDataOut> OnPostSaveDashlet()
        {
            // Expects a JSON object with RoleDashletImportDetailXml and passes that text unchanged
            // to _OPDQuickDB.OnPostSaveDashlet. A missing body or a null property throws and gives
            // status -1.
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            SaveDashletIn Model = new SaveDashletIn();
            try
            {


                string roleDashletImportDetailXml;

                using (StreamReader reader = new StreamReader(Request.Body))
                {

                    var newData = await reader.ReadToEndAsync();
                    Model = JsonConvert.DeserializeObject<SaveDashletIn>(newData);

                }
                roleDashletImportDetailXml = string.Empty;
                roleDashletImportDetailXml = Model.RoleDashletImportDetailXml.ToString();

                string getData = await _OPDQuickDB.OnPostSaveDashlet(roleDashletImportDetailXml);
                // Only the exact reply "1" counts as success; any other reply gives status 3.
                if (getData == "1")
                {
                    CommonDataOutObj.StatusCode = 1;
                    CommonDataOutObj.StatusMessage = "Sucess";
                    // On success Data holds the encoded JSON form of the reply "1", not a saved
                    // record.
                    CommonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(getData));
                    return CommonDataOutObj;
                }
                else
                {
                    CommonDataOutObj.StatusCode = 3;
                    CommonDataOutObj.StatusMessage = "Error in Saving Data";
                    CommonDataOutObj.Data = string.Empty;

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                CommonDataOutObj.Data = string.Empty;

            }

            return CommonDataOutObj;

        }

        #endregion


        [HttpPost]
        public async Task<CommonDataOut> BindPrescriptionDropDown()
        {
            CommonDataOut um;
            try
            {

                // Success needs at least one row in the first table. A null dataset, no tables or
                // zero rows return status 0 with "No record found!!!". An exception also returns
                // status 0 but with "Please try again", so only the message tells the two cases
                // apart.
                DataSet dsSelect = await _OPDQuickDB.BindPrescriptionDropDown();

                if (dsSelect != null && dsSelect.Tables.Count > 0 && dsSelect.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsSelect)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };

                }
                else
                    return um = new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return um = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
        }

        /// <summary>
        /// Get IncidentId By ExaminationId
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetIncidetntIdByExaminationId()
        {
            // Expects a JSON object with an ExaminationId member. Convert.ToInt64 accepts a JSON
            // number or a numeric string. A missing key or a non-numeric value ends in the catch
            // with status 0.
            CommonDataOut objCommonDataOut;
            try
            {
                Dictionary<string, dynamic> KeyValuePairs;
                long ExaminationId;
                long IncidentId;
                using (StreamReader sr = new(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    KeyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    ExaminationId = Convert.ToInt64(KeyValuePairs["ExaminationId"]);

                }
                // The incident id from _ExaminationDB is returned as encoded JSON with status 1,
                // whatever value it has.
                IncidentId = await _ExaminationDB.GetIncidetntIdByExaminationId(ExaminationId);
                return objCommonDataOut = new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IncidentId)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return objCommonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
        }



        [HttpPost]
        public async Task<CommonDataOut> GetAzureAccidentPhotos()
        {
            // Takes the same request shape as GetIncidetntIdByExaminationId but is keyed by
            // AccidentId.
            CommonDataOut objCommonDataOut;
            try
            {
                Dictionary<string, dynamic> KeyValuePairs;
                long AccidentId;


                using (StreamReader sr = new(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    KeyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data);
                    AccidentId = Convert.ToInt64(KeyValuePairs["AccidentId"]);
                }
                // The photo details dataset is returned whole as encoded JSON with status 1, even
                // when it has no rows, so callers must check its tables themselves.
                DataSet dsAzurePhotodetails = await _OPDQuickDB.GetAzureAccidentPhotos(AccidentId);
                return objCommonDataOut = new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsAzurePhotodetails)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return objCommonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
        }
        #endregion Method

    }
}
