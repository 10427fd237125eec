/*
 * Pairs a habit type id with its title for one organisation.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class HabitType
    {
        public int OrgId { get; set; }
        public int HabitTypeId { get; set; }
        public string Habittitle { get; set; }
    }
}
