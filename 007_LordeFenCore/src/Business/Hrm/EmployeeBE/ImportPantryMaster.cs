/*
 * Holds one imported pantry row with Code, Title, OrgId and CreatedUserId, and has no logic.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class ImportPantryMaster
    {
        public int OrgId { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public long CreatedUserId { get; set; }
    }
}
