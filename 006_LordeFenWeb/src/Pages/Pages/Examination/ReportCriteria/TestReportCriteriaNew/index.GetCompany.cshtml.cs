/*
 * Parses a posted JSON object and, when its Function value is positive, runs one of two SQL texts
 * to fetch select-list items for that function id, returning them as JSON. A user configuration
 * flag decides whether the query also depends on the session user's location. Failures are logged
 * and answered with an empty JSON string, the same reply a non-positive Function gets.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using System.Security.Claims;
using static LordeFen.SessionHelper.SecuritySession;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew
{
	public partial class IndexModel : MasterPageModel
	{
		public async Task<JsonResult> OnPostGetCompany(object Obj)
		{
			try
			{
				dynamic ObjdType = JObject.Parse(Obj.ToString());
				try
				{
					if (ObjdType.Function > 0)
					{
						var sql = mr.aunh.s;
						// bool.Parse throws on a missing or non-boolean setting, which the inner
						// catch turns into an empty result.
						bool DepartmentGroupLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
						if (DepartmentGroupLocationWise)
						{
							// The session user's location id is joined into the query text ahead
							// of the WHERE filter, so the SQL text differs per location.
							sql = mr.aung.s + SessionHelper.SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
						}
						// Both parameters are passed whichever SQL text was chosen; @rIsObsolete
						// carries the string "False".
						var Company = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.NVarChar, false.ToString()), clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, ObjdType.Function.ToString()));
						return new JsonResult(Company);
					}
					return new JsonResult("");
				}
				catch (Exception ex)
				{
					Serilog.Log.Error(ex, ex.Message);
					return new JsonResult("");
				}
			}
			catch (Exception ex)
			{
				// Reached when Obj is null or not valid JSON, since parsing happens outside the
				// inner try.
				Serilog.Log.Error(ex, ex.Message);
				return new JsonResult("");
			}
		}
	}
}
