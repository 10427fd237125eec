/*
 * A per-task permission row for seven actions (read, create, update, delete, print, execute and
 * search). Each action has a flag plus a paired one-letter Permission flag, such as RPermission or
 * CPermission, and there is an IsDefault flag.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class TaskPermissions
    {
        /// <summary>
        /// The Id is a string, not a number.
        /// </summary>
        public string Id { get; set; }
        public string Title { get; set; }
        public string ResourceTypeName { get; set; }
        public bool Read { get; set; }
        public bool RPermission { get; set; }
        public bool Create { get; set; }
        public bool CPermission { get; set; }
        public bool Update { get; set; }
        public bool UPermission { get; set; }
        public bool Delete { get; set; }
        public bool DPermission { get; set; }
        public bool Print { get; set; }
        public bool PPermission { get; set; }
        public bool Execute { get; set; }
        public bool XPermission { get; set; }
        public bool Search { get; set; }
        public bool SPermission { get; set; }

        public bool IsDefault { get; set; }
    }
}
