/*
 * Holds one referral record with its clinic, test and service details, and a nested RefferalStatus
 * that marks which change the record carries. The class only stores values, and referralsList lets
 * one Referral carry a list of others.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Referral
    {
        #region Properties

        public List<Referral> referralsList { get; set; }
        public string Clinical { get; set; }
        public int ClinicalId { get; set; }
        public string ClinicalName { get; set; }
        public string ContactPerson { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long CreatedUserId { get; set; }
        public string Diagnosis { get; set; }
        public bool Flag { get; set; }
        public string HistoryOf { get; set; }
        public string HospitalName { get; set; }
        public long Id { get; set; }
        public bool IsAppointmentDone { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsOutSource { get; set; }
        public bool IsTestDone { get; set; }
        public int MainGroupId { get; set; }
        public string MainType { get; set; }
        public long OrgId { get; set; }
        public long ReferralId { get; set; }
        public long ReferralTestId { get; set; }
        public int ReferToClinicId { get; set; }

        /// <summary>
        /// Defaults to Unchanged, the enum member with value 0, so a newly created Referral reports
        /// no change until a caller sets Insert, Update or Delete.
        /// </summary>
        public RefferalStatus RefferalStatusDetail { get; set; }

        public string Remark { get; set; }
        public int ServiceId { get; set; }
        public string ServiceName { get; set; }
        public long SourceId { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// SubgroupId and SubGroupId differ only by case and are two separate int properties;
        /// setting one leaves the other at its own value.
        /// </summary>
        public int SubgroupId { get; set; }
        public int SubGroupId { get; set; }
        public string SubType { get; set; }
        public string Test { get; set; }
        public int TestId { get; set; }
        public string TestName { get; set; }
        public string TestRemark { get; set; }
        public string TreatmentDetail { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }

        #endregion Properties

        /// <summary>
        /// Members take the values 0 to 3 in declaration order (Unchanged 0, Insert 1, Update 2,
        /// Delete 3), so reordering them changes any numeric values that are stored or compared.
        /// </summary>
        public enum RefferalStatus
        {
            Unchanged,
            Insert,
            Update,
            Delete
        }
    }
}
