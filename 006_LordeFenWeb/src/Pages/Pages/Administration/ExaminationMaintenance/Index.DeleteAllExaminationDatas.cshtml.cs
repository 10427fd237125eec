/*
 * Handles a JSON post that deletes examination data for a round group by writing an audit entry,
 * running a stored procedure with the round group id and flag, writing a second audit entry, then
 * returning 1. The audit and deletion run only when the session profile has a non-empty session
 * id, and the result is 1 either way.
 */
using ClosedXML.Excel;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Administration.ExaminationMaintenance
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostDeleteAllExaminationDatas([FromBody] object str)
        {
            // The body is re-read as text and parsed, so RoundGroupId and flag must arrive as
            // integer strings such as "12" for int.Parse.
            dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            int RoundGroupId = int.Parse(obj.RoundGroupId.Value);
            int flag = int.Parse(obj.flag.Value);
            string BtnStr = obj.BtnStr.Value;

            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20459, BtnStr,
                                                0, "Start Delete Examination.", 3, 2023, false, false, null);


                // Both values go to the procedure as text tagged as SQL ints.
                clConnObj.ExecuteNonQuerySQL("[sExamination].[pFindAndDeleteExaminations]",
                                                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, RoundGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flag.ToString()));
            }
           
            // Second audit entry, with an empty message, follows the deletion.
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20459, BtnStr,
                                                0, "", 3, 2023, false, false, null);
            }
               
            return new JsonResult(1);
        }
    }
}
