/*
 * One clinic-hour entry for a doctor: the day, start and end times, consultation duration and hour
 * type, department and speciality as id, code and description, and create/update audit data. Every
 * member is a get/set property over a private backing field with no checks.
 */
using System;

namespace LordeFen.Core.Business.FrontOfficeBE
{
	public class DoctorClinicHour
	{
		private int _OrgId;
		/// <summary>
		/// Row id of this clinic-hour entry, kept apart from DoctorId, which names the doctor it
		/// belongs to.
		/// </summary>
		private int _DoctorClinicHourId;
		private long _DoctorId;
		private string _DoctorName;
		/// <summary>
		/// Day appears twice, as the number DayId and as the text Day. They are set separately and
		/// nothing links them.
		/// </summary>
		private int _DayId;
		private string _Day;
		/// <summary>
		/// Start and end are full DateTime values, and any left unset stay DateTime.MinValue.
		/// Nothing here checks that EndTime comes after StartTime.
		/// </summary>
		private DateTime _StartTime;
		private DateTime _EndTime;
		/// <summary>
		/// Duration is a plain int, and no unit or range is enforced here.
		/// </summary>
		private int _ConsultationDuration;
		private bool _IsObsolete;
		private int _DoctorHourTypeId;
		private string _DoctorHourType;
		private int _DepartmentId;
		private string _DepartmentCode;
		private string _DepartmentDescription;
		private int _SpecialityId;
		private string _SpecialityCode;
		private string _SpecialityDescription;
		/// <summary>
		/// Audit fields: the creator and updater ids with their timestamps. None of them is filled
		/// automatically.
		/// </summary>
		private long _CreatedBy;
		private DateTime _CreatedDate;
		private long _UpdatedBy;
		private DateTime _UpdatedDate;

		public int OrgId
		{
			get { return _OrgId; }
			set { _OrgId = value; }
		}

		public int DoctorClinicHourId
		{
			get { return _DoctorClinicHourId; }
			set { _DoctorClinicHourId = value; }
		}

		public long DoctorId
		{
			get { return _DoctorId; }
			set { _DoctorId = value; }
		}

		public string DoctorName
		{
			get { return _DoctorName; }
			set { _DoctorName = value; }
		}

		public int DayId
		{
			get { return _DayId; }
			set { _DayId = value; }
		}

		public string Day
		{
			get { return _Day; }
			set { _Day = value; }
		}

		public DateTime StartTime
		{
			get { return _StartTime; }
			set { _StartTime = value; }
		}

		public DateTime EndTime
		{
			get { return _EndTime; }
			set { _EndTime = value; }
		}

		public int ConsultationDuration
		{
			get { return _ConsultationDuration; }
			set { _ConsultationDuration = value; }
		}

		public bool IsObsolete
		{
			get { return _IsObsolete; }
			set { _IsObsolete = value; }
		}

		public int DoctorHourTypeId
		{
			get { return _DoctorHourTypeId; }
			set { _DoctorHourTypeId = value; }
		}

		public string DoctorHourType
		{
			get { return _DoctorHourType; }
			set { _DoctorHourType = value; }
		}

		public int DepartmentId
		{
			get { return _DepartmentId; }
			set { _DepartmentId = value; }
		}

		public string DepartmentCode
		{
			get { return _DepartmentCode; }
			set { _DepartmentCode = value; }
		}

		public string DepartmentDescription
		{
			get { return _DepartmentDescription; }
			set { _DepartmentDescription = value; }
		}

		public int SpecialityId
		{
			get { return _SpecialityId; }
			set { _SpecialityId = value; }
		}

		public string SpecialityCode
		{
			get { return _SpecialityCode; }
			set { _SpecialityCode = value; }
		}

		public string SpecialityDescription
		{
			get { return _SpecialityDescription; }
			set { _SpecialityDescription = value; }
		}

		public long CreatedBy
		{
			get { return _CreatedBy; }
			set { _CreatedBy = value; }
		}

		public DateTime CreatedDate
		{
			get { return _CreatedDate; }
			set { _CreatedDate = value; }
		}

		public long UpdatedBy
		{
			get { return _UpdatedBy; }
			set { _UpdatedBy = value; }
		}

		public DateTime UpdatedDate
		{
			get { return _UpdatedDate; }
			set { _UpdatedDate = value; }
		}

		/// <summary>
		/// Contact numbers are auto-properties outside the backing-field pattern, and both take any
		/// string.
		/// </summary>
		public string PhoneNumber { get; set; }
		public string MobileNumber { get; set; }
	}
}
