/*
 * A settable record moving an employee from FromLocationId to ToLocationId over a FromDate to
 * ToDate span, with a remark, employee code and name, and a store location id.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class EmployeeChangeLocation
    {
        public int Id { get; set; }
        public long EmployeeId { get; set; }
        public int FromLocationId { get; set; }
        public int ToLocationId { get; set; }
        public string Remark { get; set; }
        public long CreatedUserId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public int OrgId { get; set; }
    }
}
