/*
 * Answers a POST for dropdown options by parsing the posted object as JSON and, for a positive
 * vertical id, running the query text held in mStoreProceders with that id and a false obsolete
 * flag. The rows come back as SelectListItem JSON, and any other case returns an empty string.
 */
using System.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Localization;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.FileSystemGlobbing.Internal;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostDDL(dynamic Obj)
        {
            // A malformed body throws here, before the try, so the catch below neither logs nor
            // handles it.
            dynamic requestData = JObject.Parse(Obj.ToString());

            try
            {
                // Zero or negative vertical ids skip the database call.
                if (requestData.Vertical > 0)
                {
                    string prcStr = mStoreProceders.Report.spRPT_GetExaminationStatusCategories;

                    dynamic List = await clConnObj.ExecuteSQLAsync<SelectListItem>(prcStr, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, requestData.Vertical.ToString())
                    );

                    return new JsonResult(List);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A failed query returns the same empty string as a missing vertical, so the
                // caller cannot tell the two apart.
                return new JsonResult("");
            }
        }
    }
}
