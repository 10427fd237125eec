/*
 * Razor page model for editing one existing audit. On GET it fills the dropdown lists, copies the
 * stored audit into the bound properties and marks which sublocations belong to the audit. On POST
 * it either saves the edited audit with its sublocation checks or deletes the audit and its
 * location rows. Two AJAX GET handlers return the questionnaires for a functionality and look up
 * an employee by code. Permission flags are set in the constructor and checked by both POST
 * handlers. Outcomes go to TempData, and each POST ends in a redirect that carries AuditId, Number
 * and hdnNavId.
 */
using Serilog;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Security;
using LordeFen.Web.Pages.Pages.Common;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using System.Globalization;


namespace LordeFen.Web.Pages.Pages.BI.Audit
{
    using Audit = LordeFen.Core.Framework.BIBE.Audit;

    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options, which go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read of these expression-bodied properties builds a new data-access object, so no
        /// state carries over between calls.
        /// </summary>
        StoreLocationMasterDB StoreLocationDBObject => new StoreLocationMasterDB(strConnectionString);
        AuditDA AuditDBObject => new AuditDA(strConnectionString);
        CommonAudit _Common => new CommonAudit(strConnectionString);
        /// <summary>
        /// ScreenName and the three Allow flags are not bound, so they are set again on every
        /// request by the constructor.
        /// </summary>
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Bound properties also bind on POST. The Delete handler's redirect reads AuditId from
        /// here as posted by the form.
        /// </summary>
        [BindProperty]public long AuditId { get; set; }
        [BindProperty]public string Number { get; set; }
        [BindProperty]public List<SelectListItem> Functionality { get; set; }
        [BindProperty]public int FunctionalityId { get; set; }
        [BindProperty]public int? QuestionnaryId { get; set; }
        [BindProperty]public List<SelectListItem> Questionnaires { get; set; }
        [BindProperty]public int AuditTypeId { get; set; }
        [BindProperty]public List<SelectListItem> AuditType { get; set; }
        [BindProperty]public int AuditStatusId { get; set; }
        [BindProperty]public List<SelectListItem> AuditStatus { get; set; }
        /// <summary>
        /// Dates travel as "dd/MM/yyyy" text. GetAuditDetail formats them and SaveAuditDetail
        /// parses them back.
        /// </summary>
        [BindProperty]public string StartDate { get; set; }
        [BindProperty]public string EndDate { get; set; }
        [BindProperty]public string LeadEmployeeCode { get; set; }
        [BindProperty]public string LeadEmpName { get; set; }
        /// <summary>
        /// The save writes the employee ids, not the codes or names; the names are only for
        /// display.
        /// </summary>
        [BindProperty]public long? LeadEmployeeId { get; set; }
        [BindProperty]public string BackUpEmployeeCode { get; set; }
        [BindProperty]public string BackUpEmpName { get; set; }
        [BindProperty]public long? BackUpEmployeeId { get; set; }
        [BindProperty]public int? AuditReasonId { get; set; }
        [BindProperty]public List<SelectListItem> AuditReason { get; set; }
        [BindProperty]public string GuestAuditor { get; set; }
        [BindProperty]public string Remark { get; set; }
        [BindProperty]public bool IsObsolete { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and passed back on every redirect so the
        /// page keeps its navigation context.
        /// </summary>
        [BindProperty]public int? hdnNavId { get; set; }
        /// <summary>
        /// Has one entry per sublocation, with isCheck marking those linked to the audit. It is
        /// posted back and turned into location rows on save.
        /// </summary>
        [BindProperty]public List<GetSelectList> SubLocationList { get; set; }

        public IConfiguration Configuration { get; }

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        : base(httpContextAccessor, _strConnectionString)
        {
            // A failure anywhere in this block is only logged. The page still builds, with
            // whatever was set before the failing step.
            try
            {
                Configuration = configuration;
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BIScreenId.Audit, strConnectionString);
                // If this conversion throws, GetPermission below is skipped and all three Allow
                // flags stay false, so both POST handlers will deny.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        clConn clConnObj => new clConn(strConnectionString);
        public CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        /// <summary>
        /// Reads Update, Create and Delete rights for the BI audit task. OnPost checks AllowEdit
        /// and OnPostDelete checks AllowDelete.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.Audit, PermissionType.Update);
			AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.Audit, PermissionType.Create);
			AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.Audit, PermissionType.Delete);
        }
        /// <summary>
        /// Dropdowns load first, then the audit fields (which also fill Questionnaires), then the
        /// sublocation checks. If a step throws, the later steps are skipped and only the error
        /// message is set.
        /// </summary>
        public async Task OnGet(long auditid, string number)
        {
            try
            {
                await FillDropDowns();
                await GetAuditDetail(auditid, number);
                await GetAuditLocation(number);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }

        /// <summary>
        /// Only GET rebuilds these lists. POST handlers redirect rather than re-render, so they
        /// never need them.
        /// </summary>
        public async Task FillDropDowns()
        {
            Functionality = await _Common.FillFunctionality();
            AuditType = await _Common.FillAuditType();
            AuditStatus = await _Common.FillAuditStatus();
            AuditReason = await _Common.FillAuditReason();
        }

        /// <summary>
        /// A positive code from SaveAuditDetail goes to the Create page. Zero (date or reference
        /// check) or a negative database code returns to Update, with the message SaveAuditDetail
        /// already put in TempData.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {     
            try
            {
                long ReturnCode = 0;
                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "Permission denied";
                    return RedirectToPage("./Update", "",new {AuditId,Number,hdnNavId});
                }
            
                ReturnCode = await SaveAuditDetail();
     
                if (ReturnCode > 0)
                {
                    return RedirectToPage("./Create",new{hdnNavId});
                }
                        
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
            return RedirectToPage("./Update", "",new {AuditId,Number,hdnNavId});
        }

        /// <summary>
        /// Serves the AJAX call when the functionality dropdown changes. GetAuditDetail also calls
        /// it to fill Questionnaires for the stored functionality and ignores the returned JSON.
        /// </summary>
        public async Task<JsonResult> OnGetFunctionalityId(int funcId)
        {
            Questionnaires = await _Common.LoadQuestionnary(funcId);
            return new JsonResult(Questionnaires);   
        }
        
        /// <summary>
        /// The audit is fetched by id and number, scoped to the user's store location and
        /// organisation, and each field is copied onto the matching bound property.
        /// </summary>
        public async Task GetAuditDetail(long _AuditId, string AuditNumber)
        {
            AuditId = _AuditId;
            Audit auditData = await AuditDBObject.GetAudit(_AuditId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, AuditNumber);
            Number = AuditNumber;
            FunctionalityId = auditData.FunctionalityId;
            await OnGetFunctionalityId(auditData.FunctionalityId);
            QuestionnaryId = auditData.QuestionnairesId;
            AuditTypeId = auditData.AuditTypeId;
            AuditStatusId = auditData.AuditStatusId;
            // The "/" in the format is the current culture's date separator, e.g. 5 March 2024
            // becomes "05/03/2024" in a culture that uses "/".
            StartDate = auditData.StartDate.ToString("dd/MM/yyyy");
            EndDate = auditData.EndDate.ToString("dd/MM/yyyy");
            LeadEmployeeCode = auditData.LeadAuditorEmployeeCode;
            LeadEmployeeId = auditData.LeadAuditorEmployeeId;
            LeadEmpName = auditData.LeadEmployeeName;
            BackUpEmployeeCode = auditData.BackupAuditorEmployeeCode;
            BackUpEmployeeId = auditData.BackupAuditorEmployeeId;
            BackUpEmpName = auditData.BackupEmployeeName;
            AuditReasonId = auditData.AuditReasonId;
            GuestAuditor = auditData.GuestAuditor;
            Remark = auditData.Remark;
            IsObsolete = auditData.IsObsolete;
        }

        /// <summary>
        /// Every sublocation from FillSublocations appears in the list. Only those with a
        /// StoreLocationId in the audit's location rows are checked, e.g. sublocations 4, 7 and 9
        /// with audit rows for 7 give only 7 checked.
        /// </summary>
        public async Task GetAuditLocation(string AuditNumber)
        {
            List<Audit> auditList = new List<Audit>();
            List<StoreLocation> LocationData;
            auditList = await AuditDBObject.GetAuditStoreLocation(AuditNumber);
            LocationData = await _Common.FillSublocations();
            SubLocationList = LocationData.Select(m => new GetSelectList()
            {
                SubLocationName = m.Title,
                SubLocationId = m.StoreLocationId,
                isCheck = auditList.Any(cus => cus.StoreLocationId == m.StoreLocationId)
            }).ToList();
        }
        /// <summary>
        /// Returns 0 when a check fails before the write, otherwise the code from CreateAudit. The
        /// date check runs before the reference check, and both run before any database write.
        /// </summary>
        public async Task<long> SaveAuditDetail()
        {
            long StatusCode = 0;
            var Data = new Audit();
            Data.OrgId = SecuritySession.UserProfile.OrgId;
            Data.Id = AuditId;
            Data.Number = Number;
            Data.FunctionalityId = FunctionalityId;
            Data.AuditTypeId = AuditTypeId;
            Data.AuditStatusId = AuditStatusId;
            // The exact invariant parse is tried first, e.g. "05/03/2024" gives 5 March 2024.
            // Other text falls back to Convert.ToDateTime with the current culture, which throws
            // on unparseable input; OnPost catches that.
            Data.StartDate = DateTime.TryParseExact(StartDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedStart) ? parsedStart : Convert.ToDateTime(StartDate);
            Data.EndDate = DateTime.TryParseExact(EndDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedEnd) ? parsedEnd : Convert.ToDateTime(EndDate);
            // Only a start after the end is rejected, so equal start and end dates pass.
            if(Data.StartDate>Data.EndDate){
                TempData["ErrorMessage"] = "EndDate should be greater than StartDate";
                return 0;
            }
            Data.AuditReasonId = AuditReasonId;
            Data.LeadAuditorEmployeeId = LeadEmployeeId;
            Data.BackupAuditorEmployeeId = BackUpEmployeeId;
            Data.GuestAuditor = GuestAuditor;
            Data.Remark = Remark;
            Data.QuestionnairesId = QuestionnaryId;
            Data.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            Data.CreatedUserId = SecuritySession.UserProfile.UserId;
            Data.IsObsolete = IsObsolete;

            // The reference check runs only when the audit is being set obsolete; an active audit
            // is saved without it.
            if(IsObsolete){
				if(await commonFunction.IsReferedInTransaction(AuditId, TableEnum.sBi_tAudit, true))
				{
					TempData["ErrorMessage"] = "Record referred cannot be InActive";
					// StatusCode is still 0 here, so OnPost returns to the Update page.
					return StatusCode;
				}
			}

            // Unchecked sublocations are included with IsChecked false, so the data layer receives
            // the full checked and unchecked state, not just the additions.
            var checkedLocations = SubLocationList
                .Select(m => new Audit()
                {
                    StoreLocationId = m.SubLocationId,
                    IsChecked = m.isCheck
                })
                        .ToList();

            // CreateAudit receives the existing Id and Number. A positive result is success, -300
            // gives the prefix message, and any other value gives the generic error.
            StatusCode = await AuditDBObject.CreateAudit(Data, checkedLocations);
            if (StatusCode > 0)
            {
                TempData["Message"] = "Updated Successfully";
                // The activity log is written only after a positive save, with the audit id as
                // text.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.BI.Audit, "Save", 0,AuditId.ToString(), 3, 2023);
            }
            else if (StatusCode == -300)
            {
                TempData["ErrorMessage"] = "Please set the Prefix";
            }
            else
            {
                TempData["ErrorMessage"] = "Error while saving";
            }

            return StatusCode;
        }
        /// <summary>
        /// Deletion takes the id as a string from the form. It checks for references, deletes the
        /// audit row, then clears the audit's location rows only if the delete returned 1.
        /// </summary>
        public async Task<ActionResult> OnPostDelete(string Id,string _Number, int hdnNavId)
        {
            try
            {
                long ReturnCode = 0;
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Permission denied";
                    return RedirectToPage("./Update", "",new{AuditId,Number = _Number,hdnNavId});
                }
                // Non-numeric Id text throws here. The catch then sets the generic error and the
                // method returns to Update.
                long id = Convert.ToInt64(Id);
                DeleteHelper DeleteHelperObject = new DeleteHelper(strConnectionString);
                // If the record is referenced, nothing is deleted and ReturnCode stays 0, which
                // the switch maps to the "cannot be Deleted" message.
                if (!(await DeleteHelperObject.IsReffered(SecuritySession.UserProfile.OrgId,Id)))
                {
                    DeleteInfo deleteInfo = await DeleteHelperObject.DeleteRecord(SecuritySession.UserProfile.OrgId, id, "sBi.tAudit");
                    ReturnCode = deleteInfo.StatusId;
                    if (ReturnCode == 1)
                    {
                        // Passes the audit id, the user's store location and IsChecked false to
                        // DeleteAuditLocation. The returned count is not inspected.
                        var deleteFile = new Audit();
                        deleteFile.Id = id;
                        deleteFile.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        deleteFile.IsChecked = false;
                        int deleteFile1 = await AuditDBObject.DeleteAuditLocation(deleteFile);
                    }
                }
                // -101 and 0 share one message. Only 1 logs the activity and goes to Create. Any
                // other code sets no message and falls through to the Update redirect.
                switch (ReturnCode)
                {
                    case -101:
                        TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                        break;
                    case 0:
                        TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                        break;
                    case 1:
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.BI.Audit, "Delete", 0,Id.ToString(), 3, 2023);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", "", new { hdnNavId });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./Update", "",new{AuditId,Number = _Number,hdnNavId});
        }

        /// <summary>
        /// Serves the AJAX lookup of an employee by code. The name, mobile and DOB filters are
        /// empty strings, and the numeric ones are "0" apart from the user's location, organisation
        /// and store location. The first row comes back as JSON, or null if there is no match or an
        /// exception occurs.
        /// </summary>
        public async Task<JsonResult> OnGetChangeCode(string Code)
        {
            try
            {                              
                GetEmployee data = (await clConnObj.ExecuteSQLAsync<GetEmployee>("[sCommon].[pEmployeeSearchGet]", CommandType.StoredProcedure,
                                      clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, Code),
                                      clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, string.Empty),
                                      clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, string.Empty),
                                      clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, string.Empty),
                                      clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, string.Empty),
                                      clConnObj.GetSqlParam("@rDOB", SqlDbType.DateTime, string.Empty),
                                      clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                                      clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, "0"),
                                      clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, "0"),
                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                      clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                      clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int,"0")
                                  )).FirstOrDefault();
                return new JsonResult(data);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }          
        }
        /// <summary>
        /// Is one row of the sublocation checklist; the lower-case isCheck name is the field name
        /// the posted form binds to.
        /// </summary>
        public class GetSelectList
        {
            public int SubLocationId { get; set; }
            public string? SubLocationName { get; set; }
            public bool isCheck { get; set; }
        }
        /// <summary>
        /// Takes the id and name from the first row of the employee search result.
        /// </summary>
        public class GetEmployee
        {
            public long EmployeeId { get; set; }
            public string? EmployeeName { get; set; }
        }           
    }

   
}
