/*
 * One row of the affiliated hospital list that EmployeeSearchService.AffiliatedHospitalListGet
 * reads from its stored procedure and returns inside AffiliatedHospitalList: name, service,
 * address parts, contact data, timings and a cashless flag.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class AffiliatedHospitalOut
    {
        public string HospitalName { get; set; }
        public string AffiliatedService { get; set; }
        public string StreetOne { get; set; }
        public string StreetTwo { get; set; }
        public string StreetThree { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string ZipCode { get; set; }
        public string ContactNo { get; set; }
        public string Speciality { get; set; }
        /// <summary>
        /// A per-hospital flag; the CashLess filter that the list request sends to the procedure is
        /// an int instead.
        /// </summary>
        public bool IsCashLess { get; set; }
        public string Timings { get; set; }
        public string ColorCode { get; set; }
        public string website { get; set; }
        public string Email { get; set; }
    }
}
