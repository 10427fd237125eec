/*
 * A user role with its title, remark, organisation, access type, system and obsolete flags, and
 * audit user ids.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class Role
    {
        public long CreatedUserId { get; set; }
        public long Id { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsSystem { get; set; }
        public bool IsWildCardSearch { get; set; }
        /// <summary>
        /// The text form of the obsolete state, kept beside the IsObsolete flag.
        /// </summary>
        public string ObsoleteDisplay { get; set; }
        public int OrgId { get; set; }
        public int AccessTypeId { get; set; }
        public string Remark { get; set; }
        public string Title { get; set; }
        public long UpdatedUserId { get; set; }
    }
}
