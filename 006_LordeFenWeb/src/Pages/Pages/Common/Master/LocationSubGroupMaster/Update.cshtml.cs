/*
 * Loads, edits and deletes a single location sub-group record for the signed-in user's
 * organisation. The constructor runs before any handler and sets the connection string, the screen
 * title, the permission flags and hdnNavId from the query string. OnGet decodes the id, fills the
 * main-group drop-down and copies the first detail row into the bound properties. OnPost checks
 * the edit flag, then sends the bound fields to ModifyLocationSubGroupMaster. OnPostDelete checks
 * the delete flag and referral integrity before calling the generic delete. Every outcome is
 * reported to the view through TempData messages.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Web.Pages.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Common;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.Common.Master.LocationSubGroupMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// A new data-access object is built on each access, using the connection string held in
        /// the field.
        /// </summary>
        public LocationMainGroupMasterDB LocationMainGroupMasterDBObject => new LocationMainGroupMasterDB(strConnectionString);
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool EnableEdit { get; set; }
        public bool EnableDelete { get; set; }
        [BindProperty]
        public List<SelectListItem>? LocationMainGroupList { get; set; }
        [BindProperty]
        public int LocationSubGroupId { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int LocationMainGroupId { get; set; }
        [BindProperty]
        public string LocationMainGroup { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        [BindProperty]
        public int? hdnNavId { get; private set; }
        
        /// <summary>
        /// The injected options go only to the base class; the field used by this page is rebuilt
        /// from configuration by getconnectionstring.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.LocationSubGroupMaster, strConnectionString);
            GetPermission();
            // Read once per request from the query string and posted back as a bound property so
            // redirects can carry it on.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }
        /// <summary>
        /// Like LocationMainGroupMasterDBObject, a fresh instance is built on each access.
        /// </summary>
        private CommonLocationSubGroupMaster CommonObj => new CommonLocationSubGroupMaster(strConnectionString);
        
        /// <summary>
        /// The flags are set per request in the constructor, so the handlers can test them before
        /// touching the database.
        /// </summary>
        private void GetPermission()
 
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.LocationSubGroupMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.LocationSubGroupMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.LocationSubGroupMaster, PermissionType.Delete);
        }

        public async Task<IActionResult> OnGet(string LocationSubGroup_Id)
        {
            try
            {
                // Reverses the Encode applied when this page redirects to itself, so the query
                // value arrives encoded.
                LocationSubGroup_Id = LordeFen.Core.Common.Common.Decode(LocationSubGroup_Id);
                // When the id is null, nothing is loaded and the page renders with empty fields.
                if (LocationSubGroup_Id != null)
                {
                    await LoadLocationMainGroup();                   
                    // A decoded value that is not numeric makes Convert.ToInt32 throw; the catch
                    // below turns that into a TempData error.
                    await getControlsValue(Convert.ToInt32(LocationSubGroup_Id));
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The page is still rendered after a failure, with the message shown in place of
                // the data.
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
	 public async Task<IActionResult> OnPost()
        {
            // Refuses before any database call when the user lacks update permission.
            if (!AllowEdit)
                return Forbid();
            try
            {
                long retValue =  await ModifyLocationSubGroupMaster();               
                // Rebuilds the main-group select list from the database after saving, so the
                // returned page has its options again.
                await LoadLocationMainGroup();
                return Page();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return Page();
            }
        }
	 public async Task<IActionResult> OnPostDelete(string LocationSubGroup_Id, string locationsubgroupmasterid)
        {
            if (!AllowDelete)
                return Forbid();
            try
            {
                 LocationSubGroup_Id = LordeFen.Core.Common.Common.Decode(LocationSubGroup_Id);
		
                 CommonUtilityDB CommonUtilityClient = new CommonUtilityDB(strConnectionString);
                 int retValue = 0; 
                 bool isRefered = false;
                 // The referral check and the delete both use the bound LocationSubGroupId
                 // property, not the decoded LocationSubGroup_Id parameter.
                 isRefered =await IsReferedInTransaction(Convert.ToInt32( LocationSubGroupId));
                if (isRefered)
                {
                    TempData["ErrorMessage"] = "Referred record can not be InActive";
 
                    await LoadLocationMainGroup();
                    // Re-encodes the id and keeps hdnNavId so that the GET handler reloads the
                    // same record with the error message.
                    return RedirectToPage("./Update", "", new { LocationSubGroup_Id = LordeFen.Core.Common.Common.Encode(LocationSubGroupId.ToString()), hdnNavId = hdnNavId });
                }

                // Deletes by organisation, row id and table name; 1 means success, while -101 and
                // 0 give the same error message.
                retValue = await CommonUtilityClient.DeleteRecord(SecuritySession.UserProfile.OrgId, LocationSubGroupId, "sCommon.tLocationSubGroupMaster");
                  switch (retValue)
                {
                    case -101:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case 1:
                        // The audit entry is written only when the delete returned 1.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.LocationSubGroupMaster, "Delete", 0, "", 3, 2023);
                         
                        TempData["Message"] = "Record Deleted";
                        break;
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                 TempData["ErrorMessage"] = "Error on loading data";
                // At this point LocationSubGroup_Id holds the decoded value if Decode succeeded,
                // and the raw posted string otherwise.
                return RedirectToPage("./Update", new { LocationSubGroup_Id = LordeFen.Core.Common.Common.Encode(LocationSubGroup_Id.ToString()), hdnNavId = hdnNavId });  
            }


            // Any result other than -101, 0 or 1 sets no message, and the page is returned without
            // reloading its fields.
            return Page();
        }

        public async Task getControlsValue(int Id)
        {
            // The lookup key is the record id together with the user's organisation, so records of
            // other organisations are not returned.
            LordeFen.Core.Application.MasterBE.LocationSubGroupMaster LocationSubGroupMasterObj = new LordeFen.Core.Application.MasterBE.LocationSubGroupMaster();
            LocationSubGroupMasterObj.Id = Id;
            LocationSubGroupMasterObj.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
            var result = await LocationMainGroupMasterDBObject.GetLocationSubGroupMasterDetail(LocationSubGroupMasterObj);
            // Only a null result counts as a failure; otherwise the first row fills the form.
            if (result != null)
            {
                LocationSubGroupId = result[0].Id;
                Code = result[0].Code;
                Title = result[0].Title;
                LocationMainGroupId = result[0].LocationMainGroupId;
                IsObsolete = result[0].IsObsolete;
            }
            else
            {
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }
        /// <summary>
        /// Builds the entity from the bound form fields and records the current user; the call's
        /// return value is the status code.
        /// </summary>
        private async Task<long> ModifyLocationSubGroupMaster()
        {
            LordeFen.Core.Application.MasterBE.LocationSubGroupMaster LocationSubGroupMasterData = new();
            LocationSubGroupMasterData.Id = LocationSubGroupId;
            LocationSubGroupMasterData.Code = Code;
            LocationSubGroupMasterData.Title = Title;
            LocationSubGroupMasterData.LocationMainGroupId = LocationMainGroupId;            
            LocationSubGroupMasterData.IsObsolete = IsObsolete;
            LocationSubGroupMasterData.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
            LocationSubGroupMasterData.CreatedUserId = SecuritySession.UserProfile.UserId;

            bool isRefered = false;

            // The referral check runs only when the record is being marked obsolete; active
            // records are saved without it.
            if (IsObsolete)
            {
                isRefered= await IsReferedInTransaction(Convert.ToInt32(LocationSubGroupId));

                if (isRefered)
                {
                    TempData["ErrorMessage"] = "Referred record can not be InActive";
                    // Returns -101 without saving, so a referenced record keeps its current state.
                    return -101;
                }
            }

           
            
            // Id is set from LocationSubGroupId, so this call receives the existing record's key
            // along with the new values.
            var errorCode =   await LocationMainGroupMasterDBObject.CreateLocationSubGroupMaster(LocationSubGroupMasterData);
            
            // A non-negative code means success. For example, -102 gives "Code Already Exists" and
            // writes no audit entry.
            if (errorCode >= 0)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.LocationSubGroupMaster, "Update", 0, "", 3, 2023);
                TempData["Message"] = "Location SubGroup Successfully Updated";

            }
            else if (errorCode == -102)
            {
                TempData["ErrorMessage"] = "Code Already Exists";

            }
            else if (errorCode == -103)
            {
                TempData["ErrorMessage"] = "Name Already Exists";

            }
            else
            { 
                TempData["ErrorMessage"] = "Error in Updation";
            }
           
             // The raw code is returned, but OnPost relies only on the TempData messages set
             // above.
             return errorCode;
        }
        

    private async Task LoadLocationMainGroup()
        {
            LocationMainGroupList = await CommonObj.LoadLocationMainGroup();
        }

        /// <summary>
        /// Asks the shared utility whether this row of the location sub-group table is referenced
        /// elsewhere within the user's organisation, without returning screen names.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB commonUtilityClient = new(strConnectionString);
            CommonUtility commonUtility = new CommonUtility();
            commonUtility.TableEnumValue = TableEnum.LocationSubGroupMaster;
            commonUtility.IsScreenNameReturn = false;
            commonUtility.OrgId = SecuritySession.UserProfile.OrgId;
            commonUtility.TableRowId = Convert.ToInt32(tableRowId);
            return await commonUtilityClient.CheckForReferalIntigrity(commonUtility);
         }

    }

}
