/*
 * Filter, form and result model for the vaccination-log screens: ExecuteSQLAsync fills it from the
 * log procedures, and VaccinationLogMasterCommon reads its vaccine, type and detail ids, date
 * range, Code and MultiCode as query parameters.
 */
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Common.Master.VaccinationLogMaster
{
    public class VaccinationLogMasterEntity
    {
        public string? FileName { get; set; }
        public string? FilePath { get; set; }
        public string? VaccineLogId { get; set; }
        public string? EmployeeCode { get; set; }
        public int VaccineDoseId { get; set; }
        public int VaccineId { get; set; }
        public int VaccineTypeId { get; set; }
        public int VaccineTypeDetailId { get; set; }
        public string? VaccineDose { get; set; } 
        public string? Vaccine { get; set; }
        public string? VaccineType { get; set; }
        public string? VaccineTypeDetail { get; set; }
        public DateTime? VaccineFromDate { get; set; }
        public DateTime? VaccineToDate { get; set; }
        public string? VaccineDate { get; set; }
        /// <summary>
        /// Read only for the audit text of the scalar save; being non-nullable, it holds
        /// DateTime.MinValue when never set.
        /// </summary>
        public DateTime VaccineDate_Insert { get; set; }
        /// <summary>
        /// Display helpers render this date as day/month/year.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime EmployeeVaccineDate { get; set; }

        public string? MultiCode { get; set; }

        public long EmployeeId { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
        public string? Type { get; set; }
        public bool IsCheck { get; set; } = false;


    }
}
