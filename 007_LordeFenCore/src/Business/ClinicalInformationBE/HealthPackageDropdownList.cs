/*
 * Holds a health package id, a title and an unchecked FromAge to ToAge range.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class HealthPackageDropdownList
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public int FromAge { get; set; }
        public int ToAge { get; set; }
    }
}
