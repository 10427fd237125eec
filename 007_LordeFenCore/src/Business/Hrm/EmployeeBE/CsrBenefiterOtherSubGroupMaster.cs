/*
 * A settable sub-group row under OtherMasterId, with code, title, obsolete flag, creating user and
 * a short OrgId.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class CsrBenefiterOtherSubGroupMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public long OtherMasterId { get; set; }
        public short OrgId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
    }
}
