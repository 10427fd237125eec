/*
 * Two POST handlers of the examination maintenance page each parse a JSON body, pass its integers
 * to a stored procedure in the sExamination schema, log an audit entry for the current session and
 * return 1. The first sends a round group, a parameter and a flag. The second sends only a round
 * group and a flag.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Infrastructure;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Administration.ExaminationMaintenance;

public partial class IndexModel : MasterPageModel
{
    #region Database Operation
    public async Task<JsonResult> OnPostUpdateAllExaminationIsAbnormalDatas([FromBody] object str)
    {
        dynamic a = JObject.Parse(str.ToString());

        // Id, ParamId and Flag must arrive as strings holding whole numbers, for example "12". Any
        // other value throws here, before the database is touched.
        int roundGroupId = int.Parse(a.Id.Value);
        int paramId = int.Parse(a.ParamId.Value);
        int flag = int.Parse(a.Flag.Value);
        string btnString = a.BtnStr.Value;

        // The call is synchronous and ignores any row count, so the handler cannot tell whether
        // any examinations matched.
        clConnObj
            .ExecuteNonQuerySQL(
                $"[sExamination].[pFindAndUpdateExaminationsIsnormalFlag]",
                clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, roundGroupId.ToString()),
                clConnObj.GetSqlParam("@rParamId", SqlDbType.Int, paramId.ToString()),
                clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flag.ToString()));

        #region Audit
        //create new audit
        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
        {
            await AuditHelper
                .CreateAuditActivityLog(
                    SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId.ToString(),
                    20459,
                    btnString,
                    0);
        }
        #endregion

        // Once no exception is thrown, the client always receives 1, whatever the procedure
        // changed.
        return new JsonResult(1);
    }

    /// <summary>
    /// Works like the handler above, but without a parameter id.
    /// </summary>
    public async Task<JsonResult> OnPostUpdateHDLCholesterolRatio([FromBody] object str)
    {
        dynamic a = JObject.Parse(str.ToString());

        int roundGroupId = int.Parse(a.Id.Value);
        int flag = int.Parse(a.Flag.Value);
        string btnString = a.BtnStr.Value;

        clConnObj
            .ExecuteNonQuerySQL(
                $"[sExamination].[pFindAndUpdateExaminationsHDLCholesterolRatio]",
                clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, roundGroupId.ToString()),
                clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flag.ToString()));

        #region Audit
        //create new audit
        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
        {
            // Both handlers log under activity code 20459, so the button text is what tells their
            // audit entries apart.
            await AuditHelper
                .CreateAuditActivityLog(
                    SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId.ToString(),
                    20459,
                    btnString,
                    0);
        }
        #endregion

        return new JsonResult(1);
    }

    #endregion
}
