/*
 * Saves a mapping for a user from a posted request. It parses the JSON in Obj, turns its EntityId
 * into a source type and sends that value, the session's org, the posted user id and the mapping
 * XML to a stored procedure. A first result cell of "1" writes an audit entry and returns the rows
 * as JSON. Any other result returns 0.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.Web;
using Serilog;
using System;
using System.Data;
using System.IO.Compression;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
	public partial class UserFirstAidModel : MasterPageModel
	{
		public async Task<IActionResult> OnPostUserFirstAidSave()
		{
			try
			{
				dynamic sch = JObject.Parse(Obj.ToString());
				// An EntityId outside 1–4 leaves this at 0, and the save still runs with 0.
				short sourcetypeId = 0;

				if (sch.EntityId == 1)
				{
					sourcetypeId = (short)ApplicationSourceType.ProfileMyAssessments;
				}
				else if (sch.EntityId == 2)
				{
					sourcetypeId = (short)ApplicationSourceType.ProfileMyRecipients;
				}
				else if (sch.EntityId == 3)
				{
					sourcetypeId = (short)ApplicationSourceType.ProfileMyAMFeedBack;
				}
				else if (sch.EntityId == 4)
				{
					sourcetypeId = (short)ApplicationSourceType.ProfileMyRBFeedBack;
				}
				
				DataSet dtResult = await clConnObj.getDataSetAsync("sSecurity.pUserFirstAidAdd",
					CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rSourcetypeId", SqlDbType.SmallInt, sourcetypeId.ToString()),
					clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
					clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, sch.UserId.ToString()),
					clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, sch.MappingXml.ToString()));
				// Success needs a first row whose first column reads "1". A null set, no rows or
				// any other value returns 0 instead.
				if (dtResult != null && dtResult.Tables[0].Rows.Count > 0 && dtResult.Tables[0].Rows[0][0].ToString() == "1")
				{
					await AuditHelper.CreateAuditActivityLog(typeof(AuditHelper), SessionHelper.SecuritySession.UserProfile.OrgId,
                    SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)Auditing.ActivityType.Save, "Save", 0,
                    "EntityId-" + sch.EntityId.ToString());
					return new JsonResult(clConnObj.DataTableToJSONArray(dtResult.Tables[0], false));
				}
				else
				{
					// The client only sees 0; this message waits in TempData for a later request.
					TempData["ErrorMessage"] = "Error on save";
					return new JsonResult(0);
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				// Exceptions, including a parse failure of Obj, are logged and answered with an
				// empty string, which differs from the 0 returned on a failed save.
				return new JsonResult("");
			}
		}
	}
}
