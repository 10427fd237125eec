/*
 * Razor Pages model for adding one task master record. OnGet fills the module, resource-type and
 * permission option lists through TaskMasterCommon. OnPost checks the bound fields, turns them
 * into the arguments of the shared save method, and then redirects back to this page so TempData
 * carries the result message. OnGetOrderIndex returns the next order number for a chosen module as
 * JSON. Each read of _CommonObj builds a new TaskMasterCommon over the connection options taken in
 * the constructor.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Http;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;
using Common = LordeFen.Core.Common.Common;
using System.Data.Common;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TaskMaster
{
	public class CreateModel : MasterPageModel
	{

		public string ScreenName { get; set; }
		/// <summary>
		/// Connection options come from getconnectionstring(configuration), not from the injected
		/// _strConnectionString, which goes only to the base class.
		/// </summary>
		private readonly IOptions<ConnectionStrings> strConnectionString;


		[Required]
		[BindProperty]
		public int ModuleId { get; set; }

		[Required]
		[BindProperty]
		public List<SelectListItem> ddlModule { get; set; }

		[Required]
		[BindProperty]
		public int ResourceTypeId { get; set; }

		[Required]
		[BindProperty]
		public List<SelectListItem> ddlResourceType { get; set; }

		[Required]
		[BindProperty]
		public string Title { get; set; }		

		[BindProperty]
		public string? OrderIndex { get; set; }

		[BindProperty]
		public bool IsObsolete { get; set; }

		[BindProperty]
		public bool IsClientSpecific { get; set; }

		/// <summary>
		/// Posted as text; OnPost passes it through CheckNullInt and sends the resulting number as
		/// the available-permission value.
		/// </summary>
		[Required]
		[BindProperty]
		public string Permision { get; set; }

		[Required]
		[BindProperty]
		public int[] PermissionId { get; set; }

		[Required]
		[BindProperty]
		public List<SelectListItem> PermissionList { get; set; }


		/// <summary>
		/// Returns a new TaskMasterCommon on every read, so nothing is cached between the calls in
		/// one handler.
		/// </summary>
		public TaskMasterCommon _CommonObj
		{
			get
			{
				return new TaskMasterCommon(strConnectionString);
			}
		}

		/// <summary>
		/// A failure while reading the connection string is logged and swallowed, which leaves
		/// strConnectionString null.
		/// </summary>
		public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
		{
			try
			{
				strConnectionString = getconnectionstring(configuration);
				ScreenName = "Task Master";
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);

			}
		}

		/// <summary>
		/// Loads the three option lists the form needs. A failure is only logged, so the page still
		/// renders with whichever lists were filled.
		/// </summary>
		public async Task OnGet()
		{
			try
			{
				ddlModule = await _CommonObj.BindModuleDropDown();
				ddlResourceType = await _CommonObj.BindResourceTypeDropDown();
				PermissionList = await _CommonObj.BindPermisionList();
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);

			}
		}


		public async Task<IActionResult> OnPost()
		{
			// The view needs the option lists again when it redisplays the form, so they are
			// reloaded before returning Page().
			if (!ModelState.IsValid)
			{
				TempData["ErrorMessage"] = "Please Fill all Required Field";
				ddlModule = await _CommonObj.BindModuleDropDown();
				ddlResourceType = await _CommonObj.BindResourceTypeDropDown();
				PermissionList = await _CommonObj.BindPermisionList();
				return Page();
			}
			try
			{
				if (ModelState.IsValid)
				{
					IDictionary<string, string> SaveResult = null;
					// rId stays 0 and rStatus is "A" here, whereas the update page sends the
					// record's Id and "U" to the same save method.
					int rId = 0;
					string rTitle = LordeFen.Core.Common.Common.CheckNullString(Title);
					string TitleResourceKeyId = null;
					bool rIsObsolete;
					if (IsObsolete)
						rIsObsolete = true;
					else
						rIsObsolete = false;
					int rModuleId = 0;
					// A missing or non-positive module is sent as -1. For example, 0 becomes -1
					// and 5 stays 5.
					if (LordeFen.Core.Common.Common.CheckNullInt(ModuleId) <=0)
						rModuleId = -1;
					else
						rModuleId = LordeFen.Core.Common.Common.CheckNullInt(ModuleId);
					string rAvailablePermission = LordeFen.Core.Common.Common.CheckNullInt(Permision).ToString();
					string rOrderNumber;
					// A blank order index is sent as null; otherwise it is normalized through
					// CheckNullInt and sent as its text.
					if (LordeFen.Core.Common.Common.CheckNullString(OrderIndex) == "")
						rOrderNumber = null;
					else
						rOrderNumber = LordeFen.Core.Common.Common.CheckNullInt(OrderIndex).ToString();
					int rResourceTypeId = 0;
					if (LordeFen.Core.Common.Common.CheckNullInt(ResourceTypeId) <= 0)
						rResourceTypeId = -1;
					else
						rResourceTypeId = LordeFen.Core.Common.Common.CheckNullInt(ResourceTypeId);
					bool rIsClientSpecific;
					if (IsClientSpecific)
						rIsClientSpecific = true;
					else
						rIsClientSpecific = false;
					string rStatus = "A";

					SaveResult = await _CommonObj.CreateOrUpdateTaskMaster(rId, rTitle, TitleResourceKeyId, rIsObsolete, rModuleId, rAvailablePermission, rOrderNumber, rResourceTypeId, rIsClientSpecific, rStatus);
					// Id "1" means success and Id "2" means an error; the text in Tempvalue
					// becomes the matching TempData message.
					if (SaveResult != null)
					{
						if (SaveResult["Id"].ToString() == "1")
						{
							TempData["Message"] = SaveResult["Tempvalue"].ToString();

						}
						if (SaveResult["Id"].ToString() == "2")
						{
							TempData["ErrorMessage"] = SaveResult["Tempvalue"].ToString();
						}
					}
				}
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
				TempData["ErrorMessage"] = "Unable to save the task. Please try again.";
			}

			// Redirecting, also after errors, clears the form and lets TempData carry the message
			// to the next GET.
			return RedirectToPage("./Create");
		}

		/// <summary>
		/// Runs as the OrderIndex GET handler and returns the next order number for the module, or
		/// an empty string for an invalid module or an error.
		/// </summary>
		public async Task<JsonResult> OnGetOrderIndex(int ModuleId)
		{
			OrderIndex = await _CommonObj.LoadOrderIndexByModule(ModuleId);
			return new JsonResult(OrderIndex);
		}
	}

}
