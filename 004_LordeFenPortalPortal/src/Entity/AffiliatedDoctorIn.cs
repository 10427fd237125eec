/*
 * Request body carrying only the affiliated hospital whose doctors are wanted.
 */
using System.ComponentModel.DataAnnotations;


namespace LordeFen.Portal.Portal.Entity
{
    public class AffiliatedDoctorIn
    {
        public int AffiliatedHospitalId { get; set; }

    }
}
