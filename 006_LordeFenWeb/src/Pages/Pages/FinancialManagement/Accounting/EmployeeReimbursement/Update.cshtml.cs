/*
 * Page model for editing, saving, deleting and printing one employee reimbursement claim. A GET
 * decodes the record id from the route, loads the claim through ReimbursementDB, copies its fields
 * into the bound properties, and then fills the per-type amount rows and the dependent list. The
 * save handler checks the posted values and turns the posted type rows into detail records whose
 * amounts must add up to the total. It then sends the header and the details to
 * CreateReimbursement and writes an audit entry. ReimbursementIdHiddenField ties these steps
 * together: it is set on load and read by the binding helpers and the save path. The report
 * handler builds a PDF request around a stored procedure and returns it as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AccountingDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Serilog;  

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.EmployeeReimbursement
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Filled from getconnectionstring(configuration) in the constructor; the injected options
        /// are passed only to the base class.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public decimal ReimbursementTypeAmount { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public long hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string EmpName { get; set; }
        [BindProperty]
        public string hdnDependentNameText { get; set; }
        [BindProperty]
        public int amount { get; set; }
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
        [BindProperty]
        public decimal TotalAmount { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public decimal ApprovedAmount { get; set; }
        [BindProperty]
        public string ApprovedRemark { get; set; }
        [BindProperty]
        public long hdnDependentDropDownListId { get; set;}



        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public List<Reimbursement> ReimbursementList { get; set; }

        [BindProperty]
        public Reimbursement Reimbursement { get; set; }

        [BindProperty]
        public List<ReimbursementTypeMaster> reimbursementTypeMastersList { get; set; }

        [BindProperty]
        public long EmployeeId { get; set; }

        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int hiddenID { get; set; }
        /// <summary>
        /// Each access builds a new helper, so no state is shared between calls.
        /// </summary>
        public CommonEmployeeReimbursement _common
        {
            get
            {
                return new CommonEmployeeReimbursement(strConnectionString);
            }
        }
        /// <summary>
        /// Like _common, a new data-access object is created on every access.
        /// </summary>
        private ReimbursementDB _ReimbursementDBObj
        {
            get
            {
                return new ReimbursementDB(strConnectionString);
            }
        }
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, configuration);
            }
        }

        /// <summary>
        /// Convert.ToInt32 on a missing query value gives 0, while a non-numeric value throws here,
        /// before any handler runs.
        /// </summary>
        public UpdateModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle(FinancialManagementScreenId.Accounting.EmployeeReimbursement, strConnectionString);
            GetPermissions();
        }
        /// <summary>
        /// Sets the edit and delete flags from the user's task permissions for the reimbursement
        /// screen; AllowCreate is not set here.
        /// </summary>
        private void GetPermissions()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(FinancialManagementScreenId.Accounting.EmployeeReimbursement, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(FinancialManagementScreenId.Accounting.EmployeeReimbursement, PermissionType.Delete);
        }
        public async Task OnGet(string Id)
        {
            try
            {
                // The route id arrives encoded. If int.Parse fails, the exception is logged and
                // the page renders with empty fields.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (int.Parse(Id) > 0)
                {
                    Reimbursement reimbursement = new Reimbursement();
                    reimbursement.Id = Convert.ToInt32(Id);
                    hiddenID = Convert.ToInt32(Id);
                    // Bound properties are not filled on GET, so both filter dates fall back to
                    // 1900-01-01 here.
                    reimbursement.FromDate = FromDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(FromDate);
                    reimbursement.ToDate = ToDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(ToDate);
                    reimbursement.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    var reimbursementresult = await _ReimbursementDBObj.GetReimbursement(LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId, reimbursement);
                    var ReimbursementModelObj = reimbursementresult;

                    // Only the first returned row is used.
                    if (ReimbursementModelObj.Count >= 1)
                    {
                        Reimbursement ReimbursementObj = ReimbursementModelObj.FirstOrDefault();
                        hiddenID = ReimbursementObj.Id;
                        Code = ReimbursementObj.Code;
                        Name = ReimbursementObj.EmployeeName;
                        FromDate = ReimbursementObj.FromDate;
                        ToDate = ReimbursementObj.ToDate;
                        TotalAmount = ReimbursementObj.TotalAmount;
                        Remark = ReimbursementObj.Remark;
                        ApprovedRemark = ReimbursementObj.ApprovalRemark;
                        // Code and ReimbursementIdHiddenField must be set before the two binding
                        // calls below, because both calls read them.
                        ReimbursementIdHiddenField = ReimbursementObj.Id;
                        ApprovedAmount = ReimbursementObj.ApprovalAmount;
                        Address = ReimbursementObj.DoctorAddress;
                        DoctorName = ReimbursementObj.DoctorName;
                        EmployeeId = ReimbursementObj.EmployeeId;
                        DependentDropDownListId = ReimbursementObj.ParticipantSourceId;
                        hdnDependentDropDownListId = ReimbursementObj.ParticipantSourceId;
                        // Loads the type rows for this claim, then the dependents for the employee
                        // code.
                        await AvailableReimbursementTypeDataBind();
                        await GetDependent();
                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); 
            }
        }
        /// <summary>
        /// Replaces reimbursementTypeMastersList with the rows for ReimbursementIdHiddenField. If
        /// that fails, it returns whatever list the property already held.
        /// </summary>
        public async Task<List<ReimbursementTypeMaster>> AvailableReimbursementTypeDataBind()
        {
            try
            {
                reimbursementTypeMastersList = await _common.AvailableReimbursementTypeDataBind(ReimbursementIdHiddenField);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); 
                TempData["ErrorMessage"] = "Error on loading page";
            }
            return reimbursementTypeMastersList;
        }
        /// <summary>
        /// AJAX handler reached through handler=EmployeeDetails; returns the helper's JSON, or an
        /// empty JSON string on error.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            try
            {
                var result = await _common.OnGetEmployeeDetails(EmployeeCode);
                return result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); 
                TempData["ErrorMessage"] = "Error on loading page";
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Fills the dependent drop-down from Code and ReimbursementIdHiddenField; on failure it
        /// logs and leaves the previous list.
        /// </summary>
        public async Task GetDependent()
        {
            try
            {
                DependentDropDownList = await _common.GetDependent(Code, ReimbursementIdHiddenField);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); 
            }
        }

        /// <summary>
        /// Validate runs first, so a business-rule failure sets its own message and skips the
        /// model-state check and the save.
        /// </summary>
        public async Task<IActionResult> OnPostSaveAsync()
        {
            try
            {
                if (Validate())
                {
                    if (ModelState.IsValid)
                    {
                        var createcount = await SaveReimbursement();
                        // A positive result is taken as the saved record id, 0 is reported as an
                        // amount mismatch, and a negative result as a general error.
                        if (createcount > 0)
                        {
                            {
                                ReimbursementIdHiddenField = Convert.ToInt32(createcount);
                                // Type rows are reloaded with the returned id before the audit
                                // entry, which records the id and the employee code.
                                reimbursementTypeMastersList = await AvailableReimbursementTypeDataBind();
                                await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.Accounting.EmployeeReimbursement, "Update", 0, "ID - " + ReimbursementIdHiddenField.ToString()+" & Employee Code - " + Code, 3, 2023);

                                TempData["Message"] = "Updated Successfully";
                                return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                            }
                            
                        }
                        else if (createcount == 0)
                        {
                            TempData["ErrorMessage"] = "Total Amount and Reimbursement Type Amount are not matched";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error On creation";
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); 
                TempData["ErrorMessage"] = "Error On Saving Data";
            }
            // Reached on every path that does not redirect. The page is re-rendered with fresh
            // dependents and type rows, which replace the posted rows.
            await GetDependent();
            reimbursementTypeMastersList = await AvailableReimbursementTypeDataBind();
            return Page();
        }
        /// <summary>
        /// Builds the header record and the detail list, then sends both to CreateReimbursement.
        /// Any exception is logged and 0 is returned.
        /// </summary>
        private async Task<long> SaveReimbursement()
        {
            List<Reimbursement> ReimbursementObjList = new();
            var ReimbursementDetailStatuscode = 0L;
            try
            {
                Reimbursement ReimbursementObj = new Reimbursement();
                // For an existing claim only the Id is set, so the participant fields keep their
                // defaults.
                if (ReimbursementIdHiddenField != 0)
                {
                    ReimbursementObj.Id = ReimbursementIdHiddenField;
                }
                else
                {
                    ReimbursementObj.Id = 0;
                    // Prefix test is case-insensitive through ToUpper. For example, "Self - ..."
                    // gives type Employee with id hdnReferenceEmployeeId, and any other text gives
                    // Dependent with hdnDependentDropDownListId. A null text throws and ends in
                    // the catch.
                    ReimbursementObj.ParticipantSourceTypeId = Convert.ToInt32(hdnDependentNameText.ToUpper().StartsWith("SELF") ? LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee : LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Dependent);
                    ReimbursementObj.ParticipantSourceId = long.Parse(hdnDependentNameText.ToUpper().StartsWith("SELF") ? hdnReferenceEmployeeId.ToString() : hdnDependentDropDownListId.ToString());
                }
                ReimbursementObj.FromDate = FromDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(FromDate);
                ReimbursementObj.ToDate = ToDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(ToDate);
                ReimbursementObj.TotalAmount = TotalAmount;
                ReimbursementObj.Remark = Remark;
                // A positive approved amount is copied; otherwise 0 is stored.
                if (ApprovedAmount > 0)
                {
                    ReimbursementObj.ApprovalAmount = ApprovedAmount;
                }
                else if (ApprovedAmount.ToString() == "")
                {
                    ReimbursementObj.ApprovalAmount = 0;
                }
                else
                {
                    ReimbursementObj.ApprovalAmount = 0;
                }

                ReimbursementObj.ApprovalRemark = ApprovedRemark;
                ReimbursementObj.DoctorAddress = Address;
                ReimbursementObj.DoctorName = DoctorName;
                ReimbursementObj.CreatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                ReimbursementObj.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                ReimbursementObj.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                // Yields null when the row amounts do not add up to TotalAmount.
                ReimbursementObjList = SaveReimbursementDetail();
                ReimbursementDetailStatuscode = await _ReimbursementDBObj.CreateReimbursement(LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId, ReimbursementObjList, ReimbursementObj);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); 
                TempData["ErrorMessage"] = "Error On Saving Data";
            }
            return ReimbursementDetailStatuscode;
        }
        /// <summary>
        /// Turns each posted type row into a detail record and sums the positive amounts. The list
        /// is returned only when that sum equals TotalAmount exactly, and otherwise null. A null
        /// row list throws, and the caller catches it.
        /// </summary>
        private List<Reimbursement> SaveReimbursementDetail()
        {
            decimal sum = 0;
            decimal temaAmount = 0;
            List<Reimbursement> itemList = new();
            foreach (ReimbursementTypeMaster item in reimbursementTypeMastersList)
            {
                Reimbursement ReimbursementObj = new Reimbursement();
                int ReimbursementTypeId = item.ReimbursementTypeId;
                int ReimbursementDetailId = item.ReimbursementDetailId;
                decimal Amount = item.Amount;
                ReimbursementObj.ReimbursementTypeId = ReimbursementTypeId;
                ReimbursementObj.ReimbursementDetailId = ReimbursementDetailId;
                ReimbursementObj.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                // New claims leave ReimbursementId unset on the details.
                if (ReimbursementIdHiddenField != 0){ ReimbursementObj.ReimbursementId = ReimbursementIdHiddenField; }
                // Rows with zero or negative amounts are still added, but without an amount and
                // contributing 0. For example, with rows 150, 0 and 50 and TotalAmount 200 the sum
                // is 200 and all three rows are returned; with TotalAmount 210 the method returns
                // null.
                if (Amount > 0)
                {
                    ReimbursementObj.Amount = Amount;
                    temaAmount = Amount;
                }
                else
                {
                    temaAmount = 0;
                }
                itemList.Add(ReimbursementObj);
                sum = sum + temaAmount;
            }
            // Exact decimal comparison with no rounding, unlike the two-decimal check in Validate.
            if (sum == TotalAmount)
            {
                return itemList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure, storing one message
        /// in TempData. Later rules can assume the earlier ones hold, so FromDate and ToDate are
        /// both present when they are compared.
        /// </summary>
        public bool Validate()
        {
            if (string.IsNullOrEmpty(Code))
            {
                TempData["ErrorMessage"] = "Enter Employee Code";
                return false;
            }
            if (hdnDependentDropDownListId <= 0)
            {
                TempData["ErrorMessage"] = "Select Dependent";
                return false;
            }
            if (FromDate == null)
            {
                TempData["ErrorMessage"] = "Enter Sick From";
                return false;
            }
            // Dates are compared against DateTime.Today, which is midnight of the current day.
            if (FromDate > DateTime.Today)
            {
                TempData["ErrorMessage"] = "Sick From can not be greater than current date";
                return false;
            }
            if (ToDate == null)
            {
                TempData["ErrorMessage"] = "Enter Sick To";
                return false;
            }
            if (ToDate > DateTime.Today)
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

            // Checked only when an approved amount is entered. Both values are rounded to two
            // decimals first, so 100.004 and 100.001 count as equal.
            if (ApprovedAmount > 0 && Decimal.Round(TotalAmount, 2) < Decimal.Round(ApprovedAmount, 2))
            {
                TempData["ErrorMessage"] = "Approved Amount can not be greater than Total Amount";
                return false;
            }

            // Decimal.Round uses banker's rounding by default, so 2.005 becomes 2.00 and 2.015
            // becomes 2.02 before the comparison.
            if (Decimal.Round(TotalAmount, 2) != Decimal.Round(ReimbursementTypeAmount, 2))
            {
                TempData["ErrorMessage"] = "Total Amount and Reimbursement Type Amount are not matched";
                return false;
            }

            return true;
        }
        /// <summary>
        /// CodeId is used only in the audit text. Only a result of exactly 1 counts as a successful
        /// delete.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteAsync(int Id, string CodeId)
        {
            try
            {              
                int deleteResult = 0;
                var result = await _ReimbursementDBObj.DeleteRecord(Id);
                deleteResult = result;
                if (deleteResult == 1)
                {
                    await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.Accounting.EmployeeReimbursement, "Delete", 0, "Id - "+ Id.ToString() +" & Employee Code - "+CodeId, 3, 2023);
                    TempData["Message"] = "Record Deleted";
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on deleteing Data";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); 
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Reached on failure or exception; sends the raw Id and hdnNavId back to the Update
            // page.
            return RedirectToPage("./Update", "", new { Id, hdnNavId });

        }
        /// <summary>
        /// Builds the report request, adds the view mode, and returns the JSON string from
        /// CommonFunction.GetReportDetail, or an empty JSON string on error.
        /// </summary>
        public async Task<IActionResult> OnGetReportProcessRequest(int ReimbursementId, string ViewMode)
        {
            try
            {
                int ReportId = (int)Core.Framework.BaseFrameworkBE.ReportId.Reimbursement;
                ReportDetail reportDetailData = new ReportDetail();
                GetReportDetail(ReimbursementId, reportDetailData);

                // setting view mode
                reportDetailData.ViewMode = ViewMode;
                var result = await commonFunction.GetReportDetail(reportDetailData, ReportId);
                string jsonObj = result;
                return new JsonResult(jsonObj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); 
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Fills a PDF, portrait request with the session's store, user and organisation, plus one
        /// stored-procedure entry whose parameters come from GetParameters.
        /// </summary>
        private void GetReportDetail(int ReimbursementId, ReportDetail reportDetailData)
        {
            reportDetailData.SProc = new List<ReportSProc>();

            //pick a number from report list master
            reportDetailData.Id = (int)Core.Framework.BaseFrameworkBE.ReportId.Reimbursement;
            reportDetailData.ReportType = ReportType.PDF;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc sProc = new ReportSProc();
            sProc.Name = "[sAccounting].[pRptReimbursement]";
            sProc.TableName = "pRptReimbursement";
            sProc.Parameters = GetParameters(ReimbursementId);
            reportDetailData.SProc.Add(sProc);
            reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
            reportDetailData.SProc.Add(sProc);
        }
        private List<ReportParameter> GetParameters(int ReimbursementId)
        {
            List<ReportParameter> reportParameters = new List<ReportParameter>();
            ReportParameter reportParameter = null;

            // ReimbursementId
            reportParameter = new ReportParameter();
            if (ReimbursementId > 0)
            {

                reportParameter.Name = "@rId";
                reportParameter.Value = ReimbursementId;
                reportParameter.Type = DbType.String;
                reportParameters.Add(reportParameter);
            }
            // store location id
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rStoreLocationId";
            reportParameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            reportParameter.Type = DbType.Int32;
            reportParameters.Add(reportParameter);

            // from date
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rFromDate";
            reportParameter.Value = "1900/01/01";
            reportParameter.Type = DbType.Date;
            reportParameters.Add(reportParameter);

            // to date
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rToDate";
            reportParameter.Value = "2100/01/01";
            reportParameter.Type = DbType.Date;
            reportParameters.Add(reportParameter);

            return reportParameters;
        }
    }
}
