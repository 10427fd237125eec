/*
 * Page handlers that take a JSON object, one turning a selected business id into a JSON list of
 * sector options and one for generating; each answers with an empty JSON string on failure.
 */
using Asp.Versioning;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using SkiaSharp;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;
using System.Xml.XPath;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetBusinessOnChangeAsync(object Obj)
        {
            dynamic deserializedObj = JObject.Parse(Obj.ToString());
            try
            {
                // Business is read dynamically from the parsed JSON, so ids of zero or below skip
                // the query and get an empty string.
                if (deserializedObj.Business > 0)
                {
                    // For Business 3, the query gets @rSectorId "3" and @rIsObsolete "False", and
                    // the resulting rows are returned as select items.
                    var loApproved = await clConnObj.ExecuteSQLAsync<SelectListItem>(SqlCommands.SqlCommands_CodeValue.Db_Sp_Cl_GetSector,
                        CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bool.FalseString),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, deserializedObj.Business.ToString()));
                    return new JsonResult(loApproved);
                }
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // Errors are logged, and the caller receives the same empty string as for no
                // selection.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #region QueryString
        public async Task<JsonResult> OnPostGenerateAsync(object Obj)
        {
            try
            {
                // A parse failure here is caught below, logged, and answered with an empty string.
                dynamic deserializedObj = JObject.Parse(Obj.ToString());

                return new JsonResult("");

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion
    }
}
