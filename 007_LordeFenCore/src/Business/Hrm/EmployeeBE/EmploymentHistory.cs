/*
 * Holds one past-employment entry linked to an employee by EmployeeId, with audit fields and
 * flags. It has no logic, so each value keeps its default until a caller assigns it.
 */
using System;
using System.Net.Mail;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class EmploymentHistory
    {
        public long Id { get; set; }
        public long EmployeeId { get; set; }
        public string CompanyName { get; set; }
        public string Duration { get; set; }
        public string NatureOfWork { get; set; }
        public string ExposureHistory { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public bool IsDelete { get; set; }
        /// <summary>
        /// OperationState is a bare int, and no values for it are defined or checked in this type.
        /// </summary>
        public int OperationState { get; set; }
    }
}
