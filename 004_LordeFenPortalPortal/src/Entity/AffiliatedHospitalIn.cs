/*
 * Search filter for affiliated hospitals, narrowing by organisation, location, service, hospital
 * name and a cashless setting.
 */
using System.ComponentModel.DataAnnotations;
using System;


namespace LordeFen.Portal.Portal.Entity
{
    public class AffiliatedHospitalIn
    {
        
        /// <summary>
        /// Model validation rejects a zero or negative OrgId; the other filters carry no attribute,
        /// so any value passes.
        /// </summary>
        [Range(1, int.MaxValue, ErrorMessage = "OrgId must be greater than 0")]
        public int OrgId { get; set; }        
        public int CountryId { get; set; }        
        public int StateId { get; set; }        
        public int AffiliatedServiceId { get; set; }        
        public string City { get; set; }        
        public string HospitalName { get; set; }        
        public int CashLess { get; set; }        
        
    }
}
