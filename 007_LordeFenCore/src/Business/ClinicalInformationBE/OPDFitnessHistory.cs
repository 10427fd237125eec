using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/OpdFitnessHistory
    /// </summary>
    public class OPDFitnessHistory
    {
        /// <summary> Gets or sets FromDate
        /// 
        /// </summary>
        public DateTime FromDate { get; set; }

        /// <summary> Gets or sets ToDate
        /// 
        /// </summary>
        public DateTime ToDate { get; set; }

        /// <summary> Gets or sets LogDate
        /// 
        /// </summary>
        public DateTime LogDate { get; set; }

        /// <summary> Gets or sets ExaminationDate
        /// 
        /// </summary>
        public DateTime ExaminationDate { get; set; }

        /// <summary> Gets or sets VisitPurposeId
        /// 
        /// </summary>
        public int VisitPurposeId { get; set; }

        /// <summary> Gets or sets OrgId
        /// 
        /// </summary>
        public int OrgId { get; set; }

        /// <summary> Gets or sets FitUnfitId
        /// 
        /// </summary>
        public int FitUnfitId { get; set; }

        /// <summary> Gets or sets FitUnfitIds
        /// 
        /// </summary>
        public string FitUnfitIds { get; set; }

        /// <summary> Gets or sets EmployeeCode
        /// 
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary> Gets or sets EmployeeName
        /// 
        /// </summary>
        public string EmployeeName { get; set; }

        /// <summary> Gets or sets EmployeeId
        /// 
        /// </summary>
        public string EmployeeId { get; set; }

        /// <summary> Gets or sets FitUnfitTitle
        /// 
        /// </summary>
        public string FitUnfitTitle { get; set; }

        /// <summary> Gets or sets OPDNumber
        /// 
        /// </summary>
        public string OPDNumber { get; set; }

        /// <summary> Gets or sets ExaminationId
        /// 
        /// </summary>
        public long ExaminationId { get; set; }

        /// <summary> Gets or sets ReferenceOPDId
        /// 
        /// </summary>
        public long ReferenceOPDId { get; set; }

        /// <summary> Gets or sets Type
        /// 
        /// </summary>
        public short Type { get; set; }

    }
}
