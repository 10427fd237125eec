/*
 * Master row for a vehicle, with registration, location, fuel type and three expiry-type dates.
 */
using System;

namespace LordeFen.Core.Business.Support.OtherBE
{
    public class VehicleMaster
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string RegistrationNumber { get; set; }
        public Int64 CreatedUserId { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public int LocationId { get; set; }
        public short OrgId { get; set; }
        /// <summary>
        /// IsSearch is a plain flag stored next to the master fields.
        /// </summary>
        public bool IsSearch { get; set; }
        public int FuelTypeId { get; set; }
        public bool IsObsolete { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// The three dates are non-nullable, so a vehicle with no recorded date holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime PUCDate { get; set; }
        public DateTime RegistrationExpiry { get; set; }
        public DateTime InsuranceExpiry { get; set; }
    }
}
