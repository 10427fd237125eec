/*
 * Saves a scheduling record posted as JSON by passing its fields, plus the session's organisation
 * and user ids, to the stored procedure [sExamination].[pAutoScheduleTipsDetailAddUpdate] and
 * returning the procedure's scalar result as JSON. Any exception is logged and answered with an
 * empty JSON string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Serilog;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostSaveData([FromBody] object Obj)
        {
            try
            {
                // Parsed into a dynamic JObject so fields are read by name at run time; a missing
                // field gives null, and the later .Value access then throws, sending control to
                // the catch block.
                dynamic FormData = JObject.Parse(Obj.ToString());
                // Organisation and creating user come from the session profile, not the request
                // body; the four integer body fields go through Convert.ToInt32, so a non-numeric
                // value throws.
                var result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pAutoScheduleTipsDetailAddUpdate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, Convert.ToInt32(FormData.examinationTypeId.Value)),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, Convert.ToInt32(FormData.setupGroupId.Value)),
                    clConnObj.GetSqlParam("@rSchedule", SqlDbType.NVarChar, FormData.schedule.Value.ToString()),
                    clConnObj.GetSqlParam("@rSqlColdition", SqlDbType.NVarChar, FormData.SqlColdition.Value.ToString()),
                    clConnObj.GetSqlParam("@rManualCondition", SqlDbType.NVarChar, FormData.ManualCondition.Value.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, Convert.ToInt32(FormData.setupId.Value)),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, Convert.ToInt32(FormData.storeLocationId.Value)));
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The caller gets a normal JSON result holding an empty string rather than an
                // error status.
                return new JsonResult("");
            }
        }
    }
}
