/*
 * Holds one duration unit with its title, the resource key id for that title, a remark, a number,
 * an obsolete flag and a Selected flag.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
   public  class DurationUnitExamination
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int TitleResourcekeyId { get; set; }
        public string Remark { get; set; }
        public int Number { get; set; }
        public bool IsObsolete { get; set; }
        public bool Selected { get; set; }
    }
}
