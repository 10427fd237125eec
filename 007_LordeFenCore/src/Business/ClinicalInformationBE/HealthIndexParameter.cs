/*
 * Carries a health index parameter in several shapes at once: its definition and type, a detail
 * row with FromValue, ToValue and Points, gender, band scores, totals with earned points and
 * percentage, display colours and a diagnosis remark.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class HealthIndexParameter
    {
        public int Id { get; set; }
        public bool IsObsolete { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public long CreatedUserId { get; set; }
        public int HealthIndexParameterTypeId { get; set; }
        public int OrgId { get; set; }
        public int HealthIndexParameterId { get; set; }
        public string FieldName { get; set; }
        /// <summary>
        /// FromValue and ToValue are strings, so any numeric comparison against them needs the
        /// caller to parse them first.
        /// </summary>
        public string FromValue { get; set; }
        public string ToValue { get; set; }
        public int Points { get; set; }
        public int HealthIndexParameterDetailId { get; set; }
        public string ParameterTypeName { get; set; }
        public bool IsWildCardSearch { get; set; }
        /// <summary>
        /// VeryPoor to ClassicWell are six decimals and ColorCode1 to ColorCode6 are six strings;
        /// nothing here ties a colour to a band or works out EarnedPoint or Percentage.
        /// </summary>
        public decimal VeryPoor { get; set; }
        public decimal Poor { get; set; }
        public decimal Fair { get; set; }
        public decimal Good { get; set; }
        public decimal Excellent { get; set; }
        public decimal ClassicWell { get; set; }
        public decimal Total { get; set; }
        public string HealthIndicatorName { get; set; }
        public decimal EarnedPoint { get; set; }
        public decimal Percentage { get; set; }
        public int GenderId { get; set; }
        public string Gender { get; set; }
        public bool IsDelete { get; set; }
        public string ColorCode1 { get; set; }
        public string ColorCode2 { get; set; }
        public string ColorCode3 { get; set; }
        public string ColorCode4 { get; set; }
        public string ColorCode5 { get; set; }
        public string ColorCode6 { get; set; }
        public string DiagnosisRemark { get; set; }
    }
}
