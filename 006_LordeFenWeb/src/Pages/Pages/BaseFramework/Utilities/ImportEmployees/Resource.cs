using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportEmployees
{
    // The employee import's texts; all but the sheet's column list are not in this repository.
    public static class Resource
    {
        public const string MasterDataImportRestrction = "";
        public const string DoctorInformation = ImportFieldQueries.ImportFields;
        public const string ValidateMasteranme = "";
        public const string EmployeeDetailsGroupType = "";
        public const string validDepartment = "";
        public const string validdesignation = "";
        public const string EmployeeDesignation = "";
    }
}
