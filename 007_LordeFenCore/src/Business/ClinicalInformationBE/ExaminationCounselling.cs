namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination Counselling
    /// </summary>
    public class ExaminationCounselling
    {
        /// <summary>
        /// Gets or sets the value of MainTypeId
        /// </summary>
        public int MainTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of DepartmentId
        /// </summary>
        public int DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the value of SetupId
        /// </summary>
        public int SetupId { get; set; }

        /// <summary>
        /// Gets or sets the value of TargetGroupId
        /// </summary>
        public int TargetGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of HealthIndicatorId
        /// </summary>
        public int HealthIndicatorId { get; set; }

        /// <summary>
        /// Gets or sets the value of StatusId
        /// </summary>
        public int StatusId { get; set; }

        /// <summary>
        /// Gets or sets the value of IsCounsellingDone
        /// </summary>
        public int IsCounsellingDone { get; set; }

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
        public string FromDate { get; set; }

        /// <summary>
        /// Gets or sets the value of ToDate
        /// </summary>
        public string ToDate { get; set; }

        /// <summary>
        /// Gets or sets the value of xmlstr
        /// </summary>
        public string xmlstr { get; set; }

        /// <summary>
        /// Gets or sets the value of CounsellingRemark
        /// </summary>
        public string CounsellingRemark { get; set; }

        /// <summary>
        /// Gets or sets the value of FromPercentage
        /// </summary>
        public decimal FromPercentage { get; set; }

        /// <summary>
        /// Gets or sets the value of ToPercentage
        /// </summary>
        public decimal ToPercentage { get; set; }

        /// <summary>
        /// Gets or sets the value of FromValue
        /// </summary>
        public int FromValue { get; set; }

        /// <summary>
        /// Gets or sets the value of ToValue
        /// </summary>
        public int ToValue { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationId
        /// </summary>
        public long ExaminationId { get; set; }

        /// <summary>
        /// Gets or sets the value of isDone
        /// </summary>
        public int isDone { get; set; }

        /// <summary>
        /// Gets or sets the value of CounsellingRemarkId
        /// </summary>
        public int CounsellingRemarkId { get; set; }

        /// <summary>
        /// Gets or sets the value of Round
        /// </summary>
        public string Round { get; set; }
    }
}
