/*
 * Carries the search inputs for providers: organisation, place (country, state, city, zip),
 * hospital name and setup group.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderMasterIn
    {
        public int OrgId { get; set; }
        public int CountryId { get; set; }
        public int StateId { get; set; }
        public string City { get; set; }
        public string HospitalName { get; set; }
        /// <summary>
        /// ZipCode is text, so leading zeros are kept.
        /// </summary>
        public string ZipCode { get; set; }
        public long SetUpGroupId { get; set; }
    }
}
