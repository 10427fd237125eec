using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostEmpHealthIndexParamDataAsync([FromBody] object? str)
        {

            // A null str, or a missing ExaminationMainTypeId or SetupGroupId, fails only at runtime
            // because M is dynamic. The organisation is the signed-in user's, not a body value.
            dynamic M = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());

            DataSet ds = (DataSet)await clConnObj.getDataSetAsync("[sExamination].[pEmployeeHealthIndexGet]", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, M.ExaminationMainTypeId.Value.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, M.SetupGroupId.Value.ToString())


            );

            // Only the second result set is returned; this throws if the procedure yields fewer
            // than two tables.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[1]));

        }
    }
}
