/*
 * Response wrapper with a status code, a message and hospital entries; the constructor starts the
 * list empty rather than null.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class AffiliatedHospitalList
    {
        public AffiliatedHospitalList()
        { AffiliatedHospitalOut = new List<AffiliatedHospitalOut>(); }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        public List<AffiliatedHospitalOut> AffiliatedHospitalOut { get; set; }
    }
}
