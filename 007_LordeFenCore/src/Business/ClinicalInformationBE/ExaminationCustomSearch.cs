namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination Custom Search
    /// </summary>
    public class ExaminationCustomSearch : Examination
    {
        /// <summary>
        /// Gets or sets the value of DepartmentId
        /// </summary>
        public string DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the value of SetupId
        /// </summary>
        public string SetupId { get; set; }

        /// <summary>
        /// Gets or sets the value of DesignationId
        /// </summary>
        public string DesignationId { get; set; }

        /// <summary>
        /// Gets or sets the value of StatusId
        /// </summary>
        public string StatusId { get; set; }

        /// <summary>
        /// Gets or sets the value of CompanyId
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// Gets or sets the value of DoctorEmployeeId
        /// </summary>
        public string DoctorEmployeeId { get; set; }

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
