/*
 * Holds one allergy entry for a participant as a plain mutable object: the first ten values sit in
 * private fields behind properties that only read or write them, and the rest are auto-properties.
 * No member validates, converts or refers to another. Until a caller sets it, each member keeps
 * its type default: numeric ids read 0, strings null, bools false and DateTimes DateTime.MinValue.
 * A caller that must tell an unset id from a real one has to treat 0 as unset itself.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Allergies
    {
        private long _AllergyId;
        private int _AllergyTypeId;
        private string _AllergyType;
        private long _ParticipantId;
        private long _ParticipantSourceTypeId;
        private long _AllergyDetailId;
        private string _Title;
        private string _Remark;
        private long _CreatedUserId;
        private DateTime _CreatedDateTime;

        public string AllergyType
        {
            get { return _AllergyType; }
            set { _AllergyType = value; }
        }
        /// <summary>
        /// Id reads and writes _AllergyId, and there is no property named AllergyId, so code that
        /// maps columns to members by name must target Id.
        /// </summary>
        public long Id
        {
            get { return _AllergyId; }
            set { _AllergyId = value; }
        }
        public long AllergyDetailId
        {
            get { return _AllergyDetailId; }
            set { _AllergyDetailId = value; }
        }
        public int AllergyTypeId
        {
            get { return _AllergyTypeId; }
            set { _AllergyTypeId = value; }
        }
        public long ParticipantId
        {
            get { return _ParticipantId; }
            set { _ParticipantId = value; }
        }
        public long ParticipantSourceTypeId
        {
            get { return _ParticipantSourceTypeId; }
            set { _ParticipantSourceTypeId = value; }
        }
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        public long CreatedUserId
        {
            get { return _CreatedUserId; }
            set { _CreatedUserId = value; }
        }
        public DateTime CreatedDateTime
        {
            get { return _CreatedDateTime; }
            set { _CreatedDateTime = value; }
        }
        public string DoctorName { get; set; }
        public int SourceTypeId { get; set; }        
        public string AllergyDetaileRemark { get; set; }        
        public bool IsObsolete { get; set; }
        public int OrgId { get; set; }        
        public DateTime UpdatedDateTime { get; set; }
        public bool IsSelected { get; set; }
        public bool IsEdit { get; set; }
        public bool IsDelete { get; set; }
        /// <summary>
        /// Duration and DurationId are int?, so null means not given, unlike the other numeric
        /// members, where an unset value and a real 0 look the same.
        /// </summary>
        public Nullable<int> Duration { get; set; }
        public Nullable<int> DurationId { get; set; }
        public string DurationName { get; set; }

    }

}
