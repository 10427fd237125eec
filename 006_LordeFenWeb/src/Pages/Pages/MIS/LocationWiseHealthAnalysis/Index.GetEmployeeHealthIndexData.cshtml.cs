/*
 * Handles a Razor Pages POST that maps three JSON body fields onto stored-procedure parameters and
 * returns the procedure's second result set as a JSON array, or an empty string after logging any
 * error.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{


    public partial class IndexModel : MasterPageModel
    {



        public async Task<IActionResult> OnPostGetEmployeeHealthIndexData([FromBody] dynamic Obj)
        {
            try
            {
                var responseObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                // A field missing from the body leaves a null whose .Value access throws, ending
                // in the catch.
                DataSet dsDemand = await clConnObj.getDataSetAsync("[sExamination].[pEmployeeHealthIndexGet]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, responseObj.ExaminationMainTypeId.Value), clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, responseObj.VerticalId.Value), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, responseObj.SetupGroupId.Value));

                // Only Tables[1] is sent; a result with fewer than two tables throws and is
                // caught.
                return new JsonResult(clConnObj.DataTableToJSONArray(dsDemand.Tables[1], false));
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);

                return new JsonResult("");
            }
        }



    }


}
