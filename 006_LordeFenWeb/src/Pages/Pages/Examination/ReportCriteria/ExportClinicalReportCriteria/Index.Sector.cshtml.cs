/*
 * Looks up sector entries for a JSON-supplied Business value through a stored procedure and
 * returns them as select-list items in a JSON result. It returns an empty string when Business is
 * not positive or the lookup throws.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetSector(Object Obj)
        {
            // The parse runs outside the try block, so malformed input throws to the caller
            // instead of being logged.
            dynamic jObj = JObject.Parse(Obj.ToString());

            try
            {
                // A Business of 3 queries sector id 3, while 0 or less skips the database call.
                if (jObj.Business > 0)
                {
                    string strSql = "s_Sp_S_SectorName";

                    // Passing false for @rIsObsolete asks only for non-obsolete rows.
                    var vmAp = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                        strSql, System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, (jObj.Business).ToString())
                        );
                    return new JsonResult(vmAp);
                }
                else
                {
                    return new JsonResult("");
                }

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
    }
}
