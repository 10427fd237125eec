/*
 * One affiliated doctor's name, contact number, speciality and remark, all held as text.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class AffiliatedDoctorOut
    {
        public string DoctorName { get; set; }
		public string DoctorContactNo { get; set; }
		public string DoctorSpeciality { get; set; }
		public string DoctorRemark { get; set; }
	}
}
