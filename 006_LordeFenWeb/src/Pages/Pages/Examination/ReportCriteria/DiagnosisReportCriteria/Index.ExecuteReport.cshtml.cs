/*
 * Handles a posted report request by parsing its JSON body and, when it carries a positive
 * Vertical, running the stored procedure named by GetSpNameByStoredVertical.Ins.id. The rows come
 * back to the caller as SelectListItem JSON, and any other outcome returns an empty string.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json;
using LordeFen.Web;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.SignalR;
using System.Security.Policy;
using Microsoft.Data.SqlClient.Server;
using LordeFen.Core;
using LordeFen.Infrastructure;
using Serilog;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Framework;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostExecuteReport1(object Obj)
        {

            try
            {
                // A body that is not valid JSON throws here and ends in the catch block.
                dynamic postParams = JObject.Parse(Obj.ToString());

                // A zero or negative vertical skips the database call.
                if (postParams.Vertical > 0)
                {
                    string SpName = GetSpNameByStoredVertical.Ins.id;

                    // The obsolete flag is always sent as false, and the vertical goes in as text,
                    // so 7 becomes "7".
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(SpName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, postParams.Vertical.ToString()));

                    return new JsonResult(result);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // The error is logged, but the caller gets the same empty string as for a
                // non-positive vertical.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
