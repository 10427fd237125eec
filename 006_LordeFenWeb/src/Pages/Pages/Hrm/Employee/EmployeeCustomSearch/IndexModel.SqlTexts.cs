namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeCustomSearch
{
    public partial class IndexModel
    {
        /// <summary>
        /// The SQL texts the search reads for its lists. Their texts are not in this repository, so
        /// each holds none.
        /// </summary>
        public static class Hrm
        {
            public static readonly string sDropdownBloodGroupMyode = string.Empty;
            public static readonly string sDropdownCompanyGroup = string.Empty;
            public static readonly string sDropdownCompanyGroup_Company = string.Empty;
            public static readonly string sDropdownDepartmentGroup = string.Empty;
            public static readonly string sDropdownDepartmentGroup_Department = string.Empty;
            public static readonly string sDropdownEmplopyeeDesignationMyode = string.Empty;
            public static readonly string sDropdownEmplopyeeJobTitelMyode = string.Empty;
            public static readonly string sDropdownEmplopyeeTypeMyode = string.Empty;
            public static readonly string sDropdownGenderMyode = string.Empty;
            public static readonly string sDropdownLocationMain = string.Empty;
            public static readonly string sDropdownMedicalCoverage = string.Empty;
        }

        public static class Alert
        {
            public static readonly string sDropdownOtherGroup = string.Empty;
            public static readonly string sDropdownStatus = string.Empty;
        }

        public static class Personal
        {
            public static readonly string sDropdownNationality = string.Empty;
        }
    }

    // Audit arguments of the report generation; their ids are not in the repository (placeholders).
    public enum ValueFromAuditAction { Insert = -1 }
    public enum ValueFromModule { HRM = -1 }
}
