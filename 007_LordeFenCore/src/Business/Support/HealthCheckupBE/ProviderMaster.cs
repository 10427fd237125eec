/*
 * Holds a health checkup provider and its details. These cover a postal address with country and
 * state as both ids and names, contact emails and number, speciality, timings, website and map
 * coordinates. They also cover the provider type, organisation, location and audit fields, plus
 * display fields for the login and creator names.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderMaster
    {
        /// <summary>
        /// Id and ProviderId are separate fields, and nothing here keeps them in step.
        /// </summary>
        public int Id { get; set; }
        public int ProviderId { get; set; }        
        public string Code { get; set; } 
        public string Title { get; set; } 
        public string StreetOne { get; set; }
        public string StreetTwo { get; set; }
        public string StreetThree { get; set; }
        public int CountryId { get; set; }
        public int StateId { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string EmailId { get; set; } 
        public string AlternateEmailId { get; set; }
        public bool IsConfirmByProvider { get; set; }
        public string ZipCode { get; set; }
        public string ContactNo { get; set; }

        public string Speciality { get; set; } 
        public string Remark { get; set; } 
        public bool IsObsolete { get; set; } 
        public bool IsSunday { get; set; } 
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public int OrgId { get; set; } 
        /// <summary>
        /// Status is an int here, while ProviderMemberMaster keeps Status as a string.
        /// </summary>
        public int Status { get; set; }
        public int ProviderTypeId { get; set; }
        public string Timings { get; set; }
        public string website { get; set; }
        public int LocationId { get; set; }
        public int StoreLocationId { get; set; }
        public string ProviderTypeTitle { get; set; }
        public long SetUpGroupId { get; set; }
        /// <summary>
        /// Latitude and Longitude are strings, so nothing here checks their range or number format.
        /// </summary>
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public short TypeId  { get; set; }
        public long UserId { get; set; }
        public string loginTitle { get; set; }
        public string CreatedUserNameDate { get; set; }
        public string CreatedloginTitle { get; set; }
       
    }
}
