namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    /// <summary>
    /// A row of the AHC parameter mapping list.
    /// </summary>
    public class AHCParameterMappingListItem : AHCParameterMapping
    {
    }
}
