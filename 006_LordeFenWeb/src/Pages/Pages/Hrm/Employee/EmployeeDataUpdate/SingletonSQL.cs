namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    /// <summary>
    /// The SQL texts the employee data update screen reads for its lists. Their texts are not in
    /// this repository, so each holds none.
    /// </summary>
    public static class SingletonSQL
    {
        public static readonly string BloodGroupSQL = string.Empty;
        public static readonly string DepartmentGroupSQL = string.Empty;
        public static readonly string DesignatedPositionSQL = string.Empty;
        public static readonly string EmployeeCompanySQL = string.Empty;
        public static readonly string EmployeeDesignationSQL = string.Empty;
        public static readonly string EmployeeGradeSQL = string.Empty;
        public static readonly string EmployeeGroupSQL = string.Empty;
        public static readonly string EmployeeJobTitleSQL = string.Empty;
        public static readonly string EmployeeLegalEntitySQL = string.Empty;
        public static readonly string EmployeeMedicalCoverageSQL = string.Empty;
        public static readonly string EmployeeNationalitySQL = string.Empty;
        public static readonly string EmployeeQualificationSQL = string.Empty;
        public static readonly string EmployeeSubTypeSQL = string.Empty;
        public static readonly string EmployeeTypeSQL = string.Empty;
        public static readonly string EmployeeWorkLocationSQL = string.Empty;
        public static readonly string GenderSQL = string.Empty;
        public static readonly string GetDepartmentGroupChangeSQL = string.Empty;
        public static readonly string GetDepartmentGroupIdWiseSQL = string.Empty;
        public static readonly string GetPickListValuesSQL = string.Empty;
        public static readonly string LocationSQL = string.Empty;
        public static readonly string MaritalStatusConfigurationSQL = string.Empty;
        public static readonly string OrganizationDepartmentSQL = string.Empty;
        public static readonly string ProcessTypeSQL = string.Empty;
        public static readonly string ReligionSQL = string.Empty;
        public static readonly string ReportingManagerEmployeeListSQL = string.Empty;
        public static readonly string StatusSQL = string.Empty;
    }
}

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeDataUpdate
{
    /// <summary>
    /// The data categories the screen offers; the name is sent as the pick-list name. Their ids are
    /// not in the repository (placeholders).
    /// </summary>
    public enum EmployeeParam
    {
        EmployeeCommunications = -1,
        EmployeeMaster = -2,
        EmployeeJobDetail = -3,
        EmployeePersonalDetail = -4
    }
}
