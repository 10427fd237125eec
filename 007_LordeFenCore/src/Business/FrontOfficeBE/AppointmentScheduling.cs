/*
 * Holds one appointment-scheduling record as a flat set of settable properties with no behaviour
 * of its own, mixing identifiers, appointment times, person details and display text in one
 * object. Until assigned, value-type members read as zero, false or DateTime.MinValue and strings
 * read as null. A consumer therefore cannot tell an unset int or bool from a real zero or false.
 */
using System;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    public partial class AppointmentScheduling
    {
        public long Id { get; set; }
        public int OrgId { get; set; }
        public string AppointmentNumber { get; set; }
        public long DoctorEmployeeId { get; set; }
        public int PatientSourceTypeId { get; set; }
        public long PatientSourceId { get; set; }
        /// <summary>
        /// AppointmentDate is nullable but FromTime and ToTime are not, so an unassigned date reads
        /// as null while unassigned times read as DateTime.MinValue.
        /// </summary>
        public System.Nullable<DateTime> AppointmentDate { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public bool IsObsolete { get; set; }
        public long EmployeeId { get; set; }
        public long DependentId { get; set; }
        public string EmployeeName { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string Relation { get; set; }
        public string DoctorName { get; set; }
        public string Gender { get; set; }
        public string Code { get; set; }
        public bool IsRegister { get; set; }
        public long CreatedUserId { get; set; }
        public long UserId { get; set; }
        public string Status { get; set; }
        public string DepartmentName { get; set; }
        public string DependentNameRelation { get; set; }
        
        public int RelationId { get; set; }
        public long ReferSourceId { get; set; }
        public long ReferSourceTypeId { get; set; }
        public int LocationId { get; set; }
        public int SetupId { get; set; }
        public int StoreLocationId { get; set; }
        public int MainTypeId { get; set; }
        public string MainType { get; set; }
        public string Setup { get; set; }
        public int DepartmentId { get; set; }
        public bool Selected { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public int CauseId { get; set; }
        public int VisitTypeId { get; set; }
        public string OtherName { get; set; }
        public string AppointmentRemark { get; set; }

        public string FollowupRemark { get; set; }

        /// <summary>
        /// FollowUpDate is nullable, so null means no follow-up date was set; no sentinel date is
        /// used.
        /// </summary>
        public DateTime? FollowUpDate { get; set; }
        public int Age { get; set; }
        public int Month { get; set; }
        public int GenderId { get; set; }
        public long ExaminationId { get; set; }
        public int TimeslotId { get; set; }
        public string Timeslot { get; set; }


        /// <summary>
        /// AppointmentType and EntryType are 16-bit signed integers, so any value assigned must fit
        /// between -32768 and 32767.
        /// </summary>
        public Int16 AppointmentType { get; set; }

        public Int16 EntryType { get; set; }
        public int ApprovalStatusId { get; set; }
        public string CompliantRemark { get; set; }
        public string Height { get; set; }

        public string VertigoEmployeeType { get; set; }

        public string FitnessStatus { get; set; }

        public long VertigoParticipantSourceTypeId
        {
            get;
            set;
        }
        public long VertigoEmployeeId { get; set; }
        public string VertigoEmployeeName { get; set; }
        public string VertigoEmployeeCode { get; set; }
        public string VendorName { get; set; }
        public int ExpiresIn { get; set; }
        public string AppointmentFlag { get; set; }

        /// <summary>
        /// AppointmentDateStr is a separate string that does not track AppointmentDate, so whoever
        /// sets one has to set the other to keep them in step.
        /// </summary>
        public string AppointmentDateStr { get; set; }

        public bool IsConsultedFlag { get; set; }
        public string ConsultationNumber { get; set; }

        public bool IsAppointmentUsed { get; set; }

        public string MobileNumber { get; set; }

        public string EmailId { get; set; }
        /// <summary>
        /// AppointmentStatus is a nullable bool with three states (null, true and false), so
        /// callers must handle null separately from false.
        /// </summary>
        public bool? AppointmentStatus { get; set; }  
        /// <summary>
        /// OtherMonth, OtherAge and OtherGenderId are strings, unlike the int Month, Age and
        /// GenderId, so they keep text as given and nothing here checks it as a number.
        /// </summary>
        public string OtherMonth { get; set; }  
        public string OtherAge { get; set; }  
        public string OtherGenderId { get; set; }  
        public string aName  { get; set; }
        public int ASId { get; set; }
    }
}
