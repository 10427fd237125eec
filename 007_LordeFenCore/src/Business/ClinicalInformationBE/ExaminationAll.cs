namespace LordeFen.Core.Business.ClinicalInformationBE
{
    using System;

    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination
    /// </summary>
    public class ExaminationAll
    {
        /// <summary>
        /// Gets or sets the value of ExaminationtypeId
        /// </summary>
        public int ExaminationtypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of OrgId
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// Gets or sets the value of DepartmentId
        /// </summary>
        public long DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the value of StoreLocationId
        /// </summary>
        public long StoreLocationId { get; set; }

        /// <summary>
        /// Gets or sets the value of RoundId
        /// </summary>
        public int RoundId { get; set; }

        /// <summary>
        /// Gets or sets the value of Flag
        /// </summary>
        public int Flag { get; set; }

        /// <summary>
        /// Gets or sets the value of Status
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the value of HealthIndicatorId
        /// </summary>
        public int HealthIndicatorId { get; set; }

        /// <summary>
        /// Gets or sets the value of DesignationId
        /// </summary>
        public int DesignationId { get; set; }

        /// <summary>
        /// Gets or sets the value of Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the value of Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of FromDate
        /// </summary>
        public DateTime? FromDate { get; set; }

        /// <summary>
        /// Gets or sets the value of ToDate
        /// </summary>
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Gets or sets the value of ContractorId
        /// </summary>
        public string ContractorId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeTypeGroupId
        /// </summary>
        public string EmployeeTypeGroupId { get; set; }
    }
}
