/*
 * Holds one OPD fitness status master row; Id 0 marks a new record, and a positive FitnessStatusId
 * blocks deletion on the Update page.
 */
using System.ComponentModel.DataAnnotations;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster
{
    public class OPDFitnessStatusMaster
    {       

        public int Id { get; set; }
        public int FitnessStatusId { get; set; }

        [Required]
        public string Code { get; set; }

        [Required]
        public string Title { get; set; }
        public int OrgId { get; set; }
        public bool IsObsolete { get; set; }
    }
}
