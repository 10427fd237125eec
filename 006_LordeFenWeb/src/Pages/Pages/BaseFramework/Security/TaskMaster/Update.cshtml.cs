/*
 * Razor Pages model for editing or deleting one task master record. OnGet loads the option lists,
 * reads the record by Id through the task query procedure, and rebuilds the checked permission
 * values from the stored permission total. OnPost sends the edited fields to the save method the
 * create page uses, with status "U" and the bound Id. After a reported error it redirects back to
 * this record, and otherwise it goes to the create page. OnPostDelete removes the row directly,
 * and OnGetOrderIndex serves the next order number for a module as JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Common = LordeFen.Core.Common.Common;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TaskMaster
{
	public class UpdateModel : MasterPageModel
	{

		public string ScreenName { get; set; }
		private readonly IOptions<ConnectionStrings> strConnectionString;
		/// <summary>
		/// Returns a new clConn on each read; it is used for loading the record and for the delete.
		/// </summary>
		public clConn clConnObj
		{
			get
			{
				return new clConn(strConnectionString);
			}
		}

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
		/// Bound on post, so the form must send the record's Id back for OnPost to save the right
		/// row.
		/// </summary>
		[BindProperty]
		public int Id { get; set; }


		public TaskMasterCommon _CommonObj
		{
			get
			{
				return new TaskMasterCommon(strConnectionString);
			}
		}

		public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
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
		/// The option lists are loaded first because the permission breakdown below walks
		/// PermissionList.
		/// </summary>
		public async Task OnGet(int Id)
		{
			try
			{
				ddlModule = await _CommonObj.BindModuleDropDown();
				ddlResourceType = await _CommonObj.BindResourceTypeDropDown();
				PermissionList = await _CommonObj.BindPermisionList();

				// A missing or non-positive Id shows "Error On Loading" and leaves the form
				// unfilled.
				if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0)
				{
					// Only @rId is passed to the same procedure the index page searches with.
					DataSet ds = await clConnObj.getDataSetAsync("[sSecurity].[pTaskMasterGet]", CommandType.StoredProcedure,
											clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar, Id));

					if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
					{
						this.Id = LordeFen.Core.Common.Common.CheckNullInt(ds.Tables[0].Rows[0]["Id"]);
						// A module or resource type of zero is shown as -1. The resource-type
						// check compares the raw text with "0".
						if (LordeFen.Core.Common.Common.CheckNullInt(ds.Tables[0].Rows[0]["ModuleId"]) == 0)
							ModuleId = -1;
						else
							ModuleId = LordeFen.Core.Common.Common.CheckNullInt(ds.Tables[0].Rows[0]["ModuleId"]);
						if (ds.Tables[0].Rows[0]["ResourceTypeId"].ToString() == "0")
							ResourceTypeId = -1;
						else
							ResourceTypeId = LordeFen.Core.Common.Common.CheckNullInt(ds.Tables[0].Rows[0]["ResourceTypeId"]);

						Title = LordeFen.Core.Common.Common.CheckNullString(ds.Tables[0].Rows[0]["Title"]);
						OrderIndex = LordeFen.Core.Common.Common.CheckNullString(ds.Tables[0].Rows[0]["OrderIndex"]);
						Permision = LordeFen.Core.Common.Common.CheckNullString(ds.Tables[0].Rows[0]["AvailablePermission"]);
						// bool.Parse accepts only the text "True" or "False". Anything else, such
						// as a DBNull that prints as empty, throws and lands in the catch.
						IsObsolete = bool.Parse(ds.Tables[0].Rows[0]["IsObsolete"].ToString());
						IsClientSpecific = bool.Parse(ds.Tables[0].Rows[0]["IsClientSpecific"].ToString());

						// Splits the stored total into single permission values by walking
						// PermissionList from last to first and keeping each value that still fits
						// under the total. With values 1,2,4,8 in that order and a total of 10: 8
						// is kept (sum 8), 4 would make 12 so it is undone, 2 is kept (sum 10),
						// and 1 would make 11 so it is undone. The result is "8,2".
						int sumnumbers = 0;
						int result = LordeFen.Core.Common.Common.CheckNullInt(Permision);
						string set = "";
						for (int i = PermissionList.Count - 1; i >= 0; i--)
						{
							// Values larger than the total are removed from set. Convert.ToInt16
							// throws for a non-numeric value or one outside the short range, which
							// ends in the catch.
							if (Convert.ToInt16(PermissionList[i].Value) <= result)
							{
								if (sumnumbers <= result)
								{
									sumnumbers = sumnumbers + Convert.ToInt16(PermissionList[i].Value);
									if (sumnumbers <= result)
									{
										set = set + PermissionList[i].Value + ",";
									}
									else
									{
										sumnumbers = sumnumbers - Convert.ToInt16(PermissionList[i].Value);
										// The leading comma lets Replace also match a value at the
										// start of set, and Substring(1) drops that extra comma
										// again.
										set = ("," + set).Replace("," + PermissionList[i].Value + ",", ",").Substring(1);
									}


								}

							}
							else
							{
								set = ("," + set).Replace("," + PermissionList[i].Value + ",", ",").Substring(1);
							}
						}
						// Removes the trailing comma left by the last kept value before the text
						// is converted.
						set = set.TrimEnd(',');
						// The comma list becomes the int array that the checkbox list binds to.
						PermissionId = ControllHelper.GetCheckBoxListFromString(set);
					}
				}
				else
				{
					TempData["ErrorMessage"] = "Error On Loading";
				}
			}
			catch (Exception ex)
			{
				TempData["ErrorMessage"] = "Error On Loading";
				Serilog.Log.Error(ex, ex.Message);
			}
		}
		public async Task<IActionResult> OnPost()
		{
			// Invalid input redisplays the form, so the option lists are reloaded for the view.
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
					// Id comes from the posted form, not from the route.
					int rId = Id;
					string rTitle = LordeFen.Core.Common.Common.CheckNullString(Title);
					string TitleResourceKeyId = null;
					bool rIsObsolete;
					if (IsObsolete)
						rIsObsolete = true;
					else
						rIsObsolete = false;
					int rModuleId = 0;
					if (LordeFen.Core.Common.Common.CheckNullInt(ModuleId) <= 0)
						rModuleId = -1;
					else
						rModuleId = LordeFen.Core.Common.Common.CheckNullInt(ModuleId);
					string rAvailablePermission = LordeFen.Core.Common.Common.CheckNullInt(Permision).ToString();
					string rOrderNumber;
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

					// Status "U" with the existing Id here, where the create page sends "A" and 0.
					string rStatus = "U";

					SaveResult = await _CommonObj.CreateOrUpdateTaskMaster(rId, rTitle, TitleResourceKeyId, rIsObsolete, rModuleId, rAvailablePermission, rOrderNumber, rResourceTypeId, rIsClientSpecific, rStatus);
					if (SaveResult != null)
					{
						if (SaveResult["Id"].ToString() == "1")
						{
							TempData["Message"] = SaveResult["Tempvalue"].ToString();

						}
						// A reported error returns to this record. Otherwise, including success
						// and caught exceptions, the flow ends at the create page.
						if (SaveResult["Id"].ToString() == "2")
						{
							TempData["ErrorMessage"] = SaveResult["Tempvalue"].ToString();
							return RedirectToPage("./Update", "", new { Id = Id });
						}
					}
				}
			}
			catch (Exception ex)
			{
				TempData["ErrorMessage"] = "Error In Updating";
				Serilog.Log.Error(ex, ex.Message);
			}
			return RedirectToPage("./Create");
		}

		/// <summary>
		/// Deletes the task row by Id with a direct DELETE statement. After the statement runs,
		/// "Record Deleted" is shown on the create page, while an exception returns to this record
		/// with an error.
		/// </summary>
		public async Task<IActionResult> OnPostDelete(int Id)
		{
			DataSet ds = new DataSet();
			try
			{
				int TId = LordeFen.Core.Common.Common.CheckNullInt(Id);
				string SQL=string.Empty;
				SQL = "DELETE FROM sSecurity.tTask WHERE Id = @rId";
				DataSet ds1 = await clConnObj.getDataSetAsync(SQL, CommandType.Text, clConnObj.GetSqlParam("@rId", SqlDbType.Int, TId));
				TempData["Message"] = "Record Deleted";
				return RedirectToPage("./Create");
			}
			catch (Exception ex)
			{
				TempData["ErrorMessage"] = "Error In Deleting";
				Serilog.Log.Error(ex, ex.Message);
				return RedirectToPage("./Update", "", new { Id = Id });
			}
		}

		/// <summary>
		/// Works like the create page's handler: it returns the next order number for the module,
		/// or "" for an invalid module or an error.
		/// </summary>
		public async Task<JsonResult> OnGetOrderIndex(int ModuleId)
		{
			OrderIndex = await _CommonObj.LoadOrderIndexByModule(ModuleId);
			return new JsonResult(OrderIndex);
		}

	}
}
