/*
 * Describes one stored image: its name, type id and type text, path, tag, obsolete flag, creator
 * and owning organisation.
 */
namespace LordeFen.Core.Business.Support.UtilityBE
{
    public class ImageMaster
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public int ImageTypeId { get; set; }
        public string ImageType { get; set; }
        public string Path { get; set; }
        public string ImageTag { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public int OrgId { get; set; }
    }
}
