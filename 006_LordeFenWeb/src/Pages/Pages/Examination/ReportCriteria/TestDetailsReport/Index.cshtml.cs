/*
 * Backs a Razor Page that gathers filter choices for an examination test-details report and passes
 * them on to a report viewer. OnGet fills most of the bound dropdown lists once, using a
 * CommonController, a CommonFunction helper, the security data layer and a stored procedure. The
 * page then posts small JSON arrays to the change handlers. Each handler takes a parent dropdown's
 * selected value and returns the dependent list, or the full list when the value is "-1".
 * OnPostProcessRequest reads a fixed-position list of 36 values, stores them as an
 * ExaminationReportCriteriaTestDetails object in TempData and returns the viewer URL. The helper
 * properties build a fresh connection or controller object on every access from
 * strConnectionString, so they depend on the constructor having set it.
 */
using LazyCache;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings built by getconnectionstring in the constructor, not the injected
        /// options; every data helper property below is created from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Passed on to ExaminationDB by DataAccessObjectExam.
        /// </summary>
        private IOptions<AppSettings> _AppSetting;
        /// <summary>
        /// Host environment handed to each CommonController that the page creates.
        /// </summary>
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Title text resolved in the constructor from this report's screen id.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// Each int property below holds the chosen id of one filter and is paired with a ddl list
        /// that holds its options; both are marked for binding on POST.
        /// </summary>
        [BindProperty]
        public int ViewMode { get; set; }

        [BindProperty]
        public int Report { get; set; }

        /// <summary>
        /// Filled by LoadReportDropDown in OnGet with report entries fetched for the signed-in
        /// user's id.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        /// <summary>
        /// Filled in OnGet from StaticDataHelper rather than from the database.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        public int ExaminationType { get; set; }

        /// <summary>
        /// Filled in OnGet by the same call, with the same arguments, that
        /// OnPostChangeddlReportType returns.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }

        [BindProperty]
        public int Test { get; set; }

        /// <summary>
        /// Filled in OnGet by LoadDropDownTest; OnPostChangeTestDropDown returns replacement lists
        /// keyed on an examination type.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlTest { get; set; }

        [BindProperty]
        public int TestParameter { get; set; }

        /// <summary>
        /// OnGet does not set this list, so it is null on first render; LoadDropDownTestParameter
        /// builds items of this shape from a test id.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlTestParameter { get; set; }

        [BindProperty]
        public int EmployeeType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }

        [BindProperty]
        public int Round { get; set; }

        /// <summary>
        /// OnGet leaves this null; OnPostOnChangeRoundDropDownList returns its options.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

        /// <summary>
        /// OnGet leaves this list null; the Filter value itself arrives at position 7 of the posted
        /// list in OnPostProcessRequest.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }

        [BindProperty]
        public int Business { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }

        [BindProperty]
        public int Vertical { get; set; }

        /// <summary>
        /// OnGet leaves this null; OnPostChangedddlSector returns vertical options for a chosen
        /// sector.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }

        [BindProperty]
        public int CompanyGroup { get; set; }

        /// <summary>
        /// OnGet leaves this null as well.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlCompanyGroup { get; set; }

        [BindProperty]
        public int Company { get; set; }

        /// <summary>
        /// Filled in OnGet; OnPostChangedddlCompnayGroup returns companies narrowed by a group id.
        /// </summary>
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

        /// <summary>
        /// OnGet leaves this null; OnPostChangeDepartmentGroupDropDown returns the departments of a
        /// department group.
        /// </summary>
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
        /// Shown and edited as day/month/year because ApplyFormatInEditMode applies the format
        /// string to input fields too; OnPostProcessRequest reads its own copy of the dates from
        /// the posted list, not from this property.
        /// </summary>
        [BindProperty]
        [DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }


        [BindProperty]
        [DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }


        /// <summary>
        /// Bound like the other fields, but OnPostProcessRequest takes participant source,
        /// reference employee and employee code from list positions 27 to 29, not from these
        /// properties.
        /// </summary>
        [BindProperty]
        public int hdnDepartment { get; set; }

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }

       


        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }

        [BindProperty]
        public string EmployeeCode { get; set; }


        /// <summary>
        /// Kept as strings here and in OnPostProcessRequest, and converted to ints only when the
        /// criteria object is built.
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
        /// Kept so that the helper properties can hand the configuration to CommonFunction and
        /// CommonController.
        /// </summary>
        public IConfiguration Configuration { get; }
        readonly StringBuilder builder1 = new StringBuilder();
        readonly StringBuilder builder2 = new StringBuilder();
        private readonly IAppCache cache = new CachingService();
        /// <summary>
        /// The injected options go only to the base class; this page's own connection settings come
        /// from getconnectionstring(configuration). Any exception is logged and swallowed, so a
        /// failure part way through leaves the remaining assignments undone while the page object
        /// is still created.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IWebHostEnvironment hostingEnvironment, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                Configuration = configuration;
               
                // Must come after the assignment above, because this call reads
                // strConnectionString.
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.TestDetailsReport, strConnectionString);
                env = hostingEnvironment;
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
        }

        /// <summary>
        /// Returns a new clConn on every read, so each use, even within one call expression, works
        /// on its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// A new CommonFunction per access; OnGet reads it once per list, creating a separate
        /// helper for each load.
        /// </summary>
        CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        /// <summary>
        /// A new SecurityDB per access; used by LoadReportDropDown.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }

        /// <summary>
        /// A new ExaminationDB per access, built from the connection settings and _AppSetting.
        /// </summary>
        public ExaminationDB DataAccessObjectExam
        {
            get
            {
                return new ExaminationDB(strConnectionString, _AppSetting);
            }
        }

        /// <summary>
        /// A new CommonController per access, used by OnGet; the post handlers declare a local with
        /// the same name, which hides this property inside them.
        /// </summary>
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }

        /// <summary>
        /// Razor Pages routes a POST with handler=ChangeddlReportType here. It reads no body and
        /// returns the same examination main-type list that OnGet loads. It has no try/catch, so a
        /// failing lookup is not turned into the 500 JSON result that the other handlers return.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlReportType()
        {
            // The local CommonController is built directly and hides the property of the same
            // name.
            CommonController _commonController = new(strConnectionString, _httpContextAccessor, Configuration, env);
            List<SelectListItem> list = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");
            return new JsonResult(list);
        }

        /// <summary>
        /// Expects a JSON array whose first element binds to SearchParam, and reads only its
        /// SelectedValue. "-1" asks for every examination type within the same fixed "7,8"
        /// argument, and any other value narrows the list by that parsed id. Success returns
        /// StatusCode 1 and a null first element returns 302. Any exception is logged and gives
        /// 500, including an empty array or a body that is not a JArray.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] object Obj)
        {
            try
            {
                // Index [0] throws on an empty array, which the catch turns into the 500 result;
                // any extra elements are ignored.
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)Obj).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];
                // A JSON null as the first element binds to null and takes the 302 branch.
                if (data != null)
                {
                    List<SelectListItem> list = new List<SelectListItem>();
                    CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

                    // This is an exact string comparison against "-1".
                    if (data.SelectedValue == "-1")
                    {
                        list = await _commonController.ExaminationTypeMasterGet(false, false, "7,8");
                    }
                    else
                    {
                        list = await _commonController.ExaminationTypeMasterGet(false, false, "7,8", DataConversion.StringToInt(data.SelectedValue));
                    }

                    // StatusCode 1 is the success value that every change handler in this page
                    // uses.
                    return new JsonResult(list) { StatusCode = 1 };

                }
                else
                {
                    return new JsonResult(0) { StatusCode = 302 };
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            // Reached only after a caught exception, because both branches above return.
            return new JsonResult(0) { StatusCode = 500 };


        }

        /// <summary>
        /// Sector change: "-1" reloads the sector list itself, and any other value returns the
        /// verticals of that sector. Body handling and status codes match
        /// OnPostChangeExaminationtypeDropDown.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] object Obj)
        {
            try
            {
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)Obj).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];
                if (data != null)
                {
                    List<SelectListItem> list = new List<SelectListItem>();
                    CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

                    if (data.SelectedValue == "-1")
                    {
                        list = await _commonController.SectorMasterGet();
                    }
                    else
                    {
                        list = await _commonController.GetVerticalDropDownListBasedOnSector(false, false, DataConversion.StringToInt(data.SelectedValue));
                    }

                    return new JsonResult(list) { StatusCode = 1 };

                }
                else
                {
                    return new JsonResult(0) { StatusCode = 302 };
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return new JsonResult(0) { StatusCode = 500 };

        }

        /// <summary>
        /// Vertical change: "-1" gives the full business list, and any other value gives the
        /// businesses under that vertical. The body shape and status codes are the same as in the
        /// other change handlers.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] object Obj)
        {
            try
            {
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)Obj).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];
                if (data != null)
                {
                    List<SelectListItem> list = new List<SelectListItem>();
                    CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

                    if (data.SelectedValue == "-1")
                    {
                        list = await _commonController.BusinessMasterGet();
                    }
                    else
                    {

                        list = await _commonController.GetBussinessDropDownListBasedOnVerticalGet(DataConversion.StringToInt(data.SelectedValue));

                    }

                    return new JsonResult(list) { StatusCode = 1 };

                }
                else
                {
                    return new JsonResult(0) { StatusCode = 302 };
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return new JsonResult(0) { StatusCode = 500 };


        }

        /// <summary>
        /// Company group change: "-1" returns all companies, and any other value returns the
        /// companies of the chosen group.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] object Obj)
        {
            try
            {
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)Obj).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];
                if (data != null)
                {
                    List<SelectListItem> list = new List<SelectListItem>();
                    CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

                    if (data.SelectedValue == "-1")
                    {
                        list = await _commonController.EmployeeCompanyMasterGet();
                    }
                    else
                    {

                        list = await _commonController.EmployeeCompanyMasterGetByGroupId(false, DataConversion.StringToInt(data.SelectedValue));
                    }

                    return new JsonResult(list) { StatusCode = 1 };

                }
                else
                {
                    return new JsonResult(0) { StatusCode = 302 };
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return new JsonResult(0) { StatusCode = 500 };

        }

        /// <summary>
        /// Department group change: "-1" returns all departments, and any other value returns those
        /// in the chosen group.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] object Obj)
        {
            try
            {
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)Obj).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];
                if (data != null)
                {
                    List<SelectListItem> list = new List<SelectListItem>();
                    CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

                    if (data.SelectedValue == "-1")
                    {
                        list = await _commonController.DepartmentMasterGet();
                    }
                    else
                    {
                        list = await _commonController.DepartmentMasterGetByGroupId(false, DataConversion.StringToInt(data.SelectedValue));
                    }

                    return new JsonResult(list) { StatusCode = 1 };

                }
                else
                {
                    return new JsonResult(0) { StatusCode = 302 };
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return new JsonResult(0) { StatusCode = 500 };


        }

        /// <summary>
        /// Fills the function list from a department choice: a selected department id narrows the
        /// functions, and "-1" gives every function.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] object Obj)
        {
            try
            {
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)Obj).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];
                if (data != null)
                {
                    List<SelectListItem> list = new List<SelectListItem>();
                    CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

                    if (data.SelectedValue == "-1")
                    {
                        list = await _commonController.EmployeeFunctionMasterGet(false);
                    }
                    else
                    {
                        list = await _commonController.EmployeeFunctionDropDownListBasedOnDepartment(DataConversion.StringToInt(data.SelectedValue));
                    }

                    return new JsonResult(list) { StatusCode = 1 };

                }
                else
                {
                    return new JsonResult(0) { StatusCode = 302 };
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return new JsonResult(0) { StatusCode = 500 };



        }

        /// <summary>
        /// Employee type group change: "-1" returns all employee types, and any other value returns
        /// the types within that group.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] object Obj)
        {
            try
            {
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)Obj).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];
                if (data != null)
                {
                    List<SelectListItem> list = new List<SelectListItem>();
                    CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

                    if (data.SelectedValue == "-1")
                    {
                        list = await _commonController.EmployeeTypeMasterGet(false);
                    }
                    else
                    {
                        list = await _commonController.EmployeeTypeDropDownListBasedOnEmployeeTypeGroup(false, DataConversion.StringToInt(data.SelectedValue));
                    }

                    return new JsonResult(list) { StatusCode = 1 };

                }
                else
                {
                    return new JsonResult(0) { StatusCode = 302 };
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return new JsonResult(0) { StatusCode = 500 };


        }

        /// <summary>
        /// Employee type change: "-1" returns all sub-types, and any other value returns the
        /// sub-types of that employee type.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] object Obj)
        {
            try
            {
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)Obj).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];
                if (data != null)
                {
                    List<SelectListItem> list = new List<SelectListItem>();
                    CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

                    if (data.SelectedValue == "-1")
                    {
                        list = await _commonController.EmployeeSubTypeMasterGet(false);
                    }
                    else
                    {

                        list = await _commonController.EmployeeSubTypeDropDownListBasedOnEmployeeType(false, DataConversion.StringToInt(data.SelectedValue));
                    }

                    return new JsonResult(list) { StatusCode = 1 };

                }
                else
                {
                    return new JsonResult(0) { StatusCode = 302 };
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return new JsonResult(0) { StatusCode = 500 };


        }

        /// <summary>
        /// Returns examination rounds: "-1" gives all rounds, and any other value gives the rounds
        /// tied to the posted test type id.
        /// </summary>
        public async Task<JsonResult> OnPostOnChangeRoundDropDownList([FromBody] object Obj)
        {
            try
            {
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)Obj).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];

                if (data != null)
                {
                    List<SelectListItem> list = new List<SelectListItem>();
                    CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

                    if (data.SelectedValue == "-1")
                    {
                        list = await _commonController.GetExaminationRound(false);
                    }
                    else
                    {
                        list = await _commonController.GetExaminationRoundRelatedTestType(false, DataConversion.StringToInt(data.SelectedValue));
                    }

                    return new JsonResult(list) { StatusCode = 1 };

                }
                else
                {
                    return new JsonResult(0) { StatusCode = 302 };
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return new JsonResult(0) { StatusCode = 500 };

        }

        /// <summary>
        /// Fetches report entries for the current user's id with the fixed argument 40. Each entry
        /// is copied into a new SelectListItem that keeps only Text and Value, with Selected
        /// cleared so that no report is preselected. On any exception, including a missing session
        /// profile, it logs and returns an empty list, so the report dropdown renders with no
        /// options instead of failing the page.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            List<SelectListItem> reportDetails = new List<SelectListItem>();
            try
            {
                // The user id comes from the session profile; the call reads no page input.
                reportDetails = SecurityServiceClient.GetReportDropDownData(SessionHelper.SecuritySession.UserProfile.UserId, 40);

                var list = reportDetails.ConvertAll(a =>
                {
                    return new SelectListItem()
                    {
                        Text = a.Text,
                        Value = a.Value,
                        Selected = false
                    };
                });
                return list;
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// The options come from StaticDataHelper, with no database call and no error handling.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {

            StaticDataHelper staticDataHelper = new StaticDataHelper();
            List<SelectListItem> list = staticDataHelper.FillReportViewModeDropDownList();
            return list;
        }

        /// <summary>
        /// Runs the test master procedure for the session's organisation and location, with the
        /// obsolete flag false. There is no try/catch here, so errors propagate to OnGet, which
        /// logs them and leaves ddlTest null.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownTest()
        {
            string procName = "[sExamination].[pTestMasterSelectForDropDown]";
            // clConnObj is read four times here, once for the call and once per parameter, so four
            // clConn instances are created. false.ToString() passes the text "False" for the bit
            // parameter.
            var reader = await clConnObj.ExecuteSQLAsync<SelectListItem>(procName, CommandType.StoredProcedure,
                   new SqlParameter[]{
                     clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.LocationId.ToString())
                   });

            // ToList copies the returned sequence into the List that the signature needs.
            return reader.ToList();
        }

        /// <summary>
        /// Test change: "-1" returns the test list from TestMasterGet(false), and any other value
        /// returns the tests for that examination type id. The status codes follow the other change
        /// handlers.
        /// </summary>
        public async Task<JsonResult> OnPostChangeTestDropDown([FromBody] object Obj)
        {
            try
            {
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)Obj).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];
                if (data != null)
                {
                    
                    List<SelectListItem> list = new List<SelectListItem>();
                    CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);

                    if (data.SelectedValue == "-1")
                    {
                        list = await _commonController.TestMasterGet(false);
                    }
                    else
                    {
                        list = await _commonController.TestMasterGetByExamType(DataConversion.StringToInt(data.SelectedValue));
                    }

                    return new JsonResult(list) { StatusCode = 1 };

                }
                else
                {
                    return new JsonResult(0) { StatusCode = 302 };
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return new JsonResult(0) { StatusCode = 500 };

        }

        /// <summary>
        /// Runs the parameter procedure for one test and organisation and turns each row of the
        /// first table into an option, with ParameterName as text and ParamterId as value. The list
        /// is declared outside the try, so an exception part way through the rows returns the items
        /// added so far. If the check below fails, the list comes back empty.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownTestParameter(int TestId,int OrgId)
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();

            string procName = "[sExamination].[pGetTestParameterByTestId]";
            try
            {
                // The parameters are passed as strings, without the size argument that
                // LoadDropDownTest uses.
                var ds = await clConnObj.getDataSetAsync(procName, CommandType.StoredProcedure,
                               new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rTestId", System.Data.SqlDbType.Int, TestId.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()),
                               });

                // The rows are read only when this check returns true; otherwise execution falls
                // through to the shared return below.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        SelectListItem selectListItem = new SelectListItem();
                        selectListItem.Text = dr.Field<string>("ParameterName");
                        selectListItem.Value = Convert.ToString(dr.Field<string>("ParamterId"));
                        selectListItems.Add(selectListItem);

                    }
                    return selectListItems;
                }
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            return selectListItems;
        }


        /// <summary>
        /// Loads the option lists in a fixed sequence, one awaited call at a time. If any load
        /// throws, the catch logs it and the page still renders, with that list and every later one
        /// left null. The report and view-mode lists are loaded first and are synchronous.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlReport = LoadReportDropDown();
                ddlReportViewMode = LoadReportViewModeDropDownList();
                // Uses the _commonController property, which builds a fresh CommonController;
                // OnPostChangeddlReportType uses the same examination main-type arguments.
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
                // Loaded last, so a failure in any earlier load leaves this list null too.
                ddlTest = await LoadDropDownTest();
            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }

        }

        /// <summary>
        /// Turns the posted criteria into an ExaminationReportCriteriaTestDetails object in
        /// TempData and returns the viewer URL. The first array element's SelectedList must hold at
        /// least 36 values in the fixed order read below; with fewer, ElementAt throws and the
        /// handler returns 500. An empty SelectedList skips all of this and returns StatusCode 300
        /// with an empty url.
        /// </summary>
        public async Task<JsonResult> OnPostProcessRequest([FromBody] object fromdata)
        {
            try
            {
                SearchParam data = ((Newtonsoft.Json.Linq.JArray)fromdata).ToObject<List<SearchParam>>().Cast<SearchParam>().ToList()[0];
                // A fresh GUID per request is appended to the URL; nothing else in this handler
                // uses it.
                string guid = Guid.NewGuid().ToString();
                string url = string.Empty;
                if (data != null)
                {
                    // These locals share names with the page's bound properties and hide them in
                    // this method, so the criteria object is built only from the posted list,
                    // never from bound values. They are used only when SelectedList is non-empty.
                    int ReportId = 0;
                    int ReportViewMode = 0;
                    int ExaminationMainType = 0;
                    int TestId = 0;
                    int TestParameterId = 0;
                    int EmployeeType = 0;
                    int RoundId = 0;
                    int Filter = 0;
                    int Business = 0;
                    int Vertical = 0;
                    int CompanyGroup =0;
                    int Company = 0;
                    int EmployeeGroup = 0;
                    int Department = 0;
                    int HazardousIndex = 0;
                    int HealthIndex = 0;
                    int Contractor = 0;
                    int EmployeeTypeGroup = 0;
                    int EmployeeSubType = 0;
                    int Function = 0;
                    int DepartmentGroup = 0;
                    int CostCenter = 0;
                    int Grade = 0;
                    int Designation = 0;
                    int JobTitle = 0;
                    // NullDateTime gives the non-nullable locals a starting value, which positions
                    // 25 and 26 replace.
                    DateTime FromDate = DateTimeFormat.NullDateTime();
                    DateTime ToDate = DateTimeFormat.NullDateTime();

                    int ParticipantSourceTypeId = 0;
                    string ReferenceEmployeeId = string.Empty;
                    string EmployeeCode = string.Empty;
                    string AgeFrom = string.Empty;
                    string AgeTo = string.Empty;
                    int Gender = 0;
                    int Status = 0;
                    int MedicalAgency = 0;
                    int TargetGroup = 0;

                    // Positions are fixed: 0 report, 1 view mode, 2 examination main type, 3 test,
                    // 4 test parameter, 5 employee type, 6 round, 7 filter, 8 business, 9
                    // vertical, 10 company group, 11 company, 12 employee group, 13 department, 14
                    // hazardous index, 15 health index, 16 contractor, 17 employee type group, 18
                    // employee sub-type, 19 function, 20 department group, 21 cost center, 22
                    // grade, 23 designation, 24 job title, 25 from date and 26 to date.
                    if (data.SelectedList.Count > 0)
                    {
                        List<object> datalistdata = data.SelectedList;
                        // Each value goes through ObjectToString and then StringToInt, so adding
                        // or reordering a field means changing these indexes and the array's
                        // builder together.
                        ReportId = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(0)));
                        ReportViewMode = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(1)));
                        ExaminationMainType = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(2)));
                        TestId = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(3)));
                        TestParameterId = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(4)));
                        EmployeeType = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(5)));
                        RoundId = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(6)));
                        Filter = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(7)));
                        Business = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(8)));
                        Vertical = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(9)));
                        CompanyGroup = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(10)));
                        Company = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(11)));
                        EmployeeGroup = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(12)));
                        Department = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(13)));
                        HazardousIndex = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(14)));
                        HealthIndex = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(15)));
                        Contractor = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(16)));
                        EmployeeTypeGroup = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(17)));
                        EmployeeSubType = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(18)));
                        Function = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(19)));
                        DepartmentGroup = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(20)));
                        CostCenter = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(21)));
                        Grade = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(22)));
                        Designation = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(23)));
                        JobTitle = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(24)));
                        // Dates are parsed from their string form; any format rules belong to
                        // DataConversion.StringToDateTime.
                        FromDate = DataConversion.StringToDateTime(DataConversion.ObjectToString(datalistdata.ElementAt(25)));
                        ToDate = DataConversion.StringToDateTime(DataConversion.ObjectToString(datalistdata.ElementAt(26)));

                        // Positions continue with 27 participant source type, 28 reference
                        // employee id, 29 employee code, 30 age from, 31 age to, 32 gender, 33
                        // status, 34 medical agency and 35 target group; positions 28 to 31 stay
                        // strings.
                        ParticipantSourceTypeId = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(27)));
                        ReferenceEmployeeId = DataConversion.ObjectToString(datalistdata.ElementAt(28));
                        EmployeeCode = DataConversion.ObjectToString(datalistdata.ElementAt(29));
                        AgeFrom = DataConversion.ObjectToString(datalistdata.ElementAt(30));
                        AgeTo = DataConversion.ObjectToString(datalistdata.ElementAt(31));
                        Gender = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(32)));
                        Status = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(33)));
                        MedicalAgency = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(34)));
                        TargetGroup = DataConversion.StringToInt(DataConversion.ObjectToString(datalistdata.ElementAt(35)));

                        // AgeFrom and AgeTo become ints only here. Each local maps to the matching
                        // property, except that ReportId goes to Report and ReportViewMode goes to
                        // ViewMode.
                        ExaminationReportCriteriaTestDetails obj = new ExaminationReportCriteriaTestDetails()
                        {
                            AgeFrom = DataConversion.StringToInt(AgeFrom),
                            AgeTo = DataConversion.StringToInt(AgeTo),
                            Department = Department,
                            EmployeeType = EmployeeType,
                            ExaminationMainType = ExaminationMainType,
                            FromDate = FromDate,
                            Gender = Gender,
                            ParticipantSourceTypeId = ParticipantSourceTypeId,
                            ReferenceEmployeeId = ReferenceEmployeeId,
                            Report = ReportId,
                            RoundId = RoundId,
                            Status = Status,
                            TestId = TestId,
                            Filter = Filter,
                            TestParameterId = TestParameterId,
                            ToDate = ToDate,
                            ViewMode = ReportViewMode,
                            Business = Business,
                            Vertical = Vertical,
                            Company = Company,
                            CompanyGroup = CompanyGroup,
                            Contractor = Contractor,
                            CostCenter = CostCenter,
                            Designation = Designation,
                            Grade = Grade,
                            DepartmentGroup = DepartmentGroup,
                            EmployeeGroup = EmployeeGroup,
                            EmployeeTypeGroup = EmployeeTypeGroup,
                            EmployeeSubType = EmployeeSubType,
                            JobTitle = JobTitle,
                            Function = Function,
                            HazardousIndex = HazardousIndex,
                            HealthIndex = HealthIndex,
                            MedicalAgency = MedicalAgency,
                            EmployeeCode = EmployeeCode,
                            TargetGroup = TargetGroup,

                        };

                        // TempData keeps the object for a later request under this fixed key, so
                        // if the same user prepares a second report before the first is read, the
                        // later one overwrites the earlier.
                        TempData["ExaminationReportCriteriaTestDetails"] = obj;

                        // Example: a ReportId of 5 gives
                        // /Pages/Examination/ExaminationReportViewer?ReportType=5&guid= followed
                        // by the new GUID.
                        url = "/Pages/Examination/ExaminationReportViewer?ReportType=" + ReportId + "&guid=" + guid;

                    }


                    // Returned both for a filled and for an empty SelectedList; the only
                    // difference the caller sees is an empty url.
                    return new JsonResult(new { url }) { StatusCode = 300 };

                }
                else
                {
                    // A null first element gives StatusCode 0 here, while the change handlers use
                    // 302 for the same case.
                    return new JsonResult(0) { StatusCode = 0 };
                }

            }
            catch (Exception exc)
            {
                Serilog.Log.Error(exc, exc.Message);
            }
            // Reached only after a logged exception, such as a short SelectedList or a body that
            // is not a JSON array.
            return new JsonResult(0) { StatusCode = 500 };
        }
    }
}
