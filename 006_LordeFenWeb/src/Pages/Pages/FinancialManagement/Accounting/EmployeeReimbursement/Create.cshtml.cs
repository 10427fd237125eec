/*
 * Page model for entering a new employee reimbursement claim. A GET loads the reimbursement type
 * rows. A POST checks create permission, runs Validate, and then calls SaveReimbursement, which
 * builds a header from the bound fields and one detail per posted type row and hands both to
 * ReimbursementDB.CreateReimbursement. The status it returns decides the outcome: a positive value
 * is the new id, zero is reported as a type-amount mismatch, and a negative value as a failure.
 * Lookups for employee details, dependents and type rows go through CommonEmployeeReimbursement,
 * which is created fresh on each access using the connection options read from configuration.
 */
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using static LordeFen.SessionHelper.SecuritySession;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Business.FinancialManagement.AccountingDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using LordeFen.Core.Business.FinancialManagementBE;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.EmployeeReimbursement
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Connection options read from configuration in the constructor. Every data-access object
        /// and helper on this page is built from this value, not from the options passed to the
        /// base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region Properties

        private ReimbursementDB _ReimbursementDBObj
        {
            get
            {
                return new(strConnectionString);
            }
        }
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }

        /// <summary>
        /// Posted sum of the type amounts. Validate requires it to equal TotalAmount once both are
        /// rounded to two decimal places.
        /// </summary>
        [BindProperty]
        public decimal ReimbursementTypeAmount { get; set; }

        private CommonEmployeeReimbursement _CommonEmployeeReimbursement
        {
            get
            {
                return new CommonEmployeeReimbursement(strConnectionString);
            }
        }

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }

        /// <summary>
        /// Employee id used as the participant when the selected dependent text starts with SELF.
        /// </summary>
        [BindProperty]
        public long hdnReferenceEmployeeId { get; set; }

        [BindProperty]
        public string EmpName { get; set; }

        /// <summary>
        /// Text of the selected dependent. SaveReimbursement checks, ignoring case, whether it
        /// starts with SELF to choose between an employee and a dependent participant.
        /// </summary>
        [BindProperty]
        public string hdnDependentNameText { get; set; }

        [BindProperty]
        public int amount { get; set; }

        [BindProperty]
        public int Id { get; set; }

        /// <summary>
        /// Id of an already saved reimbursement, or 0 for a new claim. It switches
        /// SaveReimbursement, the detail rows and the type lookup between new and existing
        /// behaviour.
        /// </summary>
        [BindProperty]
        public int ReimbursementIdHiddenField { get; set; }

        [BindProperty]
        public string txtEmployeeCode { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public List<SelectListItem> DependentDropDownList { get; set; }

        [BindProperty]
        public long DependentDropDownListId { get; set; }

        [BindProperty]
        public string DoctorName { get; set; }

        [BindProperty]
        public string Address { get; set; }

        [DisplayFormat(DataFormatString = "{0:n2}", ApplyFormatInEditMode = true)]
        [BindProperty]
        public decimal TotalAmount { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [DisplayFormat(DataFormatString = "{0:n2}", ApplyFormatInEditMode = true)]
        [BindProperty]
        public decimal ApprovedAmount { get; set; }

        [BindProperty]
        public string ApprovedRemark { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public List<Reimbursement> ReimbursementList { get; set; }

        [BindProperty]
        public Reimbursement Reimbursement { get; set; }

        /// <summary>
        /// Type rows shown on the page and posted back with their amounts; SaveReimbursementDetail
        /// turns each row into a detail record.
        /// </summary>
        [BindProperty]
        public List<ReimbursementTypeMaster> reimbursementTypeMastersList { get; set; }

        #endregion

        /// <summary>
        /// Reads hdnNavId from the query string, sets the screen title and computes AllowCreate
        /// while the page model is being built, so all three are ready before any handler runs.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.FinancialManagementScreenId.Accounting.EmployeeReimbursement, strConnectionString);
            GetPermission();
        }

        /// <summary>
        /// Only the create permission is evaluated here; AllowEdit and AllowDelete keep their
        /// default value of false.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Accounting.EmployeeReimbursement, Core.Framework.BaseFrameworkBE.PermissionType.Create);
        }

        public async Task OnGet()
        {
            reimbursementTypeMastersList = await AvailableReimbursementTypeDataBind();
        }

        /// <summary>
        /// Returns the page itself after a validation failure or a type-amount mismatch, so the
        /// user's input stays on screen. In every other case it redirects to a fresh Create page,
        /// carrying hdnNavId and the TempData message.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            // Permission is checked again on post, so a post without create rights is turned away
            // before any data is read or saved.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
            }
            try
            {
                // Validate runs before ModelState is checked. If ModelState is invalid after
                // Validate passes, nothing is saved, no message is set here, and the handler falls
                // through to the redirect.
                if (Validate())
                {
                    if (ModelState.IsValid)
                    {
                        long Result = await SaveReimbursement();

                        // A positive result is the new reimbursement id. Convert.ToInt32 throws if
                        // the id exceeds the int range, and the outer catch then reports a save
                        // error.
                        if (Result > 0)
                        {
                            ReimbursementIdHiddenField = Convert.ToInt32(Result);
                            reimbursementTypeMastersList = await AvailableReimbursementTypeDataBind();
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.FinancialManagementScreenId.Accounting.EmployeeReimbursement, "save", 0, "Id - " + ReimbursementIdHiddenField.ToString() + " & Employee Code - " + txtEmployeeCode, 3, 2023, false, false);
                            TempData["Message"] = "Created Successfully";
                            await GetDependent();
                        }
                        else if (Result == 0)
                        {
                            // SaveReimbursement also returns 0 after catching an exception, so
                            // that case reaches this message as well.
                            TempData["ErrorMessage"] = "Total Amount and Reimbursement Type Amount are not matched";
                            return Page();
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error On creation";
                        }
                    }
                }
                else
                {
                    // Refills the dependent dropdown and the type rows so the redisplayed page has
                    // its lists.
                    await GetDependent();
                    reimbursementTypeMastersList = await AvailableReimbursementTypeDataBind();
                    return Page();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Saving Data";
            }
            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Builds the header record from the bound fields and the session profile, attaches the
        /// detail list and returns the data layer's status code. On any exception it logs the
        /// error, sets an error message and returns 0.
        /// </summary>
        private async Task<long> SaveReimbursement()
        {
            List<Reimbursement>? reimbursementList = new();
            long ReimbursementDetailStatuscode = 0;
            try
            {
                Reimbursement reimbursement = new Reimbursement();
                // For an existing id only the id is copied; the participant type and participant
                // id are filled in only for a new claim.
                if (ReimbursementIdHiddenField != 0)
                {
                    Id = ReimbursementIdHiddenField;
                    reimbursement.Id = ReimbursementIdHiddenField;
                }
                else
                {
                    reimbursement.Id = 0;
                    // For example, a dependent text of "self - employee" becomes "SELF - EMPLOYEE"
                    // and gives the Employee type with hdnReferenceEmployeeId as the participant.
                    // A text of "Spouse" gives the Dependent type with DependentDropDownListId. A
                    // null text throws, and the catch below handles it.
                    reimbursement.ParticipantSourceTypeId = Convert.ToInt32(hdnDependentNameText.ToUpper().StartsWith("SELF") ? LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee : LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Dependent);
                    reimbursement.ParticipantSourceId = long.Parse(hdnDependentNameText.ToUpper().StartsWith("SELF") ? hdnReferenceEmployeeId.ToString() : DependentDropDownListId.ToString());
                }
                // Missing dates are sent as 1 January 1900 rather than as null.
                reimbursement.FromDate = FromDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(FromDate);
                reimbursement.ToDate = ToDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(ToDate);
                reimbursement.TotalAmount = TotalAmount;
                reimbursement.Remark = Remark;
                // Only a positive approved amount is passed through; zero or negative values are
                // stored as 0.
                if (ApprovedAmount > 0)
                {
                    reimbursement.ApprovalAmount = ApprovedAmount;
                }
                else if (ApprovedAmount.ToString() == "")
                {
                    reimbursement.ApprovalAmount = 0;
                }
                else
                {
                    reimbursement.ApprovalAmount = 0;
                }
                reimbursement.ApprovalRemark = ApprovedRemark;
                reimbursement.DoctorAddress = Address;
                reimbursement.DoctorName = DoctorName;
                reimbursement.CreatedUserId = SecuritySession.UserProfile.UserId;
                reimbursement.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reimbursement.OrgId = SecuritySession.UserProfile.OrgId;
                // Detail rows come from the posted type list. If that list was not posted, the
                // loop throws and the save returns 0.
                reimbursementList = SaveReimbursementDetail();
                ReimbursementDetailStatuscode = await _ReimbursementDBObj.CreateReimbursement(SecuritySession.UserProfile.StoreLocationId, reimbursementList, reimbursement);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Saving Data";
            }
            return ReimbursementDetailStatuscode;
        }

        /// <summary>
        /// Refills DependentDropDownList for the posted employee code, passing the saved
        /// reimbursement id, so a positive id keeps every family row visible. Errors are logged and
        /// the list keeps its previous value.
        /// </summary>
        public async Task GetDependent()
        {
            try
            {
                DependentDropDownList = await _CommonEmployeeReimbursement.GetDependent(txtEmployeeCode, ReimbursementIdHiddenField);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Maps each posted type row to a detail record holding the type id, detail id,
        /// organisation and, for a saved claim, the reimbursement id. Amount is copied only when it
        /// is positive, so rows with zero or a negative amount are still sent but keep the record's
        /// default amount.
        /// </summary>
        private List<Reimbursement> SaveReimbursementDetail()
        {
            decimal SaveReimbTypeAmount = 0;
            decimal getReimbTypeAmount = 0;
            Reimbursement reimbursement;
            List<Reimbursement>? reimbursementList = new();
            foreach (var item in reimbursementTypeMastersList)
            {
                reimbursement = new Reimbursement();
                int ReimbursementTypeId = item.ReimbursementTypeId;
                int ReimbursementDetailId = item.ReimbursementDetailId;
                decimal Amount = item.Amount;
                reimbursement.ReimbursementTypeId = ReimbursementTypeId;
                reimbursement.ReimbursementDetailId = ReimbursementDetailId;
                reimbursement.OrgId = SecuritySession.UserProfile.OrgId;
                if (ReimbursementIdHiddenField != 0)
                {
                    reimbursement.ReimbursementId = ReimbursementIdHiddenField;
                }

                if (Amount > 0)
                {
                    reimbursement.Amount = Amount;
                    getReimbTypeAmount = Amount;
                }
                else
                {
                    getReimbTypeAmount = 0;
                }

                reimbursementList.Add(reimbursement);

                SaveReimbTypeAmount = SaveReimbTypeAmount + getReimbTypeAmount;
            }
            return reimbursementList;
        }

        /// <summary>
        /// Stores the lookup result in reimbursementTypeMastersList and also returns it. On error
        /// the property keeps its earlier value, and that value is what gets returned.
        /// </summary>
        public async Task<List<ReimbursementTypeMaster>?> AvailableReimbursementTypeDataBind()
        {
            try
            {
                reimbursementTypeMastersList = await _CommonEmployeeReimbursement.AvailableReimbursementTypeDataBind(ReimbursementIdHiddenField);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
            }
            return reimbursementTypeMastersList;
        }

        /// <summary>
        /// Checks the posted fields in a fixed order and stops at the first failure, leaving its
        /// message in TempData. Later checks rely on earlier ones; for example, the FromDate &gt;
        /// ToDate test only runs once both dates are present and neither is after today.
        /// </summary>
        public bool Validate()
        {
            if (string.IsNullOrEmpty(txtEmployeeCode))
            {
                TempData["ErrorMessage"] = "Enter Employee Code";
                return false;
            }

            // The dependent id must be positive even for a self claim, where SaveReimbursement
            // then uses hdnReferenceEmployeeId instead.
            if (DependentDropDownListId <= 0)
            {
                TempData["ErrorMessage"] = "Select Dependent";
                return false;
            }
            if (FromDate == null)
            {
                TempData["ErrorMessage"] = "Enter Sick From";
                return false;
            }
            else if (FromDate > DateTime.Today)
            {
                TempData["ErrorMessage"] = "Sick From can not be greater than current date";
                return false;
            }

            if (ToDate == null)
            {
                TempData["ErrorMessage"] = "Enter Sick To";
                return false;
            }
            else if (ToDate > DateTime.Today)
            {
                TempData["ErrorMessage"] = "Sick To can not be greater than current date";
                return false;
            }

            if (FromDate > ToDate)
            {
                TempData["ErrorMessage"] = "To Date can not be less than From Date";
                return false;
            }

            if (TotalAmount <= 0)
            {
                TempData["ErrorMessage"] = "Enter Total Amount";
                return false;
            }

            // The approved amount is compared with the total only when it is positive.
            if (ApprovedAmount > 0 && decimal.Round(TotalAmount, 2) < decimal.Round(ApprovedAmount, 2))
            {
                TempData["ErrorMessage"] = "Approved Amount can not be greater than Total Amount";
                return false;
            }
            // decimal.Round uses banker's rounding, so 10.005 becomes 10.00 and 10.015 becomes
            // 10.02. Amounts that differ only beyond the second decimal place, such as 50.001 and
            // 50.004, count as equal.
            if (decimal.Round(TotalAmount, 2) != decimal.Round(ReimbursementTypeAmount, 2))
            {
                TempData["ErrorMessage"] = "Total Amount and Reimbursement Type Amount are not matched";
                return false;
            }
            return true;
        }

        /// <summary>
        /// AJAX handler for the employee lookup. It passes the helper's JSON through unchanged, so
        /// a missing employee comes back as null and a failure as an empty string.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            try
            {
                var result = await _CommonEmployeeReimbursement.OnGetEmployeeDetails(EmployeeCode);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
                return new JsonResult("");
            }
        }
    }
}
