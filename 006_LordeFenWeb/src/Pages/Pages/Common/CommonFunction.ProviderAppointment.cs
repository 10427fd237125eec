using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Business.Support.HealthCheckupBE;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        /// <summary>
        /// Where a provider appointment's document is kept (Type 1 local, 2 another drive, 3 Azure) and its file name; null when none.
        /// </summary>
        public async Task<ProviderAppointmentDTO> ProviderAppointmentFileInfoGet(long providerAppointmentId)
        {
            var rows = await clConnObj.ExecuteSQLAsync<ProviderAppointmentDTO>("[sSupport].[pProviderAppointmentFileInfoGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, (object)providerAppointmentId));
            return rows?.FirstOrDefault();
        }
    }
}
