/*
 * Serves the POST endpoints behind a periodic examination freeze screen. Most actions read the raw
 * request body as JSON, pass the deserialized object to a data helper, and reply with a
 * CommonDataOut whose Data is the result serialized with Json.NET and then passed through
 * EncryptAPIData_unicode. The constructor fixes one connection string per request, and each helper
 * property builds a fresh data object from it, so the only state shared between actions is that
 * string and the injected services. Grid actions turn AjaxPostModel paging fields into PageNumber,
 * PageSize, sort and search values, then return an anonymous object with draw and record counts.
 * LoadImport confines the uploaded file to the org's folder with IsInsideFolder, checks every row,
 * and only then builds XML with GetXmlString for database validation and import. Every action
 * catches its exceptions, logs them with Serilog, and answers StatusCode 0 "Please try again", or
 * null for the grid and export actions.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http.Features;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Hubs;
using LordeFen.Web.Pages.Pages.Common;

using Serilog;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Hosting;
using File = System.IO.File;
using LordeFen.Core.Components.AlertBE;

using Microsoft.AspNetCore.Http.HttpResults;

using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System.Data.Common;
using System.IO;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.Http;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using Common = LordeFen.Core.Common;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
	/// <summary>
	/// The class-level attributes apply to every action below. Each action is reached by its method
	/// name under the versioned route, for example api/v1.0/PeriodicFreezeAll/LoadImport. Each one
	/// needs a Bearer-authenticated caller and is also marked with DecryptAPIRequest.
	/// </summary>
	[ApiController]
	[ApiVersion("1.0")]
	[Authorize(AuthenticationSchemes = "Bearer")]

	[DecryptAPIRequest(2, 5, 4)]
	[Route("api/v{version:apiVersion}/[controller]/[action]")]
	public class PeriodicFreezeAllController : ControllerBase
	{
		/// <summary>
		/// Chosen in the constructor from an organisation id. Every data helper property below is
		/// built from this value, so all queries in one request use the same connection string.
		/// </summary>
		private readonly IOptions<ConnectionStrings> strConnectionString;
		private readonly IOptions<AppSettings> options;
		private readonly IWebHostEnvironment Environment;
		/// <summary>
		/// The constructor reads the incoming OrgId header through this accessor, and
		/// LoadExportList hands it on to CommonExportController.
		/// </summary>
		public readonly IHttpContextAccessor _context;
		private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
		/// <summary>
		/// Used only in LoadExportList, where it is passed to CommonExportController.
		/// </summary>
		private readonly Microsoft.AspNetCore.SignalR.IHubContext<ChatHub> hubContext;
		/// <summary>
		/// Used only by LoadSetupGroupDropDownLists, which keys its entry by organisation id.
		/// </summary>
		private readonly ICache Cache;
		/// <summary>
		/// ASP.NET Core creates a controller for each request by default, so this connection choice
		/// is made afresh for every call.
		/// </summary>
		public PeriodicFreezeAllController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, Microsoft.AspNetCore.Hosting.IWebHostEnvironment webHostEnvironment, Microsoft.AspNetCore.Http.IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration configuration, ICache cache, Microsoft.AspNetCore.SignalR.IHubContext<ChatHub> _hubContext)
		{
			_context = context;
			_Configuration = configuration;
			Cache = cache;
			// The OrgId header is used only when it is non-empty and no session profile exists.
			// Otherwise the session profile's OrgId wins, even if a header is also sent. For
			// example, header "12" with no profile selects the connection string for org 12. A
			// header that is not a whole number makes int.Parse throw here, before any action
			// runs. A request with neither header nor profile reaches the else branch with no
			// profile to read, so callers must supply one of the two.
			if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
				strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
			else
				strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
			this.options = options;
			Environment = webHostEnvironment;
			hubContext = _hubContext;
		}
		/// <summary>
		/// Each read of this property, as of the other helper properties below, constructs a new
		/// object. LoadImport, for example, gets one ExaminationDB for validation and a separate
		/// one for the import, so helpers cannot carry state from one call to the next.
		/// </summary>
		public ExaminationDB _examinationDB { get { return new ExaminationDB(strConnectionString, options); } }
		public AppointmentSchedulingDB _appointmentSchedulingDB { get { return new AppointmentSchedulingDB(strConnectionString); } }
		public SMSPredefineDB _SMSPredefineDB { get { return new SMSPredefineDB(strConnectionString); } }
		public AlertNotification _AlertNotification { get { return new AlertNotification(strConnectionString, _Configuration, options); } }
		public PeriodicFreezeAllDB _PeriodicFreezeAllDB { get { return new PeriodicFreezeAllDB(strConnectionString, options, _Configuration); } }

		/// <summary>
		/// LoadImport reads this property three times per spreadsheet row: once for the query and
		/// once for each parameter. Each read yields a new clConn built from the same connection
		/// string.
		/// </summary>
		clConn clConnObj { get { return new clConn(strConnectionString); } }

		/// <summary>
		/// Built the same way as _commonFunctionObj below; LoadDropDownsBussiness reads the latter.
		/// </summary>
		public CommonFunction _CommonFunction { get { return new CommonFunction(strConnectionString, _Configuration); } }
		/// <summary>
		/// Supplies the sector-dependent list for ddlSectorChanged.
		/// </summary>
		private LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.FreezeEmployeeListDB freezeEmployeeListService { get { return new FreezeEmployeeListDB(strConnectionString, options); } }

		public CommonFunction _commonFunctionObj { get { return new CommonFunction(strConnectionString, _Configuration); } }

		[HttpPost]

		public async Task<CommonDataOut> LoadSetupGroupDropDownLists()
		{
			try
			{
				// The key joins the session OrgId with the action name, so org 7 uses
				// "7_LoadSetupGroupDropDownLists" and all users of that org read the same entry.
				// GetOrAddAsync calls the lambda that queries _PeriodicFreezeAllDB to fill that
				// entry. A session profile is required here, since OrgId is read without any
				// header fallback.
				var resListForCode = await Cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_LoadSetupGroupDropDownLists", async () =>
				{
					var res = await _PeriodicFreezeAllDB.LoadSetupGroupDropDownLists();
					return res;
				});
				var objResult = resListForCode;
				// On success, Data is filled even for an empty list, so the client always gets an
				// encrypted JSON array here. StatusCode 1 means at least one item and 0 means
				// none.
				return new CommonDataOut
				{
					Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)),
					StatusCode = objResult.Count > 0 ? 1 : 0,
					StatusMessage = objResult.Count > 0 ? "Success" : "No record found!!!"
				};
			}
			catch (Exception ex)
			{
				// Any failure, including a missing session profile, is logged and answered by the
				// generic reply below.
				Log.Error(ex, ex.Message);
			}
			// Reached only after an exception has been logged.
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};
		}
		[HttpPost]
		public async Task<CommonDataOut> LoadDropDownsBussiness()
		{
			try
			{
				// Each Value/Text pair from the shared lookup is reshaped into the Id/Title form
				// that ddlSectorChanged also returns, so the client can bind both lists the same
				// way.
				List<CommonIDTitle<string, string>> objListItem = new List<CommonIDTitle<string, string>>();
				CommonIDTitle<string, string> objItem = new CommonIDTitle<string, string>();
				var data = await _commonFunctionObj.LoadDropDownsBussiness();
				var v_consultationlist = data;
				foreach (var item in v_consultationlist)
				{
					objItem = new CommonIDTitle<string, string>();
					objItem.Id = item.Value;
					objItem.Title = item.Text;
					objListItem.Add(objItem);
				}												
				
				// Unlike LoadSetupGroupDropDownLists, Data stays null when the list is empty, so
				// the client has to test StatusCode before decrypting.
				return new CommonDataOut
				{
					Data = objListItem.Count > 0 ? Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objListItem)) : null,					
					StatusCode = objListItem.Count > 0 ? 1 : 0,
					StatusMessage = objListItem.Count > 0 ? "Success" : "No record found!!!"
				};
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};
		}

		[HttpPost]
		public async Task<CommonDataOut> ddlSectorChanged()
		{
			try
			{
				// The body is a bare JSON number rather than an object, for example 5 selects
				// sector 5. A body that Json.NET cannot read as an int throws and ends in the
				// generic failure reply.
				int intSectorId = 0;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				intSectorId = JsonConvert.DeserializeObject<int>(json.ToString());
				var consultationlist = await freezeEmployeeListService.ddlSector_SelectedIndexChanged(intSectorId);
				var v_consultationlist = consultationlist;
				// Uses the same Value/Text to Id/Title mapping as LoadDropDownsBussiness, but here
				// Data is sent even when the list is empty.
				List<CommonIDTitle<string, string>> objListItem = new List<CommonIDTitle<string, string>>();
				CommonIDTitle<string, string> objItem = new CommonIDTitle<string, string>();
				foreach (var item in v_consultationlist)
				{
					objItem = new CommonIDTitle<string, string>();
					objItem.Id = item.Value;
					objItem.Title = item.Text;
					objListItem.Add(objItem);
				}
				return new CommonDataOut
				{
					Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objListItem)),
					StatusCode = objListItem.Count > 0 ? 1 : 0,
					StatusMessage = objListItem.Count > 0 ? "Success" : "No record found!!!"
				};
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};
		}

		[HttpPost]
		public async Task<CommonDataOut> LoadStatusDropDownList()
		{
			try
			{
				// Nothing is cached here, unlike the setup group list, so each call queries the
				// database; Data is sent even when the list is empty.
				var resList = await _PeriodicFreezeAllDB.LoadStatusDropDownList();
				var objResult = resList;
				return new CommonDataOut
				{
					Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult)),
					StatusCode = objResult.Count > 0 ? 1 : 0,
					StatusMessage = objResult.Count > 0 ? "Success" : "No record found!!!"
				};

			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};
		}

		[HttpPost]
		public async Task<CommonDataOut> PeriodicFreezeEmployeeRemove()
		{
			// StatusCode reports three outcomes. 1 means the employee was removed, -1 means the
			// employee is referenced elsewhere, and 0 means either the removal failed or the
			// examination has already started.
			CommonDataOut oCommonDataOutDelete = new CommonDataOut();
			try
			{
				Dictionary<string, string> jsonData;
				using StreamReader sr = new StreamReader(Request.Body);
				var data = await sr.ReadToEndAsync();
				var json = data;
				jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(json.ToString());
				// The body is a string-to-string map, and SetupId, EmployeeId and StatusId must
				// all be present and numeric. Otherwise the lookup or the conversion throws and
				// the caller gets "Please try again".
				int SetupId = Convert.ToInt32(jsonData["SetupId"]);
				long EmployeeId = Convert.ToInt64(jsonData["EmployeeId"]);
				int StatusId = Convert.ToInt32(jsonData["StatusId"]);
				// The reference check takes XML in batch form, here with a single Data element.
				// SetupId 3 and EmployeeId 42 give <Datas><Data SetupId='3'
				// ParticipantSourceId='42' /></Datas>. Both values pass through numeric conversion
				// first, so only digits and a sign reach the string.
				string strXML = "<Datas><Data SetupId='" + SetupId.ToString() + "' ParticipantSourceId='" + EmployeeId.ToString() + "' /></Datas>";
				int result = 0;
				// Only StatusId 0 can be removed, and the status is taken from the request body.
				// Any other value returns the examination-started message without touching the
				// database.
				if (StatusId == 0)//Check status = Not Started
				{

					var dsReference = await _examinationDB.CheckReference(strXML);
					// Any row in the first table of the reference result blocks deletion and leads
					// to StatusCode -1.
					if (dsReference.Tables[0].Rows.Count == 0)//No Reference : Can Delete
					{
						var objResult = await _examinationDB.PeriodicFreezeEmployeeRemove(SetupId, EmployeeId);
						result = objResult;
						// A positive result from the removal is returned, encrypted, as Data; zero
						// or less is reported as a deletion error.
						if (result > 0)
						{
							oCommonDataOutDelete.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
							oCommonDataOutDelete.StatusCode = 1;
							oCommonDataOutDelete.StatusMessage = "Employee Deleted From the List";
							return oCommonDataOutDelete;
						}
						else
						{
							oCommonDataOutDelete.StatusCode = 0;
							oCommonDataOutDelete.StatusMessage = "Error Occur on Deletion";
							return oCommonDataOutDelete;
						}
					}
					oCommonDataOutDelete.StatusCode = -1;
					oCommonDataOutDelete.StatusMessage = "Referral record Cannot be Deleted";
					return oCommonDataOutDelete;

				}
				else
				{
					oCommonDataOutDelete.StatusCode = 0;
					oCommonDataOutDelete.StatusMessage = "Employee can not deleted due to Examination start";
					return oCommonDataOutDelete;
				}

			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};
		}


		[HttpPost]
		public async Task<object> LoadSearchList()
		{
			CommonDataOut oCommonDataOut = new CommonDataOut();
			try
			{
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				// Without AjaxPostModel, the Examination from the body is passed on as sent and
				// the reply carries only the encrypted data.
				examination = JsonConvert.DeserializeObject<Examination>(json.ToString());
				if (examination.AjaxPostModel != null)
				{

					// Only the first sort entry counts. order must hold at least one item, and its
					// column index must fall inside columns; otherwise indexing throws and the
					// action returns null.
					var sortColumnDir = examination.AjaxPostModel.order[0].dir;
					var sortColumnName = examination.AjaxPostModel.columns[examination.AjaxPostModel.order[0].column].name;
					// SortColumnName is set only when both the direction and the column name are
					// present. IsAscendingOrder is switched on only for exactly "asc", so "desc",
					// other text or a missing direction keep whatever value came from the body.
					if (!(sortColumnDir is null) && !(sortColumnName is null))
					{
						examination.SortColumnName = Convert.ToString(sortColumnName);

					}
					if (sortColumnDir == "asc")
						examination.IsAscendingOrder = true;
					examination.PageSize = Convert.ToInt32(examination.AjaxPostModel.length);
					if (examination.AjaxPostModel.start == 0)
					{
						examination.PageNumber = 1;
					}
					else
					{
						// Converts the row offset into a 1-based page: start 20 with length 10
						// gives 20 / 10 + 1 = 3. Start 0 is handled above, so the first page never
						// depends on the division.
						examination.PageNumber = Convert.ToInt32(examination.AjaxPostModel.start / examination.AjaxPostModel.length + 1);
					}

					// The search object must be present in the request, since its value is read
					// without a null check.
					examination.GlobalSearch = examination.AjaxPostModel.search.value;

				}
				// The result is a set of groups keyed by string, and the total row count travels
				// on the first item of group "1".
				var res = await _PeriodicFreezeAllDB.LoadSearchList(examination);
				var glist = res;
				// When group "1" is null the total is 0. Otherwise the first item's RecordCount
				// fills both recordsTotal and recordsFiltered, so the grid shows no separate
				// filtered count.
				var totalresultRaws = glist["1"] != null ? glist["1"][0].RecordCount : 0;
				// draw is echoed back unchanged so the client can match this reply to the request
				// that produced it.
				if (examination.AjaxPostModel != null)
					return new
					{
						draw = examination.AjaxPostModel.draw
					   ,
						recordsTotal = totalresultRaws
					   ,
						recordsFiltered = totalresultRaws
					   ,
						data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(glist))

					};
				else
					return new
					{
						data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(glist))
					};
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			// On failure the grid actions answer null rather than a CommonDataOut.
			return null;
		}

		/// <summary>
		/// Uses the same paging translation and reply shape as LoadSearchList, but sends the query
		/// to LoadHistorySearchList.
		/// </summary>
		[HttpPost]
		public async Task<object> LoadHistorySearchList()
		{
			CommonDataOut oCommonDataOut = new CommonDataOut();
			try
			{
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<Examination>(json.ToString());
				if (examination.AjaxPostModel != null)
				{

					// As in LoadSearchList, only the first order entry is read, and its column
					// index must point into columns.
					var sortColumnDir = examination.AjaxPostModel.order[0].dir;
					var sortColumnName = examination.AjaxPostModel.columns[examination.AjaxPostModel.order[0].column].name;
					if (!(sortColumnDir is null) && !(sortColumnName is null))
					{
						examination.SortColumnName = Convert.ToString(sortColumnName);

					}
					if (sortColumnDir == "asc")
						examination.IsAscendingOrder = true;
					examination.PageSize = Convert.ToInt32(examination.AjaxPostModel.length);
					if (examination.AjaxPostModel.start == 0)
					{
						examination.PageNumber = 1;
					}
					else
					{
						// For example, start 30 with length 15 gives 30 / 15 + 1 = page 3.
						examination.PageNumber = Convert.ToInt32(examination.AjaxPostModel.start / examination.AjaxPostModel.length + 1);
					}

					examination.GlobalSearch = examination.AjaxPostModel.search.value;

				}
				var res = await _PeriodicFreezeAllDB.LoadHistorySearchList(examination);
				var glist = res;
				// The total is the RecordCount of the first item in group "1", or 0 when that
				// group is null.
				var totalresultRaws = glist["1"] != null ? glist["1"][0].RecordCount : 0;
				if (examination.AjaxPostModel != null)
					return new
					{
						draw = examination.AjaxPostModel.draw
					   ,
						recordsTotal = totalresultRaws
					   ,
						recordsFiltered = totalresultRaws
					   ,
						data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(glist))

					};
				else
					return new
					{
						data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(glist))
					};
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return null;
		}
		/// <summary>
		/// Fills the same paging fields as the grid actions, then hands the Examination to
		/// CommonExportController instead of querying directly. The reply carries only the
		/// encrypted Id of what InitiateExcelExportAsync returns.
		/// </summary>
		[HttpPost]
		public async Task<object> LoadExportList()
		{
			CommonDataOut oCommonDataOut = new CommonDataOut();
			try
			{
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<Examination>(json.ToString());
				if (examination.AjaxPostModel != null)
				{

					var sortColumnDir = examination.AjaxPostModel.order[0].dir;
					var sortColumnName = examination.AjaxPostModel.columns[examination.AjaxPostModel.order[0].column].name;
					if (!(sortColumnDir is null) && !(sortColumnName is null))
					{
						examination.SortColumnName = Convert.ToString(sortColumnName);

					}
					if (sortColumnDir == "asc")
						examination.IsAscendingOrder = true;
					examination.PageSize = Convert.ToInt32(examination.AjaxPostModel.length);
					if (examination.AjaxPostModel.start == 0)
					{
						examination.PageNumber = 1;
					}
					else
					{
						// For example, start 40 with length 20 gives page 3. PageSize and
						// PageNumber travel to the export with the rest of the Examination.
						examination.PageNumber = Convert.ToInt32(examination.AjaxPostModel.start / examination.AjaxPostModel.length + 1);
					}

					examination.GlobalSearch = examination.AjaxPostModel.search.value;
				}
				// The export controller is built here from this controller's connection string,
				// options, hub context, configuration and accessor, so it works against the same
				// connection as the rest of the request.
				var objExportExcel = new CommonExportController(strConnectionString, options, hubContext, _Configuration, _context);
				// The org passed here is examination.OrgId from the body, not the session's. 20440
				// and "Export" are passed through as given.
				var glist = objExportExcel.InitiateExcelExportAsync(examination, examination.OrgId, 20440, "Export");
				return new
				{
					data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(glist.Id))
				};
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return null;
		}

		[HttpPost]
		public async Task<CommonDataOut> LoadSaveNotDoneRemark()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<Examination>(json.ToString());
				// Stores NotDoneRemark against SetupEmployeeId from the body.
				var res = await _PeriodicFreezeAllDB.LoadSaveNotDoneRemark(examination.SetupEmployeeId, examination.NotDoneRemark);

				// The helper's result is not inspected, so StatusCode 1 here means only that no
				// exception was thrown.
				oCommonDataOutInsertorUpdate.StatusCode = 1;
				oCommonDataOutInsertorUpdate.StatusMessage = "Success";
				return oCommonDataOutInsertorUpdate;
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};

		}
		[HttpPost]
		public async Task<CommonDataOut> LoadSaveAssignDoctor()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<Examination>(json.ToString());

				// Passes the whole Examination from the body to the helper. As with the remark
				// save, success is reported whenever the call returns without throwing.
				await _PeriodicFreezeAllDB.LoadSaveAssignDoctor(examination);

				oCommonDataOutInsertorUpdate.StatusCode = 1;
				oCommonDataOutInsertorUpdate.StatusMessage = "Success";
				return oCommonDataOutInsertorUpdate;
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};

		}

		[HttpPost]
		public async Task<CommonDataOut> LoadGetRemark()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<Examination>(json.ToString());
				// Looks up by SetupEmployeeId. Success needs a non-null DataSet whose first table
				// has rows, and then the whole DataSet, every table included, is serialized.
				var objResult = await _PeriodicFreezeAllDB.LoadGetRemark(examination.SetupEmployeeId);
				var ds = objResult;
				if (ds != null && ds.Tables[0].Rows.Count > 0)
				{
					oCommonDataOutInsertorUpdate.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
					oCommonDataOutInsertorUpdate.StatusCode = 1;
					oCommonDataOutInsertorUpdate.StatusMessage = "Success";
					return oCommonDataOutInsertorUpdate;
				}


				oCommonDataOutInsertorUpdate.StatusCode = 0;
				oCommonDataOutInsertorUpdate.StatusMessage = "No record found!!!";
				return oCommonDataOutInsertorUpdate;



			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};


		}

		[HttpPost]
		public async Task<CommonDataOut> LoadSettings()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<Examination>(json.ToString());
				// Keyed by EmployeeId rather than SetupEmployeeId; the reply follows the same rule
				// as LoadGetRemark.
				var objResult = await _PeriodicFreezeAllDB.LoadSettings(examination.EmployeeId);
				var ds = objResult;
				if (ds != null && ds.Tables[0].Rows.Count > 0)
				{
					oCommonDataOutInsertorUpdate.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
					oCommonDataOutInsertorUpdate.StatusCode = 1;
					oCommonDataOutInsertorUpdate.StatusMessage = "Success";
					return oCommonDataOutInsertorUpdate;
				}


				oCommonDataOutInsertorUpdate.StatusCode = 0;
				oCommonDataOutInsertorUpdate.StatusMessage = "No record found!!!";
				return oCommonDataOutInsertorUpdate;

			}

			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};



		}

		/// <summary>
		/// Imports an uploaded spreadsheet of employees into a round, in stages. It checks the
		/// round, confines and finds the file, validates the layout, checks each row against the
		/// database and the date format, then builds XML and lets the database validate and import
		/// it. Each rejection returns StatusCode -1 with a message.
		/// </summary>
		[HttpPost]
		public async Task<CommonDataOut> LoadImport()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{

				Dictionary<string, string> jsonData;

				using StreamReader sr = new StreamReader(Request.Body);
				var data = await sr.ReadToEndAsync();
				var json = data;
				jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
				// DDLRoundId is the setup id that the import targets, and 0 or a negative number
				// stops at "Please select Round". A missing key or non-numeric text throws and
				// gives the generic reply.
				int DDLRoundId = Convert.ToInt32(jsonData["DDLRoundId"].ToString());

				if (DDLRoundId < 1)
				{
					oCommonDataOutInsertorUpdate.StatusCode = -1;
					oCommonDataOutInsertorUpdate.StatusMessage = "Please select Round";
					return oCommonDataOutInsertorUpdate;

				}

				string strres = "";
				string strXML = string.Empty;
				string fileName = jsonData["FileName"].ToString();
				// The folder is WebRootPath/Content/<OrgId>, and OrgId from the body goes through
				// int conversion, so only a number forms the folder name. OrgId 7 with FileName
				// "a.xls" gives <webroot>/Content/7/a.xls.
				string importFolder = Environment.WebRootPath + "/Content/" + Convert.ToInt32(jsonData["OrgId"]).ToString();
				string FileNameFolder = importFolder + "/" + fileName;

				// IsInsideFolder rejects a FileName that resolves outside that folder, such as
				// "../8/a.xls". The existence test rejects a file that is not there. Both cases
				// give the same upload prompt.
				if (!IsInsideFolder(importFolder, FileNameFolder) || !System.IO.File.Exists(FileNameFolder))
				{
					oCommonDataOutInsertorUpdate.StatusCode = -1;
					oCommonDataOutInsertorUpdate.StatusMessage = "Please upload EmployeeFreeze.xls file";
					return oCommonDataOutInsertorUpdate;
				}

				if (FileNameFolder != null)
				{
					string validFormat = "";
					Dictionary<string, string> hstRetunVailidation = new Dictionary<string, string>();
					DataTable table = new DataTable();
					DataTable dtStore = new DataTable();
					//For XLS
					var dtExcelData = ExportToExcelCommon.ReadExcelDataSet(FileNameFolder);
					var StrXml = string.Empty;
					if (dtExcelData != null && dtExcelData.Tables.Count > 0 && dtExcelData.Tables[0].Rows.Count > 0)
					{
						//check valid format file or not.
						validFormat = "";
						// ValidateImportFile reports problems as text, so any non-empty result
						// means the sheet's layout is rejected.
						validFormat = validFormat + ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
						if (!string.IsNullOrEmpty(validFormat))
						{
							oCommonDataOutInsertorUpdate.StatusCode = -1;
							oCommonDataOutInsertorUpdate.StatusMessage = "Please check uploaded file";
							return oCommonDataOutInsertorUpdate;
						}
						//Check format validation
						if (string.IsNullOrEmpty(validFormat))
						{
							// The three columns are checked by name, but GetXmlString reads them
							// by position. The sheet must therefore also keep them in the order
							// EmployeeCode, TargetGroupName, PlannedExaminationDate.
							if (dtExcelData.Tables[0].Columns.Contains("EmployeeCode") && dtExcelData.Tables[0].Columns.Contains("TargetGroupName") && dtExcelData.Tables[0].Columns.Contains("PlannedExaminationDate"))
							{
								// The uploaded file is deleted before the row checks, so a sheet
								// rejected below has to be uploaded again.
								System.IO.File.Delete(FileNameFolder);
								for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
								{
									// One stored procedure call per row checks the employee code
									// against the chosen round, and a scalar of 1 flags that row.
									// The code is sent as a VarChar of size 300 and the round as
									// an Int.
									var chk_result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagEmployeesBySetupGroupByCodeN]"
									, CommandType.StoredProcedure
									, new SqlParameter[]
									{
						clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, 300,dtExcelData.Tables[0].Rows[i]["EmployeeCode"].ToString()),
						clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int,DDLRoundId.ToString())
									}
								   );
									var ds_chk_LocationCode = chk_result;
									if (int.Parse(ds_chk_LocationCode.ToString()) == 1)
									{
										strres = strres + "<li> Employee Setup is already done in same setupgroup, invalid line no is " + (i + 2) + " !</li><br />";
									}
									string dt = dtExcelData.Tables[0].Rows[i]["PlannedExaminationDate"].ToString();
									DateTime result;
									// Only the exact dd/MM/yyyy pattern under the invariant
									// culture is accepted: a two-digit day and month and a
									// four-digit year. A day written without its leading zero
									// fails.
									var dateres = DateTime.TryParseExact(dt, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result);

									if (!dateres)
									{
										strres = strres + "<li> PlannedExaminationDate is not proper, on line " + (i + 2) + " !</li><br />";
									}


								}
								// Problems from both row checks are collected across all rows and
								// returned together as <li> fragments, so the user sees every bad
								// line in one reply.
								if (!string.IsNullOrEmpty(strres))
								{
									return new CommonDataOut
									{
										StatusCode = -1,
										StatusMessage = "Please Check Following PlannedExaminationDate" + strres
									};
								}
								// Reached only when every row passed both checks, so the
								// ParseExact inside GetXmlString meets only valid dates.
								strXML = GetXmlString(dtExcelData.Tables[0]);
							}
							else
							{
								oCommonDataOutInsertorUpdate.StatusCode = -1;
								oCommonDataOutInsertorUpdate.StatusMessage = "Please check uploaded file";
								return oCommonDataOutInsertorUpdate;
							}
						}
					}
				}

				// The database has the final say on duplicates: ValidateImportEmployeePeriodic
				// runs on the same org, XML and round before ImportPeriodicList.
				if (string.IsNullOrEmpty(strres))
				{

					string AlreadyExistEmployee = string.Empty;
					// The validation text picks the outcome. Empty text means the data is imported
					// and success is reported. The exact text "Suceessfully import" also imports,
					// with that text appended to the message. Any other text is returned as the
					// message with StatusCode 1, and nothing is imported.
					AlreadyExistEmployee = await _examinationDB.ValidateImportEmployeePeriodic(SecuritySession.UserProfile.OrgId, strXML, DDLRoundId);
					if (string.IsNullOrEmpty(AlreadyExistEmployee))//No duplicate Records, then import else return AlreadyExistIdList
					{
						// OrgId and StoreLocationId here come from the session profile, while the
						// upload folder was built from the OrgId in the body.
						await _examinationDB.ImportPeriodicList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, strXML, DDLRoundId);
						return new CommonDataOut
						{
							StatusCode = 1,
							StatusMessage = "Employee data Successfully imported into system"
						};
					}

					else if (AlreadyExistEmployee == "Suceessfully import")
					{
						await _examinationDB.ImportPeriodicList(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, strXML, DDLRoundId);
						return new CommonDataOut
						{
							StatusCode = 1,
							StatusMessage = "Employee Code already exists - " + AlreadyExistEmployee
						};
					}
					else
					{
						return new CommonDataOut
						{
							StatusCode = 1,
							StatusMessage = AlreadyExistEmployee
						};
					}
				}
				// Returns the collected row messages with StatusCode -1 when strres is not empty.
				oCommonDataOutInsertorUpdate.StatusCode = -1;
				oCommonDataOutInsertorUpdate.StatusMessage = "Please Check Following Appointment Date" + strres;
				return oCommonDataOutInsertorUpdate;

			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};

		}
		/// <summary>
		/// Resolves both paths to absolute form and trims trailing separators from the folder. The
		/// path must then begin with the folder plus a separator, ignoring case. With folder
		/// /w/Content/7, the path /w/Content/7/../8/a.xls resolves to /w/Content/8/a.xls and fails.
		/// /w/Content/70/a.xls also fails, because a separator must follow 7. Either a backslash or
		/// the platform separator is accepted after the folder.
		/// </summary>
		private static bool IsInsideFolder(string folder, string path)
		{
			string fullFolder = Path.GetFullPath(folder).TrimEnd('\\', Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(fullFolder + "\\", StringComparison.OrdinalIgnoreCase)
				|| fullPath.StartsWith(fullFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Builds the XML used for both import validation and import: a Table element holding one
		/// ImportEmployeeFreeze element per row, reading columns by position 0, 1 and 2. A row E1,
		/// G1 becomes an element with EmployeeCode = 'E1' and CriteriaGroupName = 'G1', and its
		/// date becomes AppointmentDate in yyyy-MM-dd form. A session profile must exist, because
		/// UserId is read first.
		/// </summary>
		string GetXmlString(DataTable dt)
		{
			string UserId = SecuritySession.UserProfile.UserId.ToString();
			StringBuilder strFilter = new StringBuilder();
			int i = 1;
			string document = "ImportEmployeeFreeze";
			strFilter.Append("<Table>\r\n");
			if (dt != null)
			{
				foreach (DataRow dr in dt.Rows)
				{

					strFilter.Append("<" + document + " ");
					// SecurityElement.Escape turns characters such as a quote or < into entities,
					// so a code containing a quote cannot end the attribute early. A blank cell
					// becomes an empty value.
					strFilter.Append("EmployeeCode = '" + System.Security.SecurityElement.Escape(dr[0]?.ToString()) + "' ");
					strFilter.Append("CriteriaGroupName = '" + System.Security.SecurityElement.Escape(dr[1]?.ToString()) + "' ");
					// ParseExact throws on anything but dd/MM/yyyy, and LoadImport checks every
					// row's date before calling this.
					strFilter.Append("AppointmentDate = '" + DateTime.ParseExact(dr[2].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") + "' ");
					strFilter.Append("/>\r\n");
					i++;
				}
			}
			strFilter.Append("</Table>");
			return (strFilter.ToString());
		}

		[HttpPost]
		public async Task<CommonDataOut> LoadExport()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<Examination>(json);
				// Passes the deserialized Examination straight through. Success needs rows in the
				// first table, and then the whole DataSet is sent.
				var objResult = await _PeriodicFreezeAllDB.LoadExport(examination);
				var dsExport = objResult;
				if (dsExport != null && dsExport.Tables[0].Rows.Count > 0)
				{
					oCommonDataOutInsertorUpdate.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsExport));
					oCommonDataOutInsertorUpdate.StatusCode = 1;
					oCommonDataOutInsertorUpdate.StatusMessage = "Success";
					return oCommonDataOutInsertorUpdate;
				}


				oCommonDataOutInsertorUpdate.StatusCode = 0;
				oCommonDataOutInsertorUpdate.StatusMessage = "No record found!!!";
				return oCommonDataOutInsertorUpdate;



			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};


		}

		[HttpPost]
		public async Task<CommonDataOut> MailRadioButtonChanged()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				PeriodicFreeze examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				// This body is a PeriodicFreeze rather than an Examination, and the reply follows
				// the same rule as LoadExport.
				examination = JsonConvert.DeserializeObject<PeriodicFreeze>(json);
				var objResult = await _PeriodicFreezeAllDB.MailRadioButtonChanged(examination);
				var ds = objResult;
				if (ds != null && ds.Tables[0].Rows.Count > 0)
				{
					oCommonDataOutInsertorUpdate.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
					oCommonDataOutInsertorUpdate.StatusCode = 1;
					oCommonDataOutInsertorUpdate.StatusMessage = "Success";
					return oCommonDataOutInsertorUpdate;
				}


				oCommonDataOutInsertorUpdate.StatusCode = 0;
				oCommonDataOutInsertorUpdate.StatusMessage = "No record found!!!";
				return oCommonDataOutInsertorUpdate;


			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};


		}
		[HttpPost]
		public async Task<CommonDataOut> LoadCountEmployee()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<Examination>(json);
				// The counts come from ExaminationDB rather than the freeze helper, and success
				// needs a non-null result holding at least one item.
				var objResult = await _examinationDB.GetPeriodicFreezeAnalyticsCountGet(examination);
				var ds = objResult;
				if (ds != null && ds.Count > 0)
				{
					oCommonDataOutInsertorUpdate.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
					oCommonDataOutInsertorUpdate.StatusCode = 1;
					oCommonDataOutInsertorUpdate.StatusMessage = "Success";
					return oCommonDataOutInsertorUpdate;
				}
				oCommonDataOutInsertorUpdate.StatusCode = 0;
				oCommonDataOutInsertorUpdate.StatusMessage = "No record found!!!";
				return oCommonDataOutInsertorUpdate;

			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};


		}
		[HttpPost]
		public async Task<CommonDataOut> LoadCodeChanged()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				DataSet ds = new DataSet();
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<Examination>(json);
				// The request object is replaced by the lookup result, so the reply carries the
				// record found by code; a null result means no match.
				examination = await _examinationDB.GetExaminationlistUsingCode(examination);
				if (examination != null)
				{
					oCommonDataOutInsertorUpdate.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examination));
					oCommonDataOutInsertorUpdate.StatusCode = 1;
					oCommonDataOutInsertorUpdate.StatusMessage = "Success";
					return oCommonDataOutInsertorUpdate;
				}
				oCommonDataOutInsertorUpdate.StatusCode = 0;
				oCommonDataOutInsertorUpdate.StatusMessage = "No record found!!!";
				return oCommonDataOutInsertorUpdate;

			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};



		}
		[HttpPost]
		public async Task<CommonDataOut> LoadSendAlertCheckBoxChanged()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				Dictionary<string, string> jsonData;
				using StreamReader sr = new StreamReader(Request.Body);
				var data = await sr.ReadToEndAsync();
				var json = data;
				jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
				// The body is a string map whose MailRdtValue must be numeric. Success needs only
				// at least one table, so a DataSet with empty tables still returns StatusCode 1.
				var objResult = await _PeriodicFreezeAllDB.LoadEmailData(Convert.ToInt32(jsonData["MailRdtValue"]));
				var ds = objResult;
				if (ds != null && ds.Tables.Count > 0)
				{
					oCommonDataOutInsertorUpdate.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
					oCommonDataOutInsertorUpdate.StatusCode = 1;
					oCommonDataOutInsertorUpdate.StatusMessage = "Success";
					return oCommonDataOutInsertorUpdate;
				}
				oCommonDataOutInsertorUpdate.StatusCode = 0;
				oCommonDataOutInsertorUpdate.StatusMessage = "No record found!!!";
				return oCommonDataOutInsertorUpdate;
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};

		}

		[HttpPost]
		public async Task<CommonDataOut> LoadDeleteAllButtonClicked()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				List<Examination> examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<List<Examination>>(json);
				var objResult = await _PeriodicFreezeAllDB.DeleteAllButtonClicked(examination);
				var getResult = objResult;
				// The helper answers with a map from status code to message. The loop overwrites
				// the reply on each entry, so the last entry enumerated decides the result, and
				// each key must parse as an int. A single entry keyed "1" gives StatusCode 1 with
				// that entry's text.
				if (getResult != null && getResult.Count > 0)
				{

					foreach (var item in getResult)
					{
						oCommonDataOutInsertorUpdate.StatusCode = Convert.ToInt32(item.Key);
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
					}
					return oCommonDataOutInsertorUpdate;
				}


				oCommonDataOutInsertorUpdate.StatusCode = 0;
				oCommonDataOutInsertorUpdate.StatusMessage = "No record found!!!";
				return oCommonDataOutInsertorUpdate;



			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};

		}

		[HttpPost]
		public async Task<CommonDataOut> LoadSendAlert()
		{

			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();

			try
			{
				SMSPredefine SMSPredefineData;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				SMSPredefineData = JsonConvert.DeserializeObject<SMSPredefine>(json);
				// GetAppointmentList selects the appointments to alert. A null result or one with
				// no tables is answered with the prompt to check at least one record.
				var ds = await _SMSPredefineDB.GetAppointmentList(SMSPredefineData);
				if (ds != null && ds.Tables.Count > 0)
				{
					StatusInfo objSMS = new StatusInfo();
					StatusInfo objEmail = new StatusInfo();
					if (SMSPredefineData.IsSMSSend)
					{
						// Both channels send the "Appointment" event with 4 and the session user.
						// OrgId goes through Convert.ToInt16, so it must not exceed 32767, or the
						// conversion throws and the generic reply is sent.
						objSMS = await _AlertNotification.SendSMS(ds, "Appointment", 4, Convert.ToInt16(SecuritySession.UserProfile.OrgId.ToString()), SecuritySession.UserProfile.UserId);
					}
					if (SMSPredefineData.IsEmailSend)
					{
						objEmail = await _AlertNotification.SendEmail(ds, "Appointment", 4, Convert.ToInt16(SecuritySession.UserProfile.OrgId.ToString()), SecuritySession.UserProfile.UserId);
					}
					// Failures are checked in order, SMS first and then email, and each only when
					// that channel was requested, so a channel that was never asked for cannot
					// fail the call. An SMS failure returns before any email failure is reported.
					if (objSMS.StatusId == 0 && SMSPredefineData.IsSMSSend == true)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 0;
						oCommonDataOutInsertorUpdate.StatusMessage = "Error in SMS sending -" + objSMS.StatusText;
						return oCommonDataOutInsertorUpdate;
					}
					if (objEmail.StatusId == 0 && SMSPredefineData.IsEmailSend == true)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 0;
						oCommonDataOutInsertorUpdate.StatusMessage = "Error in Email sending";
						return oCommonDataOutInsertorUpdate;
					}

					// When SMS was requested, its StatusText decides the message, and any text
					// other than "Successfully Sent" is passed through with StatusCode 1. With
					// neither flag set no branch returns, and the call ends with the generic
					// "Please try again".
					if (SMSPredefineData.IsSMSSend == true)
					{
						if (objSMS.StatusText != "Successfully Sent")
						{
							oCommonDataOutInsertorUpdate.StatusCode = 1;
							oCommonDataOutInsertorUpdate.StatusMessage = objSMS.StatusText;
							return oCommonDataOutInsertorUpdate;
						}
						oCommonDataOutInsertorUpdate.StatusCode = 1;
						oCommonDataOutInsertorUpdate.StatusMessage = "Successfully Sent";
						return oCommonDataOutInsertorUpdate;
					}
					if (SMSPredefineData.IsEmailSend == true)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 1;
						oCommonDataOutInsertorUpdate.StatusMessage = "Successfully Sent";
						return oCommonDataOutInsertorUpdate;
					}
				}
				else
				{
					oCommonDataOutInsertorUpdate.StatusCode = 0;
					oCommonDataOutInsertorUpdate.StatusMessage = "Atleast one record should be checked";
					return oCommonDataOutInsertorUpdate;
				}

			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};

		}

		[HttpPost]
		public async Task<CommonDataOut> LoadAddAppointmentClicked()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				AppointmentScheduling appointmentScheduling;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				appointmentScheduling = JsonConvert.DeserializeObject<AppointmentScheduling>(json);
				var checkdata = await _appointmentSchedulingDB.CreateAppointmentScheduling(appointmentScheduling);
				var objResult = checkdata;
				// A positive value from CreateAppointmentScheduling counts as success and is
				// returned, encrypted, as Data; zero or less reports an adding error.
				if (objResult > 0)
				{
					oCommonDataOutInsertorUpdate.Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResult));
					oCommonDataOutInsertorUpdate.StatusCode = 1;
					oCommonDataOutInsertorUpdate.StatusMessage = "Success";
					return oCommonDataOutInsertorUpdate;
				}
				oCommonDataOutInsertorUpdate.StatusCode = 0;
				oCommonDataOutInsertorUpdate.StatusMessage = "Error on adding!!!";
				return oCommonDataOutInsertorUpdate;
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};

		}

		[HttpPost]
		public async Task<CommonDataOut> LoadMailtoEmployeeClicked()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				// The flags record which channels the helper reported as sent: key 1 marks email
				// and key 2 marks SMS. Every key in the returned map must parse as an int.
				int Emailflag = 0; int SMSflag = 0;
				PeriodicFreeze periodicFreeze;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				periodicFreeze = JsonConvert.DeserializeObject<PeriodicFreeze>(json);
				Dictionary<string, string> objReturn = await _PeriodicFreezeAllDB.LoadMailtoEmployeeClicked(periodicFreeze);
				// An empty map skips the loop, and the reply is returned as freshly constructed.
				foreach (var item in objReturn)
				{
					// Keys -1 to -4 with SourceType 1 or 2, and -101 with any SourceType, leave
					// the loop with StatusCode -1 and that entry's text.
					if (Convert.ToInt32(item.Key) == -1 && periodicFreeze.SourceType == 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}
					else if (Convert.ToInt32(item.Key) == -1 && periodicFreeze.SourceType == 2)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}

					else if (Convert.ToInt32(item.Key) == -2 && periodicFreeze.SourceType == 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}
					else if (Convert.ToInt32(item.Key) == -2 && periodicFreeze.SourceType == 2)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}

					else if (Convert.ToInt32(item.Key) == -3 && periodicFreeze.SourceType == 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}
					else if (Convert.ToInt32(item.Key) == -3 && periodicFreeze.SourceType == 2)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}

					else if (Convert.ToInt32(item.Key) == -4 && periodicFreeze.SourceType == 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}
					else if (Convert.ToInt32(item.Key) == -4 && periodicFreeze.SourceType == 2)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}

					else if (Convert.ToInt32(item.Key) == -101)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}

					else if (Convert.ToInt32(item.Key) == 1)
					{
						Emailflag = 1;
					}
					else if (Convert.ToInt32(item.Key) == 2)
					{
						SMSflag = 1;
					}

					// Every branch of this chain also leaves the loop. For example, key 1 gives
					// "Email Successfully Sent", while a key that set no flag gives "Error on
					// sending Email and SMS" with -1.
					if (Emailflag == 1 && SMSflag == 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 1;
						oCommonDataOutInsertorUpdate.StatusMessage = "Successfully sent Email and SMS";
						break;
					}
					else if (Emailflag != 1 && SMSflag != 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = "Error on sending Email and SMS";
						break;
					}
					else if (Emailflag == 0 && SMSflag == 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 1;
						oCommonDataOutInsertorUpdate.StatusMessage = "SMS Successfully Sent";
						break;
					}
					else if (Emailflag == 1 && SMSflag == 0)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 1;
						oCommonDataOutInsertorUpdate.StatusMessage = "Email Successfully Sent";
						break;
					}
					else if (Emailflag == 0 && SMSflag == 0)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 0;
						oCommonDataOutInsertorUpdate.StatusMessage = "Please try again";
						break;
					}
				}


				return oCommonDataOutInsertorUpdate;

			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};

		}
		[HttpPost]
		public async Task<CommonDataOut> LoadMailtoDepartmentHeadClicked()
		{
			CommonDataOut oCommonDataOutInsertorUpdate = new CommonDataOut();
			try
			{
				int Emailflag = 0; int SMSflag = 0;
				PeriodicFreeze periodicFreeze;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				periodicFreeze = JsonConvert.DeserializeObject<PeriodicFreeze>(json);
				Dictionary<string, string> objReturn = await _PeriodicFreezeAllDB.LoadMailtoDepartmentHeadClicked(periodicFreeze);
				// Uses the same key meanings as LoadMailtoEmployeeClicked, plus -102, which is
				// passed through as StatusCode -102. Here only -101 and -102 stop the loop; other
				// entries are all visited.
				foreach (var item in objReturn)
				{
					if (Convert.ToInt32(item.Key) == -1 && periodicFreeze.SourceType == 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
					}
					else if (Convert.ToInt32(item.Key) == -1 && periodicFreeze.SourceType == 2)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
					}

					else if (Convert.ToInt32(item.Key) == -2 && periodicFreeze.SourceType == 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
					}
					else if (Convert.ToInt32(item.Key) == -2 && periodicFreeze.SourceType == 2)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
					}

					else if (Convert.ToInt32(item.Key) == -3 && periodicFreeze.SourceType == 1)
					{

						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
					}
					else if (Convert.ToInt32(item.Key) == -3 && periodicFreeze.SourceType == 2)
					{

						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
					}

					else if (Convert.ToInt32(item.Key) == -4 && periodicFreeze.SourceType == 1)
					{

						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
					}
					else if (Convert.ToInt32(item.Key) == -4 && periodicFreeze.SourceType == 2)
					{

						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
					}

					else if (Convert.ToInt32(item.Key) == -101)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}
					else if (Convert.ToInt32(item.Key) == -102)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -102;
						oCommonDataOutInsertorUpdate.StatusMessage = item.Value;
						break;
					}

					else if (Convert.ToInt32(item.Key) == 1)
					{
						Emailflag = 1;
					}
					else if (Convert.ToInt32(item.Key) == 2)
					{
						SMSflag = 1;
					}

					// The flags build up across entries, so a map with key 1 then key 2 first
					// yields "Email Successfully Sent" and then "Successfully sent Email and SMS".
					// The reply reflects the last entry visited.
					if (Emailflag == 1 && SMSflag == 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 1;
						oCommonDataOutInsertorUpdate.StatusMessage = "Successfully sent Email and SMS";
					}
					else if (Emailflag != 1 && SMSflag != 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = -1;
						oCommonDataOutInsertorUpdate.StatusMessage = "Error on sending Email and SMS";

					}
					else if (Emailflag == 0 && SMSflag == 1)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 1;
						oCommonDataOutInsertorUpdate.StatusMessage = "SMS Successfully Sent";
					}
					else if (Emailflag == 1 && SMSflag == 0)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 1;
						oCommonDataOutInsertorUpdate.StatusMessage = "Email Successfully Sent";
					}
					// This check is separate from the chain above. With no flag set it replaces
					// that chain's message with StatusCode 0 "Please try again".
					if (Emailflag == 0 && SMSflag == 0)
					{
						oCommonDataOutInsertorUpdate.StatusCode = 0;
						oCommonDataOutInsertorUpdate.StatusMessage = "Please try again";
					}
				}


				return oCommonDataOutInsertorUpdate;

			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};

		}

		[HttpPost]
		public async Task<CommonDataOut> CreateAuditActivityLog()
		{
			try
			{
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				// Answers null once the body has been read; only a failure while reading reaches
				// the logged fallback below.
				return null;
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new CommonDataOut
			{

				StatusCode = 0,
				StatusMessage = "Please try again"
			};

		}




		/// <summary>
		/// Uses the same paging translation and reply shape as LoadSearchList, but sends the query
		/// to LoadSearchListLog.
		/// </summary>
		[HttpPost]
		public async Task<object> LoadSearchListLog()
		{
			CommonDataOut oCommonDataOut = new CommonDataOut();
			try
			{
				Examination examination;
				using StreamReader sr = new StreamReader(Request.Body);
				var dataRe = await sr.ReadToEndAsync();
				var json = dataRe;
				examination = JsonConvert.DeserializeObject<Examination>(json.ToString());
				if (examination.AjaxPostModel != null)
				{

					// As in the other grid actions, only the first order entry is read, and its
					// column index must point into columns.
					var sortColumnDir = examination.AjaxPostModel.order[0].dir;
					var sortColumnName = examination.AjaxPostModel.columns[examination.AjaxPostModel.order[0].column].name;
					if (!(sortColumnDir is null) && !(sortColumnName is null))
					{
						examination.SortColumnName = Convert.ToString(sortColumnName);

					}
					if (sortColumnDir == "asc")
						examination.IsAscendingOrder = true;
					examination.PageSize = Convert.ToInt32(examination.AjaxPostModel.length);
					if (examination.AjaxPostModel.start == 0)
					{
						examination.PageNumber = 1;
					}
					else
					{
						// For example, start 10 with length 10 gives 10 / 10 + 1 = page 2.
						examination.PageNumber = Convert.ToInt32(examination.AjaxPostModel.start / examination.AjaxPostModel.length + 1);
					}

					examination.GlobalSearch = examination.AjaxPostModel.search.value;

				}
				var res = await _PeriodicFreezeAllDB.LoadSearchListLog(examination);
				var glist = res;
				// Group "1" again carries RecordCount on its first item, and a null group gives a
				// total of 0.
				var totalresultRaws = glist["1"] != null ? glist["1"][0].RecordCount : 0;
				if (examination.AjaxPostModel != null)
					return new
					{
						draw = examination.AjaxPostModel.draw
					   ,
						recordsTotal = totalresultRaws
					   ,
						recordsFiltered = totalresultRaws
					   ,
						data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(glist))

					};
				else
					return new
					{
						data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(glist))
					};
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return null;
		}
	}
}
