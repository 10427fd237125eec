/*
 * Holds a driver record with its code, title, licence number and licence dates, tied to a
 * location.
 */
using System;

namespace LordeFen.Core.Business.Support.DriverBE
{
    public class DriverMaster
    {
        public int Id { get; set; }
        public string Code { get; set; } 
        public string Title { get; set; }
        public string LicenseNo { get; set; }
        public bool IsObsolete { get; set; } 
        /// <summary>
        /// System.Text.Json ignores OrgId and the audit fields below in both directions. They never
        /// appear in JSON output and are never set from incoming JSON, so code has to fill them.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public short OrgId { get; set; } 
        [System.Text.Json.Serialization.JsonIgnore]
        public long CreatedUserId { get; set; } 
        [System.Text.Json.Serialization.JsonIgnore]
        public DateTime CreatedDateTime { get; set; }
        public DateTime LicenseIssueDate {get; set; }
        public DateTime LicenseExpiryDate { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public long UpdatedUserId { get; set; }            
        [System.Text.Json.Serialization.JsonIgnore]
        public DateTime UpdatedDateTime { get; set; }
        public int LocationId { get; set; }
    }
}
