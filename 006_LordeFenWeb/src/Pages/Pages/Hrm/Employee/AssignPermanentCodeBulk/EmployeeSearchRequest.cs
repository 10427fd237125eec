namespace LordeFen.Web.Pages.Pages.Hrm.Employee.AssignPermanentCodeBulk
{
    // The search grid's request: the filters and the paging fields the grid posts.
    public class EmployeeSearchRequest
    {
        public int Draw { get; set; }
        public int Start { get; set; }
        public int Length { get; set; }
        public string Search { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Contractor { get; set; }
        public int ContractorId { get; set; }
        public int CompanyId { get; set; }
    }
}
