/*
 * Narrows AHC parameter mappings by setup group, type and parameter source; each id reads 0 when
 * not set.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class AHCParameterMappingFilter
    {
        public long SetupGroupId { get; set; }
        public int TypeId { get; set; }
        public long ParameterSourceId { get; set; }
    }
}
