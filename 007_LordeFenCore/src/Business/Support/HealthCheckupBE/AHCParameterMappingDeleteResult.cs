/*
 * Carries the outcome of a delete as a status code and message, with no row data.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class AHCParameterMappingDeleteResult
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
}
