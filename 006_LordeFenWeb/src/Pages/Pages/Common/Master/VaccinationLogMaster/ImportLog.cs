/*
 * Result row that ExecuteSQLAsync fills from the vaccination-log save and import stored
 * procedures; CreateOrUpdateVaccinationLogMaster and CreateOrUpdateVaccinationLogMasterImport
 * return lists of it.
 */
namespace LordeFen.Web.Pages.Pages.Common.Master.VaccinationLogMaster
{
    public class ImportLog
    {
        public int tempid { get; set; }
        public int lineno { get; set; }
        public int RLineNo { get; set; }
        public long EmployeeId { get; set; }
        public string? Error { get; set; }
        public string? EmployeeCode { get; set; }
        public string? EmployeeName { get; set; }
        public bool IsSaved { get; set; }



    }
}
