/*
 * Answers a POST whose JSON body carries an employee type group id by running a stored procedure
 * filtered to the session user's organisation, then returns the first result table as JSON.
 */
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetModalDataTable([FromBody] object str)
        {
            // A body without EmpTypeGroupId fails when its Value is read.
            dynamic data = JObject.Parse(str.ToString());

            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeeTypeDropDown]", CommandType.StoredProcedure,
        clConnObj.GetSqlParam("@rEmpTypeGroupId", SqlDbType.Int, data.EmpTypeGroupId.Value.ToString()),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
      );

            // Only the first table is returned.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
    }
}
