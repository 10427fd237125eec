/*
 * Plain data types for vaccine types: each VaccineTypeMaster holds its detail rows both as a list
 * and as a DetailXML string, and each row points back through VaccineTypeMasterId; nothing here
 * keeps the two in step.
 */
namespace LordeFen.Core.Business.Support.VaccinationBE
{
    public class VaccineTypeMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int VaccineMasterId { get; set; }
        public string VaccineMasterTitle { get; set; }
        public bool IsObsolete { get; set; }
        public string DetailXML { get; set; }
        public List<VaccineTypeMasterDetailList> VaccineTypeMasterDetailList { get; set; }
    }
    public class VaccineTypeMasterDetailList
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int Frequency { get; set; }
        public short DoseNumber { get; set; }
        public int VaccineTypeMasterId { get; set; }
    }
}
