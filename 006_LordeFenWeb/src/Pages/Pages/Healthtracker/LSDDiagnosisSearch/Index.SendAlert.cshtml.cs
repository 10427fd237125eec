/*
 * Sends one alert to the employees matched by the posted search filters, on whichever of SMS,
 * e-mail and push the request ticks. The JSON body supplies the filters, the text and a
 * comma-separated channel list. One stored procedure call loads the recipient rows. A circular is
 * then saved with one source row per recipient, and its returned id is shared by the attachment
 * folder copy, the e-mail queue and the push notification. The three channel results are combined
 * by GetMessage into the JSON reply, and any exception anywhere ends in an empty-string reply.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDDiagnosisSearch
{ 
 
    public partial class IndexModel : MasterPageModel
    {
         public async Task<JsonResult> OnPostSendAlertAsync(string str)
        {
            LordeFen.Core.Common.Common objCommon = new LordeFen.Core.Common.Common(strConnectionString);
            try
            {
                // The body must be a JSON object whose properties are read by name below. A
                // missing property or invalid JSON throws and is answered by the catch at the end.
                dynamic Dataobject = JObject.Parse(str.ToString());
                // All three results exist up front, so GetMessage always receives three objects.
                // An unselected or skipped channel keeps its default StatusInfo.
                LordeFen.Core.Framework.UtilityBE.StatusInfo SMSStatus = new LordeFen.Core.Framework.UtilityBE.StatusInfo();
                LordeFen.Core.Framework.UtilityBE.StatusInfo MailStatus = new LordeFen.Core.Framework.UtilityBE.StatusInfo();
                LordeFen.Core.Framework.UtilityBE.StatusInfo NotificationStatus = new LordeFen.Core.Framework.UtilityBE.StatusInfo();
                // Single quotes are stripped from both texts, so "Don't" becomes "Dont". Only
                // these stripped values are used afterwards, for the query, the circular, the rows
                // and every channel.
                string Subject = Dataobject.Subject.Value.Replace("'", "");
                string Message = Dataobject.Message.Value.Replace("'", "");
                Boolean _rNotificationAlert = false;
                Boolean _rIsEmailnotification = false;
                Boolean _rIsSmsnotification = false;
                // Each entry must be exactly "1" (SMS), "2" (e-mail) or "3" (push). For example,
                // "1,3" selects SMS and push, while " 2" with a space matches nothing and is
                // ignored.
                string[] _TypeArray = Dataobject.TypeString.Value.Split(',');
                if (_TypeArray.Length > 0)
                {
                    for (int i = 0; i < _TypeArray.Length; i++)
                    {
                        if (_TypeArray[i] == "1")
                        {
                            _rIsSmsnotification = true;
                        }
                        if (_TypeArray[i] == "2")
                        {
                            _rIsEmailnotification = true;
                        }
                        if (_TypeArray[i] == "3")
                        {
                            _rNotificationAlert = true;
                        }
                    }
                }
                // With no recognised channel, no query runs and the reply is built from the three
                // default results.
                if (_rNotificationAlert || _rIsEmailnotification || _rIsSmsnotification)
                {
                    // The screen builds no condition of its own: no text from the request is run as SQL.
                    DataSet Employee = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisSearchListDataSet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, 0), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, 0), clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 0), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, Dataobject.SectorId.Value), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, Dataobject.VerticalId.Value), clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, Dataobject.CompanyGroupId.Value), clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, Dataobject.EmployeeCompanyId.Value), clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, Dataobject.LocationMainGroupId.Value), clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, Dataobject.LocationSubGroupId.Value), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, Dataobject.StoreLocationId.Value), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, Dataobject.FunctionId.Value), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, Dataobject.DepartmentGroupId.Value), clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, Dataobject.EmployeeCode.Value), clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, Dataobject.empLastName.Value), clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, Dataobject.empFirstName.Value), clConnObj.GetSqlParam("@rSqlColdition", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rSubject", SqlDbType.VarChar, Subject), clConnObj.GetSqlParam("@rMsgText", SqlDbType.VarChar, Message), clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, Dataobject.DepartmentId.Value.ToString()), clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, Dataobject.TargetGroupId.Value.ToString()), clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.VarChar, Dataobject.EmployeeIds.Value));

                    // Everything below runs only when CheckDsIsNull returns true for the loaded
                    // rows. Otherwise the reply again carries the untouched defaults.
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(Employee))
                    {
                        // Still 0 while the source rows are built; it receives the real id only
                        // after CreateCircular returns.
                        long AlerNotificationtId = 0;
                        List<LordeFen.Core.Business.CommunicationBE.Circular> smslist = new List<LordeFen.Core.Business.CommunicationBE.Circular>();
                        {
                            LordeFen.Core.Business.CommunicationBE.Circular CirculareObject = new LordeFen.Core.Business.CommunicationBE.Circular();
                            {
                                CirculareObject.CircularId = 0;
                                CirculareObject.Title = Subject;
                                CirculareObject.Remark = Message;
                                CirculareObject.StartDate = DateTime.Now;
                                CirculareObject.CreatedUserId = SecuritySession.UserProfile.UserId;
                                CirculareObject.OrgId = SecuritySession.UserProfile.OrgId;
                            };
                            // Each recipient row must hold an EmployeeId that parses as a long,
                            // and the table must have MsgText and Subject columns. Otherwise a
                            // throw here ends the whole request in the catch.
                            for (int i = 0; i < Employee.Tables[0].Rows.Count; i++)
                            {
                                LordeFen.Core.Business.CommunicationBE.Circular smsObj = new LordeFen.Core.Business.CommunicationBE.Circular();
                                {
                                    smsObj.CircularId = AlerNotificationtId;
                                    smsObj.SourceId = long.Parse(Employee.Tables[0].Rows[i]["EmployeeId"].ToString());
                                    smsObj.SourceTypeId = 95;
                                    smsObj.IsDeleted = false;
                                };
                                smslist.Add(smsObj);

                                // Writing the stripped texts into every row means the same DataSet
                                // handed to SendSMS carries them per recipient.
                                Employee.Tables[0].Rows[i]["MsgText"] = Message;
                                Employee.Tables[0].Rows[i]["Subject"] = Subject;
                            }
                            // One circular is saved for all recipients together with their source
                            // rows. The id it returns ties the folder copy, the attachment path,
                            // the e-mail procedure and the push together.
                            AlerNotificationtId = await CircularServiceClient.CreateCircular(CirculareObject, smslist);

                            if (Dataobject.FolderName.Value != "" && Dataobject.FolderName.Value != String.Empty)
                                SimpleFileCopy(Dataobject.FolderName.Value, AlerNotificationtId);
                        }

                        if (_rIsSmsnotification)
                        {
                            // Templates are passed as "Custom" and 17 here. The whole recipient
                            // DataSet is handed over in one call.
                            SMSStatus = await SMSHelperObject.SendSMS(Employee, "Custom", 17, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                        }
                        if (_rIsEmailnotification)
                        {
                            int _MailTypeId = 0;
                            DataSet _mailConfigFamilyDiscount = new DataSet();

                            int Id = 0;
                            IDictionary<string, int>? dictMailSetting = null;
                            // The configured provider name picks the mail settings.
                            // CheckMailConfiguration must return "MailTypeId" and "Id" entries
                            // that parse as int, or the request ends in the catch.
                            String _EmailProvider = ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString();
                            if (_EmailProvider != null)
                            {

                                dictMailSetting = objCommon.CheckMailConfiguration(_EmailProvider);
                                _MailTypeId = int.Parse(dictMailSetting["MailTypeId"].ToString());
                                Id = int.Parse(dictMailSetting["Id"].ToString());
                                _mailConfigFamilyDiscount = await objCommon.GetMailConfiguration(SecuritySession.UserProfile.OrgId.ToString(), _MailTypeId, Id);

                            }
                            // Mail is queued only when CheckDsIsNull returns true for the
                            // settings. Only the first settings row is read, and its EnableSSL
                            // must parse as a bool.
                            if (LordeFen.Core.Common.Common.CheckDsIsNull(_mailConfigFamilyDiscount))
                            {
                                int SMTPPort = int.Parse(_mailConfigFamilyDiscount.Tables[0].Rows[0]["SMTPPort"].ToString());
                                string FromMail = _mailConfigFamilyDiscount.Tables[0].Rows[0]["FromMail"].ToString();
                                string SendPassword = _mailConfigFamilyDiscount.Tables[0].Rows[0]["SendPassword"].ToString();
                                string SendUserName = _mailConfigFamilyDiscount.Tables[0].Rows[0]["SendUserName"].ToString();
                                string SMTPServer = _mailConfigFamilyDiscount.Tables[0].Rows[0]["SMTPServer"].ToString();
                                string APIKey = _mailConfigFamilyDiscount.Tables[0].Rows[0]["APIKey"].ToString();
                                string SecretKey = _mailConfigFamilyDiscount.Tables[0].Rows[0]["SecretKey"].ToString();
                                bool IsEnable = Boolean.Parse(_mailConfigFamilyDiscount.Tables[0].Rows[0]["EnableSSL"].ToString());

                                for (int mailCout = 0; mailCout < Employee.Tables[0].Rows.Count; mailCout++)
                                {

                                    var CompanyEmail = Employee.Tables[0].Rows[mailCout]["EmailId"].ToString();
                                    {
                                        // Rows with an empty EmailId are skipped. If every row is
                                        // skipped, MailStatus keeps its default values.
                                        if (CompanyEmail != String.Empty)
                                        {
                                            var NotificationServiceClient = new LordeFen.Infrastructure.Component.Alert.AlertProcessor.SendAlertRecipient(strConnectionString, appSetting);
                                            {
                                                // The path points at the org's
                                                // DiagnosisParameterTips folder for this circular id
                                                // and is passed as @rPath.
                                                string Attachment = environment.ContentRootPath + "\\wwwroot\\Content\\" + SecuritySession.UserProfile.OrgId + "\\DiagnosisParameterTips\\" + AlerNotificationtId + "\\";
                                                Task USAsyn = Task.Run(() => demoEmailProvider(CompanyEmail));
                                                Task<Task<DataSet>> ProceedSMSTask = Task.Factory.StartNew(async () =>
                                                {
                                                    return await LordeFenSystemConnObj.ExecDataSetProcAsync("[sAlert].[pSendAlertNotification]", clConnObj.GetSqlParam("@rSendMessageType", SqlDbType.NVarChar, "EMAIL", 1), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString(), 1), clConnObj.GetSqlParam("@rSendMessageTo", SqlDbType.NVarChar, Email, 1), clConnObj.GetSqlParam("@rSendMessageToMobile", SqlDbType.NVarChar, MobileNo, 1), clConnObj.GetSqlParam("@rMessage", SqlDbType.NVarChar, Message, 1), clConnObj.GetSqlParam("@rSubject", SqlDbType.NVarChar, Subject, 1), clConnObj.GetSqlParam("@rNotificationId", SqlDbType.BigInt, AlerNotificationtId, 1), clConnObj.GetSqlParam("@rPath", SqlDbType.NVarChar, Attachment, 1));
                                                });
                                                // Both tasks are awaited before the next recipient
                                                // is processed, so recipients are handled one after
                                                // another.
                                                await USAsyn;
                                                await await ProceedSMSTask;
                                            };
                                            // Set after each queued recipient, so one successful
                                            // recipient is enough for "Successfully Sent".
                                            MailStatus.StatusId = 1;
                                            MailStatus.StatusText = "Successfully Sent";
                                        }
                                    }
                                }
                            }
                        }
                        if (_rNotificationAlert)
                        {
                            // Push reuses the source rows built for the circular and the id that
                            // CreateCircular returned.
                            NotificationStatus = await SendMobileNotification(smslist, Subject, Message, AlerNotificationtId, Dataobject.NotificationTemplate.ToString(), Dataobject.NotificationGroup.ToString());
                        }
                        smslist = null;
                    }
                }

                // GetMessage turns the three results and the three flags into a table, which
                // DataTableToJSON serialises for the reply.
                return new JsonResult(clConnObj.DataTableToJSON(GetMessage(SMSStatus, MailStatus, NotificationStatus, _rIsSmsnotification, _rIsEmailnotification, _rNotificationAlert)));
            }
            catch (Exception)
            {
                // Any failure, from parsing through sending, gives the same empty-string reply
                // with no detail.
                return new JsonResult("");
            }
        }
    }
}
#nullable disable
