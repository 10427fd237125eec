using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/Personal
    /// </summary>
    public class Personal
    {
        /// <summary> Gets or sets OrgId
        /// 
        /// </summary>
        public int OrgId { get; set; }
        /// <summary> Gets or sets Id
        /// 
        /// </summary>
        public long Id { get; set; }
        /// <summary> Gets or sets ExaminationId
        /// 
        /// </summary>
        public long ExaminationId { get; set; }
        /// <summary> Gets or sets Age
        /// 
        /// </summary>
        public int Age { get; set; }
        /// <summary> Gets or sets EmployeeDesignationId
        /// 
        /// </summary>
        public int EmployeeDesignationId { get; set; }
        /// <summary> Gets or sets NatureOfWorkId
        /// 
        /// </summary>
        public int NatureOfWorkId { get; set; }
        /// <summary> Gets or sets HeightInMt
        /// 
        /// </summary>
        public decimal? HeightInMt { get; set; }
        /// <summary> Gets or sets WeightInKg
        /// 
        /// </summary>
        public decimal? WeightInKg { get; set; }
        /// <summary> Gets or sets Bmi
        /// 
        /// </summary>
        public decimal? Bmi { get; set; }
        /// <summary> Gets or sets ChestExpansionInCm
        /// 
        /// </summary>
        public decimal? ChestExpansionInCm { get; set; }
        /// <summary> Gets or sets WestInCm
        /// 
        /// </summary>
        public decimal? WestInCm { get; set; }
        /// <summary> Gets or sets HipInCm
        /// 
        /// </summary>
        public decimal? HipInCm { get; set; }
        /// <summary> Gets or sets ElbowWidthInCm
        /// 
        /// </summary>
        public decimal? ElbowWidthInCm { get; set; }
        /// <summary> Gets or sets ExaminationDate
        /// 
        /// </summary>
        public DateTime ExaminationDate { get; set; }
    }
}
