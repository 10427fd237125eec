/*
 * Backs the page that shows one saved asset restoration and prints it. OnGet passes the route id
 * to AssetMaintenanceDB.GetAssetRestorationData and copies the returned record into the bound
 * properties, mapping the entity's Maintenence fields onto the Restoration ones.
 * OnGetProcessRequest builds a ReportDetail with GetReportDetail and GetParameters and picks PDF
 * or on-screen viewing from a user setting. It has CommonFunction produce the report and returns
 * the result as JSON after writing an audit entry. The create, edit, delete and print permissions
 * are computed once in the constructor.
 */
namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetRestorationance
{
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using LordeFen.Core.Business.FinancialManagementBE;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.Report;
    using LordeFen.SessionHelper;
    using LordeFen.Web.Pages.Pages.Common;
    using System.Data;
    using System.Security.Cryptography;
    using System.Text.Json;
         using LordeFen.Core.Business.FinancialManagementBE;
         using LordeFen.Core.Framework.BaseFrameworkBE;
         using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
         using LordeFen.Infrastructure.Helper;
         using LordeFen.Report;
         using LordeFen.SessionHelper;
         using LordeFen.Web.Pages.Pages.Common;
         using Serilog;
         using System.ComponentModel.DataAnnotations;
         using System.ComponentModel.DataAnnotations;
         using System.Data;

         /// <summary>
         /// Represents the Update Page Model for the Restoration 
         /// </summary>
         public class UpdateModel : MasterPageModel
    {
        
        /// <summary>
        /// Built from IConfiguration in the constructor; AssetMaintenanceDBObject and
        /// commonFunction both create their helpers from it.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public IConfiguration Configuration { get; }
       
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; } 
        public bool AllowCreate { get; set; } 
        public bool AllowPrint { get; set; } 

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public string AssetRestorationNo  { get; set; }
        [BindProperty]
        public string Number { get; set; }
        [BindProperty]
        public string AssetTag { get; set; }

        [BindProperty]
        public string AssetDepartment { get; set; }
      
        [BindProperty]
        public string AssetName { get; set; }
       
        [BindProperty]
        public string AssetLocation { get; set; }
       
        [BindProperty]
        public string AssetStatus { get; set; }
        [BindProperty]
        public string AssetModelNo { get; set; }
      
        [BindProperty]
        public string AssetCategory { get; set; }
      
        [BindProperty]
        [RegularExpression(@"^[0-9]+(\.[0-9]{1,2})?$", ErrorMessage = "Valid Decimal number")]
        [DisplayFormat(DataFormatString = "{0:0.00}", ApplyFormatInEditMode = true)]
        public decimal RestorationCost { get; set; }
        [BindProperty]
        public string RestorationBy { get; set; }
       
        [BindProperty]
        public string DocumentNo { get; set; }
      
        [BindProperty]
        public string RestorationDetails { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? RestorationDate { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? DocumentDate { get; set; }
        [BindProperty]
        public string Message { get; set; }
      
        [BindProperty]
        public bool IsObsolete { get; set; }

        public AssetMaintenanceDB AssetMaintenanceDBObject
        {
            get
            {
                return new AssetMaintenanceDB(strConnectionString);
            }
        }
        /// <summary>
        /// Each read builds a new CommonFunction from the connection options and the Configuration
        /// stored in the constructor.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        public string UploadConfiguration { get; set; }
        public static string StorageConnection { get; private set; }

        /// <summary>
        /// Runs once per request, so the four permission flags reflect the current user whenever a
        /// handler runs.
        /// </summary>
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(FinancialManagementScreenId.AssetManagement.AssetRestoration, strConnectionString);
            this.Configuration = configuration;
                       
            GetPermission();
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetRestoration, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetRestoration, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetRestoration, PermissionType.Delete);
            AllowPrint = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetRestoration, PermissionType.Print);
        }
        /// <summary>
        /// Any failure while loading is logged and shown as a generic error, and the properties
        /// stay at their defaults.
        /// </summary>
        public async Task OnGet(string id)
        {
            try
            {
               
                await getControlsValue(id);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                TempData["ErrorMessage"] = "Error on loading data";
            }
            
        }
        public async Task getControlsValue(string _AssetCode)
        {
            

            List<AssetMaintenance> _AssetMaintenanceList = new List<AssetMaintenance>();
            AssetMaintenance item;
            // OrgId is parsed as a 16-bit integer, so a value above 32767 throws
            // OverflowException, which OnGet catches. The id string from the route is passed
            // unchanged as the lookup key.
            var result = await AssetMaintenanceDBObject.GetAssetRestorationData((int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString()), _AssetCode);
            item = result;
            // Number goes to AssetRestorationNo, and the Maintenence date, cost, by and reason
            // fields fill RestorationDate, RestorationCost, RestorationBy and RestorationDetails.
            // Id keeps the record key for the page.
            if (item!=null)
            {
                Id = item.Id;
                AssetRestorationNo = item.Number;
                AssetDepartment = item.DepartmentName;
                AssetTag = item.AssetCode;
                AssetName = item.AssetName;
                RestorationDate = item.MaintenenceDate;
                AssetLocation = item.LocationName;
                AssetStatus = item.StatusName;
                RestorationCost = item.MaintenenceCost;
                AssetModelNo= item.AssetModelNo;
                RestorationBy = item.MaintenenceBy;
                AssetCategory = item.CategoryName;
                DocumentNo = item.DocumentNo;
                DocumentDate = item.DocumentDate;
                RestorationDetails = item.MaintenenceReason;
            }
            else
            {
                // When no record matches the id, every field stays empty and the same message is
                // shown as for an exception.
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        public void OnPost()
        {
           
            
        }

        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="ReportId">The report identifier.</param>
        /// <param name="AssetRestorationNo">The asset restoration number.</param>
        /// <returns>A <see cref="Task{JsonResult}"/> representing the asynchronous operation.</returns>
        public async Task<JsonResult> OnGetProcessRequest(int ReportId, string AssetRestorationNo)
        {
          
            ReportDetail reportDetailData = new ReportDetail();
            // Fills reportDetailData in place before ViewMode is added; GetReportDetail itself
            // never sets ViewMode.
            GetReportDetail(reportDetailData,AssetRestorationNo);
            // The user setting decides only ViewMode; ReportType is always set to PDF inside
            // GetReportDetail.
            bool IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (IsShowReportInPDF)
            {
                reportDetailData.ViewMode = "PDF";
            }
            else
            {
                reportDetailData.ViewMode = "Screen";
            }
            // CommonFunction receives the completed detail and the ReportId from the request and
            // returns a string, which is sent back as the JSON value.
            string Result = await commonFunction.GetReportDetail(reportDetailData, ReportId);

            // The audit entry is written only after the report call returns, so a report call that
            // throws leaves no audit record.
            await AuditHelper.CreateAuditActivityLog(
            SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.AssetManagement.AssetRestoration,
                                "View Report", 0, "View Report", 3, 2023,
                                false, false, null);

            return new JsonResult(Result);


        }
        /// <summary>
        /// Describes the report as one stored procedure whose results fill the AssetRestoration
        /// dataset type, printed landscape with the session user, organisation and store location.
        /// On an exception it only logs, so the caller goes on with whatever fields were already
        /// set.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData,string AssetRestorationNo)
        {
            try
            {
                reportDetailData.Id = 20560;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc item = new ReportSProc();
                reportDetailData.DataSetName = "AssetRestoration";
                // TableName repeats the procedure name without schema or brackets, and Parameters
                // are built from the restoration number.
                item.Name = "[sAssetManagement].[pRptAssetRestorationListGet]"; 
                item.TableName = "pRptAssetRestorationListGet";
                item.Parameters = GetParameters(AssetRestorationNo);
                reportDetailData.SProc.Add(item);

                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.FinancialManagement.AssetManagement.AssetRestoration);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
               
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds the procedure's three parameters in a fixed order: organisation, then store
        /// location, both taken from the session, then restoration number.
        /// </summary>
        private List<ReportParameter> GetParameters(string AssetRestorationNo)
        {
            List<ReportParameter> parameters = new List<ReportParameter>();
            ReportParameter parameter = null;


            parameter = new ReportParameter();
            parameter.Name = "@rOrgId";
            parameter.Value = SecuritySession.UserProfile.OrgId;
            parameter.Type = DbType.Int32;
            parameters.Add(parameter);
            parameter = new ReportParameter();
            parameter.Name = "@rStoreLocationId";
            parameter.Value = SecuritySession.UserProfile.StoreLocationId;
            parameter.Type = DbType.Int32;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rNumber";
            // A null or empty number is sent as the integer 0 while the parameter type stays
            // DbType.String; any other value passes through as given.
            if (!string.IsNullOrEmpty(AssetRestorationNo))
            {
                parameter.Value = AssetRestorationNo;
            }
            else
            {
                parameter.Value = 0;
            }
            parameter.Type = DbType.String;
            parameters.Add(parameter); 
            
            return parameters;
        }
    }
}
