/*
 * Serves the asset master list page. A GET decodes the filter values from the query string, while
 * a POST takes them from the bound form fields; both then run the same asset search and refill the
 * status, location and category drop-downs. The constructor reads the navigation id, screen title
 * and create permission before any handler runs. The export handler repeats the search through the
 * export query, renders the first result table as HTML and streams it as an Excel attachment. When
 * nothing comes back, it redirects with a message instead. Data-access helpers are built anew on
 * each property read, so no helper instance is shared between calls.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web;
using System.Data;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;


namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaster
{

    /// <summary>
    /// The bound filter properties are both the input of the search and the values written back
    /// into the form when the page renders.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        #region Declarations
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options passed to the base class, and handed to every helper built below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        /// <summary>
        /// Set during construction from the Create permission of the asset master task.
        /// </summary>
        public bool AllowCreate { get; set; }

        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment env;

        public string ScreenName { get; set; }

        /// <summary>
        /// Filled in the constructor from the hdnNavId query value through Convert.ToInt32.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public string AssetTag { get; set; }
        [BindProperty]
        public string AssetName { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public int AssetCategoryId { get; set; }
        [BindProperty]
        public string LocationName { get; set; }
        [BindProperty]
        public string MultiCode { get; set; }

        /// <summary>
        /// Holds the rows of the last search; a null result from the data layer leaves the previous
        /// value in place.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Business.FinancialManagementBE.AssetMaster> _AssetMasterList { get; set; }

        [BindProperty]
        public List<SelectListItem> _LocationList { get; set; }
        /// <summary>
        /// Not marked for binding, so it is rebuilt by LoadAssetCategory in each handler rather
        /// than posted back.
        /// </summary>
        public List<SelectListItem> _AssetCategoryList { get; set; }
        [BindProperty]
        public int UsageStatusId { get; set; }
        [BindProperty]
        public List<SelectListItem> _StatusList { get; set; }

        #endregion

        /// <summary>
        /// Each read builds a new CommonAssetMaster from the same connection strings, accessor,
        /// environment and configuration; CommonObj below does exactly the same.
        /// </summary>
        CommonAssetMaster CommonAssetMasterObject
        {
            get { return new CommonAssetMaster(strConnectionString, _httpContextAccessor, env, configuration); }
        }
        #region Constructor

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration,
        Microsoft.AspNetCore.Hosting.IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, which reads the connection string assigned here.
            this.strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName =
                        SetScreenTitle(FinancialManagementScreenId.AssetManagement.AssetMaster,
                            strConnectionString);
            // Called in the constructor so AllowCreate is already known when any handler or the
            // view reads it.
            GetPermission();
            this.env = _env;
        }
        #endregion

        CommonAssetMaster CommonObj
        {
            get { return new CommonAssetMaster(strConnectionString, _httpContextAccessor, env, configuration); }
        }
        public AssetMasterDB AssetMasterDBObject
        {
            // A new data-access object per read, built from the configured connection strings.
            get { return new AssetMasterDB(strConnectionString); }
        }

        #region Page_On_Load

        private void GetPermission()
        {

            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaster, PermissionType.Create);


        }
        /// <summary>
        /// Every argument arrives encoded and goes through Common.Decode. Location, AC and US are
        /// decoded and converted to int unconditionally. AT, AN and Code are decoded only when
        /// present, so absent text filters stay null until SearchGridViewDataBind turns them into
        /// empty strings.
        /// </summary>
        public async Task OnGet(string AT, string AN, string AC, string Location, string US, string Code)
        {
            try
            {
                LocationId = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(Location));
                if (AT != null)
                {
                    AssetTag = LordeFen.Core.Common.Common.Decode(AT);
                }
                if (AN != null)
                {
                    AssetName = LordeFen.Core.Common.Common.Decode(AN);
                }
                
                AssetCategoryId = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(AC));
                UsageStatusId = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(US));
                if (Code != null)
                {
                    MultiCode = LordeFen.Core.Common.Common.Decode(Code);
                }
                // The status list loads before the search and the location and category lists
                // after it; an exception at any step skips the rest and is only logged.
                _StatusList = await CommonObj.LoadStatus();
                await SearchGridViewDataBind();
                await LoadLocation();
                await LoadAssetCategory();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// The filters come from the bound form properties instead of the query string, then the
        /// same load sequence as OnGet runs and the page is rendered even if a step threw.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                _StatusList = await CommonObj.LoadStatus();
                await SearchGridViewDataBind();
                await LoadLocation();
                await LoadAssetCategory();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
            return Page();
        }
        /// <summary>
        /// Normalises the text filters, copies all filters into a search object and stores the rows
        /// returned by AssetMasterDBObject.Get.
        /// </summary>
        private async Task SearchGridViewDataBind()
        {
            if (string.IsNullOrEmpty(AssetTag))
            {
                AssetTag = "";
            }
            if (string.IsNullOrEmpty(AssetName))
            {
                AssetName = "";
            }
            if (string.IsNullOrEmpty(MultiCode))
            {
                MultiCode = "";
            }
            LordeFen.Core.Business.FinancialManagementBE.AssetMaster objSearch = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster();

            objSearch.Code = AssetTag != null ? AssetTag : "*";
            objSearch.MultiCode = MultiCode != null ? MultiCode : "";
            // A status id of zero or less is sent as 0.
            objSearch.StatusId = UsageStatusId > 0 ? UsageStatusId : 0;
            objSearch.Title = AssetName != null ? AssetName : "*";
            objSearch.LocationId = LocationId;
            objSearch.CategoryId = AssetCategoryId;
            objSearch.IsWildCard = 1;
            // Organisation and store location come from the session user profile, not from the
            // form.
            objSearch.OrgId = SecuritySession.UserProfile.OrgId;
            objSearch.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            var resultGet = await AssetMasterDBObject.Get(SecuritySession.UserProfile.OrgId, objSearch);
            if (resultGet != null)
            {
                _AssetMasterList = resultGet;

            }
        }
        private async Task LoadLocation()
        {

            _LocationList = await
                     CommonAssetMasterObject.LoadLocation();
        }
        private async Task LoadAssetCategory()
        {

            _AssetCategoryList = await
                     CommonAssetMasterObject.LoadAssetCategory();
        }


       
        #region Export
        /// <summary>
        /// A pair of nullable strings for a location id and name.
        /// </summary>
        public class GetSelectList
        {
            public string? LocationId { get; set; }
            public string? LocationName { get; set; }
        }

        /// <summary>
        /// Uses the same filter normalisation as SearchGridViewDataBind, but queries through
        /// Export, which returns a DataSet instead of a list.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {

            try
            {
                if (string.IsNullOrEmpty(AssetTag))
                {
                    AssetTag = "";
                }
                if (string.IsNullOrEmpty(AssetName))
                {
                    AssetName = "";
                }
                if (string.IsNullOrEmpty(MultiCode))
                {
                    MultiCode = "";
                }
                LordeFen.Core.Business.FinancialManagementBE.AssetMaster objSearch = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster();
               
                objSearch.Code = AssetTag != null ? AssetTag : "*";
                objSearch.MultiCode = MultiCode != null ? MultiCode : "";
                objSearch.StatusId = UsageStatusId > 0 ? UsageStatusId : 0;
                objSearch.Title = AssetName != null ? AssetName : "*";
                objSearch.LocationId = LocationId;
                objSearch.CategoryId = AssetCategoryId;
                objSearch.IsWildCard = 1;
                objSearch.OrgId = SecuritySession.UserProfile.OrgId;
                objSearch.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                var result = await AssetMasterDBObject.Export(SecuritySession.UserProfile.OrgId, objSearch);
                // The file is written only when CheckDsIsNull accepts the result; otherwise the
                // user is redirected to the page with a no-record message in TempData.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(result))
                {
                    try
                    {
                        string Data = GetReportData_FromDataSet_ForExport(result);
                        // The name carries a timestamp in day_month_year_hour_minute_second form,
                        // with hh giving a 12-hour clock.
                        String FileName = "AssetFullDetail" + "-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls";
                        string disHeader = "attachment; filename=" + FileName;
                        // Clears anything already buffered, then writes the HTML table with an
                        // Excel content type and an attachment header, so the browser saves it as
                        // an .xls file; CompleteAsync ends the response.
                        Response.Clear();
                        Response.ContentType = "application/vnd.ms-excel";
                        Response.Headers.Add("content-disposition", disHeader);
                        await Response.WriteAsync(Data);
                        await Response.CompleteAsync();
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                        // Any failure while building or writing the file is shown to the user as
                        // no records found.
                        TempData["ErrorMessage"] = "No Record Found";
                        return RedirectToPage("./Index");
                    }
                   
                }
                else
                {
                    TempData["ErrorMessage"] = "No Record Found";
                    return RedirectToPage("./Index");
                }
               
            }
            catch (Exception ex)
            {
              
                // Errors outside the file-writing block are only logged, and the page is rendered.
                Serilog.Log.Error(ex, ex.Message);
            }
           
            return Page();
        }

        /// <summary>
        /// Renders the first DataTable of the set as an HTML table: one header row of encoded
        /// column names, then one row per data row. It changes the passed DataSet in place, because
        /// cleaned cell values are written back into it.
        /// </summary>
        public static String GetReportData_FromDataSet_ForExport(DataSet ds)
        {
            try
            {
                //To create html table in loop
                String Table = "<table cellspacing='0' border='0' style='border-style:None; border-collapse:collapse;'>";
                //Header row
                String Header = "<tr>";
                for (int gethr = 0; gethr < ds.Tables[0].Columns.Count; gethr++)
                {
                    if (ds.Tables[0].Columns.ToString().ToUpper().Contains("ID") == false)
                    {
                        Header = Header.ToString() + "<th>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(ds.Tables[0].Columns[gethr].ColumnName)) + "</th>";
                    }
                }

                Header = Header.ToString() + "</tr>";
                Table = Table + Header;

                string[] forbidden = { "=", "-", "@", "%", "|" }; // remove formula is there

                //Data Row
                for (int col = 0; col < ds.Tables[0].Rows.Count; col++)
                {
                    // Here col walks the data rows and the inner variable row walks the columns.
                    String DataRow = "<tr>";
                    for (int row = 0; row < ds.Tables[0].Columns.Count; row++)
                    {

                        if (ds.Tables[0].Columns.ToString().ToUpper().Contains("ID") == false)
                        {
                            string column = ds.Tables[0].Columns[row].ColumnName;

                            string datacolumn = ds.Tables[0].Rows[col][column].ToString();

                            // Cleaning is limited to non-empty values that double.TryParse
                            // rejects.
                            if (!string.IsNullOrEmpty(datacolumn) && !double.TryParse(datacolumn, out _))
                            {
                                string ChangedText = datacolumn;
                                // Leading "=", "-", "@", "%" and "|" are removed repeatedly until
                                // the first character is none of them, so "=-1+2" exports as "1+2";
                                // a number such as "-12.5" is kept. A value made only of these characters
                                // becomes empty.
                                while (ChangedText.Length > 0 && Array.IndexOf(forbidden, ChangedText.Substring(0, 1)) >= 0)
                                {
                                    ChangedText = ChangedText.Remove(0, 1);
                                }
                                if (ChangedText != datacolumn)
                                {
                                    // Written back only when something was stripped, so the cell
                                    // rendered below reads the cleaned value; the caller's DataSet
                                    // keeps the cleaned text afterwards.
                                    ds.Tables[0].Rows[col][column] = ChangedText;
                                }
                            }
                            // Reads the cell by column index, matching the column name used above.
                            // Each \r\n pair is removed before HTML encoding, while a lone \n is
                            // left in place.
                            DataRow = DataRow.ToString() + "<td>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(ds.Tables[0].Rows[col][row].ToString().Replace("\r\n", ""))) + "</td>";
                        }

                    }
                    DataRow = DataRow.ToString() + "</tr>";
                    if (LordeFen.Core.Common.Common.CheckNullString(DataRow) != "")
                    {
                        Table = Table + DataRow;
                    }
                }
                Table = Table + "</table>";
                return Table;
            }
            catch (Exception)
            {
                // Rethrown unchanged, so the inner catch of OnPostExport logs it and redirects
                // with the no-record message.
                throw;
            }
        }
        #endregion

    }
}
#endregion
