/*
 * Builds the field grid for an injury form and sends the two injury notification emails.
 * GetInjuryFormFields loads the field definitions for a record and, for choice fields, builds
 * dropdowns with the saved answer preselected. SendMail and SendMailForConfirmation both follow
 * the same chain: fetch the recipients, fetch the injury or OPD detail row depending on which id
 * is positive, fetch an event template, resolve the organisation's mail settings, then fill the
 * template placeholders, send the email and log it. The OnPost helpers wrap a stored-procedure
 * DataSet in a JsonResult, which the senders unwrap again; on error they log and return an empty
 * DataSet. Organisation, user and department values come from SecuritySession.UserProfile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Collections;
using Serilog;
using static LordeFen.Web.Pages.Pages.Safety.Incident.InjuryListing.InjuryListingCommon;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Web.Pages.Pages.Safety.Incident.InjuryListing;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.InjuryForm
{
    public class InjuryFormCommon
    {
        private readonly IOptions<AppSettings> appSetting;
        /// <summary>
        /// The main connection serves the sExamination procedures; the separate safety connection
        /// is used only for the recipient query in OnPostGetEmailListSafety.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<ConnectionStrings> strSafetyConnectionString;

        public IConfiguration _Configuration { get; }
        public InjuryFormCommon(IOptions<ConnectionStrings> _strConnectionString, IOptions<ConnectionStrings> _strSafetyConnectionString, IConfiguration Configuration)
        {
            strConnectionString = _strConnectionString;
            strSafetyConnectionString = _strSafetyConnectionString;
            _Configuration = Configuration;
        }
        /// <summary>
        /// Each access builds a new clConn, so nothing is shared between two calls.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private clConn clSafetyConnObj
        {
            get
            {
                return new clConn(strSafetyConnectionString);
            }
        }
        private Helper helperObj
        {
            get
            {
                return new Helper(strConnectionString);
            }
        }
        /// <summary>
        /// A new instance per access, sharing this object's connections and configuration; here it
        /// is used only to fetch event templates.
        /// </summary>
        public InjuryListingCommon InjuryListingCommonObj
        {
            get
            {
                return new InjuryListingCommon(strConnectionString, strSafetyConnectionString, _Configuration);
            }
        }

        /// <summary>
        /// Returns an empty list when id is 0 or negative, or when the procedure yields null;
        /// otherwise it returns every row in procedure order, adding dropdowns to types 1 and 2.
        /// </summary>
        public async Task<List<IncidentFormGridModel>> GetInjuryFormFields(long id)
        {
            List<IncidentFormGridModel> IncidentFormGridModelObj = new List<IncidentFormGridModel>();
            List<IncidentFormGridModel> IncidentFormGridModelObj_New = new List<IncidentFormGridModel>();
            if (id > 0)
            {
                string strSQLText = "[sExamination].[pGetInjuryFormFields]";
                // The id is sent as the BigInt parameter @rId, converted through its string form.
                var data = await clConnObj.ExecuteSQLAsync<IncidentFormGridModel>(strSQLText, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString()));
                if (data != null)
                {
                    IncidentFormGridModelObj = data.ToList();
                }
                foreach (var item in IncidentFormGridModelObj)
                {
                    // Only types 1 and 2 are choice fields; all other rows pass through with
                    // ddlFieldList left null.
                    if (item.FieldTypeId == 1 || item.FieldTypeId == 2)
                    {
                        if (item.FieldTypeId == 1)
                        {
                            // Type 1 is a fixed Yes/No choice: "-Select-" has value "0", "Yes" has
                            // "1" and "No" has "2", and the saved response must match "Yes" or
                            // "No" exactly to be preselected.
                            List<SelectListItem> ddlfieldList = new List<SelectListItem>() {
                            new SelectListItem { Text = "-Select-", Value = "0" },
                            new SelectListItem { Text = "Yes", Value = "1",Selected = item.IncidentFieldResponse == "Yes" ? true : false},
                            new SelectListItem { Text = "No", Value = "2",Selected = item.IncidentFieldResponse == "No" ? true : false}
                        };
                            item.ddlFieldList = ddlfieldList;
                        }
                        else if (item.FieldTypeId == 2)
                        {
                            // Entries are neither trimmed nor de-duplicated; for example,
                            // "Minor,Major" gives "-Select-"/0, "Minor"/1 and "Major"/2, and a
                            // saved "Major" preselects value 2.
                            string[] field_list = item.FieldList.Split(',');
                            List<SelectListItem> ddlfieldList = new List<SelectListItem>() {
                            new SelectListItem { Text = "-Select-", Value = "0" }
                        };
                            for (int i = 0; i < field_list.Length; i++)
                            {
                                ddlfieldList.Add(new SelectListItem { Text = field_list[i].ToString(), Value = (i + 1).ToString(), Selected = item.IncidentFieldResponse == field_list[i].ToString() ? true : false });
                            }
                            item.ddlFieldList = ddlfieldList;
                        }
                        // A second pass finds the first entry whose text equals the saved
                        // response, so with duplicate texts the first one's value wins. With no
                        // match, FieldListId and FieldListText stay null.
                        if (!string.IsNullOrEmpty(item.IncidentFieldResponse))
                        {
                            // Because this search includes "-Select-", a saved response with
                            // exactly that text would resolve to value "0".
                            SelectListItem selected = item.ddlFieldList
                            .FirstOrDefault(x => x.Text == item.IncidentFieldResponse);

                            if (selected != null)
                            {
                                selected.Selected = true;
                                item.FieldListId = selected.Value;
                                item.FieldListText = selected.Text;
                            }
                        }
                    }

                    IncidentFormGridModelObj_New.Add(item);
                }

            }
            return IncidentFormGridModelObj_New;
        }
        /// <summary>
        /// Sends the "injury form received" email. It does nothing unless EmployeeId is positive,
        /// and when InjuryId is positive the injury details are used even if ExaminationId is also
        /// set.
        /// </summary>
        public async Task SendMail(long EmployeeId, long InjuryId, long ExaminationId, long LocationId)
        {
            LordeFen.Core.Common.Common _Commonobj = new LordeFen.Core.Common.Common(strConnectionString, null);
            int OrgId = SecuritySession.UserProfile.OrgId;
            if (EmployeeId > 0)
            {
                // Get DataSet
                IActionResult data = await OnPostGetEmailListSafety(EmployeeId, LocationId);
                // These casts depend on the OnPost helpers always returning a JsonResult around a
                // DataSet, which they do even after an exception.
                JsonResult jsonResult = (JsonResult)data;
                DataSet resultDataSet = (DataSet)jsonResult.Value;

                // On this path, every CompanyEmail in the first table is joined with commas into
                // one recipient string; null values become empty segments between the commas.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(resultDataSet))
                {
                    // Extract to list for easier filtering
                    var employees = resultDataSet.Tables[0].AsEnumerable().Select(row => row.Field<string>("CompanyEmail")).ToList();

                    // Convert to a comma-separated string
                    string emails = string.Join(",", employees);

                    IActionResult data1;

                    // Injury records and OPD examinations come from different procedures, but the
                    // code reads the same columns from both.
                    if (InjuryId > 0)
                    {
                        data1 = await OnPostInjuryDetailsforEmail(InjuryId);
                    }
                    else
                    {
                        data1 = await OnPostOPDDetailsforEmail(ExaminationId);
                    }

                    JsonResult jsonResult1 = (JsonResult)data1;
                    DataSet resultDataSet1 = (DataSet)jsonResult1.Value;

                    if (LordeFen.Core.Common.Common.CheckDsIsNull(resultDataSet1))
                    {
                        // Only the first detail row is used.
                        DataRow row = resultDataSet1.Tables[0].Rows[0];
                        string EmployeeName = row["EmployeeName"].ToString();
                        string EmployeeCode = row["EmployeeCode"].ToString();
                        string ExaminationNumber = row["ExaminationNumber"].ToString();
                        string DateTime = string.Empty;
                        // An injury row carries IncidentDateTime and an OPD row carries OPDTime.
                        // Either is formatted as day/month/year with a 12-hour clock and AM/PM,
                        // and the value stays empty when neither column exists.
                        if (row.Table.Columns.Contains("IncidentDateTime"))
                        {
                            DateTime = Convert.ToDateTime(row["IncidentDateTime"]).ToString("dd/MM/yyyy hh:mm tt");
                        }
                        else if (row.Table.Columns.Contains("OPDTime"))
                        {
                            DateTime = Convert.ToDateTime(row["OPDTime"]).ToString("dd/MM/yyyy hh:mm tt");
                        }
                        string Location = row["Location"].ToString();
                        string SubLocation = row["SubLocation"].ToString();
                        string Designation = row["Designation"].ToString();
                        DataSet DS = await InjuryListingCommonObj.GetEventTemplateData(96); // For ItemID injury form received

                        if (LordeFen.Core.Common.Common.CheckDsIsNull(DS))
                        {
                            int Id = 0;
                            int MailTypeId = 0;
                            DataSet maildt = new DataSet();
                            IDictionary<string, int> drKeyValue = null;
                            // The provider name comes from the organisation's user configuration.
                            // CheckMailConfiguration maps it to MailTypeId and Id, which then
                            // select the mail-settings DataSet.
                            string EmailPrvider = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Alert.EMailProvider", 0).ToString();
                            if (EmailPrvider != null)
                            {
                                drKeyValue = _Commonobj.CheckMailConfiguration(EmailPrvider);
                                MailTypeId = int.Parse(drKeyValue["MailTypeId"].ToString());
                                Id = int.Parse(drKeyValue["Id"].ToString());
                                maildt = await _Commonobj.GetMailConfiguration(OrgId.ToString(), MailTypeId, Id);
                            }
                            // All settings come from the first row; EnableSSL must hold text that
                            // bool.Parse accepts and SMTPPort text that int.Parse accepts, or an
                            // exception leaves this method.
                            if (LordeFen.Core.Common.Common.CheckDsIsNull(maildt))
                            {
                                int SMTPPort = int.Parse(maildt.Tables[0].Rows[0]["SMTPPort"].ToString());
                                string FromMail = maildt.Tables[0].Rows[0]["FromMail"].ToString();
                                string SendPassword = maildt.Tables[0].Rows[0]["SendPassword"].ToString();
                                string SendUserName = maildt.Tables[0].Rows[0]["SendUserName"].ToString();
                                string SMTPServer = maildt.Tables[0].Rows[0]["SMTPServer"].ToString();
                                string APIKey = maildt.Tables[0].Rows[0]["APIKey"].ToString();
                                string SecretKey = maildt.Tables[0].Rows[0]["SecretKey"].ToString();
                                bool IsEnable = bool.Parse(maildt.Tables[0].Rows[0]["EnableSSL"].ToString());
                                // Runs once per template row, and each pass reads the subject and
                                // template from row 0.
                                for (int j = 0; j < DS.Tables[0].Rows.Count; j++)
                                {
                                    string CompanyEmail = emails;
                                    // When ExaminationId is positive a fixed subject replaces the
                                    // template's subject, even if an InjuryId was also given.
                                    string Subject = ExaminationId > 0 ? "Injury Form received for Occupational" : DS.Tables[0].Rows[0]["MailSubject"].ToString();
                                    string Body = DS.Tables[0].Rows[0]["Template"].ToString();
                                    // Placeholders are replaced by exact, case-sensitive text; for
                                    // example, "[Location]" becomes "Location - SubLocation" from
                                    // the detail row.
                                    Body = Body.Replace("[Location]", Location + " - " + SubLocation).Replace("[Date Time]", DateTime)
                                        .Replace("[ExaminationNumber]", ExaminationNumber).Replace("[Associate Name]", EmployeeName).Replace("[E. Code]", EmployeeCode)
                                        .Replace("[Designation]", Designation);
                                    // Skips sending when the joined recipient string is empty.
                                    if (CompanyEmail != string.Empty)
                                    {
                                        SendAlertRecipient NotificationServiceClient = new SendAlertRecipient(strConnectionString, this.appSetting);
                                        string A = "";
                                        // The log entry is created only after SendExternalEmail
                                        // returns without throwing.
                                        await NotificationServiceClient.SendExternalEmail(Id, CompanyEmail, FromMail, Subject, Body, "", "", A, APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, true, IsEnable, SendUserName);
                                        await NotificationServiceClient.CreateEmailLogs(CompanyEmail, Body, Subject, "Custom", 95, OrgId, SecuritySession.UserProfile.UserId, 0, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads recipients from the safety database for the employee, the user's organisation and
        /// the location. Errors are logged, not rethrown, and leave an empty DataSet in the result.
        /// </summary>
        public async Task<IActionResult> OnPostGetEmailListSafety(long employeeId, long locationId)
        {
            DataSet resultDataSet = new DataSet();
            try
            {
                resultDataSet = await clSafetyConnObj.getDataSetAsync("[sSafeCommon].[sp_GetEmailListForInjuryForm]", CommandType.StoredProcedure,
                                    clSafetyConnObj.GetSqlParam("@EmployeeId", SqlDbType.BigInt, employeeId.ToString()),
                                    clSafetyConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clSafetyConnObj.GetSqlParam("@LocationId", SqlDbType.Int, locationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error fetching email list for safety: {Message}", ex.Message);
            }
            return new JsonResult(resultDataSet);
        }
        /// <summary>
        /// Returns the detail row for an injury record; this is the branch SendMail and
        /// SendMailForConfirmation take when InjuryId is positive.
        /// </summary>
        public async Task<IActionResult> OnPostInjuryDetailsforEmail(long InjuryId)
        {
            DataSet resultDataSet = new DataSet();
            try
            {
                resultDataSet = await clConnObj.getDataSetAsync("[sExamination].[pGetInjuryFormDetailsForEmail]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@Id", SqlDbType.BigInt, InjuryId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error fetching email list for safety: {Message}", ex.Message);
            }
            return new JsonResult(resultDataSet);
        }
        /// <summary>
        /// OPD details are looked up by examination id within the current user's organisation.
        /// </summary>
        public async Task<IActionResult> OnPostOPDDetailsforEmail(long ExaminationId)
        {
            DataSet resultDataSet = new DataSet();
            try
            {
                resultDataSet = await clConnObj.getDataSetAsync("[sExamination].[pGetOPDDetailsForEmail]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@Id", SqlDbType.BigInt, ExaminationId.ToString()),
                                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error fetching email list for safety: {Message}", ex.Message);
            }
            return new JsonResult(resultDataSet);
        }

        /// <summary>
        /// Sends the injury confirmation email. Unlike SendMail, recipients are chosen by location
        /// alone through the main database; EmployeeId only decides whether anything is sent.
        /// </summary>
        public async Task SendMailForConfirmation(long EmployeeId, long InjuryId, long ExaminationId, long LocationId)
        {
            LordeFen.Core.Common.Common _Commonobj = new LordeFen.Core.Common.Common(strConnectionString, null);
            int OrgId = SecuritySession.UserProfile.OrgId;
            if (EmployeeId > 0)
            {
                // Get DataSet
                IActionResult data = await OnPostGetEmailListForConfirmation(LocationId);
                JsonResult jsonResult = (JsonResult)data;
                DataSet resultDataSet = (DataSet)jsonResult.Value;

                if (LordeFen.Core.Common.Common.CheckDsIsNull(resultDataSet))
                {
                    // Extract to list for easier filtering
                    var employees = resultDataSet.Tables[0].AsEnumerable().Select(row => row.Field<string>("CompanyEmail")).ToList();

                    // Convert to a comma-separated string
                    string emails = string.Join(",", employees);

                    IActionResult data1;

                    if (InjuryId > 0)
                    {
                        data1 = await OnPostInjuryDetailsforEmail(InjuryId);
                    }
                    else
                    {
                        data1 = await OnPostOPDDetailsforEmail(ExaminationId);
                    }

                    JsonResult jsonResult1 = (JsonResult)data1;
                    DataSet resultDataSet1 = (DataSet)jsonResult1.Value;

                    if (LordeFen.Core.Common.Common.CheckDsIsNull(resultDataSet1))
                    {
                        DataRow row = resultDataSet1.Tables[0].Rows[0];
                        string EmployeeName = row["EmployeeName"].ToString();
                        string EmployeeCode = row["EmployeeCode"].ToString();
                        string ExaminationNumber = row["ExaminationNumber"].ToString();
                        string DateTime = string.Empty;
                        if (row.Table.Columns.Contains("IncidentDateTime"))
                        {
                            DateTime = Convert.ToDateTime(row["IncidentDateTime"]).ToString("dd/MM/yyyy hh:mm tt");
                        }
                        else if (row.Table.Columns.Contains("OPDTime"))
                        {
                            DateTime = Convert.ToDateTime(row["OPDTime"]).ToString("dd/MM/yyyy hh:mm tt");
                        }
                        string Location = row["Location"].ToString();
                        string SubLocation = row["SubLocation"].ToString();
                        string Designation = row["Designation"].ToString();
                        // The detail row used for confirmation must also carry an
                        // InjuryConfirmedByName column, or this lookup throws.
                        string InjuryConfirmedByName = row["InjuryConfirmedByName"].ToString();
                        // A different template id from SendMail, so the confirmation uses its own
                        // subject and body.
                        DataSet DS = await InjuryListingCommonObj.GetEventTemplateData(111);

                        if (LordeFen.Core.Common.Common.CheckDsIsNull(DS))
                        {
                            int Id = 0;
                            int MailTypeId = 0;
                            DataSet maildt = new DataSet();
                            IDictionary<string, int> drKeyValue = null;
                            string EmailPrvider = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Alert.EMailProvider", 0).ToString();
                            if (EmailPrvider != null)
                            {
                                drKeyValue = _Commonobj.CheckMailConfiguration(EmailPrvider);
                                MailTypeId = int.Parse(drKeyValue["MailTypeId"].ToString());
                                Id = int.Parse(drKeyValue["Id"].ToString());
                                maildt = await _Commonobj.GetMailConfiguration(OrgId.ToString(), MailTypeId, Id);
                            }
                            if (LordeFen.Core.Common.Common.CheckDsIsNull(maildt))
                            {
                                int SMTPPort = int.Parse(maildt.Tables[0].Rows[0]["SMTPPort"].ToString());
                                string FromMail = maildt.Tables[0].Rows[0]["FromMail"].ToString();
                                string SendPassword = maildt.Tables[0].Rows[0]["SendPassword"].ToString();
                                string SendUserName = maildt.Tables[0].Rows[0]["SendUserName"].ToString();
                                string SMTPServer = maildt.Tables[0].Rows[0]["SMTPServer"].ToString();
                                string APIKey = maildt.Tables[0].Rows[0]["APIKey"].ToString();
                                string SecretKey = maildt.Tables[0].Rows[0]["SecretKey"].ToString();
                                bool IsEnable = bool.Parse(maildt.Tables[0].Rows[0]["EnableSSL"].ToString());
                                for (int j = 0; j < DS.Tables[0].Rows.Count; j++)
                                {
                                    string CompanyEmail = emails;
                                    // Unlike SendMail, the subject always comes from the template,
                                    // whichever id was given.
                                    string Subject = DS.Tables[0].Rows[0]["MailSubject"].ToString();
                                    string Body = DS.Tables[0].Rows[0]["Template"].ToString();
                                    // This template uses different placeholder names; the
                                    // department comes from the signed-in user's profile, not from
                                    // the detail row.
                                    Body = Body.Replace("[LocationName]", Location + " - " + SubLocation).Replace("[InjuryDateTime]", DateTime)
                                        .Replace("[DepartmentName]", SecuritySession.UserProfile.DepartmentName).Replace("[EmployeeName]", EmployeeName)
                                        .Replace("[EmployeeCode]", EmployeeCode).Replace("[InjuryConfirmedByName]", InjuryConfirmedByName);
                                    if (CompanyEmail != string.Empty)
                                    {
                                        SendAlertRecipient NotificationServiceClient = new SendAlertRecipient(strConnectionString, this.appSetting);
                                        string A = "";
                                        // Sending and logging follow the same order as in
                                        // SendMail, with the same fixed log arguments.
                                        await NotificationServiceClient.SendExternalEmail(Id, CompanyEmail, FromMail, Subject, Body, "", "", A, APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, true, IsEnable, SendUserName);
                                        await NotificationServiceClient.CreateEmailLogs(CompanyEmail, Body, Subject, "Custom", 95, OrgId, SecuritySession.UserProfile.UserId, 0, 0);
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Lists confirmation recipients for the user's organisation and the given location from
        /// the main database. It returns an empty DataSet after logging any error.
        /// </summary>
        public async Task<IActionResult> OnPostGetEmailListForConfirmation(long locationId)
        {
            DataSet resultDataSet = new DataSet();
            try
            {
                resultDataSet = await clConnObj.getDataSetAsync("[sExamination].[pGetInjuryFormEmailList]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, locationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error fetching email list for safety: {Message}", ex.Message);
            }
            return new JsonResult(resultDataSet);
        }
    }
}
