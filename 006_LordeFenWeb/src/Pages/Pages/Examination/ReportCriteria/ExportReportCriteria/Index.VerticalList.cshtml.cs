/*
 * Returns, as JSON, dropdown items for a vertical id sent in a JSON request. It runs the SQL text
 * stored in the BRItemDropdown resource through the shared connection object, filtering to
 * non-obsolete rows for that vertical, and returns the resulting SelectListItem list. A
 * non-positive id, or any exception, returns an empty string instead.
 */
#region Namespace

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using Serilog;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.Threading.Tasks;

using LordeFen.Core.Common;

#endregion Namespace

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region GetVerticalDropdownList

        /// <summary>
        /// Get Vertical Dropdown List
        /// </summary>
        /// <param name="Obj">JSON request holding the Vertical</param>
        /// <returns>JsonResult</returns>
        public async Task<JsonResult> OnGetVerticalList(object Obj)
        {
            // Parsing runs before the try block, so an exception thrown here is not caught or
            // logged by the handler below.
            dynamic obj = JObject.Parse(Obj.ToString());
            try
            {
                // Only a positive id reaches the database; for example, a Vertical of 0 returns an
                // empty string.
                if (obj.Vertical > 0)
                {
                    string dropdownval = Resource.BRItemDropdown;
                    var GetVerticalList = await clConnObj.ExecuteSQLAsync<SelectListItem>(dropdownval, CommandType.Text
                                                         , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                                                         , clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, obj.Vertical.ToString()));
                    return new JsonResult(GetVerticalList);
                }
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // The caller receives an empty string either way, so the log is the only record of
                // the failure.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        #endregion GetVerticalDropdownList
    }
}
