/*
 * Carries one allergy type lookup record: a code, a title, an obsolete flag, and who created or
 * last updated it and when. Each property only reads or writes its own private field, and nothing
 * is checked or derived. A new instance therefore holds 0 for the user ids, null for code and
 * title, false for the obsolete flag and DateTime.MinValue for both dates.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class AllergyTypeMaster
    {
        private int _AllergyTypeMasterId;
        private string _AllergyTypeCode;
        private string _AllergyTypeTitle;
        private bool _AllergyTypeIsObsolete;
        /// <summary>
        /// The created-by and updated-by ids here are int, while Allergies.CreatedUserId is long,
        /// so copying a user id from that class into this one needs an explicit narrowing cast.
        /// </summary>
        private int _AllergyTypeUpdatedBy;
        private DateTime _AllergyTypeUpdatedDate;
        private int _AllergyTypeCreatedBy;
        private DateTime _AllergyTypeCreatedDate;

        public DateTime AllergyTypeCreatedDate
        {
            get { return _AllergyTypeCreatedDate; }
            set { _AllergyTypeCreatedDate = value; }
        }
        public int AllergyTypeCreatedBy
        {
            get { return _AllergyTypeCreatedBy; }
            set { _AllergyTypeCreatedBy = value; }
        }
        public int AllergyTypeMasterId
        {
            get { return _AllergyTypeMasterId; }
            set { _AllergyTypeMasterId = value; }
        }
        public string AllergyTypeCode
        {
            get { return _AllergyTypeCode; }
            set { _AllergyTypeCode = value; }
        }
        public string AllergyTypeTitle
        {
            get { return _AllergyTypeTitle; }
            set { _AllergyTypeTitle = value; }
        }
        public bool AllergyTypeIsObsolete
        {
            get { return _AllergyTypeIsObsolete; }
            set { _AllergyTypeIsObsolete = value; }
        }
        public int AllergyTypeUpdatedBy
        {
            get { return _AllergyTypeUpdatedBy; }
            set { _AllergyTypeUpdatedBy = value; }
        }
        public DateTime AllergyTypeUpdatedDate
        {
            get { return _AllergyTypeUpdatedDate; }
            set { _AllergyTypeUpdatedDate = value; }
        }
    }
}
