/*
 * Visiting doctor data: the doctor's names, speciality, check time and store location, one day's
 * visit window, and a list of VisitingDoctorList entries that carry the same day and time fields
 * per entry. Both types are plain property bags.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class VisitingDoctor
    {
        /// <summary>
        /// The class holds one VisingDay, FromTime and ToTime directly and also a list of such
        /// entries. The two are not linked here.
        /// </summary>
        public bool IsDeleted { get; set; }
        public long VisitingDoctorId { get; set; }
        public int VisingDay { get; set; }
        public int orgId { get; set; }
        public string VisingDayName { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        /// <summary>
        /// Property named the same as its element type. It stays null until it is assigned.
        /// </summary>
        public List<VisitingDoctorList> VisitingDoctorList { get; set; }


        /// <summary>
        /// Backing fields for the properties below. IsDeleted and IsObsolete are two separate flags
        /// with no link between them.
        /// </summary>
        private long _Id;
        private string _FirstName;
        private string _MiddleName;
        private string _LastName;
        private bool _isObsolete;
        private long _CreatedUserId;
        private long _UpdatedBy;
        private int _StoreLocationId;
        private string _Speciality;
        private int _ApproxTimeToCheck;

        public string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }

        public string MiddleName
        {
            get { return _MiddleName; }
            set { _MiddleName = value; }
        }
        public bool IsObsolete
        {
            get { return _isObsolete; }
            set { _isObsolete = value; }
        }

        public long CreatedUserId
        {
            get { return _CreatedUserId; }
            set { _CreatedUserId = value; }
        }
        public long UpdatedBy
        {
            get { return _UpdatedBy; }
            set { _UpdatedBy = value; }
        }
        public long Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }
        public string Speciality
        {
            get { return _Speciality; }
            set { _Speciality = value; }
        }

        public int ApproxTimeToCheck
        {
            get { return _ApproxTimeToCheck; }
            set { _ApproxTimeToCheck = value; }
        }

        public int StoreLocationId
        {
            get { return _StoreLocationId; }
            set { _StoreLocationId = value; }
        }

    }

    /// <summary>
    /// One visit entry: day number and name, time window, delete flag and organisation, plus
    /// VisitingDoctorId alongside its own Id.
    /// </summary>
    public class VisitingDoctorList
    {
        public long Id { get; set; }
        public bool IsDeleted { get; set; }
        public int VisingDay { get; set; }
        public string VisingDayName { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public long VisitingDoctorId { get; set; }
        public int orgId { get; set; }
    }
}
