/*
 * Handles a POST whose JSON body carries a vertical id. A positive id runs a parameterized SQL
 * query scoped to the signed-in user's organisation, an obsolete flag of false and that id. The
 * first result table is returned as a JSON array, wrapped in a one-entry list keyed 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostVerticalChanged([FromBody] object Obj)
        {
            try
            {
                dynamic ddlVertical = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                int ddlVerticalId = 0;
                // The id stays 0 when the key is missing, blank, the text "undefined" or not an
                // integer; for example "abc" leaves 0.
                if (ddlVertical["ddlVerticalId"] != null && !string.IsNullOrWhiteSpace(ddlVertical["ddlVerticalId"].ToString()) && ddlVertical["ddlVerticalId"].ToString() != "undefined")
                    int.TryParse(ddlVertical["ddlVerticalId"].ToString(), out ddlVerticalId);
                DataSet ds = new DataSet();
                // An id of zero or below skips the database, so the empty DataSet yields "[]".
                if (ddlVerticalId > 0)
                {
                    string SQLQuery = mr.aupi.s;
                    DataSet _ds = await clConnObj.getDataSetAsync(SQLQuery, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ddlVerticalId),
                    });
                    ds = _ds;
                }
                Dictionary<int, string> results = new Dictionary<int, string>();
                // With no table or no rows, entry 1 still holds an array string, "[]".
                results.Add(1, ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? clConnObj.DataTableToJSONArray(ds.Tables[0], false) : "[]");
                return new JsonResult(results.ToList());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Failures return an empty string instead of the keyed list.
                return new JsonResult("");
            }
        }
    }
}
