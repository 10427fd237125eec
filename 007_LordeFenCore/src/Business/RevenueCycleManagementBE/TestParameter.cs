/*
 * A test parameter record. It holds code, title, sample, value type, list value type, units and
 * numeric format, plus service groups and audit data. It also holds one normal range row: gender,
 * ages, minimum and maximum, limit texts and a default value, with diagnosis and recommendation
 * remarks.
 */
using System;

namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
    public class TestParameter
    {
        public int OrgId { get; set; }
        public int Id { get; set; }
        public string Importcode { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int SampleId { get; set; }
        public int ParameterValueTypeId { get; set; }
        public int ListValueTypeId { get; set; }
        public string Sample { get; set; }
        public string ClinicalUOM { get; set; }
        public string ParameterValueType { get; set; }
        public string ListValueType { get; set; }
        public string NumericFormat { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public int ServiceSubGroupId { get; set; }
        public bool IsObsolete { get; set; }
        public string Remark { get; set; }
        public string ServiceMainGroup { get; set; }
        public string ServiceSubGroup { get; set; }
        public int ServiceMainGroupId { get; set; }
        public int TestParameterId { get; set; }
        public bool IsNormal { get; set; }
        public string DiagnosisRemark { get; set; }
        public string RecommendationRemark { get; set; }
        public int TestListSetupId { get; set; }
        public int ListValueId { get; set; }
        public string ListValue { get; set; }
        public string StaticCode { get; set; }
        public string NormalRange { get; set; }
        public int StaticParameterId { get; set; }
        /// <summary>
        /// ListValues and ListValue are separate strings. Nothing here fills either one from the
        /// other.
        /// </summary>
        public string ListValues { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// AgeFrom, AgeTo, Minimum and Maximum are strings here, while TestParameterDetail holds
        /// them as int and decimal. Moving values between the two needs parsing, and a non-numeric
        /// text such as "N/A" cannot be parsed into them.
        /// </summary>
        public string AgeFrom { get; set; }
        public string AgeTo { get; set; }
        public string Minimum { get; set; }
        public string Maximum { get; set; }
        public string LowerLimitText { get; set; }
        public string UpperLimitText { get; set; }
        public string DefaultValue { get; set; }
        public int TestMasterId { get; set; }
        public int OrderIndex { get; set; }
    }
}
