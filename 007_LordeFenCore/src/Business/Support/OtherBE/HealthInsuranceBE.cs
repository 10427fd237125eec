/*
 * Defines request and response shapes for an outside health insurance service that returns states,
 * cities and network hospitals, plus small inputs used inside the application. The upper-case,
 * underscore-named members mirror the service's own field names so a JSON serializer can match
 * them by name. The result wrapper classes hold each answer as a single string rather than as
 * typed objects.
 */
using System;
using Newtonsoft.Json;

namespace LordeFen.Core.Business.Support.OtherBE {
    /// <summary>
    /// OrgId is a string here, unlike the int OrgId used elsewhere in this namespace.
    /// </summary>
    public class healthInsuranceIn {
        public string? OrgId { get; set; }
    }

    public class StateMasterResultParamount {
        public string? GET_STATE_MASTResult { get; set; }
    }

    public class healthInsuranceCityIn_Paramount {
        public string? STATE_CODE { get; set; }
        public string? CITY_CODE { get; set; }
        public string? CITY_NAME { get; set; }
        public string? CityDetails { get; set; }
    }

    /// <summary>
    /// Takes one state code to ask for that state's cities.
    /// </summary>
    public class healthInsuranceCityIn {
        public string? StateCode { get; set; }
    }

    public class CityMasterResultParamount {
        public string? GET_CITY_MAST_NEWResult { get; set; }
    }

    /// <summary>
    /// Two result strings share one class, so the one type can be used for either hospital lookup's
    /// answer.
    /// </summary>
    public class HospitalMasterResultParamount {
        public string? GET_NEARBY_HOSPITAL_LISTResult { get; set; }
        public string? GET_NETWORK_HOSPITALSResult { get; set; }
    }

    public class healthInsuranceHospitalIn_Paramount {
        public string? STATE_CODE { get; set; }
        public string? CITY_CODE { get; set; }
        public string? INS_CODE { get; set; }
        public string? POLICY_TYPE { get; set; }
        public string? GROUP_CODE { get; set; }
        public string? PIN_CODE { get; set; }
        public string? CATEGORY { get; set; }
        /// <summary>
        /// Latitude and longitude are strings, so no numeric range is checked here.
        /// </summary>
        public string? LATITUDE { get; set; }
        public string? LONGITUDE { get; set; }
    }

    public class HealthInsuranceState_Paramount {
        public string? STATE_CODE { get; set; }
        public string? STATE_NAME { get; set; }
        public string? COUNTRY_CODE { get; set; }
    }

    public class HealthInsuranceCity_Paramount {
        public string? STATE_CODE { get; set; }
        public string? CITY_NAME { get; set; }
        public string? CITY_CODE { get; set; }
    }

    /// <summary>
    /// Several facts appear twice under different casings, e.g. LATITUDE and Latitude, MOBILE_NO
    /// and MobileNo, so both the service's upper-case names and the application's own names can be
    /// filled; nothing here keeps the pairs in step.
    /// </summary>
    public class HealthInsuranceHospital_Paramount {
        public string? PROVIDER_NAME { get; set; }
        public string? LEVEL_OF_CARE { get; set; }
        public string? LevelOfCare { get; set; }
        public string? Address1 { get; set; }
        public string? Address2 { get; set; }
        public string? AddressArea { get; set; }
        public string? ADDRESS2 { get; set; }
        public string? ADDRESS3 { get; set; }
        public string? LANDLINE_NO { get; set; }
        public string? MOBILE_NO { get; set; }
        public string? MobileNo { get; set; }
        public string? LATITUDE { get; set; }
        public string? Latitude { get; set; }
        public string? LONGITUDE { get; set; }
        public string? Longitude { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string? PinCode { get; set; }
        public string? PinCode2 { get; set; }
        public string? EMAILID { get; set; }
        public string? WEBSITE { get; set; }
        public string? Type { get; set; }
        public string? Status { get; set; }
        public string? DIRECTION { get; set; }
        public string? FaxNumber { get; set; }
        public string? ProviderName { get; set; }
        public string? TelephoneNumber { get; set; }
        public string? StdCode { get; set; }
        public string? EmailAddress { get; set; }
        public string? WebSite  { get; set; }
        public string? IrdaUniqueId { get; set; }
        public string? GipsaNetwork  { get; set; }
        public string? RohiniRegistryCode  { get; set; }
        public string? NetworkType { get; set; }
        public string? HospitalType  { get; set; }
        public string? ProviderCategory  { get; set; }
        public string? Direction { get; set; }




    }


    /// <summary>
    /// An empty class; serializing it gives an empty JSON object.
    /// </summary>
    public class HealthInsurancePolicyType {

    }

    public class HealthInsuranceCategory {

        public string? CategoryName { get; set; }
        public string? CategoryCode { get; set; }
    }

}
