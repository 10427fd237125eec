/*
 * Runs a SQL text command for one employee type group in the signed-in user's organisation, with
 * @rIsObsolete set to false, and returns the first result table as JSON.
 */
#region Namespaces

using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

#endregion Namespaces

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnGetGetGlcodeAsync(object str)
    {
        // The request text must parse as a JSON object whose Value property holds EmpTypeGroupId;
        // otherwise the handler throws before querying.
        dynamic json = JObject.Parse(str.ToString());
        string Sp = clConn.mstrEmployeeHealthIndexParameter;
        DataSet ds = (await clConnObj.getDataSetAsync(Sp, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeGroupId", System.Data.SqlDbType.Int, json.Value.EmpTypeGroupId.ToString())));
        return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
    }
}
