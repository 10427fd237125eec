/*
 * Fetches the round and round-group dropdown lists through stored procedures. Each public method
 * builds its own parameters and hands them to RoundList. RoundList appends the session's
 * organisation id, runs the procedure and maps the rows to Value/Text items.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Round and round-group lists of the health index calculation, as Value/Text, for the
    /// organisation of the session.
    /// </summary>
    public partial class CommonController
    {
        [NonAction]
        public Task<List<SelectListItem>> RoundMasterGet(bool IsActive, int mainTypeId, bool all) =>
            RoundList("sExamination.pRoundMasterGet",
                clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, IsActive.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, mainTypeId.ToString()),
                clConnObj.GetSqlParam("@rAll", SqlDbType.Bit, all.ToString()));

        [NonAction]
        public Task<List<SelectListItem>> RoundGroupMasterGet(bool IsActive, string mainTypeId, int roundId, bool all) =>
            RoundList("sExamination.pRoundGroupMasterGet",
                clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, IsActive.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, mainTypeId),
                clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, roundId.ToString()),
                clConnObj.GetSqlParam("@rAll", SqlDbType.Bit, all.ToString()));

        [NonAction]
        public Task<List<SelectListItem>> RoundGroupMasterPhaseWiseGet(int roundTypeId) =>
            RoundList("sExamination.pRoundGroupMasterPhaseWiseGet",
                clConnObj.GetSqlParam("@rRoundTypeId", SqlDbType.Int, roundTypeId.ToString()));

        private async Task<List<SelectListItem>> RoundList(string procedure, params Microsoft.Data.SqlClient.SqlParameter[] parameters)
        {
            try
            {
                // The organisation id goes last, after the caller's parameters, so no public
                // method has to pass it.
                var all = new List<Microsoft.Data.SqlClient.SqlParameter>(parameters)
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                };
                var rows = await clConnObj.ExecuteSQLAsync<SelectListItem>(procedure, CommandType.StoredProcedure, all.ToArray());
                return rows.ToList();
            }
            catch (Exception ex)
            {
                // Any failure is logged and turns into an empty list, so callers see the same
                // result for an error as for no rows.
                Log.Error(ex, ex.Message);
            }
            return new List<SelectListItem>();
        }
    }
}
