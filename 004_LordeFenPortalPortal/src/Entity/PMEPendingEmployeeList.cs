/*
 * Shapes a reply listing pending employees by code and name, each with an optional NotDoneRemark,
 * under a status code and message. The constructor starts the list empty.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class PMEPendingEmployeeOut
    {
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string? NotDoneRemark { get; set; }
    }

    public class PMEPendingEmployeeList
    {
        public PMEPendingEmployeeList()
        {
            PMEPendingEmployeeOut = new List<PMEPendingEmployeeOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<PMEPendingEmployeeOut> PMEPendingEmployeeOut { get; set; }
    }
}
