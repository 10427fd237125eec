/*
 * One wide, flat record for a test request line. It covers request and detail ids, test and
 * parameter definitions, reference ranges and result text. It also holds flags for sample
 * collection, result entry and validation, and flags for which input controls are shown. It has no
 * behaviour and sets no defaults, so strings start null and numbers start at zero until a caller
 * fills them. Several concepts appear under two names, such as ExaminationType and
 * ExaminationTypeId, Department and DepartmentId, and Remark and RemarkMain, so check which one a
 * given caller reads.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class TestRequest
    {
        public long Id { get; set; }
        public long SourceId { get; set; }
        public long TestRequestId { get; set; }

        public long TestRequestDetailId { get; set; }
        public int ExaminationType { get; set; }
        public long DepartmentGroupId { get; set; }
        public long TextId { get; set; }
        public int TextParameterId { get; set; }
        public int Round { get; set; }
        public int RangeData { get; set; }
        public int Department { get; set; }
        /// <summary>
        /// Status is a string while StatusId below is an int; they are independent properties and
        /// nothing here keeps them in step.
        /// </summary>
        public string Status { get; set; }
        public string CurrentAlphabet { get; set; }
        public string Result { get; set; }
        public int ServiceType { get; set; }
        public int OrgId { get; set; }
        public int ExaminationTypeId { get; set; }
        public int RId { get; set; }
        public int AreaTypeId { get; set; }
        public int SubgroupId { get; set; }
        public int MainGroupId { get; set; }
        public int SourceTypeId { get; set; }
        public int TestAreaId { get; set; }
        public int ClinicalId { get; set; }
        public int ReferralTestId { get; set; }
        public int ReferralId { get; set; }
        public int ResultEntryUserId { get; set; }
        public int ValidatedUserId { get; set; }
        public int SampleCollectedUserId { get; set; }
        /// <summary>
        /// CreatedUserId is a string, unlike the int user ids above, so it cannot be compared with
        /// them without conversion.
        /// </summary>
        public string CreatedUserId { get; set; }
        public int TestId { get; set; }
        public int GenderId { get; set; }
        public int Age { get; set; }
        public int TestParameterId { get; set; }
        public int ParameterValueTypeId { get; set; }
        public int ListValueTypeId { get; set; }
        public int AgeFrom { get; set; }
        public int AgeTo { get; set; }
        public int DiseaseTestID { get; set; }
        public int MainTypeId { get; set; }
        public int DepartmentId { get; set; }
        public int SetupId { get; set; }
        public int StoreLocationId { get; set; }
        public int StatusId { get; set; }
        public int CriteriaGroupId { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public int TestParameterFlag { get; set; }
        public int RespectiveTestId { get; set; }
        /// <summary>
        /// IsAbnormal is an int rather than a bool, unlike IsNormal below; nothing here ties their
        /// values together.
        /// </summary>
        public int IsAbnormal { get; set; }
        public int TestSpecificationId { get; set; }
        public int StaticTestParameterId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string TestCode { get; set; }
        public string TestName { get; set; }
        public string Remark { get; set; }
        public string RemarkMain { get; set; }
        public string MainType { get; set; }
        public string SubType { get; set; }
        public string Clinical { get; set; }
        public string TestRemark { get; set; }
        public string ParameterName { get; set; }
        public string ParaMeterType { get; set; }
        public string ParameterValueType { get; set; }
        public string ListValueType { get; set; }
        public string NumericFormate { get; set; }
        public string Range { get; set; }
        public string TestValue { get; set; }
        public string TestResult { get; set; }
        public string ParticipantCode { get; set; }
        public string ParticipantName { get; set; }
        public string StatusName { get; set; }
        public string ClinicalUMO { get; set; }
        public string RequestRemark { get; set; }
        public string Specification { get; set; }
        /// <summary>
        /// ParameterValue is an int and ParameterValueText a string; nothing here keeps the two
        /// consistent.
        /// </summary>
        public int ParameterValue { get; set; }
        public string ParameterValueText { get; set; }
        public string TestUpdateImpXml { get; set; }
        public string HeaderName { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsReferred { get; set; }
        public bool Flag { get; set; }
        public bool IsResultDone { get; set; }
        public bool IsValidated { get; set; }
        public bool IsSampleCollected { get; set; }
        public bool IsNormal { get; set; }
        public bool IsDone { get; set; }
        /// <summary>
        /// These four booleans and NormalDropDownListId describe which input controls are visible
        /// and selected; all start false or zero.
        /// </summary>
        public bool IsNumericTextBoxVisible { get; set; }
        public bool IsTextResultTextBoxVisible { get; set; }
        public bool IsplcRequestRemarkVisible { get; set; }
        public bool IsNormalDropDownListVisible { get; set; }
        public int NormalDropDownListId { get; set; }
        public string TemplateResultRemark { get; set; }
        /// <summary>
        /// These are non-nullable DateTime values, so an unset timestamp reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime ResultEntryDateTime { get; set; }
        public DateTime ValidatedDateTime { get; set; }
        public DateTime SampleCollectedDateTime { get; set; }
        /// <summary>
        /// Minimum and Maximum are nullable decimals, so an absent bound stays null instead of
        /// zero; Range is a separate string that nothing here derives from them.
        /// </summary>
        public decimal? Minimum { get; set; }
        public decimal? Maximum { get; set; }

    }
}
