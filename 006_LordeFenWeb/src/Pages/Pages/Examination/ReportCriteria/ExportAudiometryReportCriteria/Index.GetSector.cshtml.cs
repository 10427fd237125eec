/*
 * Returns sector choices for a JSON POST: when the body's Business value is positive it runs a
 * stored procedure and returns the rows as SelectListItem JSON, otherwise an empty string.
 */
using DocumentFormat.OpenXml.Office2010.Excel;
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetSector([FromBody] object Obj)
        {
            // Parsing sits outside the try, so a malformed body is not logged or turned into an
            // empty result here.
            dynamic body = JObject.Parse(Obj.ToString());
            try
            {
                if (body.Business > 0)
                {
                    var varname1 = "CTSP_GetSectorByTestCategory";
                    // Business is sent as @rSectorId, and @rIsObsolete gets the text "False".
                    return new JsonResult(await clConnObj.ExecuteSQLAsync<SelectListItem>(varname1, System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, body.Business.ToString())));
                }
                else
                {
                    // Callers get an empty string here, not an empty array.
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the client sees the same empty string as
                // the no-business case.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
