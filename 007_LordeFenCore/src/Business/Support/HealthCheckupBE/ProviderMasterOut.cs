namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    /// <summary>
    /// A provider row as the provider list returns it.
    /// </summary>
    public class ProviderMasterOut : ProviderMaster
    {
    }
}
