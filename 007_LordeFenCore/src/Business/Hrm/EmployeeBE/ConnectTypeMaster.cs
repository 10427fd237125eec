/*
 * A settable record that mixes a type's code, title and HealthCounsellingMainTypeId with a full
 * contact entry: three street lines, city, zip code, country and state ids, phone, email, website,
 * timings, speciality and a cashless flag. Affiliated service and hospital ids, a hospital name
 * and a HelthConnectType string sit beside them, with creating and updating user ids.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class ConnectTypeMaster
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public long HealthCounsellingMainTypeId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public int Id { get; set; }
        public string StreetOne { get; set; }
        public string StreetTwo { get; set; }
        public string StreetThree { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string ContactNo { get; set; }
        public string Timings { get; set; }
        public string Speciality { get; set; }
        public string Remark { get; set; }
        public int CountryId { get; set; }
        public int StateId { get; set; }
        public bool IsCashLess { get; set; }
        public string website { get; set; }
        public string Email { get; set; }
        public int AffiliatedServiceId { get; set; }
        public int AffiliatedHospitalId { get; set; }
        public long UpdatedUserId { get; set; }
        public string HospitalName { get; set; }
        public string HelthConnectType { get; set; }
    }
}
