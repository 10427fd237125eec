/*
 * Defines the models of travel management. These cover advisories with their vaccines, medications
 * and documents, and the search and delete parameters for them. They also cover travel requests
 * saved step by step with an acknowledgement step, and TravelRequestAllDetail, which gathers one
 * review object per part of a request. Apart from TravelRequestAllDetail, the classes link through
 * id fields such as TravelAdvisoryId, TravalAdvisoryId and TravelRequestId rather than object
 * references. Several classes declare no members.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.TravelManagement
{
    /// <summary>
    /// Travel advisory of a country or location: health risks, entry rules and emergency contact.
    /// </summary>
    public class TravelAdvisory
    {
        public int Id { get; set; }
        /// <summary>
        /// Every OrgId in this file is a short, so an int org id needs an explicit cast to be
        /// assigned.
        /// </summary>
        public short OrgId { get; set; }
        public string Title { get; set; }
        public int CountryId { get; set; }
        public string Location { get; set; }
        public string City { get; set; }
        public string HealthRisk { get; set; }
        public string EntryRequirement { get; set; }
        public string TravelRestriction { get; set; }
        public string HealthAlert { get; set; }
        public int RiskLevel { get; set; }
        public string EmergencyContactName { get; set; }
        public string EmergencyContact { get; set; }
        public string EmergencyAddress { get; set; }
        public bool IsObsolete { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// TravelAdvisoryDocument has a property of the same name, so an advisory and its documents
        /// can carry the same folder name.
        /// </summary>
        public string TravelAdvisoryTempFolderName { get; set; }
    }

    /// <summary>
    /// A row of the travel advisory list.
    /// </summary>
    public class TravelAdvisoryView
    {
    }

    public class TravelAdvisoryViewSearch
    {
        public int CountryId { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// The filter ids read 0 when unset; Location is text and null by default.
        /// </summary>
        public int RiskLevelId { get; set; }
        public int VaccineId { get; set; }
        public short OrgId { get; set; }
    }

    public class TravelAdvisoryCommonSearch
    {
        /// <summary>
        /// ParticipantSourceTypeId is an int here but a short on TravelRequest and
        /// TravelRequestSearch, so copying it into those classes needs a cast.
        /// </summary>
        public int Id { get; set; }
        public long ParticipantSourceId { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public short OrgId { get; set; }
    }

    public class TravelAdvisoryCommonDelete
    {
        /// <summary>
        /// Id and TravelAdvisoryId are separate fields; both read 0 when unset.
        /// </summary>
        public int Id { get; set; }
        public int TravelAdvisoryId { get; set; }
        public short OrgId { get; set; }
    }

    public class TravelAdvisoryVaccine
    {
        public int Id { get; set; }
        /// <summary>
        /// TravalAdvisoryId and UserId are nullable, so a vaccine entry can exist before either of
        /// them has a value.
        /// </summary>
        public int? TravalAdvisoryId { get; set; }
        public int VaccineId { get; set; }
        public short VaccineTypeId { get; set; }
        public long? UserId { get; set; }
    }

    public class TravelAdvisoryMedication
    {
        public int Id { get; set; }
        public int? TravalAdvisoryId { get; set; }
        public string MedicineName { get; set; }
        /// <summary>
        /// StartBeforeTravel and Duration are free text rather than numbers or time spans, so
        /// nothing here checks their form.
        /// </summary>
        public string StartBeforeTravel { get; set; }
        public string Duration { get; set; }
        public short MedicationTypeId { get; set; }
        public long? UserId { get; set; }
    }

    /// <summary>
    /// A document of a travel advisory; ConfigId is the storage (1 local drive, 2 other drive, 3 Azure).
    /// </summary>
    public class TravelAdvisoryDocument
    {
        public int Id { get; set; }
        public int TravelAdvisoryId { get; set; }
        public short OrgId { get; set; }
        public string FileName { get; set; }
        public string TravelAdvisoryTempFolderName { get; set; }
        public long CreatedUserId { get; set; }
        public int ConfigId { get; set; }
    }

    public class TravelManagementCommon
    {
        public short OrgId { get; set; }
    }

    /// <summary>
    /// Row of sSupport.pVaccineMasterGet.
    /// </summary>
    public class VaccinationMaster
    {
        public int Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// IsObsolete is false on a new object.
        /// </summary>
        public bool IsObsolete { get; set; }
    }

    /// <summary>
    /// A travel request of an employee or other participant, saved step by step (CurrentStep).
    /// </summary>
    public class TravelRequest
    {
        public int Id { get; set; }
        public int TravelAdvisoryId { get; set; }
        public long ParticipantSourceId { get; set; }
        public short ParticipantSourceTypeId { get; set; }
        public string CostCentre { get; set; }
        public int CountryId { get; set; }
        public string DestinationCity { get; set; }
        public string PurposeOfTravel { get; set; }
        /// <summary>
        /// Nullable, so the travel dates can stay empty; nothing here checks that the end date is
        /// not before the start date.
        /// </summary>
        public DateTime? TravelStartDate { get; set; }
        public DateTime? TravelEndDate { get; set; }
        public string AdditionalNotes { get; set; }
        /// <summary>
        /// StatusId and CurrentStep are shorts and read 0 until set; IsSaveAsDraft and IsObsolete
        /// start as false.
        /// </summary>
        public short StatusId { get; set; }
        public short CurrentStep { get; set; }
        public bool IsSaveAsDraft { get; set; }
        public bool IsObsolete { get; set; }
    }

    public class TravelRequestAcknowledment
    {
        public int Id { get; set; }
        public short OrgId { get; set; }
        /// <summary>
        /// Acknowledgement and declaration are separate flags, both false by default, and this step
        /// carries its own CurrentStep and IsSaveAsDraft.
        /// </summary>
        public bool IsAcknowledged { get; set; }
        public bool IsDeclaration { get; set; }
        public short CurrentStep { get; set; }
        public bool IsSaveAsDraft { get; set; }
    }

    public class TravelRequestSearch
    {
        public int Id { get; set; }
        public short OrgId { get; set; }
        public long ParticipantSourceId { get; set; }
        public short ParticipantSourceTypeId { get; set; }
        public DateTime? TravelStartDate { get; set; }
        public DateTime? TravelEndDate { get; set; }
        /// <summary>
        /// StatusId is an int here but a short on TravelRequest; a short converts to int without a
        /// cast, but the other direction needs one.
        /// </summary>
        public int StatusId { get; set; }
    }

    /// <summary>
    /// A row of the travel request list.
    /// </summary>
    public class ViewTravelRequest
    {
        /// <summary>
        /// Id is a long here while TravelRequest.Id is an int, so an int id widens into it
        /// implicitly, but copying back needs a cast.
        /// </summary>
        public long Id { get; set; }
    }

    /// <summary>
    /// A vaccination of the travelling employee.
    /// </summary>
    public class EmployeeVaccinationDetail
    {
    }

    public class CommonTravelSearch
    {
        public int Id { get; set; }
        public short OrgId { get; set; }
    }

    /// <summary>
    /// Every step of one travel request, one member per result table of its procedure.
    /// </summary>
    public class TravelRequestAllDetail
    {
        /// <summary>
        /// None of these members has an initializer, so each one, the two lists included, is null
        /// until set.
        /// </summary>
        public TravelRequestReview travelRequestReview { get; set; }
        public TravelAdvisoryReview travelAdvisoryReview { get; set; }
        public List<TravelRequestVaccineReview> travelRequestVaccineReview { get; set; }
        public List<TravelRequestMedicineReview> travelRequestMedicineReview { get; set; }
        public TravelRequestDeclarationReview travelRequestDeclarationReview { get; set; }
    }

    public class TravelRequestReview
    {
        /// <summary>
        /// TravelRequestId is an int, the same type as TravelRequest.Id.
        /// </summary>
        public int TravelRequestId { get; set; }
    }

    /// <summary>
    /// Declares no members, so it serializes to an empty object.
    /// </summary>
    public class TravelAdvisoryReview
    {
    }

    public class TravelRequestVaccineReview
    {
    }

    public class TravelRequestMedicineReview
    {
    }

    public class TravelRequestDeclarationReview
    {
    }
}
