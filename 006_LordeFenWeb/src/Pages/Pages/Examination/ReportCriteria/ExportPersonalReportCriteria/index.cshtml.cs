/*
 * Serves a Razor page where the user picks filters for an examination personal-detail report and
 * downloads the matching rows as an .xls file. OnGet fills the independent drop-down lists. The
 * OnPostChange handlers return dependent lists as JSON when a parent selection changes.
 * OnPostExport writes an audit entry, turns the bound filter properties into an Examination object
 * through GetSearchParameter, fetches a DataSet and streams it back as a file, or else redirects
 * to the page with a TempData message. The helper properties build new data-access objects from
 * the connection-string options on every read, so no instance is shared between calls.
 */
#region Using Directives

using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;

#endregion

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region --Declarations--
        /// <summary>
        /// Connection-string options handed to every data-access helper below. The constructor
        /// overwrites the injected value with the result of getconnectionstring before any helper
        /// is built.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Screen title, resolved once in the constructor from the export-personal-detail screen
        /// id.
        /// </summary>
        public string ScreenName { get; set; }
        private IOptions<LordeFen.Core.AppSettings> _AppSetting;
        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        /// <summary>
        /// Each selected id below is an int bound from the posted form. GetSearchParameter copies
        /// values above zero into the search object and sends 0 for zero or below.
        /// </summary>
        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }      
        [BindProperty]
        public int EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }
      
        /// <summary>
        /// Sent to the search as SetupId. Its options are not loaded in OnGet; they come from
        /// OnPostChangeExaminationtypeDropDown.
        /// </summary>
        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }

        /// <summary>
        /// Sent to the search as SectorId, not under a business-named field.
        /// </summary>
        [BindProperty]
        public int Business { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }

        /// <summary>
        /// The Vertical, CompanyGroup and Department lists are not set in OnGet. Their options
        /// arrive through the JSON handlers further down.
        /// </summary>
        [BindProperty]
        public int Vertical { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }
        
        [BindProperty]
        public int CompanyGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCompanyGroup { get; set; }
        
        [BindProperty]
        public int Company { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty]
        public int EmployeeGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeGroup { get; set; }

        [BindProperty]
        public int Contractor { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlContractor { get; set; }

        [BindProperty]
        public int EmployeeTypeGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeGroup { get; set; }

        [BindProperty]
        public int EmployeeSubType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeSubType { get; set; }

        [BindProperty]
        public int Function { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFunction { get; set; }

         [BindProperty]
        public int DepartmentGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }
        [BindProperty]
        public int Department { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public int Grade { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGrade { get; set; }

        [BindProperty]
        public int Designation { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }

        [BindProperty]
        public int JobTitle { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlJobTitle { get; set; }
        /// <summary>
        /// Shown as dd/MM/yyyy in edit mode. When left empty, GetSearchParameter sends
        /// DateTime.MinValue, so the range has no lower bound from the form.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        /// <summary>
        /// When left empty, GetSearchParameter sends DateTime.Now, taken at the moment the search
        /// object is built.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }


        [BindProperty]
        public int hdnDepartment { get; set; }
       

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }

        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }
        /// <summary>
        /// A null code is sent as an empty string rather than null.
        /// </summary>
        [BindProperty]
        public string EmployeeCode { get; set; }
        /// <summary>
        /// Kept as text and parsed in GetSearchParameter. Non-numeric input throws there, and
        /// OnPostExport catches it.
        /// </summary>
        [BindProperty]
        public string AgeFrom { get; set; }
        [BindProperty]
        public string AgeTo { get; set; }

        [BindProperty]
        public int Gender { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }
        [BindProperty]
        public int Status { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        [BindProperty]
        public int MedicalAgency { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMedicalAgency { get; set; }

        [BindProperty]
        public int TargetGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }
        /// <summary>
        /// Set only in the constructor, from the hdnNavId query-string value.
        /// </summary>
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// A separate list from ddlDepartmentGroup. The constructor fills this one through
        /// BindDropDownList; OnGet fills the other.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        #endregion
        #region --Constructor--
        /// <summary>
        /// Localizer for the page's resource strings, stored by the constructor.
        /// </summary>
        public IStringLocalizer<ExamReportCriteria> _localizer { get; set; }
        public IConfiguration Configuration { get; }

        #endregion
        /// <summary>
        /// Returns a new connection object on every read, built from the current
        /// strConnectionString.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }
        /// <summary>
        /// Creates a new CommonFunction on every read, so it captures whatever strConnectionString
        /// and Configuration hold at that moment.
        /// </summary>
        private LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction
        {
            get { return new LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, Configuration); }
        }
        /// <summary>
        /// New SecurityDB per read, built from the same connection options.
        /// </summary>
        public LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }
        /// <summary>
        /// New ExaminationDB per read. OnPostExport uses it to fetch the report rows.
        /// </summary>
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB DataAccessObjectExam
        {
            get { return new ExaminationDB(strConnectionString, _AppSetting); }
        }

        /// <summary>
        /// The base class receives the injected connection options, while this class keeps the
        /// value from getconnectionstring.
        /// </summary>
        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {

            try
            {
                // Must come first, because SetScreenTitle and the commonFunction property both
                // read strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExportPersonalDetailReport, strConnectionString);
                // .Result blocks the constructor until this list has loaded.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // Reads the navigation id from the query string of the current request.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
                env = hostingEnvironment;
            }
            catch (Exception ex)
            {
                // The error is logged and construction continues. Any assignment after the failing
                // step keeps its default, for example a null Configuration or _localizer.
                Log.Error(ex, ex.Message);
            }
            return;
        }
        /// <summary>
        /// Creates a new CommonController on every read, passing the connection options, the HTTP
        /// context accessor, Configuration and the hosting environment.
        /// </summary>
        public LordeFen.Web.Controllers.CommonController _commonController
        {
            get { return new LordeFen.Web.Controllers.CommonController(strConnectionString, _httpContextAccessor, Configuration, env); }
        }

        #region ---Page Load---
        /// <summary>
        /// Loads the independent drop-down lists for the initial page render. Dependent lists such
        /// as ddlRound, ddlVertical, ddlCompanyGroup and ddlDepartment stay null until the client
        /// requests them.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                
                // The "7,8" string and the false flag are passed to ExaminationMainTypeMasterGet
                // as they stand.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");
              
                // The loads run one after another. If one throws, the lists after it stay null,
                // the catch logs the error, and the page still renders.
                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
                ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
                ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();
                ddlFunction= await commonFunction.LoadDropDownsFunction();
               ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                
                ddlDesignation = await commonFunction.LoadDropDownsEmployeeDesignationMaster();
                ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();
                ddlCompany = await commonFunction.LoadDropDownsEmployeeCompanyMaster();
                ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();
               ddlContractor = await commonFunction.LoadDropDownsContractor();
                ddlGender= await commonFunction.LoadDropDownsGenderMaster();
                ddlStatus = await commonFunction.LoadDropDownsStatus();
                 ddlGrade = await commonFunction.LoadDropDownsGradeMaster();
                ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                ddlTargetGroup = await commonFunction.LoadDropDownsTargetGroupMaster();
                ddlMedicalAgency = await commonFunction.LoadDropDownsMedicalAgencyMaster();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }



        #endregion
        /// <summary>
        /// Returns the round list for the examination type selected in the request body.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] object Obj)
        {
            var jsonData = ""; int SelectedItemId;
            // The body is parsed as dynamic JSON and must hold an object under the key p.
            dynamic Jobj = JsonConvert.DeserializeObject<dynamic>(Convert.ToString(Obj));
            // p.roundtype must be present: if it is missing, the .Value access throws, and this
            // handler has no catch.
            var roundtype = Jobj.p.roundtype.Value;
            string[] roundtypeArray = roundtype.Split(',');
            // A missing SelectedItemId becomes 0; a value of "5" becomes 5.
            SelectedItemId = Jobj.p.SelectedItemId == null ? 0 : Convert.ToInt32(Jobj.p.SelectedItemId.Value);
            // Round options come from ExaminationSetupMasterGet with the "Round Dropdown" label
            // and three empty strings.
            List<SelectListItem> ddlRound = await _commonController.ExaminationSetupMasterGet(SelectedItemId, "Round Dropdown", "", "", "");
            // The object is serialized to a string here, and JsonResult serializes that string
            // again. The response body is therefore a JSON string that holds the JSON object, and
            // the caller has to parse it twice. The key name comes from the property name.
            jsonData = JsonConvert.SerializeObject(new
            {
                ddlRound = ddlRound
              
            });
            return new JsonResult(jsonData);
        }
        /// <summary>
        /// Returns the list from BindVertical under the key ddlSectors, whatever selection is
        /// posted.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] object Obj)
        {
            var jsonData = ""; 
            dynamic Jobj = JsonConvert.DeserializeObject<dynamic>(Convert.ToString(Obj));
         
            List<SelectListItem> ddlSectors = await commonFunction.BindVertical();
            jsonData = JsonConvert.SerializeObject(new
            {
                ddlSectors = ddlSectors

            });
            return new JsonResult(jsonData);
        }
        /// <summary>
        /// Returns the company groups for the posted vertical id, with a missing id treated as 0.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] object Obj)
        {
            var jsonData ="";
            int SelectedItemId;
            dynamic Jobj = JsonConvert.DeserializeObject<dynamic>(Convert.ToString(Obj));
            SelectedItemId = Jobj.p.SelectedItemId == null ? 0 : Convert.ToInt32(Jobj.p.SelectedItemId.Value);
            // BindCompanyGroup receives the selected vertical id directly.
            List<SelectListItem> ddlCompanyGroup = await commonFunction.BindCompanyGroup(SelectedItemId);
            jsonData = JsonConvert.SerializeObject(new
            {
                ddlCompanyGroup = ddlCompanyGroup

            });
            return new JsonResult(jsonData);
        }
        /// <summary>
        /// Returns companies for the posted company-group id. The key is spelled ddlCompnay, so a
        /// caller must read that exact name.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] object Obj)
        {
            var jsonData = "";
            int SelectedItemId;
            dynamic Jobj = JsonConvert.DeserializeObject<dynamic>(Convert.ToString(Obj));
            SelectedItemId = Jobj.p.SelectedItemId == null ? 0 : Convert.ToInt32(Jobj.p.SelectedItemId.Value);
            List<SelectListItem> ddlCompnay = await commonFunction.BindDropDownListCompanyGroup(SelectedItemId);
            jsonData = JsonConvert.SerializeObject(new
            {
                ddlCompnay = ddlCompnay

            });
            return new JsonResult(jsonData);
        }
        /// <summary>
        /// Returns the department list for the posted department-group id.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] object Obj)
        {
            var jsonData = "";
            dynamic Jobj = JsonConvert.DeserializeObject<dynamic>(Convert.ToString(Obj));
            int SelectedItemId = 0;
            
            SelectedItemId = Jobj.p.SelectedItemId == null ? 0 : Convert.ToInt32(Jobj.p.SelectedItemId.Value);
            // The department options come from BindDropDownTrainingCenter, keyed by the
            // department-group id.
            List<SelectListItem> ddlDepartment = await commonFunction.BindDropDownTrainingCenter(SelectedItemId);
          
            jsonData = JsonConvert.SerializeObject(new
            {
                ddlDepartment = ddlDepartment,
               
            });
            return new JsonResult(jsonData);
        }
        /// <summary>
        /// Returns the department groups for the posted function id, with a missing id treated as
        /// 0.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] object Obj)
        {
            var jsonData = "";
            dynamic Jobj = JsonConvert.DeserializeObject<dynamic>(Convert.ToString(Obj));
            int SelectedItemId = 0;
            
                SelectedItemId = Jobj.p.SelectedItemId == null ? 0 : Convert.ToInt32(Jobj.p.SelectedItemId.Value);
            List<SelectListItem> ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroup(SelectedItemId);
            jsonData = JsonConvert.SerializeObject(new
            {
                ddlDepartmentGroup = ddlDepartmentGroup

            });
            return new JsonResult(jsonData);
        }
        /// <summary>
        /// Returns the employee sub-types for the posted employee-type-group id.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] object Obj)
        {
            var jsonData = "";
            dynamic Jobj = JsonConvert.DeserializeObject<dynamic>(Convert.ToString(Obj));
            int SelectedItemId = 0;
            
            SelectedItemId = Jobj.p.SelectedItemId == null ? 0 : Convert.ToInt32(Jobj.p.SelectedItemId.Value);
            List<SelectListItem> ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubType(SelectedItemId);
            jsonData = JsonConvert.SerializeObject(new
            {
                ddlEmployeeSubType = ddlEmployeeSubType

            });
            return new JsonResult(jsonData);
        }
        /// <summary>
        /// Returns the employee types for the posted id from LoadDropDownsEmployeeType.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] object Obj)
        {
            var jsonData = "";
            dynamic Jobj = JsonConvert.DeserializeObject<dynamic>(Convert.ToString(Obj));
            int SelectedItemId = 0;
           
            SelectedItemId = Jobj.p.SelectedItemId == null ? 0 : Convert.ToInt32(Jobj.p.SelectedItemId.Value);
            List<SelectListItem> ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeType(SelectedItemId);
            jsonData = JsonConvert.SerializeObject(new
            {
                ddlEmployeeType = ddlEmployeeType

            });
            return new JsonResult(jsonData);
        }




        /// <summary>
        /// Returns the category list for the posted round id from ExaminationSetupMasterGet with
        /// the "CategoryDropdown" label.
        /// </summary>
        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody] object Obj)
        {
            var jsonData = ""; int SelectedItemId ;
            dynamic Jobj = JsonConvert.DeserializeObject<dynamic>(Convert.ToString(Obj));
            SelectedItemId = Jobj.p.SelectedItemId == null ? 0 : Convert.ToInt32(Jobj.p.SelectedItemId.Value);
            List<SelectListItem> ddlCategory = await _commonController.ExaminationSetupMasterGet(SelectedItemId,"CategoryDropdown","","","");
            jsonData = JsonConvert.SerializeObject(new
            {
                ddlCategory = ddlCategory, 
             
            });
            return new JsonResult(jsonData);
        }






        /// <summary>
        /// Builds the report from the bound filter properties and returns it as a download. Every
        /// failure path redirects to ./Index with a message in TempData.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {

                // The audit entry is written only when a user profile is in session. It records
                // the export screen id and the View action.
                if (SecuritySession.UserProfile != null)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    (int)Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExportPersonalDetailReport, "Export", 0, "", 3,
                    (int)Core.Framework.BaseFrameworkBE.AuditActionType.View, false, false, null);

                }
               
                    Core.Business.ClinicalInformationBE.Examination Objexam = new Core.Business.ClinicalInformationBE.Examination();
                    // GetSearchParameter reads SecuritySession.UserProfile without a null check.
                    // With no profile it throws, and the outer catch redirects with the
                    // loading-error message.
                    Objexam = GetSearchParameter();
                DataSet Ds;

            
                    var data  = await DataAccessObjectExam.GetEmployeewisePesonalDetail(Objexam);
                    Ds = data;


                // A file is produced only when the first table has at least one row. A null
                // DataSet, a DataSet with no tables or an empty first table all lead to the "No
                // Records Found" redirect.
                if (Ds != null && Ds.Tables.Count > 0 && Ds.Tables[0].Rows.Count > 0)
                {

                    try
                    {
                        // Errors during conversion are caught by this inner try, which logs them
                        // and redirects.
                        byte[] CompressContent = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(Ds);

                        // Both checks must pass before a file is sent. Otherwise the page is
                        // rendered directly without running OnGet, so the drop-down lists hold
                        // only what model binding filled from the post.
                        if ((Core.Common.Common.CheckNullString(CompressContent) != "") && CompressContent.Length != 0)

                        {
                            // The file name carries a timestamp with a 12-hour hh and no AM/PM
                            // marker, so exports at 03 and 15 o'clock produce the same hour part.
                            return File(CompressContent, "application/text", "ExportPersonalDetailReport-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        }
                        else
                            return Page();

                    }
                    catch (Exception ex)
                    {

                        Log.Error(ex, ex.Message);
                        // TempData keeps the message across the redirect, so the next GET of Index
                        // can show it.
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }

                }
                else
                {
                    // Reached when the query returns no usable rows.
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers the audit call, the building of the search object and the
                // data fetch.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }
        /// <summary>
        /// Copies the bound filter properties and the session's organisation and location ids into
        /// a new Examination object for GetEmployeewisePesonalDetail.
        /// </summary>
        public Core.Business.ClinicalInformationBE.Examination GetSearchParameter()
        {
           
            Core.Business.ClinicalInformationBE.Examination ObjMedicalRecord = new Core.Business.ClinicalInformationBE.Examination();

            // Store location, organisation and location come from the session profile, not from
            // the form.
            ObjMedicalRecord.StoreLocationId = Convert.ToInt32(SecuritySession.UserProfile.StoreLocationId);
            ObjMedicalRecord.OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
            if (EmployeeCode == null)
            {
                ObjMedicalRecord.EmployeeCode = "";
            }
            else
            {
                ObjMedicalRecord.EmployeeCode = EmployeeCode; 
            }
            ObjMedicalRecord.LocationId = Convert.ToInt32(SecuritySession.UserProfile.LocationId);
            // An ExaminationType of zero or below is sent as 0.
            if (ExaminationType > 0)
            {
                ObjMedicalRecord.TypeId = Convert.ToInt32(ExaminationType);
            }
            else
            {
                ObjMedicalRecord.TypeId = 0;
            }
            // SetupId equals Round in every branch, so zero or negative values pass through
            // unchanged.
            if (Round > 0)
            {
                if (ExaminationType == 1 || ExaminationType == 6)
                {
                    ObjMedicalRecord.SetupId = Convert.ToInt32(Round);
                }
                else
                    ObjMedicalRecord.SetupId = Convert.ToInt32(Round);
            }
            else
            {
                ObjMedicalRecord.SetupId = Convert.ToInt32(Round);
            }
           
           
            if (Function > 0)
            {
                ObjMedicalRecord.FunctionId = Convert.ToInt32(Function);
            }
            else
            {
                ObjMedicalRecord.FunctionId = 0;
            }
            if (DepartmentGroup > 0)
            {
                ObjMedicalRecord.DepartmentGroupId = Convert.ToInt32(DepartmentGroup);
            }
            else
            {
                ObjMedicalRecord.DepartmentGroupId = 0;
            }
            if (Department > 0)
            {
                ObjMedicalRecord.DepartmentId = Convert.ToInt32(Department);
            }
            else
            {
                ObjMedicalRecord.DepartmentId = 0;
            }
            if (Grade > 0)
            {
                ObjMedicalRecord.GradeId = Convert.ToInt32(Grade);
            }
            else
            {
                ObjMedicalRecord.GradeId = 0;
            }
            if (Designation > 0)
            {
                ObjMedicalRecord.DesignationId = Convert.ToInt32(Designation);
            }
            else
            {
                ObjMedicalRecord.DesignationId = 0;
            }
            if (JobTitle > 0)
            {
                ObjMedicalRecord.JobTitleId = Convert.ToInt32(JobTitle);
            }
            else
            {
                ObjMedicalRecord.JobTitleId = 0;
            }

            if (EmployeeType > 0)
            {
                ObjMedicalRecord.EmployeeTypeId = Convert.ToInt32(EmployeeType);
            }
            else
            {
                ObjMedicalRecord.EmployeeTypeId = 0;
            }
            if (Company > 0)
            {
                ObjMedicalRecord.CompanyId = Convert.ToInt32(Company);
            }
            else
            {
                ObjMedicalRecord.CompanyId = 0;
            }
            if (Contractor > 0)
            {
                ObjMedicalRecord.ContractorId = Convert.ToInt32(Contractor);
            }
            else
            {
                ObjMedicalRecord.ContractorId = 0;
            }
            if (Gender > 0)
            {
                ObjMedicalRecord.GenderId = Convert.ToInt32(Gender);
            }
            else
            {
                ObjMedicalRecord.GenderId = 0;
            }
            if (Status > 0)
            {
                ObjMedicalRecord.StatusId = Convert.ToInt32(Status);
            }
            else
            {
                ObjMedicalRecord.StatusId = 0;
            }
            // "35" gives 35 and an empty or null string gives 0. Text such as "3x" makes
            // Convert.ToInt32 throw a FormatException.
            if (!String.IsNullOrEmpty(AgeFrom))
            {
                ObjMedicalRecord.AgeFrom = Convert.ToInt32(AgeFrom);
            }
            else
            {
                ObjMedicalRecord.AgeFrom = 0;
            }
            if (!String.IsNullOrEmpty(AgeTo))
            {

              ObjMedicalRecord.AgeTo = Convert.ToInt32(AgeTo); }
            else
            {
                ObjMedicalRecord.AgeTo = 0;
            }
            // A null DateTime? turns into an empty string through ToString(), so this test is
            // false only when FromDate is null.
            if (!String.IsNullOrEmpty(FromDate.ToString()))
            {
                ObjMedicalRecord.FromDate = Convert.ToDateTime(FromDate);
            }
            else 
            {
                ObjMedicalRecord.FromDate =DateTime.MinValue;
            }
            // Same null test as FromDate, but an empty ToDate falls back to the current time
            // instead of a minimum.
            if (!String.IsNullOrEmpty(ToDate.ToString()))
            {
                ObjMedicalRecord.ToDate = Convert.ToDateTime(ToDate);
            }
            else
            {
                ObjMedicalRecord.ToDate = DateTime.Now;
            }
           

          
            if (EmployeeTypeGroup > 0)
            {
                ObjMedicalRecord.EmployeeTypeGroupId = Convert.ToInt32(EmployeeTypeGroup);
            }
            else
            {
                ObjMedicalRecord.EmployeeTypeGroupId = 0;
            }
            if (EmployeeSubType > 0)
            {
                ObjMedicalRecord.EmployeeSubTypeId = Convert.ToInt32(EmployeeSubType);
            }
            else
            {
                ObjMedicalRecord.EmployeeSubTypeId = 0;
            }
           
            if (EmployeeGroup > 0)
            {
                ObjMedicalRecord.EmployeeGroupId = Convert.ToInt32(EmployeeGroup);
            }
            else
            {
                ObjMedicalRecord.EmployeeGroupId = 0;
            }
            // The selected business id is stored as SectorId.
            if(Business > 0)
            {
                ObjMedicalRecord.SectorId =Convert.ToInt32(Business);
            }
            else
            {
                ObjMedicalRecord.SectorId = 0;
            }
            if (Vertical > 0)
            {
                ObjMedicalRecord.VerticalId =Convert.ToInt32(Vertical);
            }
            else
            {
                ObjMedicalRecord.VerticalId = 0;
            }
            if (CompanyGroup > 0)
            {
                ObjMedicalRecord.CompanyGroupId = Convert.ToInt32(CompanyGroup);
            }
            else
            {
                ObjMedicalRecord.CompanyGroupId = 0;
            }
            if (MedicalAgency > 0)
            {
                ObjMedicalRecord.MedicalAgencyId = Convert.ToInt32(MedicalAgency);
            }
            else
            {
                ObjMedicalRecord.MedicalAgencyId = 0;
            }
            if (TargetGroup > 0)
            {
                ObjMedicalRecord.TargetGroupId = Convert.ToInt32(TargetGroup);
            }
            else
            {
                ObjMedicalRecord.TargetGroupId = 0;
            }
            // Every id field has now been set explicitly, either to the chosen value or to 0.
            return ObjMedicalRecord;
        }
    }
}
