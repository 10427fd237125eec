/*
 * Holds one imported doctor row. The text SubLocation and the numeric SubLocationId are
 * independent, as are EmployeeCode and EmployeeID, and nothing keeps them in agreement.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class ImportDoctor
    {
        public int OrgId { get; set; }

        public long EmployeeID { get; set; }

        public string EmployeeCode { get; set; }

        public string RegistrationNo { get; set; }

        public string SubLocation { get; set; }

        public long SubLocationId { get; set; }

        public long CreatedUserId { get; set; }
    }
}
