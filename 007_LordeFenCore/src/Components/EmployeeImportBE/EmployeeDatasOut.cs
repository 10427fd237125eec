/*
 * Returns an import result as a status code and a validation message.
 */
namespace LordeFen.Core.Components.EmployeeImportBE
{
    public class EmployeeDatasOut
    {
        public int StatusCode { get; set; }
        public string ValidationMessage { get; set; }
    }
}
