/*
 * Request types for employee look-ups: a mobile search by code or name, a document search whose
 * fields carry validation attributes, and a date range for the Cobotics lists.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeSearchIn
    {
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int AllowOnlyOPD { get; set; }
    }

    public class EmployeeDocumentSearchIn
    {
        /// <summary>
        /// Range and Required act only where DataAnnotations validation runs; FirstTable passes
        /// OrgId and EmployeeCode straight to the procedure.
        /// </summary>
        [Range(1, int.MaxValue, ErrorMessage = "OrgId must be greater than 0")]
        public int OrgId { get; set; }
        [Required(ErrorMessage = "Employee Code is Required")]
        public string EmployeeCode { get; set; }
    }

    public class CoboticsSearchIn
    {
        public int OrgId { get; set; }
        /// <summary>
        /// CoboticsList formats both dates as yyyy-MM-dd, so only their date part is sent.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
