/*
 * Groups a report id with employee, organisation and demographic ids and an age range. An unset id
 * reads as 0, and the type does no checks, such as whether AgeFrom exceeds AgeTo.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class PrivilegeHealthDetail
    {
        public int ReportId { get; set; }
        public string EmployeeCode { get; set; }
        public string State { get; set; }
        public string City { get; set; }

        public int OrgId { get; set; }
        public int LocationId { get; set; }
        public int BloodGroupId { get; set; }
        public int EmployeeTypeId { get; set; }
        public int FunctionId { get; set; }
        public int DepartmentId { get; set; }
        public int DepartmentGroupId { get; set; }
        public int CompanyId { get; set; }
        public int ContractorId { get; set; }
        public int GradeId { get; set; }
        public int JobTitleId { get; set; }
        public int DesignationId { get; set; }
        public int GenderId { get; set; }
        public long EmployeeId { get; set; }
        /// <summary>
        /// UserId is a separate long from EmployeeId.
        /// </summary>
        public long UserId { get; set; }
        public int StatusId { get; set; }
        public int AgeFrom { get; set; }
        public int AgeTo { get; set; }


    }
}
