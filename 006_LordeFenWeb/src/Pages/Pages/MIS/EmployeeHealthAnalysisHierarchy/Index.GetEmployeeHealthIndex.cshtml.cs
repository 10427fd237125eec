/*
 * Handles a POST whose JSON body gives an examination main type id and setup group id, runs a
 * stored procedure limited to the signed-in user's organisation, and returns the procedure's
 * second result table as a JSON array.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthAnalysisHierarchy
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetEmployeeHealthIndexAsync([FromBody] Object Obj)
        {
            try
            {
                // A missing ExaminationMainTypeId or SetupGroupId makes the .Value lookups below
                // throw, which lands in the catch.
                dynamic requestObj = JObject.Parse(Obj.ToString());

                DataSet _Ds = await clConnObj.getDataSetAsync("[sExamination].[pEmployeeHealthIndexGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, requestObj.ExaminationMainTypeId.Value),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, requestObj.SetupGroupId.Value)
                );

                // Only the table at index 1 is returned; other result sets go unused.
                return new JsonResult(clConnObj.DataTableToJSONArray(_Ds.Tables[1], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On any failure the caller receives an empty JSON string rather than an array.
                return new JsonResult("");
            }
        }
    }
}
