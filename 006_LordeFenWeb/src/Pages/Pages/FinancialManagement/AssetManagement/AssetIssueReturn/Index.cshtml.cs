/*
 * Drives the asset issue and return screen: the first load stamps the current date and fills the
 * location and category dropdowns, and the browser then calls the JSON handlers as the user works.
 * A category change fetches that category's unissued assets for issuing or its returnable records
 * for returns, and an employee code is resolved through CommonAssetIssueReturn. The issue and
 * return posts turn a JSON array of rows into an XML string that AssetIssueReturnDB saves, and an
 * audit entry is written only when the save reports 1. Permission flags, the screen title and
 * hdnNavId are all set in the constructor, before any handler runs.
 */
using System.ComponentModel.DataAnnotations;
using System.Security;
using System.Text;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using SkiaSharp;
using System.Net.Http;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetIssueReturn
{
    using AssetIssueReturn = LordeFen.Core.Business.FinancialManagementBE.AssetIssueReturn;

    public class IndexModel : MasterPageModel
    {
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        /// <summary>
        /// Create, update and delete rights for the asset issue/return task, set by GetPermission
        /// from the constructor.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }

        [BindProperty]
        public long EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }

        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }
        [BindProperty]
        public string? AssetTag { get; set; }
        [BindProperty]
        public int AssetCategoryId { get; set; }
        [BindProperty]
        public string? AssetName { get; set; }
        [BindProperty]
        public List<SelectListItem> _LocationList { get; set; }
        [BindProperty]
        public List<SelectListItem> _AssetCategoryList { get; set; }
        [BindProperty]
        public List<AssetIssueReturn> _AssetIssueReturnList { get; set; }
        /// <summary>
        /// Taken from the hdnNavId query value when the page model is constructed.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string EmpName { get; set; }
        [BindProperty]
        public string txtReference { get; set; }

        /// <summary>
        /// The injected options go only to the base class. This class's own connection field comes
        /// from getconnectionstring(configuration), and that field feeds the screen-title lookup
        /// and every helper created below.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString,
        IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            this.ScreenName = this.SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetIssueReturn, this.strConnectionString);
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            this.GetPermission();
        }

        /// <summary>
        /// Both helpers are created anew on each access, using the connection field set in the
        /// constructor.
        /// </summary>
        private CommonAssetIssueReturn CommonObj { get { return new CommonAssetIssueReturn(this.strConnectionString, this.configuration); } }
        public AssetIssueReturnDB AssetIssueReturnDB { get { return new AssetIssueReturnDB(this.strConnectionString); } }

        private void GetPermission()
        {

            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetIssueReturn, PermissionType.Create);
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetIssueReturn, PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetIssueReturn, PermissionType.Delete);
        }

        public async Task OnGet()
        {
            try
            {
                Date = DateTime.Now;
                await LoadAsseCheck();

            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Any exception here is logged, puts an error message in TempData and yields an
        /// empty-string JSON, the same shape CommonAssetIssueReturn returns on its own errors.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            try
            {
                var result = await CommonObj.EmployeeDetails(EmployeeCode);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Expects a JSON body with AssetCategoryId and returns { data } with that category's
        /// assets whose IsIssued is false. The filter sets Code and Title to "*" with IsWildCard 1,
        /// together with the category and the session's organisation and store location. OrgId goes
        /// through short.Parse, so it must fit in a short. Nothing is caught here, so failures
        /// reach the caller.
        /// </summary>
        public async Task<ActionResult> OnPostAssetCategoryChanged([FromBody] object Obj)
        {
            dynamic jsonObj = JObject.Parse(Obj.ToString());
            List<AssetIssueReturn> _TrainingSubjectList = new List<AssetIssueReturn>();

            LordeFen.Core.Business.FinancialManagementBE.AssetMaster objAssetMaster = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster()
            {
                Code = "*",
                Title = "*",
                IsWildCard = 1,
                CategoryId = Convert.ToInt32(jsonObj.AssetCategoryId),
                OrgId = SecuritySession.UserProfile.OrgId,
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId
            };
            List<LordeFen.Core.Business.FinancialManagementBE.AssetMaster> Temp = new List<LordeFen.Core.Business.FinancialManagementBE.AssetMaster>();

            AssetMasterDB db = new AssetMasterDB(this.strConnectionString);
            LordeFen.Core.Business.FinancialManagementBE.AssetMaster obj1 = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster()
            {
                OrgId = SecuritySession.UserProfile.OrgId,
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId
            };

            var _dbdata = await db.Get(short.Parse(SecuritySession.UserProfile.OrgId.ToString()), objAssetMaster);

            // Assets that are already issued are dropped, so only assets free for a new issue are
            // offered.
            List<LordeFen.Core.Business.FinancialManagementBE.AssetMaster> ResultData = _dbdata.AsEnumerable().Where(x => x.IsIssued == false).ToList();

            return new JsonResult(new { data = ResultData });
        }

        /// <summary>
        /// Takes the same body shape as the issue-side handler. The category and the session's
        /// organisation and store location go to GetReturnData, and its list is returned unfiltered
        /// as { data }.
        /// </summary>
        public async Task<ActionResult> OnPostAssetCategoryReturnChanged([FromBody] object Obj)
        {
            dynamic jsonObj = JObject.Parse(Obj.ToString());

            AssetIssueReturn obj = new AssetIssueReturn()
            {
                CategoryId = Convert.ToInt32(jsonObj.AssetCategoryId),
                OrgId = SecuritySession.UserProfile.OrgId,
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId

            };

            var _dbdata = await AssetIssueReturnDB.GetReturnData(obj);
            List<AssetIssueReturn> ResultData = _dbdata;

            return new JsonResult(new { data = ResultData });
        }

        /// <summary>
        /// Handles the Issue button. The body is deserialised without a type and must be an array
        /// whose first element is the array of issue rows, each with AssetId, EmployeeId and
        /// IssueDate. Success returns { data } holding the CreateIssues result. An exception
        /// returns a bare -1 with no data wrapper, so the client has to handle both shapes.
        /// </summary>
        public async Task<IActionResult> OnPostIssueClicked([FromBody] object formData)
        {

            try
            {
                // Refills the dropdown lists before the save; an error while loading them also
                // lands in the catch and returns -1.
                await LoadAsseCheck();
                var IssueObj = JsonConvert.DeserializeObject(formData.ToString());
                string resultString = buildString(IssueObj);

                int ResultData = 0;

                AssetIssueReturn Obj = new AssetIssueReturn();
                Obj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                Obj.OrgId = SecuritySession.UserProfile.OrgId;
                Obj.CreatedUserId = SecuritySession.UserProfile.UserId;
                Obj.AssetIssueXML = resultString;

                ResultData = await AssetIssueReturnDB.CreateIssues(Obj);
                // Only a result of exactly 1 is audited; any other value still goes back to the
                // client, with no audit entry.
                if (ResultData == 1)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
             SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.AssetManagement.AssetIssueReturn, "Issue", 0,
             "Issue", 3, 2023);
                }
                return new JsonResult(new { data = ResultData });

            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                return new JsonResult(-1);
            }
        }

        /// <summary>
        /// Builds &lt;AssetIssues&gt; with one self-closing &lt;AssetIssue&gt; per row. A row with
        /// AssetId 5 and EmployeeId 12 becomes &lt;AssetIssue  AssetId = '5' EmployeeId = '12'
        /// IssueDate = '…' IsReturned = '0' /&gt;, with the date reformatted as yyyy-MM-dd. AssetId
        /// and EmployeeId pass through SecurityElement.Escape, which also encodes the single quote
        /// that delimits each attribute. If a row throws, the error is logged and the text built so
        /// far is returned without its closing tag.
        /// </summary>
        private string buildString(dynamic Object)
        {
            StringBuilder xmlBuilder = new StringBuilder();
            try
            {

                xmlBuilder.Append("<AssetIssues>");
                foreach (dynamic item1 in (System.Collections.IEnumerable)Object[0])
                {
                    var _date = Convert.ToDateTime(Convert.ToString(item1.IssueDate)).ToString("yyyy-MM-dd");
                    xmlBuilder.Append("<AssetIssue ");
                    xmlBuilder.Append(" AssetId = '" + SecurityElement.Escape(Convert.ToString(item1.AssetId)) + "'");
                    xmlBuilder.Append(" EmployeeId = '" + SecurityElement.Escape(Convert.ToString(item1.EmployeeId)) + "'");
                    xmlBuilder.Append(" IssueDate = '" + _date + "'");
                    xmlBuilder.Append(" IsReturned = '" + Convert.ToString(0) + "'");           
                    xmlBuilder.Append(" />");
                }
                xmlBuilder.Append("</AssetIssues>");
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return xmlBuilder.ToString();
        }

        /// <summary>
        /// Handles the Return button with the same array-inside-array body as the issue post,
        /// except that each row needs only EmployeeId and AssetId. The XML goes to CreateReturns as
        /// AssetIssueReturnXML, and the success, audit and error shapes match the issue post.
        /// </summary>
        public async Task<IActionResult> OnPostIssueReturnClicked([FromBody] object formData)
        {

            try
            {
                await LoadAsseCheck();
                var IssueObj = JsonConvert.DeserializeObject(formData.ToString());
                string resultString = buildStringReturn(IssueObj);

                AssetIssueReturn Obj = new AssetIssueReturn();
                Obj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                Obj.CreatedUserId = SecuritySession.UserProfile.UserId;
                Obj.OrgId = SecuritySession.UserProfile.OrgId;
                Obj.AssetIssueReturnXML = resultString;
                int ResultData = await AssetIssueReturnDB.CreateReturns(Obj);

                if (ResultData == 1)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
             SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.AssetManagement.AssetIssueReturn, "Return", 0,
             "Return", 3, 2023);
                }
                return new JsonResult(new { data = ResultData });

            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                return new JsonResult(-1);
            }
        }

        /// <summary>
        /// Uses the same root and element names as buildString but writes only the EmployeeId and
        /// AssetId attributes, in that order. No date or IsReturned flag is written, and the error
        /// handling likewise returns partial text.
        /// </summary>
        private string buildStringReturn(dynamic Object)
        {
            StringBuilder xmlBuilder = new StringBuilder();
            try
            {

                xmlBuilder.Append("<AssetIssues>");
                foreach (dynamic item1 in (System.Collections.IEnumerable)Object[0])
                {
                    xmlBuilder.Append("<AssetIssue ");
                    xmlBuilder.Append(" EmployeeId = '" + SecurityElement.Escape(Convert.ToString(item1.EmployeeId)) + "'");
                    xmlBuilder.Append(" AssetId = '" + SecurityElement.Escape(Convert.ToString(item1.AssetId)) + "'");
                    xmlBuilder.Append(" />");

                }
                xmlBuilder.Append("</AssetIssues>");
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return xmlBuilder.ToString();
        }


        /// <summary>
        /// Fills both dropdown lists through fresh CommonAssetIssueReturn instances. A category
        /// query error leaves _AssetCategoryList empty rather than throwing, because
        /// LoadAssetCategory catches it.
        /// </summary>
        private async Task LoadAsseCheck()
        {
            this._LocationList = await CommonObj.LoadLocation();
            this._AssetCategoryList = await CommonObj.LoadAssetCategory();
        }

    }
}
