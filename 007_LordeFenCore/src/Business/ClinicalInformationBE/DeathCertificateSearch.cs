/*
 * Holds one row of death certificate search output: patient identity, registration, death date and
 * time, doctor name and a status given as text.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DeathCertificateSearch
    {
        public int PatientId { get; set; }
        public string PatientNumber { get; set; }
        public string PatientName { get; set; }
        public int RegistrationId { get; set; }
        /// <summary>
        /// Age is an int here, while DeathCertificate keeps Age as a string.
        /// </summary>
        public int Age { get; set; }
        public string Gender { get; set; }
        public DateTime DeathDate { get; set; }
        public DateTime DeathTime { get; set; }
        public string DoctorName { get; set; }

        public string Status { get; set; }

    }
}
