/*
 * Plain filter bag of search and report criteria: ids, names, a date range, age bounds and an OPD
 * number, with no behaviour of its own.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/OpdEntity
    /// </summary>
    public class OpdEntity
    {
        /// <summary>
        /// DepartmentGroupId and DepartmentGroup, like FunctionId and Function or GradeId and
        /// Grade, are separate ints, so setting one does not set the other.
        /// </summary>
        public int DepartmentGroupId { get; set; }
        public int DepartmentGroup { get; set; }
        public int FunctionId { get; set; }
        public int GradeId { get; set; }
        public int PatientId { get; set; }
        public string EmployeeCode { get; set; }
        public string NameSearch { get; set; }
        public int DepartmentSearch { get; set; }
        public int DesignationSearch { get; set; }
        public int PatientSearch { get; set; }
        public string DoctorName { get; set; }
        /// <summary>
        /// Unset dates are DateTime.MinValue, not null.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int CaseCause { get; set; }
        public int Function { get; set; }
        public int Grade { get; set; }
        public int JobTitle { get; set; }
        public int Employeetype { get; set; }
        public int Company { get; set; }
        public int Contractor { get; set; }
        public int Gender { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// The age bounds are strings, so any parsing or range check is left to the code that reads
        /// them.
        /// </summary>
        public string AgeFrom { get; set; }
        public string AgeTo { get; set; }
        public string  OPDNo { get; set; }
    }
}
