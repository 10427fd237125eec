/*
 * Defines the input and result for booking an appointment, plus a small id/name pair for
 * examination types.
 */
using System;

namespace LordeFen.Portal.Portal.Entity
{
    public class AppointmentSchedulingAddIn
    {
        public long Id { get; set; }
        public int ExaminationType { get; set; }
        public int OrgId { get; set; }

        public long DoctorId { get; set; }
        public long DependentId { get; set; }
        public string DependentName { get; set; }
        public int PatientSourceTypeId { get; set; }
        public DateTime AppointmentDate { get; set; }
        public int StoreLocationId { get; set; }
        public int RoundListId { get; set; }
        public int VisitPurposeId { get; set; }
        public int VisitTypeId { get; set; }
        public string AppointmentRemark { get; set; }
        public string FollowupRemark { get; set; }
        /// <summary>
        /// FollowUpDate is nullable, so a booking without a follow-up can send no date, while
        /// AppointmentDate always holds a value (DateTime.MinValue if unset).
        /// </summary>
        public DateTime? FollowUpDate { get; set; }
        public string TempFolderName { get; set; }
        public int TimeslotId { get; set; }
        /// <summary>
        /// AppointmentType is a 16-bit integer, so it only holds values from -32768 to 32767.
        /// </summary>
        public Int16 AppointmentType { get; set; }
        public bool IsDirectApprove { get; set; }
        public long CreatedUserId { get; set; }
        public string CompliantRemark {  get; set; }

    }
    public class AppointmentSchedulingAddOut
    {
        /// <summary>
        /// StatusCode here is 64-bit, wider than the int status codes of the other result shapes.
        /// </summary>
        public Int64 StatusCode { get; set; }

        public string StatusMessage { get; set; }
    }
    public class ExaminationType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
