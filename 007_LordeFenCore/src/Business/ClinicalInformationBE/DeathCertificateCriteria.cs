/*
 * Holds filter values for looking up death certificates by date range, status, registration and
 * patient; unset ints stay 0 and unset dates stay DateTime.MinValue.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DeathCertificateCriteria
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int StatusId { get; set; }
        public int RegistrationId { get; set; }
        public int PatientId { get; set; }
    }
}
