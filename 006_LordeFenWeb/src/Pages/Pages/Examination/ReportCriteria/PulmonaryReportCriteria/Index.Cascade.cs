/*
 * Builds the option lists that the pulmonary criteria cascade loads when a dropdown changes. It
 * turns the posted text ids into numbers first and hands most lookups to the shared common
 * helpers.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    public partial class IndexModel
    {
        /// <summary>
        /// Null or non-numeric text gives 0: "" gives 0 and "14" gives 14.
        /// </summary>
        private static int ToId(string value) => int.TryParse(value, out int id) ? id : 0;

        /// <summary>
        /// The test categories offered for a gender (0: every category).
        /// </summary>
        private async Task<List<SelectListItem>> BindTestCategory(int genderId)
        {
            // A gender of 0 matches every row through the @rGenderId = 0 branch. Obsolete
            // categories are excluded in the query text itself, and the organisation comes from
            // the session.
            var rows = await clConnObj.ExecuteSQLAsync<SelectListItem>("SELECT Id AS Value, Title AS Text FROM sOrderEntry.tTestCategoryMaster WHERE IsObsolete = 0 AND OrgId = @rOrgId AND (@rGenderId = 0 OR GenderId = @rGenderId) ORDER BY Title", CommandType.Text,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, genderId.ToString()));
            return rows.ToList();
        }

        /// <summary>
        /// The round groups of an examination type; the report and employee type do not narrow them.
        /// </summary>
        private Task<List<SelectListItem>> BindRoundGroup(string examinationType, string report, int employeeType)
            => _commonController.RoundTypeMasterGet(false, ToId(examinationType));

        private Task<List<SelectListItem>> BindBusinessOnChange(string business) => commonFunction.LoadDropDownsSector(ToId(business));

        /// <summary>
        /// Only vertical is used; business is accepted but not passed on.
        /// </summary>
        private Task<List<SelectListItem>> BindVureticalOnChange(string vertical, string business) => commonFunction.BindCompanyGroup(ToId(vertical));

        /// <summary>
        /// Only companyGroup is parsed and passed; the other two arguments are not read.
        /// </summary>
        private Task<List<SelectListItem>> BindCompanyGroupOnChange(string companyGroup, string vertical, string business) => commonFunction.LoadDropDownsCompany(ToId(companyGroup));

        private Task<List<SelectListItem>> BindDepartmentOnchange(int departmentGroup) => commonFunction.BindDropDownTrainingCenter(departmentGroup);
    }
}
