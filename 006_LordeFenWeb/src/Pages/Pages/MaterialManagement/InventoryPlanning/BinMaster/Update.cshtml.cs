/*
 * Backs the bin edit screen, which also hosts delete. GET decodes the bin id from the link, loads
 * that bin through CommonBinMaster and fills the bound fields; POST saves edits, and the Delete
 * handler removes the row. Before marking a bin obsolete or deleting it, both handlers ask
 * CommonFunction whether the bin is referenced in transactions and refuse if it is. Each outcome
 * ends in a redirect: success goes to Create, and failure returns here with the id re-encoded and
 * the message in TempData, carrying hdnNavId every time.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Configuration;
using BinMasterEntities = LordeFen.Core.Business.MaterialManagementBE;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.BinMaster
{
    using Common = LordeFen.Core.Common.Common;

    public class UpdateModel : MasterPageModel
    {
        #region Constructor
        /// <summary>
        /// Kept for building CommonFunction, which needs both the configuration and the connection
        /// options.
        /// </summary>
        public readonly IConfiguration Configuration;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Defaults to false, so edit and delete stay off if the constructor throws before the
        /// permission lookup.
        /// </summary>
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;

        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Posted back with the form. Every redirect to this page re-encodes it to rebuild the
        /// link.
        /// </summary>
        [BindProperty]
        public int BinMasterId { get; set; }

        [BindProperty]
        [Required]
        public string? Title { get; set; }

        [BindProperty]
        [Required]
        public string? Code { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        public UpdateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must be set before commonBinMaster is used below, since that property builds
                // from this field.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)MaterialManagementScreenId.InventoryPlanning.BinMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Tuple<bool, bool, bool> Permission = commonBinMaster.GetPermission();
                // Item2 is the update permission and Item3 is the delete permission from
                // GetPermission.
                AllowEdit = Permission.Item2;
                AllowDelete = Permission.Item3;
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Built-In methods

        public CommonBinMaster commonBinMaster
        {
            get { return new CommonBinMaster(strConnectionString); }
        }

        public CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        #endregion

        #region Events

        /// <summary>
        /// binmastertid arrives encoded, in the same form the redirects in this class produce with
        /// Encode.
        /// </summary>
        public async Task<IActionResult> OnGet(string binmastertid)
        {
            try
            {
                // If the decoded text is not a number, int.Parse throws, and the catch sends the
                // user to Index with "Record Not Found".
                binmastertid = LordeFen.Core.Common.Common.Decode(binmastertid);
                // An id of 0 or below skips the lookup, and an empty form is shown.
                if (int.Parse(binmastertid) > 0)
                {
                    BinMasterEntities.BinMaster masterEntity = new BinMasterEntities.BinMaster();
                    masterEntity.Id = Convert.ToInt32(binmastertid);
                    BinMasterId = Convert.ToInt32(binmastertid);
                    List<BinMasterEntities.BinMaster> Result = await commonBinMaster.GetBinMasterDetails(masterEntity);

                    // Each row overwrites the fields, so the last row wins. With no rows the
                    // fields stay null and the page still renders.
                    foreach (BinMasterEntities.BinMaster L in Result)
                    {
                        Code = L.Code;
                        Title = L.Title;
                        IsObsolete = L.IsObsolete;
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }

            return Page();
        }

        // Update event
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Invalid input redirects instead of redisplaying, so the GET reloads the stored
                // values and the user's unsaved edits are lost.
                if (!ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "Please Fill All Required Fields";
                    return RedirectToPage("./Update", new { binmastertid = LordeFen.Core.Common.Common.Encode((BinMasterId).ToString()), hdnNavId = hdnNavId});
                }

                BinMasterEntities.BinMaster masterEntity = new BinMasterEntities.BinMaster();
                masterEntity.Id = BinMasterId;
                masterEntity.Code = Code;
                masterEntity.Title = Title;
                masterEntity.IsObsolete = IsObsolete;
                masterEntity.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // The reference check runs only when the bin is being marked obsolete. Clearing
                // the flag or changing the text skips it.
                bool isreferedintransaction = false;
                if (IsObsolete)
                {
                    isreferedintransaction = await commonFunction.IsReferedInTransaction(Convert.ToInt32(BinMasterId), LordeFen.Core.Framework.DatabaseBE.TableEnum.Ip_BinMaster, true);

                    if (isreferedintransaction)
                    {
                        TempData["ErrorMessage"] = "Referred Record Cannot Be InActive";
                        return RedirectToPage("./Update", new { binmastertid = LordeFen.Core.Common.Common.Encode((BinMasterId).ToString()), hdnNavId = hdnNavId });
                    }
                }

                // BinMasterId is normally positive here, so this is an update; a 0 would make
                // InsertOrUpdateBinMaster create a new row instead.
                Dictionary<string, string> Result = await commonBinMaster.InsertOrUpdateBinMaster(masterEntity);

                if (Result["Id"] == "1")
                {
                    TempData["Message"] = Result["TempData"];
                    // A successful update lands on the Create page, not on Index.
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
                else if (Result["Id"] == "2")
                {
                    TempData["ErrorMessage"] = Result["TempData"];
                }
                else
                {
                    TempData["ErrorMessage"] = Result["TempData"];
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Reached after a failure result or an exception. The GET reloads the stored values.
            return RedirectToPage("./Update", new { binmastertid = LordeFen.Core.Common.Common.Encode((BinMasterId).ToString()), hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Bound to form posts that name the Delete handler, by the Razor Pages
        /// OnPost&lt;Handler&gt; convention.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                // With no loaded id (0), nothing is checked or removed, and control falls to the
                // final redirect.
                if (BinMasterId > 0)
                {
                    int IsReferedInTransaction = 0;
                    // Convert.ToInt32 turns the boolean answer into 1 or 0, so 1 blocks the
                    // delete.
                    IsReferedInTransaction = Convert.ToInt32(await commonFunction.IsReferedInTransaction(Convert.ToInt32(BinMasterId), LordeFen.Core.Framework.DatabaseBE.TableEnum.Ip_BinMaster, true));

                    if (IsReferedInTransaction > 0)
                    {
                        TempData["ErrorMessage"] = "Reference Record Cannot Be Deleted";
                        return RedirectToPage("./Update", new { binmastertid = LordeFen.Core.Common.Common.Encode(BinMasterId.ToString()), hdnNavId = hdnNavId });
                    }

                    int ReturnCode = 0;
                    // Returns 0 if the remove call throws.
                    ReturnCode = await commonBinMaster.DeleteBinMaster(Convert.ToInt32(BinMasterId));

                    // A return code of 0 or below sets no message and falls through to the
                    // redirect back to this page.
                    if (ReturnCode > 0)
                    {
                        TempData["Message"] = "Deleted Successfully";
                        //Activity Log
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            // Written only when the session carries a session id. The detail
                            // reads, for example, "Id-12".
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(MaterialManagementScreenId.InventoryPlanning.BinMaster), "Delete", BinMasterId, "Id-" + BinMasterId.ToString(),
                         3, 2023, false, false);
                        }
                        // After a delete the record no longer exists, so this goes to Create
                        // instead of back to Update.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached when the id is 0, when the delete returns 0 or below, or after an exception.
            return RedirectToPage("./Update", new { binmastertid = LordeFen.Core.Common.Common.Encode(BinMasterId.ToString()), hdnNavId = hdnNavId });
        }
        #endregion
    }
}
