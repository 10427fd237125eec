/*
 * Names by Id the single AHC parameter mapping that a delete targets; the Id reads 0 when unset.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class AHCParameterMappingDeleteFilter
    {
        public long Id { get; set; }
    }
}
