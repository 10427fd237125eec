/*
 * Response wrapper with a status code, a message and doctor entries; the constructor starts the
 * list empty rather than null.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class AffiliatedDoctorList
    {
		public AffiliatedDoctorList()
		{ AffiliatedDoctorOut = new List<AffiliatedDoctorOut>(); }
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }

		public List<AffiliatedDoctorOut> AffiliatedDoctorOut { get; set; }
	}
}
