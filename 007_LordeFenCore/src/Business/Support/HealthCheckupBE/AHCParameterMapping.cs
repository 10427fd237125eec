/*
 * Holds one AHC parameter mapping row: its setup group, type and parameter source, the parameter,
 * four range texts for the risk bands, an obsolete flag, and a status code and message that travel
 * with the row.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class AHCParameterMapping
    {
        public long Id { get; set; }
        public long SetupGroupId { get; set; }
        public int TypeId { get; set; }
        public long ParameterSourceId { get; set; }
        public long ParameterId { get; set; }
        /// <summary>
        /// The bands are free text, so nothing here checks their format or whether they overlap.
        /// </summary>
        public string HighRiskRange { get; set; }
        public string PendingRange { get; set; }
        public string ModerateRange { get; set; }
        public string MildRange { get; set; }
        public bool IsObsolete { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
}
