using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Common;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Active verticals of a business (sector), as Value/Text rows, read through the caller's connection.
        /// </summary>
        public async Task<DataSet> getVerticalListAsync(clConn connection, int businessId)
        {
            return await connection.getDataSetAsync("select Id as Value,Title as Text from sHrm.tVerticalMaster where IsObsolete = @rIsObsolete and SectorId = @rSectorId",
                CommandType.Text,
                connection.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                connection.GetSqlParam("@rSectorId", SqlDbType.Int, businessId));
        }
    }
}
