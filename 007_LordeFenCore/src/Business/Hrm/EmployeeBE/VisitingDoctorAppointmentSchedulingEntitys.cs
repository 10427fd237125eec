/*
 * Defines a flat visiting-doctor appointment record and a list wrapper that returns several such
 * records with a StatusCode and StatusMessage. The wrapper's constructor creates an empty list, so
 * a fresh result has zero rows rather than a null list.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class VisitingDoctorAppointmentSchedulingEntitys
    {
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
        public string OtherName { get; set; }
        public string ExaminationNumber { get; set; }
        /// <summary>
        /// ExaminationDate and AppointmentDate are nullable, while FromTime, ToTime, FromDate and
        /// ToDate are plain DateTime values that read as DateTime.MinValue if never set.
        /// </summary>
        public System.Nullable<DateTime> ExaminationDate { get; set; }
        public string Status { get; set; }

        public long CreatedUserId { get; set; }
        public bool IsRegister { get; set; }
        public string Code { get; set; }
        public long Id { get; set; }
        public int OrgId { get; set; }
        public string AppointmentNumber { get; set; }
        /// <summary>
        /// The doctor is keyed by DoctorId here but by DoctorEmployeeId in AppointmentScheduling,
        /// so copying between the two classes needs an explicit mapping.
        /// </summary>
        public long DoctorId { get; set; }
        public int PatientSourceTypeId { get; set; }
        public long PatientSourceId { get; set; }
        public System.Nullable<DateTime> AppointmentDate { get; set; }
        public DateTime FromTime { get; set; }
        public string Diagnosis { get; set; }
        public DateTime ToTime { get; set; }
        public long EmployeeId { get; set; }
        public long DependentId { get; set; }
        public string EmployeeName { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string Relation { get; set; }
        public string DoctorName { get; set; }
        public string Gender { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// TotalCost is a string, so no arithmetic or decimal precision applies to it until it is
        /// parsed.
        /// </summary>
        public string TotalCost { get; set; }
    }
    public class VisitingDoctorAppointmentSchedulingList
    {
        public VisitingDoctorAppointmentSchedulingList()
        {
            VisitingDoctorAppointmentSchedulingListOut = new List<VisitingDoctorAppointmentSchedulingEntitys>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        public List<VisitingDoctorAppointmentSchedulingEntitys> VisitingDoctorAppointmentSchedulingListOut { get; set; }

    }
}
