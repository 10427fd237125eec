/*
 * Links a department to locations. The available locations sit in a dictionary keyed by int, and
 * the chosen ones sit in a list of Location.
 */
using System;
using System.Collections.Generic;


namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class DepartmentLocation
    {
        /// <summary>
        /// These are public fields, not properties, and both are left null until assigned.
        /// </summary>
        public IDictionary<int, Location> AvailableLocations;
        public IList<Location> SelectedLocations;
        public int OrgId { get; set; }
        /// <summary>
        /// Nullable, so a record without an Id can be told apart from one with Id 0.
        /// </summary>
        public Nullable<int> Id { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentCode { get; set; }
        public string DepartmentName { get; set; }
        public long CreatedBy { get; set; }
        public long UpdatedBy { get; set; }
    }

    public class Location
    {
        public int OrgId { get; set; }
        public Int32 Id { get; set; }
        public Int64 UserId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
    }
}
