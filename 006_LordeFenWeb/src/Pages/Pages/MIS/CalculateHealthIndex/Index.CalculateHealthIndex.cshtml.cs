/*
 * Handles a page POST that reads an examination type from posted JSON and, for types 1, 2 or 6,
 * runs a SQL command filtered by the signed-in user's organisation and store location, returning
 * the rows as select-list items. Any other type, or any error, yields an empty-string JSON result.
 */
#pragma warning disable

using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    /// <summary>
    /// IndexModel
    /// </summary>
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// OnPostCalculateHealthIndexAsync
        /// </summary>
        /// <param name="Obj"></param>
        /// <returns></returns>
        public async Task<JsonResult> OnPostCalculateHealthIndexAsync(object Obj)
        {
            try
            {
                // If the posted text is not a JSON object, Parse throws and the catch below
                // returns the empty result.
                dynamic examination = JObject.Parse(Obj.ToString());
                // Only types 1, 2 and 6 proceed; for example, type 3 skips the query.
                if (examination.ExaminationType > 0 &&
                          (examination.ExaminationType == 1 ||
                          examination.ExaminationType == 2 ||
                          examination.ExaminationType == 6))
                {
                    string sAppMID = string.Empty;
                    // Type 2 uses its own command text, while types 1 and 6 share the other one.
                    if (examination.ExaminationType == 2)
                    {
                        sAppMID = mr.auob.s;
                    }
                    else
                    {
                        sAppMID = mr.auoc.s;
                    }

                    // The bit parameter receives "False", so the query is always filtered as
                    // non-obsolete.
                    return new JsonResult(await clConnObj.ExecuteSQLAsync<SelectListItem>(sAppMID, CommandType.Text
                         , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                         , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                         , clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examination.ExaminationType.ToString())));
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller never sees an error
                // status.
                Log.Error(ex, ex.Message);
            }

            // Callers must treat an empty string as "no list" rather than an empty array.
            return new JsonResult("");
        }
    }
}
