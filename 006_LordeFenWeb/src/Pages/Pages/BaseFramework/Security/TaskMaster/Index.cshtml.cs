/*
 * Razor Pages model that lists task master records with optional filters. OnGet and OnPost both
 * first require an organization id in the user profile and a DisplayTitle in session; if either is
 * blank, they set an error message and skip loading. Otherwise they fill the module and
 * resource-type lists through TaskMasterCommon and call SearchTaskList. SearchTaskList runs the
 * task query stored procedure with the bound filter values and keeps the result in dsTaskListData
 * for the view. Each read of clConnObj or _CommonObj builds a fresh helper over the connection
 * options taken in the constructor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Buffers.Text;
using System.Data;
using Common = LordeFen.Core.Common.Common;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TaskMaster
{
	public class IndexModel : MasterPageModel
	{
		private readonly IOptions<ConnectionStrings> strConnectionString;
		public string ScreenName { get; set; }

		/// <summary>
		/// Creates a new clConn on each read; SearchTaskList reads it once for the procedure call
		/// and once for each parameter.
		/// </summary>
		public clConn clConnObj
		{
			get
			{
				return new clConn(strConnectionString);
			}
		}

		[BindProperty]
		public int ModuleId { get; set; }

		[BindProperty]
		public List<SelectListItem> ddlModule { get; set; }


		[BindProperty]
		public int ResourceTypeId { get; set; }

		[BindProperty]
		public List<SelectListItem> ddlResourceType { get; set; }

		[BindProperty]
		public string Title { get; set; }

		[BindProperty]
		public int ObsoleteId { get; set; }

		[BindProperty]
		public List<SelectListItem> ddlObsolete { get; set; }

		[BindProperty]
		public int ClietSpecificId { get; set; }

		[BindProperty]
		public List<SelectListItem> ddlClietSpecific { get; set; }

		/// <summary>
		/// Stays null unless the search returns at least one row in its first table.
		/// </summary>
		[BindProperty]
		public DataSet dsTaskListData { get; set; }


		public TaskMasterCommon _CommonObj
		{
			get
			{
				return new TaskMasterCommon(strConnectionString);
			}
		}

		public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
		{
			try
			{
				ScreenName = "Task Master";
				strConnectionString = getconnectionstring(configuration);
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
		}

		/// <summary>
		/// Errors are only logged, and the page is returned in every case, with or without data.
		/// </summary>
		public async Task<IActionResult> OnGet()
		{
			try
			{
				if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) == ""
			|| LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) == "")
					TempData["ErrorMessage"] = "Please configure organization";
				else
				{
					ddlModule = await _CommonObj.BindModuleDropDown();
					ddlResourceType = await _CommonObj.BindResourceTypeDropDown();
					await SearchTaskList();
				}
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return Page();
		}

		/// <summary>
		/// Posting the filter form repeats the GET checks and runs the search with the values just
		/// bound.
		/// </summary>
		public async Task<IActionResult> OnPost()
		{
			try
			{
				if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) == ""
					|| LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) == "")
					TempData["ErrorMessage"] = "Please configure organization first";
				else
				{
					ddlModule = await _CommonObj.BindModuleDropDown();
					ddlResourceType = await _CommonObj.BindResourceTypeDropDown();
					await SearchTaskList();
				}
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			// The lists are loaded again outside the try, so the view has them even when the
			// checks failed or an exception was logged. On the normal path they are fetched twice.
			ddlModule = await _CommonObj.BindModuleDropDown();
			ddlResourceType = await _CommonObj.BindResourceTypeDropDown();
			return Page();
		}

		public async Task SearchTaskList()
		{
			try
			{
				// Cleared first, so a failed or empty search never shows the previous result.
				dsTaskListData = null;

				if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) == ""
					&& LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) == "")
				{
					TempData["ErrorMessage"] = "Please configure organization first";
					return;
				}

				// Module and resource type are passed as given (0 stays 0), while an obsolete or
				// client-specific filter of 0 is sent as -1. rId goes as 0 alongside the title
				// filter.
				DataSet ds = await clConnObj.getDataSetAsync("[sSecurity].[pTaskMasterGet]", CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rModuleId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(ModuleId) == 0 ? 0 : LordeFen.Core.Common.Common.CheckNullInt(ModuleId)),
					clConnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(ResourceTypeId) == 0 ? 0 : LordeFen.Core.Common.Common.CheckNullInt(ResourceTypeId)),
					clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(ObsoleteId) == 0 ? -1 : LordeFen.Core.Common.Common.CheckNullInt(ObsoleteId)),
					clConnObj.GetSqlParam("@rIsClientSpecific", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(ClietSpecificId) == 0 ? -1 : LordeFen.Core.Common.Common.CheckNullInt(ClietSpecificId)),
					clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, LordeFen.Core.Common.Common.CheckNullString(Title)),
					clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar, 0)
					);
				// Only a result whose first table has rows is kept.
				if (ds != null && ds.Tables[0].Rows.Count > 0)
				{
					dsTaskListData = ds;
				}
				
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
				// Any failure in the query is logged and shown as a generic loading error, with
				// dsTaskListData left null.
				TempData["ErrorMessage"] = "Error on loading Data";
			}
		}

	}
}
