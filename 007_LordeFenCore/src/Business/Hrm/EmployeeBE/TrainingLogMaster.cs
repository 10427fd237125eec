/*
 * Holds one training-log row: employee, training type and dates, plus nullable FromDate and
 * ToDate, an EmployeeIds string and an int Result.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class TrainingLogMaster
    {
        public int Id { get; set; }
        public long EmployeeId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public DateTime TrainingDate { get; set; }
        /// <summary>
        /// TrainingDueDate is nullable and IsBlankDueDate is a separate flag, and this class does
        /// not keep the two in agreement.
        /// </summary>
        public DateTime? TrainingDueDate { get; set; }
        public int TrainingTypeId { get; set; }
        public string TrainingType { get; set; }
        /// <summary>
        /// StoreLocationId is held as a string here, not as a number.
        /// </summary>
        public string StoreLocationId { get; set; }
        public string TrainingDateStr { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public bool IsChecked { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string EmployeeIds { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int Result { get; set; }
        public bool IsBlankDueDate{ get; set; }
    }
}
