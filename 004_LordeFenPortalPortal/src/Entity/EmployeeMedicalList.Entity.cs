/*
 * Named option lists for allergies, chronic diseases, injuries and surgeries, each an id with a
 * name, returned together with status fields.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeMedicalList
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
    public class EmployeeMedicalListOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<EmployeeMedicalList> Allergies { get; set; }        
        public List<EmployeeMedicalList> ChronicDiseases { get; set; }
        public List<EmployeeMedicalList> Injuries { get; set; }
        public List<EmployeeMedicalList> Surgeries { get; set; }
    }
}
