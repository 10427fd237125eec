/*
 * Backs the page that lists and edits an employee's previous employment. GET decodes the employee
 * id, loads the employee's code and name, and fills FamilyList from the database or from the
 * session list under "CompanyDetailList". Add, edit and unsaved-row deletes change only that
 * session list and redirect with flag=1, so the next GET shows the pending list instead of
 * reloading it. A plain POST sends the whole list to the database through SaveCompany. Deletes of
 * saved rows go straight to the database. Each handler starts from the session copy, so the order
 * is load, then add or edit, then save.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Hrm.Employee.FamilyDetails;
using Serilog;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Framework;
using LordeFenMaster = LordeFen.Core.Business.Hrm.EmployeeBE;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.History
{
    /// <summary>
    /// One row of the employment history list as kept in session and bound to the form; companyId
    /// holds the database Id of a saved row and is 0 for a row added in the page but not yet saved.
    /// </summary>
    public class GetCompanyList
    {
        public long companyId { get; set; }
        public long EmployeeId { get; set; }
        public string CompanyName { get; set; }
        public string NatureOfWork { get; set; }
        public string ExposureHistory { get; set; }
        public string Duration { get; set; }
        /// <summary>
        /// Page-local number for unsaved rows, handed out in OnPostAdd; rows loaded from the
        /// database keep the default 0.
        /// </summary>
        public int TempId { get; set; }
    }

    public class IndexModel : MasterPageModel
    {
        #region Constructor
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read builds a new EmployeeDetailsDB, so every call below works on its own instance
        /// made from the current connection strings.
        /// </summary>
        public EmployeeDetailsDB DBObject
        {
            get
            {
                return new EmployeeDetailsDB(strConnectionString);
            }
        }

        /// <summary>
        /// Controller Constructor
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection strings used here come from getconnectionstring over configuration;
            // the injected options are passed only to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((long)BaseFrameworkBE.HRScreenId.EmployeeManagement.EmployeeGeneral, strConnectionString);
            GetPermission();
        }
        #endregion End Of Constructor

        #region Properties
        /// <summary>
        /// Gets or sets Screen Name.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// Gets or sets Screen Permission to Edit.
        /// </summary>
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Gets or sets Screen Permission to Delete.
        /// </summary>
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Gets or sets Screen Permission to Create.
        /// </summary>
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Gets or sets Screen Permission to Read.
        /// </summary>
        public bool AllowRead { get; set; }
        [BindProperty]
        public string CodeT { get; set; }

        /// <summary>
        /// Together with hmEmployeeId this holds the decoded employee id; GET sets both, and the
        /// post handlers copy hmEmployeeId back into this one before they use it.
        /// </summary>
        [BindProperty]
        public long hfEmployeeId { get; set; }

        [BindProperty]
        public long hmEmployeeId { get; set; }

        /// <summary>
        /// Database Id of the row being edited or deleted; 0 means the posted entry is new or
        /// exists only in the session list.
        /// </summary>
        [BindProperty]
        public long EmployeeFamilyId { get; set; }

        /// <summary>
        /// TempId of the unsaved row being edited or deleted; OnPostAdd also uses it to carry the
        /// next free TempId.
        /// </summary>
        [BindProperty]
        public int TempoId { get; set; }

        [BindProperty]
        public string NameT { get; set; }

        [BindProperty]
        public string CompanyName { get; set; }

        [BindProperty]
        public string NatureOfWork { get; set; }

        [BindProperty]
        public string ExposureHistory { get; set; }
        [BindProperty]
        public string Duration { get; set; }

        [BindProperty]
        public List<GetCompanyList> FamilyList { get; set; }

        /// <summary>
        /// The still-encoded id exactly as received in the query string, kept for building links in
        /// the view.
        /// </summary>
        public string EncodehfEmployeeId { get; set; }
        #endregion End Of Properties
        [BindProperty]
        public bool IsHierarchyVisible { get; set; }

        #region Functions
        /// <summary>
        /// Create, Update and Delete are checked against the general employee task, while Read is
        /// checked against the employment history task. The constructor calls this, so the flags
        /// are set before any handler runs.
        /// </summary>
        private void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((long)BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeGeneral, PermissionType.Create);
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed((long)BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeGeneral, PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed((long)BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeGeneral, PermissionType.Delete);
            this.AllowRead = SecurityHelper.IsTaskPermissionAllowed((long)BaseFrameworkBE.TaskId.EmployeeManagement.EmploymentHistory, PermissionType.Read);
            // A null setting gives false here, so the hierarchy stays hidden unless the setting
            // reads true.
            var IsHierarchyVisisble = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Employee.ManageHierarchyVisible"));
            if (IsHierarchyVisisble==true)
            {
                IsHierarchyVisible = true;
            }
            else
            {
                IsHierarchyVisible = false;
            }
        }
        #endregion End of Functions

        /// <summary>
        /// Event fires on page load.
        /// </summary>
        /// <returns></returns>
        public async Task OnGet(string empid, int? flag)
        {
            EncodehfEmployeeId = empid;
            // Convert.ToInt64 throws if the decoded text is not a whole number, so a malformed
            // empid stops the page before anything loads.
            this.hfEmployeeId = Convert.ToInt64(LordeFen.Core.Common.Common.Decode(empid));
            this.hmEmployeeId = Convert.ToInt64(LordeFen.Core.Common.Common.Decode(empid));
            await GetEmployeeDetailDataList();

            // The pending session list is reused only when the request comes from one of this
            // page's redirects (flag=1) and that list has at least one row. An empty or missing
            // list falls back to the database.
            if (flag==1
                && FamilyDetails.SessionExtensions.GetComplexData<List<GetCompanyList>>(HttpContext.Session, "CompanyDetailList")!=null
                && FamilyDetails.SessionExtensions.GetComplexData<List<GetCompanyList>>(HttpContext.Session,
                   "CompanyDetailList").Count > 0)
            {
                FamilyList = FamilyDetails.SessionExtensions.GetComplexData<List<GetCompanyList>>(HttpContext.Session,
                    "CompanyDetailList");
            }
            else
            {
                this.FamilyList = await GetCompanyDetailDataList();
            }
            // Whichever list was chosen is written back to session, so the add, save and delete
            // handlers that follow start from what this GET showed.
            FamilyDetails.SessionExtensions.SetComplexData(HttpContext.Session, "CompanyDetailList",this.FamilyList);
        }

        private async Task GetEmployeeDetailDataList()
        {
            if (this.hfEmployeeId > 0)
            {

                LordeFenMaster.EmployeeDetails EmpDetailsMasterBE;
                // When the session marks an "EmployeeSearchAll" search, the lookup passes 0 for
                // the location instead of the user's LocationId. Any other value, or none, uses
                // the user's location.
                if(HttpContext.Session.GetString("SearchAll")!=null)
                {
                    if(HttpContext.Session.GetString("SearchAll")== "EmployeeSearchAll")
                    {
                        EmpDetailsMasterBE = await DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, this.hfEmployeeId, string.Empty, 0);
                    }
                    else
                    {
                        EmpDetailsMasterBE = await DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, this.hfEmployeeId, string.Empty, SecuritySession.UserProfile.LocationId);
                    }
                    
                }  
                else{
                    EmpDetailsMasterBE = await DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, this.hfEmployeeId, string.Empty, SecuritySession.UserProfile.LocationId);
                }
                
                this.CodeT = EmpDetailsMasterBE.Code;
                // A null part is joined as an empty string, so a missing middle name gives two
                // spaces, as in "Ann" + " " + null + " " + "Lee" giving "Ann  Lee".
                this.NameT = EmpDetailsMasterBE.FirstName + " " + EmpDetailsMasterBE.MiddleName + " " + EmpDetailsMasterBE.LastName;
            }
        }
        //Employee Employment History

        private async Task<List<GetCompanyList>> GetCompanyDetailDataList()
        {
            // Starts empty, so a missing employee id, an empty result or a caught exception all
            // return an empty list rather than null.
            List<GetCompanyList> GetCompanyList = new List<GetCompanyList>();
            try
            {
                if (this.hfEmployeeId > 0)
                {
                    List<LordeFenMaster.EmploymentHistory> FamilyEmployeeDetailBE = await DBObject.GetEmploymentHistoryDetailsDataList(SecuritySession.UserProfile.OrgId, this.hfEmployeeId);
                    if (FamilyEmployeeDetailBE != null && FamilyEmployeeDetailBE.Count > 0)
                    {
                        // Database rows are mapped with their Id in companyId and TempId left at
                        // 0, which keeps them apart from rows added in the page.
                        GetCompanyList = FamilyEmployeeDetailBE.Select(m => new GetCompanyList
                        {
                            CompanyName = m.CompanyName,
                            Duration = m.Duration,
                            ExposureHistory = m.ExposureHistory,
                            NatureOfWork = m.NatureOfWork,
                            companyId = m.Id,
                            EmployeeId = m.EmployeeId

                        }).ToList();
                    }
                }
            }
            catch (Exception EX)
            {
                // The failure is only logged; callers get the empty list and show no error.
                Log.Error(EX, EX.Message);
            }
            return GetCompanyList;
        }

        public async Task<ActionResult> OnPost()
        {
            // If the session list is gone, FamilyList keeps whatever the form posted, and that is
            // what gets saved.
            if(FamilyDetails.SessionExtensions.GetComplexData<List<GetCompanyList>>(HttpContext.Session,"CompanyDetailList") !=null)
            {
                this.FamilyList = FamilyDetails.SessionExtensions.GetComplexData<List<GetCompanyList>>(HttpContext.Session,
                 "CompanyDetailList");
            }
            await  SaveCompany();
            // The redirect has no flag, so the next GET reloads the list from the database.
            return RedirectToPage("./Index", "", new { empid = LordeFen.Core.Common.Common.Encode(this.hfEmployeeId.ToString()) });
        }

        public async Task<ActionResult> OnPostAdd()
        {
            try
            {
                var data = FamilyDetails.SessionExtensions.GetComplexData<List<GetCompanyList>>(HttpContext.Session,
                 "CompanyDetailList");
                // Edits and appends need the session list; without it the posted entry is added
                // straight to the bound FamilyList.
                if (data !=null)
                {
                    // A non-zero database Id or a positive TempId means the posted entry already
                    // exists in the list and is updated in place. Otherwise it is appended as a
                    // new unsaved row.
                    if (this.EmployeeFamilyId != 0 || TempoId >0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                            SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                            (long)BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeGeneral, "Employeement Add",0,"",
                            (long)CommonBE.LogModule.Occuhealth,2023);
                        for (int i = 0; i < data.Count; i++)
                        {
                            // Because && binds tighter than ||, a row matches when its positive
                            // companyId equals EmployeeFamilyId, or when TempoId is positive and
                            // equals the row's TempId.
                            if (data[i].companyId == this.EmployeeFamilyId && data[i].companyId > 0 || (TempoId > 0 && data[i].TempId == TempoId))
                            {
                                data[i].CompanyName = this.CompanyName;
                                data[i].Duration = this.Duration;
                                data[i].NatureOfWork = this.NatureOfWork;
                                data[i].ExposureHistory = this.ExposureHistory;
                                data[i].EmployeeId = hmEmployeeId;
                                data[i].companyId = this.EmployeeFamilyId;
                                // Clearing TempoId stops later rows from matching on TempId, so at
                                // most the first row with that TempId is updated in the rest of
                                // the loop.
                                TempoId = 0;
                            }
                        }

                    }
                    else
                    {
                        var _dataobj = new GetCompanyList();
                        _dataobj.CompanyName = this.CompanyName;
                        _dataobj.Duration = this.Duration;
                        _dataobj.NatureOfWork = this.NatureOfWork;
                        _dataobj.ExposureHistory = this.ExposureHistory;
                        _dataobj.EmployeeId = hmEmployeeId;
                        _dataobj.companyId = this.EmployeeFamilyId;
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                            SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                            (long)BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeGeneral, "Employeement Update",0,"",
                            (long)CommonBE.LogModule.Occuhealth,2023);
                        if (data != null && data.Count > 0)
                        {
                            // Picks the row with the highest TempId and gives the new row one
                            // more. For example, TempIds 0, 0 and 3 give 4; a list of only
                            // database rows (all 0) gives 1.
                            var employee = data.Aggregate((art1, art2) => art1.TempId > art2.TempId ? art1 : art2);
                            this.TempoId = employee.TempId + 1;
                        }
                        else
                        {
                            // This branch is reached only with an empty list, so the first new row
                            // always gets TempId 1.
                            this.TempoId = data.Count + 1;
                        }
                        _dataobj.TempId = this.TempoId;
                        data.Add(_dataobj);
                    }
                    this.FamilyList = data;
                }
                else
                {
                    // With no session list the new row gets no TempId and stays at 0.
                    GetCompanyList _dataobj = new GetCompanyList();
                    _dataobj.CompanyName = this.CompanyName;
                    _dataobj.Duration = this.Duration;
                    _dataobj.NatureOfWork = this.NatureOfWork;
                    _dataobj.ExposureHistory = this.ExposureHistory;
                    _dataobj.EmployeeId = hmEmployeeId;
                    _dataobj.companyId = this.EmployeeFamilyId;
                    this.FamilyList.Add(_dataobj);
                }
                // hfEmployeeId is copied back from the posted hmEmployeeId before the list is
                // stored, so the redirect below goes to the same employee.
                this.hfEmployeeId = this.hmEmployeeId;
                FamilyDetails.SessionExtensions.SetComplexData(HttpContext.Session, "CompanyDetailList", this.FamilyList);
            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }
            // flag=1 tells the next GET to show the session list, which holds the unsaved change.
            return RedirectToPage("./Index", "", new { empid = LordeFen.Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });
        }
        //SAveee here
        public async Task SaveCompany()
        {
            try
            {
                // An empty or missing list, or no employee id, saves nothing and only sets an
                // error message.
                if (this.FamilyList != null && this.FamilyList.Count > 0)
                {
                    if (this.hfEmployeeId > 0)
                    {

                        LordeFenMaster.EmploymentHistory EmployeeHistoryDetailBE = new LordeFenMaster.EmploymentHistory();
                        // Every row is sent in one call. Saved rows carry their database Id and
                        // new rows carry 0 as Id, and each row is stamped with the current user as
                        // creator.
                        List<LordeFenMaster.EmploymentHistory> employeeHistories = this.FamilyList.Select(m => new LordeFenMaster.EmploymentHistory
                        {
                            CompanyName = m.CompanyName,
                            Duration = m.Duration,
                            NatureOfWork = m.NatureOfWork,
                            ExposureHistory = m.ExposureHistory,
                            EmployeeId = m.EmployeeId,
                            Id = m.companyId,
                            CreatedUserId = SecuritySession.UserProfile.UserId
                        }).ToList();

                        long lngFamilyDetailId = 0;
                        // Any result above 0 counts as success; 0 or less reports an update error.
                        lngFamilyDetailId = await this.DBObject.CreateEmploymentHistoryDetails(SecuritySession.UserProfile.OrgId, this.hfEmployeeId, employeeHistories);

                        // The pending list is dropped whatever the result, so after a failed save
                        // the next GET reloads from the database and unsaved rows are lost.
                        HttpContext.Session.Remove("CompanyDetailList");
                        if (lngFamilyDetailId > 0)
                        {
                            // On success the list is reread from the database so that new rows now
                            // carry their database Ids and TempIds reset to 0.
                            this.FamilyList = await this.GetCompanyDetailDataList();
                            FamilyDetails.SessionExtensions.SetComplexData(HttpContext.Session, "CompanyDetailList", this.FamilyList);
                            TempData["Message"] = "Saved SuccessFully";
                            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                                (long)BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeGeneral, "Employeement Save",0,"",
                                (long)CommonBE.LogModule.Occuhealth,2023);
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error In Updating Employee Master Information.";
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "No Record For Save";
                       
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No record found";
                }

            }
            catch (Exception EX)
            {
                // Any exception during mapping, saving or reloading is shown as an update error
                // and logged.
                TempData["ErrorMessage"] = "Error In Updating Employee Master Information.";
                Log.Error(EX, EX.Message);
            }
            return;
        }

        public async Task<ActionResult> OnPostDelete(long familyemp)
        {
            try
            {
                // As in OnPostAdd, the employee id is taken from the posted hmEmployeeId, which
                // every redirect below encodes.
                this.hfEmployeeId = this.hmEmployeeId;
                this.EmployeeFamilyId = familyemp;
                if (FamilyDetails.SessionExtensions.GetComplexData<List<GetCompanyList>>(HttpContext.Session, "CompanyDetailList") != null)
                {
                    this.FamilyList = FamilyDetails.SessionExtensions.GetComplexData<List<GetCompanyList>>(HttpContext.Session,
             "CompanyDetailList");
                }
                if (this.EmployeeFamilyId > 0)
                {
                    // Only deletes of saved rows check AllowDelete; rows that exist only in the
                    // session list can be removed without it.
                    if (!this.AllowDelete)
                    {
                        TempData["ErrorMessage"] = "You do not have permission to delete";
                        return RedirectToPage("./Index", "", new { empid = LordeFen.Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });
                    }
                    //master table data delete
                    int intRisult = await this.DBObject.EmployeePreviousEmploymentRemove(this.EmployeeFamilyId, SecuritySession.UserProfile.OrgId);

                    // The database delete returns a status code: 1 means removed, -101 means
                    // failure and -1 means the row is referenced elsewhere. Only on 1 is the
                    // matching row also taken out of the session list. Any other code falls
                    // through with no message.
                    if (intRisult == 1)
                    {
                        if (this.FamilyList != null && this.FamilyList.Count > 0 && this.FamilyList.Any(e => e.companyId == this.EmployeeFamilyId))
                        {
                            this.FamilyList.Remove(this.FamilyList.AsEnumerable().FirstOrDefault(e => e.companyId == this.EmployeeFamilyId));
                            FamilyDetails.SessionExtensions.SetComplexData(HttpContext.Session, "CompanyDetailList", this.FamilyList);
                        }
                    }
                    if (intRisult == -101)
                    {
                        TempData["ErrorMessage"] = "Error in Deletion";
                        return RedirectToPage("./Index", "", new { empid = LordeFen.Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });

                    }
                    else if (intRisult == 1)
                    {
                        TempData["Message"] = "Deleted Successfully";
                        if (!(string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId)))
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                        SecuritySession.UserProfile.UserId,
                                                        SecuritySession.UserProfile.SessionId,
                                                        (long)BaseFrameworkBE.TaskId.Appointment.AppointmentScheduling, "Delete", 0, this.CompanyName,
                                                        (long)CommonBE.LogModule.Occuhealth, 2023);

                    }
                    else if (intRisult == -1)
                    {
                        TempData["ErrorMessage"] = "Referred record cannot be deleted";
                        return RedirectToPage("./Index", "", new { empid = LordeFen.Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });
                    }

                }
                else if (familyemp <= 0 && this.FamilyList != null && this.FamilyList.Count > 0 && this.FamilyList.Any(e => e.TempId == this.TempoId))
                {
                    // A familyemp of 0 or less points at an unsaved row, found by the posted
                    // TempoId. Only the first row with that TempId is removed, and only from the
                    // session list.
                    var dele = this.FamilyList.AsEnumerable().FirstOrDefault(e => e.TempId == this.TempoId);
                    this.FamilyList.Remove(dele);
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                        SecuritySession.UserProfile.UserId,
                                                        SecuritySession.UserProfile.SessionId,
                                                        (long)BaseFrameworkBE.TaskId.Appointment.AppointmentScheduling, "Delete", 0, this.CompanyName,
                                                        (long)CommonBE.LogModule.Occuhealth, 2023);
                    }

                    FamilyDetails.SessionExtensions.SetComplexData(HttpContext.Session, "CompanyDetailList", this.FamilyList);
                    TempData["Message"] = "Deleted Successfully";
                }
                else
                {
                    // Reached when a non-positive familyemp matches no row by TempId, or the
                    // session list is missing or empty.
                    TempData["ErrorMessage"] = "Error in Deletion";
                }


            }
            catch (Exception EX)
            {
                // Exceptions from the session read, the database delete or the audit log all end
                // here, are logged, and still redirect back with flag=1.
                TempData["ErrorMessage"] = "Error in loading";
                Log.Error(EX, EX.Message);
            }
            // Success and the unmatched cases return to the pending session list through flag=1,
            // the same as the early error exits.
            return RedirectToPage("./Index", "", new { empid = LordeFen.Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });
        }



    }
}
