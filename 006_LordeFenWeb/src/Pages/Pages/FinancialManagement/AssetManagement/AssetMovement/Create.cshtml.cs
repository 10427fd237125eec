/*
 * Backs a page for recording moves of assets from one location to another, either by showing a
 * stored movement or by collecting a new one through JSON posts. The constructor resolves the
 * connection string, the screen title and the create/edit flags. OnGet then fills both location
 * dropdowns and, for a non-zero id, copies a stored movement into the bound properties.
 * OnPostSaveOrUpdate turns the posted rows into one movement with numbered details, checks the
 * locations through ValidateSave and saves it. The other handlers answer lookups: an asset by tag,
 * asset data by code, and the current owner of an asset.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMovement
{
    using AssetMovement = LordeFen.Core.Business.FinancialManagementBE.AssetMovement;

    public class CreateModel : MasterPageModel
    {
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        // Connection String
        private readonly IOptions<ConnectionStrings> strConnectionString;

        [BindProperty]
        public int Id
        {
            get; set;
        }
        [BindProperty]
        public string OwnerName
        {
            get; set;
        }
        [BindProperty]
        public string AssetMovementNo
        {
            get; set;
        }
        [BindProperty]
        public long OwnerId
        {
            get; set;
        }
        [DataType(DataType.Date)]
        [BindProperty]
        public DateTime MovementDate
        {
            get; set;
        }
        [BindProperty]
        public int FromLocationId
        {
            get; set;
        }
        [BindProperty]
        public int ToLocationId
        {
            get; set;
        }
        [BindProperty]
        public int AssetTagId
        {
            get; set;
        }
        [BindProperty]
        public string AssetTag
        {
            get; set;
        }
        [BindProperty]
        public string Remark
        {
            get; set;
        }
        public AssetMovement MovemetData = new AssetMovement();
        /// <summary>
        /// Holds the keyed detail rows of a loaded movement. SetAssetMovementDetails replaces it
        /// wholesale when an existing movement is opened, and it stays empty for a new one.
        /// </summary>
        public Dictionary<int, AssetMovementDetail> _AssetMovementDetailList = new Dictionary<int, AssetMovementDetail>();
        [BindProperty]
        public List<SelectListItem>? _FromLocationList
        {
            get; set;
        }
        [BindProperty]
        public List<SelectListItem>? _ToLocationList
        {
            get; set;
        }

        [BindProperty]
        public string Message { get; set; }

        /// <summary>
        /// Each read builds a fresh AssetMovementDB over the connection string field, so two reads
        /// give two separate instances. AssetMasterDB and CommonAssetMovement below work the same
        /// way.
        /// </summary>
        public AssetMovementDB AssetMovementDBObject
        {
            get
            {
                return new AssetMovementDB(strConnectionString);
            }
        }
        public AssetMasterDB AssetMasterDBObject
        {
            get
            {
                return new AssetMasterDB(strConnectionString);
            }
        }
        /// <summary>
        /// Gathers detail rows during a save; OnPostSaveOrUpdate hands its AssetMovementDetailList
        /// to the movement that is stored.
        /// </summary>
        public AssetMovement AssetMovementData = new AssetMovement();
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The field is read from configuration, not from the injected options, which go only
            // to the base class. Every DB helper on this page reads this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(FinancialManagementScreenId.AssetManagement.AssetMovement, strConnectionString);
            GetPermission();
        }

        private void GetPermission()
        {
            // OnGet overwrites AllowCreate in both of its branches and AllowEdit only for a
            // non-zero id, so these values stand unchanged only in the other handlers.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMovement, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMovement, PermissionType.Update);
        }
        CommonAssetMovement CommonAssetMovementObject
        {
            get
            {
                return new CommonAssetMovement(strConnectionString);
            }
        }
        public async Task OnGet(int id)
        {
            try
            {
                // The date defaults to today with the time part dropped; when an id is given, the
                // stored date replaces it.
                await LocatLocation(); MovementDate = DateTime.Now.Date;
                if (id != 0)
                {
                    // A non-zero id means an existing movement is being opened, so the page
                    // switches to edit mode: create is turned off and edit follows the edit permission.
                    await getControlsValue(id); AllowCreate = false; AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMovement, PermissionType.Edit);
                }
                else
                {
                    AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMovement, PermissionType.Create);
                }
            }
            catch (Exception Ex)
            {
                // Any failure above, including in the movement lookup, is only logged and reported
                // through TempData. The page still renders with whatever properties were set
                // before the exception.
                Serilog.Log.Error(Ex.ToString());
                TempData["ErrorMessage"] = ("Error on loading data");
            }
        }

        public async Task getControlsValue(int AssetMovementId)
        {
            var AssetMovementObject = await AssetMovementDBObject.GetAssetMovement(SecuritySession.UserProfile.OrgId, AssetMovementId);
            SetAssetMovementDetails(AssetMovementObject);
        }
        private void SetAssetMovementDetails(AssetMovement AssetMovementObject)
        {
            // FromLocation and ToLocation are dereferenced directly, so the returned movement must
            // carry both. A null result or a null location throws and lands in OnGet's catch.
            FromLocationId = AssetMovementObject.FromLocation.Id;
            ToLocationId = AssetMovementObject.ToLocation.Id;
            Remark = AssetMovementObject.Remark;
            // Owner fields are copied only when a name is present; otherwise OwnerName stays null
            // and OwnerId stays 0.
            if (string.IsNullOrEmpty(AssetMovementObject.OwnerName) == false)
            {
                OwnerName = AssetMovementObject.OwnerName;
                OwnerId = AssetMovementObject.OwnerId;
            }
            MovementDate = AssetMovementObject.MovementDate;
            AssetMovementData.AssetMovementDetailList ??= [];
            // The view's detail rows come from the stored movement's own list, not from
            // AssetMovementData.
            _AssetMovementDetailList = AssetMovementObject.AssetMovementDetailList;
        }
        public async Task<IActionResult> OnPostSaveOrUpdate([FromBody] object formData)
        {
            AssetMovement AssetMovementObject = new AssetMovement();
            AssetMovementDetail AssetMovementDetailObject = new AssetMovementDetail();
            string ResultCode = string.Empty;
            try
            {
                // The body must hold a DataList array whose rows each repeat the header fields and
                // add one AssetId. A missing key or an unparsable number throws and is caught
                // below.
                Dictionary<string, dynamic> postdata = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(formData.ToString());
                int AssetMovementDetailId = 0;
                // Header fields are reassigned on every row, so the last row wins. For example,
                // rows for assets 5 and 9, both moving from location 1 to 2, give one movement
                // from 1 to 2 with details keyed 0 and 1.
                foreach (var item in postdata["DataList"])
                {
                    Dictionary<string, string> values = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(item));
                    AssetLocation _FromLocationObj = new AssetLocation();
                    _FromLocationObj.Id = int.Parse(values["FromLocationId"]);
                    // These copies into the page properties are what ValidateSave checks, because
                    // it reads FromLocationId and ToLocationId rather than the movement object.
                    FromLocationId = _FromLocationObj.Id;
                    AssetMovementObject.FromLocation = _FromLocationObj;
                    AssetLocation _ToLocationObj = new AssetLocation();
                    _ToLocationObj.Id = int.Parse(values["ToLocationId"]);
                    ToLocationId = _ToLocationObj.Id;
                    AssetMovementObject.ToLocation = _ToLocationObj;
                    AssetMovementObject.MovementDate = DateTime.Parse(values["MovementDate"]);
                    AssetMovementObject.Remark = values["Remark"];
                    AssetMovementObject.OwnerId = long.Parse(values["OwnerId"]);
                    // Creator, organisation and store location come from the session, not from the
                    // posted data.
                    AssetMovementObject.CreatedUserId = SecuritySession.UserProfile.UserId;
                    AssetMovementObject.OrgId = SecuritySession.UserProfile.OrgId;
                    AssetMovementObject.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                    AssetMovementDetailObject = new();
                    LordeFen.Core.Business.FinancialManagementBE.AssetMaster _AssetMaster = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster();
                    _AssetMaster.Id = int.Parse(values["AssetId"]);
                    AssetMovementDetailObject.AssetMaster = _AssetMaster;
                    AssetMovementData.AssetMovementDetailList ??= [];
                    // Keys are the row positions 0, 1, 2 and so on, counted by
                    // AssetMovementDetailId. Only the asset id is set on each detail.
                    AssetMovementData.AssetMovementDetailList.Add(AssetMovementDetailId, AssetMovementDetailObject);
                    AssetMovementDetailId++;
                }
                AssetMovementObject.AssetMovementDetailList = AssetMovementData.AssetMovementDetailList;
                // When validation fails, the save is skipped and ResultCode stays empty; the
                // reason is left in TempData, not in the JSON reply.
                if (ValidateSave())
                {
                    ResultCode = await AssetMovementDBObject.SaveAssetMovement(AssetMovementObject);
                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            // The client receives the save's result code, or an empty string if validation failed
            // or any step threw.
            return new JsonResult(ResultCode);
        }
        private bool ValidateSave()
        {
            bool valid = true;
            // Each failing check overwrites the same TempData key, so only the last message
            // survives: with both ids 0, the stored message is "Select To Location".
            if (FromLocationId == 0)
            {
                TempData["ErrorMessage"] = ("Select From Location");
                valid = false;
            }
            if (ToLocationId == 0)
            {
                TempData["ErrorMessage"] = ("Select To Location");
                valid = false;
            }
            if (ToLocationId == FromLocationId)
            {
                // This inner test keeps two zero ids from also reporting the same-location error:
                // ids 3 and 3 fail here, while 0 and 0 do not.
                if (ToLocationId > 0 || FromLocationId > 0)
                {
                    TempData["ErrorMessage"] = ("From Location and To Location must be differ");
                    valid = false;
                }
            }
            return valid;
        }
        public async Task<ActionResult> OnPostAddRecord([FromBody] object assetid, LordeFen.Core.Business.FinancialManagementBE.AssetMaster assetMaster)
        {
            // The body is read dynamically for its assetid and assetTag properties. If either is
            // missing, the .Value access throws, and nothing here catches it.
            dynamic jsonData = JsonConvert.DeserializeObject(assetid.ToString());
            var Value = jsonData.assetid.Value;
            var AssetTag = jsonData.assetTag.Value;

            AssetMovementDetail AssetMovementDetailTempData = new AssetMovementDetail
            {
                AssetMaster = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster()
            };
            // A null or empty id becomes 0. The object is also the search criteria passed to Get
            // below, with Title blanked and organisation and store taken from the session.
            AssetMovementDetailTempData.AssetMaster.Id = string.IsNullOrEmpty(Value) ? 0 : Convert.ToInt32(Value);
            AssetMovementDetailTempData.AssetMaster.Code = AssetTag;
            AssetMovementDetailTempData.AssetMaster.OrgId = SecuritySession.UserProfile.OrgId;
            AssetMovementDetailTempData.AssetMaster.Title = "";
            AssetMovementDetailTempData.AssetMaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            var LstAssetlist = await AssetMasterDBObject.Get(SecuritySession.UserProfile.OrgId, AssetMovementDetailTempData.AssetMaster);
            List<LordeFen.Core.Business.FinancialManagementBE.AssetMaster> LstAsset = LstAssetlist;
            // Only an exact Code match is kept. A non-empty result without a match yields a blank
            // AssetMaster, while an empty result returns the criteria object as built above,
            // carrying the posted id and tag.
            if (LstAsset.Count > 0)
            {
                assetMaster = LstAsset.Find(e => e.Code == AssetTag);
                if (assetMaster != null)
                {
                    AssetMovementDetailTempData.AssetMaster = assetMaster;
                }
                else
                {
                    AssetMovementDetailTempData.AssetMaster = new LordeFen.Core.Business.FinancialManagementBE.AssetMaster();
                }
            }

            return new JsonResult(AssetMovementDetailTempData);
        }

        public async Task<JsonResult> OnGetAssetDetails(string AssetCodeCode)
        {
            // Looks up by code with an empty second criterion, within the user's organisation and
            // store location, and returns the result as JSON.
            var GetAssetMasterData = await AssetMasterDBObject.FetchData(SecuritySession.UserProfile.OrgId, AssetCodeCode, "", SecuritySession.UserProfile.StoreLocationId).ConfigureAwait(true);
            return new JsonResult(GetAssetMasterData);
        }
        public async Task<JsonResult> OnGetAssetMovement(string AssetCodeCode, string AssetCodeName)
        {
            var GetAssetMovementData = new AssetMovement();
            // AssetCodeCode must be numeric: null converts to 0, while other text throws a
            // FormatException that is not caught here.
            GetAssetMovementData = await AssetMovementDBObject.GetAssetMovementEmployee(SecuritySession.UserProfile.OrgId, Convert.ToInt64(AssetCodeCode), AssetCodeName).ConfigureAwait(true);
            // When no record is found, the reply is Value 0 and empty Text, the same shape as a
            // found owner's id and name.
            if (GetAssetMovementData == null)
            {
                return new JsonResult(new { Value = 0, Text = string.Empty });
            }
            else
            {
                return new JsonResult(new { Value = GetAssetMovementData.OwnerId, Text = GetAssetMovementData.OwnerName });
            }

        }
        private async Task LocatLocation()
        {
            // Each dropdown is filled by its own LoadLocation call.
            _FromLocationList = await CommonAssetMovementObject.LoadLocation();
            _ToLocationList = await CommonAssetMovementObject.LoadLocation();
        }
        public class GetSelectList
        {
            public string LocationId { get; set; }
            public string LocationName { get; set; }
        }
    }
}
