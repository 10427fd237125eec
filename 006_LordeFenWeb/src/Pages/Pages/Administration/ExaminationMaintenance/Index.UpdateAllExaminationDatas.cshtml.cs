/*
 * Handles a Razor Page POST whose JSON body carries a group id, parameter id, value, flag and
 * button text. The ids, value and flag go to one stored procedure. An audit entry is written only
 * when the session has an id. The handler then returns 1 as JSON.
 */
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Localization;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Administration.ExaminationMaintenance
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostUpdateAllExaminationDatas([FromBody] Object str)
        {
            dynamic jsonData = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            // Each numeric field is read through dynamic JSON and parsed with int.Parse, so text
            // such as "12" works and missing or non-numeric input throws before any database call.
            int GroupId = int.Parse(jsonData.Id.Value);
            int iId = int.Parse(jsonData.ParamId.Value);
            String strVal = jsonData.ParamVal.Value;
            int iFlag = int.Parse(jsonData.Flag.Value);
            String Msg = jsonData.BtnStr.Value;
            clConnObj.ExecuteNonQuerySQL("[sExamination].[pFindAndUpdateExaminationsParameterValues]",
                           clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.Int, GroupId.ToString()),
                            clConnObj.GetSqlParam("@rParamId", System.Data.SqlDbType.Int, iId.ToString()),
                            clConnObj.GetSqlParam("@rParamVal", System.Data.SqlDbType.VarChar, 200, strVal),
                            clConnObj.GetSqlParam("@rFlag", System.Data.SqlDbType.Int, iFlag.ToString()));
            #region ActivityLog
            // The button text from BtnStr becomes the audit message.
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExaminationMaintenance, Msg, 0, "",
                   3, 2023, false, false);
            }
            #endregion ActivityLog
            // The result is the constant 1.
            return new JsonResult(1);
        }
    }
}
