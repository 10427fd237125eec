/*
 * Backs a page that assigns survey templates to employees: it loads lookup lists, searches or
 * imports employees, and saves the assignment. CommonAssignSurveyMaster works out the create,
 * update and delete permission flags and runs a batched lookup query. CreateModel's constructor
 * copies those flags before any handler runs, and both save handlers refuse to write unless the
 * create flag is set. The JSON handlers mostly pass their arguments to AssignSurveyMasterDB and
 * send its result back. They log exceptions and return an empty string or a status object instead.
 * Every read of the helper, data-access and connection properties builds a new instance.
 */
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.AssignSurveyMaster
{
    /// <summary>
    /// Helper built by CreateModel each time it is needed, so it carries no state beyond the
    /// connection options and configuration passed in.
    /// </summary>
    public class CommonAssignSurveyMaster
    
    {
        /// <summary>
        /// Kept only so that clConnObj can build a connection helper on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;


        public CommonAssignSurveyMaster(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            Configuration = configuration;
        }
        /// <summary>
        /// Expression-bodied, so each read creates a new clConn; LoadAllDropDown reads it once for
        /// the query and once per parameter.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj => new Core.Common.clConn(strConnectionString);
        /// <summary>
        /// Checks the session user's rights on the AssignSurveyMaster task and returns them in a
        /// fixed order: Item1 create, Item2 update, Item3 delete. Callers depend on that order.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission()
        {
            bool isPermissionSave = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.AssignSurveyMaster, PermissionType.Create);
            bool isPermissionModify = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.AssignSurveyMaster, PermissionType.Update);
            bool isPermissionDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.AssignSurveyMaster, PermissionType.Delete);


            return new Tuple<bool, bool, bool>(isPermissionSave, isPermissionModify, isPermissionDelete);
        }

        public async Task<DataSet> LoadAllDropDown()
        {
            // Shared condition for the second SELECT. A row with a null StoreLocationId matches
            // every user; otherwise it must equal the session user's store location.
            string Filter = " MainTypeId=@rMainTypeId AND IsClosed=@rIsClosed AND IsObsolete=@rIsObsolete "
                + " AND ((StoreLocationId IS NULL) OR (StoreLocationId=@rStoreLocationId)) ";


            // Four SELECTs are joined into one batch, so the DataSet holds four tables in this
            // order: survey masters, setup entries, department groups (sorted by title) and
            // employee companies. Each fragment starts with a space so the statements never run
            // together when concatenated.
            string Query = " select Id,Title from sSupport.tHealthSurveyMaster where IsObsolete=@rIsObsolete and OrgId=@rOrgId";
            Query += " select Id,Title from sExamination.vExtSetupMaster where " + Filter;
            Query += " select Id,Title from sCommon.tDepartmentGroupMaster where OrgId = @rOrgId Order by Title asc";
            Query += " select Id,Title from  sHrm.tEmployeeCompanyMaster where OrgId = @rOrgId and IsObsolete=0";

            // One parameter set serves the whole batch; @rOrgId and @rIsObsolete are each used by
            // more than one statement, and every statement only uses the names it references.
            DataSet ds = await clConnObj.getDataSetAsync(Query, CommandType.Text,
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, "1"),
            clConnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, false.ToString()),
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
            );
            return ds;
        }
    }

    /// <summary>
    /// Page model for creating an assignment; the page's AJAX calls reach the OnGet…/OnPost…
    /// handlers below by handler name.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        public readonly IConfiguration Configuration;
        public readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Used only to build AssignSurveyMasterDB.
        /// </summary>
        private readonly IOptions<AppSettings> appSettings;
        
        public string ScreenName { get; set; }

        /// <summary>
        /// Filled from GetPermission in the constructor; AllowCreate is the gate checked by
        /// OnPostAssignSurveyMasterDetailSaveOrUpdate and OnPostAssignSurveyMasterSave.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }


        /// <summary>
        /// Set from the query string in the constructor; on a POST, model binding runs after
        /// construction and can replace that value with a posted field.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }

        [BindProperty]
        public int HealthSurveyId { get; set; }

        public List<Core.Business.Support.HealthSurveyBE.AssignSurveyMaster> SurveyTemplateMasterList { get; set; }

        public List<SelectListItem> _ddlSurveyTemplate { get; set; } // Survey Template Dropdown

        /// <summary>
        /// These four are filled only when OnGet receives the full set of encoded employee values;
        /// otherwise they keep their defaults (0 or null).
        /// </summary>
        public long EmployeeId { get; set; }
        public long ExaminationId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }

        [BindProperty]
        public int? hdnParticipantSourceTypeId { get; set; }

        [BindProperty]
        public int? hdnDepartment { get; set; }
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }

        /// <summary>
        /// Returns a new helper on each access, built with whatever strConnectionString holds at
        /// that moment.
        /// </summary>
        private CommonAssignSurveyMaster _commonAssignSurveyMaster
        {
            get
            {
                return new CommonAssignSurveyMaster(strConnectionString, Configuration);
            }
        }
        /// <summary>
        /// New data-access object per access, sharing the connection options, configuration and app
        /// settings of this page.
        /// </summary>
        private AssignSurveyMasterDB _AssignSurveyMasterDB => new AssignSurveyMasterDB(strConnectionString, Configuration, appSettings);
        public clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Order matters here: the screen title is resolved with the injected options, then
        /// strConnectionString is replaced by the configured value. That happens before
        /// _commonAssignSurveyMaster is first read, so the helper is built with the configured
        /// connection.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<AppSettings> _appSettings) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle((int)SupportScreenId.HealthSurvey.AssignSurveyMaster, _strConnectionString);

            Configuration = configuration;
            appSettings = _appSettings;
            strConnectionString = getconnectionstring(configuration);
            // Read at construction, before any handler or model binding, so every handler can see
            // the navigation id passed in the URL.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            // Permissions are computed once per request, because ASP.NET Core creates a new page
            // model for each request.
            var GetPermissionSet = _commonAssignSurveyMaster.GetPermission();
            AllowCreate = GetPermissionSet.Item1;
            AllowEdit = GetPermissionSet.Item2;
            AllowDelete = GetPermissionSet.Item3;
        }

        /// <summary>
        /// The values are decoded only when exactly four arrive, and all four keys must be present
        /// or the indexer throws. For example, encoded EmployeeId "…" decodes to a numeric string
        /// that Convert.ToInt64 parses. The template dropdown is loaded whether or not the values
        /// were present.
        /// </summary>
        public async Task OnGet(IDictionary<string, string> keyValuePairs)
        {
            if (keyValuePairs != null && keyValuePairs.Count > 0 && keyValuePairs.Count == 4)
            {
                EmployeeId = Convert.ToInt64(Core.Common.Common.Decode(keyValuePairs["EmployeeId"]));
                ExaminationId = Convert.ToInt64(Core.Common.Common.Decode(keyValuePairs["ExaminationId"]));
                EmployeeCode = Core.Common.Common.Decode(keyValuePairs["EmployeeCode"]);
                EmployeeName = Core.Common.Common.Decode(keyValuePairs["EmployeeName"]);
            }

            _ddlSurveyTemplate = await _AssignSurveyMasterDB.GetAssignSurveyDropdownList(2);
        }

        /// <summary>
        /// Returns the first table as a JSON array. It returns an empty string when there are no
        /// rows and also on error, so the client must handle both shapes. A DataSet with no tables
        /// throws on Tables[0] and ends up in the same catch.
        /// </summary>
        public async Task<IActionResult> OnGetAssignSurveyMasterDropdownAll()
        {
            try
            {
                DataSet ds = await _AssignSurveyMasterDB.GetAssignSurveyMasterDropdownAll(0);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Passes the template type through and serialises whatever list the data layer returns.
        /// </summary>
        public async Task<IActionResult>OnGetSurveyTemplateDropdown(short templatetype)
        {
            try
            {
                return new JsonResult(await _AssignSurveyMasterDB.GetSurveyTemplateDropdown(templatetype));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }



        /// <summary>
        /// Saves the master and detail rows together from two XML strings plus the examination id.
        /// Id and Title are used only in the audit text. Without create permission it returns
        /// issucces 0 with result 0, the same shape a non-positive save result produces.
        /// </summary>
        public async Task<IActionResult> OnPostAssignSurveyMasterDetailSaveOrUpdate(int Id, string Title, string strAssignSurveyMasterXml, string strAssignSurveyDetailXml,long ExaminationId)
        {
            try
            {
                if (!AllowCreate)
                {
                    return new JsonResult(new { issucces = 0, result = 0 });
                }
                int Result = await _AssignSurveyMasterDB.SaveOrUpdateAssignSurveyMasterDetail(strAssignSurveyMasterXml, strAssignSurveyDetailXml, ExaminationId);

                // A positive value is treated as the saved record's id; anything else is sent back
                // unchanged with issucces 0.
                if (Result > 0)
                {
                    TempData["Message"] = "Assign Survey has been created Successfully";
                    // Audit entry records the screen, the action text, the new id and a detail
                    // string such as "Id - 0, Title - Flu check" built from the posted values.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.AssignSurveyMaster, "Created Assign Survey Master", Result, "Id - " + Id.ToString() + ", Title - " + Title, 3, 2023);
                    // The id is returned encoded, for example Result 42 becomes Encode("42"), so
                    // the client receives it in the same encoded form that OnGet decodes.
                    return new JsonResult(new { issucces = 1, result = Core.Common.Common.Encode(Result.ToString()) });
                }
                else
                {
                    return new JsonResult(new { issucces = 0, result = Result });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Exceptions return an empty string rather than the issucces object used on the
                // other paths.
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Runs a filtered employee search. Whether employees from examinations are included
        /// depends on an organisation configuration value read on each call.
        /// </summary>
        public async Task<JsonResult> OnPostCustomSearchEmployeeList(Core.Business.Support.HealthSurveyBE.AssignCustomSearchEmployee assignCustomSearchEmployee)
        {
            try
            {
                Helper _helper = new Helper(strConnectionString);
                bool ShowExamEmployees = false;
                // The stored value must convert to bool; if it cannot, Convert throws and the
                // catch returns the issucces -1 error object.
                if (Convert.ToBoolean(_helper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Support.IsShowExaminationEmployeeList",0)))
                {
                    ShowExamEmployees = true;
                }
                
                DataSet ds = await _AssignSurveyMasterDB.GetEmployeeCustomSearch(assignCustomSearchEmployee, ShowExamEmployees);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { issucces = -1, result = "Error in fetching data" });
            }
        }

        /// <summary>
        /// Imports employee codes from an uploaded spreadsheet and resolves them against the
        /// assignment. Only the first uploaded file is used; with no file, Files[0] throws and the
        /// catch reports an upload error.
        /// </summary>
        public async Task<JsonResult> OnPostImportExcel()
        {
            try
            {
                IFormFile ExcelFile = Request.Form.Files[0];

               int AssignSurveyId= Convert.ToInt32(Request.Form["AssignSurveyId"]);
                

                string FileName = ExcelFile.FileName;
                // The extension is checked before anything is written to disk; a rejected name
                // returns "File is not valid".
                if (Core.Common.Common.ValidateDefaultExtension(FileName))
                {
                    string imageName = "";

                    string EmployeeListString = "";
                    bool hasData = false;
                    // Uploads go to a folder for the user's organisation under wwwroot/Content.
                    string imagePath = @"wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + @"/";
                    Core.Common.Common _common = new Core.Common.Common(strConnectionString, null);

                    // The name combines month, day, year, 12-hour hour, minutes, seconds, seven
                    // fractional-second digits, an AM/PM designator and the original extension.
                    // Because hh is a 12-hour field, tt is what keeps morning and evening uploads
                    // apart.
                    imageName = "AssignSurveyMaster_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(FileName);
                    string ExcelPath = Path.Combine(imagePath,imageName);

                    bool UploadImage = await _common.UploadImage(imageName, ExcelFile, imagePath);

                    if (UploadImage)
                    {
                        // The saved copy is needed only for reading: the first table is taken and
                        // the file deleted before the rows are processed.
                        DataSet excelDataSet = ExportToExcelCommon.ReadExcelDataSet(ExcelPath);
                        DataTable excelData = excelDataSet.Tables[0];
                        System.IO.File.Delete(ExcelPath);
                        
                        // The first sheet must have a column named exactly EmployeeCode, or the
                        // import stops with a column error.
                        if (excelData.Columns.Contains("EmployeeCode"))
                        { 
                            foreach (DataRow dr in excelData.Rows)
                            {
                                // Null and empty cells are skipped. Each code is written with a
                                // trailing comma, so codes A1 and B2 become "A1,B2,", and that
                                // string is passed as is.
                                if (dr["EmployeeCode"] != System.DBNull.Value && Convert.ToString(dr["EmployeeCode"]) != string.Empty && Convert.ToString(dr["EmployeeCode"]) != "")
                                {
                                    hasData = true;
                                    EmployeeListString = EmployeeListString + Convert.ToString(dr["EmployeeCode"]) + ",";
                                }
                            }
                            if (hasData)
                            {
                                // An import whose codes match nothing returns the same "Error in
                                // file uploading" message as a failed save.
                                DataSet ds = await _AssignSurveyMasterDB.GetImportedEmployeeList(EmployeeListString , AssignSurveyId);
                                if (ds != null && ds.Tables[0].Rows.Count > 0)
                                {
                                    return new JsonResult(new { issucces = 1, result = clConnObj.DataTableToJSONArray(ds.Tables[0], false) });
                                }
                                else
                                {
                                    return new JsonResult(new { issucces = -1, result = "Error in file uploading" });
                                }
                            }
                            else
                            {
                                return new JsonResult(new { issucces = -1, result = "File doesn't have have data" });
                            }
                        }
                        else
                        {
                            return new JsonResult(new { issucces = -1, result = "File doesn't have EmployeeCode columns" });
                        }
                    }
                    else
                    {
                        return new JsonResult(new { issucces = -1, result = "Error in file uploading" });
                    }
                }
                else
                {
                    return new JsonResult(new { issucces = -1, result = "File is not valid" });
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { issucces = -1, result = "Error in file uploading" });
            }
        }

        /// <summary>
        /// One of the cascading dropdown handlers. Each takes the parent id chosen on the page and
        /// returns the child list as JSON, or an empty string on error.
        /// </summary>
        public async Task<IActionResult> OnGetDepartmentByGroupId(int DepartmentGroupId)
        {
            try
            {
                return new JsonResult(await _AssignSurveyMasterDB.GetDepartmentByGroupId(DepartmentGroupId));
               
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostAssignSurveyMasterSave(int Id, string Title, string strAssignSurveyMasterXml)
        {
            try
            {
                if (!AllowCreate)
                {
                    return new JsonResult(new { issucces = 0, result = 0 });
                }
                int Result = await _AssignSurveyMasterDB.SaveAssignSurveyMaster(strAssignSurveyMasterXml);

                if (Result > 0)
                {
                    TempData["Message"] = "Assign Survey has been created Successfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.AssignSurveyMaster, "Created Assign Survey Master", Result, "Id - " + Id.ToString() + ", Title - " + Title, 3, 2023);
                    return new JsonResult(new { issucces = 1, result = Core.Common.Common.Encode(Result.ToString()) });
                }
                else
                {
                    return new JsonResult(new { issucces = 0, result = Result});
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { issucces = -101, result = 0 });
            }
        }

        /// <summary>
        /// Sector → vertical → company group → company: each handler feeds the next dropdown in
        /// that chain.
        /// </summary>
        public async Task<IActionResult> OnGetVerticalDropdownBySectorId(int SectorId)
        {
            try
            {
                return new JsonResult(await _AssignSurveyMasterDB.GetVerticalDropdownBySectorId(SectorId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnGetCompanyGroupDropdownByVerticalId(int VerticalId)
        {
            try
            {
                return new JsonResult(await _AssignSurveyMasterDB.GetCompanyGroupDropdownByVerticalId(VerticalId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnGetCompanyDropdownByGroupId(int CompanyGroupId)
        {
            try
            {
                return new JsonResult(await _AssignSurveyMasterDB.GetCompanyDropdownByGroupId(CompanyGroupId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// A null code is turned into an empty string so that GetEmployeeDetail returns its blank
        /// result instead of running a lookup.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            var employee = await GetEmployeeDetail(EmployeeCode ?? string.Empty);

            return new JsonResult(employee);
        }

        /// <summary>
        /// Always returns an object, never null. An empty code gives EmployeeId 0 with an empty
        /// code. Otherwise the employee is looked up by code within the session's organisation and
        /// location, and the first match is copied in. No match clears EmployeeCode, which callers
        /// can test for. Exceptions are logged, and the object is returned as far as it was filled.
        /// </summary>
        public async Task<Core.Application.SearchBE.EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<Core.Application.SearchBE.EmployeeSearch> EmployeeSearch = new List<Core.Application.SearchBE.EmployeeSearch>();
            Core.Application.SearchBE.EmployeeSearch EmployeeSearchData = new Core.Application.SearchBE.EmployeeSearch();

            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";

                }
                else
                {
                    LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB _EmployeeSearchDB = new LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB(strConnectionString);

                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;

                    EmployeeSearch = await _EmployeeSearchDB.GetEmployeeDetails(EmployeeSearchData);


                    if (EmployeeSearch != null && EmployeeSearch.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeSearch[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = EmployeeSearch[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = EmployeeSearch[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = EmployeeSearch[0].ParticipantSourceTypeId;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return EmployeeSearchData;
        }
    }
}
