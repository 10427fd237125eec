/*
 * Carries one chief complaint type lookup record: a code, a title, an obsolete flag, and who
 * created or last updated it and when. Each property only reads or writes its own private field,
 * with no checks. A new instance therefore holds 0 for the ids, null for code and title, false for
 * the flag and DateTime.MinValue for the dates.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class ChiefComplaintMaster
    {
        /// <summary>
        /// The members match AllergyTypeMaster one for one in type and order, differing only in
        /// their prefix, so code that maps one of these lookup records can follow the same pattern
        /// for the other.
        /// </summary>
        private int _ChiefComplaintMasterId;
        private string _ChiefComplaintTypeCode;
        private string _ChiefComplaintTypeTitle;
        private bool _ChiefComplaintTypeIsObsolete;
        private int _ChiefComplaintTypeUpdatedBy;
        private DateTime _ChiefComplaintTypeUpdatedDate;
        private int _ChiefComplaintTypeCreatedBy;
        private DateTime _ChiefComplaintTypeCreatedDate;

        public DateTime ChiefComplaintTypeCreatedDate
        {
            get { return _ChiefComplaintTypeCreatedDate; }
            set { _ChiefComplaintTypeCreatedDate = value; }
        }
        public int ChiefComplaintTypeCreatedBy
        {
            get { return _ChiefComplaintTypeCreatedBy; }
            set { _ChiefComplaintTypeCreatedBy = value; }
        }
        public int ChiefComplaintMasterId
        {
            get { return _ChiefComplaintMasterId; }
            set { _ChiefComplaintMasterId = value; }
        }
        public string ChiefComplaintTypeCode
        {
            get { return _ChiefComplaintTypeCode; }
            set { _ChiefComplaintTypeCode = value; }
        }
        public string ChiefComplaintTypeTitle
        {
            get { return _ChiefComplaintTypeTitle; }
            set { _ChiefComplaintTypeTitle = value; }
        }
        public bool ChiefComplaintTypeIsObsolete
        {
            get { return _ChiefComplaintTypeIsObsolete; }
            set { _ChiefComplaintTypeIsObsolete = value; }
        }
        public int ChiefComplaintTypeUpdatedBy
        {
            get { return _ChiefComplaintTypeUpdatedBy; }
            set { _ChiefComplaintTypeUpdatedBy = value; }
        }
        public DateTime ChiefComplaintTypeUpdatedDate
        {
            get { return _ChiefComplaintTypeUpdatedDate; }
            set { _ChiefComplaintTypeUpdatedDate = value; }
        }
    }
}
