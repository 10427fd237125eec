/*
 * Handles three page actions: deleting an exported file and its database record, fetching help
 * data for the session's current screen, and setting the UI culture cookie. Each action reads
 * posted JSON or session profile values, calls a stored procedure through clConnObj where data is
 * needed, and returns a JsonResult.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using System.Net.Http.Headers;
using System.IO;
using LordeFen.SessionHelper;
using Serilog;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Localization;
using LordeFen.Core.Common;

namespace LordeFen.Web.Controllers
{
    public partial class CommonController : CommonBaseController
    {
        [HttpPost]
        public async Task<IActionResult> DeleteDownloadedFile([FromBody] object str)
        {
            // The body is parsed as JSON. If a key is missing, its indexer returns null and the
            // following ToString throws, and nothing here catches it.
            JObject json = JObject.Parse(str.ToString());
            string fileName = json["filename"].ToString();
            string screenId = json["screenId"].ToString();
            string id = json["id"].ToString();
            string Result;
             // The export record is deleted before the file. The procedure's scalar result is
             // returned whether or not a file existed.
             Result= await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pDeleteExportDetail]", CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, id));

            string Message = Result;
            // Path.GetFileName keeps only the last segment of screenId and fileName. For example,
            // "x/y.csv" becomes "y.csv", so the path stays under the organisation's
            // CommonExportFiles folder.
            string path = _env.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/CommonExportFiles/" + Path.GetFileName(screenId) + "/" + Path.GetFileName(fileName);
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
            return new JsonResult(Message);
        }
        [HttpPost]
        public async Task<IActionResult> SearchscreenDetail()
        {
            string Result = string.Empty;
            try
            {
                // The screen id comes from the session profile, and the context key is fixed to
                // "ScreenHelp".
                Result = await  clConnObj.ExecuteSQLScalarAsync("[sCommon].[pCommonControllerGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rScreenId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.CurrentScreenId.ToString())
                ,clConnObj.GetSqlParam("@contextKey", System.Data.SqlDbType.NVarChar,"ScreenHelp"));
                return new JsonResult(Result);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Result starts empty, so a failed call returns an empty JSON string after
                // logging.
                return new JsonResult(Result);
            }
        }

        public JsonResult ChangeLanguage([FromBody] object UICulture)
        {
            try
            {
                JObject json = JObject.Parse(UICulture.ToString());

                // RequestCulture(string) sets both culture and UI culture. The cookie expires one
                // year from now (UTC).
                Response.Cookies.Append(
                CookieRequestCultureProvider.DefaultCookieName,
                CookieRequestCultureProvider.MakeCookieValue(new RequestCulture(json["UICulture"].ToString())),
                new CookieOptions { Expires = DateTimeOffset.UtcNow.AddYears(1) }
                );
                return new JsonResult("1");

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // "0" signals failure, such as unparsable JSON or a missing UICulture key.
                return new JsonResult("0");
            }
        }
    }
}
