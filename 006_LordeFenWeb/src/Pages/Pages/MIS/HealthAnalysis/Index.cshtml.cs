/*
 * Backs a Razor page that charts health-analysis results by department or location and exports
 * them as a PDF report. A GET loads the indicator labels, and AJAX handlers fill the examination
 * type, location, round group and round drop-downs. A form POST checks the five selections, loads
 * count or health-index rows through HealthParameterMasterDB and turns them into chart JSON in
 * _ChartData. OnGetProcessRequest builds a ReportDetail that names a stored procedure and its
 * parameters, hands it to CommonFunction and returns the generated file path. TypeId drives every
 * branch: 1–4 are count or percentage views split into indicator datasets, while 5 and 6 are
 * single-series health-index views.
 */
#pragma warning disable 1591

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysis
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using Newtonsoft.Json;
    using LordeFen.Core;
    using LordeFen.Core.Business.ClinicalInformationBE;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Core.Framework.UtilityBE;
    using LordeFen.Web.Pages.Pages.MIS.HealthAnalysisComparison;
    using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
    using LordeFen.Infrastructure.Framework.UtilityDA;
    using LordeFen.SessionHelper;
    using LordeFen.Web.Controllers;
    using LordeFen.Web.Pages.Pages.Common;
    using Serilog;

    #endregion Using Directives

    /// <summary>
    /// Index Class
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        #region ConfigurationSetting

        /// <summary>
        /// Connection settings used by every data helper on the page; the constructor fills it from
        /// getconnectionstring rather than from the injected options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Configuration handed to HealthParameterMasterDB, CommonFunction and CommonController
        /// each time one of them is built.
        /// </summary>
        public readonly IConfiguration Configuration;
        /// <summary>
        /// Hosting environment, used here only to build CommonController.
        /// </summary>
        private readonly IWebHostEnvironment env;

        #endregion ConfigurationSetting

        #region ViewPageProperites

        /// <summary>
        /// Page title, resolved once in the constructor from the screen id.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// Selected examination type; LoadDropDown loads round groups only when it is above zero,
        /// and Validate rejects zero or less.
        /// </summary>
        [BindProperty]
        [Required]
        public int ExaminationTypeId { get; set; }

        /// <summary>
        /// Options for the examination type list, refilled by LoadDropDown on each POST so a
        /// redisplayed page still has its choices.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }

        /// <summary>
        /// Selected round group; rounds are loaded only when both this and ExaminationTypeId are
        /// positive.
        /// </summary>
        [BindProperty]
        [Required]
        public int RoundGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; }

        /// <summary>
        /// Selected sub location; Validate requires it above zero, and it is passed to both
        /// analysis queries and to the round list.
        /// </summary>
        [BindProperty]
        public int StoreLocationId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStoreLocation { get; set; }

        /// <summary>
        /// Chart kind from the fixed list 1–6 built by LoadTypeDropDownList; it picks the query,
        /// the ISEmployee and Type flags and the dataset layout.
        /// </summary>
        [BindProperty]
        public int TypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlType { get; set; }

        /// <summary>
        /// Selected round; GetHealthAnalysisData passes it as the first (ISMachine) argument to
        /// both queries.
        /// </summary>
        [BindProperty]
        public int RoundId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

        /// <summary>
        /// Bound grid data; OnPostLoadDropDown declares a local of the same name, so that handler
        /// does not fill this property.
        /// </summary>
        [BindProperty]
        public DataSet dsGrid { get; set; }

        /// <summary>
        /// Holds the serialized ChartData JSON after a POST that returns rows, or an empty string
        /// when there are none or when the drop-downs are reloaded.
        /// </summary>
        [BindProperty]
        public object _ChartData { get; set; }

        /// <summary>
        /// Rows from the last analysis query that returned data; left unset when the query returns
        /// nothing.
        /// </summary>
        [BindProperty]
        public List<HealthIndexParameter> lstHealthIndexParameter { get; set; }

        /// <summary>
        /// Set true at the end of OnPost whenever no exception occurs, even when Validate failed;
        /// OnPostLoadDropDown clears it.
        /// </summary>
        [BindProperty]
        public bool IsDisplayTable { get; set; }

        /// <summary>
        /// Indicator label rows from CommonMasterDB; GetChartInfoData reads entries 0 to 5 by
        /// position, so count and percentage charts need at least six entries.
        /// </summary>
        public List<IndicatorConfiguration> IndicatorLabels { get; set; }

        #endregion ViewPageProperites

        #region ServicieMethodGetSet

        /// <summary>
        /// Each access builds a fresh clConn, so several uses in one handler work on separate
        /// instances over the same connection settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// New HealthParameterMasterDB on every access; it runs the count and health-index queries.
        /// </summary>
        private HealthParameterMasterDB HealthIndexParameterServiceClient
        {
            get
            {
                return new HealthParameterMasterDB(this.strConnectionString, this.Configuration);
            }
        }

        /// <summary>
        /// New CommonFunction on every access; used here only to generate the PDF report.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(this.strConnectionString, this.Configuration);
            }
        }

        /// <summary>
        /// New CommonController on each access, built with the page's context accessor and
        /// environment; it supplies the examination type list.
        /// </summary>
        public CommonController _commonController { get => new CommonController(this.strConnectionString, this._httpContextAccessor, this.Configuration, this.env); }

        #endregion ServicieMethodGetSet

        /// <summary>
        /// Constructor for Index Page.
        /// </summary>
        /// <param name="_strConnectionString">The application connection string.</param>
        /// <param name="httpContextAccessor">The httpContextAccessor.</param>
        /// <param name="configuration">The configuration from app settings.</param>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString
                                                , IHttpContextAccessor httpContextAccessor
                                                , IConfiguration configuration,
                                                IWebHostEnvironment _env)
                                                : base(httpContextAccessor
                                                , _strConnectionString)
        {
            // Assigned before SetScreenTitle on the next line, which reads it; the base class
            // still receives the injected options.
            this.strConnectionString = this.getconnectionstring(configuration);
            this.ScreenName = SetScreenTitle(MISScreenId.MIS.HealthAnalysis, this.strConnectionString);
            this.Configuration = configuration;
            this.env = _env;
        }

        /// <summary>
        /// To Load The List
        /// </summary>
        public async Task OnGet()
        {
            // Loads the indicator labels on first display by blocking on the task's Result;
            // GetChartInfoData depends on these labels for the indicator columns.
            CommonMasterDB commonServiceClient = new CommonMasterDB(this.strConnectionString);
            this.IndicatorLabels = commonServiceClient.GetIndicatorConfigurationLabel().Result;
        }

        /// <summary>
        /// To load the drop-down data.
        /// </summary>
        /// <returns>The drop-down data as JSON.</returns>
        public async Task<JsonResult> OnPostLoadDropDown()
        {
            JsonResult jsonResult;
            // Local DataSet that hides the bound dsGrid property inside this handler.
            DataSet dsGrid = new DataSet();
            try
            {
                string sql = string.Empty;

                // Clears any chart and hides the table whenever the drop-downs are reloaded.
                this._ChartData = "";
                this.IsDisplayTable = false;

                // Same seven entries as LoadTypeDropDownList; Validate rejects the -1 placeholder
                // because it is not above zero.
                List<SelectListItem> typeList = new List<SelectListItem>()
                {
                    new SelectListItem() { Text = "-Select-", Value = "-1"},
                    new SelectListItem(){ Text = "Departmentwise Count", Value = "1"},
                    new SelectListItem(){ Text = "Departmentwise Percentage", Value = "2"},
                    new SelectListItem(){ Text = "Locationwise Count", Value = "3"},
                    new SelectListItem(){ Text = "Locationwise Percentage", Value = "4"},
                    new SelectListItem(){ Text = "Department Health Index", Value = "5"},
                    new SelectListItem(){ Text = "Location Health Index", Value = "6"},
                };

                this.ddlType = typeList;

                // The two scripts are joined into one batch, and the code reads Tables[0] as
                // examination types and Tables[1] as locations, so their order fixes the table
                // order.
                sql = ExaminationSQLScripts.HealthAnalysisddlExaminationType;
                sql = sql + ExaminationSQLScripts.HealthAnalysisddlStoreLocation;
                // All three parameters are passed as strings: @rIsObsolete gets false.ToString(),
                // and the org and user ids come from SecuritySession.UserProfile.
                DataSet resultDS = await this.clConnObj.getDataSetAsync(sql, CommandType.Text,
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                   clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()));

                dsGrid = resultDS;
                // Builds the object text by hand, wrapping each DataTableToJSON result in brackets
                // and serializing ddlType; because JsonResult is given a string, the response body
                // is that text as a JSON string, which the client must parse again.
                jsonResult = new JsonResult("{\"ExaminationType\" : [" + clConnObj.DataTableToJSON(dsGrid.Tables[0]) + "], \"StoreLocation\" : [" + this.clConnObj.DataTableToJSON(dsGrid.Tables[1]) + "], \"Type\" : " + JsonConvert.SerializeObject(this.ddlType) + "}");
            }
            catch (Exception e)
            {
                // Any failure, including a missing second table, is logged, and the client
                // receives the number 0 instead of the object.
                Log.Error(e, e.Message);
                jsonResult = new JsonResult(0);
            }

            return jsonResult;
        }

        /// <summary>
        /// Fills ddlStoreLocation from the same location script used by LoadDropDown, with org and
        /// user ids taken from the profile.
        /// </summary>
        public async Task LoadStoreLocation()
        {
            string sql = ExaminationSQLScripts.HealthAnalysisddlStoreLocation;
            var resultDS = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.BigInt, false.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()));
            this.ddlStoreLocation = resultDS.ToList(); ;
        }

        public async Task<ActionResult> OnPost()
        {
            try
            {
                // A binding or Required failure redisplays the page with the examination-type
                // message and freshly reloaded drop-downs, without running any query.
                if (!this.ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "Select Examination Type";
                    await LoadDropDown();
                    this.LoadTypeDropDownList();
                    return this.Page();
                }

                // Drop-downs are rebuilt from the current selections before the query, so the
                // returned page lists round groups and rounds for the chosen examination type.
                await LoadDropDown();
                this.LoadTypeDropDownList();
                // Validate puts the message for the first missing selection in TempData; labels
                // are reloaded only when all five selections are set, and GetHealthAnalysisData
                // checks Validate again.
                if (Validate())
                {
                    CommonMasterDB commonServiceClient = new CommonMasterDB(this.strConnectionString);
                    this.IndicatorLabels = commonServiceClient.GetIndicatorConfigurationLabel().Result;
                    await GetHealthAnalysisData();
                }

                // Runs whether or not Validate passed, so the table area is shown with or without
                // data.
                this.IsDisplayTable = true;
            }
            catch (Exception ex)
            {
                // Errors are logged, and the page is still returned with whatever properties were
                // set before the failure.
                Log.Error(ex, ex.Message);
            }

            return this.Page();
        }

        /// <summary>
        /// Maps TypeId onto the flags the data layer expects, runs one query and stores the rows
        /// both on the page and in ExaminationSession.
        /// </summary>
        public async Task GetHealthAnalysisData()
        {
            // ISMachine receives RoundId; ISEmployee and Type stay 0 unless a branch below sets
            // them.
            int ISMachine = 0;
            int ISEmployee = 0;
            int Type = 0;

            if (!Validate())
            {
                return;
            }

            int examinationtypeid = ExaminationTypeId;
            int roundgroupid = RoundGroupId;
            ISMachine = RoundId;
            // TypeId 1 gives ISEmployee 1 and Type 1; 2 gives 1 and 0; 3 gives 0 and 1; 4 matches
            // no branch and keeps 0 and 0.
            if (this.TypeId == 1)
            {
                ISEmployee = 1;
                Type = 1;
            }
            else if (this.TypeId == 2)
            {
                ISEmployee = 1;
                Type = 0;
            }
            else if (this.TypeId == 3)
            {
                ISEmployee = 0;
                Type = 1;
            }

            List<HealthIndexParameter> lsthealthanalysisdata;
            // Health-index views: TypeId 5 sends ISEmployee 1 and 6 sends 0, and no Type flag is
            // passed.
            if (TypeId == 5 || TypeId == 6)
            {
                if (this.TypeId == 5)
                {
                    ISEmployee = 1;
                }
                lsthealthanalysisdata = await this.HealthIndexParameterServiceClient.GetTotalHealthIndexGet(ISMachine, ISEmployee, examinationtypeid, roundgroupid, StoreLocationId);
            }
            else
            {
                // Count and percentage views, TypeId 1–4, also pass the Type flag; e.g. TypeId 2
                // with RoundId 7 calls (7, 1, 0, examination type, round group, location).
                lsthealthanalysisdata = await this.HealthIndexParameterServiceClient.GetCountHealthAnalysis(ISMachine, ISEmployee, Type, examinationtypeid, roundgroupid, StoreLocationId);
            }

            // Only a non-empty result replaces the session copy and builds a chart; an empty one
            // leaves the session list unchanged and sets the chart to an empty string.
            if (lsthealthanalysisdata.Count > 0)
            {
                ExaminationSession.HealthIndexParameterDataList = lsthealthanalysisdata;
                this.lstHealthIndexParameter = lsthealthanalysisdata;
                this._ChartData = JsonConvert.SerializeObject(GetChartInfoData(lstHealthIndexParameter));
            }
            else
            {
                this._ChartData = "";
            }
        }

        /// <summary>
        /// Turns the rows into a chart shape: labels are the row names in order, and datasets come
        /// from the headers chosen here, one per non-obsolete indicator for TypeId 1–4 or a single
        /// Percentage series for 5 and 6. A null or empty list yields no headers, no labels and no
        /// datasets.
        /// </summary>
        public ChartData GetChartInfoData(List<HealthIndexParameter> HealthIndexList)
        {
            ChartData chartData = new ChartData();
            List<string> columnheader = new List<string>();
            List<string> labels = new List<string>();
            List<string> hexcolor = new List<string>();
            List<ArDataSet> dataset;
            if (HealthIndexList != null && HealthIndexList.Count > 0)
            {
                // Health-index views use one fixed header and do not read IndicatorLabels at all.
                if (this.TypeId == 5 || this.TypeId == 6)
                {
                    columnheader.Add("Percentage");
                    hexcolor.Add(this.GetColor(1));
                }
                else
                {
                    string headerpath1 = string.Empty;
                    string headerpath2 = string.Empty;
                    string headerpath3 = string.Empty;
                    string headerpath4 = string.Empty;
                    string headerpath5 = string.Empty;
                    string headerpath6 = string.Empty;
                    // Each of the six positions adds a header only when it is not obsolete; its
                    // custom label is used only if its Code matches the position ('1' for the
                    // first) and the label is not empty, otherwise the built-in name is used.
                    if (!IndicatorLabels[0].IsObsolete)
                    {
                        if (IndicatorLabels[0].Code == "1" && IndicatorLabels[0].IndicatorLabel != "")
                            headerpath1 = IndicatorLabels[0].IndicatorLabel;
                        else
                            headerpath1 = "High Risk";

                        columnheader.Add(headerpath1);
                        hexcolor.Add(this.GetColor(1));
                    }
                    if (!IndicatorLabels[1].IsObsolete)
                    {
                        if (IndicatorLabels[1].Code == "2" && IndicatorLabels[1].IndicatorLabel != "")
                            headerpath2 = IndicatorLabels[1].IndicatorLabel;
                        else
                            headerpath2 = "Moderate Risk";

                        columnheader.Add(headerpath2);
                        hexcolor.Add(this.GetColor(2));
                    }
                    if (!IndicatorLabels[2].IsObsolete)
                    {
                        if (IndicatorLabels[2].Code == "3" && IndicatorLabels[2].IndicatorLabel != "")
                            headerpath3 = IndicatorLabels[2].IndicatorLabel;
                        else
                            headerpath3 = "Low Risk";

                        columnheader.Add(headerpath3);
                        hexcolor.Add(this.GetColor(3));
                    }

                    if (!IndicatorLabels[3].IsObsolete)
                    {
                        if (IndicatorLabels[3].Code == "4" && IndicatorLabels[3].IndicatorLabel != "")
                            headerpath4 = IndicatorLabels[3].IndicatorLabel;
                        else
                            headerpath4 = "Healthy";
                        columnheader.Add(headerpath4);
                        hexcolor.Add(this.GetColor(4));
                    }

                    if (!IndicatorLabels[4].IsObsolete)
                    {
                        if (IndicatorLabels[4].Code == "5" && IndicatorLabels[4].IndicatorLabel != "")
                            headerpath5 = IndicatorLabels[4].IndicatorLabel;
                        else
                            headerpath5 = "Very Healthy";
                        columnheader.Add(headerpath5);
                        hexcolor.Add(this.GetColor(5));
                    }

                    // Sixth and last position; an obsolete entry anywhere simply leaves fewer
                    // headers and therefore fewer datasets.
                    if (!IndicatorLabels[5].IsObsolete)
                    {
                        if (IndicatorLabels[5].Code == "6" && IndicatorLabels[5].IndicatorLabel != "")
                            headerpath6 = IndicatorLabels[5].IndicatorLabel;
                        else
                            headerpath6 = "Classic Well";
                        columnheader.Add(headerpath6);
                        hexcolor.Add(this.GetColor(6));
                    }
                }
            }

            // Row names become the chart labels in list order, which is the same order as each
            // dataset's values.
            if (HealthIndexList != null && HealthIndexList.Count > 0)
            {
                foreach (HealthIndexParameter healthIndex in HealthIndexList)
                {
                    labels.Add(healthIndex.Name);
                }
            }
            chartData.labels = labels;
            dataset = new List<ArDataSet>();
            int Intcolumncount = 0;
            int Intindicator = 0;
            int Intcount = 1;
            // Builds one dataset per header, and every dataset has one value per list item, so its
            // data lines up with labels. For count and percentage types, each header takes the
            // values of its own indicator: the first indicator VeryPoor, the second Poor, and so
            // on through ClassicWell as the sixth. For types 5 and 6 there is a single
            // "Percentage" dataset.
            foreach (var item in columnheader)
            {
                // Skips obsolete indicator positions so that values follow the header they belong
                // to; e.g. with position 1 obsolete the headers are positions 0, 2, 3, 4 and 5,
                // and for the second header Intindicator moves from 1 to 2 and takes Fair values.
                while (TypeId != 5 && TypeId != 6 && IndicatorLabels[Intindicator].IsObsolete)
                    Intindicator = Intindicator + 1;
                // One value per row, in the same order as labels.
                List<decimal> lstarray = new List<decimal>();
                foreach (HealthIndexParameter healthIndex in HealthIndexList)
                {
                    if (TypeId == 5 || TypeId == 6)
                    {
                        lstarray.Add(healthIndex.Percentage);
                    }
                    else
                    {
                        if (Intindicator == 0)
                            lstarray.Add(healthIndex.VeryPoor);
                        if (Intindicator == 1)
                            lstarray.Add(healthIndex.Poor);
                        if (Intindicator == 2)
                            lstarray.Add(healthIndex.Fair);
                        if (Intindicator == 3)
                            lstarray.Add(healthIndex.Good);
                        if (Intindicator == 4)
                            lstarray.Add(healthIndex.Excellent);
                        if (Intindicator == 5)
                            lstarray.Add(healthIndex.ClassicWell);
                    }
                }
                Intcount = Intcount + 1;
                ArDataSet arDataSet = new ArDataSet();
                arDataSet.label = item;
                // Colour follows the dataset's position, not its indicator: in the example above
                // the Fair dataset gets GetColor(2), while the header pass used GetColor(3) for
                // it.
                arDataSet.backgroundColor = this.GetColor(Intcolumncount + 1);
                arDataSet.data = lstarray;
                // Hover colour and border are the same for every dataset.
                arDataSet.hoverBackgroundColor = "rgba(151, 90, 255, 0.9)";
                arDataSet.borderColor = "transparent";
                dataset.Add(arDataSet);
                Intcolumncount = Intcolumncount + 1;
                Intindicator = Intindicator + 1;
            }
            chartData.datasets = dataset;
            return chartData;
        }

        /// <summary>
        /// Maps a column number to a hex colour; 0 and any number outside 0–9 give the same default
        /// colour.
        /// </summary>
        private string GetColor(int ColumnID)
        {
            string backgroundColor = "#FF6384";
            switch (ColumnID)
            {
                case 0:
                    backgroundColor = "#FF6384";
                    break;

                case 1:
                    backgroundColor = "#36A2EB";
                    break;

                case 2:
                    backgroundColor = "#FFCE56";
                    break;

                case 3:
                    backgroundColor = "#D35400";
                    break;

                case 4:
                    backgroundColor = "#CD5C5C";
                    break;

                case 5:
                    backgroundColor = "#C0C0C0";
                    break;

                case 6:
                    backgroundColor = "#cc65fe";
                    break;

                case 7:
                    backgroundColor = "#196F3D";
                    break;

                case 8:
                    backgroundColor = "#5499C7";
                    break;

                case 9:
                    backgroundColor = "#E67E22";
                    break;
            }

            return backgroundColor;
        }

        /// <summary>
        /// Select - Filter RoundGroup
        /// </summary>
        /// <returns>List of round groups</returns>
        public JsonResult OnGetBindRoundGroup(string ExaminatonType)
        {
            try
            {
                // Any error, such as a null ExaminatonType, is logged and answered with an empty
                // string rather than an empty list.
                return new JsonResult(this.BindRoundGroupDropDown(ExaminatonType));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public JsonResult OnGetBindRound(string RoundGroup, string ExaminationType, string StoreLocation)
        {
            try
            {
                // Without a round group an empty list is returned; a null ExaminationType or
                // StoreLocation still reaches BindRoundDropDown and ends in the catch.
                if (RoundGroup != null)
                {
                    return new JsonResult(this.BindRoundDropDown(RoundGroup, ExaminationType, StoreLocation));
                }
                else
                {
                    return new JsonResult(new List<SelectListItem>());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public List<SelectListItem> BindRoundDropDown(string RoundGroup, string ExaminationType, string StoreLocation)
        {
            // Single quotes are removed from each value before it is sent as a BigInt parameter; a
            // null argument throws here.
            RoundGroup = RoundGroup.Replace("'", "");
            ExaminationType = ExaminationType.Replace("'", "");
            StoreLocation = StoreLocation.Replace("'", "");
            string sql = string.Empty;

            // Examination type '2' uses the recheck round script; every other type uses the plain
            // round script with the same five parameters.
            if (ExaminationType == "2")
            {
                sql = ExaminationSQLScripts.GetRoundRecheckByRoundGroupIdWithStoreloc;
            }
            else
            {
                sql = ExaminationSQLScripts.GetRoundByRoundGroupIdWithStoreloc;
            }

            // Blocks on the async query's Result, so this method and its handlers stay
            // synchronous.
            IEnumerable<SelectListItem> resultDS = this.clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                         clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.BigInt, ExaminationType),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, RoundGroup),
                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, StoreLocation)).Result;
            return resultDS.ToList();
        }

        public List<SelectListItem> BindRoundGroupDropDown(string ExaminatonType)
        {
            // Quotes are removed as in BindRoundDropDown; the list is filtered by main type and
            // the user's org.
            ExaminatonType = ExaminatonType.Replace("'", "");
            string sql = ExaminationSQLScripts.GetRoundGroupByMaintypeId;
            IEnumerable<SelectListItem> resultDS = this.clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                         clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.BigInt, ExaminatonType),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return resultDS.ToList();
        }

        /// <summary>
        /// Checks the five selections in a fixed order and stops at the first value of zero or
        /// less, leaving only that message in TempData; e.g. a missing round group and a missing
        /// round report only 'Select Round Group'.
        /// </summary>
        private bool Validate()
        {
            if (ExaminationTypeId <= 0)
            {
                TempData["ErrorMessage"] = "Select Examination Type";
                return false;
            }
            if (RoundGroupId <= 0)
            {
                TempData["ErrorMessage"] = "Select Round Group";
                return false;
            }
            if (StoreLocationId <= 0)
            {
                TempData["ErrorMessage"] = "Select Sub Location";
                return false;
            }
            if (RoundId <= 0)
            {
                TempData["ErrorMessage"] = "Select Round";
                return false;
            }
            if (TypeId <= 0)
            {
                TempData["ErrorMessage"] = "Select Type";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads examination types and locations every time, then round groups and rounds only when
        /// their parent selections are positive; any failure is logged and keeps the lists loaded
        /// before it.
        /// </summary>
        public async Task LoadDropDown()
        {
            try
            {
                // Passes a fixed comma-separated list of ids as the filter argument to
                // CommonController.
                this.ddlExaminationType = await this._commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");

                string loactionsql = ExaminationSQLScripts.HealthAnalysisddlStoreLocation;
                IEnumerable<SelectListItem> ddlLoc = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(loactionsql, CommandType.Text,
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.BigInt, false.ToString()),
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                               clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()));
                ddlStoreLocation = ddlLoc.ToList();

                if (ExaminationTypeId > 0)
                    ddlRoundGroup = BindRoundGroupDropDown(ExaminationTypeId.ToString());
                // StoreLocationId may still be 0 here, and it is passed as is to the round query.
                if (RoundGroupId > 0 && ExaminationTypeId > 0)
                    ddlRound = BindRoundDropDown(RoundGroupId.ToString(), ExaminationTypeId.ToString(), StoreLocationId.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Same seven options as in OnPostLoadDropDown; both lists must match the TypeId branches
        /// in GetHealthAnalysisData and GetChartInfoData.
        /// </summary>
        private void LoadTypeDropDownList()
        {
            List<SelectListItem> typeList = new List<SelectListItem>()
                {
                    new SelectListItem() { Text = "-Select-", Value = "-1"},
                    new SelectListItem(){ Text = "Departmentwise Count", Value = "1"},
                    new SelectListItem(){ Text = "Departmentwise Percentage", Value = "2"},
                    new SelectListItem(){ Text = "Locationwise Count", Value = "3"},
                    new SelectListItem(){ Text = "Locationwise Percentage", Value = "4"},
                    new SelectListItem(){ Text = "Department Health Index", Value = "5"},
                    new SelectListItem(){ Text = "Location Health Index", Value = "6"},
                };

            this.ddlType = typeList;
        }

        /// <summary>
        /// Converts a table with 'Value' and 'Text' columns to list items; a null or empty table,
        /// or an error such as a missing column, gives null rather than an empty list.
        /// </summary>
        public List<SelectListItem> DatasetTolist(DataTable dt)
        {
            List<SelectListItem> testList = null;

            try
            {
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    testList = dt.AsEnumerable().Select(r => new SelectListItem
                    {
                        Value = r["Value"].ToString(),
                        Text = r["Text"].ToString()
                    }).ToList();
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return testList;
        }

        /// <summary>
        /// Builds the report request from the raw query-string values, sets PDF view mode and
        /// returns the path produced by CommonFunction as JSON; there is no try/catch, so a parse
        /// failure in GetParameters propagates out of this handler.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string _RoundGroupId, string _SubLocationId
        , string TypeId, string _RoundId, string _ExaminationTypeId, string Examinationtypetext
        , string RoundText, string TypeText)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(_RoundGroupId, _SubLocationId
                , TypeId, _RoundId, _ExaminationTypeId, Examinationtypetext
                , RoundText, TypeText, reportDetailData);
            // Set after GetReportDetail, so it applies to both report branches.
            reportDetailData.ViewMode = ReportGenerationMode.PDF.ToString();
            string FilePath;
            string _filePath = await this.commonFunction.GetReportDetail(reportDetailData, 1003);
            FilePath = _filePath;
            return new JsonResult(FilePath);
        }

        /// <summary>
        /// Fills the caller's ReportDetail in place: TypeId '5' or '6' selects the total
        /// health-index procedure and its dataset type, and any other value selects the count
        /// procedure. Both branches take StoreLocationId from the user's profile rather than from
        /// _SubLocationId and share the same parameter builder.
        /// </summary>
        private void GetReportDetail(string _RoundGroupId, string _SubLocationId
                , string TypeId, string _RoundId, string _ExaminationTypeId, string Examinationtypetext
                , string RoundText, string TypeText, ReportDetail reportDetailData)
        {
            ReportSProc reportSProc;
            if (TypeId == "5" || TypeId == "6")
            {
                reportDetailData.Id = 1188;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                reportSProc = new ReportSProc();
                reportDetailData.DataSetName = "HealthAnalysisTotalCount";
                reportSProc.Name = "[sExamination].[pTotalHealthIndexGet]";
                reportSProc.TableName = "pTotalHealthIndexGet";
                reportSProc.Parameters = GetParameters(_RoundGroupId, _SubLocationId
                , TypeId, _RoundId, _ExaminationTypeId, Examinationtypetext
                , RoundText, TypeText);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MIS.HealthAnalysisTotalCount);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else
            {
                reportDetailData.Id = 1187;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc SProc_main = new ReportSProc();
                reportDetailData.DataSetName = "pCountHealthIndexGet_new";
                SProc_main.Name = "[sExamination].[pCountHealthIndexGet]";
                SProc_main.TableName = "pCountHealthIndexGet";
                SProc_main.Parameters = GetParameters(_RoundGroupId, _SubLocationId
                , TypeId, _RoundId, _ExaminationTypeId, Examinationtypetext
                , RoundText, TypeText);
                reportDetailData.SProc.Add(SProc_main);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MIS.pCountHealthIndexGet_new);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
        }

        private List<ReportParameter> GetParameters(string _RoundGroupId, string _SubLocationId
        , string TypeId, string _RoundId, string _ExaminationTypeId, string Examinationtypetext
        , string RoundText, string TypeText)
        {
            int ISMachine = 0;
            int ISEmployee = 0;
            if (TypeId == "1")
            {
                ISMachine = 1;
                ISEmployee = 1;
            }
            else if (TypeId == "2")
            {
                ISMachine = 1;
                ISEmployee = 0;
            }
            else if (TypeId == "3")
            {
                ISMachine = 0;
                ISEmployee = 1;
            }

            if (TypeId == "5")
            {
                ISMachine = 1;
            }

            List<ReportParameter> reportSPParam = new List<ReportParameter>();
            ReportParameter reportParam = null;
            reportParam = new ReportParameter();
            reportParam.Name = "@rSetupId";
            // An empty or non-positive round id becomes 0; anything else, including text that does
            // not parse, is passed on as the original string, e.g. '-1' gives 0 and '12' gives
            // '12'.
            if (string.IsNullOrEmpty(_RoundId) || (int.TryParse(_RoundId, out int setupIdValue) && setupIdValue <= 0))
            {
                reportParam.Value = 0;
            }
            else
            {
                reportParam.Value = _RoundId;
            }
            reportParam.Type = DbType.String;
            reportSPParam.Add(reportParam);

            reportParam = new ReportParameter();
            reportParam.Name = "@rTypeId";
            reportParam.Value = ISMachine;
            reportParam.Type = DbType.String;
            reportSPParam.Add(reportParam);

            // Only count and percentage types carry @rSubTypeId, so the total-index procedure
            // receives one parameter fewer.
            if (TypeId == "1" || TypeId == "2" || TypeId == "3" || TypeId == "4")
            {
                reportParam = new ReportParameter();
                reportParam.Name = "@rSubTypeId";
                reportParam.Value = ISEmployee;
                reportParam.Type = DbType.String;
                reportSPParam.Add(reportParam);
            }

            reportParam = new ReportParameter();
            reportParam.Name = "@rSubType";
            // When an examination type is chosen, its display text is sent rather than its id; an
            // id of '0' or less sends 0.
            if (string.IsNullOrEmpty(_ExaminationTypeId) || (int.TryParse(_ExaminationTypeId, out int subTypeValue) && subTypeValue <= 0))
            {
                reportParam.Value = 0;
            }
            else
            {
                reportParam.Value = Examinationtypetext;
            }
            reportParam.Type = DbType.String;
            reportSPParam.Add(reportParam);

            reportParam = new ReportParameter();
            reportParam.Name = "@rSetup";
            // Same rule as @rSetupId, except that the round's display text is sent instead of its
            // id.
            if (string.IsNullOrEmpty(_RoundId) || (int.TryParse(_RoundId, out int setupValue) && setupValue <= 0))
            {
                reportParam.Value = 0;
            }
            else
            {
                reportParam.Value = RoundText;
            }
            reportParam.Type = DbType.String;
            reportSPParam.Add(reportParam);

            reportParam = new ReportParameter();
            reportParam.Name = "@rType";
            // The type text follows the same rule, so the '-1' placeholder sends 0.
            if (string.IsNullOrEmpty(TypeId) || (int.TryParse(TypeId, out int typeValue) && typeValue <= 0))
            {
                reportParam.Value = 0;
            }
            else
            {
                reportParam.Value = TypeText;
            }
            reportParam.Type = DbType.String;
            reportSPParam.Add(reportParam);

            // int.Parse throws on null or non-numeric input, so these three ids must be numeric
            // strings; the exception propagates out of OnGetProcessRequest.
            int rExaminationTypeId = int.Parse(_ExaminationTypeId);
            int rRoundGroupId = int.Parse(_RoundGroupId);
            int rStoreLocationId = int.Parse(_SubLocationId);

            reportParam = new ReportParameter();
            reportParam.Name = "@rMainTypeId";
            reportParam.Value = rExaminationTypeId;
            reportParam.Type = DbType.Int32;
            reportSPParam.Add(reportParam);

            reportParam = new ReportParameter();
            reportParam.Name = "@rSetupGroupId";
            reportParam.Value = rRoundGroupId;
            reportParam.Type = DbType.Int32;
            reportSPParam.Add(reportParam);

            reportParam = new ReportParameter();
            reportParam.Name = "@rStoreLocationId";
            reportParam.Value = rStoreLocationId;
            reportParam.Type = DbType.Int32;
            reportSPParam.Add(reportParam);

            return reportSPParam;
        }

        /// <summary>
        /// Returns the user's org and store location ids, using 0 for each when there is no
        /// profile.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            var userdata = SecuritySession.UserProfile;
            return new JsonResult(new { OrgId = userdata?.OrgId ?? 0, StoreLocationId = userdata?.StoreLocationId ?? 0 });
        }
        public JsonResult OnPostStoreLocationId()
        {
            // Returns the store location id as a string, or "0" when no profile is loaded.
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.StoreLocationId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }

        }
    }
}
