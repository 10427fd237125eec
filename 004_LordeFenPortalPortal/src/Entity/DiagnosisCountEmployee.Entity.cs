/*
 * Request and response shapes for listing the employees behind a diagnosis count.
 * DiagnosisCountEmployeeIn combines org, setup group, disease, flag and organisational filters.
 * DiagnosisCountEmployeeList wraps a status code and message around the employee rows.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class DiagnosisCountEmployeeIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        /// <summary>
        /// The organisational filters are nullable strings, unlike the int ids beside them, so each
        /// one can be left null.
        /// </summary>
        public string? VerticalId { get; set; }
        public string? StoreLocationId { get; set; }
        public string? SectorId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public int Flag { get; set; }
        public int DiseaseId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }
    }
    public class DiagnosisCountEmployeeOut
    {
        public int Id { get; set; }
        public string EmployeeId { get; set; }
        public string SetupId { get; set; }
        public string EmployeeName { get; set; }
        public string ColorCode { get; set; }
        public string EmployeeCode { get; set; }
    }
    public class DiagnosisCountEmployeeList
    {
        /// <summary>
        /// Starts the row list empty, so a reply with no rows serializes as an empty array unless
        /// the list is replaced with null.
        /// </summary>
        public DiagnosisCountEmployeeList()
        {
            DiagnosisCountEmployeeOut = new List<DiagnosisCountEmployeeOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<DiagnosisCountEmployeeOut> DiagnosisCountEmployeeOut { get; set; }
    }
}
