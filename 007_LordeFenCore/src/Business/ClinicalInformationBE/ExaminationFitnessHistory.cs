namespace LordeFen.Core.Business.ClinicalInformationBE
{
    using System;

    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination Fitness History
    /// </summary>
    public class ExaminationFitnessHistory
    {
        /// <summary>
        /// Gets or sets the value of FromDate
        /// </summary>
        public DateTime FromDate { get; set; }

        /// <summary>
        /// Gets or sets the value of ToDate
        /// </summary>
        public DateTime ToDate { get; set; }

        /// <summary>
        /// Gets or sets the value of LogDate
        /// </summary>
        public DateTime LogDate { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationDate
        /// </summary>
        public DateTime ExaminationDate { get; set; }

        /// <summary>
        /// Gets or sets the value of RoundId
        /// </summary>
        public int RoundId { get; set; }

        /// <summary>
        /// Gets or sets the value of OrgId
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// Gets or sets the value of FitUnfitId
        /// </summary>
        public int FitUnfitId { get; set; }

        /// <summary>
        /// Gets or sets the value of FitUnfitIds
        /// </summary>
        public string FitUnfitIds { get; set; }

        /// <summary>
        /// Gets or sets the value of UnfitActionId
        /// </summary>
        public int UnfitActionId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeCode
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeName
        /// </summary>
        public string EmployeeName { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeId
        /// </summary>
        public string EmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the value of Reason
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the value of FitUnfitTitle
        /// </summary>
        public string FitUnfitTitle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsUnderobservation
        /// </summary>
        public bool IsUnderobservation { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationId
        /// </summary>
        public long ExaminationId { get; set; }
    }
}
