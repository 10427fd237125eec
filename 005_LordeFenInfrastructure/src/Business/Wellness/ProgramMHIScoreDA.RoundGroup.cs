/*
 * Adds to ProgramMHIScoreDA the round-group recalculation, which passes each field of the request
 * straight to one stored procedure and hands back the first row it returns.
 */
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Business.WellnessBE.ProgramBE;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public partial class ProgramMHIScoreDA
    {
        /// <summary>
        /// Recalculates the MHI scores of the published setups (comma-separated ids) of one round group.
        /// </summary>
        public async Task<ImportBulkMHIScoreResponse> UpdatMHIScoreFromRoundGroup(BulkMHIFromRoundGroupIn bulkMHIFromRoundGroupIn)
        {
            // SetupIds goes as a single VarChar string rather than a list, so the comma-separated
            // form has to be built before the call.
            var result = await clConnObj.ExecuteSQLAsync<ImportBulkMHIScoreResponse>("[sWellness].[pUpdateMHIScoreFromRoundGroup]",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, bulkMHIFromRoundGroupIn.OrgId.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, bulkMHIFromRoundGroupIn.MainTypeId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, bulkMHIFromRoundGroupIn.SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rSetupIds", SqlDbType.VarChar, bulkMHIFromRoundGroupIn.SetupIds),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, bulkMHIFromRoundGroupIn.LocationId.ToString()),
                clConnObj.GetSqlParam("@rInsertType", SqlDbType.SmallInt, bulkMHIFromRoundGroupIn.InsertType.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, bulkMHIFromRoundGroupIn.UserId.ToString()));
            // A null or empty result gives a new response object instead of null.
            return result?.FirstOrDefault() ?? new ImportBulkMHIScoreResponse();
        }
    }
}
