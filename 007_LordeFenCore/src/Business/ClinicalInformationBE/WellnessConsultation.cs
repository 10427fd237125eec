/*
 * Data shapes for a wellness consultation. WellnessConsultation pairs the fixed fields with an
 * open dictionary of extra values keyed by string, and ConsultationDetails holds those fixed
 * fields. WellnessConsultationDocuments describes one attached file, and ConsultationXml carries
 * related sections as separate strings. No type validates or links its values.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class WellnessConsultation
    {
        public ConsultationDetails ConsultationDetails { get; set; }
        /// <summary>
        /// Values are typed as object, so a caller must cast or convert each one; the dictionary is
        /// not initialised and is null until assigned.
        /// </summary>
        public Dictionary<string, object> KeyValuePairs { get; set; }
    }

    public class ConsultationDetails
    {
        public long Id { get; set; }
        public short OrgId { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public long ParticipantSourceId { get; set; }
        public int SetupId { get; set; }
        public int MainTypeId { get; set; }
        public DateTime ConsultationDate { get; set; }   
        public int DoctorFlag { get; set; }        
        public long DoctorEmployeeId { get; set; }
        public int StatusId { get; set; }        
        public int StoreLocationId { get; set; }
        public int SourceTypeId { get; set; }        
        /// <summary>
        /// CauseId is nullable here but a plain int in ViewWellnessConsultation, so a null cause
        /// cannot be copied there without choosing an int value.
        /// </summary>
        public int? CauseId { get; set; }        
        public long WellnessAppointmentId { get; set; }        
        public bool IsSaveAndNew { get; set; }
        public long ReferredToOHCDoctorId { get; set; }
        public long OPDId { get; set; }
        public string ConsultationNotes { get; set; }
        public string ConsultationRemarks { get; set; }
        /// <summary>
        /// Times are strings, separate from the ConsultationDate DateTime, so no time format is
        /// enforced here.
        /// </summary>
        public string ConsultationTime { get; set; }
        public string ConsultationOutTime { get; set; }
        /// <summary>
        /// null! assigns null while silencing nullable warnings, so OtherName reads null until
        /// assigned despite its non-nullable type.
        /// </summary>
        public string OtherName { get; set; } = null!;
        public int OtherAge { get; set; }
        public int OtherMonth { get; set; }
        public int OtherGenderId { get; set; }
        public string? EmailAddress { get; set; }
        public string? MobileNumber { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        public string ConsultationTempFolderName { get; set; }
        public long CurrentId { get; set; }
        public long NextId { get; set; }
        public long PreviousId { get; set; }
    }

    public class WellnessConsultationDocuments
    {
        public int Id { get; set; }
        public long ConsultationId { get; set; }
        public int OrgId { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// FilePath and ConsultationTempFolderName also start as null through null!.
        /// </summary>
        public string FilePath { get; set; } = null!;
        public string ConsultationTempFolderName { get; set; } = null!;
        public int ConfigId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
    }

    public class ConsultationXml
    {
        public string Vitals { get; set; }
        public string Tests { get; set; }
        public string WellnessAppointments { get; set; }
        public string Tasks { get; set; }
        public string AdditionalFields { get; set; }
        public string Surveys { get; set; }
    }
}
