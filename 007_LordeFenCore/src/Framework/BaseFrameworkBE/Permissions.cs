/*
 * Seven action flags (create, delete, execute, print, read, search and update) for one task,
 * organisation and user; all are false until set.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class Permissions
    {
        public bool Create { get; set; }
        public bool Delete { get; set; }
        public bool Execute { get; set; }
        public bool Print { get; set; }
        public bool Read { get; set; }
        public bool Search { get; set; }
        public int TaskID { get; set; }
        public int OrgId { get; set; }
        public long UserId { get; set; }
        public bool Update { get; set; }
    }
}
