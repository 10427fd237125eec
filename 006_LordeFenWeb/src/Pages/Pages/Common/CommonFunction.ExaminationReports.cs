/*
 * Every list except LoadDropDownsEmployeeCompanyMaster goes through BindChildren. BindChildren
 * builds one SELECT over a given table, keeps the signed-in user's organisation and non-obsolete
 * rows, and adds an optional parent filter. LoadDropDownsEmployeeCompanyMaster writes its own
 * query, with three levels that can each be left open. Several methods use the same table and
 * column and so return the same rows, such as LoadDropDownsSector and LoadDropDownsVertical, or
 * LoadDropDownsCompany and BindDropDownListCompanyGroup. getDropDown reaches the cascade methods
 * by level number.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Common
{
    /// <summary>
    /// Cascading dropdowns of the examination report criteria: the rows of the organisation under
    /// the chosen parent, as Value/Text (an id of 0 lists all of them).
    /// </summary>
    public partial class CommonFunction
    {
        /// <summary>
        /// table and parentColumn are pasted straight into the SQL text, so callers must pass fixed
        /// identifiers written in code; only the values go in as parameters.
        /// </summary>
        private Task<List<SelectListItem>> BindChildren(string table, string parentColumn, object parentId)
        {
            // parentId may be any object, and its string form is parsed. Anything that is not an
            // int leaves id at 0, which the SQL reads as no parent filter. For example, null or
            // "abc" lists every row of the table, while "12" lists only the rows whose parent
            // column is 12.
            int.TryParse(System.Convert.ToString(parentId), out int id);
            // When parentColumn is null, the parent clause is left out but @rParentId is still
            // bound. @rIsObsolete is bound from false, so obsolete rows are left out.
            return BindDropDown("SELECT Id AS Value, Title AS Text FROM " + table + " WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId"
                + (parentColumn == null ? "" : " AND (@rParentId = 0 OR " + parentColumn + " = @rParentId)") + " ORDER BY Title",
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rParentId", SqlDbType.Int, id.ToString()));
        }

        /// <summary>
        /// Takes an object rather than an int and filters verticals by SectorId, exactly as
        /// LoadDropDownsVertical does.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsSector(object sectorId) => BindChildren("sHrm.tVerticalMaster", "SectorId", sectorId);

        /// <summary>
        /// Same table and column as BindDropDownListCompanyGroup: both list the companies of a
        /// company group.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsCompany(object companyGroupId) => BindChildren("sHrm.tEmployeeCompanyMaster", "CompanyGroupId", companyGroupId);

        /// <summary>
        /// With no parent column, every vertical of the organisation is listed.
        /// </summary>
        public Task<List<SelectListItem>> BindVertical() => BindChildren("sHrm.tVerticalMaster", null, 0);

        /// <summary>
        /// Builds the same query as LoadDropDownsCompanyGroup.
        /// </summary>
        public Task<List<SelectListItem>> BindCompanyGroup(int verticalId) => BindChildren("sHrm.tCompanyGroupMaster", "VerticalId", verticalId);

        /// <summary>
        /// Builds the same query as LoadDropDownsCompany, but takes an int.
        /// </summary>
        public Task<List<SelectListItem>> BindDropDownListCompanyGroup(int companyGroupId) => BindChildren("sHrm.tEmployeeCompanyMaster", "CompanyGroupId", companyGroupId);

        /// <summary>
        /// The departments of a department group (the criteria pages fill their department list with it).
        /// </summary>
        public Task<List<SelectListItem>> BindDropDownTrainingCenter(int departmentGroupId) => BindChildren("sCommon.tOrganizationDepartmentMaster", "DepartmentGroupId", departmentGroupId);

        /// <summary>
        /// getDropDown maps cascade level 6 here, so a function id yields its department groups.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsDepartmentGroup(int functionId) => BindChildren("sCommon.tDepartmentGroupMaster", "FunctionId", functionId);

        /// <summary>
        /// getDropDown maps level 8 here. It filters sub-types on EmployeeTypeId, unlike the
        /// by-group variant below.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsEmployeeSubType(int employeeTypeId) => BindChildren("sHrm.tEmployeeSubTypeMaster", "EmployeeTypeId", employeeTypeId);

        /// <summary>
        /// getDropDown maps level 2 here; a sector id yields its verticals.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsVertical(int sectorId) => BindChildren("sHrm.tVerticalMaster", "SectorId", sectorId);

        /// <summary>
        /// getDropDown maps level 3 here; a vertical id yields its company groups.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsCompanyGroup(int verticalId) => BindChildren("sHrm.tCompanyGroupMaster", "VerticalId", verticalId);

        /// <summary>
        /// getDropDown maps level 5 here and ChangeddlDepartment also calls it; it builds the same
        /// query as BindDropDownTrainingCenter.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsDepartmentMaster(int departmentGroupId) => BindChildren("sCommon.tOrganizationDepartmentMaster", "DepartmentGroupId", departmentGroupId);

        /// <summary>
        /// getDropDown maps level 7 here; it builds the same query as LoadDropDownsEmployeeType.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsEmployeeTypeMaster(int employeeTypeGroupId) => BindChildren("sHrm.tEmployeeTypeMaster", "EmployeeTypeGroupId", employeeTypeGroupId);

        /// <summary>
        /// The companies under the chosen sector, vertical and company group (0 leaves a level open).
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsEmployeeCompanyMaster(int sectorId, int verticalId = 0, int companyGroupId = 0)
            => BindDropDown("SELECT Id AS Value, Title AS Text FROM sHrm.tEmployeeCompanyMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId"
                + " AND (@rSectorId = 0 OR SectorId = @rSectorId) AND (@rVerticalId = 0 OR VerticalId = @rVerticalId) AND (@rCompanyGroupId = 0 OR CompanyGroupId = @rCompanyGroupId) ORDER BY Title",
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, sectorId.ToString()),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, verticalId.ToString()),
                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, companyGroupId.ToString()));

        /// <summary>
        /// The designations of a function; the grade and the chosen designation do not narrow them.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsEmployeeDesignationMasterbyFunction(int functionId, int gradeId, int designationId) => BindChildren("sHrm.tEmployeeDesignationMaster", "FunctionId", functionId);

        /// <summary>
        /// Only employeeTypeGroupId narrows the list, filtering sub-types on their
        /// EmployeeTypeGroupId rather than on EmployeeTypeId.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsEmployeeSubTypeMasterbyEmployeeTypeGroup(int employeeTypeGroupId, int employeeSubTypeId) => BindChildren("sHrm.tEmployeeSubTypeMaster", "EmployeeTypeGroupId", employeeTypeGroupId);

        /// <summary>
        /// Only employeeTypeGroupId narrows the list, so for the same group it matches
        /// LoadDropDownsEmployeeType.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsEmployeeTypeMasterByEmployeeTypeGroup(int employeeTypeGroupId, int employeeTypeId) => BindChildren("sHrm.tEmployeeTypeMaster", "EmployeeTypeGroupId", employeeTypeGroupId);

        /// <summary>
        /// Builds the same query as LoadDropDownsEmployeeTypeMaster.
        /// </summary>
        public Task<List<SelectListItem>> LoadDropDownsEmployeeType(int employeeTypeGroupId) => BindChildren("sHrm.tEmployeeTypeMaster", "EmployeeTypeGroupId", employeeTypeGroupId);
    }
}
