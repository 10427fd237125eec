/*
 * Pairs a status code and message with a list of ProviderMasterOut entries, which the constructor
 * starts empty.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderMasterList
    {
        public ProviderMasterList()
        {
            ProviderMasterOut = new List<ProviderMasterOut>();

        }
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<ProviderMasterOut> ProviderMasterOut { get; set; }
    }
}
