/*
 * Returns, as JSON, the distinct location ids and names found in non-obsolete health analysis rows
 * for a company group, sorted by name. The group id is read from a JSON object parsed from the
 * handler argument. A group of zero or less, or any failure, returns an empty string instead of a
 * list.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using Serilog;
using System.Data;
using Microsoft.AspNetCore.Authorization;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetCompanyLocationAsync(object Obj)
        {
            try
            {
                // Text that isn't valid JSON throws here and ends in the catch block below.
                dynamic ObjData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                if (ObjData.CompanyGroup > 0)
                {
                   // Rows count if they carry the group directly or belong to any company in that
                   // group.
                   string @Sql = @"Select Distinct LocationId Id, LocationName Name
                    From EHC2023_Health_AnalysisData 
                    Where IsObsolete = @rIsObsolete And (CompanyGroupId = @rCompanyGroupId Or CompanyId In (Select CompanyId From companies Where CompanyGroupId = @rCompanyGroupId))
                    Order by LocationName";

                    var dtTable = await clConnObj.ExecuteSQLAsync<SelectListItem>(@Sql, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ObjData.CompanyGroup.ToString()));

                    return new JsonResult(dtTable);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                // Callers get the same empty result as for a non-positive group, so the two cases
                // look alike.
                return new JsonResult("");
            }
        }
    }
}
