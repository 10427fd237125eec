/*
 * Handles a page POST whose JSON body carries MainTypeId, runs a stored procedure with that id and
 * the signed-in user's organisation id, and returns the first result table as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Data.Common;
using Microsoft.VisualBasic;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Serilog;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostLoadDepartmentGridDataAsync(dynamic Obj)
        {
            try
            {
                // Parse the JSON string into a JObject
                dynamic obj = JObject.Parse(Obj.ToString());
                // If MainTypeId is missing, reading .Value throws at runtime, and that exception
                // lands in the catch below.
                DataSet dsCat = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet", System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.BigInt, obj.MainTypeId.Value),
                clConnObj.GetSqlParam("@rOrgid", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(clConnObj.DataTableToJSONArray(dsCat.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure is logged and answered with an empty JSON string rather than an
                // error status, so callers must check for it.
                return new JsonResult("");
            }
        }



    }
}
