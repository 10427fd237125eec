/*
 * Carries one employee's vaccination status row, alongside a from and to date and ids for report
 * type, status, vaccine, dose, type detail, department, store location and organisation.
 */
using System;

namespace LordeFen.Core.Business.Support.VaccinationBE {
    public class VaccinationStatus
    {
        public int VaccineDoseId { get; set; }
        public int ReportTypeId { get; set; }
        public int StatusId { get; set; }
        public int VaccineId { get; set; }
        public long EmployeeTypeId { get; set; }
        public string VaccineDose { get; set; }
        /// <summary>
        /// Only VaccineFromDate and VaccineToDate are typed dates, and nullable so either may be
        /// absent; VaccineDate, LastVaccineDate and VaccineDueDate are strings, so their format is
        /// whatever the source supplies.
        /// </summary>
        public DateTime? VaccineFromDate { get; set; }
        public DateTime? VaccineToDate { get; set; }
        public string VaccineDate { get; set; }
        public string LastVaccineDate { get; set; }
        public string VaccineDueDate { get; set; }
        public string EmployeeType { get; set; }
        public string MultiCode { get; set; }
        public long EmployeeId { get; set; }
        public string Type { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Vaccine { get; set; }
        public string VaccineTypeDetail { get; set; }
        public int VaccineTypeDetailId { get; set; }
        public string VaccineType { get; set; }
        public int VaccineTypeId { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public string Status { get; set; }

        public string Department { get; set; }
        public long DepartmentId { get; set; }
    }
}
