/*
 * Serves the cascading dropdowns of the examination report criteria from one query builder. The
 * typed methods pass Lookup a table, the column that links it to its parent, and the parent id.
 * The JsonResult methods first turn the posted body into an id with SelectedId and ask only for
 * rows that are not obsolete. Each call filters by the organisation of the session profile.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Cascading lookups of the examination report criteria: each lists, as Value/Text, the rows of
    /// the organisation under the chosen parent (an id of 0 lists all of them).
    /// </summary>
    public partial class CommonController
    {
        /// <summary>
        /// Builds the query from fixed table and column names supplied by the methods below. Only
        /// the flag, the organisation and the parent id travel as parameters.
        /// </summary>
        private async Task<List<SelectListItem>> Lookup(string table, string parentColumn, int parentId, bool isObsolete = false)
        {
            // With a parent column the filter reads (@rParentId = 0 OR column = @rParentId):
            // parent 5 lists its children and parent 0 lists all. With a null column there is no
            // parent filter at all.
            string sql = "SELECT Id AS Value, Title AS Text FROM " + table + " WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId"
                + (parentColumn == null ? "" : " AND (@rParentId = 0 OR " + parentColumn + " = @rParentId)") + " ORDER BY Title";
            // @rParentId is always bound, even when the text has no parent filter, so every query
            // gets the same three parameters.
            var rows = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rParentId", SqlDbType.Int, parentId.ToString()));
            return rows.ToList();
        }

        /// <summary>
        /// The chosen id a criteria page posts: the body itself, or the first value of a JSON object.
        /// </summary>
        private static int SelectedId(object obj)
        {
            // A null body becomes an empty string, which later parses to 0.
            string text = Convert.ToString(obj)?.Trim() ?? "";
            if (text.StartsWith("{"))
            {
                // For a JSON body only the first property's value counts.
                // {"CompanyGroupId":"7","x":1} gives 7, and an empty object gives an empty string.
                text = Convert.ToString(JObject.Parse(text).Properties().FirstOrDefault()?.Value);
            }
            // Surrounding quotes are stripped, so a body of "7" in quotes also gives 7. Anything
            // that isn't an int gives 0, which Lookup reads as every row.
            return int.TryParse(text?.Trim('"'), out int id) ? id : 0;
        }

        /// <summary>
        /// The typed lookups below pass the caller's obsolete flag through and filter on the parent
        /// named in each call.
        /// </summary>
        [NonAction]
        public Task<List<SelectListItem>> RoundTypeMasterGet(bool IsObsolete, int mainTypeId) => Lookup("sExamination.tSetupGroupMaster", "MainTypeId", mainTypeId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> VerticalMasterGet(bool IsObsolete, int sectorId) => Lookup("sHrm.tVerticalMaster", "SectorId", sectorId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> CompanyGroupMasterGet(bool IsObsolete, int verticalId) => Lookup("sHrm.tCompanyGroupMaster", "VerticalId", verticalId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> EmployeeCompanyMasterGet(bool IsObsolete, int companyGroupId) => Lookup("sHrm.tEmployeeCompanyMaster", "CompanyGroupId", companyGroupId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> DepartmentMasterGet(bool IsObsolete, int departmentGroupId) => Lookup("sCommon.tOrganizationDepartmentMaster", "DepartmentGroupId", departmentGroupId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> EmployeeTypeMasterGet(bool IsObsolete, int employeeTypeGroupId) => Lookup("sHrm.tEmployeeTypeMaster", "EmployeeTypeGroupId", employeeTypeGroupId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> EmployeeSubTypeMasterGet(bool IsObsolete, int employeeTypeId) => Lookup("sHrm.tEmployeeSubTypeMaster", "EmployeeTypeId", employeeTypeId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> ExmaninationTestMasterGroupGet(bool IsObsolete, int testGroupId) => Lookup("sOrderEntry.tTestMaster", "TestGroupId", testGroupId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> ExaminationSubTypeMasterGet(bool IsObsolete, string Item, int mainTypeId) => Lookup("sExamination.tSubTypeMaster", "MainTypeId", mainTypeId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> CompanySectorGet(bool IsObsolete, bool all, int businessId) => Lookup("sHrm.tSectorMaster", null, businessId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> GetVerticalBYSector(bool IsObsolete, bool all, int sectorId) => Lookup("sHrm.tVerticalMaster", "SectorId", sectorId, IsObsolete);

        [NonAction]
        public Task<List<SelectListItem>> GetCompnayGroupByVertical(bool IsObsolete, bool all, int verticalId) => Lookup("sHrm.tCompanyGroupMaster", "VerticalId", verticalId, IsObsolete);

        /// <summary>
        /// These JSON handlers keep the default obsolete flag of false, so they offer only current
        /// rows, and answer the Value/Text list as JSON.
        /// </summary>
        [NonAction]
        public async Task<JsonResult> ReLoadCompanyNameList(object Obj) => new JsonResult(await Lookup("sHrm.tEmployeeCompanyMaster", "CompanyGroupId", SelectedId(Obj)));

        /// <summary>
        /// Takes a sector id and answers that sector's verticals.
        /// </summary>
        [NonAction]
        public async Task<JsonResult> ReLoadSectorNameList(object Obj) => new JsonResult(await Lookup("sHrm.tVerticalMaster", "SectorId", SelectedId(Obj)));

        /// <summary>
        /// Takes a vertical id and answers its company groups.
        /// </summary>
        [NonAction]
        public async Task<JsonResult> ReLoadVerticalList(object Obj) => new JsonResult(await Lookup("sHrm.tCompanyGroupMaster", "VerticalId", SelectedId(Obj)));

        [NonAction]
        public async Task<JsonResult> ReLoadCompanyGroupList(object Obj) => new JsonResult(await Lookup("sHrm.tEmployeeCompanyMaster", "CompanyGroupId", SelectedId(Obj)));

        /// <summary>
        /// Takes a department group id and answers its departments.
        /// </summary>
        [NonAction]
        public async Task<JsonResult> LoadDropDownDepartmentGroupListForFilter(object Obj) => new JsonResult(await Lookup("sCommon.tOrganizationDepartmentMaster", "DepartmentGroupId", SelectedId(Obj)));

        /// <summary>
        /// Takes a function id and answers its department groups.
        /// </summary>
        [NonAction]
        public async Task<JsonResult> LoadDropDownFunctionListForFilter(object Obj) => new JsonResult(await Lookup("sCommon.tDepartmentGroupMaster", "FunctionId", SelectedId(Obj)));

        /// <summary>
        /// Takes an employee type group id and answers its employee types.
        /// </summary>
        [NonAction]
        public async Task<JsonResult> LoadDropDownEmployeeTypeGroupListForFilter(object Obj) => new JsonResult(await Lookup("sHrm.tEmployeeTypeMaster", "EmployeeTypeGroupId", SelectedId(Obj)));

        /// <summary>
        /// Takes a main type id and answers the round groups of that examination type.
        /// </summary>
        [NonAction]
        public async Task<JsonResult> LoadDropDownExaminationtypeListForFilter(object Obj) => new JsonResult(await Lookup("sExamination.tSetupGroupMaster", "MainTypeId", SelectedId(Obj)));

        [NonAction]
        public async Task<JsonResult> LoadDropDownEmployeetypeListForFilter(object Obj) => new JsonResult(await Lookup("sHrm.tEmployeeSubTypeMaster", "EmployeeTypeId", SelectedId(Obj)));

        /// <summary>
        /// Takes a round group id and answers the rounds (setups) in it.
        /// </summary>
        [NonAction]
        public async Task<JsonResult> LoadDropDownRoundListForFilter(object Obj) => new JsonResult(await Lookup("sExamination.tSetupMaster", "SetupGroupId", SelectedId(Obj)));

        /// <summary>
        /// The rounds (setups) of the searched examination type.
        /// </summary>
        [NonAction]
        public Task<List<SelectListItem>> LoadDropDownsExaminationRound(LordeFen.Core.Business.ClinicalInformationBE.Examination search) => Lookup("sExamination.tSetupMaster", "MainTypeId", search.TypeId);

        /// <summary>
        /// The tests of the organisation (the search does not narrow them).
        /// </summary>
        [NonAction]
        public Task<List<SelectListItem>> LoadDropDownsExaminationTest(LordeFen.Core.Business.ClinicalInformationBE.Examination search) => Lookup("sOrderEntry.tTestMaster", null, 0);

        /// <summary>
        /// Rounds (setups) of a round group, or the setup categories of an examination type.
        /// </summary>
        [NonAction]
        public Task<List<SelectListItem>> ExaminationSetupMasterGet(int id, string Item, string a, string b, string c)
            => Item == "Round Dropdown" ? Lookup("sExamination.tSetupMaster", "SetupGroupId", id) : Lookup("sExamination.tSubTypeMaster", "MainTypeId", id);
    }
}
