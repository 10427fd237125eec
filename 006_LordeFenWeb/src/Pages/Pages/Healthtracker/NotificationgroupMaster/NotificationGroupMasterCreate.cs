/*
 * Razor page models for creating and searching notification groups. CreateModel takes the posted
 * Code, Title and NotificationGroupId, sends them to
 * NotificationGroupMasterCommon.CreateOrUpdatePage, and redirects back to the create page with a
 * message picked from the returned dictionary. IndexModel fills its list through SearchData on a
 * plain GET and on a filtered POST. It also has JSON handlers that query the stored procedure or
 * FatchNotificationGroupData and turn the first result table into a JSON array. Both constructors
 * set the screen title, the connection settings and the create permission before any handler runs.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Components.Alert.Health_Tracker;
using Quartz.Util;
using System.Data;
using System.Diagnostics.Tracing;

namespace LordeFen.Web.Pages.Pages.HealthTracker.NotificationgroupMaster
{
	/// <summary>
	/// Only stores the options and configuration handed to its constructor.
	/// </summary>
	public class CommonFunctions
	{
		public IOptions<ConnectionStrings> strConnectionString { get; set; }
		public IConfiguration Configuration { get; }//interface

        public CommonFunctions(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)//public constructor 
        {
            this.Configuration = configuration;
			strConnectionString = _strConnectionString;
		}
   }
	public class CreateModel : MasterPageModel
	{
		#region Variable Declarations
		private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionStrings;
		public readonly IConfiguration configuration;
		#endregion
		#region properties
		/// <summary>
		/// Each read of these properties builds a new helper instance, so state left on one
		/// instance is lost on the next read.
		/// </summary>
		public clConn clConnObj => new clConn(strConnectionStrings);
		public NotificationGroupMasterCommon notificationCommon => new NotificationGroupMasterCommon(strConnectionStrings);
		#endregion
		#region Binding Variable
		public List<NotificationGroupMasterEntities> CommonNotificationList = new List<NotificationGroupMasterEntities>();
		public List<NotificationGroupMasterEntities> FatchedList = new List<NotificationGroupMasterEntities>();
		public NotificationGroupMasterEntities NotificationObject = new NotificationGroupMasterEntities();
		[BindProperty]
		public string ScreenName { get; set; }
		[BindProperty]
		public bool CreatePermission { get; set; }
		[BindProperty]
		public string Code { get; set; }
		[BindProperty]
		public string Name { get; set; }
		[BindProperty]
		public string UserId { get; set; }
		[BindProperty]
		public string Title { get; set; }
		[BindProperty]
		public int Id { get; set; }
		[BindProperty]
		public int NotificationGroupId { get; set; }
		#endregion
		#region Constructor
		public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
		{
			// The screen title is resolved with the injected options, while the field below comes
			// from getconnectionstring over the configuration instead.
			ScreenName = SetScreenTitle(BaseFrameworkBE.ComponentsScreenId.Alert.NotificationGroupMaster, _strConnectionString);
			strConnectionStrings = getconnectionstring(configuration); ;
			this.configuration = configuration; ;
			// Runs last, so CreatePermission is already set when the page renders.
			GetPermission();
		}

		/// <summary>
		/// Uses the two-argument constructor with configuration, unlike notificationCommon above;
		/// OnPost goes through this one.
		/// </summary>
		public NotificationGroupMasterCommon _common => new NotificationGroupMasterCommon(strConnectionStrings, configuration);
		#endregion

		#region Function
		public void GetPermission()
		{
			// The permission-type value is cast straight to the enum; the result is stored, not
			// enforced here.
			CreatePermission = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Alert.NotificationGroupMaster, (BaseFrameworkBE.PermissionType)1);
		}
		#endregion
		#region Methodes
		public async Task<IActionResult> OnPost()
		{
			NotificationGroupMasterEntities notification = new NotificationGroupMasterEntities();
			notification.NotificationGroupId = NotificationGroupId;
			notification.Code = Code;
			notification.Title = Title;
			// The result is expected to hold "Id" and "TempData" keys. Id "1" puts the text in
			// Message, "2" puts it in ErrorMessage, and any other value or a null result redirects
			// with no message.
			Dictionary<string, string> result = await _common.CreateOrUpdatePage(notification);
			if (result != null)
			{
				if (result["Id"] == "1")
				{
					TempData["Message"] = result["TempData"];
					return RedirectToPage("./Create");
				}
				if (result["Id"] == "2")
				{
					TempData["ErrorMessage"] = result["TempData"];
					return RedirectToPage("./Create");
				}
			}
			// Every path ends in a redirect, so refreshing the page after a save reloads it
			// instead of posting the form again.
			return RedirectToPage("./Create");
		}
		#endregion		
	}
	public class IndexModel : MasterPageModel
	{
		#region Variable Declarations
		private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
		public readonly IConfiguration configuration;
		#endregion

		#region Binding Variables
		public string ScreenName { get; set; }

		public bool CreatePermission { get; set; }
		[BindProperty]
		public string Code { get; set; }
		[BindProperty]
		public string Title { get; set; }
		[BindProperty]
		public long NotificationGroupId { get; set; }

		public List<NotificationGroupMasterEntities> Notificationentity = new List<NotificationGroupMasterEntities>();
		public List<NotificationGroupMasterEntities> NotificationEntitiesList = new List<NotificationGroupMasterEntities>();
		public NotificationGroupMasterEntities notificationGroupMasterEntities = new NotificationGroupMasterEntities();
		#endregion
		#region Constructor
		public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
		{
			ScreenName = SetScreenTitle(BaseFrameworkBE.ComponentsScreenId.Alert.NotificationGroupMaster, _strConnectionString);
			strConnectionString = getconnectionstring(configuration);
			this.configuration = configuration;
			GetPermission();
		}
		#endregion
		#region Properties
		/// <summary>
		/// Private, and rebuilt on each access like the helpers above.
		/// </summary>
		clConn ClconnObj => new clConn(strConnectionString);
		public NotificationGroupMasterCommon _common => new NotificationGroupMasterCommon(strConnectionString, configuration);
		#endregion
		#region Function

		public void GetPermission()
		{
			CreatePermission = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Alert.NotificationGroupMaster, (BaseFrameworkBE.PermissionType)1);
		}
		#endregion
		/// <summary>
		/// On failure it logs the error and returns an empty JSON string, so the caller gets ""
		/// instead of an error status.
		/// </summary>
		public JsonResult OnGetOrgId()
		{
			try
			{
				return new JsonResult(_common.OnGetOrgId());
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
				return new JsonResult("");
			}
		}
		#region Functions
		/// <summary>
		/// Searches with a fresh entity, so Code and Title are unset. The helper is kept in a local
		/// because NotificationResult lives on the very instance that SearchData filled, and
		/// reading _common again would give a new, empty one.
		/// </summary>
		public async Task OnGet(int Id)
		{
			try
			{
				var common = _common;
				await common.SearchData(notificationGroupMasterEntities);
				Notificationentity = common.NotificationResult;
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
		}
		public async Task OnPost()
		{
			try
			{
				// Null form values become empty strings before the search runs.
				notificationGroupMasterEntities.Code = Code ?? "";
				notificationGroupMasterEntities.Title = Title ?? "";
				var common = _common;
				await common.SearchData(notificationGroupMasterEntities);
				Notificationentity = common.NotificationResult;
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
		}	
		/// <summary>
		/// The body must carry Code and Title properties. If one is missing, reading .Value fails,
		/// the catch logs it and returns "". Only the first table of the DataSet is converted.
		/// </summary>
		public async Task<IActionResult> OnPostGetNotificationData([FromBody] object obj)
		{
			try
			{
				DataSet ds = new DataSet();
				dynamic data = JObject.Parse(obj.ToString());
				string code = data.Code.Value ?? "";
				string Title = data.Title.Value ?? "";
				ds = await _common.FatchNotificationGroupData(code, Title);
				return new JsonResult(ClconnObj.DataTableToJSONArray(ds.Tables[0], false));
			}
			catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); return new JsonResult(""); };
		}
		/// <summary>
		/// Not a page handler, because its name lacks the On prefix. It queries the stored
		/// procedure directly with the group id, org id and user id from SecuritySession, plus Code
		/// and Title, and replaces Notificationentity with the rows.
		/// </summary>
		public async Task GetNotificationData()
		{
			try
			{
				var _func = await ClconnObj.ExecuteSQLAsync<NotificationGroupMasterEntities>("[sAlert].[pGetNotificationGroupData]", CommandType.StoredProcedure,
						ClconnObj.GetSqlParam("@rId", SqlDbType.Int, NotificationGroupId.ToString()),
						ClconnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
						ClconnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
						ClconnObj.GetSqlParam("@rCode", SqlDbType.VarChar, Code ?? ""),
						ClconnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, Title ?? ""));
				Notificationentity = _func.ToList();
			}
			catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); };
		}
		/// <summary>
		/// Calls the same stored procedure as GetNotificationData but passes only org id, code and
		/// title.
		/// </summary>
		public async Task<JsonResult> OnPostNotificationGroupData([FromBody] object _object)
		{
			DataSet ds = new DataSet();
			try
			{
				dynamic data = JObject.Parse(_object.ToString());
				// The JSON token is converted to string implicitly, so a missing property gives
				// null, and the ?? "" below then sends an empty string.
				string code = data.Code;
				string title = data.Title;
				string orgId = SecuritySession.UserProfile.OrgId.ToString();
				ds = await ClconnObj.getDataSetAsync("[sAlert].[pGetNotificationGroupData]", CommandType.StoredProcedure,
						ClconnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
						ClconnObj.GetSqlParam("@rCode", SqlDbType.VarChar, code ?? ""),
						ClconnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, title ?? ""));
				// Only the first table is returned; if the procedure returns no table, the catch
				// logs it and returns "".
				return new JsonResult(ClconnObj.DataTableToJSONArray(ds.Tables[0], false));
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
				return new JsonResult("");
			}
		}
	}
	#endregion

}
