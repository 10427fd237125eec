/*
 * Serves a page for editing the general examination template parameters that belong to a selected
 * test. The constructor resolves the connection options, screen title, create permission,
 * department dropdown and navigation id. GET and plain POST both reload the test dropdown and,
 * when a test is selected, fetch that test's parameter rows for the session organisation into a
 * bindable list. Save copies the posted rows into the data-layer type and sends them in one call.
 * A positive result writes an audit entry and a TempData message, then redirects back to the same
 * test. Errors are logged through Serilog, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;

using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;


using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;

using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using static LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.GeneralTemplateSetup
{
	public class IndexModel : MasterPageModel
	{
		/// <summary>
		/// Holds the options from getconnectionstring(configuration), not the injected options,
		/// which go only to the base class.
		/// </summary>
		private readonly IOptions<ConnectionStrings> strConnectionString;
		private readonly IOptions<AppSettings> appSetting;
		public string ScreenName { get; set; }
		public bool AllowCreate { get; set; }

		[BindProperty]
		public int Test { get; set; }

		[BindProperty]
		public int Id { get; set; }

		[BindProperty]
		public List<SelectListItem> ddlTest { get; set; }

		[BindProperty]
		public List<GeneralTemplateParameterListList> _GeneralTemplateParameter { get; set; }

		public int? hdnNavId { get; private set; }
		public List<SelectListItem> ddlDepatmentGroup { get; set; }
		public IConfiguration Configuration { get; }
		public IStringLocalizer<SharedResources> _localizer { get; set; }

		/// <summary>
		/// Each of these properties builds a new instance on every access, so every call site gets
		/// its own connection helper.
		/// </summary>
		public CommonFunction commonFunction
		{
			get { return new CommonFunction(strConnectionString, Configuration); }
		}
		public clConn clConnObj
		{
			get { return new clConn(strConnectionString); }
		}

		public SecurityDB SecurityServiceClient
		{
			get { return new SecurityDB(strConnectionString); }
		}
		public ExaminationDB ExaminationServiceClient
		{
			get { return new ExaminationDB(strConnectionString, appSetting); }
		}

		public IndexModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString,
					  IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<AppSettings> _appSetting) : base(httpContextAccessor, _strConnectionString)
		{
			// If any step throws, the catch only logs it, so every assignment after the failing
			// step is skipped. For example, _localizer stays null.
			try
			{
				// Must run before SetScreenTitle and the commonFunction call below, because both
				// read this field.
				strConnectionString = getconnectionstring(configuration);
				ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.GeneralTemplateSetup, strConnectionString);
				appSetting = _appSetting;

				Configuration = configuration;

				GetPermission();

				// Waits synchronously on the task through .Result, because constructors cannot
				// await.
				ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
				hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
				Configuration = configuration;
				_localizer = localizer;
			}
			catch (Exception e)
			{
				Serilog.Log.Error(e, e.Message);
			}
		}

		private void GetPermission()
		{
			AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.GeneralTemplateSetup, PermissionType.Create);
		}


		public async Task OnGet(string id)
		{
			try
			{
				// A null id converts to 0, so no rows load. A non-numeric id throws
				// FormatException, which the catch logs, leaving ddlTest unset.
				Test = Convert.ToInt32(id);
				ddlTest = await LoadGeneralExaminationTemplateDetailDropdownList();
				
				if (Test > 0)
				{
					await GetTemplateSetupList();
				}
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
		}


		public async Task<List<SelectListItem>> LoadGeneralExaminationTemplateDetailDropdownList()
		{
			// The query runs with IsObsolete set to false and the session's organisation id as its
			// two parameters.
			string sGetListCommand = Core.Data.Scripts.GetConnectionString().GenericSQL;

			var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(sGetListCommand, CommandType.Text,
					 new SqlParameter[] {
					 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
					 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())

					 });
			var returnList = list.ToList();
			return returnList;
		}

		public async Task<IActionResult> OnPost()
		{
			try
			{
				// Test comes from the posted form through BindProperty. A value of 0 or less
				// yields an empty grid rather than a null one.
				if (Test > 0)
				{
					await GetTemplateSetupList();
				}
				else
				{
					_GeneralTemplateParameter = new List<GeneralTemplateParameterListList>();
				}
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}

			// Runs outside the try on every post, so the dropdown is rebuilt even when loading the
			// rows failed.
			ddlTest = await LoadGeneralExaminationTemplateDetailDropdownList();

			return Page();
		}
		
		private async Task GetTemplateSetupList()
		{
			// A null result falls to the else branch, so the view always receives a list.
			List<GeneralTemplateParameterList> _GeneralTemplateParameter1 = await ExaminationServiceClient.GetGeneralTemplateParameterListTypeListGet(Test, 0, SecuritySession.UserProfile.OrgId);
			if (_GeneralTemplateParameter1 != null)
			{
				// GeneralTemplateParameterTitle receives the same source value as
				// GeneralTemplateParameter.
				_GeneralTemplateParameter = _GeneralTemplateParameter1.Select(m => new GeneralTemplateParameterListList
				{
					Id = m.Id,
					Title = m.Title,
					GeneralTemplateParameterId = m.GeneralTemplateParameterId,
					GeneralTemplateParameter = m.GeneralTemplateParameter,
					IsNormal = m.IsNormal,
					Diagnosis = m.Diagnosis,
					Recommendation = m.Recommendation,
					GeneralTemplateParameterTitle = m.GeneralTemplateParameter
				}).ToList();
			}
			else
			{
				_GeneralTemplateParameter = new List<GeneralTemplateParameterListList>();
			}
		}

		public async Task<IActionResult> OnPostSave()
		{
			try
			{
				var validate = await Validate();
				if (validate)
				{
					List<GeneralTemplateParameterList> list = new List<GeneralTemplateParameterList>();
					long iResult = 0;

					// If no rows were posted and the list is null, this loop throws, and the catch
					// redirects to the index.
					foreach (var item in _GeneralTemplateParameter)
					{
						// Only Id, Title, IsNormal, Diagnosis and Recommendation carry over; the
						// other posted fields are dropped.
						GeneralTemplateParameterList obj = new GeneralTemplateParameterList();
						obj.Id = item.Id;
						obj.Title = item.Title;
						obj.IsNormal = item.IsNormal;
						obj.Diagnosis = item.Diagnosis;
						obj.Recommendation = item.Recommendation;
						list.Add(obj);
					}

					long addResult = await ExaminationServiceClient.CreateGeneralTemplateParameterListTypeListAdd(list, 0);
					iResult = addResult;
					if (iResult > 0)
					{
						await GetDataSave();
						// Redirecting with id makes the follow-up GET reload the rows for the same
						// test.
						return RedirectToPage("./Index", new { id = Test });
					}
					else
					{
						ddlTest = await LoadGeneralExaminationTemplateDetailDropdownList();
					}

					// Reached only when the add call returns 0 or less.
					TempData["ErrorMessage"] = "No Record For Save";
					return RedirectToPage("./Index");
				}
				else
				{
					return RedirectToPage("./Index");
				}
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
				return RedirectToPage("./Index");
			}
		}


		private async Task GetDataSave()
		{
			List<GeneralTemplateParameterList> _GeneralTemplateParameter = await ExaminationServiceClient.GetGeneralTemplateParameterListTypeListGet(Test, 0, SecuritySession.UserProfile.OrgId);
			// TempData keeps this message across the redirect that follows in OnPostSave.
			TempData["Message"] = "Create Successfully";
			// Records a Save action for this screen under the session's organisation, user and
			// session ids.
			await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.GeneralTemplateSetup, "Save", 0, "", 3, 2023);
			ddlTest = await LoadGeneralExaminationTemplateDetailDropdownList();
		}

		private async Task<bool> Validate()
		{
			// A test id of 0 or less fails. The message goes to TempData so it survives the
			// caller's redirect.
			if (Test <= 0)
			{
				ddlTest = await LoadGeneralExaminationTemplateDetailDropdownList();
				TempData["ValidationMessage"] = " Please Select Test Master";
				return false;
			}
			return true;
		}

		// Helper class to define the model structure
		public class GeneralTemplateParameterListList
		{
			public int Id { get; set; }
			public int GeneralTemplateParameterId { get; set; }
			public string GeneralTemplateParameter { get; set; }
			public string GeneralTemplateParameterTitle { get; set; }
			public string Title { get; set; }
			/// <summary>
			/// Neither mapping in this page sets IsObsolete, OrgId or CreatedUserId, so they keep
			/// their defaults unless the form posts them.
			/// </summary>
			public bool IsObsolete { get; set; }
			public bool IsNormal { get; set; }
			public string Diagnosis { get; set; }
			public string Recommendation { get; set; }
			public int OrgId { get; set; }
			public int CreatedUserId { get; set; }
		}
	}
}
