/*
 * Lets a user view, edit and delete one setup record, and check whether a title is already in use.
 * OnGet turns the encoded id from the query into a number, loads the matching record through
 * CSRSetupCommon, and copies its fields and the drop-down lists into bound properties. OnPost and
 * OnPostDelete first check the permission flags set in the constructor, then validate, save or
 * delete. They report the outcome through TempData, which outlives the redirect that follows.
 * OnGetCheckTitle returns a JSON string holding the encoded id of a record with the same title, or
 * an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using LordeFen.Core.Business;
using Serilog;
using Microsoft.Extensions.Options;



namespace LordeFen.Web.Pages.Pages.ExaminationSetup.CSRSetup
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Reassigned in the constructor from configuration. Every helper built by _Common and
        /// commonUtilityDB uses this value, while the injected options go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public long SetupId { get; set; }
        [BindProperty]
        [RegularExpression(@"^[a-zA-Z0-9\s\-_,.()]+$", ErrorMessage = "Invalid characters in Title.")]
        public string Title { get; set; }
        [BindProperty]
        public int SubTypeId { get; set; }
        [BindProperty]
        public int ParticipantTypeId { get; set; }
        [BindProperty]
        public int GenderId { get; set; }
        /// <summary>
        /// The dd/MM/yyyy format also applies while editing, so the input shows the date in that
        /// form.
        /// </summary>
        [BindProperty]

        [DataType(DataType.DateTime)]

        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// Ages and round number are bound as strings and converted with Convert.ToInt32 only when
        /// saving. A non-numeric value throws there and lands in OnPost's catch block.
        /// </summary>
        [BindProperty]
        public string AgeFrom { get; set; }
        [BindProperty]
        public string AgeTo { get; set; }
        [BindProperty]
        [RegularExpression(@"^[a-zA-Z0-9\s\-_,.()]+$", ErrorMessage = "Invalid characters in Remark.")]
        public string Remark { get; set; }
        [BindProperty]
        public string RoundNumber { get; set; }
        /// <summary>
        /// Compared with the exact lowercase text "true" when saving; any other text stores false.
        /// </summary>
        [BindProperty]
        public string IsObsolete { get; set; }

        /// <summary>
        /// These lists are bound too, but they are rebuilt from CSRSetupCommon on every path that
        /// renders the page.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlSubType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlParticipantType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }

        /// <summary>
        /// Each access creates a new helper, so separate calls share no instance state.
        /// </summary>
        public CSRSetupCommon _Common { get { return new CSRSetupCommon(strConnectionString); } }
        public CommonUtilityDB commonUtilityDB { get { return new CommonUtilityDB(strConnectionString); } }
        /// <summary>
        /// Filled by AssignValuesToControls with every record the list query returns for the
        /// requested id.
        /// </summary>
        public List<Setup> setups = new List<Setup>();

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration,
            Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // If anything here throws, the error is only logged. ScreenName stays null, and
                // the permission flags stay false, so edits and deletes are refused.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.ExaminationSetup.CSRSetup, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                // The flags are set once per request when the page model is built, before any
                // handler runs.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.ExaminationSetup.CSRSetup, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.ExaminationSetup.CSRSetup, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task AssignValuesToControls(int Id)
        {
            try
            {
                Setup setup = new Setup();
                setup.Id = (long)Id;
                // The same type value 7 is used when reading, saving and checking titles. Changing
                // it in one place only would make the page read and write different sets of
                // records.
                setup.MainTypeId = 7;
                // The list call filters by id and type, and the exact id is then picked from
                // whatever comes back.
                setups = await _Common.GetSetupList(setup, "true");
                setup = setups.FirstOrDefault(item => item.Id == Id);
                SetupId = setup.Id;
                Title = setup.Title;
                SubTypeId = setup.SubTypeId;
                ParticipantTypeId = setup.ParticipantTypeID;
                GenderId = setup.GenderId;
                FromDate = setup.FromDate;
                ToDate = setup.ToDate;
                // Numbers become strings here to fill the text inputs. For example, an age of 18
                // is shown as "18".
                AgeFrom = setup.AgeFrom.ToString();
                AgeTo = setup.AgeTo.ToString();
                Remark = setup.Remark;
                IsObsolete = setup.IsObsolete.ToString();
                RoundNumber = setup.RoundNumber.ToString();
                ddlSubType = await _Common.LoadSubTypeDropDown();
                ddlParticipantType = _Common.LoadParticipantDropDown();
                ddlGender = await _Common.LoadGenderDropDown();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // A bad or missing encoded id makes Decode or Convert.ToInt32 throw, and the catch
                // below sends the user back to Index with a message.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                await AssignValuesToControls(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index");
            }
            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            Dictionary<string, string> ResMessage = new Dictionary<string, string>();
            // Permission is checked before validation, so a user without edit rights gets the
            // redirect even when the form is invalid.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit this record";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupId.ToString()) });
            }
            // Returning Page keeps the posted values in the form. The drop-downs must be reloaded
            // first because they are not rebuilt from the post.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlSubType = await _Common.LoadSubTypeDropDown();
                ddlParticipantType = _Common.LoadParticipantDropDown();
                ddlGender = await _Common.LoadGenderDropDown();

                return Page();
            }
            
            try
            {
                // A null date makes this comparison false. The (DateTime) cast further down then
                // throws, and the catch block sets the generic error message.
                if (FromDate >= ToDate)
                {
                    TempData["ErrorMessage"] = "Please enter a valid date range";

                    return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupId.ToString()) });

                }
                // A null age converts to 0. For example, AgeFrom "60" and AgeTo "18" give 60 > 18,
                // so the user is sent back with an error.
                if (Convert.ToInt32(AgeFrom) > Convert.ToInt32(AgeTo))
                {
                    TempData["ErrorMessage"] = "Enter Valid Age";

                    return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupId.ToString()) });
                }
                if (ModelState.IsValid)
                {
                    Setup emp = new Setup();
                    emp.Id = SetupId;
                    emp.Title = Title;
                    emp.SubTypeId = Convert.ToInt32(SubTypeId);
                    emp.ParticipantTypeID = Convert.ToInt32(ParticipantTypeId);
                    emp.GenderId = Convert.ToInt32(GenderId);
                    // The stored record is always saved as open, whatever it held before.
                    emp.IsObsolete = IsObsolete == "true" ? true : false;
                    emp.Isclose = false;
                    emp.FromDate = (DateTime)FromDate;
                    emp.ToDate = (DateTime)ToDate;
                    emp.Remark = Remark ?? "";
                    // Organisation and store location come from the session profile, not from the
                    // form.
                    emp.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    emp.AgeFrom = Convert.ToInt32(AgeFrom);
                    emp.AgeTo = Convert.ToInt32(AgeTo);
                    emp.RoundNumber = Convert.ToInt32(RoundNumber);
                    emp.MainTypeId = 7;
                    emp.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    // The result dictionary carries an "Id" status and a "TempData" message.
                    // Status "1" means success and leads to the Create page; any other status
                    // shows the message as an error.
                    ResMessage = await _Common.CreateOrUpdate(emp, null, null);
                    if (ResMessage["Id"] == "1")
                    {
                        TempData["Message"] = ResMessage["TempData"];
                        return RedirectToPage("./Create");

                    }
                    else if (ResMessage["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = ResMessage["TempData"];


                    }
                    else
                        TempData["ErrorMessage"] = ResMessage["TempData"];

                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading Page";
                Log.Error(ex, ex.Message);
            }
            ddlSubType = await _Common.LoadSubTypeDropDown();
            ddlParticipantType = _Common.LoadParticipantDropDown();
            ddlGender = await _Common.LoadGenderDropDown();
            // Every path that does not succeed ends here, reloading the same record by its encoded
            // id.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupId.ToString()) });
        }
        public async Task<IActionResult> OnPostDelete()
        {
            // This uses the same constructor-time flag as editing, checked before any database
            // call.
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupId.ToString()) });
            }
            try
            {
                // An id of zero or less skips deletion and falls through to the redirect with no
                // message.
                if (Convert.ToInt32(SetupId) > 0)
                {
                    int ResMessage = 0;
                    // The organisation id, record id and table name are passed to DeleteRecord.
                    // Status 1 means deleted, 0 means failure, and -101 means another record
                    // refers to this one; any other value sets no message.
                    ResMessage = await commonUtilityDB.DeleteRecord(Convert.ToInt32(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId), Convert.ToInt32(SetupId), "sExamination.tSetupMaster");
                    if (ResMessage == 1)
                    {
                        TempData["Message"] = "Deleted Successsfully";
                        // The audit entry is written whenever the session id is not null, tagged
                        // as a Delete of this setup id.
                        if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId) || LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId != null)
                            await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                         LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)TaskId.ExaminationSetup.CSRSetup, "Delete", Convert.ToInt32(SetupId), "SetupId-" + SetupId.ToString(), 3);

                        return RedirectToPage("./Create");
                    }

                    else if (ResMessage == 0)
                        TempData["ErrorMessage"] = "Error on Deletion";
                    else if (ResMessage == -101)
                        TempData["ErrorMessage"] = "Record referred can not be deleted";




                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            ddlSubType = await _Common.LoadSubTypeDropDown();
            ddlParticipantType = _Common.LoadParticipantDropDown();
            ddlGender = await _Common.LoadGenderDropDown();

            return RedirectToPage("./Update",  new { Id = LordeFen.Core.Common.Common.Encode(SetupId.ToString()) });


        }
               
        public async Task<IActionResult> OnGetCheckTitle(string Title)
        {
            string Exists = "";
            try
            {
                Setup setup = new Setup();
                setup.Title = Title;
                setup.MainTypeId = 7;
                setup.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                List<Setup> setups = await _Common.GetSetupList(setup, "true");
                // The match ignores case, so "Round A" finds an existing "round a". A null Title
                // throws here and the catch returns an empty string.
                setup = setups.FirstOrDefault(item => item.Title.ToLower() == Title.ToLower());
                if (setup != null)
                {
                    Exists = LordeFen.Core.Common.Common.Encode((setup.Id).ToString());
                }
                else
                {
                    Exists = "";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Errors and no match both give an empty string, so the caller cannot tell them
                // apart.
                return new JsonResult("");
            }

            return new JsonResult(Exists);
        }
    }
}
