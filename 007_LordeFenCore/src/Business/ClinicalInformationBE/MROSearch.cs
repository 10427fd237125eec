/*
 * Holds registration search fields: patient identity and gender, admission and discharge dates,
 * doctor, department, reason, and a FromDate to ToDate window. DischargeDateSt keeps a text form
 * beside the DateTime, and unset dates read DateTime.MinValue.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class MROSearch
    {
        public int RegistrationId { get; set; }
        public int PatientId { get; set; }
        public string PatientNumber { get; set; }
        public string PatientName { get; set; }
        public DateTime AdmissionDate { get; set; }
        public DateTime DischargeDate { get; set; }
        public string DischargeDateSt { get; set; }
        public string Gender { get; set; }
        public int ServiceChargeTypeId { get; set; }
        public int ICDMId { get; set; }
        public int GenderId { get; set; }
        public int ReasonId { get; set; }
        public long DoctorEmployeeId { get; set; }
        public int DepartmentId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
