/*
 * Holds one visiting doctor appointment: the doctor, the patient source, the date and time slot,
 * and the employee or dependent it is for. It also carries display strings for names, relation,
 * department and status. Examination number, date, diagnosis and total cost are carried alongside.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class VisitingDoctorAppointmentScheduling 
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public string AppointmentNumber { get; set; }
        public long DoctorId { get; set; }
        public int PatientSourceTypeId { get; set; }
        public long PatientSourceId { get; set; }
        /// <summary>
        /// AppointmentDate is nullable, but FromTime and ToTime are not, so an unset time reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? AppointmentDate { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public bool IsObsolete { get; set; }
        public long EmployeeId { get; set; }
        public long DependentId { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// FromDate and ToDate are separate from AppointmentDate and also default to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public string Relation { get; set; }
        public string DoctorName { get; set; }

        public string Gender { get; set; }
        public string Code { get; set; }
        public bool IsRegister { get; set; }
        public long CreatedUserId { get; set; }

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
        /// <summary>
        /// Selected has no logic attached and defaults to false.
        /// </summary>
        public bool Selected { get; set; }
        public int EmployeeStoreLocationId { get; set; }

        public string OtherName { get; set; }

        public string ExaminationNumber { get; set; }
        public DateTime? ExaminationDate { get; set; }
        public string Diagnosis { get; set; }
        /// <summary>
        /// TotalCost is a string, not a number, so any arithmetic needs parsing first.
        /// </summary>
        public string TotalCost { get; set; }
    }
}
