namespace LordeFen.Core.Business.ClinicalInformationBE
{
    using System;

    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination Diagnosis
    /// </summary>
    public class ExaminationDiagnosis
    {
        /// <summary>
        /// Gets or sets the value of ActionDate
        /// </summary>
        public DateTime? ActionDate { get; set; }

        /// <summary>
        /// Gets or sets the value of ApprovedDtaetime
        /// </summary>
        public int ApprovedDtaetime { get; set; }

        /// <summary>
        /// Gets or sets the value of ApprovedUserId
        /// </summary>
        public long ApprovedUserId { get; set; }

        /// <summary>
        /// Gets or sets the value of CompletedDtaetime
        /// </summary>
        public int CompletedDtaetime { get; set; }

        /// <summary>
        /// Gets or sets the value of CompleteUserId
        /// </summary>
        public long CompleteUserId { get; set; }

        /// <summary>
        /// Gets or sets the value of DiagnosisRemark
        /// </summary>
        public string DiagnosisRemark { get; set; }

        /// <summary>
        /// Gets or sets the value of DraftDtaetime
        /// </summary>
        public int DraftDtaetime { get; set; }

        /// <summary>
        /// Gets or sets the value of DraftUserId
        /// </summary>
        public long DraftUserId { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationId
        /// </summary>
        public int ExaminationId { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationStatusId
        /// </summary>
        public int ExaminationStatusId { get; set; }

        /// <summary>
        /// Gets or sets the value of FitnessDate
        /// </summary>
        public DateTime? FitnessDate { get; set; }

        /// <summary>
        /// Gets or sets the value of FitUnfitId
        /// </summary>
        public int? FitUnfitId { get; set; }

        /// <summary>
        /// Gets or sets the value of GenderId
        /// </summary>
        public int GenderId { get; set; }

        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsNormal
        /// </summary>
        public bool IsNormal { get; set; }

        /// <summary>
        /// Gets or sets the value of IsPublish
        /// </summary>
        public int IsPublish { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsUnderObservation
        /// </summary>
        public bool IsUnderObservation { get; set; }

        /// <summary>
        /// Gets or sets the value of ListValue
        /// </summary>
        public string ListValue { get; set; }

        /// <summary>
        /// Gets or sets the value of ListValueId
        /// </summary>
        public int ListValueId { get; set; }

        /// <summary>
        /// Gets or sets the value of Maximum
        /// </summary>
        public decimal Maximum { get; set; }

        /// <summary>
        /// Gets or sets the value of Minimum
        /// </summary>
        public decimal Minimum { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether NewDiabetic
        /// </summary>
        public bool NewDiabetic { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether NewHyperTension
        /// </summary>
        public bool NewHyperTension { get; set; }

        /// <summary>
        /// Gets or sets the value of OrgId
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// Gets or sets the value of DepartmentId
        /// </summary>
        public int DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the value of SetupId
        /// </summary>
        public int SetupId { get; set; }

        /// <summary>
        /// Gets or sets the value of DesignationId
        /// </summary>
        public int DesignationId { get; set; }

        /// <summary>
        /// Gets or sets the value of StatusId
        /// </summary>
        public int StatusId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeStoreLocationId
        /// </summary>
        public int EmployeeStoreLocationId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsExport
        /// </summary>
        public bool IsExport { get; set; }

        /// <summary>
        /// Gets or sets the value of LocationId
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the value of TargetGroupMasterSelectedValue
        /// </summary>
        public int TargetGroupMasterSelectedValue { get; set; }

        /// <summary>
        /// Gets or sets the value of FromValue
        /// </summary>
        public int FromValue { get; set; }

        /// <summary>
        /// Gets or sets the value of ToValue
        /// </summary>
        public int ToValue { get; set; }

        /// <summary>
        /// Gets or sets the value of CompanyDropDownSelectedValue
        /// </summary>
        public int CompanyDropDownSelectedValue { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationIds
        /// </summary>
        public long ExaminationIds { get; set; }

        /// <summary>
        /// Gets or sets the value of FromDate
        /// </summary>
        public string FromDate { get; set; }

        /// <summary>
        /// Gets or sets the value of ToDate
        /// </summary>
        public string ToDate { get; set; }

        /// <summary>
        /// Gets or sets the value of Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the value of Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of ParameterValueTypeId
        /// </summary>
        public int ParameterValueTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of ParentExaminationId
        /// </summary>
        public long? ParentExaminationId { get; set; }

        /// <summary>
        /// Gets or sets the value of PostSicknessExaminationId
        /// </summary>
        public int? PostSicknessExaminationId { get; set; }

        /// <summary>
        /// Gets or sets the value of PostsiknessExaminationId
        /// </summary>
        public int? PostsiknessExaminationId { get; set; }

        /// <summary>
        /// Gets or sets the value of QueryText
        /// </summary>
        public string QueryText { get; set; }

        /// <summary>
        /// Gets or sets the value of Reason
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the value of RecommendationEnglish
        /// </summary>
        public string RecommendationEnglish { get; set; }

        /// <summary>
        /// Gets or sets the value of RecommendationLocal
        /// </summary>
        public string RecommendationLocal { get; set; }

        /// <summary>
        /// Gets or sets the value of RecommendationNational
        /// </summary>
        public string RecommendationNational { get; set; }

        /// <summary>
        /// Gets or sets the value of RemarkTypeId
        /// </summary>
        public int RemarkTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of ScopeId
        /// </summary>
        public int? ScopeId { get; set; }

        /// <summary>
        /// Gets or sets the value of ScopeRemark
        /// </summary>
        public string ScopeRemark { get; set; }

        /// <summary>
        /// Gets or sets the value of ServiceArea
        /// </summary>
        public string ServiceArea { get; set; }

        /// <summary>
        /// Gets or sets the value of ServiceAreaId
        /// </summary>
        public int ServiceAreaId { get; set; }

        /// <summary>
        /// Gets or sets the value of Status
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the value of SourceId
        /// </summary>
        public long SourceId { get; set; }

        /// <summary>
        /// Gets or sets the value of RoundNumber
        /// </summary>
        public long RoundNumber { get; set; }

        /// <summary>
        /// Gets or sets the value of TempWithdrawDuration
        /// </summary>
        public int? TempWithdrawDuration { get; set; }

        /// <summary>
        /// Gets or sets the value of TestParameterId
        /// </summary>
        public int TestParameterId { get; set; }

        /// <summary>
        /// Gets or sets the value of TypeId
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of UnfitActionId
        /// </summary>
        public int? UnfitActionId { get; set; }

        /// <summary>
        /// Gets or sets the value of UserId
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// Gets or sets the value of MainTypeId
        /// </summary>
        public int MainTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of SetupGroupId
        /// </summary>
        public int SetupGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of ProviderId
        /// </summary>
        public int ProviderId { get; set; }

        /// <summary>
        /// Gets or sets the value of StoreLocationId
        /// </summary>
        public int StoreLocationId { get; set; }

        /// <summary>
        /// Gets or sets the value of SourceIds
        /// </summary>
        public string SourceIds { get; set; }
    }
}
