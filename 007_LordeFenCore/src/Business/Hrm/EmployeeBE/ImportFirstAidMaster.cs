/*
 * Holds one imported first-aid master row. The text Department, CustodianCode and SubLocationName
 * sit beside long ids (OrganizationDepartmentId, CustodianEmployeeId, StoreLocationId) that
 * default to 0 and are not filled from the text here.
 */
using System.Net.Mail;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class ImportFirstAidMaster
    {
        public int OrgId { get; set; }

        public long CreatedUserId { get; set; }
        public long  OrganizationDepartmentId { get; set; }

        public long CustodianEmployeeId { get; set; }
        public long StoreLocationId { get; set; }

        public string SubLocationName { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Department { get; set; }

        public  string CustodianCode { get; set; }
    }
}
