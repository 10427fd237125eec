/*
 * Razor page model that searches asset issue and return records and shows the results in a grid.
 * The constructor reads the connection string from configuration, sets the screen title and works
 * out whether the user may create records. GET and POST both fill the location and category
 * dropdowns and run the search, which copies the bound filter fields and the session's
 * organisation and store location into a search object. It then puts the database result in
 * _AssetIssueReturnList. Failures are logged with Serilog and reported through TempData. A
 * separate GET handler returns employee details as JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetIssueReturn
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
                 : base(httpContextAccessor, _strConnectionString)
        {
            // The base class receives the injected options, but this page's field holds the value
            // built from configuration, and every helper and database object below uses that
            // field.
            strConnectionString = getconnectionstring(configuration!);
            this.configuration = configuration!;
            // This runs after strConnectionString is assigned, because the title lookup needs it.
            ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetIssueReturn, strConnectionString!);
            GetPermission();
        }
        public bool AllowCreate { get; set; }
        public string ScreenName { get; set; }

        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string? AssetTag { get; set; }
        [BindProperty]
        public string? AssetName { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public int AssetCategoryId { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.FinancialManagementBE.AssetIssueReturn> _AssetIssueReturnList { get; set; }

        [BindProperty]
        public List<SelectListItem>? _LocationList { get; set; }
        [BindProperty]
        public List<SelectListItem>? _AssetCategoryList { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromIssueDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToIssueDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromReturnDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToReturnDate { get; set; }
        [BindProperty]
        public string? EmpName { get; set; }
        [BindProperty]
        public string? txtReference { get; set; }

        /// <summary>
        /// Each read builds a new CommonAssetIssueReturn, so no helper instance is kept between
        /// calls; CommonObj below does the same.
        /// </summary>
        private CommonAssetIssueReturn CommonAssetIssueReturn
        {
            get => new(strConnectionString, configuration);
        }
        private CommonAssetIssueReturn CommonObj
        {
            get
            {
                return new CommonAssetIssueReturn(strConnectionString, configuration);
            }
        }
        /// <summary>
        /// A new AssetIssueReturnDB is created on each access, using the configuration-derived
        /// connection string.
        /// </summary>
        public AssetIssueReturnDB AssetIssueReturnDBObject
        {
            get
            {
                return new AssetIssueReturnDB(strConnectionString);
            }
        }
        private void GetPermission()
        {
            // The result is kept in AllowCreate for the page to read; this method does not block
            // any handler.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetIssueReturn, PermissionType.Create);
        }
        public async Task OnGet()
        {
            try
            {
                await LoadDropDowns();
                // On first load the filters hold their defaults: zero ids, empty text and null
                // dates, which become the 1900-01-01 value in the search.
                SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                TempData["Message"] = "Error on loading data";
            }
        }
        public async Task OnPost()
        {
            try
            {
                // The search runs before the dropdowns are reloaded, so if it throws, the location
                // and category lists are not filled for this response.
                SearchGridViewDataBind();
                await LoadDropDowns();

            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                TempData["Message"] = "Error on loading data";
            }
        }
        /// <summary>
        /// This is reached as a GET with handler=EmployeeDetails and returns whatever JsonResult
        /// the helper builds for the code. On an exception it returns an empty-string JSON value
        /// and sets an error message.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            try
            {
                JsonResult result = await CommonObj.EmployeeDetails(EmployeeCode);
                return result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
                return new JsonResult("");
            }
        }
        private void SearchGridViewDataBind()
        {
            // Null text filters become empty strings, so Code and Title are never null when sent
            // to the database.
            if (AssetTag == null)
            {
                AssetTag = "";
            }
            if (AssetName == null)
            {
                AssetName = "";
            }

            LordeFen.Core.Business.FinancialManagementBE.AssetIssueReturn AssetIssueReturnObj = new LordeFen.Core.Business.FinancialManagementBE.AssetIssueReturn();
            AssetIssueReturnObj.Code = AssetTag ?? "*";
            AssetIssueReturnObj.Title = AssetName ?? "*";

            // A missing date is sent as 1900-01-01 rather than null; for example, an empty From
            // Issue Date gives FromIssueDate = 1900-01-01.
            AssetIssueReturnObj.FromIssueDate = FromIssueDate == null ? System.Convert.ToDateTime("1900-01-01") : System.Convert.ToDateTime(FromIssueDate);
            AssetIssueReturnObj.ToIssueDate = ToIssueDate == null ? System.Convert.ToDateTime("1900-01-01") : System.Convert.ToDateTime(ToIssueDate);
            AssetIssueReturnObj.FromReturnDate = FromReturnDate == null ? System.Convert.ToDateTime("1900-01-01") : System.Convert.ToDateTime(FromReturnDate);
            AssetIssueReturnObj.ToReturnDate = ToReturnDate == null ? System.Convert.ToDateTime("1900-01-01") : System.Convert.ToDateTime(ToReturnDate);
            AssetIssueReturnObj.LocationId = LocationId;
            AssetIssueReturnObj.EmployeeId = EmployeeId;
            AssetIssueReturnObj.CategoryId = AssetCategoryId;
            // Organisation and store location come from the logged-in user's session profile, not
            // from the form, so a search is scoped to that profile.
            AssetIssueReturnObj.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            AssetIssueReturnObj.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;

            // .Result blocks until the asynchronous Get finishes, which keeps this method
            // synchronous.
            List<LordeFen.Core.Business.FinancialManagementBE.AssetIssueReturn> result = this.AssetIssueReturnDBObject.Get(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, AssetIssueReturnObj).Result;

            // When the call returns null, _AssetIssueReturnList keeps its previous value, which on
            // a fresh request is its default.
            if (result != null)
            {
                _AssetIssueReturnList = result;
            }
        }
        private async Task LoadDropDowns()
        {
            // The two lists are loaded one after the other, and each call uses a new helper
            // instance.
            _LocationList = await CommonAssetIssueReturn.LoadLocation();
            _AssetCategoryList = await CommonAssetIssueReturn.LoadAssetCategory();
        }
    }
}
