/*
 * Holds one employee import: its id, the employee values as a JSON string, a token and validation
 * text.
 */
namespace LordeFen.Core.Components.EmployeeImportBE
{
    public class EmployeeDatas
    {
        public int ImportId { get; set; }
        public string JSONValues { get; set; }
        public string TestStr { get; set; }
        public string Token { get; set; }
        public string Validation { get; set; }
    }
}
