/*
 * Describes one stored video by name, type id and type text, and path, with an obsolete flag,
 * creator and organisation.
 */
namespace LordeFen.Core.Business.Support.UtilityBE
{
    public class VideoMaster
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public int VideoTypeId { get; set; }
        public string VideoType { get; set; }
        public string Path { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public int OrgId { get; set; }
    }
}
