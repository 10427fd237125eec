/*
 * Loads one executive setup record into an edit form, saves changes to it, deletes it and answers
 * title lookups. All of these are scoped to the signed-in user's organisation and store location,
 * with the main type fixed to 6. Record ids travel between requests in the encoded form from
 * Common.Encode. On GET the id is decoded, and AssignValuesToControls reads the record and fills
 * the bound fields and the sub type, process type and gender lists. Save and delete report through
 * TempData and then redirect: to Create on success, otherwise back to this page's GET with the
 * encoded SetupId. Edit and delete permissions are read once, in the constructor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using Setup = LordeFen.Core.Business.ClinicalInformationBE.Setup;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.ExecutiveSetup
{
    public class UpdateModel : MasterPageModel
    {

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Posted back from the form. Save, delete and every redirect to this page use it to
        /// identify the record.
        /// </summary>
        [BindProperty]
        public long SetupId { get; set; }



        [BindProperty]

        [Required]

        public string Title { get; set; }

        [BindProperty]

        [Required]
        public int SubTypeId { get; set; }

        [BindProperty]
        public string GenderId { get; set; }
        [BindProperty]

        [Required]
        public string RoundNumber { get; set; }

        /// <summary>
        /// FromDate and ToDate are nullable so that Required can reject an empty field. After
        /// validation they are cast to DateTime for saving.
        /// </summary>
        [BindProperty]
        [Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }


        /// <summary>
        /// Ages arrive as strings and are parsed with Convert.ToInt32 on save, so non-numeric text
        /// throws there and is reported by the catch in OnPost.
        /// </summary>
        [BindProperty]

        [Required]
        public string AgeFrom { get; set; }

        [BindProperty]

        [Required]
        public string AgeTo { get; set; }

        /// <summary>
        /// Not marked Required. Convert.ToInt32 turns a null value into 0 when saving, and the same
        /// holds for GenderId.
        /// </summary>
        [BindProperty]
        public string ProcessTypeId { get; set; }


        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }





        [BindProperty]
        public List<SelectListItem> ddlSubType { get; set; }


        [BindProperty]
        public List<SelectListItem> ddlProcessType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.ExecutiveSetup, strConnectionString);
                // Item2 and Item3 of the permission tuple give the edit and delete rights. The
                // connection string must be set first because _Common uses it.
                var permission = _Common.GetPermission();
                AllowEdit = permission.Item2;
                AllowDelete = permission.Item3;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
        }

        public CommonExecutiveSetup _Common
        {
            get { return new CommonExecutiveSetup(strConnectionString); }
        }
        public CommonUtilityDB commonUtilityDB
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }

        /// <summary>
        /// Reads setups with this Id through the shared list call and picks the row whose Id
        /// matches. Its numeric fields are copied into the string-bound form properties with
        /// ToString, and the three dropdowns are loaded last.
        /// </summary>
        public async Task AssignValuesToControls(int Id)
        {
            try
            {

                Setup setupBE = new Setup();


                setupBE.Id = Id;
                setupBE.MainTypeId = 6;
                setupBE.OrgId = SecuritySession.UserProfile.OrgId;
                setupBE.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                var list = await _Common.GetSetupList(setupBE, "true");

                setupBE = list.FirstOrDefault(item => item.Id == Id)!;

                SetupId = setupBE.Id;
                Title = setupBE.Title;
                SubTypeId = setupBE.SubTypeId;
                ProcessTypeId = setupBE.ProcessTypeId.ToString();
                GenderId = setupBE.GenderId.ToString();
                FromDate = setupBE.FromDate;
                ToDate = setupBE.ToDate;
                AgeFrom = setupBE.AgeFrom.ToString();
                AgeTo = setupBE.AgeTo.ToString();
                Remark = setupBE.Remark;
                IsObsolete = setupBE.IsObsolete;
                RoundNumber= setupBE.RoundNumber.ToString();
                ddlSubType = await _Common.LoadSubTypeDropDown();
                ddlProcessType = await _Common.LoadProcessTypeDropDown();
                ddlGender = await _Common.LoadGenderDropDown();


            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Id is the encoded value produced by Common.Encode. If decoding or the integer conversion
        /// throws, the user is sent back to Index with a not-found message.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {

                Id = LordeFen.Core.Common.Common.Decode(Id);



                await AssignValuesToControls(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index");
            }

            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            Dictionary<string, string> dict1 = new Dictionary<string, string>();
            // Invalid input re-renders this page directly instead of redirecting, so the posted
            // values and validation errors stay visible. The lists are reloaded because the page
            // needs them to render.
            if(!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";



                ddlSubType = await _Common.LoadSubTypeDropDown();
                ddlProcessType = await _Common.LoadProcessTypeDropDown();
                ddlGender = await _Common.LoadGenderDropDown();
                return Page();
            }
            try
            {

                // Uses >=, so a range whose start equals its end is also rejected. Each failure
                // redirects to GET, so the record is reloaded from storage rather than from the
                // posted values.
                if (FromDate >= ToDate)
                {
                    TempData["ErrorMessage"] = "Please enter a valid date range";
                    return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupId.ToString()) });
                }
                // Ages are compared as integers: AgeFrom 30 with AgeTo 20 is rejected, while 20
                // and 20 pass.
                if (Convert.ToInt32(AgeFrom) > Convert.ToInt32(AgeTo))
                {
                    TempData["ErrorMessage"] = "Enter Valid Age";
                    return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupId.ToString()) });
                }
                if (ModelState.IsValid)
                {
                    // Every field is rebuilt from the form. Isclose is always sent as false, and a
                    // null Remark is sent as an empty string.
                    Setup setupBE = new Setup();

                    setupBE.Id = SetupId;
                    setupBE.Title = Title;
                    setupBE.SubTypeId = Convert.ToInt32(SubTypeId);
                    setupBE.ProcessTypeId = Convert.ToInt32(ProcessTypeId);
                    setupBE.GenderId = Convert.ToInt32(GenderId);
                    setupBE.IsObsolete = IsObsolete;
                    setupBE.Isclose = false;
                    setupBE.FromDate = (DateTime)FromDate;
                    setupBE.ToDate = (DateTime)ToDate;
                    setupBE.Remark = Remark == null ? "" : Remark;
                    setupBE.OrgId = SecuritySession.UserProfile.OrgId;
                    setupBE.AgeFrom = Convert.ToInt32(AgeFrom);
                    setupBE.AgeTo = Convert.ToInt32(AgeTo);
                    setupBE.RoundNumber = Convert.ToInt32(RoundNumber);
                    setupBE.MainTypeId = 6;
                    setupBE.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                    // CreateOrUpdate returns a dictionary whose Id entry is the outcome code and
                    // whose TempData entry is the message to show.
                    dict1 = await _Common.CreateOrUpdate(setupBE, null, null);

                    // Only code "1" counts as success and leaves for Create. Any other code shows
                    // its message as an error after the redirect below. A missing key throws and
                    // lands in the catch.
                    if (dict1["Id"] == "1")
                    {
                        TempData["Message"] = dict1["TempData"];
                        return RedirectToPage("./Create");
                    }
                    else if (dict1["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = dict1["TempData"];
                    }
                    else
                        TempData["ErrorMessage"] = dict1["TempData"];



                }

            }

            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading Page";
                Serilog.Log.Error(ex, ex.Message);
            }
            ddlSubType = await _Common.LoadSubTypeDropDown();
            ddlProcessType = await _Common.LoadProcessTypeDropDown();
            ddlGender = await _Common.LoadGenderDropDown();
            // Every path that has not returned yet ends here. It redirects to GET with the
            // re-encoded SetupId, so the TempData message shows on the reloaded record.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupId.ToString()) });
        }


        public async Task<IActionResult> OnPostDelete()
        {

            try
            {
                // Nothing is deleted for a SetupId of 0 or less; the request just redirects back.
                if (Convert.ToInt32(SetupId) > 0)
                {
                    int rid = 0;
                    // DeleteRecord takes the organisation, the record id and the table name. Going
                    // by the messages set below, it answers 1 for deleted, 0 for failure and -101
                    // when other records refer to this one.
                    rid = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt32(SetupId), "sExamination.tSetupMaster");
                    if (rid == 1)
                    {
                        TempData["Message"] = "Deleted Successsfully";
                        // The audit entry is written only when the session holds a session id.
                        if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                        {

                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.ExecutiveSetup, "Delete", Convert.ToInt32(SetupId), "SetupId-" + SetupId.ToString(), 3, 2023);
                        }

                        return RedirectToPage("./Create");
                    }
                    else if (rid == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (rid == -101)
                    {
                        TempData["ErrorMessage"] = "Referred Record CanNot Be Deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached after a failed delete, a result code other than 1, 0 or -101 (which sets no
            // message), or an exception.
            ddlSubType = await _Common.LoadSubTypeDropDown();
            ddlProcessType = await _Common.LoadProcessTypeDropDown();
            ddlGender = await _Common.LoadGenderDropDown();
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupId.ToString()) });
        }



        /// <summary>
        /// Runs as the CheckTitle GET handler. It returns as JSON the encoded id of the first setup
        /// matching the title, or an empty string when none matches or the lookup throws.
        /// </summary>
        public async Task<IActionResult> OnGetCheckTitle(string Title)
        {
            string Id = "";
            try
            {

                Setup setupBE = new Setup();

                setupBE.Title = Title;
                setupBE.MainTypeId = 6;
                setupBE.OrgId = SecuritySession.UserProfile.OrgId;
                setupBE.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                var list = await _Common.GetSetupList(setupBE, "true");

                setupBE = list.FirstOrDefault()!;

                if (setupBE != null)
                {
                    Id = LordeFen.Core.Common.Common.Encode(setupBE.Id.ToString());

                }
                else
                {

                    Id = "";
                }

            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            return new JsonResult(Id);

        }
    }
}
