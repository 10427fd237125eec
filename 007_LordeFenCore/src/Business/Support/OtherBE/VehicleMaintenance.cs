/*
 * One vehicle maintenance entry with expense detail. It also has a date range for filtering and an
 * XML string of detail rows.
 */
using System;

namespace LordeFen.Core.Business.Support.OtherBE
{
    public class VehicleMaintenance
    {
        public int VehicleMaintenanceId { get; set; }
        public int VehicleId { get; set; }
        public string VehicleName { get; set; }
        public DateTime MaintenanceDate { get; set; }
        public int KmReading { get; set; }
        public string VMRemark { get; set; }
        public Int64 CreatedUserId { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public int ExpenseTypeId { get; set; }
        public decimal Amount { get; set; }
        public string VMDRemark { get; set; }
        /// <summary>
        /// FromMaintenanceDate and ToMaintenanceDate are non-nullable, so an unset range reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FromMaintenanceDate { get; set; }
        public DateTime ToMaintenanceDate { get; set; }
        /// <summary>
        /// Detail rows travel as one string, so their structure is up to the code that builds and
        /// reads it.
        /// </summary>
        public string VehicleMaintenanceDetailImpXml { get; set; }
        public string ExpenseTypeName { get; set; }
        public string StoreLocation { get; set; }

    }
}
