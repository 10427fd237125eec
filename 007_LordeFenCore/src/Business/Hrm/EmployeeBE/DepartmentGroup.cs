/*
 * Holds one department group, the function it belongs to and its obsolete state.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class DepartmentGroup
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
        public int FunctionId { get; set; }
        public string FunctionName { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// IsObsolete and IsObsoleteYN are stored separately and never derived from each other
        /// here.
        /// </summary>
        public bool IsObsolete { get; set; }
        public string IsObsoleteYN { get; set; }
    }
}
