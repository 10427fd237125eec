/*
 * Names the query texts the hierarchy health analysis screen reads for its filter lists. These run
 * from organization, sector, location and company groups down to departments and employees, plus
 * band colors, examination types and round groups.
 */
namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    /// <summary>
    /// Named SQL texts that this screen reads. Their text is not in this repository, so each holds none.
    /// </summary>
    public static class Queries
    {
        public static readonly string BindBandColor = string.Empty;
        public static readonly string BindCompany = string.Empty;
        public static readonly string BindCompanyGroup = string.Empty;
        public static readonly string BindDepartment = string.Empty;
        public static readonly string BindDepartmentGroup = string.Empty;
        public static readonly string BindEmployee = string.Empty;
        public static readonly string BindEmployeeHealth = string.Empty;
        public static readonly string BindEmployeeStoreLocation = string.Empty;
        public static readonly string BindEmployeebyDepartment = string.Empty;
        public static readonly string BindExaminationType = string.Empty;
        public static readonly string BindFunctionGroup = string.Empty;
        public static readonly string BindLocation = string.Empty;
        public static readonly string BindLocationMainGroup = string.Empty;
        public static readonly string BindLocationSubGroup = string.Empty;
        public static readonly string BindOrganizationGroup = string.Empty;
        public static readonly string BindRoundGroup = string.Empty;
        public static readonly string BindSectorGroup = string.Empty;
        public static readonly string BindStoreLocation = string.Empty;
        public static readonly string BindTargetGroup = string.Empty;
        /// <summary>
        /// Vertical lacks the Bind prefix of its neighbours. FrontOffice also declares a class
        /// named Queries, so code that imports both namespaces must qualify the name.
        /// </summary>
        public static readonly string Vertical = string.Empty;
    }
}
