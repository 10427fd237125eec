namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    /// <summary>
    /// The organisation and provider status whose providers are listed for a setup group.
    /// </summary>
    public class SetupGroupWiseProvider
    {
        public int OrgId { get; set; }
        public int Status { get; set; }
    }
}
