/*
 * Serves an employee examination-history page. A form post either loads the chosen employee's
 * examination rows into a grid or, when an Export field is posted, returns the same
 * stored-procedure result as a spreadsheet with employee header rows placed on top. A JSON post
 * builds chart series for one employee and parameter from a second stored procedure. A GET handler
 * turns an employee code into the id, name and department the form uses. Each database call here
 * is scoped by the organisation and store location in the signed-in user's session, and the export
 * and dashboard redirect both write an audit entry before responding.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.EmployeeHistory
{
    /// <summary>
    /// The constructor fills the title, permissions, department dropdown and navigation id on every
    /// request, so the handlers can read them without loading them again.
    /// </summary>
    public class IndexModel : MasterPageModel
    {

        public string ScreenName { get; set; }
        /// <summary>
        /// The export path rejects values of zero or less before touching the database, and
        /// GetDetails passes this id straight to the stored procedure.
        /// </summary>
        [BindProperty]
        public long EmployeeId { get; set; }
        /// <summary>
        /// Set in the constructor from the create permission of the employee-history task;
        /// AllowRead instead comes from the read permission of the employee medical records task.
        /// </summary>
        [BindProperty]
        public bool AllowCreate { get; set; }
        [BindProperty]
        public bool AllowRead { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public string Department { get; set; }
        [BindProperty]
        public bool IsAllTest { get; set; }
        [BindProperty]
        public string Status { get; set; }
        /// <summary>
        /// Mapped to the abnormal flag of the stored procedure: checked sends 0, unchecked sends 1,
        /// in both OnPost's export and GetDetails.
        /// </summary>
        [BindProperty]
        public bool chkAbnormalNormal { get; set; }
        /// <summary>
        /// Filled only by GetDetails, so it stays null on GET and on export posts.
        /// </summary>
        [BindProperty]
        public DataSet dsGrid { get; set; }
        /// <summary>
        /// Read from the hdnNavId query value in the constructor; only the getter is public.
        /// </summary>
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Rebuilt from configuration in the constructor and shared by every clConn and
        /// CommonFunction this page creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public readonly IHttpContextAccessor _ContextAccessor;
        public IStringLocalizer<ClinicalResource> _localizer { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Builds a new CommonFunction on each access from the current connection settings and
        /// Configuration.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public IndexModel(IStringLocalizer<ClinicalResource> localizer, IOptions<ConnectionStrings> _strConnectionString,
            IConfiguration configuration, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting) : base(httpContextAccessor, _strConnectionString)
        {
            // Must come before the title, dropdown and database helpers, since each of them reads
            // strConnectionString.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.MRO.EmployeeHistory, strConnectionString);
            _ContextAccessor = httpContextAccessor;
            GetPermission();
            // Waits on the async dropdown load with .Result, because a constructor cannot await.
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }
        /// <summary>
        /// Like commonFunction, this returns a fresh clConn every time it is read.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.EmployeeHistory, PermissionType.Create);
            AllowRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeCenter.EmployeeMedicalRecords, PermissionType.Read);
        }

        public void OnGet()
        {

        }

        /// <summary>
        /// The presence of an Export form key chooses between building a file and loading the grid;
        /// both paths call the same stored procedure. Any exception is logged, an ErrorMessage is
        /// put in TempData and the page is shown again.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (Request.Form["Export"].Count > 0)
                {
                    // Stops before any database call, so an export without a chosen employee only
                    // shows the validation message.
                    if (EmployeeId <= 0)
                    {
                        TempData["ValidationMessage"] = "Please Select Employee";
                        return Page();
                    }
                    DataSet Ds = await clConnObj.getDataSetAsync("sExamination.pExaminationEmployeeDetailGet", CommandType.StoredProcedure, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rEmployeeID",SqlDbType.BigInt,EmployeeId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile .StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgID",SqlDbType.Int,SecuritySession.UserProfile .OrgId.ToString()),
                        clConnObj.GetSqlParam("@rAbnoraml", SqlDbType.Int, chkAbnormalNormal ? 0 : 1)
                  });

                    // A null result sets no message and falls through to re-rendering the page.
                    if (Ds != null)
                    {
                        if (Ds.Tables[0].Rows.Count > 0)
                        {
                            // Removes the History column so it does not appear in the exported
                            // file.
                            Ds.Tables[0].Columns.Remove("History");
                            // Three label/value rows go in at positions 0 to 2, using the
                            // Examination Type and Parameter columns, followed by a blank row, so
                            // the query rows start at index 4. For example, code E1 becomes row 0
                            // with "Employee Code" and "E1".
                            DataRow dr1 = Ds.Tables[0].NewRow();
                            dr1["Examination Type"] = "Employee Code";
                            dr1["Parameter"] = EmployeeCode;
                            Ds.Tables[0].Rows.InsertAt(dr1, 0);

                            DataRow dr2 = Ds.Tables[0].NewRow();
                            dr2["Examination Type"] = "Employee Name";
                            dr2["Parameter"] = EmployeeName;
                            Ds.Tables[0].Rows.InsertAt(dr2, 1);

                            DataRow dr3 = Ds.Tables[0].NewRow();
                            dr3["Examination Type"] = "Department";
                            dr3["Parameter"] = Department;
                            Ds.Tables[0].Rows.InsertAt(dr3, 2);

                            DataRow dr4 = Ds.Tables[0].NewRow();
                            // This empty row separates the employee header rows from the
                            // examination rows.
                            Ds.Tables[0].Rows.InsertAt(dr4, 3);

                            DataColumnCollection columns = Ds.Tables[0].Columns;
                            DataRow dr = Ds.Tables[0].NewRow();
                            for (int i = 0; i < columns.Count; i++)
                            {
                                string columnName = columns[i].ColumnName;
                                dr[columnName] = columnName;
                            }


                            byte[] excelBytes;
                            // The audit entry is written before the bytes are built; if it throws,
                            // the catch block runs and no file is sent.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                (int)TaskId.MRO.EmployeeHistory, "Export", 0, "", 3, 2023, false, false);
                            // The whole DataSet is converted, including the inserted header rows.
                            excelBytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(Ds);
                            return File(excelBytes, "application/text", "EmployeeHistory.xls");
                        }
                        else
                        {
                            TempData["InfoMessage"] = "There is no record";
                        }
                    }
                }
                else
                {
                    // Grid path: a result that is null, has no tables or has no rows in its first
                    // table leaves the "No Record Available" message.
                    await GetDetails();
                    if (dsGrid == null || dsGrid.Tables.Count == 0 || dsGrid.Tables[0].Rows.Count <= 0)
                        TempData["InfoMessage"] = "No Record Available";
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            return Page();
        }
        public async Task<IActionResult> OnPostDashboardView(string id)
        {
            try
            {
                var value = $"{_httpContextAccessor.HttpContext.Request.Scheme}://{_httpContextAccessor.HttpContext.Request.Host}{_httpContextAccessor.HttpContext.Request.PathBase}";
                var returnUrl = $"{value}/Pages/clinicalinformation/MRO/EmployeeDashboard/Index?id=" + id;
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                (int)TaskId.MRO.EmployeeHistory, "360 View", 0, "", 3, 2023, false, false);
                return RedirectPermanent(returnUrl);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("Create");
        }

        /// <summary>
        /// Calls the same procedure as the export, but declares the employee id as Int and the
        /// abnormal flag as NVarChar, where the export uses BigInt and Int.
        /// </summary>
        public async Task GetDetails()
        {
            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationEmployeeDetailGet", CommandType.StoredProcedure, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rEmployeeID",SqlDbType.Int,EmployeeId .ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile .StoreLocationId),
                     clConnObj.GetSqlParam("@rOrgID",SqlDbType.Int,SecuritySession.UserProfile .OrgId),
                        clConnObj.GetSqlParam("@rAbnoraml", SqlDbType.NVarChar, !chkAbnormalNormal ? 1 : 0)
                });
            dsGrid = ds;
        }
        /// <summary>
        /// The body is parsed as JSON, and the EmployeeID and ParameterId values go to long.Parse
        /// and int.Parse, so they must arrive as numeric strings. Parse and database errors are not
        /// caught here.
        /// </summary>
        public async Task<JsonResult> OnPostDetailGetForChart([FromBody] object str)
        {
            dynamic str1 = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            long employeeId = long.Parse(str1.EmployeeID.Value);
            int parameterId = int.Parse(str1.ParameterId.Value);
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pExaminationEmployeeDetailGetForChart]", CommandType.StoredProcedure, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rEmployeeID",SqlDbType.BigInt,employeeId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile .StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rParameterId",SqlDbType.Int,parameterId.ToString()),
                     clConnObj.GetSqlParam("@rOrgID",SqlDbType.Int,SecuritySession.UserProfile .OrgId.ToString()),
                });
            bool isExportData = true;
            List<object> iData = new List<object>();
            //Creating List for Chart Data
            List<string> chartDatalabels = new List<string>();
            List<string> lowrangelables = new List<string>();
            List<string> linedata = new List<string>();
            List<string> chartData = new List<string>();
            List<string> lowRange = new List<string>();
            List<string> highRange = new List<string>();
            // At least three tables are required: table 0 gives bars and ranges, table 2 gives
            // line labels, and table 1 is not read. Otherwise, or when table 0 is empty, an empty
            // array is returned.
            if (ds != null && ds.Tables.Count > 2)
            {
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    //Bar Data
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        chartDatalabels.Add(dr["labels"].ToString());
                        chartData.Add(Convert.ToDecimal(dr["data"]).ToString());
                        if (Convert.ToDecimal(dr["data"]) == 0)
                        {
                            isExportData = false;
                        }
                        // Ranges are stored as "low-high": "3.5-7.2" gives 3.5 and 7.2, and a
                        // value with no dash gives an empty high part. Rows with an empty range
                        // add nothing, so the range lists can be shorter than the label list.
                        if (!String.IsNullOrEmpty(dr["NormalRange"].ToString()))
                        {
                            lowRange.Add(dr["NormalRange"].ToString().Split('-')[0].ToString());
                            string[] rangeParts = dr["NormalRange"].ToString().Split('-');
                            highRange.Add(rangeParts.Length > 1 ? rangeParts[1].ToString() : string.Empty);
                        }
                    }
                    //Line Data
                    foreach (DataRow dr in ds.Tables[2].Rows)
                    {
                        // Only the label column of table 2 is used, for the line chart's x axis.
                        lowrangelables.Add(dr["label"].ToString());

                    }

                    // Positions in the returned array: 0 holds the bar labels, 1 the bar values, 2
                    // the line labels, and 3 and 4 the low and high ranges.
                    iData.Add(chartDatalabels); // Bar x-axis Data
                    iData.Add(chartData); // Bar y-axis Data
                    iData.Add(lowrangelables); // line x-axis data
                    if (!string.IsNullOrEmpty(lowRange.ToString()))
                    {
                        iData.Add(lowRange); // lowerRange  -axis data
                        iData.Add(highRange); // higher range y-axis Data
                    }

                }
            }


            return new JsonResult(iData);
        }
        /// <summary>
        /// A missing code becomes an empty string, so GetEmployeeDetail returns id 0 and an empty
        /// code without querying the database.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            var data = await GetEmployeeDetail(EmployeeCode ?? "");
            return new JsonResult(data);
        }
        /// <summary>
        /// Copies the code, name, id, participant source type and department from the first match.
        /// When nothing matches, only the code is cleared and the other fields keep their defaults.
        /// Exceptions are logged, and the object is returned as filled so far.
        /// </summary>
        public async Task<LordeFen.Core.Application.SearchBE.EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<LordeFen.Core.Application.SearchBE.EmployeeSearch> EmployeeSearchData1 = new List<LordeFen.Core.Application.SearchBE.EmployeeSearch>(); ;
            LordeFen.Core.Application.SearchBE.EmployeeSearch EmployeeSearchData = new LordeFen.Core.Application.SearchBE.EmployeeSearch();

            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    EmployeeSearchDB objEmployee = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    // The lookup is limited to the organisation and store location in the session.
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    EmployeeSearchData1 = await objEmployee.GetEmployeeDetails(EmployeeSearchData);
                    if (EmployeeSearchData1 != null && EmployeeSearchData1.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeSearchData1[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = EmployeeSearchData1[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = EmployeeSearchData1[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = EmployeeSearchData1[0].ParticipantSourceTypeId;
                        EmployeeSearchData.DepartmentName = EmployeeSearchData1[0].DepartmentName;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }
    }

}
