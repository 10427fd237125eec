/*
 * Returns the options for a second drop-down, chosen by the report number posted as JSON in the
 * request body. The body is parsed into a dynamic JObject, and its Report value is compared
 * against fixed groups of numbers. Each group that has a query runs it as a text command through
 * clConnObj.ExecuteSQLAsync, with @rIsObsolete set to false, and returns the SelectListItem rows
 * as JSON. Groups without a query, unlisted numbers and any exception all give an empty JSON
 * string, so every path ends in a JsonResult.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common;

public partial class CommonFunction
{
    /// <summary>
    /// Obj is the raw request body, and its ToString text is what gets parsed; a body that isn't a
    /// JSON object makes JObject.Parse throw, which lands in the catch below.
    /// </summary>
    public async Task<IActionResult> ChangeddlReport([FromBody] Object Obj)
    {
        try
        {
            dynamic xml = JObject.Parse(Obj.ToString());

            // Report is a JToken, so each == is resolved at run time against the integer; for a
            // body of {"Report":10083} this first branch matches.
            if (xml.Report == 10238 || xml.Report == 10083 ||
                xml.Report == 10084) 
            {
                // Every query branch sends @rIsObsolete as the string "False" (from
                // false.ToString()), which GetSqlParam receives together with SqlDbType.Bit.
                var Query = mr.aund.s;
  
                var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text, 
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()));
                return new JsonResult(res);
            }
            else if (xml.Report == 10082)
            {
                var Query = mr.aunc.s;
                var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text, 
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()));
                return new JsonResult(res);
            }
            else if (xml.Report == 20469)
            {
                var Query = mr.aunw.s;
                var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text, 
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()));
                return new JsonResult(res);
            }
            else if (xml.Report == 10085 || xml.Report == 10087 ||
                     xml.Report == 10086)
            {
                var Query = mr.aunk.s;
                var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text, 
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()));
                return new JsonResult(res);
            }
            else if (xml.Report == 10088)
            {
                var Query = mr.auns.s;
                var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text, 
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()));
                return new JsonResult(res);
            }
            else if (xml.Report == 10089 || xml.Report == 10090)
            {
                var Query = mr.auhu.s;
                var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()));
                return new JsonResult(res);
            }
            else if (xml.Report == 10091)
            {
                var Query = mr.aumt.s;
                var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()));
                return new JsonResult(res);
            }
            else if (xml.Report == 10092 || xml.Report == 10093)
            {
                var Query = mr.aunl.s;
                var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()));
                return new JsonResult(res);
            }
            else if (xml.Report == 10094)
            {
                var Query = mr.aunt.s;
                // Only this branch adds a second parameter, @rId of type Int, passed as the string
                // "1".
                var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 1.ToString()));
                return new JsonResult(res);
            }
            else if (xml.Report == 10096 || xml.Report == 10098 ||
                     xml.Report == 10097)
            {
                // These report numbers, like the pair below, return an empty string rather than a
                // list, which is the same value the catch and the fall-through give, so the caller
                // can't tell them apart from a failure.
                return new JsonResult("");
            }
            else if (xml.Report == 10239 || xml.Report == 20482)
            {
                return new JsonResult("");
            }
        }
        catch (Exception ex)
        {
            // The exception is logged through the static Serilog logger with its own message as
            // the template and is not rethrown.
            Log.Error(ex, ex.Message);
            return new JsonResult("");
        }

        // Reached for any Report value not named in the branches above, for example 10095.
        return new JsonResult("");
    }
}
