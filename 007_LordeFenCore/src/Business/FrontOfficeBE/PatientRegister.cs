/*
 * Patient registration and visit record: who registered, under which setup, doctor, location,
 * visit type and time slot, with a block of vital-sign and body measurements and the patient's
 * contact details. It has only auto-properties, so every value is whatever the caller assigns.
 */
using System;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class PatientRegister
    {
        public long Id { get; set; }
        public short OrgId { get; set; }
        public short ParticipantSourceTypeId { get; set; }
        public long ParticipantSourceId { get; set; }
        public int SetupId { get; set; }
        public int StatusId { get; set; }
        public DateTime RegistrationDate { get; set; }
        public string AppointmentNumber { get; set; }

        public long DoctorEmployeeId { get; set; }

        public int StoreLocationId { get; set; }

        public int CauseId { get; set; }

        public int VisitTypeId { get; set; }
        //Vitals
        public short Pulse { get; set; }

        public decimal Temperature { get; set; }

        public int BloodPressureSystolic { get; set; }

        public short BloodPressureDiastolic { get; set; }

        public int Respiration { get; set; }

        public int Height { get; set; }

        public decimal BodyWeight { get; set; }

        /// <summary>
        /// BMI is a stored value. Nothing here computes it from Height and BodyWeight.
        /// </summary>
        public decimal BMI { get; set; }

        public decimal ChestExpansion { get; set; }
        public decimal Inhalation { get; set; }

        public decimal Exhalation { get; set; }

        public decimal AbdominalGirth { get; set; }

        public decimal ElbowWidth { get; set; }

        public decimal Waist { get; set; }

        public decimal Hip { get; set; }

        public decimal LDL { get; set; }

        public decimal HBA1C { get; set; }

        /// <summary>
        /// FromDate and ToDate are DateTime, but FromTime and ToTime further down are strings, so
        /// any parsing of those times is left to whoever sets or reads them.
        /// </summary>
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public string Remark { get; set; }
        public string DoctorName { get; set; }
        public long ExaminationId { get; set; }
        public long CreatedUserId { get; set; }
        public string PatientName { get; set; }
        public string PatientCode { get; set; }
        public int MainTypeId { get; set; }
        public string MainType { get; set; }
        public int DepartmentId { get; set; }
        public long DependentId { get; set; }
        public string setup { get; set; }
        public string OtherName { get; set; }
        public string RegistrationNumber { get; set; }
        /// <summary>
        /// Age and Month are two independent ints, and nothing here derives them from a birth date.
        /// </summary>
        public int Age { get; set; }
        public int Month { get; set; }
        public int GenderId { get; set; }
        public int TimeslotId { get; set; }
        public string Timeslot { get; set; }
        public int EmployeeTypeId { get; set; }
        /// <summary>
        /// MobileNo and MobileNumber are separate properties with no link, so setting one leaves
        /// the other unchanged.
        /// </summary>
        public string MobileNo { get; set; }
        public string UIDNumber { get; set; }
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        public decimal SPO2 { get; set; }
        public long AppointmentId { get; set; }
        public string CompliantRemark { get; set; }
        public string MobileNumber { get; set; }
        public string EmailId { get; set; }
        public string Gender { get; set; }
        public string EmployeeCode { get; set; }
        public string aName { get; set; }
    }
}
