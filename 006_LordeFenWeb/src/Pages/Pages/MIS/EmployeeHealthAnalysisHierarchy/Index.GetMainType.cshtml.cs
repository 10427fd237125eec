/*
 * Answers a page POST by calling a stored procedure with the body's MainTypeId and the session
 * user's organization, returning its first result table as a JSON array.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthAnalysisHierarchy
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetMainTypeAsync(object Obj)
        {
            try
            {
                // Parsing as dynamic lets MainTypeId be read by name; a missing or malformed value
                // throws into the catch below.
                dynamic name = JObject.Parse(Obj.ToString());

                DataSet dsData = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, name.MainTypeId.Value), clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(clConnObj.DataTableToJSONArray(dsData.Tables[0]));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any failure is logged and returns an empty JSON string instead of an array, so
                // callers get two response shapes.
                return new JsonResult("");
            }

        }
    }
}
