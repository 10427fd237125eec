/*
 * Flattens one general template examination into a single object: the examination header with its
 * source, the template it uses, one detail entry with its parameter and value, and the age, gender
 * and numeric limits that frame that value. It has no behaviour, and every field is a settable
 * property.
 */
using System;


namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class GeneralTemplateExamination
    {
        public int OrgId { get; set; }
        public int processid { get; set; }
        public int setupid { get; set; }
        public int flg { get; set; }
        public int flgdefault { get; set; }
        public int TargetGroupId { get; set; }
        public Int64 Id { get; set; }
        public int SourceTypeId { get; set; }
        public Int64 SourceId { get; set; }
        public string Remark { get; set; }
        public int GeneralTemplateId { get; set; }
        public string GeneralTemplateName { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsFlag { get; set; }
        public int AreaTypeId { get; set; }
        public string GeneralTemplateCode { get; set; }
        public Int64 GeneralTemplateExaminationDetailId { get; set; }
        public Int64 GeneralTemplateExaminationId { get; set; }
        public int GeneralTemplateParameterId { get; set; }
        public string ParameterValue { get; set; }
        public string DetailRemark { get; set; }
        public string Diagnosis { get; set; }
        public string Recommendation { get; set; }
        public string ParameterName { get; set; }
        public int ParameterValueTypeId { get; set; }
        public int GeneralTemplateParameterListId { get; set; }
        public string ParameterType { get; set; }
        /// <summary>
        /// AgeFrom and AgeTo are plain ints that read 0 when unset, unlike the nullable age bounds
        /// on GeneralTemplateParameter.GeneralTemplateParameterRange.
        /// </summary>
        public int AgeFrom { get; set; }
        public int AgeTo { get; set; }
        /// <summary>
        /// Minimum and Maximum are nullable, so either bound can be missing, and a null bound is
        /// different from a bound of 0.
        /// </summary>
        public decimal? Minimum { get; set; }
        public decimal? Maximum { get; set; }
        public bool IsNormal { get; set; }
        public bool IsExist { get; set; }
        /// <summary>
        /// Range is text kept beside the numeric Minimum and Maximum, and nothing in this class
        /// builds one from the other.
        /// </summary>
        public string Range { get; set; }
        public int Age { get; set; }
        public int GenderId { get; set; }
        public int CriteriaGroupId { get; set; }
    }
}
