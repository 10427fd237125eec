/*
 * Three flat data shapes for exposure records, made only of auto-properties with no behaviour.
 * They hold no references to one another, so any link between an Exposure, its noise details and
 * an organisation entry rests on id values the caller sets.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Exposure
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long ExaminationId { get; set; }
        public int ExposureHarzardId { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
        public string Tital { get; set; }
        public string Code { get; set; }
        public bool IsObsolate { get; set; }
        /// <summary>
        /// Selected and IsSelected are two independent flags, and setting one leaves the other
        /// unchanged.
        /// </summary>
        public bool Selected { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
        public bool IsExist { get; set; }
        public bool IsSelected { get; set; }
        public bool IsExposureDetailAutoSave { get; set; }
        public long ParticipantSourceId { get; set; }
        /// <summary>
        /// This is a long here but an int in ExposureNoise. Copying from ExposureNoise widens
        /// implicitly, while the reverse needs an explicit cast that can overflow.
        /// </summary>
        public long ParticipantSourceTypeId { get; set; }
    }

    public class ExposureNoise
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }
        public long ExposureId { get; set; }
        public int NoiseExposureTypeId { get; set; }
        public int NoiseDurationId { get; set; }
        public int NoiseIntensityId { get; set; }
        public int NoiseDurationHours { get; set; }
        public string NoiseLocation { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
        public string Tital { get; set; }
        public bool IsObsolate { get; set; }
        public bool IsExposureDetailAutoSave { get; set; }
        public long ParticipantSourceId { get; set; }
        public int ParticipantSourceTypeId { get; set; }
    }

    public class ExposureOrganizationMaster
    {
        /// <summary>
        /// Id is an int here, while Exposure.Id and ExposureNoise.Id are longs.
        /// </summary>
        public int Id { get; set; }
        public int ExposureHazardId { get; set; }
        public int OrgId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public bool Selected { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
    }
}
