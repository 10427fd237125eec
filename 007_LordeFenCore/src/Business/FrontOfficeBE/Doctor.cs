/*
 * Doctor record holding identity, organisation, name parts, department and speciality (each as
 * both an id and text), signature image bytes and status flags. Each value sits in either a
 * get/set property over a private field or an auto-property.
 */
namespace LordeFen.Core.Business.FrontOfficeBE
{
	public class Doctor
	{
		private long _DoctorId;
		/// <summary>
		/// Signature image as raw bytes. The getter and setter pass the array reference straight
		/// through, so changes made to a returned array are seen by this object.
		/// </summary>
		private byte[] _DoctorSign;
		public byte[] DoctorSign
		{
			get { return _DoctorSign; }
			set { _DoctorSign = value; }
		}
		public long DoctorId
		{
			get { return _DoctorId; }
			set { _DoctorId = value; }
		}
		public string MedicalregistrationNo { get; set; }

		private int _OrgId;
		public int OrgId
		{
			get { return _OrgId; }
			set { _OrgId = value; }
		}

		private long _DoctorEmployeeId;
		public long DoctorEmployeeId
		{
			get { return _DoctorEmployeeId; }
			set { _DoctorEmployeeId = value; }
		}

		private string _DoctorCode;
		public string DoctorCode
		{
			get { return _DoctorCode; }
			set { _DoctorCode = value; }
		}

		private string _FirstName;
		public string FirstName
		{
			get { return _FirstName; }
			set { _FirstName = value; }
		}

		private string _MiddleName;
		public string MiddleName
		{
			get { return _MiddleName; }
			set { _MiddleName = value; }
		}

		private string _LastName;
		public string LastName
		{
			get { return _LastName; }
			set { _LastName = value; }
		}

		/// <summary>
		/// Full display name, held on its own. Nothing here builds it from FirstName, MiddleName
		/// and LastName, so it changes only when it is set directly.
		/// </summary>
		private string _DoctorName;

		public string DoctorName
		{
			get { return _DoctorName; }
			set { _DoctorName = value; }
		}

		/// <summary>
		/// Department is carried both as an id and as name and description strings. These fields
		/// are independent, so the text can disagree with the id if only one of them is set.
		/// </summary>
		private int _DoctorDepartmentId;

		public int DoctorDepartmentId
		{
			get { return _DoctorDepartmentId; }
			set { _DoctorDepartmentId = value; }
		}

		private string _DoctorDepartment;

		public string DoctorDepartment
		{
			get { return _DoctorDepartment; }
			set { _DoctorDepartment = value; }
		}

		private string _DoctorDepartmentDescription;

		public string DoctorDepartmentDescription
		{
			get { return _DoctorDepartmentDescription; }
			set { _DoctorDepartmentDescription = value; }
		}

		private int _DoctorSpecialityId;

		public int DoctorSpecialityId
		{
			get { return _DoctorSpecialityId; }
			set { _DoctorSpecialityId = value; }
		}

		private string _DoctorSpeciality;

		public string DoctorSpeciality
		{
			get { return _DoctorSpeciality; }
			set { _DoctorSpeciality = value; }
		}

		private long _CreatedUserId;
		public long CreatedUserId
		{
			get { return _CreatedUserId; }
			set { _CreatedUserId = value; }
		}
		public string ImageUrl { get; set; }

		public bool IsWellness { get; set; }
		public bool IsObsolete { get; set; }
		public int StatusId { get; set; }
	}
}
