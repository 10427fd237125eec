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
        public string Name { get; set; }
        public string Code { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public int ManagerTypeId { get; set; }
        public string EmployeeManager { get; set; }
    }
}
