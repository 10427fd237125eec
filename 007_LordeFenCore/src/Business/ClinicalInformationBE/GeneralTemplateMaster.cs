
/*
 * Describes one general template: its code and title, the group it belongs to along with that
 * group's title, an ordering index, an obsolete flag, and the users who created and last updated
 * it.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class GeneralTemplateMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public int GeneralTemplateGroupId { get; set; }
        public int OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        public string GeneralTemplateGroupTitle { get; set; }
        public int OrderIndex { get; set; }
        public int StaticGeneralTemplateId { get; set; }
    }
}
