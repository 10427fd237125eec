/*
 * Holds the connection settings used by all parts of ProgramMHIScoreDA and runs the AHC-automation
 * recalculation, which sends the request fields plus the caller code to one procedure and returns
 * its first row.
 */
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public partial class ProgramMHIScoreDA
    {
        /// <summary>
        /// Injected connection options; every part of the partial class reaches the database
        /// through clConnObj, which is built from these.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Creates a new clConn on each access; the calls in this class read it once for the query
        /// and once per parameter.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public ProgramMHIScoreDA(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Recalculates the MHI scores of the employees of a setup from their AHC results; callFrom tells
        /// the procedure who asked (1 the health index screens, 2 the bulk examination process).
        /// </summary>
        public async Task<ImportBulkMHIScoreResponse> UpdatMHIScoreFromAHCAutomation(BulkMHIFromAHCAutomationIn bulkMHIFromAHCAutomationIn, int callFrom)
        {
            // InProgress is a boolean sent in its text form for a Bit parameter; callFrom is
            // passed through unchanged.
            var result = await clConnObj.ExecuteSQLAsync<ImportBulkMHIScoreResponse>("[sWellness].[pUpdateMHIScoreFromAHCAutomation]",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, bulkMHIFromAHCAutomationIn.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, bulkMHIFromAHCAutomationIn.SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, bulkMHIFromAHCAutomationIn.SetupId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bulkMHIFromAHCAutomationIn.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, bulkMHIFromAHCAutomationIn.LocationId.ToString()),
                clConnObj.GetSqlParam("@rInsertType", SqlDbType.SmallInt, bulkMHIFromAHCAutomationIn.InsertType.ToString()),
                clConnObj.GetSqlParam("@rInProgress", SqlDbType.Bit, bulkMHIFromAHCAutomationIn.InProgress.ToString()),
                clConnObj.GetSqlParam("@rCallFrom", SqlDbType.Int, callFrom.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, bulkMHIFromAHCAutomationIn.UserId.ToString()));
            // Null or empty results give a default response, never null.
            return result?.FirstOrDefault() ?? new ImportBulkMHIScoreResponse();
        }
    }
}
