/*
 * Status fields plus a list of employees given by id, code and name, with the id held as a string.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class ExaminationCountEmployeeDetailOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ExaminationCountEmployeeDetailList> EmployeeDetailList { get; set; }
    }
    public class ExaminationCountEmployeeDetailList
    {
        public string EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
    }
}
