/*
 * Holds one imported dependent row tied to an employee by EmployeeCode text rather than an id.
 * DateOfBirth, Gender and BloodGroup stay raw strings, so no parsing happens in this type.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class ImportDependent
    {
        public int OrgId { get; set; }
        public string EmployeeCode { get; set; }

        public string Relation { get; set; }

        public string Name { get; set; }

        public string Gender { get; set; }

        public string DateOfBirth { get; set; }
        public string BloodGroup { get; set; }
        public  string Status { get; set; }

        public long CreatedUserId { get; set; }
    }
}
