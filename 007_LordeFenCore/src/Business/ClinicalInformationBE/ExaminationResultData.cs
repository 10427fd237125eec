namespace LordeFen.Core.Business.ClinicalInformationBE
{
    using LordeFen.Core.Framework.BaseFrameworkBE;

    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination Result Data
    /// </summary>
    public class ExaminationResultData : DataTableSearchModel
    {
        /// <summary>
        /// Gets or sets the value of ExaminationDate
        /// </summary>
        public string ExaminationDate { get; set; }

        /// <summary>
        /// Gets or sets the value of SubLocation
        /// </summary>
        public string SubLocation { get; set; }

        /// <summary>
        /// Gets or sets the value of Setup
        /// </summary>
        public string Setup { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeCode
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeName
        /// </summary>
        public string EmployeeName { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeType
        /// </summary>
        public string EmployeeType { get; set; }

        /// <summary>
        /// Gets or sets the value of Company
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Gets or sets the value of Department
        /// </summary>
        public string Department { get; set; }

        /// <summary>
        /// Gets or sets the value of MedicalAgency
        /// </summary>
        public string MedicalAgency { get; set; }

        /// <summary>
        /// Gets or sets the value of Status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationID
        /// </summary>
        public long ExaminationID { get; set; }
    }
}
