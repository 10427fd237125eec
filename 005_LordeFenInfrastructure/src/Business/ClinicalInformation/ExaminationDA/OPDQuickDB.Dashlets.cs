/*
 * Reads the signed-in user's dashlets for one dashlet type from a stored procedure and
 * materialises the rows as a list.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Business.Support.MyDashboardBE;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {
        /// <summary>
        /// The signed-in user's dashlets of one dashlet type.
        /// </summary>
        private async Task<List<MyDashboard.GetDashletlist>> AyGetDashletlist(int dashletTypeMasterId)
        {
            // The user id is read from SecuritySession.UserProfile with no null check, so a
            // profile must be set. Errors are not caught here and reach the caller.
            return (await clConnObj.ExecuteSQLAsync<MyDashboard.GetDashletlist>("sSecurity.pUserDashletGet", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rDashletTypeMasterId", SqlDbType.Int, dashletTypeMasterId.ToString()))).ToList();
        }
    }
}
