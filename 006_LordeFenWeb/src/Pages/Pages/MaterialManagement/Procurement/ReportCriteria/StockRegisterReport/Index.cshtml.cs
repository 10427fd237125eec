/*
 * A Razor page model for the stock register report screen. OnGet fills the date defaults and the
 * filter dropdowns, and the item-code and group handlers answer the page's lookup calls with JSON.
 * OnGetProcessRequest reloads the lookup lists and asks GetReportDetail to choose a stored
 * procedure and dataset type for the requested report id. GetParameters then builds that
 * procedure's parameter list and an HTML header text of the chosen filters. The finished
 * ReportDetail goes to CommonFunction.GetReportDetail, and the result is returned as JSON.
 * Database access goes through clConn, built from the connection strings that the constructor
 * resolves.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Text;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Portal.Portal.Service;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.Text.Json;
using System.Data;
using Newtonsoft.Json;
using System.Transactions;
using DocumentFormat.OpenXml.Vml.Office;
using Microsoft.Extensions.Caching.Memory;
using System.Data.SqlTypes;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockRegisterReport
{
    /// <summary>
    /// Holds the criteria state of one request: the bound filter fields, the dropdown lists and the
    /// header builders that GetParameters fills while the report request is prepared.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor and passed into every CommonFunction instance that the
        /// commonFunction property creates.
        /// </summary>
        public IConfiguration Configuration;
        /// <summary>
        /// Assigned once in the constructor from getconnectionstring; every data-access property
        /// below builds its object from this value, so they all fail if it stays unset.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read builds a fresh clConn, so two reads in one expression, such as building
        /// parameters and then executing, use two separate connection helper objects.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// A new CommonFunction is built on each access from the connection strings and
        /// Configuration, so it carries no state between calls.
        /// </summary>
        private Common.CommonFunction commonFunction
        {
            get { return new Common.CommonFunction(strConnectionString, Configuration); }
        }
        /// <summary>
        /// Like the other data-access properties, this builds a new SecurityDB on each read instead
        /// of caching one.
        /// </summary>
        public LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB SecurityServiceClient { get { return new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB(strConnectionString); } }
        private ExaminationService ExaminationServiceClient { get { return new ExaminationService(strConnectionString); } }
        /// <summary>
        /// Used by both item-code handlers to look up a single item by code or title for the user's
        /// organisation, store location and location.
        /// </summary>
        public StockTransferRequestDB stockTransferRequestDB { get { return new StockTransferRequestDB(strConnectionString); } }
        public ExaminationDB DataAccessObjectExam { get { return new ExaminationDB(strConnectionString, _AppSetting); } }
        private IOptions<AppSettings> _AppSetting;

        public string? ItemCode { get; set; }

        [BindProperty]
        public string? ItemCodeAutoComplete { get; set; }

        [BindProperty]
        public string? ViewMode { get; set; }

        [BindProperty]
        public bool AllowDirectIssue { get; set; }

        [BindProperty]
        public string? EmployeeSubType { get; set; }
        [BindProperty]
        public string? Itemlike { get; set; }

        [BindProperty]
        public string? ItemName { get; set; }

        [BindProperty]
        public string? MainGroup { get; set; }

        [BindProperty]
        public string? Subgroup { get; set; }

        [BindProperty]
        public string? ScreenName { get; set; }

        [BindProperty]
        public int Report { get; set; }

        [BindProperty]
        public string? SubGroup { get; set; }

        [BindProperty]
        public string? StockItemCategory { get; set; }

        [BindProperty]
        public int ItemNameAutoComplete { get; set; }

        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId 
        { get; set; }
        [BindProperty]
        public string? hdnReferenceEmployeeId 
        { get; set; }

        [BindProperty]
        public string? EmployeeCode { get; set; }

        [BindProperty]
        public string? TagBox { get; set; }

        [BindProperty]
        public int TranscationNo { get; set; }

        [BindProperty]
        public string? Tag { get; set; }

        [BindProperty]
        public string? IsBlockedForIssue { get; set; }

        [BindProperty]
        public bool Detail { get; set; }

        /// <summary>
        /// GetReportDetail reads this page property directly, not a handler argument, and passes it
        /// to GetParameters, where stringbuilder adds it to the report header when it is not null.
        /// </summary>
        [BindProperty]
        public string? ItemNameLike { get; set; }

        /// <summary>
        /// Filled by OnGet for the page and again by OnGetProcessRequest, because stringbuilder
        /// looks up the selected main group's display text in this list by its Value.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlMainGroup { get; set; } = default!;

        [BindProperty]
        public List<SelectListItem> ddlStockItemCategory { get; set; } = default!;

        
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; } = default!;

        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; } = default!;

        [BindProperty]
        public List<SelectListItem> ddlSubGroup { get; set; } = default!;

        [BindProperty]
        public List<SelectListItem> ddlTagBox { get; set; } = default!;

        [BindProperty]
        public List<SelectListItem> ddlMainType { get; set; } = default!;

        /// <summary>
        /// OnGet sets this to today; its display format dd/MM/yyyy matches the format GetParameters
        /// expects when it parses the date strings sent to the report handler.
        /// </summary>
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; } 
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// After OnGet this holds the same list object as ddlMainGroup, not a copy, so a change
        /// made through one is visible through the other.
        /// </summary>
        public List<SelectListItem> hdnddlMainGroup = new List<SelectListItem>();
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();

        /// <summary>
        /// Groups the report ids that GetReportDetail checks to decide which stored procedure and
        /// dataset type serve a request.
        /// </summary>
        private static class StockReportCriteria
        {
            /// <summary>
            /// Each value is a report id as passed in by the page or resolved through a report
            /// format group; GetReportDetail casts these to int before comparing.
            /// </summary>
            public enum Report
            {
                StockInwardRegister = 10213,
                StockIssueRegister = 10214,
                StockTransferRegister = 10215,
                StockInwardReturnRegister = 10216,
                StockIssueReturnRegister = 10217,
                StockAdjustmentRegister = 10218,
                StockIssueReturnRegisterWithoutPharmecy = 10235,
                StockResetRegister = 10230,
                StockDiscardRegister = 20467,
                StockInwardRegister_Torlalor = 20645,
            }
        }

        /// <summary>
        /// Resolves the connection strings and the screen title while the object is built, so every
        /// handler, GET or POST, sees ScreenName already set.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The field is filled from getconnectionstring(configuration), not from the
                // injected _strConnectionString, which goes only to the base constructor.
                strConnectionString = getconnectionstring(configuration);
                // Needs strConnectionString from the line above, so these two steps must stay in
                // this order.
                ScreenName = SetScreenTitle(MaterialManagementScreenId.Procurement.StockRegisterReport, strConnectionString);

                Configuration = configuration;

            }
            catch (Exception exception)
            {
                // The failure is only logged; the page model is still created, and
                // strConnectionString or Configuration can be left unset, so later data calls fail
                // on first use.
                Serilog.Log.Error(exception, exception.Message);
            }
        }
        /// <summary>
        /// Gets the view-mode choices from StaticDataHelper rather than the database, so this list
        /// needs no connection.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            var staticData = new StaticDataHelper();
            return staticData.FillReportViewModeDropDownList();
        }
        /// <summary>
        /// Returns the tag choices for the user's organisation and location, with a leading
        /// '(none)' entry whose Value is null.
        /// </summary>
        public async Task<List<SelectListItem>> LoadTagBoxData()
        {


            // The ORDER BY applies to the whole UNION result, so the '(none)' row is sorted by its
            // text among the real tags rather than pinned to the top. Rows owned by org 1 or
            // location 1 are included beside the user's own.
            string query = @"select '(none)' as Text, null as Value
                   union all
                   select ReferenceItemDataDesc as Text, ReferenceItemDataId As Value from sStatic.ReferenceData where ReferenceTypeID = 1354 and isobsolete = @rIsObsolete
                   and (OrgID=@rOrgid OR OrgId=1) and (LocationID = @rLocationId OR LocationID=1) 
                   order by [Text]";
            // Only rows not marked obsolete are returned, because @rIsObsolete is sent as false;
            // org and location ids come from the signed-in user's session profile.
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()))).ToList();
        }
        /// <summary>
        /// Asks the security report procedure for the reports in the given group that this user may
        /// see, and shapes each row into a SelectListItem.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<SelectListItem> Report = new List<SelectListItem>();
            Dictionary<string, string> maps = new Dictionary<string, string>();
            try
            {
                // The procedure returns ReportId and ReportTitle columns; this map tells clConn to
                // put them into SelectListItem.Value and Text.
                maps.Add("ReportId", "Value");
                maps.Add("ReportTitle", "Text");
                clConnObj.customMapper<SelectListItem>(maps);

                Report = (await clConnObj.ExecuteSQLAsync<SelectListItem>(@"[sSecurity].[pReportGet]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, UserId.ToString()), clConnObj.GetSqlParam("@rReportGroupId", System.Data.SqlDbType.Int, ReportGroupId.ToString()))).ToList();
            }
            catch (Exception exception)
            {
                // On any failure the error is logged and the empty list created above is returned,
                // so the dropdown renders with no entries instead of the page failing.
                Serilog.Log.Error(exception, exception.Message);
            }
            return Report;
        }





        /// <summary>
        /// Loads every non-obsolete sub group for the user's organisation, not filtered by main
        /// group; OnPostGroup supplies the list filtered by a main group.
        /// </summary>
        public async Task<List<SelectListItem>> SubGroupDropDown()
        {
            try
            {
                string strquery = @"Select  
                                     cast(ReferenceItemDataId as nvarchar(10)) as Value,ReferenceItemDataDesc as Text 
                                     from [sreferenceitemtype].[ifngetforSubGroupItemName](ReferenceItemDataId) 
                                     where IsObsolete= @rIsObsolete and (orgid= @rOrgId  )
                                     order by ReferenceItemDataDesc";



                return (await clConnObj.ExecuteSQLAsync<SelectListItem>(strquery, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                // Returns null on failure, so any caller that enumerates the result, such as
                // stringbuilder through ddlSubGroup, must expect a null list.
                return null;
            }

        }
        /// <summary>
        /// Loads non-obsolete main groups for the user's organisation through the table function
        /// called with 100, with ids cast to text so they match SelectListItem.Value.
        /// </summary>
        public async Task<List<SelectListItem>> MainGroupDropDown()
        {

            try
            {
                string strquery = @"Select Cast(ReferenceItemDataId as nvarchar(100)) as Value,ReferenceItemDataDesc as Text 
                                         from [sReferenceItemType].[ifnGetForMainGroupItemName](100)
                                         where IsObsolete= @rIsObsolete and (orgid= @rOrgId  )
                                         order by ReferenceItemDataDesc";


                return (await clConnObj.ExecuteSQLAsync<SelectListItem>(strquery, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()))).ToList();

            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                return null;
            }
        }

        /// <summary>
        /// Same query shape as MainGroupDropDown but with 130 passed to the table function; its
        /// result fills the stock item category dropdown and returns null on failure.
        /// </summary>
        public async Task<List<SelectListItem>> StockItmeCategory()
        {
            try
            {
                string strquery = @"Select Cast(ReferenceItemDataId as nvarchar(100))  as Value,ReferenceItemDataDesc as Text 
                                         from [sReferenceItemType].[ifnGetForMainGroupItemName](130)
                                         where IsObsolete= @rIsObsolete and (orgid= @rOrgId  )
                                         order by ReferenceItemDataDesc";

                return (await clConnObj.ExecuteSQLAsync<SelectListItem>(strquery, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()))).ToList();

            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                return null;

            }
        }

        /// <summary>
        /// Sets both dates to today and loads every dropdown the criteria form shows. The calls are
        /// awaited one after another, so each list query finishes before the next starts.
        /// </summary>
        public async Task OnGet()
        {
            FromDate = DateTime.Today;
            ToDate = DateTime.Today;
            ddlTagBox = await LoadTagBoxData();
            // Only reports in group 35 that the current user may see are offered;
            // GetReportDropDownData returns an empty list if that call fails.
            ddlReport = await GetReportDropDownData(SecuritySession.UserProfile.UserId, 35);
            ddlReportViewMode = LoadReportViewModeDropDownList();
            ddlMainGroup = await MainGroupDropDown();
            // Keeps the same main group list in a second field for the page to use.
            hdnddlMainGroup = ddlMainGroup;
            ddlStockItemCategory = await StockItmeCategory();
            ddlSubGroup = await SubGroupDropDown();

        }

        /// <summary>
        /// Lookup used while the user types an item code or title; it answers with the item's Id,
        /// ItemCode and ItemTitle, or with 0 when nothing can be returned.
        /// </summary>
        public async Task<IActionResult> OnGetItemCode(string ItemCode,string ItemTitle)
        {
            // With neither value given there is nothing to search for, so 0 is returned without
            // touching the database; one value alone is enough to search.
            if (ItemCode == null && ItemTitle == null)
            {
                return new JsonResult(0);

            }

            try
            {
                // The search is scoped by the session's organisation, store location and location,
                // so the same code can find different items for different users.
                var result = await stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, ItemCode, ItemTitle, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);

                if (result != null)
                {
                    // Only these three fields are sent back to the page, not the whole record.
                    return new JsonResult(new
                    {
                        Id = result.Id,
                        ItemCode = result.ItemCode,
                        ItemTitle = result.ItemTitle
                    });
                }

                // The page gets 0 both when no item matches and, below, when the lookup throws, so
                // it cannot tell these cases apart.
                return new JsonResult(0);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Builds and renders the chosen report from the criteria in the query string and returns
        /// the renderer's result as JSON. Any exception is logged and the handler returns null.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string Viewmode, int MainGroup, int Subgroup, int StockItemCategory,
                                                  string ItemCode, int TranscationNo, string ItemName, string CodeLike,
                                                  string FromDate, string ToDate, string TagBox, bool Detail, bool InActive)

        {
            try
            {
                // These lists are reloaded because this handler runs on a new page model where
                // OnGet has not run, and stringbuilder needs them to turn selected ids into
                // display text for the report header.
                ddlMainGroup = await MainGroupDropDown();
                ddlStockItemCategory = await StockItmeCategory();
                ddlSubGroup = await SubGroupDropDown();
                var ReportDetailData = new ReportDetail();
                // Fills ReportDetailData in place with the report id, stored procedure, parameters
                // and dataset type; nothing is returned.
                await GetReportDetail(Report, ReportDetailData, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemCode, TranscationNo, ItemName, CodeLike, FromDate, ToDate, TagBox, Detail,InActive);
                // Set after GetReportDetail so the view mode chosen on the form is what the
                // renderer receives.
                ReportDetailData.ViewMode = Viewmode;
                // The request id Report is passed here along with ReportDetailData, whose Id may
                // by now hold a different id resolved from a report format group.
                var Result = await this.commonFunction.GetReportDetail(ReportDetailData, Report);

                // Runs only after the report was built without error, so a failed request leaves
                // no "View Report" entry in the activity log.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20371, "View Report", 0, "View Report", 3, 2023, false, false);

                return new JsonResult(Result);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                // Returns null, not a JsonResult, so the client gets no report data when any step
                // above throws, including a bad date string or an unknown report id.
                return null;
            }

        }
        /// <summary>
        /// Works out which report definition serves the requested id and fills reportDetailData
        /// with its stored procedure, parameters, dataset type, format and orientation.
        /// </summary>
        private async Task GetReportDetail(int Report, ReportDetail reportDetailData, string Viewmode, int MainGroup, int Subgroup, int StockItemCategory, string ItemCode, int TranscationNo, string ItemName, string CodeLike, string FromDate, string ToDate, string TagBox, bool Detail, bool InActive)
        {
            // Id holds the request id for now because the lookup below reads it; it is replaced
            // with the resolved report id a few lines later.
            reportDetailData.Id = Report;
            DataSet d = await clConnObj.getDataSetAsync("[sProcurement].[pRptStockRegisterSPGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rReportId", System.Data.SqlDbType.SmallInt, reportDetailData.Id.ToString()));
            DataSet data = d;
            // Reads the first row of the first table; if the procedure returns no row for this
            // report id, this throws and the request ends in the caller's catch.
            short ReportFormatGroupId = short.Parse(data.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            // Location and store location come from the session so GetReportId can pick the report
            // variant for where the user works. With no format group, the report id itself is used
            // as the group id, cast to short.
            ReportFormatGroupMaster ReportFormatGroupMasterData = new ReportFormatGroupMaster
            {
                LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString()),
                StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()),
                ReportFormatGroupId = ReportFormatGroupId > 0 ? ReportFormatGroupId : (short)Report

            };
            // Example: a request whose row holds ReportFormatGroupId 27 gets its Id from
            // GetReportId for the user's location; a row holding 0 keeps the requested id
            // unchanged.
            reportDetailData.Id = (int)(ReportFormatGroupId > 0 ? await commonFunction.GetReportId(ReportFormatGroupMasterData) : (short)Report);

            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // Starts an empty procedure list; if no branch below matches, it stays empty and no
            // DataSetName or DataSetType is set.
            reportDetailData.SProc = new List<ReportSProc>();

            var reportId = reportDetailData.Id;
            // A single ReportSProc is shared by the branches below, and at most one branch adds
            // it, so the report runs exactly one stored procedure.
            var sProcList = new ReportSProc();

            // Only format group 27 is matched on the resolved reportId; every other case falls to
            // the chain below, which tests the requested Report instead. A group-27 id that
            // matches neither inward variant configures nothing.
            if (ReportFormatGroupMasterData.ReportFormatGroupId == 27)
            {
                //Stock  Inward Register
                if (reportId == (int)StockReportCriteria.Report.StockInwardRegister)
                {
                    reportDetailData.DataSetName = "StockInwardRegister";
                    sProcList.Name = "sProcurement.pRptStockInwardRegisterGet";
                    sProcList.TableName = "pRptStockInwardRegisterGet";
                    // ItemNameLike here is the page property, since this method has no parameter
                    // of that name; the other filters come from the handler arguments.
                    sProcList.Parameters = GetParameters(TagBox, Report, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemNameLike, ItemCode, ItemName, CodeLike, FromDate, ToDate, reportDetailData, TranscationNo, Detail);
                    reportDetailData.SProc.Add(sProcList);
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockInwardRegister);
                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                }
                else if (reportId == (int)StockReportCriteria.Report.StockInwardRegister_Torlalor)
                {
                    reportDetailData.DataSetName = "StockInwardRegister";
                    sProcList.Name = "sProcurement.pRptStockInwardRegisterGet";
                    sProcList.TableName = "pRptStockInwardRegisterGet";
                    sProcList.Parameters = GetParameters(TagBox, Report, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemNameLike, ItemCode, ItemName, CodeLike, FromDate, ToDate, reportDetailData, TranscationNo, Detail);
                    reportDetailData.SProc.Add(sProcList);
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockInwardRegister);
                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                }
            }

            //Stock Issue Register
            else if (Report == (int)StockReportCriteria.Report.StockIssueRegister)
            {
                reportDetailData.DataSetName = "StockIssueRegister";
                sProcList.Name = "[sProcurement].[pRptStockIssueRegisterGet]";
                sProcList.TableName = "pRptStockIssueRegisterGet";
                sProcList.Parameters = GetParameters(TagBox, Report, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemNameLike, ItemCode, ItemName, CodeLike, FromDate, ToDate, reportDetailData, TranscationNo, Detail);
                reportDetailData.SProc.Add(sProcList);
                reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockIssueRegister);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }

            //Stock Transfer Register
            else if (Report == (int)StockReportCriteria.Report.StockTransferRegister)
            {
                reportDetailData.DataSetName = "StockTransferRegister";
                sProcList.Name = "[sProcurement].[pRptStockTransferRegisterGet]";
                sProcList.TableName = "pRptStockTransferRegisterGet";
                sProcList.Parameters = GetParameters(TagBox, Report, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemNameLike, ItemCode, ItemName, CodeLike, FromDate, ToDate, reportDetailData, TranscationNo, Detail);
                reportDetailData.SProc.Add(sProcList);
                reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockTransferRegister);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }

            //StockInward Return Register
            else if (Report == (int)StockReportCriteria.Report.StockInwardReturnRegister)
            {
                reportDetailData.DataSetName = "StockInwardReturnRegister";
                sProcList.Name = "[sProcurement].[pRptStockInwardReturnRegisterGet]";
                sProcList.TableName = "pRptStockInwardReturnRegisterGet";
                sProcList.Parameters = GetParameters(TagBox, Report, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemNameLike, ItemCode, ItemName, CodeLike, FromDate, ToDate, reportDetailData, TranscationNo, Detail);
                reportDetailData.SProc.Add(sProcList);
                reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockInwardReturnRegister);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }

            //Stock Adjustment Register
            else if (Report == (int)StockReportCriteria.Report.StockAdjustmentRegister)
            {
                reportDetailData.DataSetName = "StockAdjustmentRegister";
                sProcList.Name = "[sProcurement].[pRptStockAdjustmentRegisterGet]";
                sProcList.TableName = "pRptStockAdjustmentRegisterGet";
                sProcList.Parameters = GetParameters(TagBox, Report, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemNameLike, ItemCode, ItemName, CodeLike, FromDate, ToDate, reportDetailData, TranscationNo, Detail);
                reportDetailData.SProc.Add(sProcList);
                reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockAdjustmentRegister);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }

            //Stock Issue Return Register
            else if (Report == (int)StockReportCriteria.Report.StockIssueReturnRegister)
            {
                reportDetailData.DataSetName = "StockIssueReturnRegister";
                sProcList.Name = "[sProcurement].[pRptStockissueReturnRegisterGet]";
                sProcList.TableName = "pRptStockissueReturnRegisterGet";
                sProcList.Parameters = GetParameters(TagBox, Report, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemNameLike, ItemCode, ItemName, CodeLike, FromDate, ToDate, reportDetailData, TranscationNo, Detail);
                reportDetailData.SProc.Add(sProcList);
                reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockIssueReturnRegister);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }

            else if (Report == (int)StockReportCriteria.Report.StockIssueReturnRegisterWithoutPharmecy)
            {
                reportDetailData.DataSetName = "StockIssueReturnRegisterWithoutPharmecy";
                sProcList.Name = "[sProcurement].[StockIssueReturnRegisterWithoutPharmecy]";
                sProcList.TableName = "StockIssueReturnRegisterWithoutPharmecy";
                sProcList.Parameters = GetParameters(TagBox, Report, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemNameLike, ItemCode, ItemName, CodeLike, FromDate, ToDate, reportDetailData, TranscationNo, Detail);
                reportDetailData.SProc.Add(sProcList);
                reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockIssueReturnRegisterWithoutPharmecy);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                
            }

            //Stock Discard Register
            else if (Report == (int)StockReportCriteria.Report.StockDiscardRegister)
            {
                reportDetailData.DataSetName = "StockDiscardRegister";
                sProcList.Name = "[sProcurement].[pRptStockDiscardRegisterGet]";
                sProcList.TableName = "pRptStockDiscardRegisterGet";
                sProcList.Parameters = GetParameters(TagBox, Report, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemNameLike, ItemCode, ItemName, CodeLike, FromDate, ToDate, reportDetailData, TranscationNo, Detail);
                reportDetailData.SProc.Add(sProcList);
                reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockDiscardRegister);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            //Stock Reset Register
            else if (Report == (int)StockReportCriteria.Report.StockResetRegister)
            {
                // The dataset name here is StockReset, not a name ending in Register, and must
                // match the StockReset dataset type set below.
                reportDetailData.DataSetName = "StockReset";
                sProcList.Name = "[sProcurement].[pRptStockResetForRdlcGet]";
                sProcList.TableName = "pRptStockResetForRdlcGet";
                sProcList.Parameters = GetParameters(TagBox, Report, Viewmode, MainGroup, Subgroup, StockItemCategory, ItemNameLike, ItemCode, ItemName, CodeLike, FromDate, ToDate, reportDetailData, TranscationNo, Detail);
                reportDetailData.SProc.Add(sProcList);
                reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockReset);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
        }
        private List<ReportParameter> GetParameters(string TagBox, int Report, string Viewmode, int MainGroup, int Subgroup, int StockItemCategory, string ItemNameLike, string ItemCode, string ItemName, string CodeLike, string FromDate, string ToDate, ReportDetail reportDetailData, int TranscationNo, bool Detail)
        {
            List<ReportParameter> Parameters = new List<ReportParameter>();
            ReportParameter p = null;
            p = new ReportParameter();
            p.Name = "@rReportId";
            // Carries the requested report id, not the resolved reportDetailData.Id, so every
            // report variant receives the id the user picked.
            p.Value = Report;
            p.Type = System.Data.DbType.String;
            Parameters.Add(p);
            p = new ReportParameter();
            p.Name = "@rStoreLocationId";
            p.Value = SecuritySession.UserProfile.StoreLocationId;
            p.Type = System.Data.DbType.String;
            Parameters.Add(p);
            p = new ReportParameter();
            // Both branches of each group check give the same value, so 0 is sent as 0 and any
            // other id is sent unchanged; the same holds for sub group and stock item category.
            p.Name = "@rMainGroupId";
            if (MainGroup == 0)
            {
                p.Value = 0;
            }
            else
            {
                p.Value = MainGroup;
            }
            p.Type = System.Data.DbType.String;
            Parameters.Add(p);
            p = new ReportParameter();
            p.Name = "@rSubGroupId";
            if (Subgroup == 0)
            {
                p.Value = 0;
            }
            else
            {
                p.Value = Subgroup;
            }
            p.Type = System.Data.DbType.String;
            Parameters.Add(p);
            p = new ReportParameter();
            p.Name = "@rStockItemCategoryId";
            if (StockItemCategory == 0)
            {
                p.Value = 0;
            }
            else
            {
                p.Value = StockItemCategory;
            }
            p.Type = System.Data.DbType.String;
            Parameters.Add(p);
            p = new ReportParameter();
            p.Name = "@rItemCode";
            // A null item code becomes an empty string so the procedure always gets a value for
            // this parameter.
            p.Value = ItemCode ?? "";
            p.Type = System.Data.DbType.String;
            Parameters.Add(p);
            // @rItemName is added exactly once: the item name wins when set, otherwise the
            // code-like text, otherwise an empty string. For example, an empty ItemName with
            // CodeLike set sends CodeLike.
            if (!string.IsNullOrEmpty(ItemName))
            {
                p = new ReportParameter();
                p.Name = "@rItemName";
                p.Value = ItemName ?? "";
                p.Type = System.Data.DbType.String;
                Parameters.Add(p);
            }
            else if (!string.IsNullOrEmpty(CodeLike))
            {
                p = new ReportParameter();
                p.Name = "@rItemName";
                p.Value = CodeLike;
                p.Type = System.Data.DbType.String;
                Parameters.Add(p);
            }
            else
            {
                p = new ReportParameter();
                p.Name = "@rItemName";
                p.Value = string.Empty;
                p.Type = System.Data.DbType.String;
                Parameters.Add(p);
            }
            // Sent with a Boolean type, unlike most parameters here, which are typed as String
            // even when they hold numbers.
            p = new ReportParameter();
            p.Name = "@rDetail";
            if (Detail)
            {
                p.Value = true;
            }
            else
            {
                p.Value = false;
            }
            p.Type = System.Data.DbType.Boolean;
            Parameters.Add(p);
            p = new ReportParameter();
            p.Name = "@rOrgId";
            p.Value = SecuritySession.UserProfile.OrgId;
            p.Type = System.Data.DbType.String;
            Parameters.Add(p);
            // The returned builder is not used; stringbuilder appends to the builder1 field, which
            // is read directly below, so it must run before @rBuilder1 is built.
            StringBuilder stringBuilder = stringbuilder(MainGroup, Subgroup, StockItemCategory, ItemCode, ItemName, FromDate, ToDate, ItemNameLike, Detail, TranscationNo);

            // Passes the header text built from the user's filters, already HTML-encoded piece by
            // piece inside stringbuilder.
            p = new ReportParameter();
            p.Name = "@rBuilder1";
            p.Value = builder1.ToString();
            p.Type = System.Data.DbType.String;
            Parameters.Add(p);
            p = new ReportParameter();
            p.Name = "@rBuilder2";
            p.Value = builder2.ToString();
            p.Type = System.Data.DbType.String;
            Parameters.Add(p);
            
            // A null or empty date leaves @rFromDate out of the list entirely, so the procedure's
            // own default for it, if any, applies.
            if (!string.IsNullOrEmpty(FromDate))
            {

                p = new ReportParameter();
                p.Name = "@rFromDate";

                if (!string.IsNullOrEmpty(FromDate))
                {
                    // The text must be exactly dd/MM/yyyy, with two-digit day and month; any other
                    // shape throws FormatException, which OnGetProcessRequest logs before it
                    // returns null.
                    DateTime parsedDate = DateTime.ParseExact(FromDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    // The parsed date is sent as text in ISO yyyy-MM-dd order, so the database
                    // reads day and month the same way whatever its language setting.
                    string formattedDate = parsedDate.ToString("yyyy-MM-dd");
                    p.Value = formattedDate;
                }
                else
                {
                    p.Value = DateTime.MinValue;
                }

                p.Type = System.Data.DbType.Date;
                Parameters.Add(p);
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                // Handled like @rFromDate: left out when empty, otherwise parsed as dd/MM/yyyy and
                // sent as yyyy-MM-dd.
                p = new ReportParameter();
                p.Name = "@rToDate";

                if (!string.IsNullOrEmpty(ToDate))
                {
                    DateTime parsedDate = DateTime.ParseExact(ToDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    string formattedDate = parsedDate.ToString("yyyy-MM-dd");
                    p.Value = formattedDate;
                }
                else
                {
                    p.Value = DateTime.MaxValue;
                }

                p.Type = System.Data.DbType.Date;
                Parameters.Add(p);
            }

            // Zero or a negative transaction number is sent as an empty string instead of a
            // number.
            if (TranscationNo > 0)
            {
                p = new ReportParameter();
                p.Name = "@rTransactionNo";
                p.Value = TranscationNo;
                p.Type = System.Data.DbType.String;
                Parameters.Add(p);
            }
            else
            {
                p = new ReportParameter();
                p.Name = "@rTransactionNo";
                p.Value = string.Empty;
                p.Type = System.Data.DbType.String;
                Parameters.Add(p);
            }
            // Null and empty tag text are both sent as an empty string; any other text goes
            // through unchanged, in whatever form the page sent it.
            if (!string.IsNullOrEmpty(TagBox))
            {
                p = new ReportParameter();
                p.Name = "@rTagIds";
                p.Value = TagBox;
                p.Type = System.Data.DbType.String;
                Parameters.Add(p);
            }
            else
            {
                p = new ReportParameter();
                p.Name = "@rTagIds";
                p.Value = "";
                p.Type = System.Data.DbType.String;
                Parameters.Add(p);
            }
            return Parameters;
        }
        /// <summary>
        /// Appends a label and value to builder1 for each filter the user set, in a fixed order,
        /// and returns that same builder. For example, main group 5 and an item code of AB1 give
        /// the Main Group text followed by "Item Code : AB1".
        /// </summary>
        private StringBuilder stringbuilder(int MainGroup, int Subgroup, int StockItemCategory, string ItemCode, string ItemName, string FromDate, string ToDate, string ItemNameLike, bool Detail, int TranscationNo)
        {
            if (MainGroup > 0)
            {
                // Matches the id against Value as text; if nothing matches, response is null, and
                // since concatenating null adds nothing, the label is followed by an empty value.
                string response = ddlMainGroup.Where(m => m.Value == MainGroup.ToString())
                                  .Select(n => n.Text).FirstOrDefault();

                // All text that comes from user input is HTML-encoded, because the header itself
                // carries markup (<b>, &nbsp;).
                builder1.Append("<b>Main Group : </b>" + System.Net.WebUtility.HtmlEncode(response) + "&nbsp;&nbsp;&nbsp;  ");
            }

            if (Subgroup > 0)
            {
                string response = ddlSubGroup.Where(m => m.Value == Subgroup.ToString())
                                    .Select(n => n.Text).FirstOrDefault();

                builder1.Append("<b>Sub Group : </b>" + System.Net.WebUtility.HtmlEncode(response) + "&nbsp;&nbsp;&nbsp;  ");
            }

            // Checks for not equal to zero rather than greater than zero, so a negative category
            // id is still looked up and printed.
            if (StockItemCategory != 0)
            {
                string response = ddlStockItemCategory.Where(m => m.Value == StockItemCategory.ToString())
                                   .Select(n => n.Text).FirstOrDefault();

                builder1.Append("<b>Stock Item Category : </b>" + System.Net.WebUtility.HtmlEncode(response) + "&nbsp;&nbsp;&nbsp;  ");
            }

            // Only null is skipped here; an empty item code still adds the Item Code label with no
            // value after it.
            if (ItemCode != null)
            {
                builder1.Append("<b>Item Code : </b>" + System.Net.WebUtility.HtmlEncode(ItemCode) + "&nbsp;&nbsp;&nbsp;  ");
            }

            if (ItemName != null)
            {
                builder1.Append("<b>Item Name : </b>" + System.Net.WebUtility.HtmlEncode(ItemName) + "&nbsp;&nbsp;&nbsp;  ");
            }


            // Uses the same Item Name label as the block above, so when both ItemName and
            // ItemNameLike are set the header shows two Item Name entries.
            if (ItemNameLike != null)
            {
                builder1.Append("<b>Item Name : </b>" + System.Net.WebUtility.HtmlEncode(ItemNameLike) + "&nbsp;&nbsp;&nbsp;  ");
            }

            // The date text is printed as the page sent it, not reformatted, so the header shows
            // the dd/MM/yyyy text.
            if (FromDate != null)
            {
                builder1.Append("<b>From Date : </b>" + System.Net.WebUtility.HtmlEncode(FromDate) + "&nbsp;&nbsp;&nbsp;");
            }
            if (ToDate != null)
            {
                builder1.Append("<b>To Date : </b>" + System.Net.WebUtility.HtmlEncode(ToDate) + "&nbsp;&nbsp;&nbsp; ");
            }

            // Returns the field itself, so appending to the result also changes what GetParameters
            // later reads from builder1.
            return builder1;
        }
        /// <summary>
        /// Returns the sub groups under the main group sent in the JSON body, for refreshing the
        /// sub group dropdown after a main group is chosen.
        /// </summary>
        public async Task<JsonResult> OnPostGroup([FromBody] object Obj)
        {

            // Parsing happens before the try, so a body that is not a JSON object throws out of
            // this handler instead of being logged and answered with an empty string.
            dynamic jdata = JObject.Parse(Obj.ToString());
            try
            {
                // A missing, zero or negative MainGroup skips the query and returns an empty
                // string, which the page gets in place of a list.
                if (jdata.MainGroup > 0)
                {
                    string Query = @"Select Cast(ReferenceItemDataId as nvarchar(100)) as Value,ReferenceItemDataDesc as Text 
                                         from [sReferenceItemType].[ifnGetForSubGroupItemName](@rItemMainGroupId)
                                         where IsObsolete= @rIsObsolete and (orgid= @rOrgId  )
                                         order by ReferenceItemDataDesc"; 

                    // The main group id from the body is passed as a query parameter, and only
                    // non-obsolete sub groups of the user's organisation are returned.
                    var Serving = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query,System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 2, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 0, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rItemMainGroupId", System.Data.SqlDbType.Int, 0, jdata.MainGroup.ToString()));


                    return new JsonResult(Serving);
                }

                // The page receives an empty string here, while a successful call returns a list,
                // so the caller must handle both shapes.
                return new JsonResult("");
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                return new JsonResult("");
            }

        }
        /// <summary>
        /// The POST form of OnGetItemCode, with the same checks, the same session scoping and the
        /// same three-field or 0 reply.
        /// </summary>
        public async Task<IActionResult> OnPostItemCode(string ItemCode,string ItemTitle)
        {
            if (ItemCode == null && ItemTitle == null)
            {
                return new JsonResult(0);
            }


            try
            {
                var result = await stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, ItemCode, ItemTitle, SecuritySession.UserProfile.StoreLocationId ,SecuritySession.UserProfile.LocationId);

                if (result != null)
                {
                    return new JsonResult(new
                    {
                        Id = result.Id,
                        ItemCode = result.ItemCode,
                        ItemTitle = result.ItemTitle
                    });
                }

                return new JsonResult(0);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                return new JsonResult(0);
            }
        }


    }
}
