/*
 * Edits or deletes one age group chosen by an encoded id in the route. OnGet decodes the id, loads
 * the matching record into the bound fields and keeps its code in TempData for the delete audit.
 * OnPost re-checks the age range against the list returned by GetAgeGroupDataCheck, then saves
 * through AgeGroupMasterDB.CreateAgeGroupMaster, treating a non-zero Id as an update. OnPostDelete
 * calls DeleteRecord and maps its status code to a message. Edit and delete permissions are set in
 * the constructor. Every post that fails redirects back to Update with the re-encoded Id, and
 * every successful save or delete redirects to Create.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace LordeFen.Web.Pages.Pages.Common.Master.AgeGroupMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;


        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [Required]
        [BindProperty]
        public string? AgeGroupMasterCode { get; set; }

        [Required]
        [BindProperty]
        public string AgeGroupMasterDescription { get; set; }

        [Required]
        [BindProperty]
        public string AgeGroupMasterAgeFrom { get; set; }

        [Required]
        [BindProperty]
        public string AgeGroupMasterAgeTo { get; set; }


        [Required]
        [BindProperty]
        public string Id { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Runs before every handler. If it throws, the exception is logged only, leaving AllowEdit
        /// and AllowDelete false so both post handlers refuse to act.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = this.SetScreenTitle(CommonScreenId.Master.AgeGroupMaster, this.strConnectionString);
                this.GetPermission();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


        }
        /// <summary>
        /// Reads the edit and delete permissions separately, because OnPost checks only AllowEdit
        /// and OnPostDelete checks only AllowDelete.
        /// </summary>
        void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Common.AgeGroupMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Common.AgeGroupMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


        }
        /// <summary>
        /// Route ids arrive encoded and are decoded with Common.Decode before parsing. An id that
        /// decodes to zero or less renders the page with empty fields. A parse failure, or no
        /// matching record, goes through the catch and back to Index with "Record Not Found".
        /// </summary>
        public async Task<IActionResult> OnGet(string agegroupmasterid)
        {
            try
            {
                agegroupmasterid = LordeFen.Core.Common.Common.Decode(agegroupmasterid);
                if (int.Parse(agegroupmasterid) > 0)
                {
                    AgeGroupMasterDB agrgroupdb = new AgeGroupMasterDB(this.strConnectionString);
                    LordeFen.Core.Application.MasterBE.AgeGroupMaster agegroupmaster = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
                    agegroupmaster.Id = Convert.ToInt32(agegroupmasterid);
                    agegroupmaster.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());

               
                    var ageGroupresult = await agrgroupdb.GetAgeGroupMaster(agegroupmaster.OrgId, agegroupmaster);
                    // If the lookup returns no row, FirstOrDefault gives null and the next line
                    // throws, which the catch reports as "Record Not Found".
                    agegroupmaster = ageGroupresult.FirstOrDefault();

                    AgeGroupMasterCode = agegroupmaster.Code;
                    AgeGroupMasterDescription = agegroupmaster.Name;
                    AgeGroupMasterAgeFrom = agegroupmaster.AgeFrom.ToString();
                    AgeGroupMasterAgeTo = agegroupmaster.AgeTo.ToString();
                    Id = agegroupmaster.Id.ToString();
                    // Keeps the code for the delete audit text in OnPostDelete on a later request.
                    TempData["Code"] = AgeGroupMasterCode;
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            return Page();
        }

        /// <summary>
        /// Deletes the record named by the encoded id. Unless it succeeds, the handler redirects
        /// back to the same Update page with Id re-encoded, so the user sees the message on a fresh
        /// GET.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string agegroupmasterid)
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return RedirectToPage("./Update", "", new { agegroupmasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
            }
            try
            {
                agegroupmasterid = LordeFen.Core.Common.Common.Decode(agegroupmasterid);
                int iframevalue = 0;
                AgeGroupMasterDB agegroupmasterDB = new AgeGroupMasterDB(this.strConnectionString);
                // The store returns a status code: -101 marks a record still referenced elsewhere,
                // and the DBStatus values below mark failure or success. Any other value sets no
                // message and falls through to the final redirect.
                int result = (int)await agegroupmasterDB.DeleteRecord(SecuritySession.UserProfile.OrgId,(Convert.ToInt32(agegroupmasterid)));
                iframevalue = result;
                if (iframevalue == -101)
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                else
                {
                    switch (iframevalue)
                    {
                        case (int)DBStatus.Fail:
                            {
                                TempData["ErrorMessage"] = "Error on Deletion";
                                break;
                            }
                        case (int)DBStatus.SuccessTransaction:
                            {
                                // The audit text combines the bound Id with the code kept in
                                // TempData by OnGet. If that entry is missing, the null is
                                // concatenated as an empty string.
                                await AuditHelper.CreateAuditActivityLog((int)SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                (int)CommonScreenId.Master.AgeGroupMaster,
                                "Delete",
                                0,
                                $"Id-{Id}" + ",Code-" + TempData["Code"]?.ToString(),
                                (short)FormType.master,
                                2023,
                                false,
                                false,
                                null);
                                TempData["Message"] = "Deleted Successfully";
                                // After a delete the record no longer exists, so the user is sent
                                // to Create instead of back to Update.
                                return RedirectToPage("./Create", new { hdnNavId });
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./Update", "", new { agegroupmasterid=LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
        }
        /// <summary>
        /// Saves the edited record. Every early exit redirects to Update with the encoded Id, so
        /// the form is reloaded from the database rather than from the posted values.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return RedirectToPage("./Update", "", new { agegroupmasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
            }


            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return RedirectToPage("./Update", "", new { agegroupmasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
            }
            try
            {
                int IsUpdate = 0;
                var AgeGroupMasterInfo = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
                if (ModelState.IsValid)
                {

                    // An empty Id gives 0, which sends the save down the create branch below. Any
                    // other value must parse as an int or the catch reports "Error On Updation".
                    if (!string.IsNullOrEmpty(Id))
                    {
                        AgeGroupMasterInfo.Id = Convert.ToInt32(Id);
                    }
                    else
                    {
                        AgeGroupMasterInfo.Id = 0;
                    }
                

                        AgeGroupMasterInfo.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
                        AgeGroupMasterInfo.Code = AgeGroupMasterCode;
                        AgeGroupMasterInfo.Name = AgeGroupMasterDescription;
                        AgeGroupMasterInfo.AgeFrom = int.Parse(AgeGroupMasterAgeFrom);
                        AgeGroupMasterInfo.AgeTo = int.Parse(AgeGroupMasterAgeTo);
                    int AgeTo = int.Parse(AgeGroupMasterAgeFrom);
                    int AgeFrom = int.Parse(AgeGroupMasterAgeTo);
                    AgeGroupMasterInfo.CreatedUserId = int.Parse(SecuritySession.UserProfile.UserId.ToString());
                    // Loads the comparison list for this record's Id and organisation into the
                    // shared session list. The overlap scan below runs against whatever that call
                    // returns.
                    await GetAgeGroupDataCheck(Id);
                    List<LordeFen.Core.Application.MasterBE.AgeGroupMaster>? _AgeGroupDataList = LordeFen.SessionHelper.CommonSession.AgeGroupMasterDataCheckList;
                    if (_AgeGroupDataList != null)
                    {
                        for (int i = 0; i < _AgeGroupDataList.Count; i++)
                        {
                            // The same three overlap tests as on the Create page. For example, a
                            // stored 10–20 blocks an edit to 18–25 because a bound falls inside
                            // it, and blocks 0–50 because the new range encloses it.
                            if ((_AgeGroupDataList[i].AgeFrom <= AgeFrom && AgeFrom <= _AgeGroupDataList[i].AgeTo) ||
                                    (_AgeGroupDataList[i].AgeFrom <= AgeTo && AgeTo <= _AgeGroupDataList[i].AgeTo) ||
                                    (AgeGroupMasterInfo.AgeFrom <= _AgeGroupDataList[i].AgeFrom && _AgeGroupDataList[i].AgeTo <= AgeGroupMasterInfo.AgeTo))
                            {
                                TempData["ErrorMessage"] = "Age From and Age To already exists";
                                return RedirectToPage("./Update", "", new { agegroupmasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
                            }

                        }
                    }

                    long _retVal = 0;
                    AgeGroupMasterDB agegroupMaster = new AgeGroupMasterDB(this.strConnectionString);

                    // Both branches call CreateAgeGroupMaster. Only the entity's Id differs, and
                    // the update branch also sets IsUpdate so the messages below say "Updated".
                    if (AgeGroupMasterInfo.Id == 0)
                    {
                        long retval = await agegroupMaster.CreateAgeGroupMaster((int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString()), AgeGroupMasterInfo);
                        _retVal = retval;
                    }
                    else
                    {
                        AgeGroupMasterInfo.Id = Convert.ToInt32(Id);
                        long retval = await agegroupMaster.CreateAgeGroupMaster((int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString()), AgeGroupMasterInfo);
                        _retVal = retval;
                        IsUpdate = 1;
                    }

                    // A positive result writes an "Update" audit entry and redirects to Create
                    // with the matching success message.
                    if (_retVal > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog((int)SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId,
                        (int)CommonScreenId.Master.AgeGroupMaster,
                        "Update",
                        0,
                        $"Code-{AgeGroupMasterCode}",
                        (short)FormType.master,
                        2023,
                        false,
                        false,
                        null);
                        if (IsUpdate == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            return RedirectToPage("./Create", new { hdnNavId });
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            return RedirectToPage("./Create", new { hdnNavId });
                        }
                    }
                    else if (_retVal == -103)
                    {
                        // -103 means the name is taken and -102 means the code is taken. Like the
                        // other failures, these reach the final redirect back to Update.
                        TempData["ErrorMessage"] = "Name already exist";
                    }
                    else if (_retVal == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exists";
                    }
                    else
                    {
                        if (IsUpdate == 0)
                            TempData["ErrorMessage"] = "Error On Creation";
                        else
                            TempData["ErrorMessage"] = "Error On Updation";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updation";
            }
            return RedirectToPage("./Update", "", new { agegroupmasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
        }

        /// <summary>
        /// Builds the comparison filter from the record's Id, using 0 when the Id is empty, plus
        /// the organisation id. It stores the result of GetAgeGroupMasterDataCheck in the shared
        /// session list. Errors are logged and reported through TempData without being rethrown.
        /// </summary>
        private async Task GetAgeGroupDataCheck(string Id)
        {
            try
            {
                AgeGroupMasterDB AgeGroupMasterDB = new AgeGroupMasterDB(strConnectionString);
                LordeFen.Core.Application.MasterBE.AgeGroupMaster ObjAgeGroupMaster = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
                if (!string.IsNullOrEmpty(Id))
                {
                    ObjAgeGroupMaster.Id = Convert.ToInt32(Id);
                }
                else
                {
                    ObjAgeGroupMaster.Id = 0;
                }
                ObjAgeGroupMaster.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());

                LordeFen.SessionHelper.CommonSession.AgeGroupMasterDataCheckList = await AgeGroupMasterDB.GetAgeGroupMasterDataCheck(ObjAgeGroupMaster.OrgId, ObjAgeGroupMaster);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
    }
}
