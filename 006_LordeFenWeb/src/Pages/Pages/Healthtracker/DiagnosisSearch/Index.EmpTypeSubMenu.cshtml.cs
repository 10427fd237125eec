/*
 * Returns employee sub-type dropdown entries as JSON by parsing the posted body, running a stored
 * procedure filtered by employee type and the session user's organisation, then serialising the
 * result.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Hosting;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The posted value is parsed as a JSON object and must carry an EmpTypeId property, or the
        /// dynamic access throws.
        /// </summary>
        public async Task<JsonResult> OnPostEmpTypeSubMenu(object str)
        {
            //converted str to jobject
            dynamic data = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());

            //Calling process is asynchronous calling process
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeeSubTypeDropDown]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmpTypeId", SqlDbType.Int, data.EmpTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

            // Only the first table of the result set is serialised.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
    }
}
