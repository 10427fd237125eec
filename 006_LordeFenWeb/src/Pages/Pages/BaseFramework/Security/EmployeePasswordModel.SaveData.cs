/*
 * Handles a posted batch of employee login rows. For each row, it checks that the value to be used
 * as the user name is not already taken, and it stops at the first conflict before anything is
 * saved. If every row passes, the whole payload goes to CreateOrUpdateEmployeeDetail. Success then
 * writes an audit entry and checks the licensed user limit. Every outcome returns a StatusInfo as
 * JSON, with StatusId 0 marking failure.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class EmployeePasswordModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostSaveData([FromBody] object DataList)
        {
            // The body is re-serialized and parsed dynamically, so a missing DataList or field
            // only fails at runtime and lands in the catch block.
            dynamic Data = JsonConvert.DeserializeObject(DataList.ToString());
            StatusInfo objStatusInfo = new StatusInfo();
            try
            {
                foreach (dynamic obj in Data.DataList)
                {
                    string TypeId = obj.TypeId;
                    // Rows whose UserName, EmailId and MobileNo are all empty strings skip
                    // validation but are still part of the data saved below.
                    if (obj.UserName != "" || obj.EmailId != "" || obj.MobileNo != "")
                    {
                        EmployeePassword employeeDetail = new EmployeePassword()
                        {
                            UserId = obj.Id,
                            EmployeeId = obj.EmployeeId,
                            UserName = obj.UserName,
                            EmailId = obj.EmailId,
                            MobileNo = obj.MobileNo,
                            Name = obj.Name,
                            OrgId = SecuritySession.UserProfile.OrgId
                        };
                        StatusInfo lstObject = new StatusInfo();

                        // Despite its name, errorFound starts true and becomes false once a
                        // conflict is found, so false means reject the batch.
                        bool errorFound = true;
                        StringBuilder errorMessage = new();
                        // With TypeId 2, the email replaces the user name before the checks. For
                        // example, a row with TypeId "2" and EmailId "a@b" has its user-name
                        // uniqueness tested against "a@b".
                        if (Convert.ToInt32(TypeId) == 2) employeeDetail.UserName = obj.EmailId;

                        // All three duplicate queries run for every row, but only the one matching
                        // TypeId (2 for email, 1 for mobile) is acted on below.
                        var isDuplicateEmailId = await EmployeePasswordDBObject.IsDuplicateEmailId(employeeDetail);
                        var isDuplicateMobileNo = await EmployeePasswordDBObject.IsDuplicateMobileNo(employeeDetail);
                        var isDuplicateUserName = await EmployeePasswordDBObject.IsDuplicateUserName(employeeDetail);
                        if (Convert.ToInt32(TypeId) == 2 && isDuplicateEmailId)
                        {
                            errorMessage.Append("EmailId must be unique to set as username");
                            errorFound = false;
                        }
                        if (Convert.ToInt32(TypeId) == 1 && isDuplicateMobileNo)
                        {
                            errorMessage.Append("MobileNo must be unique to set as username");
                            errorFound = false;
                        }
                        // The user-name check only applies if no email or mobile conflict was
                        // already recorded, so the message holds a single reason.
                        if (errorFound && isDuplicateUserName)
                        {
                            errorMessage.Append("UserName must be unique");
                            errorFound = false;
                        }
                        // Returning here ends the whole request on the first bad row, so no row in
                        // the batch is saved.
                        if (!errorFound)
                        {
                            lstObject.StatusId = 0;
                            lstObject.StatusText = Convert.ToString(errorMessage);
                            return new JsonResult(lstObject);
                        }
                    }
                }

                // The save runs once for the entire parsed payload, not per row.
                long result = await CreateOrUpdateEmployeeDetail(Data);

                if (result > 0)
                {
                    // Only the first row's TypeId picks the audit text, even if later rows differ.
                    if (Data.DataList[0]["TypeId"] == 1)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20176, "Set Mobile No as Password", 00, "", 3, 2023);
                    }
                    else if (Data.DataList[0]["TypeId"] == 2)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20176, "Set EmailId No as User Name", 00, "", 3, 2023);
                    }
                    else
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20176, "Update Record", 00, "", 3, 2023);
                    }

                    // StatusId takes the limit check's result in both branches, so a success
                    // response carries that value rather than a fixed code.
                    var obj1 = await SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId);
                    objStatusInfo.StatusId = obj1;
                    if (obj1 == -104)
                    {
                        objStatusInfo.StatusText = "Your extra user limit has been exceeded please contact your Administrator";
                        return new JsonResult(objStatusInfo);
                    }
                    else
                    {
                        objStatusInfo.StatusText = "<b>Success</b> User Created Successfully";
                        return new JsonResult(objStatusInfo);
                    }
                }
                else
                {
                    // A result of -101 gets the password-rule message, which includes
                    // MinimumCharacter. Any other non-positive result gets a generic creation
                    // error. Both fall through to the final return.
                    if (result == -101)
                    {
                        objStatusInfo.StatusId = 0;
                        objStatusInfo.StatusText = "<b>Error</b><br>Password should be between " + MinimumCharacter
                                    + " to 15 characters, "
                            + "contain at least 1 Uppercase & 1 Lowercase Alphabet, 1 Numeric & 1 Special character."
                              + "";
                    }
                    else
                    {
                        objStatusInfo.StatusId = 0;
                        objStatusInfo.StatusText = "<b>Error</b> Error On User Creation";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from dynamic field access, is logged and turned
                // into a failure response instead of being rethrown.
                objStatusInfo.StatusId = 0;
                objStatusInfo.StatusText = "Error on loading";
                Serilog.Log.Error(ex.ToString());
            }
            return new JsonResult(objStatusInfo);
        }
    }
}
