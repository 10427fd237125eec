/*
 * Two POST handlers on the examination maintenance page each parse a JSON body with dynamic access
 * and call stored procedures through clConnObj. The first passes a round group id and a flag to a
 * template update procedure, then writes an audit entry that carries the client's button text when
 * a session id exists. The second resolves an old and a new participant code to source ids and
 * lists each code that fails to resolve as an HTML item. Only when both codes resolve does it ask
 * a second procedure for a merge verdict, and it returns either text as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using System.Dynamic;

namespace LordeFen.Web.Pages.Pages.Administration.ExaminationMaintenance
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Answers 1 when the update and audit write succeed; failures are logged and then
        /// propagate to the caller.
        /// </summary>
        public async Task<JsonResult> OnPostUpdateGeneralTemplates([FromBody] object str)
        {
            try
            {
                // A missing Id, Flag or BtnStr property, or a non-numeric Id or Flag, throws here
                // and reaches the catch below.
                dynamic _p = JObject.Parse(str.ToString());
                int _SetupId = int.Parse(_p.Id.Value);
                int _Board = int.Parse(_p.Flag.Value);
                string _SggestionMessage = _p.BtnStr.Value;

                clConnObj.ExecuteNonQuerySQL("[sExamination].[pFindAndUpdateExaminationsGeneralTemplates]",
                       new SqlParameter[] {
                       clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, _SetupId.ToString()),
                       clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, _Board.ToString())
                       }
                   );

                // The update has already been committed by this point, so a null or empty session
                // id skips only the audit entry.
                if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(
                            SecuritySession.UserProfile.OrgId,
                            SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId!.ToString(),
                            20459,
                             _SggestionMessage,
                            0,
                            "",
                            3,
                            2023,
                            false,
                            false,
                            null
                            );
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare rethrow keeps the original stack trace, and the client gets an error
                // response instead of the JSON value.
                throw;
            }
            var _Message = 1;
            return new JsonResult(_Message);
        }

        public async Task<JsonResult> OnPostValidateMeargeExamination([FromBody] object str)
        {
            dynamic _p = JObject.Parse(str.ToString());
            string oCode = _p.oCode.Value;
            string nCode = _p.nCode.Value;
            var _str = string.Empty;
            long Participant1SourceId = 0, Participant2SourceId = 0;
            // The setup id comes from the caller's organisation and is not read from the request
            // body.
            int SetupId = IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 8);

            var _msg = await clConnObj.getDataSetAsync("[sExamination].[pGetParticipantSourceId]", CommandType.StoredProcedure,
                new SqlParameter[] {
                clConnObj.GetSqlParam("@rOCode", SqlDbType.VarChar, 300, oCode),
                clConnObj.GetSqlParam("@rNCode", SqlDbType.VarChar, 300, nCode)
                }
                );

            // When the lookup returns no rows, _str stays empty and both ids stay 0, so the
            // validation procedure still runs with zero ids.
            if (_msg.Tables[0].Rows.Count > 0)
            {
                // An id of 0 or less marks a code as unknown. The column names must match the
                // procedure's result set as spelled. For example, ids 0 and 57 produce one Invalid
                // OLD Code item and skip the validation call. Codes are HTML-encoded because the
                // message is returned as markup.
                if (long.Parse(_msg.Tables[0].Rows[0]["Participant1SourecId"].ToString()) > 0)
                    Participant1SourceId = long.Parse(_msg.Tables[0].Rows[0]["Participant1SourecId"].ToString());
                else
                    _str += "<li> Invalid OLD Code " + System.Net.WebUtility.HtmlEncode(oCode) + ", please check !</li><br />";

                if (long.Parse(_msg.Tables[0].Rows[0]["Participant2SourecId"].ToString()) > 0)
                    Participant2SourceId = long.Parse(_msg.Tables[0].Rows[0]["Participant2SourecId"].ToString());
                else
                    _str += "<li> Invalid New Code " + System.Net.WebUtility.HtmlEncode(nCode) + ", please check !</li><br />";
            }
            // Any text in _str means a code failed, so the merge check runs only when both ids
            // resolved.
            if (_str == string.Empty)
                _str = clConnObj.ExecuteSQLScalar("[sExamination].[pValidateMeargeExamination]",
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rParticipant1SourceId", SqlDbType.BigInt, 8, Participant1SourceId.ToString()),
                    clConnObj.GetSqlParam("@rParticipant2SourceId", SqlDbType.BigInt, 8, Participant2SourceId.ToString()),
                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4, SetupId.ToString()),
                      clConnObj.GetSqlParam("@rNCode", SqlDbType.VarChar, 300, nCode)
                    }
                    ).ToString();

            // The client cannot tell from the type alone whether the string is the local error
            // list or the procedure's own result.
            return new JsonResult(_str);
        }
    }
}
