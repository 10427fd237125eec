/*
 * Serves a Razor page that lists, edits and copies the assets recorded against one ambulance.
 * Handlers load an ambulance's asset rows through AmbulanceAssetDB and keep them in the
 * session-backed AmbulanceAsset_List, so a later handler in the same session sees what an earlier
 * one loaded or built. Saving runs OnPostSaveOrUpdate, which merges the posted rows with the
 * stored rows into that list, then ValidateForSave, then CreateOrUpdateAmbulanceAsset, which
 * passes each kept row to CreateAmbulanceAsset. Copying inserts every asset of a source ambulance
 * into a target ambulance that has none yet. Validation failures leave their message in
 * TempData["ErrorMessage"].
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.DependencyInjection;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAsset
{
    public class IndexModel : MasterPageModel
    {
        #region Declaration
        public string ScreenName { get; set; }
        /// <summary>
        /// Outcome of the last CreateOrUpdateAmbulanceAsset or import call: 1 when the last saved
        /// row was an insert, 2 when it was an update, -101 on failure or when nothing was saved.
        /// </summary>
        public int StatusCode;
        /// <summary>
        /// The three Allow flags come from the permission tuple read in the constructor, in the
        /// order create, edit, delete; they stay false if the constructor fails before that step.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Filled from the hdnNavId query-string value in the constructor rather than by model
        /// binding.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }
        /// <summary>
        /// Id of the ambulance whose assets are shown or saved; OnPostSaveOrUpdate overwrites it
        /// from the JSON body.
        /// </summary>
        [BindProperty, Required]
        public int Ambulance { get; set; }
        [BindProperty, Required]
        public string AssetName { get; set; }
        [BindProperty]
        public string Units { get; set; }
        [BindProperty]
        public string DeleteAssetName { get; set; }
        /// <summary>
        /// The from and copy-to ambulance ids arrive as strings from the copy JSON and are parsed
        /// to int wherever they are compared or stored.
        /// </summary>
        [BindProperty]
        public string ddlfromAmbulance { get; set; }

        [BindProperty]
        public string ddlCopyToAmbulance { get; set; }
        [BindProperty]
        public string saveId { get; set; }
        [BindProperty]
        public string hdnSaveCopy { get; set; }

        [BindProperty]
        public int AmbulanceCategoryId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlAmbulance { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlAmbulanceAssetCategory { get; set; }

        /// <summary>
        /// Rows rendered by the page after OnPost; OnPost also writes this list back into the
        /// session.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> AmbulanceAssetMaster_List { get; set; }

        /// <summary>
        /// These helper properties build a new instance on every access, each using this page's
        /// connection string and configuration.
        /// </summary>
        public LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog.AmbulanceLogCommon ambulanceLogCommon { get { return new LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog.AmbulanceLogCommon(strConnectionString, Configuration); } }
        public LordeFen.Web.Pages.Pages.Common.CommonFunction CommonFunction { get { return new LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, Configuration); } }

        /// <summary>
        /// Session-backed, so the list outlives the request; every handler that assigns it replaces
        /// what the next request will read.
        /// </summary>
        private List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> AmbulanceAsset_List { get { return CommonSession.AmbulanceAsset_List; } set { CommonSession.AmbulanceAsset_List = value; } }

        public LordeFen.Infrastructure.Business.Support.OtherDA.AmbulanceAssetDB ambulanceAssetDB { get { return new LordeFen.Infrastructure.Business.Support.OtherDA.AmbulanceAssetDB(strConnectionString); } }

        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        private readonly IConfiguration Configuration;
        #endregion
        #region Constructor Initialization
        //Constructor
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Any exception here is logged and swallowed, so steps after the failing one do not run
        /// and their properties keep default values.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                Configuration = configuration;
                // Replaces the injected options with the connection string read from
                // configuration; the page's helpers use this value, while the base class gets the
                // injected one.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)SupportScreenId.Other.AmbulanceAsset, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // Item1, Item2 and Item3 of the tuple map to create, edit and delete rights.
                var permissions = ambulanceLogCommon.GetPermission(TaskId.Support.AmbulanceAsset);
                AllowCreate = permissions.Item1;
                AllowEdit = permissions.Item2;
                AllowDelete = permissions.Item3;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion
        #region Basic Methods
        /// <summary>
        /// Fills only the two dropdowns; no asset rows are loaded until an ambulance is chosen.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlAmbulance = await CommonFunction.LoadAmbulanceDropDown();

                ddlAmbulanceAssetCategory = await CommonFunction.LoadoAmbulanceAssetCategoryDropDown();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Expects a JSON body with FromAmbulanceId and CopyAmbulanceId and always answers with a
        /// JSONResponse whose StatusCode is 1 on success or -101 otherwise.
        /// </summary>
        public async Task<IActionResult> OnPostSaveButtonCopy([FromBody] Object copyAmbulanceData)
        {
            // Deserialized as dynamic, so a missing property reads as null and the later
            // validation treats it as 0.
            var JsonCopyAmbulanceData = JsonConvert.DeserializeObject<dynamic>(copyAmbulanceData.ToString());
            ddlfromAmbulance = JsonCopyAmbulanceData.FromAmbulanceId;
            ddlCopyToAmbulance = JsonCopyAmbulanceData.CopyAmbulanceId;

            JSONResponse jSONResponseObject = new JSONResponse();
            try
            {
                // Validation guarantees both ids are positive and different before any database
                // read.
                if (ValidateForSaveCopy())
                {
                    LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster AmbulanceData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();

                    // Reloading the target ambulance's assets decides whether a copy is allowed;
                    // the copy proceeds only when that list is empty.
                    if (int.Parse(ddlCopyToAmbulance) > 0)
                    {
                        AmbulanceData.AmbulanceId = int.Parse(ddlCopyToAmbulance);
                        AmbulanceAsset_List = await ambulanceAssetDB.GetAmbulanceAssetList(AmbulanceData);
                    }
                    if (AmbulanceAsset_List.Count == 0)
                    {
                        // Clears the session list before it is replaced with the source
                        // ambulance's rows.
                        AmbulanceAsset_List.Clear();
                        if (int.Parse(ddlfromAmbulance) > 0)
                        {
                            long FinalResult = 0;
                            AmbulanceData.AmbulanceId = int.Parse(ddlfromAmbulance);
                            AmbulanceAsset_List = await ambulanceAssetDB.GetAmbulanceAssetList(AmbulanceData);
                            if (AmbulanceAsset_List.Count > 0)
                            {
                                // The source rows are turned into a DataTable and read back by
                                // column name, so AssetName, Units, AmbulanceCategoryTitle and
                                // AmbulanceCategoryId must be columns of that table.
                                DataSet ds = await clConnObj.ToDataSet(AmbulanceAsset_List);
                                DataTable dt = ds.Tables[0];
                                // One AmbulanceData object is reused for each row; Id is reset to
                                // 0 so every call inserts a new asset under the target ambulance
                                // instead of updating the source row.
                                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                                {
                                    long result = 0;
                                    AmbulanceData.Id = 0;
                                    AmbulanceData.IsObsolete = false;
                                    AmbulanceData.AmbulanceId = int.Parse(ddlCopyToAmbulance);
                                    AmbulanceData.AssetName = dt.Rows[i]["AssetName"].ToString();
                                    AmbulanceData.Units = dt.Rows[i]["Units"].ToString();
                                    AmbulanceData.AmbulanceCategoryTitle = dt.Rows[i]["AmbulanceCategoryTitle"].ToString();
                                    // A category value that does not parse as an int throws here
                                    // and ends in the catch with "Error on loading page".
                                    AmbulanceData.AmbulanceCategoryId = int.Parse(dt.Rows[i]["AmbulanceCategoryId"].ToString());
                                    AmbulanceData.OrgId = SecuritySession.UserProfile.OrgId;
                                    result = await ambulanceAssetDB.CreateAmbulanceAsset(AmbulanceData);
                                    // Only the result of the last insert is kept, so the reported
                                    // status reflects the final row: with three rows returning 4,
                                    // 5 and 0, FinalResult is 0.
                                    FinalResult = result;
                                }
                            }
                            else
                            {
                                jSONResponseObject.StatusCode = -101;
                                jSONResponseObject.StatusMessage = "In From Ambulance Data is not exists";
                            }

                            // This check runs after the source-empty branch as well, so when the
                            // source had no rows FinalResult is still 0 and this branch sets the
                            // final message.
                            if (FinalResult > 0)
                            {
                                jSONResponseObject.StatusCode = 1;
                                jSONResponseObject.StatusMessage = "Data Copy Successfully";
                            }
                            else
                            {
                                jSONResponseObject.StatusCode = -101;
                                jSONResponseObject.StatusMessage = "Data Copy error";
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
                    // The message was written to TempData by ValidateForSaveCopy just before.
                    jSONResponseObject.StatusMessage = TempData["ErrorMessage"].ToString();
                }



            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                jSONResponseObject.StatusCode = -101;
                jSONResponseObject.StatusMessage = "Error on loading page";
            }

            return new JsonResult(jSONResponseObject);
        }
        /// <summary>
        /// Checks run in order and stop at the first failure, each leaving its own message in
        /// TempData: missing from, missing copy-to, then equal ids (e.g. from "3" and copy-to "3"
        /// fail the third check).
        /// </summary>
        private bool ValidateForSaveCopy()
        {
            // Convert.ToInt32 turns a null string into 0, so an absent id fails here; a
            // non-numeric string throws instead.
            if (Convert.ToInt32(ddlfromAmbulance) <= 0)
            {
                TempData["ErrorMessage"] = "Select From Ambulance";
                return false; // Validation failed
            }
            if (Convert.ToInt32(ddlCopyToAmbulance) <= 0)
            {
                TempData["ErrorMessage"] = "Select Copy To Ambulance";
                return false; // Validation failed
            }
            if (Convert.ToInt32(ddlCopyToAmbulance) > 0 && Convert.ToInt32(ddlfromAmbulance) > 0 && Convert.ToInt32(ddlfromAmbulance) == Convert.ToInt32(ddlCopyToAmbulance))
            {
                TempData["ErrorMessage"] = "Cannot Select From and Copy To both Same Criteria";
                return false;
            }

            return true; // Validation passed
        }
        /// <summary>
        /// Loads the asset rows of the posted Ambulance for display, then always rebuilds the
        /// dropdowns, whether or not the load succeeded.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                if (Ambulance > 0)
                {
                    LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster AmbulanceData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                    AmbulanceData.AmbulanceId = Ambulance;
                    AmbulanceAsset_List = await ambulanceAssetDB.GetAmbulanceAssetList(AmbulanceData);
                    AmbulanceAssetMaster_List = AmbulanceAsset_List;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
            }
            // Runs even when Ambulance is 0 or the load failed, so the session then holds whatever
            // AmbulanceAssetMaster_List holds at that point.
            CommonSession.AmbulanceAsset_List = AmbulanceAssetMaster_List;
            ddlAmbulance = await CommonFunction.LoadAmbulanceDropDown();

            ddlAmbulanceAssetCategory = await CommonFunction.LoadoAmbulanceAssetCategoryDropDown();

            // Clears any bound delete name so it is not carried into the rendered page.
            DeleteAssetName = null;
        }
        /// <summary>
        /// Answers with the session list as JSON; when AmbulanceId is not positive it returns the
        /// list left by an earlier request unchanged.
        /// </summary>
        public async Task<IActionResult> OnGetChangeAssetData(string AmbulanceId)
        {
            if (Convert.ToInt32(AmbulanceId) > 0)
            {
                var AmbulanceAssetMaster = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                AmbulanceAssetMaster.AmbulanceId = Convert.ToInt32(AmbulanceId);
                AmbulanceAsset_List = await ambulanceAssetDB.GetAmbulanceAssetList(AmbulanceAssetMaster);
            }
            return new JsonResult(AmbulanceAsset_List);
        }
        /// <summary>
        /// The body is a two-element JSON array: element 0 holds the grid rows (AmbulanceDetailId,
        /// AssetName, Units, AmbulanceCategory) and element 1 holds an object whose AmbulanceId
        /// names the ambulance being saved.
        /// </summary>
        public async Task<IActionResult> OnPostSaveOrUpdate([FromBody] Object formData)
        {
            LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulanceMasterData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
            List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> ambulanceMastersListCurrent = new List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster>();
            List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> ambulanceMastersListOriginal = new List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster>();
            try
            { 
                var objectData = JsonConvert.DeserializeObject<dynamic>(formData.ToString());
                LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulanceMasterFilter = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                // Only the first object of element 1 is read for the ambulance id.
                ambulanceMasterFilter.AmbulanceId = objectData[1][0].AmbulanceId;
                Ambulance = objectData[1][0].AmbulanceId;
                // The rows stored now for this ambulance are the baseline used to detect which
                // rows the user removed.
                List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> ambulanceMastersListTemp = await ambulanceAssetDB.GetAmbulanceAssetList(ambulanceMasterFilter);
                ambulanceMastersListOriginal = ambulanceMastersListTemp;
                await Task.Run(() =>
                {
                    foreach (var obj in objectData[0])
                    {
                        var ambulanceMaster = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                        // AmbulanceDetailId 0 marks a new row; a non-zero value is the id of an
                        // existing row to update.
                        ambulanceMaster.Id = Convert.ToInt64(obj.AmbulanceDetailId);
                        ambulanceMaster.AmbulanceId = Ambulance;
                        ambulanceMaster.AssetName = Convert.ToString(obj.AssetName);
                        ambulanceMaster.Units = Convert.ToString(obj.Units);
                        // A null category becomes 0 rather than failing the conversion.
                        ambulanceMaster.AmbulanceCategoryId = Convert.ToInt32((obj.AmbulanceCategory == null) ? 0 : obj.AmbulanceCategory); 
                        ambulanceMastersListCurrent.Add(ambulanceMaster);
                    }
                    // A stored row counts as removed when no posted row with a non-zero id matches
                    // its Id. Example: stored ids 5 and 7, posted ids 5 and 0, so 7 is removed, 5
                    // is updated and the 0 row is inserted.
                    List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> deletedMasters = ambulanceMastersListOriginal
                    .Where(original => !ambulanceMastersListCurrent.Where(e => e.Id != 0).Any(current => current.Id == original.Id)).ToList();
                    foreach (var ambulanceMaster in deletedMasters)
                    {
                        LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulanceMasterUpdate = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                        ambulanceMasterUpdate.Id = ambulanceMaster.Id;
                        ambulanceMasterUpdate.AmbulanceId = ambulanceMaster.AmbulanceId;
                        ambulanceMasterUpdate.AssetName = ambulanceMaster.AssetName;
                        ambulanceMasterUpdate.Units = ambulanceMaster.Units;
                        // Removed rows are appended with IsDeleted and IsObsolete set so the save
                        // step sends them with their Id and the obsolete flag; their category is
                        // not copied and stays at its default.
                        ambulanceMasterUpdate.IsDeleted = true;
                        ambulanceMasterUpdate.IsObsolete = true; 
                        ambulanceMastersListCurrent.Add(ambulanceMasterUpdate);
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
                Log.Error(ex, ex.Message);
            }
            // Always answers with a new, empty AmbulanceMaster, whether the save ran, failed
            // validation or threw.
            return new JsonResult(ambulanceMasterData);
        }
        #endregion
        #region Common Methods
        /// <summary>
        /// Walks the session list and sends each kept row to CreateAmbulanceAsset, reusing one
        /// AmbulanceData object; rows with Id 0 that are marked obsolete are skipped.
        /// </summary>
        private async Task CreateOrUpdateAmbulanceAsset()
        {
            long FinalResult = 0;
            LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster AmbulanceData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();

            int ListCount = 0;

            try
            {
                if (AmbulanceAsset_List != null)
                {
                    ListCount = AmbulanceAsset_List.Count;
                }

                if (ListCount > 0)
                {
                    for (int i = 0; i < ListCount; i++)
                    {
                        // A non-zero Id means an existing row: it is sent with its Id and its
                        // IsObsolete flag, which is how removed rows are passed on.
                        if (AmbulanceAsset_List[i].Id != 0)
                        {
                            AmbulanceData.Id = AmbulanceAsset_List[i].Id;
                            if (AmbulanceAsset_List[i].IsObsolete == true)
                            {
                                AmbulanceData.IsObsolete = true;
                            }
                            else
                            {
                                AmbulanceData.IsObsolete = false;
                            }
                            AmbulanceData.AmbulanceId = AmbulanceAsset_List[i].AmbulanceId;
                            AmbulanceData.AmbulanceCategoryId = AmbulanceAsset_List[i].AmbulanceCategoryId;
                            AmbulanceData.AssetName = AmbulanceAsset_List[i].AssetName;
                            AmbulanceData.Units = AmbulanceAsset_List[i].Units;
                            AmbulanceData.OrgId = SecuritySession.UserProfile.OrgId;
                            long result = await ambulanceAssetDB.CreateAmbulanceAsset(AmbulanceData);
                            // As in the copy handler, only the last call's result is kept in
                            // FinalResult.
                            FinalResult = result;
                        }
                        else if ((AmbulanceAsset_List[i].Id == 0) && (AmbulanceAsset_List[i].IsObsolete == false))
                        {
                            AmbulanceData.Id = 0;
                            AmbulanceData.IsObsolete = false;
                            AmbulanceData.AmbulanceId = AmbulanceAsset_List[i].AmbulanceId;
                            AmbulanceData.AmbulanceCategoryId = AmbulanceAsset_List[i].AmbulanceCategoryId;
                            AmbulanceData.AssetName = AmbulanceAsset_List[i].AssetName;
                            AmbulanceData.Units = AmbulanceAsset_List[i].Units;
                            AmbulanceData.OrgId = SecuritySession.UserProfile.OrgId;
                            long result = await ambulanceAssetDB.CreateAmbulanceAsset(AmbulanceData);
                            FinalResult = result;
                        }

                    }
                }

                // The audit entry describes only the last row handled, because AmbulanceData still
                // holds its values. Example: rows with Id 5 then Id 0 give Id 0, so the action is
                // "Create" and StatusCode becomes 1.
                if (FinalResult > 0)
                {
                    string auditAction = "";
                    if (AmbulanceData.Id == 0)
                    {
                        auditAction = "Create"; StatusCode = 1;
                    }
                    else
                    {
                        auditAction = "Update"; StatusCode = 2;
                    }

                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AmbulanceAsset, auditAction, AmbulanceData.Id,
                      "Assest Name :" + AmbulanceData.AssetName, 3, 2023);
                }
                else
                {
                    StatusCode = -101;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); //Logging Purpose
                StatusCode = -101;
            }
        }
        /// <summary>
        /// Needs a positive ambulance id and at least one counted row in the session list; each
        /// failure writes "Select Ambulance" or "Enter Ambulance Asset Name" to TempData.
        /// </summary>
        private bool ValidateForSave(int AmbulanceId)
        {
            int countData = 0;
            if (AmbulanceId <= 0)
            {
                TempData["ErrorMessage"] = "Select Ambulance";
                return false; // Validation failed
            }
            if (AmbulanceAsset_List != null)
            {
                if (AmbulanceAsset_List.Count > 0)
                {
                    for (int i = 0; i < AmbulanceAsset_List.Count; i++)
                    {
                        // A row counts when it is new and not obsolete, whatever its IsDeleted
                        // flag, or when it has a non-zero Id; a list holding only new obsolete
                        // rows therefore fails.
                        if ((AmbulanceAsset_List[i].Id == 0) && (AmbulanceAsset_List[i].IsDeleted == false) && (AmbulanceAsset_List[i].IsObsolete == false))
                        {
                            countData++;
                        }
                        else if ((AmbulanceAsset_List[i].Id == 0) && (AmbulanceAsset_List[i].IsDeleted == true) && (AmbulanceAsset_List[i].IsObsolete == false))
                        {
                            countData++;
                        }
                        else if (AmbulanceAsset_List[i].Id != 0)
                        {
                            countData++;
                        }
                    }
                    // For lists built by OnPostSaveOrUpdate, new rows are never obsolete, so this
                    // fails only when the posted grid and the stored rows were both empty.
                    if (countData <= 0)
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
            else
            {
                TempData["ErrorMessage"] = "Enter Ambulance Asset Name";
                return false;
            }


            return true; // Validation passed
        }
       /// <summary>
       /// Returns the asset name list for the given ambulance within the user's organisation as
       /// JSON; a non-positive id or an exception yields an empty list.
       /// </summary>
       public async Task<IActionResult> OnGetImportButton_Click(string AmbulanceId)
        {
            LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulancMasterObj = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
            List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> AmbulanceListObject = new List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster>();
            try
            {
                if (Convert.ToInt32(AmbulanceId) > 0)
                {
                    ambulancMasterObj.OrgId = SecuritySession.UserProfile.OrgId;
                    ambulancMasterObj.AmbulanceId = int.Parse(AmbulanceId); 
                    AmbulanceListObject = await ambulanceAssetDB.GetAmbulanceAssetNameList(ambulancMasterObj);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); //Logging Purpose
                StatusCode = -101;
            }
            return new JsonResult(AmbulanceListObject);
        }
        #endregion
    }
}
