/*
 * Records one ergonomics assessment for a person at a location and line. It holds fifteen step
 * values, two sub-totals, a final RULA score and a risk category, plus audit fields and identity
 * details. A second class holds the filter used to look up entries by organisation, grouping,
 * code, creator, id and date range. The scores are stored as given; nothing here computes them
 * from the step values.
 */
using System;

namespace LordeFen.Core.Business.Support.ErgonomicsBE
{
    public class ErgonomicsEntry
    {
        /// <summary>
        /// Id is nullable, so null and 0 are distinct states.
        /// </summary>
        public int? Id { get; set; }
        public short OrgId { get; set; }
        public short SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public int LocationId { get; set; }
        public string Line { get; set; }
        public DateTime? RecordDate { get; set; }        
        public short Step1Value { get; set; }        
        public short Step2Value { get; set; }
        public short Step3Value { get; set; }
        public short Step4Value { get; set; }
        public short Step5Value { get; set; }
        public short Step6Value { get; set; }
        public short Step7Value { get; set; }
        public short Step8Value { get; set; }
        public short Step9Value { get; set; }
        public short Step10Value { get; set; }
        public short Step11Value { get; set; }
        public short Step12Value { get; set; }
        public short Step13Value { get; set; }
        public short Step14Value { get; set; }
        public short Step15Value { get; set; }
        public short TotalArmWristScore { get; set; }
        public short TotalNeckTrunkLegScore { get; set; }
        public short FinalRulaScore { get; set; }
        public short RiskCategoryId { get; set; }        
        /// <summary>
        /// System.Text.Json skips these audit fields both ways, and they are nullable, so an entry
        /// read from JSON leaves them null.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public long? CreatedUserId { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public DateTime? CreatedDateTime { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public long? UpdatedUserId { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public DateTime? UpdatedDateTime { get; set; }
        public string EmployeeCode { get; set; }
        /// <summary>
        /// These nullable annotations only raise warnings in a nullable-enabled context; at run
        /// time they behave like the other strings.
        /// </summary>
        public string? EmployeeName { get; set; }
        public string? OtherName { get; set; }
        public short? OtherAge { get; set; }
        public short? OtherGender { get; set; }
    }

    public class ErgonomicsEntryFilter
    {        
        public int OrgId { get; set; }
        public int SourceTypeId { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Code starts as an empty string, not null.
        /// </summary>
        public string Code { get; set; } = string.Empty;
        public int CompanyId { get; set; }
        public int CompanyGroupId { get; set; }
        public int SectorId { get; set; }
        public int VerticalId { get; set; }
        public long CreatedUserId { get; set; }
        public int Id { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
