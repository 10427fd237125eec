/*
 * Sets login passwords for a batch of employees and sends each one their credentials by SMS or
 * email, answering an AJAX post with a JSON StatusInfo. Each posted entry is looked up in the
 * current organization's user store. Known entries with contact details get a supplied or random
 * password, which is hashed and saved, and a row holding the plain-text credentials is added to an
 * in-memory table. After the loop, that table goes to the SMS helper or the email helper, chosen
 * by the type of the last saved entry, and an audit record is written.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;


using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework;

using LordeFen.Infrastructure.Helper;

using LordeFen.Portal;
using LordeFen.Web.Pages;
using System.Data;
using Microsoft.AspNetCore.Authorization;

using Newtonsoft.Json.Converters;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class EmployeePasswordModel : MasterPageModel
    {
        /// <summary>
        /// The body must be an object with a DataList array, and each element is read through
        /// dynamic member access, so property names must match the client payload exactly.
        /// </summary>
        public async Task<IActionResult> OnPostUpdatePasswordAsync([FromBody] JObject DataList)
        {
            StatusInfo statusInfo = new StatusInfo();
            try
            {
                // The JObject is written back to text and parsed again so that the rows can be
                // walked with dynamic member access.
                dynamic dynObj = JsonConvert.DeserializeObject(DataList.ToString());
                // iCnt ends up holding the TypeId of the last entry that passed the checks below,
                // and that value alone picks the delivery channel after the loop.
                int iCnt = 0;
                // iSms is incremented for every posted entry, including unknown and skipped ones,
                // so it is zero only when DataList is empty.
                int iSms = 0;
                DataSet Sds = new DataSet();
                // Later code writes MsgText and Subject by position (index 2 and 3), so this
                // column order must stay as it is.
                DataTable sDt = new DataTable();
                sDt.Columns.Add("MobileNo");
                sDt.Columns.Add("EmailId");
                sDt.Columns.Add("MsgText");
                sDt.Columns.Add("Subject");
                // Collects the names of users that were not found, each followed by a comma.
                System.Text.StringBuilder Csv = new System.Text.StringBuilder();
                foreach (dynamic dRow in dynObj.DataList)
                {
                    bool IsExists = false;
                    Core.Framework.BaseFrameworkBE.EmployeePassword Obj = new Core.Framework.BaseFrameworkBE.EmployeePassword();
                    Obj.UserName = dRow.UserName;
                    Obj.Name = dRow.Name;
                    Obj.OrgId = SecuritySession.UserProfile.OrgId;
                    // The lookup uses UserName, Name and the session's OrgId.
                    IsExists = await EmployeePasswordDBObject.IsUserExist(Obj);
                    if (!IsExists)
                    {
                        Csv.Append(dRow.Name + ",");
                    }
                    else if (dRow.Id != "" && dRow.UserName != "" && (dRow.EmailId != "" || dRow.MobileNo != ""))
                    {
                        // A row is only built for a known user with an Id, a UserName and at least
                        // one of email or mobile. Other known users are skipped without any
                        // message.
                        DataRow Row = sDt.NewRow();
                        Row["MobileNo"] = dRow.MobileNo ?? "";
                        Row["EmailId"] = dRow.EmailId;

                        string Password = string.Empty;
                        Core.Framework.BaseFrameworkBE.EmployeePassword tObj = new Core.Framework.BaseFrameworkBE.EmployeePassword
                        {
                            TypeId = dRow.TypeId,
                            Id = dRow.Id,
                            EmployeeId = dRow.EmployeeId,
                            Name = dRow.Name ?? "",
                            EmailId = dRow.EmailId ?? "",
                            MobileNo = dRow.MobileNo ?? "",
                            UserName = dRow.UserName
                        };
                        // Overwritten on each qualifying entry, so with TypeIds 4 then 2 the whole
                        // batch goes by email.
                        iCnt = dRow.TypeId;

                        // A blank password gets an 8-character random one. Otherwise, when the
                        // strong-password setting is true, the supplied value must pass
                        // ValidatePassword before it is used.
                        if (dRow.LoginPassword.Value == string.Empty)
                        {
                            // Create random password
                            tObj.Password = CreateRandomPassword(8);
                        }
                        // check password strength                       
                        else if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword")))
                        {
                            if (!await ValidatePassword(dRow.LoginPassword.Value))
                            {
                                // Returning here abandons the rest of the batch. Entries handled
                                // earlier in the loop have already been saved.
                                TempData["ErrorMessage"] = $"Password should be between {this.MinimumCharacter} to 15 characters, " +
                                    $"contain at least 1 Uppercase, 1 Lowercase, 1 Numeric and 1 Special character.";
                                statusInfo.StatusId = 0;
                                statusInfo.StatusText = Convert.ToString(TempData["ErrorMessage"]);
                                return new JsonResult(statusInfo);
                            }
                            else
                            {
                                tObj.Password = dRow.LoginPassword.Value;
                            }
                        }
                        else
                        {
                            tObj.Password = dRow.LoginPassword.Value;
                        }

                        if (!string.IsNullOrEmpty(tObj.Password))
                        {
                            Password = tObj.Password;
                            // Only the hash is stored in LoginPassword. The plain value is kept in
                            // Password for the outgoing message.
                            tObj.LoginPassword = Core.Common.Common.EncryptToHashString(tObj.Password, this._configuration);
                        }
                        tObj.IsObsolete = false;
                        tObj.OrgId = SecuritySession.UserProfile.OrgId;
                        tObj.CreatedUserId = SecuritySession.UserProfile.UserId;
                        tObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        tObj.IsFullUpdate = true;
                        List<Core.Framework.BaseFrameworkBE.EmployeePassword> employeePasswords = new List<Core.Framework.BaseFrameworkBE.EmployeePassword>
                        {
                            tObj
                        };
                        if (employeePasswords != null && employeePasswords.Count > 0)
                        {
                            // The single-entry list is saved with a full update flag set on the
                            // entry.
                            long sid = await EmployeePasswordDBObject.CreateEmployeePassword(employeePasswords, false);
                            // Produces text such as "Your Username : u1 Password : Ab3$xYz9", so
                            // the message carries the password in plain text.
                            Row[2] = "Your Username : " + dRow.UserName.ToString() + " Password : " + Password;
                        }
                        Row[3] = "Username and Password";
                        sDt.Rows.Add(Row);
                        Row = null;
                        Password = null;
                        tObj = null;
                    }
                    iSms = iSms + 1;
                }
                // Any unknown user turns the whole response into an error. For example, names A
                // and B give "A,B Not Exists, Please Update Record", and passwords already saved
                // for known users in the same batch stay saved.
                if (!string.IsNullOrEmpty(Convert.ToString(Csv)))
                {
                    // Drops the trailing comma left by the last appended name.
                    Csv = Csv.Remove(Csv.Length - 1, 1);
                    statusInfo.StatusId = 0;
                    statusInfo.StatusText = Convert.ToString(Csv?.ToString() + " Not Exists, Please Update Record");
                    return new JsonResult(statusInfo);
                }
                if (iSms == 0)
                {
                    TempData["ErrorMessage"] = "Enter Mobileno | EmailId For Send Sms | Email";
                    statusInfo.StatusId = 0;
                    statusInfo.StatusText = Convert.ToString(TempData["ErrorMessage"]);
                    return new JsonResult(statusInfo);
                }
                // The dataset is cleared before the single table is added, so the send helpers see
                // exactly one table at index 0.
                Sds.Clear();
                Sds.Tables.Add(sDt);
                // If no entry qualified, no message is sent, no audit is written, and statusInfo
                // is returned as it stands.
                if (Sds.Tables[0].Rows.Count > 0)
                {
                    // TypeId 4 selects SMS, and any other value selects email.
                    if (iCnt == 4)
                    {
                        // The "Custom" and 34 arguments are passed through to the SMS helper
                        // unchanged.
                        var response = await SMSHelperObject.SendSMS(Sds, "Custom", 34);
                        if (response.StatusId == 1)
                        {
                            response.StatusText = "Successfully Sent ";
                            TempData["Message"] = response.StatusText;
                        }
                        else if (response.StatusId == -1002)// record already exist
                        {
                            // A status of -1002 is reported to the caller as a success, the same
                            // as status 1.
                            response.StatusText = "Successfully Sent ";
                            TempData["Message"] = response.StatusText;
                        }
                        else if (response.StatusId == 0)
                        {
                            response.StatusText = "Error in SMS sending ";
                            TempData["ErrorMessage"] = response.StatusText;
                        }
                        // Message is checked before ErrorMessage, so a success message wins if
                        // both keys hold text. Any StatusId other than 1, -1002 or 0 sets neither
                        // key here.
                        if (!string.IsNullOrEmpty(Convert.ToString(TempData["Message"])))
                        {
                            statusInfo.StatusId = 1;
                            statusInfo.StatusText = Convert.ToString(TempData["Message"]);
                        }
                        else if (!string.IsNullOrEmpty(Convert.ToString(TempData["ErrorMessage"])))
                        {
                            statusInfo.StatusId = 0;
                            statusInfo.StatusText = Convert.ToString(TempData["ErrorMessage"]);
                        }

                         // The audit entry is written whatever the send outcome was.
                         await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                20176, "SMS Send",
                                0, "", 3,
                                2023);
                    }
                    else
                    {
                        var response = await SendAlertRequestObject.SendEmail(Sds, "Custom", 34);
                        if (response.StatusId == 1)
                        {
                            response.StatusText = "Successfully Sent ";
                            TempData["Message"] = response.StatusText;
                        }
                        else if (response.StatusId == -1002)// record already exist
                        {
                            response.StatusText = "Successfully Sent ";
                            TempData["Message"] = response.StatusText;
                        }
                        else if (response.StatusId == 0)
                        {
                            response.StatusText = "Error in Email sending ";
                            TempData["ErrorMessage"] = response.StatusText;
                        }
                        // The status mapping and the audit call mirror the SMS branch, including
                        // the same "SMS Send" activity label.
                        if (!string.IsNullOrEmpty(Convert.ToString(TempData["Message"])))
                        {
                            statusInfo.StatusId = 1;
                            statusInfo.StatusText = Convert.ToString(TempData["Message"]);
                        }
                        else if (!string.IsNullOrEmpty(Convert.ToString(TempData["ErrorMessage"])))
                        {
                            statusInfo.StatusId = 0;
                            statusInfo.StatusText = Convert.ToString(TempData["ErrorMessage"]);
                        } await AuditHelper.CreateAuditActivityLog(
                                  SecuritySession.UserProfile.OrgId,
                                  SecuritySession.UserProfile.UserId,
                                  SecuritySession.UserProfile.SessionId,
                                  20176, "SMS Send",
                                  0, "", 3,
                                  2023);
                    }
                }
                Sds = null;
                sDt = null;
                Csv = null;
            }
            catch (Exception ex)
            {
                // Any exception in the batch, including from the dynamic row access, gives
                // StatusId 0 with a generic text. The full exception is logged through Serilog.
                statusInfo.StatusId = 0;
                statusInfo.StatusText = "Error on loading";
                Log.Error(ex.ToString());

            }
            // Reached after a completed send, after an exception, or when no rows qualified. In
            // that last case the StatusInfo fields were never assigned.
            return new JsonResult(statusInfo);

        }
    }
}
