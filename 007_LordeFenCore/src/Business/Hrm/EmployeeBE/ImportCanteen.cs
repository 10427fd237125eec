/*
 * Holds one imported canteen row as plain text plus OrgId and CreatedUserId, with no validation.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class ImportCanteen
    {
        public int OrgId { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public string AgencyName { get; set; }

        public long CreatedUserId { get; set; }
    }
}
