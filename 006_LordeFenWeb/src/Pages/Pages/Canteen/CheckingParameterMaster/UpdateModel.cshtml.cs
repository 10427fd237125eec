/*
 * Razor page model for viewing, editing and deleting one checking-parameter master record. OnGet
 * decodes the id from the query, loads the row through the shared search and fills the bound
 * fields. The posted HiddenId then identifies the row for save and delete. After a save or a
 * refused delete the user is redirected back here with the id encoded again, so the form reloads
 * from the database. Making a record obsolete is refused while other tables refer to it, and a
 * successful delete sends the user to the create page.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Canteen.CheckingParameterMaster
{
    public class UpdateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty] public int? hdnNavId { get; private set; }

        /// <summary>
        /// Bound from the form on post; it is the only link between the loaded record and the save
        /// or delete that follows.
        /// </summary>
        [BindProperty] public int HiddenId { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Edit and delete permissions are both resolved here, before any handler runs.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            // Get Screen Name
            ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.CanteenScreenId.Master.CheckingParameterMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        public CommonCheckingParameterMaster _Common
        {
            get
            {
                return new CommonCheckingParameterMaster(strConnectionString);
            }
        }
        /// <summary>
        /// Provides the referral check and the generic row delete used below, built on the same
        /// connection options.
        /// </summary>
        public CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }
        }
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)Core.Framework.BaseFrameworkBE.TaskId.Master.CheckingParameterMaster, Core.Framework.BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)Core.Framework.BaseFrameworkBE.TaskId.Master.CheckingParameterMaster, Core.Framework.BaseFrameworkBE.PermissionType.Delete);
        }

        /// <summary>
        /// Leaves the fields empty when no row matches or decoding or conversion fails; the
        /// exception is logged and a message is set.
        /// </summary>
        public async Task OnGet(string Id)
        {
            try
            {
                // The id arrives encoded in the query and must be decoded before Convert.ToInt32;
                // the redirects below encode it with the matching Encode.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // The date bounds span the same default range as the list page so the date filter
                // cannot exclude the record; OrgId is set but not sent by the search method.
                CommonCheckingParameterMaster.CheckingParameterMaster SearchData = new CommonCheckingParameterMaster.CheckingParameterMaster
                {
                    Id = Convert.ToInt32(Id),
                    OrgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId),
                    FromDate = Convert.ToDateTime("1900-01-01"),
                    ToDate = Convert.ToDateTime("2050-01-01")
                };
                var CheckingParameterMasterList = await _Common.OnPostCheckingParameterMasterGet(SearchData);
                if (CheckingParameterMasterList != null && CheckingParameterMasterList.Count > 0)
                {
                    // Takes the first row only, on the expectation that an Id filter matches at
                    // most one.
                    var result = CheckingParameterMasterList.FirstOrDefault();
                    HiddenId = result.Id;
                    Code = result.Code;
                    Name = result.Title;
                    IsObsolete = result.IsObsolete;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Every path except an exception before the redirect ends in a redirect to this page, so
        /// the form is reloaded from the database rather than shown with the posted values.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Unlike the later checks, validation failures re-render with the posted values
                // instead of redirecting.
                if (string.IsNullOrEmpty(Code))
                {
                    TempData["ErrorMessage"] = "Code is required";
                    return Page();
                }
                if (string.IsNullOrEmpty(Name))
                {
                    TempData["ErrorMessage"] = "Name is required";
                    return Page();
                }

                // The referral check runs only when the record is being made obsolete, and it runs
                // before the edit-permission check.
                if (IsObsolete == true)
                {
                    // Describes the row to check: its table, its id, and that no screen name is
                    // wanted back.
                    CommonUtility commonUtility = new CommonUtility();
                    commonUtility.TableEnumValue = Core.Framework.DatabaseBE.TableEnum.sCanteen_tCheckingParameterMaster;
                    commonUtility.IsScreenNameReturn = false;
                    commonUtility.TableRowId = Convert.ToInt32(HiddenId);
                    // True means another record refers to this row, so it is not saved as
                    // obsolete.
                    var referalStatus = await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
                    if (referalStatus == true)
                    {
                        TempData["ErrorMessage"] = "Reffered Record Cannot be Inactive";
                        return RedirectToPage("./Update", new
                        {
                            Id = LordeFen.Core.Common.Common.Encode(HiddenId.ToString()),
                            hdnNavId = hdnNavId
                        });
                    }
                }
                // Without edit rights nothing is saved; the redirect reloads the stored values.
                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "You do not have permission to update";
                    return RedirectToPage("./Update", new
                    {
                        Id = LordeFen.Core.Common.Common.Encode(HiddenId.ToString()),
                        hdnNavId = hdnNavId
                    });
                }
                // HiddenId is above zero for a loaded record, so the save method takes its update
                // branch and writes an "Update" audit entry.
                CommonCheckingParameterMaster.CheckingParameterMaster Master = new CommonCheckingParameterMaster.CheckingParameterMaster();
                Master.Id = HiddenId;
                Master.Code = Code ?? "";
                Master.Title = Name ?? "";
                Master.IsObsolete = IsObsolete;
                // Duplicate code or name comes back as "2" with a message rather than as an
                // exception.
                IDictionary<string, string> AddUpdateDIC = await _Common.OnPostCheckingParameterMasterAddUpdate(Master);
                // Success and failure both set TempData and then fall through to the shared
                // redirect below.
                if (AddUpdateDIC != null)
                {
                    if (AddUpdateDIC["Id"].ToString() == "1")
                    {
                        TempData["Message"] = AddUpdateDIC["Tempvalue"].ToString();
                    }
                    else if (AddUpdateDIC["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = AddUpdateDIC["Tempvalue"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                TempData["Message"] = "Error on loading data";
            }
            // The id is encoded again so OnGet can decode it after the redirect.
            return RedirectToPage("./Update", new
            {
                Id = LordeFen.Core.Common.Common.Encode(HiddenId.ToString()),
                hdnNavId = hdnNavId
            });
        }
        /// <summary>
        /// Runs as the "Delete" named handler of this page and uses the posted HiddenId.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                // Permission is checked before any database call.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete";
                    return RedirectToPage("./Update", new
                    {
                        Id = LordeFen.Core.Common.Common.Encode(HiddenId.ToString()),
                        hdnNavId = hdnNavId
                    });
                }
                int result = 0;
                // Deletes by table name and row id within the session's organisation; the returned
                // status selects the message below.
                result = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt64(HiddenId), "sCanteen.tCheckingParameterMaster");
                // 1 means the row was removed; only then is the delete audited and the user sent
                // away from this record.
                if (result == 1)
                {
                    TempData["Message"] = "Deleted Successfully";

                    // The audit entry passes 0 in the id argument and puts the deleted id in the
                    // text.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CanteenScreenId.Master.CheckingParameterMaster, "Delete", 0, "Id-" + HiddenId.ToString(), ApplicationBE.PortalDockingAttuneApplications.OccuPlusCanteen, 2023);

                    // Goes to the create page because the record this page showed no longer
                    // exists.
                    return RedirectToPage("./Create", new
                    {
                        hdnNavId = hdnNavId
                    });
                }
                else if (result == 0)
                {
                    // 0 means nothing was deleted.
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (result == -101)
                {
                    // -101 means other records still refer to this row; any other status sets no
                    // message and just redirects.
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Deletion";
            }
            // Reached for every outcome except a successful delete or the permission refusal, so
            // the user returns to the same record.
            return RedirectToPage("./Update", new
            {
                Id = LordeFen.Core.Common.Common.Encode(HiddenId.ToString()),
                hdnNavId = hdnNavId
            });
        }
    }
}
