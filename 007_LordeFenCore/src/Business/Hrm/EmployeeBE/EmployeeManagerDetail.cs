namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    /// <summary>
    /// A manager of an employee and the kind of manager (ManagerEmployeeTypeId).
    /// </summary>
    public class EmployeeManagerDetail
    {
        public long Id { get; set; }
        public int OrgId { get; set; }
        public long EmployeeId { get; set; }
        public long ManagerEmployeeId { get; set; }
        public int ManagerEmployeeTypeId { get; set; }
    }
}
