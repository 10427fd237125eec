/*
 * Holds a date range plus three selections, view mode, clinic and type, each carried as both an id
 * and a display name.
 */
using System;

namespace LordeFen.Portal.Portal.Entity
{
    public class ReferralListEntities
    {   
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int ViewModeId { get; set; }
        public string ViewModeName { get; set; }
        public int ClinicId { get; set; }
        public string ClinicName { get; set; }
        public int TypeId { get; set; }
        public string TypeName { get; set; }
    }
}
