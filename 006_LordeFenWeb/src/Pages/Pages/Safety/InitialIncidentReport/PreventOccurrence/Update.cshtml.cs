/*
 * Backs the edit page for one prevent-occurrence record of the incident held in the incident-log
 * session, under the D8 discipline permissions. OnGet decodes the record id and loads a four-table
 * data set. It maps the preventive measures, team members and responsible parties into bound
 * lists, then fills the company, department and status drop-downs. The other handlers answer
 * script calls with JSON: saving details, deleting the record, looking up an employee, and
 * listing, deleting or fetching attached documents. Edit and delete rights are read once in the
 * constructor from the session access type. The storage mode string read there decides whether
 * files sit under the web root, a configured folder or Azure blob storage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Mime;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Serilog;

using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using System.Configuration;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using LordeFen.Web.Controllers;
using Microsoft.AspNetCore.Hosting.Server;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.PreventOccurrence
{
    using Common = LordeFen.Core.Common.Common;

    /// <summary>
    /// Razor Pages creates a new page model for each request, so the permissions and settings read
    /// in the constructor reflect the session as it stands for that request.
    /// </summary>
    public class UpdateModel : PageModel
    {
        #region Variable
        /// <summary>
        /// Used only to build the CommonController instance in the document-delete handler.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;

        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Azure storage connection string read from appSettings:StorageConnection; only
        /// OnGetAzureFile parses it.
        /// </summary>
        public string StorageConnection { get; }

        /// <summary>
        /// Storage mode name. Null and "Local Drive" are treated alike, "Different Drive" means the
        /// DocumentPath app setting folder, and any other value takes the remote branch; file
        /// deletion switches to blob storage only on the exact value "Azure".
        /// </summary>
        public string UploadConfiguration { get; private set; }
        /// <summary>
        /// AllowEdit and AllowDelete are filled by GetPermission; OnPostSaveDetails checks the
        /// first and OnPostDelete the second.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Options wrapper that each data-access helper below is built from.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionString { get; }

        /// <summary>
        /// Form number from the query string; a missing formno gives 0 because Convert.ToInt32 maps
        /// a null value to zero.
        /// </summary>
        [BindProperty]
        public int IdForm { get; set; }

        /// <summary>
        /// Team radio choice: 1 means a trained employee is named, 2 means only another name is
        /// given; OnGet sets it from the team rows.
        /// </summary>
        [BindProperty]
        public int Idradio { get; set; }

        [BindProperty]
        public int IncidentId { get; set; }

        /// <summary>
        /// Decoded record id, set only when both it and the session incident id are positive.
        /// </summary>
        [BindProperty]
        public int HiddenId { get; set; }

        [BindProperty]
        public int PreventiveMeasuresId { get; set; }

        [BindProperty]
        public string IncidentNo { get; set; }

        [BindProperty]
        public string FeasibleHorizontalDeployment { get; set; }

        [BindProperty]
        public List<PreventiveMeasures> PreventiveMeasuresList { get; set; }

        [BindProperty]
        public List<PreventOccurrenceTeam> PreventOccurrenceTeamList { get; set; }

        [BindProperty]
        public List<PreventOccurrenceResponsible> PreventOccurrenceResponsibleList { get; set; }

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


        /// <summary>
        /// Each expression-bodied helper property builds a fresh instance on every access, so no
        /// helper state carries over between calls.
        /// </summary>
        private CommonFunction _commonFunction => new CommonFunction(strConnectionString, Configuration);
        private PreventOccurrenceDB _PreventOccurrenceDB => new PreventOccurrenceDB(strConnectionString);

        private ContainmentActionDB _containmentActionDB => new ContainmentActionDB(strConnectionString);
        private CommonPreventOccurrence _CommonPreventOccurrence => new CommonPreventOccurrence(strConnectionString);

        /// <summary>
        /// Like the helpers above, a new connection wrapper is created each time this is read; the
        /// document-delete handler reads it twice while building one call.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        private InitialIncidentLogDB InitialIncidentLog => new InitialIncidentLogDB(strConnectionString);
        #endregion
        #region Constructor
        /// <summary>
        /// The permission lookup needs strConnectionString, because the InitialIncidentLog helper
        /// is built from it, so GetPermission must stay after that assignment.
        /// </summary>
        public UpdateModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            Environment = _environment;
            ScreenName = "Prevent Occurrence";
            Configuration = configuration;
            StorageConnection = configuration["appSettings:StorageConnection"];
            // The configured value is turned into a string here; the handlers below compare it
            // against fixed mode names.
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();

            strConnectionString = _strConnectionString;
            _httpContextAccessor = httpContextAccessor;
            GetPermission();
        }
        #endregion
        #region Helper Functions
        /// <summary>
        /// Accepts a name only if it cannot change the folder it is joined into. Null or empty
        /// returns true, "." and ".." return false, and any '/' or '\' returns false. For example
        /// "plan.pdf" passes, "../plan.pdf" fails.
        /// </summary>
        private static bool IsSinglePathSegment(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }
            return value != "." && value != ".." && value.IndexOfAny(new[] { '/', '\\' }) < 0;
        }

        /// <summary>
        /// Both flags come from the D8 discipline rights for the access type stored in the
        /// incident-log session.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(Disciplines.D8, PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(Disciplines.D8, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
        }

        #endregion
        #region Onget

        /// <summary>
        /// Id arrives encoded and formno is optional. Errors during loading are logged and reported
        /// through TempData, and the page still renders with empty lists.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id, int? formno)
        {
            try
            {
                IdForm = Convert.ToInt32(formno);
                // Decoding happens before the session check, so an undecodable Id fails inside the
                // try and is handled like any other load error.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // Without an active incident-log session there is no incident to scope the record
                // to, so the user is sent back to the log list.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;

                // Both ids must be positive through CheckNullInt; otherwise nothing is loaded and
                // the page shows empty lists with populated drop-downs.
                if (LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    HiddenId = Convert.ToInt32(Id);
                    CommonIncidentTeamFormation _common = new CommonIncidentTeamFormation(strConnectionString);
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    IncidentNo = await _common.LoadIncidentNo(IncidentId, OrgId);
                    LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence Org = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence();
                    Org.Id = HiddenId;
                    Org.IncidentId = IncidentId;
                    // The lookup is keyed by record id, incident id and the user's organisation.
                    // The set is read by position: table 0 is the header, 1 the preventive
                    // measures, 2 the team and 3 the responsible parties.
                    var ds = await _PreventOccurrenceDB.PreventOccurrenceMasterDetailGet(Org, OrgId);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        DataTable PreventOccurrence = ds.Tables[0];
                        if (PreventOccurrence.Rows.Count > 0)
                        {
                            // Only the first header row is read; FeasibleHorizontalDeployment
                            // stays null when the header table is empty.
                            FeasibleHorizontalDeployment = PreventOccurrence.Rows[0]["FeasibleHorizontalDeployment"].ToString();
                        }

                        // These three tables are read by index once the set has at least one
                        // table.
                        DataTable PreventiveMeasures = ds.Tables[1];
                        DataTable PreventOccurrenceTeam = ds.Tables[2];
                        DataTable PreventOccurrenceResponsible = ds.Tables[3];
                        if (PreventiveMeasures.Rows.Count > 0)
                        {
                            if (Org.lPreventiveMeasuresList == null)
                            {
                                Org.lPreventiveMeasuresList = new List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventiveMeasures>();
                            }
                            foreach (DataRow row in PreventiveMeasures.Rows)
                            {
                                LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventiveMeasures lPreventiveMeasures = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventiveMeasures();
                                // DataRow.Field<T> needs T to match the column's stored type, and
                                // a non-nullable T fails on a database null. The casts here
                                // therefore follow the column types, such as long for employee
                                // ids.
                                lPreventiveMeasures.Id = row.Field<int>("Id");
                                lPreventiveMeasures.DoctorStandardised = row.Field<string>("DoctorStandardised");
                                lPreventiveMeasures.DoctorName = row.Field<string>("DoctorName");
                                lPreventiveMeasures.DoctorNo = row.Field<string>("DoctorNo");
                                lPreventiveMeasures.Version = row.Field<string>("Version");
                                lPreventiveMeasures.Date = row.Field<DateTime>("Date");
                                lPreventiveMeasures.Remarks = row.Field<string>("Remarks");
                                lPreventiveMeasures.OrderIndex = row.Field<int>("OrderIndex");
                                Org.lPreventiveMeasuresList.Add(lPreventiveMeasures);
                            }
                            PreventiveMeasuresList = Org.lPreventiveMeasuresList;
                        }
                        if (PreventOccurrenceTeam.Rows.Count > 0)
                        {
                            if (Org.lPreventOccurrenceTeamList == null)
                            {
                                Org.lPreventOccurrenceTeamList = new List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrenceTeam>();
                            }
                            foreach (DataRow row in PreventOccurrenceTeam.Rows)
                            {
                                LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrenceTeam lPreventOccurrenceTeam = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrenceTeam();
                                lPreventOccurrenceTeam.Id = row.Field<int>("Id");
                                lPreventOccurrenceTeam.OtherEmployeeName = row.Field<string>("OtherEmployeeName");
                                lPreventOccurrenceTeam.TrainedEmployeeId = row.Field<long>("TrainedEmployeeId");
                                lPreventOccurrenceTeam.OrderIndex = row.Field<int>("OrderIndex");
                                // Employee details are read only for rows that name a trained
                                // employee. Idradio is overwritten on each row, so the last row
                                // decides it. For example, rows with ids 5 then 0 leave Idradio at
                                // 2.
                                if (lPreventOccurrenceTeam.TrainedEmployeeId > 0)
                                {
                                    Idradio = 1;
                                    lPreventOccurrenceTeam.TrainedEmployeeCode = row.Field<string>("TrainedEmployeeCode");
                                    lPreventOccurrenceTeam.TrainedEmployeeName = row.Field<string>("TrainedEmployeeName");
                                    lPreventOccurrenceTeam.TrainedEmployeeDepartmentId = row.Field<int>("DepartmentId");
                                    lPreventOccurrenceTeam.TrainedEmployeeDepartmentName = row.Field<string>("DepartmentName");
                                }
                                else
                                {
                                    Idradio = 2;
                                }

                                Org.lPreventOccurrenceTeamList.Add(lPreventOccurrenceTeam);
                            }
                            PreventOccurrenceTeamList = Org.lPreventOccurrenceTeamList;
                        }

                        if (PreventOccurrenceResponsible.Rows.Count > 0)
                        {
                            if (Org.lPreventOccurrenceResponsibleList == null)
                            {
                                Org.lPreventOccurrenceResponsibleList = new List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrenceResponsible>();
                            }
                            foreach (DataRow row in PreventOccurrenceResponsible.Rows)
                            {
                                LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrenceResponsible lPreventOccurrenceResponsible = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrenceResponsible();
                                lPreventOccurrenceResponsible.Id = row.Field<int>("Id");
                                lPreventOccurrenceResponsible.DepartmentId = row.Field<int>("DepartmentId");
                                lPreventOccurrenceResponsible.DepartmentName = row.Field<string>("DepartmentName");
                                lPreventOccurrenceResponsible.CompanyId = row.Field<int>("CompanyId");
                                lPreventOccurrenceResponsible.CompanyName = row.Field<string>("CompanyName");
                                // StatusId is read as Int16, so the column must come back as
                                // smallint for Field to succeed.
                                lPreventOccurrenceResponsible.StatusId = row.Field<Int16>("StatusId");
                                lPreventOccurrenceResponsible.StatusName = row.Field<string>("StatusName");
                                lPreventOccurrenceResponsible.ResponsibleEmployeeId = row.Field<long>("ResponsibleEmployeeId");
                                lPreventOccurrenceResponsible.ResponsibleEmployeeCode = row.Field<string>("ResponsibleEmployeeCode");
                                lPreventOccurrenceResponsible.ResponsibleEmployeeName = row.Field<string>("ResponsibleEmployeeName");
                                lPreventOccurrenceResponsible.TargetDate = row.Field<DateTime>("TargetDate");
                                lPreventOccurrenceResponsible.OrderIndex = row.Field<int>("OrderIndex");

                                Org.lPreventOccurrenceResponsibleList.Add(lPreventOccurrenceResponsible);
                            }
                            // Each list is assigned only when its table has rows; empty tables
                            // leave the property null until the defaults below.
                            PreventOccurrenceResponsibleList = Org.lPreventOccurrenceResponsibleList;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // These defaults run after the try as well as after a caught error, so the view always
            // receives non-null lists.
            if (PreventiveMeasuresList == null)
            {
                PreventiveMeasuresList = new List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventiveMeasures>();
            };


            if (PreventOccurrenceTeamList == null)
            {
                PreventOccurrenceTeamList = new List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrenceTeam>();
            };

            if (PreventOccurrenceResponsibleList == null)
            {
                PreventOccurrenceResponsibleList = new List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrenceResponsible>();
            };
            // The drop-downs load outside the try, so they are filled even when the record itself
            // failed to load.
            CompanyList = await _commonFunction.LoadDropDownsEmployeeCompanyMaster();
            DepartmentList = await _commonFunction.LoadDropDownsDepartmentMaster();
            StatusList = await _containmentActionDB.GetStatusList();


            return Page();
        }




        #endregion

        #region OnLoadPreDocStandard

        /// <summary>
        /// Returns the organisation's pre-document standard data as JSON, or an empty string when
        /// loading fails.
        /// </summary>
        public async Task<IActionResult> OnPostLoadPreDocStandard()
        {
            try
            {
                int? OrgId = SecuritySession.UserProfile.OrgId;
                var result = await _PreventOccurrenceDB.LoadPreDocStandard(OrgId);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Looks up an employee by code for the page's employee fields and returns whatever the
        /// helper finds as JSON.
        /// </summary>
        public async Task<IActionResult> OnGetEmployeeByCode(string Code)
        {
            var result = await _CommonPreventOccurrence.EmployeeByCode(Code);
            return new JsonResult(result);
        }
        #endregion


        #region OnPostSaveDetails
        /// <summary>
        /// The body is passed through as a raw object, and CommonPreventOccurrence.SaveDetails does
        /// the parsing. The caller gets an integer result, or an empty string when edit rights are
        /// missing or an exception is logged.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDetails([FromBody] object formData)
        {
            try
            {
                if (!AllowEdit)
                {
                    return new JsonResult("");
                }
                int result = await _CommonPreventOccurrence.SaveDetails(formData);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion
        #region OnPostDelete
        /// <summary>
        /// Deletes the whole record for the session incident and always lands on ./Create, except
        /// when the session has lapsed.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(String Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                // The delete right is checked here together with the id checks. Without it the
                // handler skips straight to the redirect and sets no message.
                if (AllowDelete && LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    HiddenId = Convert.ToInt32(Id);
                    CommonIncidentTeamFormation _common = new CommonIncidentTeamFormation(strConnectionString);
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    // The incident number is fetched only so it can be written into the audit text
                    // below.
                    IncidentNo = await _common.LoadIncidentNo(Convert.ToInt32(IncidentId), OrgId);
                    LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence PreventOccurrence = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence();
                    PreventOccurrence.Id = Convert.ToInt32(Id);
                    PreventOccurrence.IncidentId = Convert.ToInt32(IncidentId);
                    // Outcome codes from the data layer: 1 deleted, 0 failed, -101 blocked because
                    // other data refers to the record. Any other value sets no message.
                    long Deletecount = await _PreventOccurrenceDB.PreventOccurrenceDelete(PreventOccurrence, OrgId);
                    // Messages and the audit entry depend on a non-empty session id; without one
                    // the delete still runs but the user sees no result.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        if (Deletecount == 1)
                        {
                            // The audit text records the decoded id, the incident id and the
                            // incident number. For example: "Id-12, IncidentId-40, IncidentNo-"
                            // followed by the number.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 7, "Delete", 0, "Id-" + Id + ", IncidentId-" + IncidentId.ToString() + ", IncidentNo-" + IncidentNo, 3, 2023, false, false, null);
                            TempData["Message"] = "Deleted Successfully";
                        }
                        else if (Deletecount == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Deletion";
                        }
                        else if (Deletecount == -101)
                        {
                            TempData["ErrorMessage"] = "Record referred can not be deleted";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Create");
        }

        #endregion

        #region Document Get & Delete

        /// <summary>
        /// Returns the document list for one parent id as a string built by the data layer. The
        /// read and delete flags let that layer include or omit view and delete actions; on error
        /// an empty string is returned.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(Int64 ExpId)
        {
            string strData = "";
            try
            {
                bool lView = InitialIncidentLog.GetDesciplinePermission(Disciplines.D8, PermissionType.Read, InitialIncidentLogSession.IncidentLog_AccessType);
                bool lDelete = InitialIncidentLog.GetDesciplinePermission(Disciplines.D8, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
                string UploadCode = "";
                // The storage mode is mapped to a code: null or "Local Drive" gives 1, "Different
                // Drive" gives 2, and anything else gives 3. The same mapping is used in
                // OnGetDocumentDelete.
                if (UploadConfiguration == null)
                {
                    UploadCode = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    UploadCode = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    UploadCode = "2";

                }
                else
                {
                    UploadCode = "3";

                }
                int? OrgId = SecuritySession.UserProfile.OrgId;
                strData = await _PreventOccurrenceDB.GetDocument(ExpId, lView, lDelete, UploadCode, OrgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(strData);
        }



        /// <summary>
        /// Deletes one attached document: first the database row through the stored procedure, then
        /// the stored file. It returns JSON 1 on completion and 0 when the right is missing, the
        /// extension is blocked or an error occurs.
        /// </summary>
        public async Task<JsonResult> OnGetDocumentDelete(int DELId)
        {
            try
            {
                bool lDelete = InitialIncidentLog.GetDesciplinePermission(Disciplines.D8, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
                if (!lDelete)
                {
                    return new JsonResult(0);
                }
                string strPath = string.Empty;
                string strDocStorage;
                var WebRoot = Environment.WebRootPath;
                // The base path matches the storage code. The web root "Content" folder is used
                // for codes 1, the DocumentPath app setting for code 2, and an empty path for code
                // 3, where only the blob name matters.
                if (UploadConfiguration == null)
                {
                    strPath = WebRoot + "/Content/";
                    strDocStorage = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    strPath = WebRoot + "/Content/";
                    strDocStorage = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = System.Configuration.ConfigurationManager.AppSettings["DocumentPath"] + "/";
                    strDocStorage = "2";
                }
                else
                {
                    strDocStorage = "3";
                }

                // The procedure gets the document id and the storage code; its first row supplies
                // the file name and parent record id used to locate the file.
                DataSet dsExistingFile = await clConnObj.getDataSetAsync("[sSafety].[pdeletePreventOccurrenceDocumentsDatas]", CommandType.StoredProcedure,
                  new Microsoft.Data.SqlClient.SqlParameter[]
                  {
                        clConnObj.GetSqlParam("@id", SqlDbType.Int, 4,DELId.ToString()),
                        clConnObj.GetSqlParam("@flag", SqlDbType.SmallInt, strDocStorage)
                  });

                // The file step runs only when CheckDsIsNull returns true for the returned set.
                // The audit entry and the result 1 follow either way.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsExistingFile))
                {
                    int Orgcode = SecuritySession.UserProfile.OrgId;
                    string strFilename = dsExistingFile.Tables[0].Rows[0]["FileName"].ToString();
                    string strExpId = dsExistingFile.Tables[0].Rows[0]["PreventOccurrenceId"].ToString();
                    // The extension checked is the piece after the first dot, so "plan.pdf" gives
                    // "pdf".
                    string[] strFileformatArray = strFilename.Split('.');
                    string strFilePath = string.Empty;
                    string strFileformat = strFileformatArray[1];
                    // For example, web root "/app/wwwroot", organisation 5, parent 12 and
                    // "plan.pdf" give "/app/wwwroot/Content/5/PreventOccurrence/12/plan.pdf".
                    strFilePath = strPath + Orgcode + "/PreventOccurrence/" + strExpId + "/" + strFilename;
                    // Names with these server-side or code extensions are left in place and the
                    // call reports 0.
                    if (strFileformat == "aspx" || strFileformat == "config" || strFileformat == "ashx" || strFileformat == "js" || strFileformat == "css" || strFileformat == "ascx" || strFileformat == "master" || strFileformat == "rpt" || strFileformat == "rdlc" || strFileformat == "cs" || strFileformat == "dll" || strFileformat == "asax" || strFileformat == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    // Every mode except exactly "Azure" deletes from disk, and a missing file is
                    // passed over silently. For Azure, the blob name uses the same
                    // "Content/org/PreventOccurrence/parent/file" layout as the disk path.
                    if (UploadConfiguration != "Azure")
                    {
                        if (System.IO.File.Exists(strFilePath))
                        {
                            System.IO.File.Delete(strFilePath);
                        }
                    }
                    else
                    {
                        CommonController __common = new CommonController(strConnectionString, _httpContextAccessor, Configuration, Environment);
                        AzureStorageProvider.DeleteFile("Content/" + Orgcode + "/PreventOccurrence/" + strExpId + "/" + strFilename);
                    }
                }
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 7, "Delete", 0, "Doc Deleted in Prevent Occurrence", 3, 2023, false, false, null);
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }

        }



        #endregion
        #region Download Document Azure
        /// <summary>
        /// Returns a URL for one stored blob, or 0 when a name fails the segment check or any step
        /// throws.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {
                // Both names are joined into the blob path, so each must be a single segment. This
                // keeps the lookup inside the organisation's PreventOccurrence folder.
                if (!IsSinglePathSegment(LetterTitle) || !IsSinglePathSegment(Title))
                {
                    return new JsonResult(0);
                }
                // Azure storage connection
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(this.StorageConnection);
                // Azure storage client object
                var blobClient = storageAccount.CreateCloudBlobClient();
                // Container reference
                var container = blobClient.GetContainerReference("lordefencontainer");
                // The container is created if it does not exist yet; the URL itself comes from
                // AzureStorageProvider.
                container.CreateIfNotExists();
                var OrgID = SecuritySession.UserProfile.OrgId.ToString();
                // Path layout: "Content/{OrgId}/PreventOccurrence/{LetterTitle}/{Title}", where
                // LetterTitle plays the role of the parent record id used in the delete path.
                var Url = AzureStorageProvider.GetAzureFile("Content/" + OrgID + "/PreventOccurrence/" + LetterTitle + "/" + Title);

                return new JsonResult(Url);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        #endregion
        #region Configuration
        /// <summary>
        /// Tells the page script which storage mode is active, so uploads and downloads can follow
        /// the same branch as the server handlers.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string Result = string.Empty;
            // A missing setting is reported as "Local Drive", matching how the document handlers
            // treat null.
            if (UploadConfiguration == null)
            {
                Result = "Local Drive";
            }
            else
            {
                Result = UploadConfiguration;
            }
            return new JsonResult(Result);
        }

        #endregion
    }

}
