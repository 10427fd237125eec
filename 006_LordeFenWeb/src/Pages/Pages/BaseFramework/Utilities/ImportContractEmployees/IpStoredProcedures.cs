/*
 * Exposes the contract employee import's lookup texts as members that a page calls by name. Only
 * pValidateGetFields forwards another class's text, ImportFieldQueries.ImportFields, so that
 * member changes whenever the shared text changes. spGetLocationSetting is a const and the rest
 * are methods, so callers read it without parentheses.
 */
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportContractEmployees
{
    // The contract employee import's lists; all texts but the sheet's column list are not in this repository.
    public static class IpStoredProcedures
    {
        public const string spGetLocationSetting = "";
        public static string spEmployeeTypeGroupMastersList() => "";
        public static string spOrganizationDepartmentList() => "";
        public static string spEmployeeDesignationList() => "";
        public static string spLegalEntityGetById() => "";
        public static string spEmployeeTypeListByGroup() => "";
        public static string spEmployeeSubTypeListByGroup() => "";
        public static string pValidateGetFields() => ImportFieldQueries.ImportFields;
        public static string spEmployeeStatusMasterGetByType() => "";
        public static string spGradeMastersGetBy() => "";
        public static string spGetStatusByTitle() => "";
    }
}
