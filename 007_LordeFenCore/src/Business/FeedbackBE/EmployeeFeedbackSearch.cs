/*
 * Bundles criteria for an employee's feedback; OrgId is a short while category and type ids are
 * int and user ids long.
 */
namespace LordeFen.Core.Business.FeedbackBE
{
    public class EmployeeFeedbackSearch
    {
        public long EmployeeId { get; set; }
        public int FeedbackCategoryId { get; set; }
        public int FeedbackTypeId { get; set; }
        public short PriorityId { get; set; }
        public short StatusId { get; set; }
        public long UserId { get; set; }
        public short OrgId { get; set; }

    }
}
