
/*
 * Plain data holder carrying a test specification's title, identifiers, owning user, obsolete
 * marker and create-permission flag; it has no behavior or validation.
 */
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.TestSpecification
{
    public class TestSpecificationEntities
    {
        public string Title { get; set; }
        public string TestId { get; set; }
        public bool CreatePermission { get; set; }
        public int Id { get; set; }
        public string UserId { get; set; }
        public int IsObsolete { get; set; }
        public string TestSpecificationId { get; set; }
    }
}
