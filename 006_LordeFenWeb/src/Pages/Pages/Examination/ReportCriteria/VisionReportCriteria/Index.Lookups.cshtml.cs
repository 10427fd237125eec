/*
 * Two POST handlers return dropdown options as JSON: the departments of a chosen function, and the
 * country of a chosen location. Each parses the posted object as JSON, queries through the
 * clConnObj helper and returns the rows as SelectListItem entries. On a non-positive id or a
 * caught error they return an empty JSON string instead of a list, so the client must handle both
 * shapes.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult> OnPostGetFunctionwise(object Obj)
        {
            // This parse sits outside the try block, so malformed input is not caught by this
            // handler's catch.
            dynamic jsonObj = JObject.Parse(Obj.ToString());
            try
            {
                // A Function of zero or less skips the query and returns an empty string.
                if ((jsonObj.Function > 0))
                {
                    var iQuery = Helper.sHRMQuery.Department + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    // bool.Parse throws unless the setting reads true or false; that exception is
                    // caught below and yields an empty result.
                    var DepGLSetting = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                    if (DepGLSetting == true)
                    {
                        // When the setting is on, the location-wise query replaces the default and
                        // is scoped to the current user's location.
                        iQuery = Helper.sHRMQuery.DepartmentLocationWise + SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                    }
                    var DepList = await clConnObj.ExecuteSQLAsync<SelectListItem>(iQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, jsonObj.Function.ToString()));
                    return new JsonResult(DepList);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
        public async  Task<JsonResult> OnPostGetCountry(object Obj)
        {
            try
            {
                dynamic jsonObj = JObject.Parse(Obj.ToString());
                try
                {

                    // For example, Location 0 returns an empty string without touching the
                    // database.
                    if (jsonObj["Location"] > 0)
                    {
                        // The subquery looks up the location's country, so the result holds only
                        // non-obsolete countries with that id.
                        var DepList = await clConnObj.ExecuteSQLAsync<SelectListItem>("SELECT COUNTRYID as VALUE,Title TEXT from LOV_Address_Country where ObsoleteFlag=0 and  [COUNTRYID] = (select countryid from Location where  [LocationID]=@rId)", CommandType.Text, clConnObj.GetSqlParam("@rId", SqlDbType.Int, jsonObj["Location"].ToString()));

                        return new JsonResult(DepList);

                    }
                    else
                    {
                        return new JsonResult("");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    return new JsonResult("");

                }
            }
            catch (Exception ex)
            {
                // This outer catch is reached only by a parse failure, because the inner catch
                // handles everything else.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
