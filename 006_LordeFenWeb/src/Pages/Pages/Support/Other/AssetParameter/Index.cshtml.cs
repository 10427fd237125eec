/*
 * Razor Pages model that keeps, per ambulance, a list of vehicle parameter rows. It loads the
 * ambulance dropdown, shows a chosen ambulance's rows, and saves edits posted as JSON. Saving
 * works by diffing the posted rows against the rows stored for that ambulance, then writing every
 * row back. It can also copy one ambulance's parameters to another ambulance that has none, and
 * return master data for import. Handlers share the working list through the session-backed
 * AmbulanceAsset_List, so a list stored by one request is what CreateOrUpdateAmbulanceAsset and
 * OnGetChangeAssetData read later.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using static LordeFen.Infrastructure.Business.Support.OtherDA.AmbulanceAssetDB;
using static LordeFen.Web.Pages.Pages.Support.Other.AssetParameter.IndexModel;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using static LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog.AmbulanceLogCommon;
using LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog;



namespace LordeFen.Web.Pages.Pages.Support.Other.AssetParameter
{
    /// <summary>
    /// Create, edit and delete rights are read once in the constructor and exposed to the view; the
    /// handlers themselves do not check them.
    /// </summary>
    public class IndexModel : MasterPageModel
    {  
        #region "Public Objects"      
        /// <summary>
        /// Outcome of the last save or import: 1 when the last write created a row, 2 when it
        /// updated one, -101 on failure or when nothing was written.
        /// </summary>
        public int StatusCode;
        /// <summary>
        /// Built from configuration in the constructor rather than taken from the injected options,
        /// and passed to every data-access helper created below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        #endregion

        #region "PublicProperties"
        /// <summary>
        /// Filled from the query string in the constructor, not from the posted form, since the
        /// setter is private.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Ambulance chosen on the page; OnPostSaveOrUpdate also sets it from the posted JSON
        /// before the diff uses it.
        /// </summary>
        [BindProperty]
        [Required]
        public int Ambulance { get; set; }

        [BindProperty]
        [Required]
        public string AssetName { get; set; }

        [BindProperty]
        public string DeleteAssetName { get; set; }
        #endregion

        #region "Copy Controls"
        [BindProperty]
        public string ddlfromAmbulance { get; set; }

        [BindProperty]
        public string ddlCopyToAmbulance { get; set; }

        [BindProperty]
        public string saveId { get; set; }

        [BindProperty]
        public string hdnSaveCopy { get; set; }
        #endregion

        #region "Get List"
        [BindProperty]
        public List<SelectListItem> ddlAmbulance { get; set; }

        [BindProperty]
        public List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> AmbulanceAssetMaster_List { get; set; }

        /// <summary>
        /// A new helper is built on each access; it supplies permissions and the ambulance
        /// dropdown.
        /// </summary>
        public AmbulanceLogCommon ambulanceLogCommon =>
           new AmbulanceLogCommon(strConnectionString, configuration);
        #endregion

        #region "SessionList"
        /// <summary>
        /// Backed by the user session, so the list outlives the request and is shared by every
        /// handler on this page.
        /// </summary>
        private List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> AmbulanceAsset_List
        {
            get => CommonSession.AmbulanceAsset_List;
            set => CommonSession.AmbulanceAsset_List = value;
        }
        #endregion

        #region "Database Object"

        /// <summary>
        /// Each access creates a new data-access object over the same connection string.
        /// </summary>
        public AmbulanceAssetDB ambulanceAssetDB
        {
            get { return new AmbulanceAssetDB(strConnectionString); }
        }

        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #endregion

        #region "Constructor"
        /// <summary>
        /// Order matters: the configuration field and connection string must be set before the
        /// screen title, the permission lookup and ambulanceLogCommon use them.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = this.SetScreenTitle(SupportScreenId.Other.AssetParameter, strConnectionString);

            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query[nameof(hdnNavId)]);

            // GetPermission returns a three-part tuple read as create, edit and delete flags in
            // that order.
            var task = ambulanceLogCommon.GetPermission(TaskId.Support.AddOtherTask);
            AllowCreate = task.Item1;
            AllowEdit = task.Item2;
            AllowDelete = task.Item3;
        }
        #endregion

        #region "OnGet"
        /// <summary>
        /// Only fills the dropdown; no parameter rows are loaded until an ambulance is posted or
        /// requested.
        /// </summary>
        public async Task OnGet()
        {
            try 
            { 
                ddlAmbulance = await ambulanceLogCommon.LoadDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region "Copy Action"
        /// <summary>
        /// Expects JSON with FromAmbulanceId and CopyAmbulanceId and answers with a JSONResponse: 1
        /// on success, -101 with a message otherwise.
        /// </summary>
        public async Task<IActionResult> OnPostSaveButtonCopy([FromBody] object copyAmbulanceData)
        {
            // The body is read as dynamic JSON, so a missing field leaves the bound string null,
            // which ValidateForSaveCopy then rejects as 0.
            dynamic ObjectCopyData = Newtonsoft.Json.JsonConvert.DeserializeObject(copyAmbulanceData.ToString());
            ddlfromAmbulance = ObjectCopyData.FromAmbulanceId;
            ddlCopyToAmbulance = ObjectCopyData.CopyAmbulanceId;
            JSONResponse jSONResponseObject = new JSONResponse();
            try
            {
                // On failure the validator leaves its message in TempData, which the else branch
                // reads back into the response.
                if (ValidateForSaveCopy())
                {
                    LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster AmbulanceData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                    // The target's rows are loaded first; copying goes ahead only when it has
                    // none, so existing data is never merged or overwritten.
                    if (int.Parse(ddlCopyToAmbulance) > 0)
                    {
                        AmbulanceData.AmbulanceId = int.Parse(ddlCopyToAmbulance);
                        AmbulanceAsset_List = await ambulanceAssetDB.GetAssetParameterList(AmbulanceData);
                    }
                    if (AmbulanceAsset_List.Count == 0)
                    {
                        AmbulanceAsset_List.Clear();
                        if (int.Parse(ddlfromAmbulance) > 0)
                        {
                            long FinalResult = 0;
                            AmbulanceData.AmbulanceId = int.Parse(ddlfromAmbulance);
                            AmbulanceAsset_List = await ambulanceAssetDB.GetAssetParameterList(AmbulanceData);

                            if (AmbulanceAsset_List.Count > 0)
                            {
                                // The source rows are turned into a DataSet and only the
                                // VehicleParameter column of its first table is used.
                                var resultSet = await clConnObj.ToDataSet(AmbulanceAsset_List);
                                var dt = resultSet.Tables[0];

                                // One AmbulanceData object is reused for each row, with Id reset
                                // to 0 so every write is a create for the target ambulance under
                                // the user's organisation.
                                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                                {
                                    long result = 0;
                                    AmbulanceData.Id = 0;
                                    AmbulanceData.IsObsolete = false;
                                    AmbulanceData.AmbulanceId = int.Parse(ddlCopyToAmbulance);
                                    AmbulanceData.VehicleParameter = dt.Rows[i]["VehicleParameter"].ToString();
                                    AmbulanceData.OrgId = SecuritySession.UserProfile.OrgId;
                                
                                    result = await ambulanceAssetDB.CreateAssetParameter(AmbulanceData);
                               
                                    // Only the result of the last insert is kept, so success is
                                    // judged by the final row; e.g. results 12, 13, 0 leave
                                    // FinalResult at 0.
                                    FinalResult = result;
                                }
                            }
                            else
                            {
                                jSONResponseObject.StatusCode = -101;
                                jSONResponseObject.StatusMessage = "In From Ambulance Data is not exists";
                            }
                            // If rows were copied but the last insert returned 0 or less, the
                            // response keeps whatever JSONResponse holds after construction.
                            if (FinalResult > 0)
                            {
                                jSONResponseObject.StatusCode = 1;
                                jSONResponseObject.StatusMessage = "Data Copy Successfully";
                            }
                        }                      
                    }
                    else
                    {
                        jSONResponseObject.StatusCode = -101;
                        jSONResponseObject.StatusMessage = "Cannot Copy Data In Copy To Ambulance because data is exists";
                    }
                }
                else
                {
                    jSONResponseObject.StatusCode = -101;
                    jSONResponseObject.StatusMessage = TempData["ErrorMessage"].ToString();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                jSONResponseObject.StatusCode = -101;
                jSONResponseObject.StatusMessage = "Error on loading page";
                return new JsonResult(jSONResponseObject);
            }
            return new JsonResult(jSONResponseObject);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: source chosen, target chosen, then
        /// source differs from target; e.g. from "4" and to "4" fails only the third check.
        /// </summary>
        private bool ValidateForSaveCopy()
        {
            // Convert.ToInt32 turns a null string into 0, so an unset dropdown fails here instead
            // of throwing.
            if (Convert.ToInt32(ddlfromAmbulance) <= 0)
            {
                TempData["ErrorMessage"] = "Select From Ambulance";
                return false;
            }
            if (Convert.ToInt32(ddlCopyToAmbulance) <= 0)
            {
                TempData["ErrorMessage"] = "Select Copy To Ambulance";
                return false;
            }
            if (Convert.ToInt32(ddlCopyToAmbulance) > 0 && Convert.ToInt32(ddlfromAmbulance) > 0 && (Convert.ToInt32(ddlfromAmbulance) == Convert.ToInt32(ddlCopyToAmbulance)))
            {
                {
                    TempData["ErrorMessage"] = "Cannot Select From and Copy To both Same Criteria";
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Loads the posted ambulance's rows into both the session list and the page list for
        /// display, then reloads the dropdown.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                if (Ambulance > 0)
                {
                    var AmbulanceData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                    AmbulanceData.AmbulanceId = Ambulance;
                    AmbulanceAsset_List = await ambulanceAssetDB.GetAssetParameterList(AmbulanceData);
                    AmbulanceAssetMaster_List = AmbulanceAsset_List;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
            }
            
            // Writes the page list back to the session, so when Ambulance is 0 or the load fails
            // the session takes whatever the bound property holds.
            CommonSession.AmbulanceAsset_List = AmbulanceAssetMaster_List;
            ddlAmbulance = await ambulanceLogCommon.LoadDropDown();
            DeleteAssetName = null;
        }

        /// <summary>
        /// With an id of 0 or less no query runs and the JSON is whatever list the session
        /// currently holds.
        /// </summary>
        public async Task<IActionResult> OnGetChangeAssetData(string AmbulanceId)
        {
            if (Convert.ToInt32(AmbulanceId) > 0)
            {
                var AmbulanceData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                AmbulanceData.AmbulanceId = Convert.ToInt32(AmbulanceId);
                AmbulanceAsset_List = await ambulanceAssetDB.GetAssetParameterList(AmbulanceData);
            }
            return new JsonResult(AmbulanceAsset_List);
        }

        /// <summary>
        /// Expects a two-element JSON array: element 0 lists rows with Id and VehicleParameter,
        /// element 1 holds an object whose AmbulanceId names the ambulance.
        /// </summary>
        public async Task<IActionResult> OnPostSaveOrUpdate([FromBody] object formData)
        {          
            List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> ambulanceMastersListCurrent = new List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster>();  
            List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> ambulanceMastersListOriginal = new List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster>();
         
            var ambulanceMasterData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
            try
            {
                // Element 1 must have at least one entry; otherwise the indexing throws and the
                // catch only logs it.
                dynamic objectData = Newtonsoft.Json.JsonConvert.DeserializeObject(formData.ToString());
                var ambulanceRequest = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                ambulanceRequest.AmbulanceId = objectData[1][0].AmbulanceId;
                Ambulance = objectData[1][0].AmbulanceId;

                // Original Request Data
                var ambulanceParameterList = await ambulanceAssetDB.GetAssetParameterList(ambulanceRequest);
                ambulanceMastersListOriginal = ambulanceParameterList;

                // The diff runs on a worker thread but is awaited, so the lists are complete
                // before they are stored and validated.
                await Task.Run(() =>
                {
                    foreach (dynamic itemData in objectData[0])
                    {
                        LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulanceMaster = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();

                        ambulanceMaster.Id = itemData.Id;
                        // A posted nonzero Id not among the stored rows is dropped; e.g. stored
                        // Ids 3 and 4 with posted Id 9 ignores row 9.
                        if (ambulanceMaster.Id != 0 && !ambulanceMastersListOriginal.Any(original => original.Id == ambulanceMaster.Id))
                        {
                            continue;
                        }
                        ambulanceMaster.AmbulanceId = Ambulance;
                        ambulanceMaster.VehicleParameter = itemData.VehicleParameter;

                        ambulanceMastersListCurrent.Add(ambulanceMaster);
                    }

                    // Stored rows whose Id matches no posted nonzero Id count as removed; with
                    // stored Ids 3 and 4 and posted rows Id 3 and Id 0, only row 4 is removed.
                    var removedItems = ambulanceMastersListOriginal
                    .Where(original => !ambulanceMastersListCurrent.Where(e => e.Id != 0).Any(current => current.Id == original.Id))
                    .ToList();

                    // Removed rows are appended flagged deleted and obsolete, so the write loop
                    // saves them as obsolete rather than skipping them.
                    foreach (LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster item in removedItems)
                    {
                        LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulanceMaster = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                        ambulanceMaster.Id = item.Id;
                        ambulanceMaster.AmbulanceId = item.AmbulanceId;
                        ambulanceMaster.VehicleParameter = item.VehicleParameter;
                        ambulanceMaster.IsDeleted = true;
                        ambulanceMaster.IsObsolete = true;

                        ambulanceMastersListCurrent.Add(ambulanceMaster);
                    }                
                });

                // The merged list goes into the session because ValidateForSave and
                // CreateOrUpdateAmbulanceAsset both read it from there.
                AmbulanceAsset_List = ambulanceMastersListCurrent;
                if (ValidateForSave(Ambulance))
                {                                        
                    await CreateOrUpdateAmbulanceAsset();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // The response is a new, unfilled AmbulanceMaster; the save outcome is kept only in
            // StatusCode and TempData.
            return new JsonResult(ambulanceMasterData);
        }

        /// <summary>
        /// Writes every row in the session list through CreateAssetParameter, reusing one
        /// AmbulanceData object, then logs one audit entry judged by the last write.
        /// </summary>
        private async Task CreateOrUpdateAmbulanceAsset()
        {
            long result = 0;
            LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster AmbulanceData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
            int count = 0;
            try
            {
                if(AmbulanceAsset_List != null)
                {
                    count = AmbulanceAsset_List.Count;
                }
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Rows with a nonzero Id are written with their own obsolete flag, which
                        // is how removed rows are marked.
                        if (AmbulanceAsset_List[i].Id != 0)
                        {
                            AmbulanceData.Id = AmbulanceAsset_List[i].Id;
                            if (AmbulanceAsset_List[i].IsObsolete)
                            {
                                AmbulanceData.IsObsolete = true;
                            }
                            else
                            {
                                AmbulanceData.IsObsolete = false;
                            }
                            AmbulanceData.AmbulanceId = AmbulanceAsset_List[i].AmbulanceId;
                            AmbulanceData.VehicleParameter = AmbulanceAsset_List[i].VehicleParameter;
                            AmbulanceData.OrgId = SecuritySession.UserProfile.OrgId;

                            result = await ambulanceAssetDB.CreateAssetParameter(AmbulanceData);
                        }
                        else
                        {
                            // New rows are created only when not obsolete; a new row flagged
                            // obsolete is skipped.
                            if (AmbulanceAsset_List[i].Id == 0 && !(AmbulanceAsset_List[i].IsObsolete))
                            {
                                AmbulanceData.Id = 0;
                                AmbulanceData.IsObsolete = false;
                                AmbulanceData.AmbulanceId = AmbulanceAsset_List[i].AmbulanceId;
                                AmbulanceData.VehicleParameter = AmbulanceAsset_List[i].VehicleParameter;
                                AmbulanceData.OrgId = SecuritySession.UserProfile.OrgId;
                                result = await ambulanceAssetDB.CreateAssetParameter(AmbulanceData);
                            }
                        }
                    }
                }

                // Only the last write's result and Id decide the outcome; e.g. rows Id 5 then Id 0
                // end with Id 0, so the audit type is Create and StatusCode is 1.
                if (result > 0)
                {
                    string AuditType = "";
                    if (AmbulanceData.Id == 0)
                    {
                        AuditType = "Create";
                        StatusCode = 1;
                    }
                    else
                    {
                        AuditType = "Update";
                        StatusCode = 2;
                    }
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AssetParameter, AuditType, 0, "");
                }
                else
                {
                    StatusCode = -101;
                }
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                StatusCode = -101;
            }
        }

        /// <summary>
        /// Fails when no ambulance is given or when the list holds nothing to write.
        /// </summary>
        private bool ValidateForSave(int AmbulanceId)
        {
            int AssetCount = 0;
            if (AmbulanceId <= 0)
            {
                TempData["ErrorMessage"] = "Select Ambulance";
                return false;
            }
            else
            {
                // Every row counts except a new row flagged obsolete; e.g. one removed stored row
                // with Id 4 still counts 1, so deleting all rows passes validation.
                if (AmbulanceAsset_List != null && AmbulanceAsset_List.Count > 0)
                {
                    for (int i = 0; i < AmbulanceAsset_List.Count; i++)
                    {
                        if (AmbulanceAsset_List[i].Id == 0 && !AmbulanceAsset_List[i].IsDeleted && !AmbulanceAsset_List[i].IsObsolete)
                        {
                            AssetCount += 1;
                        }
                        else if (AmbulanceAsset_List[i].Id == 0 && AmbulanceAsset_List[i].IsDeleted && !AmbulanceAsset_List[i].IsObsolete)
                        {
                            AssetCount += 1;
                        }
                        else if (AmbulanceAsset_List[i].Id != 0)
                        {
                            AssetCount += 1;
                        }
                    }
                    if (AssetCount <= 0)
                    {
                        TempData["ErrorMessage"] = "Enter Ambulance Asset Name";
                        return false;
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Enter Ambulance Asset Name";
                    return false;
                }
            }           
            return true;
        }
        #region "Import Click"
        /// <summary>
        /// Returns the master list for the given ambulance in the user's organisation, or an empty
        /// list when the id is 0 or less or the query fails.
        /// </summary>
        public async Task<IActionResult> OnGetImportButton_Click(string AmbulanceId)
        {
            var AmbulanceData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
            List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> AmbulanceListObject = new List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster>();
            try
            {
                if (Convert.ToInt32(AmbulanceId) > 0)
                {
                    AmbulanceData.OrgId = SecuritySession.UserProfile.OrgId;
                    AmbulanceData.AmbulanceId = int.Parse(AmbulanceId);
                    AmbulanceListObject = await ambulanceAssetDB.GetAmbulanceMasterList(AmbulanceData);
                }               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                StatusCode = -101;
            }
            // On failure the list is still empty, so the caller gets an empty JSON array and
            // StatusCode holds -101.
            return new JsonResult(AmbulanceListObject);
        }
        #endregion
    }
}
