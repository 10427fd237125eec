/*
 * Status code, status message and a message text.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeMedicalDetailsOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string Message { get; set; }
    }
}
