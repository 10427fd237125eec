/*
 * Data holder for a diet connect program: its number, name, date range, duration, host and
 * faculty, along with organisation, location and audit fields.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    public class DietConnectProgramBE
    {         
        public long Id { get; set; }        
        public string DietConnectNo { get; set; }
        public string ProgramName { get; set; }
        public DateTime ProgramFromDate { get; set; }
        public DateTime ProgramToDate { get; set; }
        /// <summary>
        /// Duration is a decimal, so it can hold fractional values such as 1.5. Nothing here
        /// derives it from the from and to dates.
        /// </summary>
        public decimal ProgramDuration { get; set; }
        public string Hostname { get; set; }
        public string Faculty { get; set; }
        public string ProgramDescription { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public List<EmployeeListDetail> EmployeeList { get; set; }
    }
}
