/*
 * Backs the page that records one biomedical waste collection. GET fills the vendor list and sets
 * the collection date to now. POST first checks the create right, then requires a weight in at
 * least one of four bags. It maps the posted text fields onto a BioMedicalWaste entity and passes
 * that entity to BioMedcialWasteCommon for storing. The outcome message goes into TempData and the
 * handler redirects back to this page, so the message shows on the next GET.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Support.Other.BioMedicalWaste
{
    public class CreateModel : MasterPageModel
    {
        #region properties
        /// <summary>
        /// Holds the options read from configuration in the constructor, not the injected options
        /// given to the base class; _common and the screen title both use this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set once per request in the constructor; OnPost answers with Forbid while it is false,
        /// before any posted value is read.
        /// </summary>
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Posted as text and turned into a number with int.Parse in SaveBioMedicalWaste, so a
        /// blank or non-numeric choice ends in that method's catch.
        /// </summary>
        [BindProperty]
        public string Vendor { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlVendor { get; set; }
        [BindProperty]
        public string ChallanNumber { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? CollectionDate { get; set; }
        /// <summary>
        /// The weights are bound as strings. SaveBioMedicalWaste turns a null field into 0, and
        /// text that decimal.Parse rejects ends in its catch.
        /// </summary>
        [BindProperty]
        public string YellowBagKg { get; set; }
        [BindProperty]
        public string RedBagKg { get; set; }
        [BindProperty]
        public string BlueBagkg { get; set; }
        [BindProperty]
        public string BlackBagkg { get; set; }
        [BindProperty]
        public string YellowBarcodeNumber { get; set; }
        [BindProperty]
        public string RedBarcodeNumber { get; set; }
        [BindProperty]
        public string BlueBarcodeNumber { get; set; }
        [BindProperty]
        public string WhiteBarcodeNumber { get; set; }
        [BindProperty]
        public string PPCKg { get; set; }
        [BindProperty]
        public string Liquidwastkg { get; set; }
        [BindProperty]
        public string? Amount { get; set; }
        [BindProperty]
        public string? Remark { get; set; }
        /// <summary>
        /// Only a positive value is passed on as the record key; zero or a negative value is sent
        /// as 0.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }
        /// <summary>
        /// Each read builds a new BioMedcialWasteCommon over strConnectionString, so every call in
        /// OnPost gets its own instance.
        /// </summary>
        public BioMedcialWasteCommon _common
        {
            get { return new BioMedcialWasteCommon(strConnectionString); }
        }
        #endregion

        #region Constructor
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)

        {
            try
            {
                // Replaces the injected connection string with one read from configuration. A
                // failure here or in the title lookup is only logged, leaving ScreenName unset
                // and the create right refused.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.Other.BioMedicalWaste, strConnectionString);
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.BioMedicalWaste, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion
        #region Load
        public async Task OnGet()
        {
            try
            {
                // If this throws, the exception is only logged and the page renders with ddlVendor
                // and CollectionDate both left null, because the date is set after the list.
                ddlVendor = await _common.BindDropDownList();
                // The date field defaults to the current local time, and the DisplayFormat renders
                // it as day/month/year.
                CollectionDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion
        #region Save

        public async Task<IActionResult> OnPost()
        {
            if (!AllowCreate)
            {
                return Forbid();
            }
            try
            {
                // A failing check skips both the save and the audit entry, but the handler still
                // ends in the redirect below.
                if (ValidateForSave())
                {
                    long ReturnValue = await SaveBioMedicalWaste();
                    // SaveBioMedicalWaste logs and swallows its own exceptions and returns -1 for
                    // them, so this audit entry is skipped only in that case.
                    if (ReturnValue == 0)
                    {
                        // The audit entry takes the organisation, user and session ids from the
                        // session profile; the other arguments are fixed values.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9038,
   "Create", 0, "", 3, 2023, false, false);
                    }
                }
                else
                {
                    // The message goes through TempData because this path also redirects, so the
                    // posted values are not shown again.
                    TempData["ErrorMessage"] = "Please Enter Quantity in atleast one bag";
                }
            }
            catch (Exception ex)
            {
                // Reached only by failures outside SaveBioMedicalWaste, such as the audit call.
                // Here the same page renders with the posted values and a rebuilt vendor list
                // instead of redirecting.
                Serilog.Log.Error(ex, ex.Message);
                ddlVendor = await _common.BindDropDownList();
                return Page();
            }
            ddlVendor = await _common.BindDropDownList();
            // Post-redirect-get: the TempData message set above survives the redirect, and
            // refreshing the browser repeats the GET rather than the post.
            return Redirect("./Create");
        }

        /// <summary>
        /// Maps the posted strings onto the entity. Null weights and amounts become 0, and empty
        /// challan or barcode text becomes "". The returned value is 0, or -1 when an exception
        /// was caught; the outcome message is reported through TempData.
        /// </summary>
        public async Task<long> SaveBioMedicalWaste()
        {
            List<Core.Business.Support.OtherBE.BioMedicalWaste> BioMedicalWasteData = new List<Core.Business.Support.OtherBE.BioMedicalWaste>();
            Core.Business.Support.OtherBE.BioMedicalWaste BioMedicalWasteObj = new Core.Business.Support.OtherBE.BioMedicalWaste();
            long Result = 0;

            try
            {
                // For example, Id -3 and Id 0 both send 0, while Id 12 is sent as 12.
                if (Id > 0)
                {
                    BioMedicalWasteObj.Id = Id;
                }
                else
                {
                    BioMedicalWasteObj.Id = 0;
                }

                // Throws on a blank or non-numeric vendor value. The catch below then logs it,
                // nothing is saved and an error message is set.
                BioMedicalWasteObj.AgencyId = int.Parse(Vendor);
                if (!string.IsNullOrEmpty(ChallanNumber))
                {
                    BioMedicalWasteObj.ChallanNumber = ChallanNumber;
                }
                else
                {
                    BioMedicalWasteObj.ChallanNumber = "";
                }
                // A null CollectionDate makes this cast throw, and the catch turns that into -1
                // and the generic error message.
                BioMedicalWasteObj.CollectionDate = (DateTime)CollectionDate;

                // Each weight follows one pattern: null becomes 0, and any other text goes through
                // decimal.Parse with the server's current culture. So the decimal separator
                // depends on that culture, and text such as "abc" throws into the catch.
                if (YellowBagKg == null)
                {
                    BioMedicalWasteObj.YellowBagKg = 0;
                }
                else
                {
                    BioMedicalWasteObj.YellowBagKg = decimal.Parse(YellowBagKg);
                }
                if (BlackBagkg == null)
                {
                    BioMedicalWasteObj.BlackBagkg = 0;
                }
                else
                {
                    BioMedicalWasteObj.BlackBagkg = decimal.Parse(BlackBagkg);
                }
                if (BlueBagkg == null)
                {
                    BioMedicalWasteObj.BlueBagkg = 0;
                }
                else
                {
                    BioMedicalWasteObj.BlueBagkg = decimal.Parse(BlueBagkg);
                }
                if (Liquidwastkg == null)
                {
                    BioMedicalWasteObj.Liquidwastkg = 0;
                }
                else
                {
                    BioMedicalWasteObj.Liquidwastkg = decimal.Parse(Liquidwastkg);
                }
                if (RedBagKg == null)
                {
                    BioMedicalWasteObj.RedBagKg = 0;
                }
                else
                {
                    BioMedicalWasteObj.RedBagKg = decimal.Parse(RedBagKg);
                }

                // Barcode text is passed through unchanged; a null or empty value is stored as an
                // empty string rather than null.
                if (!string.IsNullOrEmpty(YellowBarcodeNumber))
                {
                    BioMedicalWasteObj.YellowBarcodeNumber = YellowBarcodeNumber;
                }
                else
                {
                    BioMedicalWasteObj.YellowBarcodeNumber = "";
                }
                if (!string.IsNullOrEmpty(WhiteBarcodeNumber))
                {
                    BioMedicalWasteObj.WhiteBarcodeNumber = WhiteBarcodeNumber;
                }
                else
                {
                    BioMedicalWasteObj.WhiteBarcodeNumber = "";
                }
                if (!string.IsNullOrEmpty(BlueBarcodeNumber))
                {
                    BioMedicalWasteObj.BlueBarcodeNumber = BlueBarcodeNumber;
                }
                else
                {
                    BioMedicalWasteObj.BlueBarcodeNumber = "";
                }
                if (!string.IsNullOrEmpty(RedBarcodeNumber))
                {
                    BioMedicalWasteObj.RedBarcodeNumber = RedBarcodeNumber;
                }
                else
                {
                    BioMedicalWasteObj.RedBarcodeNumber = "";
                }
                if (PPCKg == null)
                {
                    BioMedicalWasteObj.PPCKg = 0;
                }
                else
                {
                    BioMedicalWasteObj.PPCKg = decimal.Parse(PPCKg);
                }
                if (Amount == null)
                {
                    BioMedicalWasteObj.Amount = 0;
                }
                else
                {
                    BioMedicalWasteObj.Amount = decimal.Parse(Amount);
                }

                // Remark is passed on unchanged, including null.
                BioMedicalWasteObj.Remark = Remark;
                // The creating user comes from the session profile of whoever posts the form.
                BioMedicalWasteObj.CreatedUserId = SecuritySession.UserProfile.UserId;

                IDictionary<string, string> keyValues = null;
                // The reply is a key/value map: "Id" holds a status text and "Tempvalue" holds the
                // message to show.
                keyValues = await _common.CreateOrUpdateBioMedicalWastedata(BioMedicalWasteObj);

                if (keyValues != null)
                {
                    string SuccessStatus = keyValues["Id"].ToString();
                    // Status "1" shows Tempvalue as a success message and "2" shows it as an
                    // error. Any other status, or a null map, leaves TempData untouched, and the
                    // method still returns 0, so OnPost still writes the audit entry.
                    if (SuccessStatus == "1")
                    {
                        TempData["Message"] = keyValues["Tempvalue"].ToString();
                    }

                    if (SuccessStatus == "2")
                    {
                        TempData["ErrorMessage"] = keyValues["Tempvalue"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Unable to save the record. Please check the vendor, collection date and entered values.";
                Result = -1;
            }

            return Result;
        }

        /// <summary>
        /// Returns true when at least one of the yellow, red, blue or black weights has
        /// non-whitespace text. For example, RedBagKg = "3" alone passes, while PPCKg or
        /// Liquidwastkg alone do not.
        /// </summary>
        private bool ValidateForSave()
        {
            return !string.IsNullOrWhiteSpace(YellowBagKg) || !string.IsNullOrWhiteSpace(RedBagKg) ||
                   !string.IsNullOrWhiteSpace(BlueBagkg) || !string.IsNullOrWhiteSpace(BlackBagkg);
        }
        #endregion
    }
}
