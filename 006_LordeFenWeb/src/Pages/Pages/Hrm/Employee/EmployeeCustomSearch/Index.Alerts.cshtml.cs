/*
 * Sends one alert to a set of employees over SMS, email, mobile push and WhatsApp, and returns the
 * option list for one filter field of the employee search. OnPostSendEMailSmsData reads the posted
 * JSON and loads the recipients through GetDataset, which it calls only when the form id is 4. It
 * then runs each channel the request enables and keeps one StatusInfo per channel. From those four
 * results it builds a single JSON reply: 1 when every enabled channel reports StatusId 1,
 * otherwise an error or status text. The push channel first saves a Circular with one source per
 * employee row, then hands the new id to SendMobileNotification. OnPostCheckedandUncheck fills
 * only the list named by the request and returns all sixteen lists, with the others left empty.
 */
using Asp.Versioning;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Sas;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Component.Alert;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel;
using Org.BouncyCastle.Asn1.Pkcs;
using RestSharp;
using Serilog;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Data.Common;
using System.Net.Http.Headers;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
		/// <summary>
		/// Runs the stored procedure [sAlert].[pSendMobileGetDataAlert] with the session org id,
		/// the subject and message of the first entry of _list, and ExcelCode as an Int parameter.
		/// _list must hold at least one entry or the index throws. The caller reads the EmployeeId
		/// and MobileNo columns of table 0 and passes the whole set to the SMS and email senders.
		/// </summary>
		public async Task<System.Data.DataSet> GetDataset(LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel.IndexModel.list questionMasterTypeobj)
        {
            System.Data.DataSet dataSet;
            dataSet = (await clConnObj.getDataSetAsync("[sAlert].[pSendMobileGetDataAlert]", CommandType.StoredProcedure, new SqlParameter[]
            {
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSubject", System.Data.SqlDbType.VarChar, questionMasterTypeobj._list[0].Subject),
                    clConnObj.GetSqlParam("@rMsgText", System.Data.SqlDbType.VarChar, questionMasterTypeobj._list[0].Message),
                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.Int, questionMasterTypeobj.ExcelCode.ToString()),
                    }));
            return dataSet;
        }

        /// <summary>
        /// Returns 1 on full success, an error or status text on partial failure, "No Record Found"
        /// when CheckDsIsNull rejects the recipients, and "Error on loading" whenever no earlier
        /// return is reached.
        /// </summary>
        public async Task<JsonResult> OnPostSendEMailSmsData([FromBody] object str)
        {
            try
            {
                // One result per channel, in order SMS, email, push and WhatsApp. A disabled
                // channel's object is never assigned, so the checks below must always pair it with
                // its flag.
                StatusInfo StatusInfoData1 = new StatusInfo();
                StatusInfo StatusInfoData2 = new StatusInfo();
                StatusInfo StatusInfoData3 = new StatusInfo();
                StatusInfo StatusInfoData4 = new StatusInfo();

                LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification HelperObject = new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, _configuration, appSettings);
                DataSet ds = new DataSet();
                int id;
                DataTable NumberTable = new DataTable();
                NumberTable.Columns.Add("MobileNo", typeof(string));
                NumberTable.Columns.Add("MsgText", typeof(string));
                NumberTable.Columns.Add("Subject", typeof(string));
                NumberTable.Columns.Add("EmailId", typeof(string));

                // str.ToString() gives the raw JSON text of the body, which Newtonsoft then reads
                // into the SMS-from-Excel request type.
                LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel.IndexModel.list questionMasterTypeobj = Newtonsoft.Json.JsonConvert.DeserializeObject<LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel.IndexModel.list>(str.ToString());
                if (questionMasterTypeobj != null)
                {
                    bool IsSMS = questionMasterTypeobj.SMS;
                    bool IsEmail = questionMasterTypeobj.EmailChk;
                    bool IsMobile = questionMasterTypeobj.MobileChk;
                    bool IsWhatsApp = questionMasterTypeobj.WhatsAppChk;


                    string ExcelCode = questionMasterTypeobj.ExcelCode;
                    // An empty _list throws here, and the outer catch turns that into "Error on
                    // loading".
                    string NotificationBody = questionMasterTypeobj._list[0].Message;
                    // _Id picks the recipient query. Only 4 is handled below; for any other value
                    // ds stays the empty DataSet created above, and CheckDsIsNull decides what
                    // happens next.
                    _Id = questionMasterTypeobj.formid;

                    // The session value must be exactly "True"; otherwise, or when no channel is
                    // selected, nothing is sent and the reply is "Error on loading".
                    if (HttpContext.Session.GetString("Alert") == "True")
                    {
                        if (IsSMS || IsEmail || IsMobile || IsWhatsApp)
                        {
                            // The audit entry is written before any sending, so it is recorded
                            // even when every channel later fails.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20140, "Send", 0, String.Empty, 3, 2023, false, false);
                            switch (_Id)
                            {
                                case 4:
                                    ds = await GetDataset(questionMasterTypeobj);
                                    break;
                            }

                            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                            {
                                // Exceptions from any channel are swallowed here. The channels
                                // after the failing one are not attempted, and the reply is built
                                // from the statuses set so far.
                                try
                                {

                                    if (IsSMS)
                                    {
                                        StatusInfoData1 = await HelperObject.SendSMS(ds, "Alert", 36, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                                    }
                                    if (IsEmail)
                                    {
                                        StatusInfoData2 = await HelperObject.SendEmail(ds, "Alert", 36, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                                    }
                                    if (IsMobile)
                                    {
                                        // Each source item is built with CircularId 0 because the
                                        // circular does not exist yet. CreateCircular receives
                                        // both the header and the source list and returns the
                                        // stored id.
                                        long CircularId = 0;
                                        Circular CirculareObject = new Circular();
                                        List<Circular> SourceList = new List<Circular>();
                                        CirculareObject.CircularId = 0;
                                        CirculareObject.Title = "Alert";

                                        CirculareObject.Remark = NotificationBody;
                                        CirculareObject.StartDate = DateTime.Now;
                                        CirculareObject.CreatedUserId = SecuritySession.UserProfile.UserId;
                                        CirculareObject.OrgId = SecuritySession.UserProfile.OrgId;

                                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                        {
                                            Circular CircularNewSourceObject = new Circular();
                                            CircularNewSourceObject.CircularId = CircularId;
                                            // EmployeeId must parse as a long. A bad value throws,
                                            // is caught by the inner catch, and also skips
                                            // WhatsApp.
                                            CircularNewSourceObject.SourceId = long.Parse(ds.Tables[0].Rows[i]["EmployeeId"].ToString());
                                            // The same 95 is used as UserSourceTypeId when the
                                            // notifications are built in SendMobileNotification.
                                            CircularNewSourceObject.SourceTypeId = 95;
                                            CircularNewSourceObject.IsDeleted = false;
                                            SourceList.Add(CircularNewSourceObject);
                                        }

                                        // The circular is saved first so that its id can travel
                                        // with the push notification.
                                        long cId = await _CircularDB.CreateCircular(CirculareObject, SourceList);
                                        CircularId = cId;

                                        // No Message is set on the source items, so the text
                                        // reaches the push only through the NotificationBody
                                        // argument.
                                        StatusInfoData3 = await SendMobileNotification(SourceList, CirculareObject.Title, NotificationBody, CircularId, string.Empty, CirculareObject.OrgId, CirculareObject.CreatedUserId);

                                    }
                                    if (IsWhatsApp)
                                    {
                                        // WhatsApp gets its own one-table set, with the number
                                        // column renamed to WhatsAppContactNo, taken from
                                        // MobileNo, and an empty subject.
                                        DataTable NumberTable1 = new DataTable();
                                        DataSet Ds = new DataSet();
                                        NumberTable1.Columns.Add("WhatsAppContactNo", typeof(string));
                                        NumberTable1.Columns.Add("MsgText", typeof(string));
                                        NumberTable1.Columns.Add("Subject", typeof(string));

                                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                        {
                                            DataRow dr1 = NumberTable1.NewRow();
                                            dr1["WhatsAppContactNo"] = ds.Tables[0].Rows[i]["MobileNo"].ToString();
                                            dr1["MsgText"] = NotificationBody;
                                            dr1["Subject"] = "";
                                            NumberTable1.Rows.Add(dr1);
                                        }
                                        Ds.Tables.Add(NumberTable1);
                                        if (Ds.Tables.Count > 0)
                                        {
                                            long userId = SecuritySession.UserProfile.UserId;
                                            // The org id is converted to int through its string
                                            // form. The returned int becomes the WhatsApp
                                            // StatusId: 1 is success, and 0 and -1 are mapped to
                                            // messages below.
                                            int status = await HelperObject.SendWhatsAppAlertWithoutTemplate(Ds, "Alert", 36, int.Parse(SecuritySession.UserProfile.OrgId.ToString()), userId);
                                            id = status;
                                            StatusInfoData4.StatusId = id;

                                        }


                                    }
                                }
                                catch
                                {
                                }


                                // Success only when every enabled channel has StatusId 1, because
                                // a disabled channel passes through its negated flag. For example,
                                // with SMS 1 and email 0 this chain fails and the email check
                                // below answers.
                                if (StatusInfoData1.StatusId == 1 || !IsSMS)
                                {
                                    if (StatusInfoData2.StatusId == 1 || !IsEmail)
                                    {
                                        if (StatusInfoData3.StatusId == 1 || !IsMobile)
                                        {
                                            if (StatusInfoData4.StatusId == 1 || !IsWhatsApp)
                                            {
                                                return new JsonResult(1);
                                            }
                                        }
                                    }
                                }
                                // Errors are reported in the fixed order SMS, email, push,
                                // WhatsApp, and only the first enabled channel with StatusId 0 is
                                // returned.
                                if (StatusInfoData1.StatusId == 0)
                                {
                                    if (IsSMS)
                                    {
                                        return new JsonResult("Error in SMS sending - " + StatusInfoData1.StatusText);
                                    }
                                }
                                if (StatusInfoData2.StatusId == 0)
                                {
                                    if (IsEmail)
                                    {
                                        return new JsonResult("Error in Email sending - " + StatusInfoData2.StatusText);
                                    }
                                }
                                if (StatusInfoData3.StatusId == 0)
                                {
                                    if (IsMobile)
                                    {
                                        return new JsonResult("Error in Notification sending - " + StatusInfoData3.StatusText);
                                    }
                                }
                                if (StatusInfoData4.StatusId == 0)
                                {
                                    if (IsWhatsApp)
                                    {
                                        return new JsonResult("Error in Error sending in whatsapp");
                                    }
                                }
                                // WhatsApp's -1 means the numbers were rejected. A push StatusId
                                // of -1 ("Not Activate Push Notification") is not matched here and
                                // falls to the text returned below.
                                if (StatusInfoData4.StatusId == -1)
                                {
                                    if (IsWhatsApp)
                                    {
                                        return new JsonResult("Contact No/s is/are not valid");
                                    }
                                }
                                // Fallback for results that are neither 1 nor matched above. For
                                // example, SMS at 1 with push at -1 returns the SMS status text.
                                // The WhatsApp branch returns StatusInfoData3's text. An
                                // email-only request reaches none of these branches and ends with
                                // "Error on loading".
                                if (IsSMS)
                                {
                                    return new JsonResult(StatusInfoData1.StatusText);
                                }
                                else if (IsMobile)
                                {
                                    return new JsonResult(StatusInfoData3.StatusText);
                                }
                                else if (IsWhatsApp)
                                {
                                    return new JsonResult(StatusInfoData3.StatusText);
                                }
                            }
                            else
                            {
                                // Reached when CheckDsIsNull returns false for the recipient set,
                                // which includes the untouched empty DataSet when _Id is not 4.
                                return new JsonResult("No Record Found");
                            }
                        }
                    }

                }
            }
            catch (Exception Ex)
            {
                // Catches anything outside the inner try, such as a null body string or an empty
                // _list, and logs it before the generic reply.
                Log.Error(Ex, Ex.Message);
            }
            return new JsonResult("Error on loading");
        }
        /// <summary>
        /// Needs the user configuration value "Alert.IsActivatePushNotification" to convert to true
        /// and a non-empty list. Otherwise it returns StatusId -1 with a fixed text and sends
        /// nothing.
        /// </summary>
        private async Task<StatusInfo> SendMobileNotification(List<Circular> CircularList, string MessageTitle, string Message, long CircularId, string NotificationTemplate, Int32 OrgId, long UserId)
        {
            StatusInfo statusInfo = new StatusInfo();

            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivatePushNotification")) && CircularList != null && CircularList.Count > 0)
            {
                List<Notification> NotificationList = new List<Notification>();
                // Passed to the FCM sender with no fields set.
                NotificationDetail NotificationFCMDetail = new NotificationDetail();

                // Builds one Notification per circular source, copying its source id and type.
                // UserId here is the sender passed in, not the recipient.
                for (int i = 0; i < CircularList.Count; i++)
                {
                    Notification notificationObj = new Notification();
                    notificationObj.SourceId = CircularList[i].SourceId;
                    notificationObj.SourceTypeId = CircularList[i].SourceTypeId;
                    notificationObj.UserId = UserId;
                    notificationObj.UserSourceTypeId = 95;
                    notificationObj.OrgId = OrgId;
                    notificationObj.SourceMessage = CircularList[i].Message;

                    NotificationList.Add(notificationObj);
                }
                NotificationService notificationService = new NotificationService(strConnectionString, _configuration, options);
                // The service's StatusInfo is returned unchanged, so its StatusId drives the push
                // checks in OnPostSendEMailSmsData.
                StatusInfo statusInfoVar = await notificationService.SendNotificationFCM(36, 1, MessageTitle, Message, NotificationList, NotificationFCMDetail, CircularId, NotificationTemplate);
                statusInfo = statusInfoVar;
            }
            else
            {
                statusInfo.StatusId = -1;
                statusInfo.StatusText = "Not Activate Push Notification for Mobile..!";
                return statusInfo;
            }
            return statusInfo;
        }

        /// <summary>
        /// Request body for OnPostCheckedandUncheck. FieldName must match a switch label exactly,
        /// including case and spaces. IsChecked is not read by the handler.
        /// </summary>
        public class CheckedUncheckRequest
        {
            public string FieldName { get; set; }
            public bool IsChecked { get; set; }
        }
        public IActionResult OnPostCheckedandUncheck([FromBody] CheckedUncheckRequest request)
        {
            try
            {
                // A null body or empty name gives HTTP 400, while an unknown name below still
                // gives HTTP 200 with success false.
                if (request == null || string.IsNullOrEmpty(request.FieldName))
                {
                    return BadRequest(new { success = false, message = "Invalid request" });
                }

                // All sixteen lists start empty so that the reply has the same shape for every
                // field, and the client reads the one that was filled.
                List<SelectListItem> departmentGroups = new List<SelectListItem>();
                List<SelectListItem> designations =  new List<SelectListItem>();
                List<SelectListItem> departments = new List<SelectListItem>();
                List<SelectListItem> nationalities = new List<SelectListItem>();
                List<SelectListItem> companyGroups = new List<SelectListItem>();
                List<SelectListItem> companies = new List<SelectListItem>();
                List<SelectListItem> jobTitle = new List<SelectListItem>();
                List<SelectListItem> status = new List<SelectListItem>();
                List<SelectListItem> MaritalStatus = new List<SelectListItem>();
                List<SelectListItem> Qualification = new List<SelectListItem>();
                List<SelectListItem> Gender = new List<SelectListItem>();
                List<SelectListItem> Contractor = new List<SelectListItem>();
                List<SelectListItem> EmployeeType = new List<SelectListItem>();
                List<SelectListItem> BloodGroup = new List<SelectListItem>();
                List<SelectListItem> MedicalCoverage = new List<SelectListItem>();
                List<SelectListItem> ReligionList = new List<SelectListItem>();
                // For example, "Gender" fills only Gender from BindGenderCheckBoxList, and the
                // other fifteen lists go out empty.
                switch (request.FieldName)
                {
                    case "Department Group":
                        departmentGroups = BindDepartmentGroupCheckBoxList();
                        break;
                    case "Designation":
                        designations = BindEmployeeDesignationCheckBoxList();
                        break;
                    case "Department":
                        departments = BindDepartmentCheckBoxList();
                        break;
                    case "Nationality":
                        nationalities = BindNationalityCheckBoxList();
                        break;
                    case "Company Group":
                        companyGroups = BindCompanyGroupCheckBoxList();
                        break;
                    case "Company":
                        companies = BindCompanyCheckBoxList();
                        break;
                    case "Job Title":
                        jobTitle = BindJobTitleCheckBoxList();
                        break;
                    case "Status":
                        status = BindStatusCheckBoxList();
                        break;
                    case "Marital Status":
                        MaritalStatus = BindMaritalStatusCheckBoxList();
                        break;
                    case "Qualification":
                        Qualification = BindQualificationCheckBoxList();
                        break;
                    case "Gender":
                        Gender = BindGenderCheckBoxList();
                        break;
                    case "Contractor":
                        Contractor = BindContractorCheckBoxList();
                        break;
                    case "Employee Type":
                        EmployeeType = BindEmployeeTypeCheckBoxList();
                        break;
                    case "Blood Group":
                        BloodGroup = BindBloodGroupCheckBoxList();
                        break;
                    case "Medical Coverage":
                        MedicalCoverage = BindMedicalCoverageCheckBoxList();
                        break;
                    case "Religion":
                        ReligionList = BindReligionCheckBoxList();
                        break;

                    default:
                        return new JsonResult(new { success = false, message = "Invalid field name" });
                }

                // The JSON property names come from these variable names, subject to the
                // serializer's naming policy, so renaming a variable changes what the client
                // receives.
                return new JsonResult(new { success = true, data = new { departmentGroups ,designations,departments,nationalities,companyGroups,companies,jobTitle,status,MaritalStatus,Qualification,Gender,Contractor,EmployeeType,BloodGroup,MedicalCoverage,ReligionList } });
            }
            catch (Exception ex)
            {
                // Any exception from a Bind method is logged, and the client receives only a
                // generic failure object.
                Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, message = "An error occurred." });
            }
        }
    }
}
