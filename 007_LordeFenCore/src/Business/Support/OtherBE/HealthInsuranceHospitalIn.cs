namespace LordeFen.Core.Business.Support.OtherBE {
    /// <summary>
    /// A hospital search: by state and city, or near a point when Latitude and Longitude are given.
    /// </summary>
    public class healthInsuranceHospitalIn {
        public string? StateCode { get; set; }
        public string? CityCode { get; set; }
        public string? PinCode { get; set; }
        public string? Category { get; set; }
        public string? Latitude { get; set; }
        public string? Longitude { get; set; }
    }
}
