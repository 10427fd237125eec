/*
 * Handles a form post by joining the "basequery" field text and an optional JSON-encoded "fields"
 * string with " AND ", running the combined text against the configured database and returning the
 * rows as JSON. When the combined text is null or empty, an empty 200 response is returned
 * instead.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Text.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using static LordeFen.SessionHelper.Models.MyModels;
using LordeFen.Web.Framework.Helpers;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    public class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostAsync()
        {
            string str = Request.Form["basequery"];
            if (Request.Form["fields"] != null)
            {
                // The "fields" value must be a JSON string literal, so a posted "\"x = 1\""
                // deserializes to x = 1 before being appended.
                str = str + " AND " + JsonSerializer.Deserialize<string>(Request.Form["fields"]);
            }

            if (!string.IsNullOrEmpty(str))
            {
                return await HandleReport(str);
            }

            return new OkResult();
        }

        public async Task<JsonResult> HandleReport(dynamic str)
        {
            var result = new List<Dictionary<string, object>>();
            using (SqlConnection connection = new SqlConnection(DatabaseHelper.GetConnectionString(Config)))
            using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(str, connection))
            {
                DataTable dt = new DataTable();
                // Fill opens the closed connection itself and closes it again afterwards, so no
                // explicit Open call is needed.
                sqlDataAdapter.Fill(dt);
                result = APIHelper.MakeSuccessResult(null, new { data = dt }).dynamicData;
            }

            return new JsonResult(result);
        }
    }
}
