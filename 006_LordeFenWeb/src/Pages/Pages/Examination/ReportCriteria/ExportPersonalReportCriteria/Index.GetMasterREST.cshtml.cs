/*
 * Turns a posted JSON body into dropdown options and returns them as JSON. A positive examination
 * type loads setup master items scoped to the user's organisation and store; failing that, a
 * positive department group runs a SQL query; otherwise, or on any exception, an empty string is
 * returned.
 */
#region " using "

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

#endregion

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria
{
	#region " code "

	public partial class IndexModel : MasterPageModel
	{
		public async Task<JsonResult> OnPostGetMasterREST(dynamic Obj)
		{
			// Re-parses the bound object's text so that its fields can be read dynamically as JSON
			// tokens.
			dynamic ObjProp = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

			try
			{
				// Examination type wins; for example, type 0 with group 5 falls through and
				// queries group 5.
				if (ObjProp.ExaminationType > 0)
				{
					SetupMaster SetupMasterObj = new SetupMaster();

					SetupMasterObj.OrgId = SecuritySession.UserProfile.OrgId;
					SetupMasterObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
					SetupMasterObj.MainTypeId = Convert.ToInt32(ObjProp.ExaminationType.ToString());

					CommonMasterDDL CommonMasterDDLObj = new CommonMasterDDL(strConnectionString);
					List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> DepartmentMainType = await CommonMasterDDLObj.GetSetupMasterList(SetupMasterObj);
					return new JsonResult(DepartmentMainType);
				}
				else if(ObjProp.DepartmentGroup > 0 && ObjProp.ExaminationType <= 0)
				{
					string Query = QueryConstant.SelectDDLDepartmentGroupListQc;
					// Only non-obsolete rows for the given group are returned, and both values are
					// sent as typed parameters.
					var DepartmentGrouprows = await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(Query, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, ObjProp.DepartmentGroup.ToString()));

					return new JsonResult(DepartmentGrouprows);
				}
				return new JsonResult("");
			}
			catch (Exception e)
			{
				// The error is logged, and the caller gets the same empty result as when no
				// criterion matched.
				Serilog.Log.Error(e, e.Message);
				return new JsonResult("");
			}
		}
	}

	#endregion
}
