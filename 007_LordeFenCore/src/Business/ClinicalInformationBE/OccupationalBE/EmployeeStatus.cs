/*
 * Holds ids, a date range, employee codes and status for an employee examination status query and
 * its result rows. Status appears in three forms: StatusId, StatusName, and one boolean per state
 * (close, InProgress, Draft, Approved, Completed, Pending). Nothing here keeps these forms in
 * agreement, so whoever fills the object must set all of them.
 */
using System;


namespace LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE
{
    public class EmployeeStatus
    {
        public Int64 ExaminationId { get; set; }
        public int MainTypeId { get; set; }
        public int SetupId { get; set; }
        public int StoreLocationId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public Int32 StatusId { get; set; }
        public Int32 OrgId { get; set; }
        public Int64 EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public bool close { get; set; }
        public bool InProgress { get; set; }
        public bool Draft { get; set; }
        public bool Approved { get; set; }
        public bool Completed { get; set; }
        public bool Pending { get; set; }
        public string StatusName { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeCodeLike { get; set; }
        public int DepartmentId { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public Int64 RequestId { get; set; }
        // Result column names that ExaminationSetupDB maps onto RequestId and close.
        public long Id { get; set; }
        public bool Closed { get; set; }
    }
}
