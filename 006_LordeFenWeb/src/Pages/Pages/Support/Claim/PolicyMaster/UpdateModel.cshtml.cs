/*
 * Runs the Razor page that edits or deletes one policy master record. The record Id arrives in the
 * route or form encoded with Common.Encode. Each handler decodes it first and encodes it again for
 * any redirect back to this page. On each request the constructor reads hdnNavId, the screen title
 * and the Create, Update and Delete permissions. OnGet loads the record through
 * PolicyMasterDB.GetPolicyList into the bound fields. OnPost validates, parses and saves through
 * PolicyMasterCommon, and refuses to set a record inactive while other records refer to it
 * (checked by IsReferedInTransaction). OnPostDelete deletes through CommonUtilityDB and maps its
 * result codes to messages.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.ClaimDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Support.Claim.PolicyMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Copies the posted InActive value in OnPost and decides whether the referential check
        /// runs.
        /// </summary>
        public bool IsObsolete { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Passed along in every redirect so the navigation context survives the round trip.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }

        [BindProperty]
        public string PolicyNumber { get; set; }

        [BindProperty]
        public string CompanyName { get; set; }

        [BindProperty]
        public string InsuranceCompanyName { get; set; }

        /// <summary>
        /// Holds the policy type Id as text; OnGet fills it with PolicyTypeId.ToString() and OnPost
        /// parses it back with int.Parse.
        /// </summary>
        [BindProperty]
        public string PolicyType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlPolicyType { get; set; }

        /// <summary>
        /// The numeric fields are strings both ways: OnGet formats the stored numbers and OnPost
        /// parses them, so bad input fails in the parse and not in model binding.
        /// </summary>
        [BindProperty]
        public string NoOfLifeCovered { get; set; }

        [BindProperty]
        public string OriginalPremium { get; set; }

        [BindProperty]
        public string AdditionPremium { get; set; }

        [BindProperty]
        public string DeletionPremium { get; set; }

        /// <summary>
        /// Required makes a missing date fail ModelState before the .Value calls in OnPost are
        /// reached.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Required]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Required]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public bool InActive { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        /// <summary>
        /// The bound property is not the value the handlers use; each handler takes its own encoded
        /// Id parameter.
        /// </summary>
        [BindProperty]
        public string Id { get; set; }

        /// <summary>
        /// Both helpers are created on each access over the connection options chosen in the
        /// constructor.
        /// </summary>
        public PolicyMasterDB _PolicyMasterDB => new PolicyMasterDB(strConnectionString);
        public PolicyMasterCommon _Common => new PolicyMasterCommon(strConnectionString);
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Errors are logged and swallowed. A failure before GetPermission leaves all three
            // Allow flags false, so saving and deleting are refused.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.Other.PolicyMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public void GetPermission()
        {
            try
            {
                // Each flag guards one action: AllowEdit guards OnPost and AllowDelete guards
                // OnPostDelete. AllowCreate is only exposed for the view.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Support.PolicyMaster, BaseFrameworkBE.PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Support.PolicyMaster, BaseFrameworkBE.PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Support.PolicyMaster, BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #region Load Data
        private async Task<List<Core.Business.Support.ClaimBE.PolicyMaster>> LoadData(LordeFen.Core.Business.Support.ClaimBE.PolicyMaster PolicyObject)
        {
            var PolicyEntity = await _PolicyMasterDB.GetPolicyList(PolicyObject);
            return PolicyEntity;
        }
        #endregion
        /// <summary>
        /// The encoded Id is decoded and converted to an int. A value that cannot be converted
        /// throws, which redirects to Index with "No Record Found".
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {               
                if (Id != "")
                {
                    Id = LordeFen.Core.Common.Common.Decode(Id);
                    var createScreen = new LordeFen.Core.Business.Support.ClaimBE.PolicyMaster();
                    createScreen.Id = Convert.ToInt32(Id);
                    createScreen.OrgId = SecuritySession.UserProfile.OrgId;
                    var GetData = await LoadData(createScreen);
                    // Only the first row is used. When no row comes back, the fields stay empty
                    // and ddlPolicyType stays null, but the page still renders.
                    if (GetData.Count >= 1)
                    {
                        PolicyNumber = GetData[0].PolicyNumber;
                        FromDate = GetData[0].FromDate;
                        ToDate = GetData[0].ToDate;
                        CompanyName = GetData[0].CompanyName;
                        InsuranceCompanyName = GetData[0].InsuranceCompanyName;
                        PolicyType = GetData[0].PolicyTypeId.ToString();
                        NoOfLifeCovered = GetData[0].NoOfLifeCovered.ToString();
                        OriginalPremium = GetData[0].OriginalPremium.ToString();
                        // Optional premiums are always formatted here, so a record saved without
                        // them shows the entity's default value, not an empty box.
                        AdditionPremium = GetData[0].AdditionPremium.ToString();
                        DeletionPremium = GetData[0].DeletionPremium.ToString();                       
                        Remark = GetData[0].Remark;
                        InActive = GetData[0].InActive;
                        // The dropdown is loaded after the fields, so PolicyType can select the
                        // matching item when the view renders.
                        ddlPolicyType = await _Common.BindPolicyTypeMaster();
                    }                   
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any failure while loading sends the user back to the list rather than showing a
                // half-filled form.
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }
        #region Delete
        /// <summary>
        /// Deletes by table name and row Id and maps the result: -101 means the row is referenced,
        /// 0 means a general error, and 1 means success. Any other value, and any exception, falls
        /// through to a redirect back to this page.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            IAppCache cache = new CachingService();
            try
            {
                // The Id is decoded before the permission check so that the refusal redirect can
                // encode it again for the Update route.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete this record";
                    return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
                }
                CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
                int result = 0;
                // The organisation Id is passed together with the row Id; a non-numeric decoded Id
                // throws into the catch block.
                result = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "sSupport.tPolicyMaster");
                switch (result)
                {
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case 1:
                        // Only a successful delete writes the audit entry and evicts the cached
                        // policy-number list.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SupportScreenId.Other.PolicyMaster, "Delete", 0, "", 3, 2023);
                        cache.Remove("LoadPolicyNumberSearchBox");
                        TempData["Message"] = "Record Deleted";                        
                        // After a delete the record no longer exists, so the user is sent to the
                        // Create page instead of back to Update.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            ddlPolicyType = await _Common.BindPolicyTypeMaster();
            // Re-encodes the decoded Id so the Update route gets the same form of value that it
            // expects in OnGet.
            return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
        }
        #endregion

        #region Save 
        public async Task<IActionResult> OnPost(string Id)
        {
            // Decoded once at the start so that every later use, including the redirects, works on
            // the plain numeric text.
            Id = LordeFen.Core.Common.Common.Decode(Id);
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update this record";
                return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlPolicyType = await _Common.BindPolicyTypeMaster();
                // The dropdown is rebuilt so the page can render again with the user's input kept.
                return Page();

            }
            try
            {
                LordeFen.Core.Business.Support.ClaimBE.PolicyMaster Policydata = new LordeFen.Core.Business.Support.ClaimBE.PolicyMaster();
                Policydata.PolicyNumber = PolicyNumber;
                Policydata.OrgId = SecuritySession.UserProfile.OrgId;
                // Equal dates pass. For example, From on day 10 and To on day 9 gives false, so
                // the form is shown again with an error.
                if (ToDate >= FromDate)
                {
                    Policydata.FromDate = FromDate.Value;
                    Policydata.ToDate = ToDate.Value;
                }
                else
                {
                    TempData["ErrorMessage"] = "From Date should be small than To Date";
                    ddlPolicyType = await _Common.BindPolicyTypeMaster();
                    return Page();
                }
                Policydata.CompanyName = CompanyName.ToString();
                Policydata.InsuranceCompanyName = InsuranceCompanyName.ToString();
                Policydata.PolicyTypeId = int.Parse(PolicyType);
                Policydata.NoOfLifeCovered = int.Parse(NoOfLifeCovered.ToString());
                Policydata.OriginalPremium = int.Parse(OriginalPremium.ToString());
                if (!string.IsNullOrEmpty(AdditionPremium))
                {
                    Policydata.AdditionPremium = int.Parse(AdditionPremium.ToString());
                }
                if (!string.IsNullOrEmpty(DeletionPremium))
                {
                    Policydata.DeletionPremium = int.Parse(DeletionPremium.ToString());
                }
                if (!string.IsNullOrEmpty(Remark))
                {
                    Policydata.Remark = Remark.ToString();
                }
                // Only true is copied, so clearing the checkbox leaves the entity's default.
                if (InActive == true)
                {
                    Policydata.InActive = InActive;
                }                
                Policydata.CreatedUserId = SecuritySession.UserProfile.UserId;
                Policydata.UpdatedUserId = SecuritySession.UserProfile.UserId;

                // A positive Id makes PolicyMasterCommon report the result as an update; an empty
                // Id goes down its create branch.
                if (!string.IsNullOrEmpty(Id))
                {
                    Policydata.Id = Convert.ToInt32(Id);
                }
                bool IsReferedRecord = false;
                IsObsolete = InActive;
                // Only a change to inactive is checked. The save is refused while other records
                // refer to this row, because an inactive record would then be referenced.
                if (IsObsolete == true)
                {
                    // Convert.ToInt32 throws on text that is not numeric, which ends in the catch
                    // block below.
                    IsReferedRecord = await IsReferedInTransaction(Convert.ToInt32(Id));
                    if (IsReferedRecord)
                    {
                        TempData["ErrorMessage"] = "Referred record can not be InActive";
                        return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id), hdnNavId = hdnNavId });
                    }
                }
               

                IDictionary<string, string> strResult = null;
                strResult = await _Common.CreateOrUpdatePolicyMaster(Policydata); 
                if (strResult != null)
                {
                    // "1" goes to Message and "2" goes to ErrorMessage; both keys are always
                    // present in PolicyMasterCommon's results.
                    if (strResult["Id"].ToString() == "1")
                    {
                        TempData["Message"] = strResult["Tempvalue"].ToString();
                    }
                    if (strResult["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = strResult["Tempvalue"].ToString();
                    }
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Unlike a success, a failure returns Page() with the dropdown rebuilt, so the
                // user's typed values stay in the form.
                TempData["ErrorMessage"] = "Please enter valid values";
                ddlPolicyType = await _Common.BindPolicyTypeMaster();
                return Page();
            }
            // After a save the user goes to the Create page rather than back to this record.
            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
        }
        #endregion
        /// <summary>
        /// Builds a CommonUtility query for the sSupport_tPolicyMaster table and the given row,
        /// then asks CommonUtilityDB.CheckForReferalIntigrity whether anything refers to that row.
        /// It returns true when the row is referenced.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
            CommonUtility commonUtility = new CommonUtility();
            commonUtility.TableEnumValue = LordeFen.Core.Framework.DatabaseBE.TableEnum.sSupport_tPolicyMaster;
            // IsScreenNameReturn is false because only the yes or no answer is used here.
            commonUtility.IsScreenNameReturn = false;
            commonUtility.TableRowId = Convert.ToInt32(tableRowId);
            bool IsRefered = false;
            IsRefered = await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
            return IsRefered;
        }
    }
}
