/*
 * Serves a search page that charts ergonomics risk counts per department, section or location,
 * filtered by an organisation hierarchy. A GET loads the sector list and the analysis-type list.
 * AJAX handlers then fill each lower dropdown as its parent changes: sector, then vertical, then
 * company group, then company. A POST builds an ErgonomicsAnalysisFilter from the bound fields and
 * fetches rows through ErgonomicsAnalysisDB. Those rows are turned into ChartData by
 * GetChartInfoData and serialized to JSON in _ChartData. The POST then reloads the dropdowns so
 * the page can redraw with the user's choices.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Business.Support.ErgonomicsBE;
using LordeFen.Infrastructure.Business.Support.ErgonomicsDA;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Primitives;
using Microsoft.VisualBasic;


namespace LordeFen.Web.Pages.Pages.Support.ErgonomicsAnalysis
{
    /// <summary>
    /// Payload for the client-side chart. Newtonsoft writes the property names exactly as declared,
    /// lowercase included, so renaming them changes the JSON keys the page script reads.
    /// </summary>
    public class ChartData
    {
        public List<string> labels { get; set; }
        public List<ArDataSet> datasets { get; set; }
    }

    /// <summary>
    /// One chart series, meaning one risk level across all labels. Each entry in data is matched by
    /// position to the entry at the same index in ChartData.labels.
    /// </summary>
    public class ArDataSet
    {
        public string label { get; set; }
        public List<string> data { get; set; }
        public string backgroundColor { get; set; }
        public string hoverBackgroundColor { get; set; }
        public string borderColor { get; set; }
    }

    public class IndexModel : MasterPageModel
    {
        #region Variables
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options; the injected options are only passed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #endregion

        #region Properties
        /// <summary>
        /// Both properties build a new DB object on every access, so each call in OnPost works with
        /// a fresh instance.
        /// </summary>
        public ErgonomicsAnalysisDB _ergonomicsAnalysisDB => new ErgonomicsAnalysisDB(strConnectionString);
        public ErgonomicsEntryDB _ergonomicsEntryDB => new ErgonomicsEntryDB(strConnectionString);
                        
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Compared in upper case against "EMPLOYEE" and "OTHER". It decides both which analysis
        /// types are offered and which source type id the filter uses.
        /// </summary>
        [BindProperty]
        public string SourceTypeCheckBoxListIndex { get; set; } = "Employee";
        [BindProperty]
        public string SearchCodeDescription { get; set; }
        [BindProperty]
        public string SearchNameDescription { get; set; }
        [BindProperty]
        public string SearchLineDescription { get; set; }
        [BindProperty]
        public string? SearchDescriptionValue { get; set; }

        /// <summary>
        /// Read once in the constructor from the query string; the private setter means only this
        /// class assigns it.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Holds the serialized ChartData string after a POST with results, and an empty string
        /// when the query returns no rows.
        /// </summary>
        [BindProperty]
        public object _ChartData { get; set; }
        [BindProperty]
        public int TypeId { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public int CompanyGroupId { get; set; }
        [BindProperty]
        public int SectorId { get; set; }
        [BindProperty]
        public int VerticalId { get; set; }
        [BindProperty]
        public List<SelectListItem> BusinessList { get; set; }
        [BindProperty]
        public List<SelectListItem> VerticalList { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyGroupList { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyList { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlType { get; set; }
        [BindProperty]
        public List<ErgonomicsAnalysisPagination> _ErgonomicsEntryPagination { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// The connection string must be set before SetScreenTitle, which takes it as an argument.
        /// A missing hdnNavId casts to a null string, which Convert.ToInt32 turns into 0. A
        /// non-numeric value throws into the catch, which also skips GetPermission, so AllowCreate
        /// stays false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle(BaseFrameworkBE.SupportScreenId.Ergonomics.ErgonomicsAnalysis, strConnectionString);
                hdnNavId = Convert.ToInt32((string?)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Checks only the Create permission for this task. If the check throws, the error is
        /// logged and AllowCreate keeps its previous value.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Ergonomics.ErgonomicsAnalysis, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Only the top-level sector list is loaded here. The vertical, company group and company
        /// lists stay empty until the AJAX handlers below fill them.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                BusinessList = await _ergonomicsEntryDB.GetSectorDropdown();
                LoadTypeDropDownList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Builds the analysis-type list from SourceTypeCheckBoxListIndex. For "Employee" it yields
        /// -Select-(0), Department Wise(1), Section Wise(2), Location Wise(3); any other value
        /// yields only -Select-(0) and Location Wise(3). The local variable shadows the property,
        /// so the final assignment needs the this. prefix.
        /// </summary>
        private void LoadTypeDropDownList()
        {
            var ddlType = new List<SelectListItem>()
            {
                new SelectListItem() { Text = "-Select-", Value = "0" }
            };

            if (SourceTypeCheckBoxListIndex.ToUpper() == "EMPLOYEE")
            {
                ddlType.Add(new SelectListItem() { Text = "Department Wise", Value = "1" });
                ddlType.Add(new SelectListItem() { Text = "Section Wise", Value = "2" });
            }

            ddlType.Add(new SelectListItem() { Text = "Location Wise", Value = "3" });

            // Set the type-specific list
            this.ddlType = ddlType;
        }


        /// <summary>
        /// Razor Pages maps this to handler "BusinessId". It returns the verticals for the given
        /// sector id string, or a JSON null if the lookup throws.
        /// </summary>
        public async Task<JsonResult> OnGetBusinessId(string sectorids)
        {
            try
            {
                var VerticalList = await _ergonomicsEntryDB.GetVerticalList(sectorids);

                return new JsonResult(VerticalList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                return new JsonResult(null);
            }
        }

        /// <summary>
        /// Second step of the cascade: returns the company groups for the chosen vertical id
        /// string, or a JSON null on failure.
        /// </summary>
        public async Task<JsonResult> OnGetVerticalChange(string verticalids)
        {
            try
            {
                var CompanyGroupList = await _ergonomicsEntryDB.GetCompanyGroup(verticalids);

                return new JsonResult(CompanyGroupList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                return new JsonResult(null);
            }
        }

        /// <summary>
        /// Last step of the cascade: returns the companies for the chosen company group id string,
        /// or a JSON null on failure.
        /// </summary>
        public async Task<JsonResult> OnGetCompanyGroupChange(string CompanyGroupId)
        {
            try
            {
                var CompanyList = await _ergonomicsEntryDB.GetCompanyGroupChange(CompanyGroupId);

                return new JsonResult(CompanyList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                return new JsonResult(null);
            }
        }

        /// <summary>
        /// Applies the same rules as LoadTypeDropDownList, but to the name argument, and returns an
        /// empty or null name as the non-employee list. It runs synchronously and is wrapped in
        /// Task.FromResult. On failure it returns an object with an error field rather than null.
        /// </summary>
        public Task<JsonResult> OnGetLoadTypeDropdown(string name)
        {
            try
            {
                var newTypeList = new List<SelectListItem>()
                {
                    new SelectListItem { Text = "-Select-", Value = "0" }
                };

                if (!string.IsNullOrEmpty(name) && name.ToUpper() == "EMPLOYEE")
                {
                    newTypeList.Add(new SelectListItem { Text = "Department Wise", Value = "1" });
                    newTypeList.Add(new SelectListItem { Text = "Section Wise", Value = "2" });
                }

                newTypeList.Add(new SelectListItem { Text = "Location Wise", Value = "3" });

                return Task.FromResult(new JsonResult(newTypeList));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error in OnGetLoadTypeDropdown: {Message}", ex.Message);
                return Task.FromResult(new JsonResult(new { error = "An error occurred while loading dropdown data." }));
            }
        }


        /// <summary>
        /// Runs the search only when an analysis type other than -Select- (0) is posted. With 0 it
        /// sets a validation message and skips the query.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                var filter = new ErgonomicsAnalysisFilter();

                if (TypeId > 0)
                {
                    // "OTHER" selects source type 1009; every other value, "Employee" included,
                    // selects 95.
                    if (SourceTypeCheckBoxListIndex.ToUpper() == "OTHER")
                    {
                        filter.SourceTypeId = 1009;
                    }
                    else
                    {
                        filter.SourceTypeId = 95;
                    }

                    filter.FilterType = TypeId;

                    // OrgId is turned into text, parsed as a short, then widened to int. A value
                    // outside the short range throws OverflowException, which the outer catch
                    // reports as a loading error.
                    filter.OrgId = (int)short.Parse(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());

                    // Set related filters based on SourceTypeId
                    if (SourceTypeCheckBoxListIndex.ToUpper() == "OTHER")
                    {
                        filter.SourceTypeId = 1009;
                        filter.CompanyId = 0;
                        filter.CompanyGroupId = 0;
                        filter.SectorId = 0;
                        filter.VerticalId = 0;
                    }
                    else
                    {
                        filter.SourceTypeId = 95;
                        filter.CompanyId = CompanyId;
                        filter.CompanyGroupId = CompanyGroupId;
                        filter.SectorId = SectorId;
                        filter.VerticalId = VerticalId;
                    }

                    _ErgonomicsEntryPagination = await _ergonomicsAnalysisDB.GetErgonomicsAnalysisPagination(filter);

                    // Only a non-empty result is passed to GetChartInfoData. An empty list leaves
                    // _ChartData as an empty string, which the page can test for.
                    if (_ErgonomicsEntryPagination.Count > 0)
                    {
                        _ChartData = Newtonsoft.Json.JsonConvert.SerializeObject(GetChartInfoData(_ErgonomicsEntryPagination));
                    }
                    else
                    {
                        _ChartData = "";
                    }
                }
                else
                {
                    TempData["ValidationMessage"] = "Please select Analysis Type";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }

            // Load the master data for the dropdown once after the logic
            BusinessList = await _ergonomicsEntryDB.GetSectorDropdown();

            // Retaining previous values
            if (SectorId > 0)
            {
                var verticals = await _ergonomicsEntryDB.GetVerticalList(SectorId.ToString());
                VerticalList = verticals;
            }
            if (VerticalId > 0)
            {
                var companyGroups = await _ergonomicsEntryDB.GetCompanyGroup(VerticalId.ToString());
                CompanyGroupList = companyGroups;
            }
            if (CompanyGroupId > 0)
            {
                var companyLists = await _ergonomicsEntryDB.GetCompanyGroupChange(CompanyGroupId.ToString());
                CompanyList = companyLists;
            }

            // Rebuilt from the posted source type, so after choosing "Other" the list no longer
            // offers Department Wise or Section Wise.
            LoadTypeDropDownList();

            return Page();
        }



        /// <summary>
        /// Builds four series in a fixed order (High, Medium, Low, No Risk), each holding one value
        /// per row. For example, rows A(High "3", Medium "1", Low "0", No "5") and B(High "2", …)
        /// give labels ["A","B"] and High Risk data ["3","2"]. With a null or empty list no columns
        /// are added, so the result has empty labels and datasets.
        /// </summary>
        public ChartData GetChartInfoData(List<ErgonomicsAnalysisPagination> _ErgonomicsEntryPagination)
        {
            ChartData chartData = new ChartData()
            {
            };

            List<string> ColumnList = new List<string>();
            List<string> Label = new List<string>();
            List<string> BackgroundColorList = new List<string>();

            if (_ErgonomicsEntryPagination != null && _ErgonomicsEntryPagination.Count > 0)
            {
                // The order of these names fixes the index i used below: 0 reads HighRiskValue, 1
                // MediumRiskValue, 2 LowRiskValue and 3 NoRiskValue.
                var newColumnName = "High Risk";
                ColumnList.Add(newColumnName);
                BackgroundColorList.Add(GetColor(1));

                var newColumnName1 = "Medium Risk";
                ColumnList.Add(newColumnName1);
                BackgroundColorList.Add(GetColor(2));

                var newColumnName2 = "Low Risk";
                ColumnList.Add(newColumnName2);
                BackgroundColorList.Add(GetColor(3));

                var newColumnName3 = "No Risk";
                ColumnList.Add(newColumnName3);
                BackgroundColorList.Add(GetColor(4));
            }

            if (_ErgonomicsEntryPagination != null && _ErgonomicsEntryPagination.Count > 0)
            {
                foreach (var item in _ErgonomicsEntryPagination)
                {
                    Label.Add(item.Name);
                }
            }

            chartData.labels = Label;
            List<ArDataSet> arDataSetList = new List<ArDataSet>();
            var i = 0;
            var j = 1;
            // Makes one pass over all rows per risk column, keeping each series' data in the same
            // order as labels.
            foreach (var item in ColumnList)
            {
                List<string> DataList = new List<string>();

                foreach (var items in _ErgonomicsEntryPagination)
                {
                    if (i == 0)
                    {
                        DataList.Add(items.HighRiskValue);
                    }
                    if (i == 1)
                    {
                        DataList.Add(items.MediumRiskValue);
                    }
                    if (i == 2)
                    {
                        DataList.Add(items.LowRiskValue);
                    }
                    if (i == 3)
                    {
                        DataList.Add(items.NoRiskValue);
                    }
                }

                j++;
                // The color is GetColor(i + 1), so High Risk uses case 1, Medium case 2, Low case
                // 3 and No Risk case 4. The hover and border colors are the same for every series.
                ArDataSet arDataSet = new ArDataSet()
                {
                    label = item,
                    backgroundColor = GetColor(i + 1),
                    data = DataList,
                    hoverBackgroundColor = "rgba(151, 90, 255, 0.9)",
                    borderColor = "transparent"
                };

                arDataSetList.Add(arDataSet);

                i++;
            }


            chartData.datasets = arDataSetList;

            return chartData;
        }

        /// <summary>
        /// Maps a column id to a fixed hex color. An id with no matching case falls through to the
        /// initial value, which equals case 0.
        /// </summary>
        private string GetColor(int ColumnID)
        {
            var strColor = "#FF6384";

            switch (ColumnID)
            {
                case 0: // Red
                    strColor = "#FF6384";
                    break;
                case 1:
                    strColor = "#F55252";
                    break;
                case 2:

                    strColor = "#D35400";
                    break;
                case 3: // Yellow
                    strColor = "#FFCE56";
                    break;
                case 4: // Green

                    strColor = "#7ac09c";
                    break;
                case 5:
                    strColor = "#C0C0C0";
                    break;
                case 6:

                    strColor = "#cc65fe";
                    break;
                case 7:

                    strColor = "#196F3D";
                    break;
                case 8:
                    strColor = "#5499C7";

                    break;
                case 9:
                    strColor = "#E67E22";
                    break;
            }
            return strColor;
        }

        #endregion
    }
}
