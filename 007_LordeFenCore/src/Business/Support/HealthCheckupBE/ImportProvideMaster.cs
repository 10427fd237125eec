/*
 * Row shape for importing provider records. All fourteen properties are strings, including
 * CashLess and ZipCode, so converting and validating them is up to the importer.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ImportProvideMaster
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public string AffiliatedService { get; set; }
        public string Timings { get; set; }
        public string Speciallity { get; set; }
        public string StreetOne { get; set; }
        public string StreetTwo { get; set; }
        public string StreetThree { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string CashLess { get; set; }
        public string Remark { get; set; }
    }
}
