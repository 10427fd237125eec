/*
 * Backs the stock report criteria page: it holds the bound filter fields and dropdown lists for
 * the form, and answers a JSON post that turns the submitted criteria into a report result. The
 * constructor resolves the connection options once and sets the screen title. Every data-access
 * helper property then builds a fresh object from those options on each read. OnPostProcessRequest
 * parses the posted body, fills a ReportDetail, asks CommonFunction for the report result, writes
 * an audit entry and returns the result as JSON.
 */
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;
using System.Text;

using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Portal.Portal.Service;

using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;

using Microsoft.AspNetCore.Http;
using LordeFen.Core;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;

using System.Reflection.Metadata;
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Assigned in the constructor only after the screen title is set, so it stays null if that
        /// earlier step throws; commonFunction reads it at request time.
        /// </summary>
        public IConfiguration Configuration;
        /// <summary>
        /// Holds the options that getconnectionstring builds from configuration, which replace the
        /// injected options; every helper property below reads them.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read builds a new clConn, so a caller that needs one instance for several calls
        /// should keep its own reference.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Expression-bodied, so each use creates a new CommonFunction from the current connection
        /// options and Configuration.
        /// </summary>
        CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        public List<SelectListItem> ddlMainGroup { get; set; }
        /// <summary>
        /// Properties marked BindProperty are filled from the request on POST handlers; plain
        /// properties such as ddlMainGroup are not bound.
        /// </summary>
        [BindProperty]
        public string ItemCode { get; set; }
        [BindProperty]
        public string InActive { get; set; }
        [BindProperty]
        public string ItemCodeLike { get; set; }
        [BindProperty]
        public bool BlockedForOldIssue { get; set; }
        [BindProperty]
        public bool IsFirstAdd { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMainType { get; set; }
        [BindProperty]
        public string ItemCodeAutoComplete { get; set; }
        [BindProperty]
        public bool NotInStore { get; set; }
        [BindProperty]
        public string ViewMode { get; set; }
        [BindProperty]
        public string CodeLike { get; set; }
        [BindProperty]
        public bool AllowDirectIssue { get; set; }
        [BindProperty]
        public string EmployeeSubType { get; set; }
        [BindProperty]
        public string Itemlike { get; set; }
        [BindProperty]
        public string ItemName { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeSubType { get; set; }
        [BindProperty]
        public string IsInactive { get; set; }
        [BindProperty]
        public string SubGroup { get; set; }
        [BindProperty]
        public string StockItemCategory { get; set; }
        [BindProperty]
        public string MainGroup { get; set; }
        [BindProperty]
        public string ScreenName { get; set; }
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public string ItemNameLike { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public int Grade { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStockItemCategory { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGrade { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }
        [BindProperty]
        public string codelike { get; set; }
        [BindProperty]
        public string ItemNameAutoComplete { get; set; }
        [BindProperty]
        public string IsFirstAddCheck { get; set; }
        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public int ReportId { get; set; }
        [BindProperty]
        public string txtitemlike { get; set; }
        /// <summary>
        /// Nullable, so an empty date box binds to null instead of failing; the value is shown and
        /// edited in day/month/year form.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public string FirstAid { get; set; }

        /// <summary>
        /// Like the other client properties, this returns a new object on every read rather than
        /// caching one.
        /// </summary>
        public SecurityDB SecurityServiceClient { get { return new SecurityDB(strConnectionString); } }
           private ExaminationService ExaminationServiceClient { get { return new ExaminationService(strConnectionString); } }

        public LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA.StockTransferRequestDB stockTransferRequestDB { get { return new LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA.StockTransferRequestDB(strConnectionString); } }
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB DataAccessObjectExam { get { return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB(strConnectionString, _AppSetting); } }
        IOptions<AppSettings> _AppSetting;
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();
        /// <summary>
        /// The base class receives the injected options, while this class keeps its own options
        /// built from configuration.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)MaterialManagementScreenId.Procurement.StockReport, strConnectionString);
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed so the page is still constructed; any field
                // not yet assigned keeps its default value.
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        
        public async Task<JsonResult> OnPostProcessRequest([FromBody] Object fromdata)
        {
            // The body is bound as a plain object and re-parsed through its string form, so fields
            // such as ViewMode can be read dynamically; a member absent from the JSON reads as
            // null.
            dynamic data = Newtonsoft.Json.JsonConvert.DeserializeObject(fromdata.ToString());
            ReportDetail reportDetail = new ReportDetail();
            GetReportDetail(data, reportDetail);
            // Set after GetReportDetail, so this value replaces any ViewMode that call wrote.
            reportDetail.ViewMode = data.ViewMode;

            // The report id comes from the bound ReportId property, not from the parsed body.
            string Result = await commonFunction.GetReportDetail(reportDetail, ReportId);
            // The audit entry is written only after the report call returns; if that call throws,
            // no entry is logged.
            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
 (int)MaterialManagementScreenId.Procurement.StockReport, "View Report", 0, "View Report", 3, 2023
 , false, false);
            // The result string is serialized as a JSON string value, so the client receives it
            // quoted.
            return new JsonResult(Result);
        }
    }
}
