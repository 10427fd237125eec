/*
 * Defines the request and response for diagnosis counts broken down by sector for one disease,
 * chosen by DiseaseId. Each row gives the sector name, sector id, count and a colour code.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class DiagnosisCountSectorIn
    {
        public int OrgId { get; set; }

        public int SetupGroupId { get; set; }
        public string SectorId { get; set; }
        public string VerticalId { get; set; }
        public string CompanyGroupId { get; set; }
        public string CompanyId { get; set; }
        public string GradeId { get; set; }
        public string FunctionId { get; set; }
        public string StoreLocationId { get; set; }
        public int DiseaseId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }
    }

    public class DiagnosisCountSectorOut
    {
        public string SectorName { get; set; }
        /// <summary>
        /// SectorId is an int in each result row but a string in the request filter.
        /// </summary>
        public int SectorId { get; set; }

        public int DiseaseCount { get; set; }

        public string ColorCode { get; set; }
    }

    public class DiagnosisCountSectorList
    {
        /// <summary>
        /// The list starts empty rather than null, so a result with no sectors serialises as an
        /// empty array.
        /// </summary>
        public DiagnosisCountSectorList()
        {
            DiagnosisCountSectorOut = new List<DiagnosisCountSectorOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<DiagnosisCountSectorOut> DiagnosisCountSectorOut { get; set; }
    }
}
