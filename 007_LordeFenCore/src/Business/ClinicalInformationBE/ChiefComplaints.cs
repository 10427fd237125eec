/*
 * Holds one chief complaint entry as a mutable object: eight values sit in private fields behind
 * properties that only read or write them, and the rest are auto-properties. Nothing is validated
 * or derived. Until a caller sets it, every member holds its type default: 0 for ids, null for
 * text, false for flags and DateTime.MinValue for dates.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class ChiefComplaints
    {
        private long _ChiefComplaintsId;
        private long _SourceId;
        private string _Title;
        private DateTime _CreatedDate;
        private DateTime _EntryDate;
        private bool _IsMedicalCondition;
        private string _Remark;
        private long _CreatedUserId;

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public DateTime EntryDate
        {
            get { return _EntryDate; }
            set { _EntryDate = value; }
        }
        public bool IsMedicalCondition
        {
            get { return _IsMedicalCondition; }
            set { _IsMedicalCondition = value; }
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
        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }
        public long ChiefComplaintsId
        {
            get { return _ChiefComplaintsId; }
            set { _ChiefComplaintsId = value; }
        }
        public long SourceId
        {
            get { return _SourceId; }
            set { _SourceId = value; }
        }

        public int OrgId { get; set; }
        public int SourceTypeId { get; set; }        
        /// <summary>
        /// ChiefCompalaintMasterId and ParentChiefComplaintsId are int while ChiefComplaintsId is
        /// long, so copying a long id into either needs an explicit cast, and values above
        /// int.MaxValue do not fit.
        /// </summary>
        public int ChiefCompalaintMasterId { get; set; }
        public string ChiefComplaintType { get; set; }
        public long ChiefComplaintDetailId { get; set; }        
        public bool IsObsolete { get; set; }        
        public string ChiefCompaintDetailRemark { get; set; }
        public int ParentChiefComplaintsId { get; set; }        
        public DateTime UpdatedDateTime { get; set; }
        public bool IsDelete { get; set; }
        /// <summary>
        /// Duration and DurationId are int?, so null marks no value, while the bool and DateTime
        /// members cannot be null and read false or DateTime.MinValue until set.
        /// </summary>
        public Nullable<int> Duration { get; set; }
        public Nullable<int> DurationId { get; set; }
        public string DurationName { get; set; }
        public bool IsEdit { get; set; }

    }


}
