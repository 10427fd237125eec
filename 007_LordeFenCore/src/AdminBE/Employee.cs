namespace LordeFen.Core.AdminBE
{
    /// <summary>
    /// An employee row of the employee login screen's grid: the login it gets and where its password is sent.
    /// </summary>
    public class Employee
    {
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string MobileNumber { get; set; }
        public string EmailId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int LocationId { get; set; }
        public string LocationName { get; set; }
    }

    /// <summary>
    /// A posted form body whose rows are under "data".
    /// </summary>
    public class RequestFormData<T>
    {
        public T data { get; set; }
    }
}
