/*
 * Holds one row of alert data as auto-properties only, with no methods or checks: four channel
 * flags and IsCheck, one employee id, name, subject and message text, an ExcelName string, a chain
 * of organisation-level ids, and srno with TotalCount.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class Alertlist
    {

        public bool SMS { get; set; }
        public bool IsCheck { get; set; }
        public bool EmailChk { get; set; }
        public bool MobileChk { get; set; }
        public bool WhatsAppChk { get; set; }
        /// <summary>
        /// A single long despite the plural name, so it holds one id, not a list.
        /// </summary>
        public long EmployeeIds { get; set; }

        public string? Code { get; set; }
        public string? FName { get; set; }
        public string? Name { get; set; }
        public string? DepartName { get; set; }
        public string? Subject { get; set; }
        public string? Message { get; set; }
        public string? LName { get; set; }
        public string? ExcelName { get; set; }
        public int formid { get; set; }
        public int SubLocationId { get; set; }
        public int BussinessId { get; set; }
        public int VericalId { get; set; }
        public int CompanyGroupId { get; set; }
        public int CompanyId { get; set; }
        public int LocationMainId { get; set; }
        public int LocSubGroupId { get; set; }
        public int LocationId { get; set; }
        public int FunctionId { get; set; }
        public int DepartmentGroupId { get; set; }
        public int DepartmentId { get; set; }
        public int srno { get; set; }
        public int TotalCount { get; set; }
    }


}
