/*
 * Pairs an EmployeeTypeGroupId with an EmployeeTypeId, and both default to 0.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class prejoin
    {
        public int EmployeeTypeGroupId { get; set; }
        public int EmployeeTypeId { get; set; }
    }
}
