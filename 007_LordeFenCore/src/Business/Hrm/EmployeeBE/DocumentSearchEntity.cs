/*
 * Carries the filters for a document search: the setup, type, sublocation, contractor and document
 * name, plus employee-side filters. Callers fill only the filters they need, and the class does no
 * validation.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class DocumentSearchEntity
    {
        public int SetupId { get; set; }
        public int MainTypeId { get; set; }
        public int SublocationId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string DocumentName { get; set; }
        public int ContractorId { get; set; }

        /// <summary>
        /// The id fields from here down are strings, unlike the int ids above, so each can hold
        /// text that is not a single number; this class does no parsing of them.
        /// </summary>
        public string UploadConfigurationValue { get; set; }
        public int OrgId { get; set; }
        /// <summary>
        /// UserId is a long while OrgId is an int, matching the widths used for user ids and org
        /// ids elsewhere in this namespace.
        /// </summary>
        public long UserId { get; set; }
        public string StoreLocationId { get; set; }
        public string EmployeeDesignationId { get; set; }
        public string DepartmentId { get; set; }
        public string EmployeeLocationId { get; set; }
        public string LocationId { get; set; }
        public string EmployeeTypeId { get; set; }
        public string EmployeeCompanyId { get; set; }
        public string EmployeeGroupId { get; set; }
        public string GradeId { get; set; }
        public string EmployeeSubTypeId { get; set; }
        public string EmployeeId { get; set; }
    }
}
