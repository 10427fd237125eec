using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/OPDDashboard
    /// </summary>
    public class OPDDashboard
    {
        /// <summary>
        /// Getter, Setter for SubLocation value
        /// </summary>
        public int SubLocation { get; set; }
        /// <summary>
        ///  Getter, Setter for StoreLocation value
        /// </summary>
        public long StoreLocation { get; set; }
        /// <summary>
        ///  Getter, Setter for PaticipantType value
        /// </summary>
        public int PaticipantType { get; set; }
        /// <summary>
        /// Getter, Setter for CaseCause value
        /// </summary>
        public int CaseCause { get; set; }
        /// <summary>
        ///  Getter, Setter for VisitTypeId value
        /// </summary>
        public int VisitTypeId { get; set; }
        /// <summary>
        ///  Getter, Setter for ShiftId value
        /// </summary>
        public int ShiftId { get; set; }
        /// <summary>
        /// Getter, Setter for Function value
        /// </summary>
        public int Function { get; set; }
        /// <summary>
        ///  Getter, Setter for DepartmentGroup value
        /// </summary>
        public int DepartmentGroup { get; set; }
        /// <summary>
        /// Getter, Setter for Grade value
        /// </summary>
        public int Grade { get; set; }
        /// <summary>
        ///  Getter, Setter for Designation value
        /// </summary>
        public int Designation { get; set; }
        /// <summary>
        /// Getter, Setter for Department value
        /// </summary>
        public int Department { get; set; }
        /// <summary>
        ///  Getter, Setter for JobTitle value 
        /// </summary>
        public int JobTitle { get; set; }
        /// <summary>
        /// Getter, Setter for Employeetype value
        /// </summary>
        public int Employeetype { get; set; }
        /// <summary>
        /// Getter, Setter for Company value
        /// </summary>
        public int Company { get; set; }
        /// <summary>
        /// Getter, Setter for Contractor value
        /// </summary>
        public int Contractor { get; set; }
        /// <summary>
        /// Getter, Setter for Gender value
        /// </summary>
        public int Gender { get; set; }
        /// <summary>
        ///  Getter, Setter for Status value
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// Getter, Setter for AgeFrom value
        /// </summary>
        public string AgeFrom { get; set; }
        /// <summary>
        /// Getter, Setter for AgeTo value
        /// </summary>
        public string AgeTo { get; set; }
        /// <summary>
        /// Getter, Setter for EmployeeCode value
        /// </summary>
        public string EmployeeCode { get; set; }
        /// <summary>
        ///  Getter, Setter for FromDate value
        /// </summary>
        public DateTime FromDate { get; set; }
        /// <summary>
        ///  Getter, Setter for ToDate value
        /// </summary>
        public DateTime ToDate { get; set; }

        /// <summary>
        /// DoctorId is a long and ProgramId an int, and zero is their unset value.
        /// </summary>
        public long DoctorId { get; set; }

        public int ProgramId { get; set; }

    }
}
