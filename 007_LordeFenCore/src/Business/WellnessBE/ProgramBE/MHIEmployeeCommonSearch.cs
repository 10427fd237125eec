/*
 * Search key made of one employee id and a short organization id.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class MHIEmployeeCommonSearch
    {
        public long EmployeeId { get; set; }
        public short OrgId { get; set; }
    }
}
