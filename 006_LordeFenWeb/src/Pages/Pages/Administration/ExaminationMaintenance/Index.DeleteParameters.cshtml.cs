/*
 * Two Razor Pages POST handlers delete examination setup parameters. Each handler reads a JSON
 * body, takes an employee code and two integer identifiers from it, and passes them to a stored
 * procedure through clConnObj. The procedure's scalar result is sent back to the caller as JSON.
 * An audit activity entry is awaited only when that result is "Success" and the session profile
 * has a session id.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure.Helper;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Azure.Storage.Shared.Protocol;
using Microsoft.Azure.Storage.Auth;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
namespace LordeFen.Web.Pages.Pages.Administration.ExaminationMaintenance
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostDeleteGeneralParameters([FromBody] object str)
        {
            // The body is bound as object and parsed again from its string form. Int32.Parse
            // receives a dynamic value, so SetupId and GeneralTemplateId must arrive as JSON
            // strings, for example "SetupId":"12" gives 12. A missing property or non-numeric text
            // throws before any database call.
            dynamic syncList = JObject.Parse(str.ToString());
            string empCode = syncList.EmpCode.Value;
            int SetupId = Int32.Parse(syncList.SetupId.Value);
            int GeneralTemplateId = Int32.Parse(syncList.GeneralTemplateId.Value);
            
            string _str = string.Empty;
            // The parsed integers are turned back into text because GetSqlParam is given string
            // values here.
            _str = clConnObj.ExecuteSQLScalar("[sExamination].[pDeleteGeneralParameters]",
               clConnObj.GetSqlParam("@rEmpCode", SqlDbType.VarChar, 300, empCode),
               clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4, SetupId.ToString()),
               clConnObj.GetSqlParam("@rGeneralTemplateId", SqlDbType.Int,  GeneralTemplateId.ToString())
               ).ToString();

            // Any other result, such as a message from the procedure, is returned unchanged and is
            // not audited.
            if (_str == "Success")
            {
                // With a null or empty session id the audit is skipped, but the response is still
                // sent.
                if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId))
                {

                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
   LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId.ToString(), 20459, "Delete General Parameter", 0, "", 3, 2023, false, false);

                }
            }

            return new JsonResult(_str);
        }








        public async Task<JsonResult> OnPostDeleteTestParameters([FromBody] object str)
        {
            // The parsing matches the general handler, with TestId read in place of
            // GeneralTemplateId.
            dynamic syncList = JObject.Parse(str.ToString());
            string empCode = syncList.EmpCode.Value;
            int SetupId = Int32.Parse(syncList.SetupId.Value);
            int TestId = Int32.Parse(syncList.TestId.Value);

            string _str = string.Empty;
            // TestId is supplied as the procedure parameter @rGeneralTemplateId.
            _str = clConnObj.ExecuteSQLScalar("[sExamination].[pDeleteTestParameters]",
               clConnObj.GetSqlParam("@rEmpCode", SqlDbType.VarChar, 300, empCode),
               clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4, SetupId.ToString()),
               clConnObj.GetSqlParam("@rGeneralTemplateId", SqlDbType.Int, TestId.ToString())
               ).ToString();

            if (_str == "Success")
            {
                if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId))
                {

                    // The audit arguments are identical to those of the general-parameter handler.
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
   LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId.ToString(), 20459, "Delete General Parameter", 0, "", 3, 2023, false, false);

                }
            }

            return new JsonResult(_str);
        }






    }
    
}
