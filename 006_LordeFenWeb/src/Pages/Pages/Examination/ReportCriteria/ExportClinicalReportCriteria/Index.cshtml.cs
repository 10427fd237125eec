/*
 * Backs a Razor page that exports an employee-wise clinical report as a downloadable spreadsheet
 * file. A GET fills the filter dropdowns through CommonFunction, CommonController and one direct
 * SQL query for templates. JSON post handlers return narrowed option lists whenever a parent
 * filter changes, such as business, vertical, examination type or round. On export,
 * GetSearchParameter gathers the posted filters and the signed-in user's org, location and store
 * ids into an Examination object. ExaminationDB then returns a DataSet, and ExportToExcelCommon
 * turns it into file bytes. Every data-access helper is built fresh on each use from the
 * connection settings the constructor sets, so every query depends on those settings.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LordeFen.Core.Components.AlertBE;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings used by every data-access object on this page. The constructor
        /// replaces the injected value with the result of getconnectionstring, so all queries here
        /// use that result.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString { get; set; }

        /// <summary>
        /// Host environment handed to each CommonController instance. It stays null if an earlier
        /// step in the constructor throws.
        /// </summary>
        private readonly IWebHostEnvironment? env;

        private IOptions<AppSettings> _AppSetting;

        /// <summary>
        /// Title resolved once in the constructor from the export-clinical-report screen id.
        /// </summary>
        public string ScreenName { get; set; }

        #region Properties

        [BindProperty]                                                                                                                                                                                                  
        public List<SelectListItem> ddlReportViewMode { get; set; }

        /// <summary>
        /// Selected examination type id. GetSearchParameter forwards it as TypeId, and any zero or
        /// negative value becomes 0.
        /// </summary>
        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlTest { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlTemplate { get; set; }

        /// <summary>
        /// Selected test id. Its option list is refilled by the examination-type, employee-type and
        /// round handlers.
        /// </summary>
        [BindProperty]
        public int Test { get; set; }

        [BindProperty]
        public int EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }

        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

        [BindProperty]
        public int Business { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }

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
        /// Optional start of the date range, shown as dd/MM/yyyy. If it is left empty,
        /// GetSearchParameter sends DateTime.MinValue.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        /// <summary>
        /// Optional end of the date range. If it is left empty, GetSearchParameter uses the moment
        /// of export.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public int hdnDepartment { get; set; }

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }

        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }

        /// <summary>
        /// Passed to the search object exactly as posted, including null when the box is empty.
        /// </summary>
        [BindProperty]
        public string EmployeeCode { get; set; }

        /// <summary>
        /// Kept as text and parsed with int.Parse only at export time. A value such as "4a" throws
        /// there, and the export ends in the generic error redirect.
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
        /// Set once in the constructor and passed to every CommonFunction and CommonController this
        /// page creates.
        /// </summary>
        public IConfiguration Configuration { get; }

        #endregion

        #region DataAccess
        /// <summary>
        /// Each read builds a new clConn. LoadTemplateDropDown reads it four times, once for the
        /// query and three times for parameters, and gets four separate instances.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Like the other members in this region, this creates a new CommonFunction on every
        /// access. OnGet therefore constructs one per dropdown it loads.
        /// </summary>
        private Common.CommonFunction commonFunction => new Common.CommonFunction(strConnectionString, Configuration);
        public LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB SecurityServiceClient => new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB(strConnectionString);
        private Portal.Portal.Service.ExaminationService ExaminationServiceClient => new Portal.Portal.Service.ExaminationService(strConnectionString);
        /// <summary>
        /// Also receives _AppSetting, which the other data-access objects here do not take.
        /// </summary>
        public ExaminationDB DataAccessObjectExam => new ExaminationDB(strConnectionString, _AppSetting);


        #endregion
        /// <summary>
        /// The base class receives the injected connection strings, but this class keeps its own
        /// copy from getconnectionstring(configuration). Any exception is logged and swallowed, so
        /// the page still constructs, with the fields after the failing step left unset.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment hostingEnvironment, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run before SetScreenTitle, which reads strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                // If this throws, Configuration and env below are never assigned.
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ExportClinicalReport, strConnectionString);
                Configuration = configuration;
                env = hostingEnvironment;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// A new controller on every access. OnPostChangeEmployeetypeDropDown reads it three times
        /// and so creates three instances.
        /// </summary>
        public Controllers.CommonController _commonController => new Controllers.CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

        #region CascadingDropDown

        /// <summary>
        /// Runs when the examination type changes. It returns rounds and tests for the new type,
        /// scoped to the user's location, org and store. The test list here is not yet narrowed by
        /// round; OnPostOnChangeRoundDropDownList does that once a round is picked.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlExaminationType([FromBody] dynamic Obj)
        {
            Core.Business.ClinicalInformationBE.Examination searchClinical = new Core.Business.ClinicalInformationBE.Examination();
            // Values are read from the posted JSON body by name and cast to int, so the client
            // must send a numeric ExaminationType.
            searchClinical.TypeId = (int)Obj.ExaminationType;
            searchClinical.LocationId = SecuritySession.UserProfile.LocationId;
            searchClinical.OrgId = SecuritySession.UserProfile.OrgId;
            searchClinical.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            List<SelectListItem> ddlRound = await _commonController.LoadDropDownsExaminationRound(searchClinical);
            List<SelectListItem> ddlTest = await _commonController.LoadDropDownsExaminationTest(searchClinical);

            return new JsonResult(new
            {
                successMessage = "Success !",
                ddlRound = ddlRound,
                ddlTest = ddlTest
            });
        }
        /// <summary>
        /// Runs when the business (sector) changes. It returns the verticals and the companies
        /// under that business, so the company list shrinks before any vertical is chosen.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] dynamic Obj)
        {
            CommonFunction fn = new CommonFunction(strConnectionString, Configuration);
            List<SelectListItem> ddlVertical = await fn.LoadDropDownsVertical((int)Obj.Business);
            List<SelectListItem> ddlCompany = await fn.LoadDropDownsEmployeeCompanyMaster((int)Obj.Business);
            return new JsonResult(new
            {
                successMessage = "Success !",
                ddlVertical = ddlVertical,
                ddlCompany = ddlCompany
            });
        }
        /// <summary>
        /// The body must carry both Business and Vertical, because companies are filtered by the
        /// pair while company groups depend only on the vertical.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] dynamic Obj)
        {
            CommonFunction fn = new CommonFunction(strConnectionString, Configuration);
            List<SelectListItem> ddlCompanyGroup = await fn.LoadDropDownsCompanyGroup((int)Obj.Vertical);
            List<SelectListItem> ddlCompany = await fn.LoadDropDownsEmployeeCompanyMaster((int)Obj.Business, (int)Obj.Vertical);
            return new JsonResult(new
            {
                successMessage = "Success !",
                ddlCompanyGroup = ddlCompanyGroup,
                ddlCompany = ddlCompany
            });
        }
        /// <summary>
        /// Passes 0 for business and vertical so that only the chosen company group narrows the
        /// company list.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] dynamic Obj)
        {
            CommonFunction fn = new CommonFunction(strConnectionString, Configuration);
            List<SelectListItem> ddlCompany = (List<SelectListItem>)await fn.LoadDropDownsEmployeeCompanyMaster(0, 0, (int)Obj.CompanyGroup);
            return new JsonResult(new
            {
                successMessage = "Success !",
                ddlCompany = ddlCompany
            });
        }

        /// <summary>
        /// Returns the departments belonging to the posted department group.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] dynamic Obj)
        {
            CommonFunction fn = new CommonFunction(strConnectionString, Configuration);
            List<SelectListItem> ddlDepartment = await fn.LoadDropDownsDepartmentMaster((int)Obj.DepartmentGroup);
            return new JsonResult(new
            {
                successMessage = "Success !",
                ddlDepartment = ddlDepartment
            });
        }

        /// <summary>
        /// Sends the current Grade and Designation values along with Function to the designation
        /// loader. The client must post all three.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] dynamic Obj)
        {
            CommonFunction fn = new CommonFunction(strConnectionString, Configuration);
            List<SelectListItem> ddlDesignation = await fn.LoadDropDownsEmployeeDesignationMasterbyFunction((int)Obj.Function, (int)Obj.Grade, (int)Obj.Designation);
            return new JsonResult(new
            {
                successMessage = "Success !",
                ddlDesignation = ddlDesignation
            });
        }
        /// <summary>
        /// Refreshes both the sub-type and the type lists for the chosen group. Each loader also
        /// receives the current selection of its own list.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] dynamic Obj)
        {
            CommonFunction fn = new CommonFunction(strConnectionString, Configuration);
            List<SelectListItem> ddlEmployeeSubType = await fn.LoadDropDownsEmployeeSubTypeMasterbyEmployeeTypeGroup((int)Obj.EmployeeTypeGroup, (int)Obj.EmployeeSubType);
            List<SelectListItem> ddlEmployeeType = await fn.LoadDropDownsEmployeeTypeMasterByEmployeeTypeGroup((int)Obj.EmployeeTypeGroup, (int)Obj.EmployeeType);
            return new JsonResult(new
            {
                successMessage = "Success !",
                ddlEmployeeSubType = ddlEmployeeSubType,
                ddlEmployeeType = ddlEmployeeType
            });
        }
        /// <summary>
        /// Runs when the employee type changes. It reloads the examination types with the same
        /// "7,8" argument OnGet uses, and the rounds and tests for the posted ExaminationType. It
        /// also reloads the employee types. Assigning ddlExaminationType here only feeds the JSON
        /// reply, since this handler renders no page.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] dynamic Obj)
        {
            ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");

            Core.Business.ClinicalInformationBE.Examination searchClinical = new Core.Business.ClinicalInformationBE.Examination();
            searchClinical.TypeId = (int)Obj.ExaminationType;
            searchClinical.LocationId = SecuritySession.UserProfile.LocationId;
            searchClinical.OrgId = SecuritySession.UserProfile.OrgId;
            searchClinical.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            List<SelectListItem> ddlRound = await _commonController.LoadDropDownsExaminationRound(searchClinical);
            List<SelectListItem> ddlTest = await _commonController.LoadDropDownsExaminationTest(searchClinical);

            CommonFunction fn = new CommonFunction(strConnectionString, Configuration);
            List<SelectListItem> ddlEmployeeType = await fn.LoadDropDownsEmployeeTypeMaster((int)Obj.EmployeeType);
            return new JsonResult(new
            {
                successMessage = "Success !",
                ddlExaminationType = ddlExaminationType,
                ddlRound = ddlRound,
                ddlTest = ddlTest,
                ddlEmployeeType = ddlEmployeeType
            });
        }

        /// <summary>
        /// Narrows the test list by both ExaminationType and the chosen Round, which is passed as
        /// SetupId.
        /// </summary>
        public async Task<JsonResult> OnPostOnChangeRoundDropDownList([FromBody] dynamic Obj)
        {
            Core.Business.ClinicalInformationBE.Examination searchClinical = new Core.Business.ClinicalInformationBE.Examination();
            searchClinical.TypeId = (int)Obj.ExaminationType;
            searchClinical.SetupId = (int)Obj.Round;
            searchClinical.LocationId = SecuritySession.UserProfile.LocationId;
            searchClinical.OrgId = SecuritySession.UserProfile.OrgId;
            searchClinical.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            List<SelectListItem> ddlTest = await _commonController.LoadDropDownsExaminationTest(searchClinical);
            return new JsonResult(new
            {
                successMessage = "Success !",
                ddlTest = ddlTest
            });
        }

        #endregion
        /// <summary>
        /// Builds template options with direct SQL. UNION ALL puts a placeholder row with Value 0
        /// and "--Select Template--" first. Distinct non-obsolete templates whose LocationId equals
        /// the user's OrgId follow, with a null TemplateName shown as empty text.
        /// </summary>
        public async Task<List<SelectListItem>> LoadTemplateDropDown()
        {
            string sql = @"SELECT 0 as Value, '--Select Template--' as Text
                        UNION ALL
                        SELECT distinct at.Id as Value, isnull(at.TemplateName,'') as Text
                        FROM [dbo].[ApplicationTemplate] (NOLOCK) at
                        WHERE 1 = 1 AND at.IsObsolete = @rIsObsolete AND at.LocationId = @rOrgId --AND at.StoreLocationId = @rLocationId";

            // IsObsolete is bound as a Bit from false.ToString(), and OrgId as a 4-byte Int taken
            // from the session profile.
            IEnumerable<SelectListItem> ddlList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new SqlParameter[] {
                 clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,1,false.ToString()),
                 clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rLocationId",System.Data.SqlDbType.Int,4,SecuritySession.UserProfile.LocationId.ToString()),
            });

            // Materialises the query result so callers get a List they can enumerate more than
            // once.
            return ddlList.ToList();
        }

        #region PageMethods

        /// <summary>
        /// Loads the filter lists one after another. An exception stops at that step, leaves every
        /// later list null and is only logged. Rounds, tests, verticals, company groups and
        /// departments are not loaded here; their options arrive as JSON from the cascading
        /// handlers.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // Uses the same "7,8" argument as OnPostChangeEmployeetypeDropDown, so the list is
                // the same on first load and after an employee-type change.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");
                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
                ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
                ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();
                ddlFunction = await commonFunction.LoadDropDownsFunction();
                ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                ddlDesignation = await commonFunction.LoadDropDownsEmployeeDesignationMaster();
                ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();
                ddlCompany = await commonFunction.LoadDropDownsEmployeeCompanyMaster();
                ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();
                ddlContractor = await commonFunction.LoadDropDownsContractor();
                ddlGender = await commonFunction.LoadDropDownsGenderMaster();
                ddlStatus = await commonFunction.LoadDropDownsStatus();
                ddlGrade = await commonFunction.LoadDropDownsGradeMaster();
                ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                ddlTargetGroup = await commonFunction.LoadDropDownsTargetGroupMaster();
                ddlMedicalAgency = await commonFunction.LoadDropDownsMedicalAgencyMaster();
                // Templates come from this page's own SQL query rather than from CommonFunction.
                ddlTemplate = await LoadTemplateDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Writes an audit entry, builds the search object, fetches the report data and converts it
        /// to bytes. The outcomes are a file download, Page() when the conversion yields no bytes,
        /// or a redirect to Index with "No Records Found" or "Error on loading data" in TempData. A
        /// redirect sends the browser back through OnGet, which reloads the dropdowns.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                // The audit record is written only when a session profile exists. It logs an
                // "Export" action for this screen with the EXCEL format value and the clinical
                // activity event id.
                if (SecuritySession.UserProfile != null)
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ExportClinicalReport, "Export", 0, "", ExportFormatTypeEnum.EXCEL.GetHashCode(), (int)EventIdEnum.EVE_CLINICAL_ACTIVITY_LOG, false, false);

                Core.Business.ClinicalInformationBE.Examination objBe = GetSearchParameter();

                // The DataSet passes only if it has at least one table and its first table has
                // rows. Later tables are not checked but are still exported.
                var dts = await DataAccessObjectExam.GetEmployeewiseGeneralTemplateValue(objBe);
                if (dts != null && dts.Tables.Count > 0 && dts.Tables[0].Rows.Count > 0)
                {
                    try
                    {
                        // Conversion failures are caught by the inner catch below, which logs them
                        // and redirects.
                        Byte[] arBytes = Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dts);

                        if (Core.Common.Common.CheckNullString(arBytes) != "" && arBytes.Length > 0)
                        {
                            // The file name carries a dd_MM_yyyy_hh_mm_ss stamp. hh is the 12-hour
                            // clock, so exports at 02:05:09 and 14:05:09 both end in
                            // "_02_05_09.xls". The content type sent is application/text even
                            // though the extension is .xls.
                            return File(arBytes, "application/text", "Employeewise Clinical value Report-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        }
                        else
                        {
                            // Renders the page in place, with no TempData message, when the
                            // converter returns no usable bytes.
                            return Page();
                        }

                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                        // TempData survives the redirect, so Index can show this message on the
                        // next GET.
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                else
                {
                    // Reached when the call returns null, no tables or an empty first table.
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the audit write, from GetSearchParameter (for example a
                // non-numeric age), and from the data fetch.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }

        /// <summary>
        /// Copies the bound filters into a new Examination and takes org, location and store ids
        /// from the session profile. Each integer filter keeps its value only when it is positive;
        /// otherwise it is sent as 0. For example, Grade 12 gives GradeId 12, and Grade -3 gives
        /// GradeId 0.
        /// </summary>
        private Core.Business.ClinicalInformationBE.Examination GetSearchParameter()
        {
            Core.Business.ClinicalInformationBE.Examination objBe = new Core.Business.ClinicalInformationBE.Examination();
            objBe.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            objBe.OrgId = SecuritySession.UserProfile.OrgId;
            objBe.EmployeeCode = EmployeeCode;
            objBe.LocationId = SecuritySession.UserProfile.LocationId;
            if (ExaminationType > 0)
            {
                objBe.TypeId = ExaminationType;
            }
            else
            {
                objBe.TypeId = 0;
            }
            // Both branches copy Round unchanged, so SetupId equals the posted Round for every
            // examination type, including 0 when no round was picked.
            if (Round > 0 && (ExaminationType == 1 || ExaminationType == 6))
            {
                objBe.SetupId = Round;
            }
            else
            {
                objBe.SetupId = Round;
            }
            if (Test > 0)
            {
                objBe.TestId = Test;
            }
            else
            {
                objBe.TestId = 0;
            }
            if (Function > 0)
            {
                objBe.FunctionId = Function;
            }
            else
            {
                objBe.FunctionId = 0;
            }
            if (DepartmentGroup > 0)
            {
                objBe.DepartmentGroupId = DepartmentGroup;
            }
            else
            {
                objBe.DepartmentGroupId = 0;
            }
            if (Department > 0)
            {
                objBe.DepartmentId = Department;
            }
            else
            {
                objBe.DepartmentId = 0;
            }
            if (Grade > 0)
            {
                objBe.GradeId = Grade;
            }
            else
            {
                objBe.GradeId = 0;
            }
            if (Designation > 0)
            {
                objBe.DesignationId = Designation;
            }
            else
            {
                objBe.DesignationId = 0;
            }
            if (JobTitle > 0)
            {
                objBe.JobTitleId = JobTitle;
            }
            else
            {
                objBe.JobTitleId = 0;
            }
            if (EmployeeType > 0)
            {
                objBe.EmployeeTypeId = EmployeeType;
            }
            else
            {
                objBe.EmployeeTypeId = 0;
            }
            if (Company > 0)
            {
                objBe.CompanyId = Company;
            }
            else
            {
                objBe.CompanyId = 0;
            }
            if (Contractor > 0)
            {
                objBe.ContractorId = Contractor;
            }
            else
            {
                objBe.ContractorId = 0;
            }
            if (Gender > 0)
            {
                objBe.GenderId = Gender;
            }
            else
            {
                objBe.GenderId = 0;
            }
            if (Status > 0)
            {
                objBe.StatusId = Status;
            }
            else
            {
                objBe.StatusId = 0;
            }
            // An empty AgeFrom gives 0, and "35" gives 35. A non-numeric value throws, and
            // OnPostExport's outer catch handles it.
            if (!string.IsNullOrEmpty(AgeFrom))
            {
                objBe.AgeFrom = int.Parse(AgeFrom);
            }
            else
            {
                objBe.AgeFrom = 0;
            }
            // AgeTo follows the same rule as AgeFrom: empty gives 0, and text that is not a number
            // throws.
            if (!string.IsNullOrEmpty(AgeTo))
            {
                objBe.AgeTo = int.Parse(AgeTo);
            }
            else
            {
                objBe.AgeTo = 0;
            }
            // ToString on an empty nullable DateTime returns an empty string, so this is a
            // has-value test. No date selected gives DateTime.MinValue.
            if (!string.IsNullOrEmpty(FromDate.ToString()))
            {
                objBe.Fromdate = FromDate;
            }
            else
            {
                objBe.Fromdate = DateTime.MinValue;
            }
            // With no end date the range runs up to DateTime.Now, taken when the export request
            // runs.
            if (!string.IsNullOrEmpty(ToDate.ToString()))
            {
                objBe.Todate = ToDate;
            }
            else
            {
                objBe.Todate = DateTime.Now;
            }
            if (EmployeeTypeGroup > 0)
            {
                objBe.EmployeeTypeGroupId = EmployeeTypeGroup;
            }
            else
            {
                objBe.EmployeeTypeGroupId = 0;
            }
            if (EmployeeSubType > 0)
            {
                objBe.EmployeeSubTypeId = EmployeeSubType;
            }
            else
            {
                objBe.EmployeeSubTypeId = 0;
            }
            if (EmployeeGroup > 0)
            {
                objBe.EmployeeGroupId = EmployeeGroup;
            }
            else
            {
                objBe.EmployeeGroupId = 0;
            }
            // The Business selection is stored under SectorId, matching the sector handler that
            // filters verticals by Business.
            if (Business > 0)
            {
                objBe.SectorId = Business;
            }
            else
            {
                objBe.SectorId = 0;
            }
            if (Vertical > 0)
            {
                objBe.VerticalId = Vertical;
            }
            else
            {
                objBe.VerticalId = 0;
            }
            if (CompanyGroup > 0)
            {
                objBe.CompanyGroupId = CompanyGroup;
            }
            else
            {
                objBe.CompanyGroupId = 0;
            }
            if (MedicalAgency > 0)
            {
                objBe.MedicalAgencyId = MedicalAgency;
            }
            else
            {
                objBe.MedicalAgencyId = 0;
            }
            // Like every other integer filter, a TargetGroup of zero or below is sent as 0.
            if (TargetGroup > 0)
            {
                objBe.TargetGroupId = TargetGroup;
            }
            else
            {
                objBe.TargetGroupId = 0;
            }
            // Every integer filter field on the returned object is 0 or a positive id.
            return objBe;
        }

        #endregion PageMethods

    }
}
