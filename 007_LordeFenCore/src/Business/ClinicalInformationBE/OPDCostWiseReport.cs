using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/OPDCostWiseReport
    /// </summary>
    public class OPDCostWiseReport
    {
        /// <summary>
        ///  Gets or sets MyProperty value
        /// </summary>
        public int MyProperty { get; set; }

        /// <summary>
        /// Gets or sets genderId value
        /// </summary>
        public short GenderId { get; set; }
        /// <summary>
        /// Gets or sets statusId value
        /// </summary>
        public short StatusId { get; set; }
        /// <summary>
        /// Gets or sets storeLocationId value
        /// </summary>
        public long StoreLocationId { get; set; }
        /// <summary>
        /// Gets or sets orgId value
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// Gets or sets userId value
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// Gets or sets locationId value
        /// </summary>
        public long LocationId { get; set; }
        /// <summary>
        /// Gets or sets fromDate value
        /// </summary>
        public DateTime FromDate { get; set; }
        /// <summary>
        /// Gets or sets toDate value
        /// </summary>
        public DateTime ToDate { get; set; }
        /// <summary>
        /// Gets or sets participantTypeId value
        /// </summary>
        public int ParticipantTypeId { get; set; }
        /// <summary>
        /// Gets or sets caseCauseId value
        /// </summary>
        public int CaseCauseId { get; set; }
        /// <summary>
        /// Gets or sets departmentGroupId value
        /// </summary>
        public int DepartmentGroupId { get; set; }
        /// <summary>
        /// Gets or sets departmentId value
        /// </summary>
        public int DepartmentId { get; set; }
        /// <summary>
        /// Gets or sets gradeId value
        /// </summary>
        public int GradeId { get; set; }
        /// <summary>
        /// Gets or sets designationId value
        /// </summary>
        public int DesignationId { get; set; }
        /// <summary>
        /// Gets or sets employeeTypeId value
        /// </summary>
        public int EmployeeTypeId { get; set; }
        /// <summary>
        /// Gets or sets companyId value
        /// </summary>
        public int CompanyId { get; set; }
        /// <summary>
        /// Gets or sets contractorId value
        /// </summary>
        public int ContractorId { get; set; }
        /// <summary>
        /// Gets or sets jobTitleId value
        /// </summary>
        public int JobTitleId { get; set; }
        /// <summary>
        /// Gets or sets functionId value
        /// </summary>
        public int FunctionId { get; set; }
        /// <summary>
        /// Gets or sets ageFrom value
        /// </summary>
        public string AgeFrom { get; set; }
        /// <summary>
        /// Gets or sets ageTo value
        /// </summary>
        public string AgeTo { get; set; }
        /// <summary>
        /// Gets or sets employeeCode value
        /// </summary>
        public string EmployeeCode { get; set; }
        /// <summary>
        /// Gets or sets hfFromDate value
        /// </summary>
        public string hfFromDate { get; set; }
        /// <summary>
        /// Gets or sets hfToDate value
        /// </summary>
        public string hfToDate { get; set; }
        /// <summary>
        ///  Gets or sets hfStoreLocation value
        /// </summary>
        public string hfStoreLocation { get; set; }
        /// <summary>
        /// Gets or sets hfType value
        /// </summary>
        public string hfType { get; set; }
        /// <summary>
        /// Gets or sets loadCostAndCount value
        /// </summary>
        public List<OPDCostWiseReport> LoadCostAndCount { get; set; }
        /// <summary>
        ///  Gets or sets loadtoatlCostAndCountSummary value
        /// </summary>
        public List<OPDCostWiseReport> LoadtoatlCostAndCountSummary { get; set; }
    }
}
