/*
 * Holds one row of an asset listing: identity, category, manufacturer, location, department and
 * status, plus maintenance and due dates.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AssetListing
    {
        public int Group1 { get; set; }
        public int AssetTag { get; set; }
        public string AssetDescription { get; set; }
        public string Code { get; set; }
        public string ModelNo { get; set; }
        public string Category { get; set; }
        public string Manufacturer { get; set; }
        public string Location { get; set; }
        public int LocationId { get; set; }
        public int StatusId { get; set; }
        public int CategoryId { get; set; }
        public string status { get; set; }
        /// <summary>
        /// LastMaintenenceData is an int, while LastMaintenenceDate below is the DateTime; the two
        /// are separate fields.
        /// </summary>
        public int LastMaintenenceData { get; set; }
        public int MaintenanceAlertPeriod { get; set; }
        /// <summary>
        /// Every date here is non-nullable, so a row with no date carries DateTime.MinValue.
        /// </summary>
        public DateTime NextMaintenenceDate { get; set; }
        public DateTime LastMaintenenceDate { get; set; }
        public bool IsCritical { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentTitle { get; set; }
        public int StoreLocationId { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime ToMaintenenceDate { get; set; }
    }
}
