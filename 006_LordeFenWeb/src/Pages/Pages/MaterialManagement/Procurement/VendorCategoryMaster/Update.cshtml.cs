/*
 * Edits or deletes one vendor category. OnGet decodes the id passed from the list or code lookup
 * and loads the record into bound properties. OnPost saves through the shared helper, refusing to
 * mark a record obsolete while it is still referenced. OnPostDelete removes the row through
 * CommonUtilityDB. Edit and delete permissions are read once in the constructor and checked before
 * either post handler touches the database.
 */
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Common;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework.DatabaseBE;
using static System.Net.WebRequestMethods;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using Microsoft.Extensions.Localization;
 
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.VendorCategoryMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int VendorCategoryId { get; set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public int IdName { get; set; }
        public List<Vendor> _PrefixDataList { get; set; }
        public CommonVendorCategoryMaster _Common => new CommonVendorCategoryMaster(strConnectionString);
        public CommonUtilityDB commonUtilityDB { get => new CommonUtilityDB(strConnectionString); }
        /// <summary>
        /// If the hdnNavId conversion throws, GetPermission is skipped and both AllowEdit and
        /// AllowDelete stay false, so every post is refused with a permission message.
        /// </summary>
        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MaterialManagementScreenId.Procurement.VendorCategoryMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                GetPermission();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Procurement.VendorCategoryMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Procurement.VendorCategoryMaster, PermissionType.Delete);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }



        }

        /// <summary>
        /// The route Id is an encoded string; a value that does not decode to an integer makes
        /// int.Parse throw, which redirects to Index with "Record Not Found".
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {



            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // A decoded id of 0 or less skips the lookup and renders the page with empty
                // fields.
                if (int.Parse(Id) > 0)
                {
                    Vendor VendorCategory = new Vendor();
                    VendorCategory.Id = Convert.ToInt32(Id);
                    var DataPrefix = await _Common.GetVendorMasterList(VendorCategory);

                    // Fields are copied from each returned row, so the last row wins; with no rows
                    // the properties stay at their defaults and the form shows blanks.
                    foreach (Vendor _VendorCategory in DataPrefix)
                    {
                        this.Code = _VendorCategory.Code;
                        this.Title = _VendorCategory.Title;
                        this.IsObsolete = _VendorCategory.IsObsolete;
                        this.VendorCategoryId = _VendorCategory.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";

                return RedirectToPage("./Index", new { hdnNavId });
            }
            return Page();
        }




        /// <summary>
        /// Checks run in this order: permission, then validation, then the reference check, then
        /// the save. A user without update permission is redirected before any field is validated.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to modify this record";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required Fields";
                return Page();
            }
            try
            {
                // With VendorCategoryId 0 or less nothing is saved and the form is redisplayed
                // without an error message.
                if (ModelState.IsValid && VendorCategoryId > 0)
                {
                    bool IsReferred = false;                  
                    
                    // Only setting IsObsolete triggers the reference check; edits that leave it
                    // false save without consulting other tables.
                    if (IsObsolete)
                    {
                        IsReferred = await IsReferedInTransaction(Convert.ToInt32(VendorCategoryId));
                        if (IsReferred)
                        {
                            TempData["ErrorMessage"] = "Referred record cannot be InActive";
                            // Redirects back to this page with the id re-encoded so OnGet can
                            // reload the stored values in place of the rejected edit.
                            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VendorCategoryId.ToString()), hdnNavId });
                        }
                    }

                    Vendor VendorCategory = new Vendor();
                    VendorCategory.Id = VendorCategoryId;
                    VendorCategory.Code = Code;
                    VendorCategory.Title = Title;
                    VendorCategory.IsObsolete = IsObsolete;

                    Dictionary<string, string> dict = await _Common.UpdateVendroMaster(VendorCategory);
                    if (dict["Id"] == "1")
                    {
                        TempData["Message"] = dict["TempData"];
                        // A successful update redirects to the Create page, not back to Update or
                        // Index, with the success message in TempData.
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    else if (dict["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = dict["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = dict["TempData"];
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Page();


        }

        /// <summary>
        /// Permission is checked first. A positive id is then deleted through the generic
        /// DeleteRecord utility on the category table. Status 1 logs an audit entry and goes to
        /// Create; 0 and -101 set error messages, and any other status sets none.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            try
            {
                if (VendorCategoryId > 0 )
                {
                    int i = 0;
                    // The first argument is passed as 0 and the table is named explicitly; the
                    // returned status drives the branches below.
                    i = await commonUtilityDB.DeleteRecord(0, Convert.ToInt32(VendorCategoryId), "sProcurement.tVendorCategoryMaster");
                    if (i == 1)
                    {
                        TempData["Message"] = "Deleted Successsfully";
                      await  AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(MaterialManagementScreenId.Procurement.VendorCategoryMaster), "Delete", Convert.ToInt32(VendorCategoryId), "VendorCategoryMasterId-"+VendorCategoryId.ToString(), 3, 2023, false, false, null);

                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    else if (i == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (i == -101)
                    {
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Every non-success path, including exceptions, returns to this record's Update page
            // with its encoded id so TempData errors show there.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VendorCategoryId.ToString()), hdnNavId });
        }
        /// <summary>
        /// Builds a CommonUtility request naming the vendor category table and row, without asking
        /// for screen names, and lets CheckForReferalIntigrity decide whether other records point
        /// at it.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            bool isRefferred = false;
            try
            {
                CommonUtility commonUtility = new CommonUtility();
                commonUtility.TableEnumValue = TableEnum.Procurement_VendorCategoryMaster;
                commonUtility.IsScreenNameReturn = false;
                commonUtility.TableRowId = Convert.ToInt32(tableRowId);
                isRefferred = await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
                return isRefferred;

            }
            catch (Exception ex)
            {
                // On failure this returns false, so OnPost treats the record as unreferenced and
                // goes on to save the obsolete flag.
                Serilog.Log.Error(ex, ex.Message);
                return isRefferred;
            }

        }

    }
}
