/*
 * Holds one death certificate record: its id, registration and patient ids, date and time of
 * death, remarks, a reprint count and the creating user, with patient number, name, gender and age
 * carried as text.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public  class DeathCertificate
    {
        public int Id { get; set; }
        public int RegistrationId { get; set; }
        public DateTime DeathDate { get; set; }
        /// <summary>
        /// DeathTime is a separate DateTime from DeathDate, and nothing here links the two.
        /// </summary>
        public DateTime DeathTime { get; set; }
        public string Remarks { get; set; }
        public int ReprintNumber { get; set; }
        public long CreatedUserId { get; set; }
        public int PatientId { get; set; }
        public string PatientNumber { get; set; }
        public string PatientName { get; set; }
        public string Gender { get; set; }
        public string Age { get; set; }

    }
}
