namespace LordeFen.Core.Business.ClinicalInformationBE
{
    using System;
    using LordeFen.Core.Framework.BaseFrameworkBE;

    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination Area
    /// </summary>
    public class ExaminationArea
    {
        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeId
        /// </summary>
        public long EmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the value of OrganizationDepartmentId
        /// </summary>
        public int OrganizationDepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the value of DepartmentGroupId
        /// </summary>
        public int DepartmentGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of ExposureHazardId
        /// </summary>
        public int ExposureHazardId { get; set; }

        /// <summary>
        /// Gets or sets the value of OrgId
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// Gets or sets the value of AreaId
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// Gets or sets the value of AreaName
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// Gets or sets the value of AreaType
        /// </summary>
        public string AreaType { get; set; }

        /// <summary>
        /// Gets or sets the value of AreaTypeId
        /// </summary>
        public int AreaTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of PagePath
        /// </summary>
        public string PagePath { get; set; }

        /// <summary>
        /// Gets or sets the value of ImagePath
        /// </summary>
        public string ImagePath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Selected
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsObsolete
        /// </summary>
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Gets or sets the value of CreatedUserId
        /// </summary>
        public long CreatedUserId { get; set; }

        /// <summary>
        /// Gets or sets the value of CreatedDateTime
        /// </summary>
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the value of UpdatedUserId
        /// </summary>
        public long UpdatedUserId { get; set; }

        /// <summary>
        /// Gets or sets the value of UpdatedDateTime
        /// </summary>
        public DateTime UpdatedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the value of ParticipantArea
        /// </summary>
        public ParticipantAreaEnum ParticipantArea { get; set; }

        /// <summary>
        /// Gets or sets the value of AbnormalIntensity
        /// </summary>
        public AbnormalLevelEnum AbnormalIntensity { get; set; }

        /// <summary>
        /// Gets or sets the value of SetupId
        /// </summary>
        public long SetupId { get; set; }

        /// <summary>
        /// Gets or sets the value of LocationId
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsEnableDisable
        /// </summary>
        public bool IsEnableDisable { get; set; }

        /// <summary>
        /// Gets or sets the value of ProcessTypeId
        /// </summary>
        public int ProcessTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of HazardTime
        /// </summary>
        public int? HazardTime { get; set; }

        /// <summary>
        /// Gets or sets the value of NonhazardTime
        /// </summary>
        public int? NonhazardTime { get; set; }

        /// <summary>
        /// Gets or sets the value of Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the value of NameSurname
        /// </summary>
        public string NameSurname { get; set; }
        /// <summary>
        /// Gets or sets the value of AreaGroupid. The lower-case "id" is part of the member name.
        /// System.Text.Json matches property names by exact case by default, so input that sends
        /// "AreaGroupId" leaves this at 0 unless case-insensitive matching is turned on in the
        /// serializer options. Renaming the property also changes the JSON name it is written
        /// under, which affects any reader that uses the current spelling.
        /// </summary>
        public int AreaGroupid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDone
        /// </summary>
        public bool IsDone { get; set; }
        // Result column name that ExaminationDB maps onto Id.
        public long EmployeeAreaId { get; set; }
    }
}
