/*
 * Listing criteria: organisation, store location, main type, location and department group, plus a
 * file name.
 */
namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class TestListing
    {
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public int MainTypeId { get; set; }
        public int LocationId { get; set; }
        public int DepartmentGroupId { get; set; }
        public string FileName { get; set; }
    }
}
