/*
 * Returns, as JSON, the members of a posted department group for a select list. The posted body is
 * parsed, members are read through the inherited clConnObj, and rows come back as Text/Value pairs
 * under a fixed first row whose Value is '0'. A group of zero or less, or any exception, gives an
 * empty JSON string instead of a list.
 */
#nullable disable
#pragma warning disable 1591
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using System;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using Serilog;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostLoadDepartmentGroup(object Obj)
        {
            try
            {
                // Parsing happens inside the try, so a malformed body is logged and caught here.
                dynamic requestData = JObject.Parse(Obj.ToString());

                // A group of zero or less skips the database call.
                if (requestData.DepartmentGroup > 0)
                {
                    // UNION ALL puts the fixed '0' row ahead of the member rows. Because the WHERE
                    // tests USERMEM.IS_OBSOLETE, members with no USERMEM row are dropped.
                    string sSQL = " SELECT '--พร้อมช่างทั้งหมด--' Text,'0' Value UNION ALL" +
                    " SELECT MEMBER_NAME Text, MEMBER_CODE Value" +
                    " FROM BC_MSTUSERMEMC GROUPMEMC Left join BC_MSTUSERMEM USERMEM on GROUPMEMC.MEMBER_CODE = USERMEM.MEMBER_CODE WHERE GROUPMEMC.REF_GROUP_CODE = @rDepartmentGroupId and USERMEM.IS_OBSOLETE = @rIsObsolete";

                    // Both values go in as strings: false.ToString() is "False" for the Bit
                    // parameter.
                    var task = clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.Text,
                                                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, requestData.DepartmentGroup.ToString()));

                    var userMems = await task;
                    return new JsonResult(userMems);
                }
                else
                {
                    // The client gets a JSON string here, not an empty array.
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // After logging, the same empty result is returned, so the caller cannot tell a
                // failure from a skipped group.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
