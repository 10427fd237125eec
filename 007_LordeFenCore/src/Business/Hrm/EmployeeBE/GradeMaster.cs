/*
 * Holds one grade entry scoped by OrgId. GradeNumber is an int kept apart from the string Code,
 * and nothing here keeps the two consistent.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class GradeMaster
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public int GradeNumber { get; set; }

        public bool IsObsolete { get; set; }

        public long CreatedUserId { get; set; }

        public int OrgId { get; set; }
    }
}
