/*
 * Handles a page POST whose JSON body carries a company group id. For a positive id, it runs a
 * text SQL query filtered by that id with the obsolete flag set to false, and returns the rows as
 * select-list items in JSON. A non-positive id, or any exception thrown inside the try, yields a
 * JSON empty string instead.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.FileProviders;
using System.Runtime.CompilerServices;
using Serilog;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostCompanyGroupChanged([FromBody] object Obj)
        {
            // Parsing runs before the try, so a body that is not a JSON object throws out of the
            // handler without being logged here.
            dynamic jsObj = JObject.Parse(Obj.ToString());
            try
            {
                if (jsObj.CompanyGroup > 0)
                {
                    // The query text comes from a shared static holder, and it is expected to
                    // reference the two named parameters passed below.
                    var sql = Startup.Sql.s;
                    var ret = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                            this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            this.clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, jsObj.CompanyGroup.ToString()));
                    return new JsonResult(ret);
                }
                else
                {
                    // A non-positive id returns an empty string rather than an empty list, so
                    // callers receive two different result shapes.
                    return new JsonResult("");
                }

            }
            catch (Exception EX)
            {
                // An exception is logged and answered with the same empty-string result as an
                // invalid id, so the caller cannot tell the two apart.
                Log.Error(EX, EX.Message);
                return new JsonResult("");
            }
        }
    }
}
