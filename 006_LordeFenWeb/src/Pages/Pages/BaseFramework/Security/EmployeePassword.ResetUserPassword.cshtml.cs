/*
 * Handles a posted batch of employee user records for role assignment and password or user-name
 * resets, and replies with a JSON status. The posted DataList is parsed as dynamic JSON and handed
 * whole to CreateOrUpdateAssingRole. On success, an audit entry is chosen from the first record's
 * TypeId, and the organisation's licensed user limit is checked to build the reply. Failures and
 * exceptions all return StatusId 0 with a message.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class EmployeePasswordModel : MasterPageModel
    {
        /// <summary>
        /// Always returns a JsonResult wrapping a StatusInfo, even when an exception occurs.
        /// </summary>
        public async Task<IActionResult> OnPostResetUserPasswordAsync()
        {
            StatusInfo statusInfo = new StatusInfo();
            try
            {
                // Expects DataList's text to be a JSON object with a DataList array. Malformed
                // JSON or a missing array throws and falls through to the catch block.
                dynamic _jObject = JsonConvert.DeserializeObject(DataList.ToString());

                foreach (var data in _jObject.DataList)
                {
                    string webPrimaryIdValue = data.TypeId;

                    // Records whose RoleId is missing, empty or "0" are passed over by this loop.
                    if (!string.IsNullOrEmpty(data.RoleId?.ToString()) && data.RoleId.ToString() != "0")
                    {
                        EmployeePassword oEmployeePassword = new EmployeePassword();
                        oEmployeePassword.UserId = data.Id;
                        oEmployeePassword.EmployeeId = data.EmployeeId;

                        oEmployeePassword.OrgId = SecuritySession.UserProfile.OrgId;
                        oEmployeePassword.RoleId = data.RoleId;
                        StatusInfo _statusInfo = new StatusInfo();
                        var _ret = true;
                        StringBuilder _sb = new StringBuilder();

                        if (_ret == false)
                        {
                            _statusInfo.StatusId = 0;
                            _statusInfo.StatusText = Convert.ToString(_sb);
                            return new JsonResult(_statusInfo);
                        }
                    }
                }

                // The whole parsed object is passed, not only the records checked above. A
                // positive result means success, -101 selects the mobile-number message, and any
                // other value reports a creation error.
                long _isSucsess = await CreateOrUpdateAssingRole(_jObject);

                if (_isSucsess >0)
                {
                    // Only the first record's TypeId chooses the audit text. For example, a first
                    // TypeId of 2 logs "Set EmailId No as User Name". An empty DataList makes this
                    // index throw, which the catch block turns into "Error on loading".
                    if (_jObject.DataList[0]["TypeId"] == 1)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    20176, "Set Mobile No as Password", 0, "", 3, 2023, false);
                    }
                    else if (_jObject.DataList[0]["TypeId"] == 2)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    20176, "Set EmailId No as User Name", 0, "", 3, 2023, false);

                    }
                    else
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    20176, "Update Record", 0, "", 3, 2023, false);

                    }
                    // The check runs only after a successful save. Its code becomes the StatusId
                    // in both branches, so -104 returns the limit-exceeded text with StatusId
                    // -104.
                    int storeProcStatusCode = await SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId);
                    if (storeProcStatusCode == -104)
                    {
                        statusInfo.StatusId = Convert.ToInt64(storeProcStatusCode);
                        statusInfo.StatusText = "Your extra user limit has been exceeded please contact your Administrator";

                    }
                    else
                    {
                        statusInfo.StatusId = Convert.ToInt64(storeProcStatusCode);
                        statusInfo.StatusText = "<b>Success</b> Role Assigned Successfully";

                    }

                      
                }
                else if (_isSucsess == -101)
                {
                    statusInfo.StatusId = 0;
                    statusInfo.StatusText = Constants.MOBILENUMBERERRORMSG;
                }
                else
                {
                    statusInfo.StatusId = 0;
                    statusInfo.StatusText = "<b>Error</b> Error On User Creation";
                }
            }
            catch (Exception ex)
            {
                // Catches any failure in parsing, saving, auditing or the licence check. The
                // caller gets a generic message while the full exception is written to the Serilog
                // log.
                statusInfo.StatusId = 0;
                statusInfo.StatusText = "Error on loading";
                Serilog.Log.Error(ex.ToString());
            }
            return new JsonResult(statusInfo);
        }
    }
}
