/*
 * Pairs a status code and message with a list of ProviderSectorOut entries, which the constructor
 * starts empty.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class SectorList
    {

        public SectorList()
        {
            ProviderSectorOut = new List<ProviderSectorOut>();

        }

        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }


        public List<ProviderSectorOut> ProviderSectorOut { get; set; }

    }
}
