/*
 * Adds one age group for the signed-in user's organisation, after checking that its age range does
 * not overlap any stored range. The constructor resolves the connection string, the screen title,
 * the create permission and hdnNavId before any handler runs, so OnPost relies on that state. On
 * post, the bound fields are checked and parsed. GetAgeGroupData then fills the shared
 * CommonSession.AgeGroupMasterDataCheckList, and OnPost scans that list for overlaps before
 * calling AgeGroupMasterDB.CreateAgeGroupMaster. A success writes an audit entry and redirects to
 * a fresh Create page. Failures set TempData["ErrorMessage"] and show the page again with the
 * posted values.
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
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from configuration in the constructor; every database call on this page is
        /// built from it rather than from the injected options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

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

        [BindProperty]
        [Required]
        public int Id { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Runs on every request before the handler. If any step throws, the exception is only
        /// logged, so the page still builds but AllowCreate keeps its default of false and OnPost
        /// refuses to save.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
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

        void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Common.AgeGroupMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public void OnGet()
        {
        }

        public async Task<IActionResult> OnPost()
        {
            // AllowCreate is set by GetPermission in the constructor. Returning Page() rather than
            // redirecting keeps the user's typed values on the form.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }

            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                int IsUpdate = 0;
                var AgeGroupMasterInfo = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
                if (ModelState.IsValid)
                {

                        // OrgId goes through Int16.Parse, so an organisation id outside
                        // -32768..32767 throws an OverflowException and ends in the catch with
                        // "Error On Creation".
                        AgeGroupMasterInfo.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
                        AgeGroupMasterInfo.Code = AgeGroupMasterCode;
                        AgeGroupMasterInfo.Name = AgeGroupMasterDescription;
                        // Age text that is not a whole number makes int.Parse throw a
                        // FormatException, which the outer catch turns into the generic creation
                        // error.
                        AgeGroupMasterInfo.AgeFrom = int.Parse(AgeGroupMasterAgeFrom);
                        AgeGroupMasterInfo.AgeTo = int.Parse(AgeGroupMasterAgeTo);
                    int AgeTo = int.Parse(AgeGroupMasterAgeFrom);
                    int AgeFrom = int.Parse(AgeGroupMasterAgeTo);
                    AgeGroupMasterInfo.CreatedUserId = int.Parse(SecuritySession.UserProfile.UserId.ToString());
                    // Reloads every age group of the organisation into the session list read just
                    // below. If that load fails, the assignment never happens and the list keeps
                    // whatever it held before.
                    await GetAgeGroupData();
                    List<LordeFen.Core.Application.MasterBE.AgeGroupMaster>? _AgeGroupDataList = LordeFen.SessionHelper.CommonSession.AgeGroupMasterDataCheckList;
                    if (_AgeGroupDataList != null)
                    {
                        for (int i = 0; i < _AgeGroupDataList.Count; i++)
                        {
                            // Each stored range is tested three ways: the first two checks ask
                            // whether either entered bound falls inside the stored range, and the
                            // third asks whether the entered range fully encloses it. With a
                            // stored range of 10–20, an entry of 15–30 is caught by a bound inside
                            // it, and 5–25 is caught by the third test. An entry of 21–30 passes.
                            if ((_AgeGroupDataList[i].AgeFrom <= AgeFrom && AgeFrom <= _AgeGroupDataList[i].AgeTo) ||
                                    (_AgeGroupDataList[i].AgeFrom <= AgeTo && AgeTo <= _AgeGroupDataList[i].AgeTo) ||
                                    (AgeGroupMasterInfo.AgeFrom <= _AgeGroupDataList[i].AgeFrom && _AgeGroupDataList[i].AgeTo <= AgeGroupMasterInfo.AgeTo))
                            {
                                TempData["ErrorMessage"] = "Age From and Age To already exists";
                                return Page();
                            }

                        }
                    }

                    long _retVal = 0;
                    AgeGroupMasterDB agegroupMaster = new AgeGroupMasterDB(this.strConnectionString);

                        if (AgeGroupMasterInfo.Id == 0)
                        {
                            // The store returns a positive value when the row is saved. Negative
                            // values are the codes handled in the branches below.
                            long retval = await agegroupMaster.CreateAgeGroupMaster((int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString()), AgeGroupMasterInfo);
                            _retVal = retval;
                        }

                    if (_retVal > 0)
                        {
                        // The audit entry records the create action with the entered code. It is
                        // written only after a positive result.
                        await AuditHelper.CreateAuditActivityLog((int)SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId,
                        (int)CommonScreenId.Master.AgeGroupMaster,
                        "Create",
                        0,
                        $"Code-{AgeGroupMasterCode}",
                        (short)FormType.master,
                        2023,
                        false,
                        false,
                        null);
                        // IsUpdate stays 0 on this page, so a success shows "Created SuccessFully"
                        // and redirects to a clean Create form, passing hdnNavId along.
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
                        // -103 from the store means the name is already taken and -102 means the
                        // code is already taken. Both fall through to return Page() with the
                        // posted values kept.
                        TempData["ErrorMessage"] = "Name already exist";
                    }
                    else if (_retVal == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exists";
                    }
                    else
                    {
                        // Any other zero or negative result ends up here.
                        if (IsUpdate == 0)
                            TempData["ErrorMessage"] = "Error On Creation";
                        else
                            TempData["ErrorMessage"] = "Error On Updation";
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error On Creation";
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        /// <summary>
        /// Fetches the organisation's age groups with a wildcard search on an otherwise empty
        /// filter and stores them in the shared session list that OnPost scans. Errors are logged
        /// and reported through TempData but not rethrown, so OnPost continues afterwards.
        /// </summary>
        private async Task GetAgeGroupData()
        {
            try
            {
                AgeGroupMasterDB AgeGroupMasterDB = new AgeGroupMasterDB(strConnectionString);
                LordeFen.Core.Application.MasterBE.AgeGroupMaster ObjAgeGroupMaster = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
                ObjAgeGroupMaster.IsWildCardSearch = true;
                ObjAgeGroupMaster.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
                LordeFen.SessionHelper.CommonSession.AgeGroupMasterDataCheckList = await AgeGroupMasterDB.GetAgeGroupMaster(ObjAgeGroupMaster.OrgId, ObjAgeGroupMaster);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
    }
}
