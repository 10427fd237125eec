/*
 * Razor Page model for the Prevent Occurrence step of an initial incident report. OnGet finds the
 * saved record for the incident held in the incident-log session and loads its master row and
 * three detail lists: preventive measures, team and responsible parties. It also loads the
 * company, department and status dropdowns. The other handlers are AJAX endpoints that save or
 * delete the record, list documents, and remove or fetch document files on local disk, a
 * configured path or Azure blob storage. Create, edit and delete permissions are worked out once
 * in the constructor and gate the save and delete handlers.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Hosting;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.PreventOccurrence
{
    /// <summary>
    /// Page model for one request; its bound properties carry the record id and detail lists
    /// between the view and the handlers.
    /// </summary>
    public class IndexModel : PageModel
    {
        /// <summary>
        /// Used only to build a CommonController inside OnGetDocumentDelete.
        /// </summary>
        public readonly IHttpContextAccessor _httpContextAccessor;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Read from "appSettings:StorageConnection" in the constructor and parsed by
        /// OnGetAzureFile as an Azure storage account connection string.
        /// </summary>
        public string StorageConnection { get; }
        /// <summary>
        /// Set once in the constructor from user configuration. Handlers compare it against "Local
        /// Drive", "Different Drive" and "Azure", and treat null the same as "Local Drive".
        /// </summary>
        public string UploadConfiguration { get; private set; }

        [BindProperty]
        public int IncidentId { get; set; }

        [BindProperty]
        public int hdnAccessTypeId { get; set; }

        [BindProperty]
        public string IncidentNo { get; set; }

        /// <summary>
        /// Id of the prevent occurrence record. In the save and delete handlers, zero means a new
        /// record and a positive value means an existing one.
        /// </summary>
        [BindProperty]
        public int HiddenId { get; set; }

        [BindProperty]
        public int PreventiveMeasuresId { get; set; }

        [BindProperty]
        public string FeasibleHorizontalDeployment { get; set; }

        /// <summary>
        /// Form number taken from the formno query value in OnGet; a missing value becomes 0.
        /// </summary>
        [BindProperty]
        public int IdForm { get; set; }
        /// <summary>
        /// Form id posted with a save; the value 4 makes OnPostSaveDetails skip the database save.
        /// </summary>
        [BindProperty]
        public int DocumentFormId { get; set; }

        [BindProperty]
        public long EmployeeId { get; set; }

        [BindProperty]
        public string EmployeeCode { get; set; }

        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public int EmployeeDepartmentId { get; set; }
        [BindProperty]
        public string EmployeeDepartmentName { get; set; }

        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentList { get; set; }

        [BindProperty]
        public int CompanyId { get; set; }

        [BindProperty]
        public List<SelectListItem> CompanyList { get; set; }

        [BindProperty]
        public int StatusId { get; set; }

        [BindProperty]
        public List<SelectListItem> StatusList { get; set; }

        [BindProperty]
        public DateTime TargetDate { get; set; }

        public IWebHostEnvironment Environment { get; private set; }

        [BindProperty]
        public List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence> PreventOccurrences { get; set; }

        [BindProperty]
        public List<PreventiveMeasures> PreventiveMeasuresList { get; set; }

        [BindProperty]
        public List<PreventOccurrenceTeam> PreventOccurrenceTeamList { get; set; }

        [BindProperty]
        public List<PreventOccurrenceResponsible> PreventOccurrenceResponsibleList { get; set; }

        public IOptions<LordeFen.Core.ConnectionStrings> strConnectionString { get; }

        public IConfiguration Configuration { get; }

        /// <summary>
        /// Each read builds a new PreventOccurrenceDB, so no data-access instance is shared between
        /// calls. _PreventOccurrenceDB below builds the same type and the handlers use both.
        /// </summary>
        private PreventOccurrenceDB _preventOccurrenceDB
        {
            get
            {
                return new PreventOccurrenceDB(strConnectionString);
            }
        }

        private CommonPreventOccurrence _commonPreventOccurrence
        {
            get
            {
                return new CommonPreventOccurrence(strConnectionString);
            }
        }

        /// <summary>
        /// strConnectionString must be assigned before GetPermission runs, because the
        /// InitialIncidentLog property builds its database object from it. Because GetPermission is
        /// called here, the three Allow flags are fixed for the whole request.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
        {
            ScreenName = "Prevent Occurrence";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
            Environment = _environment;
            _httpContextAccessor = httpContextAccessor;
            StorageConnection = configuration["appSettings:StorageConnection"];
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            GetPermission();
        }

        /// <summary>
        /// Incident-log data access, used for permission lookups and the check that an incident-log
        /// session is active.
        /// </summary>
        private InitialIncidentLogDB InitialIncidentLog
        {
            get
            {
                return new InitialIncidentLogDB(strConnectionString);
            }
        }

        /// <summary>
        /// Builds a CommonFunction from the connection options and configuration on every read;
        /// used for the company and department dropdowns.
        /// </summary>
        private CommonFunction _commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        /// <summary>
        /// Builds a new PreventOccurrenceDB on each read, the same as _preventOccurrenceDB above.
        /// </summary>
        private PreventOccurrenceDB _PreventOccurrenceDB
        {
            get
            {
                return new PreventOccurrenceDB(strConnectionString);
            }
        }
        /// <summary>
        /// To Get containment action db
        /// </summary>
        private ContainmentActionDB _containmentActionDB
        {
            get
            {
                return new ContainmentActionDB(strConnectionString);
            }
        }
        /// <summary>
        /// Makes three lookups for the Prevent Occurrence discipline using the access type stored
        /// in the incident-log session; only the permission type differs between them (create,
        /// update, delete).
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = InitialIncidentLog.GetDesciplinePermission((InitialIncidentLogEnums.Disciplines)(Sessions.PreventOccurrence), (LordeFen.Core.Framework.BaseFrameworkBE.PermissionType)(Sessions.Create), LordeFen.SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType);
            AllowEdit = InitialIncidentLog.GetDesciplinePermission((InitialIncidentLogEnums.Disciplines)(Sessions.PreventOccurrence), (LordeFen.Core.Framework.BaseFrameworkBE.PermissionType)(Sessions.Update), LordeFen.SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission((InitialIncidentLogEnums.Disciplines)(Sessions.PreventOccurrence), (LordeFen.Core.Framework.BaseFrameworkBE.PermissionType)(Sessions.Delete), LordeFen.SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType);
        }
        /// <summary>
        /// Returns the organisation id as a string, or "0" when no user profile is in session.
        /// </summary>
        public JsonResult OnGetOrgId()
        {
            string sOrgId = "0";
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                sOrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
            }
            return new JsonResult(sOrgId);
        }
        /// <summary>
        /// Builds a new clConn from the connection options on every read.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Decodes the route Id and requires an active incident-log session. It then finds the
        /// incident's record, or redirects to Create if none exists. Next it loads the master and
        /// detail data for that record. Lists and dropdowns are filled on every path that reaches
        /// Page().
        /// </summary>
        public async Task<IActionResult> OnGet(string Id, int? formno)
        {
            try
            {
                int? OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                // Convert.ToInt32 on a null int? yields 0, so a missing formno gives IdForm = 0.
                IdForm = Convert.ToInt32(formno);

                Id = LordeFen.Core.Common.Common.Decode(Id);
               
                 // Without an active incident-log session there is no incident to work on, so the
                 // user goes back to the incident log list.
                 if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                 {
                     return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                 }
                 IncidentId = LordeFen.SessionHelper.InitialIncidentLogSession.IncidentLog_Id;
                LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence preventOccurrence = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence();
                // On a GET, HiddenId has not been bound yet and is still 0. The list lookup
                // therefore filters by IncidentId only.
                preventOccurrence.Id = HiddenId;
                preventOccurrence.IncidentId = IncidentId;
                PreventOccurrences = await _preventOccurrenceDB.PreventOccurrenceGetAllList(preventOccurrence, OrgId);
                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    int id = 0;
                    HiddenId = Convert.ToInt32(Id);
                    if (PreventOccurrences != null)
                    {
                        if (PreventOccurrences.Count > 0)
                        {
                            // Takes the first record in the list whose IncidentId matches the
                            // session incident.
                            id = PreventOccurrences.AsEnumerable().FirstOrDefault(e => e.IncidentId == IncidentId).Id;
                        }
                    }
                    // No saved record for this incident yet, so the user is sent to the Create
                    // page instead.
                    if (id < 1)
                    {                        
                        return RedirectToPage("./Create");

                    }
                    HiddenId = id;

                    CommonIncidentTeamFormation Common = new CommonIncidentTeamFormation(strConnectionString);
                    IncidentNo = await Common.LoadIncidentNo(IncidentId, OrgId);

                    preventOccurrence.Id = HiddenId;
                    // The returned DataSet is read by table position: 0 is the master row, 1 the
                    // preventive measures, 2 the team, 3 the responsible parties.
                    DataSet ds = await _PreventOccurrenceDB.PreventOccurrenceMasterDetailGet(preventOccurrence, OrgId);
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            DataTable dtMaster = ds.Tables[0];
                            if (dtMaster.Rows.Count > 0)
                            {                               
                                // Only the first master row is used.
                                FeasibleHorizontalDeployment = dtMaster.Rows[0]["FeasibleHorizontalDeployment"].ToString();
                            }
                            DataTable dtPreventiveMeasures = ds.Tables[1];
                            DataTable dtTeamList = ds.Tables[2];
                            DataTable dtResponsibleList = ds.Tables[3];                            

                            // Each detail list is assigned to the page property only when its
                            // table has rows; otherwise it stays null until the defaults after the
                            // try block.
                            if (dtPreventiveMeasures.Rows.Count > 0)
                            {
                                if (preventOccurrence.lPreventiveMeasuresList == null)
                                {
                                    preventOccurrence.lPreventiveMeasuresList = new List<PreventiveMeasures>();
                                }
                                foreach (DataRow row in dtPreventiveMeasures.Rows)
                                {
                                    PreventiveMeasures PreventiveMeasures = new PreventiveMeasures();

                                    // row.Field<T> needs the column type to match T exactly. For
                                    // example, StatusId below is read as short and the employee
                                    // ids as long, so a type change in the query output will throw
                                    // here.
                                    PreventiveMeasures.Id = row.Field<int>("Id");                                    
                                    PreventiveMeasures.DoctorStandardised = row.Field<string>("DoctorStandardised");
                                    PreventiveMeasures.DoctorName = row.Field<string>("DoctorName");
                                    PreventiveMeasures.DoctorNo = row.Field<string>("DoctorNo");
                                    PreventiveMeasures.Version = row.Field<string>("Version");
                                    PreventiveMeasures.Date = row.Field<DateTime>("Date");                                    
                                    PreventiveMeasures.Remarks = row.Field<string>("Remarks");
                                    PreventiveMeasures.OrderIndex = row.Field<int>("OrderIndex");                                    

                                    preventOccurrence.lPreventiveMeasuresList.Add(PreventiveMeasures);
                                }
                                PreventiveMeasuresList = preventOccurrence.lPreventiveMeasuresList;
                            }

                            if (dtTeamList.Rows.Count > 0)
                            {
                                if (preventOccurrence.lPreventOccurrenceTeamList == null)
                                {
                                    preventOccurrence.lPreventOccurrenceTeamList = new List<PreventOccurrenceTeam>();
                                }
                                foreach (DataRow row in dtTeamList.Rows)
                                {
                                    PreventOccurrenceTeam PreventOccurrenceTeam = new PreventOccurrenceTeam();

                                    PreventOccurrenceTeam.Id = row.Field<int>("Id");
                                    PreventOccurrenceTeam.OtherEmployeeName = row.Field<string>("OtherEmployeeName");
                                    PreventOccurrenceTeam.TrainedEmployeeId = row.Field<long>("TrainedEmployeeId");
                                    PreventOccurrenceTeam.OrderIndex= row.Field<int>("OrderIndex");                                    
                                    PreventOccurrenceTeam.TrainedEmployeeCode = row.Field<string>("TrainedEmployeeCode");
                                    PreventOccurrenceTeam.TrainedEmployeeName = row.Field<string>("TrainedEmployeeName");
                                    // Team members' department columns come back as DepartmentId
                                    // and DepartmentName and are mapped to the TrainedEmployee*
                                    // properties.
                                    PreventOccurrenceTeam.TrainedEmployeeDepartmentId = row.Field<int>("DepartmentId");                                    
                                    PreventOccurrenceTeam.TrainedEmployeeDepartmentName = row.Field<string>("DepartmentName");

                                    preventOccurrence.lPreventOccurrenceTeamList.Add(PreventOccurrenceTeam);
                                }
                                PreventOccurrenceTeamList = preventOccurrence.lPreventOccurrenceTeamList;
                            }

                            if (dtResponsibleList.Rows.Count > 0)
                            {
                                if (preventOccurrence.lPreventOccurrenceResponsibleList == null)
                                {
                                    preventOccurrence.lPreventOccurrenceResponsibleList = new List<PreventOccurrenceResponsible>();
                                }
                                foreach (DataRow row in dtResponsibleList.Rows)
                                {
                                    PreventOccurrenceResponsible PreventOccurrenceResponsible= new PreventOccurrenceResponsible();

                                    PreventOccurrenceResponsible.Id = row.Field<int>("Id");                                    
                                    PreventOccurrenceResponsible.DepartmentId = row.Field<int>("DepartmentId");
                                    PreventOccurrenceResponsible.DepartmentName = row.Field<string>("DepartmentName");
                                    PreventOccurrenceResponsible.CompanyId= row.Field<int>("CompanyId");
                                    PreventOccurrenceResponsible.CompanyName = row.Field<string>("CompanyName");
                                    PreventOccurrenceResponsible.StatusId = row.Field<short>("StatusId");
                                    PreventOccurrenceResponsible.StatusName = row.Field<string>("StatusName");
                                    PreventOccurrenceResponsible.ResponsibleEmployeeId = row.Field<long>("ResponsibleEmployeeId");
                                    PreventOccurrenceResponsible.ResponsibleEmployeeCode = row.Field<string>("ResponsibleEmployeeCode");
                                    PreventOccurrenceResponsible.ResponsibleEmployeeName = row.Field<string>("ResponsibleEmployeeName");                                    
                                    PreventOccurrenceResponsible.TargetDate = row.Field<DateTime>("TargetDate");
                                    PreventOccurrenceResponsible.OrderIndex = row.Field<int>("OrderIndex");

                                    preventOccurrence.lPreventOccurrenceResponsibleList.Add(PreventOccurrenceResponsible);                                
                                }
                                PreventOccurrenceResponsibleList = preventOccurrence.lPreventOccurrenceResponsibleList;
                            }
                       
                        }
                    }
                 }                              
           }
            catch (Exception ex)
            {
                // Any failure during loading is logged and reported through TempData. The page
                // still renders, using the empty-list defaults below.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            // These defaults run after both the success path and the catch, so the view always
            // gets non-null lists to iterate.
            if (PreventiveMeasuresList == null)
            {
                PreventiveMeasuresList = new List<PreventiveMeasures>();
            }
            if (PreventOccurrenceTeamList == null)
            {
                PreventOccurrenceTeamList = new List<PreventOccurrenceTeam>();
            }
            if (PreventOccurrenceResponsibleList == null)
            {
                PreventOccurrenceResponsibleList = new List<PreventOccurrenceResponsible>();
            }
            // The dropdowns are loaded outside the try block, so they are filled on both the
            // success and the error path.
            CompanyList = await _commonFunction.LoadDropDownsEmployeeCompanyMaster();
            DepartmentList = await _commonFunction.LoadDropDownsDepartmentMaster();
            StatusList = await _containmentActionDB.GetStatusList();
            return Page();
        }
        /// <summary>
        /// To get the load Pre Doc Standard 
        /// </summary>
        public async Task<IActionResult> OnPostLoadPreDocStandard()
        {
            try
            {
                int? OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                var result = await _preventOccurrenceDB.LoadPreDocStandard(OrgId); ;
                return new JsonResult(result);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// formData is parsed only to read HiddenId and FormIDForSave from the items of its first
        /// element; if there are several items, the last one wins. The original object is then
        /// passed whole to SaveDetails.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDetails([FromBody] object formData)
        {
            dynamic data = JsonConvert.DeserializeObject(formData.ToString());
            try
            {
                int result = 0;
                foreach (var item in data[0])
                {
                    HiddenId = item.HiddenId;
                    DocumentFormId = item.FormIDForSave;
                }
                // A new record (HiddenId 0) needs create permission and an existing one needs edit
                // permission. A denied request gets the same empty-string reply as an error.
                if ((HiddenId == 0 && !AllowCreate) || (HiddenId > 0 && !AllowEdit))
                {
                    return new JsonResult("");
                }
                // For form 4 nothing is saved and result is set to 1, so the success message and
                // reply below still follow.
                if (DocumentFormId != 4) { result = await _commonPreventOccurrence.SaveDetails(formData); }
                else
                {
                    result = 1;
                }
                // Any positive result counts as success, and the message depends on HiddenId. For
                // example, HiddenId 0 with result 5 sets "Created Successfully" and replies { a =
                // Encode("5") }.
                if (result > 0 && HiddenId == 0)
                {
                    TempData["Message"] = "Created Successfully";
                }
                if (result > 0 && HiddenId > 0)
                {
                    TempData["Message"] = "Updated Successfully";
                }
                return new JsonResult(new { a = LordeFen.Core.Common.Common.Encode(result.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Passes the code straight to the lookup and returns its result as JSON; there is no try
        /// block here, so exceptions are not caught by this handler.
        /// </summary>
        public async Task<IActionResult> OnGetEmployeeByCode(string Code)
        {
            var result = await _commonPreventOccurrence.EmployeeByCode(Code); ;
            return new JsonResult(result);
        }
        /// <summary>
        /// Returns the document data for one record as a string, or an empty string on error. Its
        /// view and delete flags come from the separate Prevent Occurrence Documents discipline,
        /// not from the page-level Allow flags.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(long ExpId)
        {
            string strData = "";
            try
            {
                bool blnViewPermission = InitialIncidentLog.GetDesciplinePermission((InitialIncidentLogEnums.Disciplines)(Sessions.PreventOccurrenceDocuments), (LordeFen.Core.Framework.BaseFrameworkBE.PermissionType)(Sessions.View), LordeFen.SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType);
                bool blnDeletePermission = InitialIncidentLog.GetDesciplinePermission((InitialIncidentLogEnums.Disciplines)(Sessions.PreventOccurrenceDocuments), (LordeFen.Core.Framework.BaseFrameworkBE.PermissionType)(Sessions.Delete), LordeFen.SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType);
                // Maps the storage setting to a code: null or "Local Drive" gives "1", "Different
                // Drive" gives "2", and any other value, such as "Azure", gives "3".
                string strUploadConfig = "";
                if (UploadConfiguration == null)
                {
                    strUploadConfig = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    strUploadConfig = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strUploadConfig = "2";
                }
                else
                {
                    strUploadConfig = "3";
                }
                int? OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                strData = await _PreventOccurrenceDB.GetDocument(ExpId, blnViewPermission, blnDeletePermission, strUploadConfig, OrgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(strData);
        }
        /// <summary>
        /// Deletes one document through the database, then removes its file from the storage chosen
        /// by UploadConfiguration. It returns 1 on success and 0 when permission is missing, the
        /// extension is blocked, or an error occurs.
        /// </summary>
        public async Task<JsonResult> OnGetDocumentDelete(int DELId)
        {
            try
            {
                // This uses the page-level delete permission, not the document-discipline
                // permission that OnGetDocument checks.
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                string strPath = string.Empty;
                string strUploadConfig = "";
                string strRootPath = Environment.WebRootPath;
                // Chooses the base folder and storage code the same way as OnGetDocument. For code
                // "3", strPath stays empty because the Azure branch builds its own blob name.
                if (UploadConfiguration == null)
                {
                    strPath = strRootPath + "/Content/";
                    strUploadConfig = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    strPath = strRootPath + "/Content/";
                    strUploadConfig = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = System.Configuration.ConfigurationManager.AppSettings["DocumentPath"] + "/";
                    strUploadConfig = "2";
                }
                else
                {
                    strUploadConfig = "3";
                }
                DataSet ds = await _preventOccurrenceDB.DeletePreventOccurrenceDocuments(DELId, strUploadConfig);
                // The DataSet returned by the delete carries the stored file name and the parent
                // record id, which are used to build the file's location.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    int iOrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    string strFileName = ds.Tables[0].Rows[0]["FileName"].ToString();
                    string strPreventiveId = ds.Tables[0].Rows[0]["PreventOccurrenceId"].ToString();

                    // Takes the text after the first dot; for example, "report.pdf" gives "pdf".
                    string name = strFileName.Split('.')[1];
                    string currentPath = "";
                    // Local layout is
                    // {base}{OrgId}/PreventOccurrence/{PreventOccurrenceId}/{FileName}. For
                    // example, base "wwwroot/Content/", org 12, record 34 and "a.pdf" give
                    // "wwwroot/Content/12/PreventOccurrence/34/a.pdf".
                    currentPath = strPath + iOrgId.ToString() + "/PreventOccurrence/" + strPreventiveId + "/" + strFileName;
                    // Files with these extensions are never removed from storage by this handler,
                    // which returns 0 for them.
                    if (name == "aspx" || name == "config" || name == "ashx" || name == "js" || name == "css" || name == "ascx"
                                || name == "master" || name == "rpt" || name == "rdlc" || name == "cs" || name == "dll" || name == "asax" || name == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    else
                    {
                        // Every setting other than exactly "Azure", including null, is treated as
                        // a file-system path.
                        if (UploadConfiguration != "Azure")
                        {
                            if (System.IO.File.Exists(currentPath))
                            {
                                System.IO.File.Delete(currentPath);
                            }
                        }
                        else
                        {
                            CommonController objCommonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, Environment);
                            // The blob name follows the local folder layout, prefixed with
                            // "Content/".
                            AzureStorageProvider.DeleteFile("Content/" + iOrgId.ToString() + "/PreventOccurrence/" + strPreventiveId + "/" + strFileName);
                        }
                    }
                }
                // The audit entry is written whenever the handler reaches this point, whether or
                // not the delete returned a row.
                await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                  LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                  7, "Delete", 0,
                   "Doc Deleted in Prevent Occurrence", 3, 2023);


                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Returns the content string of an Azure blob under the user's organisation folder, or 0
        /// on error or when a path part is rejected.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {
                // Both parts must be single path segments, so the blob name cannot move out of the
                // organisation's PreventOccurrence folder.
                if (!IsSinglePathSegment(LetterTitle) || !IsSinglePathSegment(Title))
                {
                    return new JsonResult(0);
                }
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer cloudBlobContainer = blobClient.GetContainerReference("lordefencontainer");
                // Ensures the container exists before reading from it.
                cloudBlobContainer.CreateIfNotExists();
                string OrgID = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString();                
                // For example, org 12, LetterTitle "34" and Title "a.pdf" give
                // "Content/12/PreventOccurrence/34/a.pdf".
                string str = AzureStorageProvider.GetAzureFile("Content/" + OrgID + "/PreventOccurrence/" + LetterTitle + "/" + Title);
                return new JsonResult(str);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Returns false for null or empty, "." or "..", or any value containing '/' or '\'. For
        /// example, "a/b" is rejected, while "..x" and "a.pdf" are accepted.
        /// </summary>
        private static bool IsSinglePathSegment(string value)
        {
            return !string.IsNullOrEmpty(value)
                && value != "."
                && value != ".."
                && value.IndexOfAny(new[] { '/', '\\' }) < 0;
        }
        /// <summary>
        /// Tells the client which storage mode is in use, reporting "Local Drive" when no setting
        /// exists.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string strUploadConfig = string.Empty;
            if (UploadConfiguration == null)
            {
                strUploadConfig = "Local Drive";
            }
            else
            {
                strUploadConfig = UploadConfiguration;
            }
            return new JsonResult(strUploadConfig);
        }

        /// <summary>
        /// Deletes the current incident's prevent occurrence record. It replies with the numeric
        /// result: 1 deleted, 0 failed or not permitted, -101 the record is referenced elsewhere.
        /// An empty string is returned on an exception.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteData([FromBody] object Obj)
        {
            dynamic data = JObject.Parse(Obj.ToString());
            try
            { 
                long result = 0;

                // An inactive session returns a redirect result even though the caller posts JSON.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                IncidentId = LordeFen.SessionHelper.InitialIncidentLogSession.IncidentLog_Id;
                // Deletion needs delete permission, a positive posted HiddenId and a positive
                // session IncidentId. Otherwise result stays 0 and is returned unchanged.
                if (AllowDelete && LordeFen.Core.Common.Common.CheckNullInt(data.HiddenId) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    HiddenId = data.HiddenId;
                    int? OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    CommonIncidentTeamFormation Common = new CommonIncidentTeamFormation(strConnectionString);
                    // The incident number is loaded only so it can go into the audit text below.
                    IncidentNo = await Common.LoadIncidentNo(Convert.ToInt32(IncidentId), OrgId);

                    LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence preventOccurrence = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence();
                    preventOccurrence.Id = HiddenId;
                    preventOccurrence.IncidentId = Convert.ToInt32(IncidentId);
                    result = await _PreventOccurrenceDB.PreventOccurrenceDelete(preventOccurrence, OrgId);
                    // The audit entry and TempData messages are set only when the user profile has
                    // a non-empty session id. The JSON result is returned either way.
                    if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId))
                    {
                        if (result == 1)
                        {
                            // Only a successful delete (result 1) is audited, with the record id,
                            // incident id and incident number in the text.
                            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                               LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId.ToString(),
                               8, "Delete", 0,
                                "Id-" + data.HiddenId + ", IncidentId-" + IncidentId + ", IncidentNo-" + IncidentNo);
                        }                     
                 
                        if (result == 1)
                        {
                            TempData["Message"] = "Deleted Successfully";
                        }
                        else if (result == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Deletion";
                        }
                        else if (result == -101)
                        {
                            TempData["ErrorMessage"] = "Record referred can not be deleted";
                        }

                    }
                    return new JsonResult(result);
                }
                else
                {
                    return new JsonResult(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }

}
