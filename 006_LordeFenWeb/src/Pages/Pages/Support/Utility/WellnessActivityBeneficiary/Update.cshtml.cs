/*
 * Backs a Razor page that edits one wellness activity and its per-type beneficiary counts, and
 * manages the documents attached to it. The constructor reads the connection string, upload mode
 * and permission flags for the request. OnGet decodes the activity id and fills the bound fields
 * through GetControlValues. OnPost saves the master record and then the counts. The document
 * handlers pick a stored procedure, or Azure storage or a disk path, from the upload mode string,
 * and check file paths with IsInsideFolder before they are read or deleted.
 */
using LordeFen.SessionHelper;
using LordeFen.Core;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Controllers;
using Serilog;
using System.Configuration;
using System.Globalization;
using ConfigurationManager = System.Configuration.ConfigurationManager;

namespace LordeFen.Web.Pages.Pages.Support.Utility.WellnessActivityBeneficiary
{
    /// <summary>
    /// Each request gets a fresh instance, so the permission flags and upload mode read in the
    /// constructor hold only for that request.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Read once from user configuration. Null and "Local Drive" take the same paths in the
        /// document handlers, "Different Drive" takes the Outside variants, and any other value is
        /// treated as Azure.
        /// </summary>
        public readonly string? UploadConfiguration;
        public readonly string? StorageConnection;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// A new data-access object is built on every access, so no state carries over between
        /// calls.
        /// </summary>
        public WellnessDB WellnessDBObject { get { return new WellnessDB(strConnectionString); } }
        public CommonWellnessActivityBeneficiary _WellnessCommon { get { return new CommonWellnessActivityBeneficiary(strConnectionString); } }
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; set; }
		[BindProperty]
		public int ActivityId { get; set; }
        [BindProperty]
		public string ActivityTitle { get; set; }
        [BindProperty]
        public string ActivityDescription { get; set;}
        [BindProperty]
        public string TragetGroup { get; set; }
		[BindProperty]
		public string InitiativeBy { get; set; }
		[BindProperty]
		public string Duration { get; set; }
        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string ToDate { get; set; }
        [BindProperty]
        public List<GetSelectList> WellnessTypeList { get; set; }
		[BindProperty]
		public List<GetSelectList> DocumentList { get; set; }

		public UpdateModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString,
			IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
		{
			Environment = _environment;
            // The title lookup uses the injected options, while the strConnectionString field is
            // set from getconnectionstring just after it.
            ScreenName = SetScreenTitle(SupportScreenId.Other.WELLNESSACTIVITYBENEFICIARY, _strConnectionString);
			strConnectionString = getconnectionstring(configuration);
			_configuration = configuration;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
			StorageConnection = configuration["appSettings:StorageConnection"]!;
			// Runs in the constructor so AllowCreate, AllowEdit and AllowDelete are set before any
			// handler reads them.
			GetPermission();
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();

		}

		/// <summary>
		/// Like WellnessDBObject, this builds a new clConn on each use.
		/// </summary>
		private clConn clConnObj => new clConn(strConnectionString);

		#region GetPermission
		/// <summary>
		/// Each flag comes from its own permission check on the same task id: Create, Update and
		/// Delete.
		/// </summary>
		private void GetPermission()
		{
			AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.WELLNESSACTIVITYBENEFICIARY, PermissionType.Create);
			AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.WELLNESSACTIVITYBENEFICIARY, PermissionType.Update);
			AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.WELLNESSACTIVITYBENEFICIARY, PermissionType.Delete);
		}
        #endregion

        #region OnGet
        /// <summary>
        /// The id arrives encoded in the query string. Any exception while decoding or loading logs
        /// the error and sends the user back to Index with "No Record Found". When no row matches,
        /// no exception is raised and the page renders with the activity fields left empty.
        /// </summary>
        public async Task<IActionResult> OnGet(string wellnessactivityid)
        {
            try
            {
                wellnessactivityid = LordeFen.Core.Common.Common.Decode(wellnessactivityid);
                await GetControlValues(wellnessactivityid);
            }
            catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				TempData["ErrorMessage"] = "No Record Found";
				return RedirectToPage("./Index", new { hdnNavId });
			}
			return Page();
		}
		#endregion

		#region OnPost
		/// <summary>
		/// The form is saved only when AllowEdit is true. Either way the user is redirected back to
		/// Update with the id re-encoded, so a refresh does not post the form again.
		/// </summary>
		public async Task<IActionResult> OnPost(string wellnessactivityid)
		{
            wellnessactivityid = LordeFen.Core.Common.Common.Decode(wellnessactivityid);
			try
            {   
					if (AllowEdit)
						await CreateWellnessActivityBeneficiary();
					else
						TempData["ErrorMessage"] = "You do not have permission to edit";
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				// Parse failures in CreateWellnessActivityBeneficiary, such as a date not in
				// dd/MM/yyyy, land here and are shown as a generic message.
				TempData["ErrorMessage"] = "Error on loading data";
			}
			return RedirectToPage("./Update", "", new { wellnessactivityid = LordeFen.Core.Common.Common.Encode(wellnessactivityid.ToString()), hdnNavId });


		}
        #endregion

		#region OnPostDelete
		/// <summary>
		/// A non-numeric Id makes int.Parse throw, which the catch turns into an error message.
		/// When the user lacks Delete permission, or Id is 0 or less, nothing is deleted and the
		/// user returns to Update with no message.
		/// </summary>
		public async Task<ActionResult> OnPostDelete(string Name, string Id)
        {
            try
            {
                WellnessActivity objWellness = new WellnessActivity();
                objWellness.Id = int.Parse(Id);
                objWellness.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                if (AllowDelete && objWellness.Id > 0)
                {
                    // A result of 0 sets an error message and 1 logs the audit and leaves for
                    // Create. Any other value falls through to the redirect back to Update.
                    switch (await WellnessDBObject.DeleteWellnessActivityBeneficiary(objWellness))
                    {
                        case 0:
                            TempData["ErrorMessage"] = "Error on loading data";
                            break;
                        case 1:
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId!, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Support.WELLNESSACTIVITYBENEFICIARY, "Delete", 0, Name, 3, 2023);
                                TempData["Message"] = "Record Deleted";
                            return RedirectToPage("./Create", new { hdnNavId });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./Update", "", new { wellnessactivityid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
        }
        #endregion

        #region CreateWellnessActivityBeneficiary
        /// <summary>
        /// Runs in two steps. The master record is saved first, and if that returns -104 the method
        /// stops before any beneficiary counts are written. Otherwise the posted counts are saved
        /// for ActivityId, and any result other than -104 is audited and reported as saved.
        /// </summary>
        public async Task CreateWellnessActivityBeneficiary()
		{
			WellnessActivity objWellness = new WellnessActivity();
			objWellness.Title = ActivityTitle;
			objWellness.Id = ActivityId;
			objWellness.ActivityDescription = ActivityDescription;
			objWellness.InitiativeBy = InitiativeBy;
			objWellness.TragetGroup = TragetGroup;
            // The pattern is exact: "05/03/2024" parses as 5 March 2024, while "5/3/2024" or an
            // empty field throws FormatException.
            objWellness.FromDate = DateTime.ParseExact(FromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            objWellness.Todate = DateTime.ParseExact(ToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            // Convert.ToDecimal uses the current culture, so the decimal separator depends on the
            // server's culture settings.
            objWellness.Duration = Convert.ToDecimal(Duration);
			objWellness.CreatedUserId = SecuritySession.UserProfile.UserId;
			objWellness.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
			// The org id goes through a string so it can be parsed as a short; a value above 32767
			// throws OverflowException.
			objWellness.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
			int insert = _WellnessCommon.CreateWellnessActivityMaster(objWellness);
            if(insert == -104)
            {
                TempData["ErrorMessage"] = "Activity Already Exists";
                return;             
            }

            // Copies the page list into the nested GetSelectList type that the common class
            // expects, with NoOfBeneficiary becoming Count.
            List<CommonWellnessActivityBeneficiary.GetSelectList> WellnessActivityBeneficiaryList =  WellnessTypeList.Select(m => new CommonWellnessActivityBeneficiary.GetSelectList
            {
                Id = m.Id,
                Title = m.Title,
                Count = m.NoOfBeneficiary
            }).ToList();

			// The counts are keyed on the posted ActivityId, not on any value returned by the
			// master save.
			insert = await _WellnessCommon.CreateWellnessActivityBeneficiary(WellnessActivityBeneficiaryList, ActivityId);
			switch (insert)
			{

				case -104:
					TempData["ErrorMessage"] = "Activity Already Exists";
					break;
				default:
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId!, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Support.WELLNESSACTIVITYBENEFICIARY, "Update", 0, ActivityTitle, 3, 2023);
					TempData["Message"] = "Save Successfully";
					break;
			}
		}
		#endregion

		#region GetControlValues
		/// <summary>
		/// Fills the page from three queries in order: the activity row, every beneficiary type for
		/// the organisation, and the counts saved for this activity. The third query uses
		/// ActivityId as set from the first, so the order matters.
		/// </summary>
		public async Task GetControlValues(string Id)
        {
			// Pairs the page-side names with the entity's Title and Todate property names.
			Dictionary<string, string> aliasMapper = new Dictionary<string, string>()
			{
			    { "ActivityTitle" , "Title"},
                { "ToDate" , "Todate" }
				};

			clConnObj.customMapper<WellnessActivity>(aliasMapper);

			var select = await clConnObj.ExecuteSQLAsync<WellnessActivity>("sSupport.pWellnessActivityBeneficiaryTypeGet", System.Data.CommandType.StoredProcedure,
				clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rActivityTitle", System.Data.SqlDbType.Int, string.Empty),
				clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Id));
			// Only the first row is used. If no row comes back, the bound fields keep their
			// defaults and ActivityId stays 0 for the counts query below.
			WellnessActivity? resultSet = select.FirstOrDefault();
			if (resultSet != null)
			{
                ActivityTitle = resultSet.Title;
                ActivityId = resultSet.Id;
                ActivityDescription = resultSet.ActivityDescription;
                InitiativeBy = resultSet.InitiativeBy;
                TragetGroup = resultSet.TragetGroup;
                // Dates are written in the same dd/MM/yyyy pattern that
                // CreateWellnessActivityBeneficiary parses on post, so an unedited form
                // round-trips.
                FromDate = resultSet.FromDate.ToString("dd/MM/yyyy");
                ToDate = resultSet.Todate.ToString("dd/MM/yyyy");
                Duration = resultSet.Duration.ToString();
			}


			var typequery = UTILITYSQLS.pgetAllWellnessActivityBeneficiaryType;
			IEnumerable<GetSelectList> wellnessbeneficiarytype_list = await clConnObj.ExecuteSQLAsync<GetSelectList>(
				typequery, System.Data.CommandType.Text,
				clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
			WellnessTypeList = wellnessbeneficiarytype_list.ToList();

            var query = UTILITYSQLS.pgetWellnessActivityBeneficiarytyType;
            IEnumerable <GetSelectList> beneficiarytype_list = await clConnObj.ExecuteSQLAsync<GetSelectList>(query, System.Data.CommandType.Text,
				clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
				clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, ActivityId.ToString()));
			List<GetSelectList> _Result = beneficiarytype_list.ToList();

			//Check with the activity Id. If there are any,bind for the above list[loaded from master];
			WellnessTypeList.ForEach(m =>
			{
				// Each master type takes its count from the first saved row with the same Id, or 0
				// when there is none. For example, types 1, 2 and 3 with one saved row {Id 2,
				// NoOfBeneficiary 5} give counts 0, 5 and 0.
				m.NoOfBeneficiary = _Result.Where(c => c.Id == m.Id).Select(s => s.NoOfBeneficiary).FirstOrDefault();
            });
        }
		#endregion

		#region Load Document 
		/// <summary>
		/// Returns the scalar string the chosen procedure produces, wrapped as JSON. The read and
		/// delete permissions are passed so the procedure can shape its output. If anything throws,
		/// the error is logged and an empty string is returned.
		/// </summary>
		public async Task<JsonResult> OnGetDocument(long WABId)
		{
			string? strData = "";
			try
			{
				bool readpermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.WELLNESSACTIVITYBENEFICIARY, PermissionType.Read);
				bool deletepermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.WELLNESSACTIVITYBENEFICIARY, PermissionType.Delete);
				// Null and "Local Drive" call the same procedure, "Different Drive" calls the
				// Outside variant, and every other value calls the Azure variant.
				if (UploadConfiguration == null)
				{
					strData = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pgetWellnessActivityDatas]", System.Data.CommandType.StoredProcedure,
						clConnObj.GetSqlParam("@WabId", System.Data.SqlDbType.BigInt, WABId.ToString()),
						clConnObj.GetSqlParam("@readpermission", System.Data.SqlDbType.Bit, 1, readpermission.ToString()),
						clConnObj.GetSqlParam("@deletepermission", System.Data.SqlDbType.Bit, 1, deletepermission.ToString()),
						clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
				}
				else if (UploadConfiguration == "Local Drive")
				{
					strData = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pgetWellnessActivityDatas]", System.Data.CommandType.StoredProcedure,
					 clConnObj.GetSqlParam("@WabId", System.Data.SqlDbType.BigInt, WABId.ToString()),
					 clConnObj.GetSqlParam("@readpermission", System.Data.SqlDbType.Bit, 1, readpermission.ToString()),
					 clConnObj.GetSqlParam("@deletepermission", System.Data.SqlDbType.Bit, 1, deletepermission.ToString()),
					 clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
				}
				else if (UploadConfiguration == "Different Drive")
				{
					strData = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pgetWellnessActivityDatasOutside]", System.Data.CommandType.StoredProcedure,
					 clConnObj.GetSqlParam("@WabId", System.Data.SqlDbType.BigInt, WABId.ToString()),
					 clConnObj.GetSqlParam("@readpermission", System.Data.SqlDbType.Bit, 1, readpermission.ToString()),
					 clConnObj.GetSqlParam("@deletepermission", System.Data.SqlDbType.Bit, 1, deletepermission.ToString()),
					 clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
				}
				else
				{
					strData = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pgetWellnessActivityAzureDatas]", System.Data.CommandType.StoredProcedure,
					 clConnObj.GetSqlParam("@WabId", System.Data.SqlDbType.BigInt, WABId.ToString()),
					 clConnObj.GetSqlParam("@readpermission", System.Data.SqlDbType.Bit, 1, readpermission.ToString()),
					 clConnObj.GetSqlParam("@deletepermission", System.Data.SqlDbType.Bit, 1, deletepermission.ToString()),
					 clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));

				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return new JsonResult(strData);
		}
        #endregion

        #region GetConfiguration
        /// <summary>
        /// Reports the upload mode to the client, reading an unset configuration as "Local Drive",
        /// the same way the other handlers read it.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string UploadType = string.Empty;
            if (UploadConfiguration == null)
            {
                UploadType = "Local Drive";
            }
            else
            {
                UploadType = UploadConfiguration;
            }
            return new JsonResult(UploadType);
        }
		#endregion

		#region Document Delete
		/// <summary>
		/// Removes the document's database row through the procedure that matches the upload mode,
		/// then deletes the stored file. The folder check and the extension check can end the
		/// request before the file is touched. Every path, including errors, redirects back to
		/// Update for WABId.
		/// </summary>
		public ActionResult OnGetDocumentDelete(int DELId, int WABId, string Title)
		{
			string FileName;
			try
			{
				// Without Delete permission, the user is redirected before any row or file is
				// touched.
				if (!AllowDelete)
					return RedirectToPage("./Update", "", new { wellnessactivityid = LordeFen.Core.Common.Common.Encode(WABId.ToString()), hdnNavId });
				var basePath = Environment.WebRootPath;
				string FullPath = "";
				string[] ExtArr = Title.Split('.');
				// Ext is the text between the first and second dot, so "minutes.pdf" gives "pdf".
				// A title with no dot throws IndexOutOfRangeException, which the catch turns into
				// an error message.
				string Ext = ExtArr[1];
				if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
				{
					// Local files live under wwwroot/Content. The "Different Drive" mode instead
					// uses the DocumentPath app setting as its root.
					FullPath = basePath + "/Content/";
					clConnObj.ExecuteNonQuerySQL("[sSupport].[pdeleteWellnessActivityDatas]",
											 clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, DELId.ToString()));
				}
				else if (UploadConfiguration == "Different Drive")
				{
					FullPath = ConfigurationManager.AppSettings["DocumentPath"] + "/";
					clConnObj.ExecuteNonQuerySQL("[sSupport].[pdeleteWellnessActivityDatasOutside]",
											 clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, DELId.ToString()));
				}
				else
				{
					clConnObj.ExecuteNonQuerySQL("[sSupport].[pdeleteWellnessActivityAzureDatas]",
											 clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, DELId.ToString()));
				}
				// For example, org 12, WABId 40 and title "minutes.pdf" give
				// {root}12/WellnessActivityBeneficiary/40/minutes.pdf.
				string DocumentFolder = FullPath + SecuritySession.UserProfile.OrgId.ToString() + "/WellnessActivityBeneficiary/" + WABId.ToString() + "/";
				FileName = DocumentFolder + Title;
				// If Title contains segments such as "../" that resolve outside the activity's
				// folder, the file delete is skipped.
				if (!IsInsideFolder(DocumentFolder, FileName))
					return RedirectToPage("./Update", "", new { wellnessactivityid = LordeFen.Core.Common.Common.Encode(WABId.ToString()), hdnNavId });
				// Titles with any of these extensions are never deleted from disk or storage; the
				// handler just returns to the page.
				if (Ext == "aspx" || Ext == "config" || Ext == "ashx" || Ext == "js" || Ext == "css" || Ext == "ascx" || Ext == "master" || Ext == "rpt" || Ext == "rdlc" || Ext == "cs" || Ext == "dll" || Ext == "asax" || Ext == "xsd")
					return RedirectToPage("./Update", "", new { wellnessactivityid = LordeFen.Core.Common.Common.Encode(WABId.ToString()), hdnNavId });
				else
				{

					// Only the exact value "Azure" deletes from blob storage. Every other mode
					// deletes from the file system path built above.
					if (UploadConfiguration == "Azure")
					{
						CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, _configuration, Environment);
						AzureStorageProvider.DeleteFile("Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/WellnessActivityBeneficiary/" + WABId.ToString()
							+ "/" + Title);
					}
					else
					{
						// A missing file is not an error; the existence check lets the redirect
						// proceed silently.
						if (System.IO.File.Exists(FileName))
						{
							System.IO.File.Delete(FileName);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				TempData["ErrorMessage"] = "Error on loading data";
				return RedirectToPage("./Update", "", new { wellnessactivityid = LordeFen.Core.Common.Common.Encode(WABId.ToString()), hdnNavId });
			}
			return RedirectToPage("./Update", "", new { wellnessactivityid = LordeFen.Core.Common.Common.Encode(WABId.ToString()), hdnNavId });
		}
		#endregion

		#region Get Azure File
		/// <summary>
		/// Returns the file content from Azure storage as JSON, or 0 when the path leaves the
		/// organisation's folder or any exception is raised.
		/// </summary>
		public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
		{
			try
			{
				string orgId = SecuritySession.UserProfile.OrgId.ToString();
				string documentFolder = "Content/" + orgId + "/WellnessActivityBeneficiary/";
				string documentPath = documentFolder + LetterTitle + "/" + Title;
				// Both strings are relative, so GetFullPath resolves them against the same working
				// directory. A LetterTitle such as "../7" then resolves outside the folder and is
				// rejected.
				if (!IsInsideFolder(documentFolder, documentPath))
				{
					return new JsonResult(0);
				}
				string result = AzureStorageProvider.GetAzureFile(documentPath);
				return new JsonResult(result);
			}
			catch (Exception ex)
            {
				Log.Error(ex, ex.Message);
				TempData["ErrorMessage"] = "Error on loading data";
				return new JsonResult(0);

			}
		}
		#endregion

		/// <summary>
		/// Resolves both paths to absolute form and tests the prefix without regard to case. The
		/// trailing separator keeps sibling folders from matching: "/a/12/" does not prefix
		/// "/a/123/x", though "/a/12" would.
		/// </summary>
		private static bool IsInsideFolder(string folder, string path)
		{
			string root = System.IO.Path.GetFullPath(folder);
			if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar))
				root += System.IO.Path.DirectorySeparatorChar;
			return System.IO.Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A row of one beneficiary type: its id, its display title and the number of
		/// beneficiaries. It serves both as the master list and as the saved counts.
		/// </summary>
		public class GetSelectList
		{
			public int Id { get; set; }
			public string? Title { get; set; }
			public int NoOfBeneficiary { get; set; }
        }
    }
}
