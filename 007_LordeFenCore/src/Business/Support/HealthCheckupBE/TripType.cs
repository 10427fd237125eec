/*
 * Holds a trip type with its code, title and obsolete flag, plus organisation and audit fields.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class TripType
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }        
        /// <summary>
        /// System.Text.Json ignores OrgId and the audit fields in both directions, so clients
        /// neither receive them nor can set them through JSON.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public short OrgId { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public long CreatedUserId { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public DateTime CreatedDateTime { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public long UpdatedUserId { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public DateTime UpdatedDateTime { get; set; }
    }
}
