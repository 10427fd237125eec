/*
 * Two POST handlers for the examination maintenance page each read a JSON body with Id, Flag and
 * BtnStr. They pass the id and flag to a stored procedure for that round group, and log an audit
 * entry with the button text when a session exists. Each then answers with the JSON value 1. The
 * two handlers differ only in which stored procedure they run.
 */
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
namespace LordeFen.Web.Pages.Pages.Administration.ExaminationMaintenance
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostUpdateLDLHDLRatio([FromBody] object str)
        {
            // The body arrives as an untyped object, so its string form is reparsed as JSON and
            // its fields are read dynamically. A missing Id or Flag, or one that is not numeric
            // text, throws here, before the database is touched.
            dynamic retObj = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            int iRoundGroupId = int.Parse(retObj.Id.Value);
            int iFlag = int.Parse(retObj.Flag.Value);
            string strBtnStr = retObj.BtnStr.Value;

            clConnObj.ExecuteNonQuerySQL("[sExamination].[pFindAndUpdateExaminationsLDLHDLRatio]",
                clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.Int, iRoundGroupId.ToString()),
                clConnObj.GetSqlParam("@rFlag", System.Data.SqlDbType.Int, iFlag.ToString())
            );
            // Auditing is skipped when the session id is null or empty, but the update above has
            // already run either way.
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExaminationMaintenance,
                    strBtnStr, 0, "", 3, 2023);
            }
            // The handler returns 1 whenever no exception occurs and does not look at the
            // procedure's outcome.
            return new JsonResult(1);
        }
        public async Task<JsonResult> OnPostUpdateAudiometryDB([FromBody] object str)
        {
            // The body is parsed the same way as in the LDL/HDL handler; only the procedure called
            // below differs.
            dynamic retObj = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            int iRoundGroupId = int.Parse(retObj.Id.Value);
            int iFlag = int.Parse(retObj.Flag.Value);
            string strBtnStr = retObj.BtnStr.Value;

            clConnObj.ExecuteNonQuerySQL("[sExamination].[pFindAndUpdateExaminationsAudiometryDB]",
                clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.Int, iRoundGroupId.ToString()),
                clConnObj.GetSqlParam("@rFlag", System.Data.SqlDbType.Int, iFlag.ToString())
            );
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExaminationMaintenance,
                    strBtnStr, 0, "", 3, 2023);
            }
            return new JsonResult(1);
        }
    }
}
