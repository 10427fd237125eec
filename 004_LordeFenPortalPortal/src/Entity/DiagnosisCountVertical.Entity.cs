/*
 * Request and response shapes for diagnosis counts per vertical. The input has the same org, setup
 * group, disease and filter fields as the location input, but no Flag. Output rows give vertical
 * name, ids, count and colour.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class DiagnosisCountVerticalIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
        public int DiseaseId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }
    }
    public class DiagnosisCountVerticalOut
    {
        public string VerticalName { get; set; }
        public int VerticalId { get; set; }
        public int SectorId { get; set; }
        public int DiseaseCount { get; set; }
        public string ColorCode { get; set; }
    }
    public class DiagnosisCountVerticalList
    {
        /// <summary>
        /// The list starts empty, so a reply with no rows still carries an empty list.
        /// </summary>
        public DiagnosisCountVerticalList()
        {
            DiagnosisCountVerticalOut = new List<DiagnosisCountVerticalOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<DiagnosisCountVerticalOut> DiagnosisCountVerticalOut { get; set; }
    }
}
