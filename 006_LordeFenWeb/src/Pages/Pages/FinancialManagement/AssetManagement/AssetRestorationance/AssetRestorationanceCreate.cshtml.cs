/*
 * Backs the page that records a new asset restoration. The constructor resolves the connection
 * string, the screen title and the create permission, and OnGet only presets RestorationDate to
 * today. While the form is filled in, OnGetAssetDetails and OnGetBindDependent look up an asset by
 * code or by id and return it as JSON. OnPost checks the create permission, replaces null text and
 * dates with defaults and runs ValidateSave. It then saves an AssetMaintenance through
 * AssetMaintenanceDB, writes an audit entry and redirects to a fresh Create page, with messages
 * passed to the view through TempData.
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

         /// <summary>
         /// Represents the Create Page Model for the Restoration 
         /// </summary>
         public class CreateModel : MasterPageModel
    {
        
       /// <summary>
       /// Built from IConfiguration in the constructor, not from the injected options, which go
       /// only to the base class; both DB helpers on this page are created from it.
       /// </summary>
       private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
       
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; } 
        public bool AllowCreate { get; set; } 

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public string AssetMaintainanceNo  { get; set; }
        [BindProperty]
        public string AssetTag { get; set; }

        [BindProperty]
        public int AssetTagId { get; set; }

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
        [RegularExpression(@"^[0-9]+(\.[0-9])$", ErrorMessage = "Valid Decimal number")]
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

        /// <summary>
        /// Each read returns a new AssetMaintenanceDB built from strConnectionString.
        /// </summary>
        public AssetMaintenanceDB AssetMaintenanceDBObject
        {
            get
            {
                return new AssetMaintenanceDB(strConnectionString);
            }
        }
        /// <summary>
        /// Each read returns a new AssetMasterDB; both asset lookup handlers use it.
        /// </summary>
        public AssetMasterDB AssessMasterDBObject
        {
            get
            {
                return new AssetMasterDB(strConnectionString);
            }
        }
        /// <summary>
        /// Razor Pages constructs the model per request, so AllowCreate is already settled for the
        /// current user when OnPost runs.
        /// </summary>
        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(FinancialManagementScreenId.AssetManagement.AssetRestoration, strConnectionString);
            GetPermission();
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetRestoration, PermissionType.Create);
       
        }
        public void OnGet()
        {
            // Only the date part is kept, so the form starts with today at midnight.
            RestorationDate = DateTime.Now.Date;
        }

        /// <summary>
        /// Saves the Asset restoration data.
        /// </summary>
        /// <returns>A <see cref="Task{ActionResult}"/> representing the asynchronous operation.</returns>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // The permission check runs before any input handling; a denied user gets the same
                // page back with the posted values and an error in TempData.
                if (!AllowCreate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to create Asset Restoration";
                    return Page();
                }
                // Null strings become empty, so the saved entity never carries null for these
                // optional fields.
                if (RestorationBy == null) { RestorationBy = ""; }
                if (DocumentNo == null) { DocumentNo = ""; }
                
                if (RestorationDetails == null) { RestorationDetails = ""; }
                // A missing document date becomes 1 January of year 1, which reads the same in
                // either day/month order. A null DateTime? turns into an empty string, and
                // DateTime.Parse of empty text throws, so this must stay before the entity is
                // built.
                if (DocumentDate == null) { DocumentDate = DateTime.Parse("01/01/0001"); }
                
                // ValidateSave reports only the first failing check; nothing is saved when it
                // returns false.
                if (ValidateSave())
                {
                    try
                    {
                        AssetMaintenance _assetmaintenance = new AssetMaintenance();
                        _assetmaintenance.CreatedUserId = SecuritySession.UserProfile.UserId;
                        _assetmaintenance.OrgId = SecuritySession.UserProfile.OrgId;
                        _assetmaintenance.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        _assetmaintenance.AssetId = AssetTagId;
                        // ValidateSave has already rejected a null RestorationDate, so the round
                        // trip through current-culture text always has a value to parse.
                        _assetmaintenance.MaintenenceDate = DateTime.Parse(RestorationDate.ToString());
                        _assetmaintenance.MaintenenceBy = RestorationBy;
                        _assetmaintenance.MaintenenceReason = RestorationDetails;
                        _assetmaintenance.MaintenenceCost = Convert.ToDecimal(RestorationCost);
                        _assetmaintenance.DocumentNo = DocumentNo;
                        _assetmaintenance.DocumentDate = DateTime.Parse(DocumentDate.ToString());
                        
                        // The save happens before the audit entry, so if the audit call throws,
                        // the record is already stored but the user sees the error message and
                        // stays on the page.
                        await AssetMaintenanceDBObject.SaveAssetRestorationData(_assetmaintenance);
                        await AuditHelper.CreateAuditActivityLog(
                        SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.AssetManagement.AssetRestoration,
                       "Create", 0, "", 3, 2023,
                       false, false, null);

                        TempData["Message"] = "Asset Restoration Successfully Created";
                        // Redirecting after success means a browser refresh repeats the GET, not
                        // the POST; TempData carries the success message across the redirect.
                        return RedirectToPage("./Create");
                    }
                    catch (Exception ex)
                    {
                        // Both catch blocks set the same message and fall through to return
                        // Page(), which redisplays the posted values.
                        Log.Error(ex, ex.Message);


                        TempData["ErrorMessage"] = "Error on loading data";
                    }
                }//valid
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, writing one message to
        /// TempData. Example: a posted date with RestorationCost 0 and AssetTagId 0 reports only
        /// the cost message. A negative cost passes, since only zero is rejected.
        /// </summary>
        private bool ValidateSave()
        {
            bool isValid = true;
            if (RestorationDate == null)
            {
                TempData["ErrorMessage"] = "RestorationDate should not ne blank";
                isValid = false;
            }
            else if (RestorationCost==0)
            {
                TempData["ErrorMessage"] = "Please enter Restoration Cost";
                isValid = false;
            }
            else if (AssetTagId==0)
            {
                TempData["ErrorMessage"] = "Select Asset Tag";
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Called from ajax
        /// </summary>
        public async Task<JsonResult> OnGetAssetDetails(string AssetCodeCode)
        {
            // Looks the asset up by the code sent from the page, together with the session's
            // organisation and store location, and returns whatever FetchData yields as JSON.
            var result = await AssessMasterDBObject.FetchData(SecuritySession.UserProfile.OrgId, AssetCodeCode, "", SecuritySession.UserProfile.StoreLocationId);

            return new JsonResult(result);
        }

        /// <summary>
        /// Bind Dependent
        /// </summary>
        /// <param name="_AssetId"></param>
        public async Task<ActionResult> OnGetBindDependent(int _AssetId)
        {
            // The filter object carries the session's store location and organisation together
            // with the requested asset id.
            AssetMaster objstore = new AssetMaster();
            try
            {
                
                objstore.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                objstore.OrgId = SecuritySession.UserProfile.OrgId;
                objstore.Id = _AssetId;
            }
            catch
            {
            }

            List<AssetMaster> objBatch = await AssessMasterDBObject.Get(SecuritySession.UserProfile.OrgId, objstore);
            // Get returns a list and only its first entry is sent back; when nothing matches,
            // FirstOrDefault gives null, and that null becomes the JSON result's value.
            objstore = objBatch.FirstOrDefault();
            return new JsonResult(objstore);
        }



    }
}
