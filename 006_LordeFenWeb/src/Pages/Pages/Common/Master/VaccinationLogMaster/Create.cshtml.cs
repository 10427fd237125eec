/*
 * Records vaccinations for employees on a Razor page, either by ticking rows in a grid or by
 * importing a spreadsheet. Dropdown handlers return vaccine, type and type-detail lists as JSON so
 * the page can cascade them, and employee-code handlers check codes before a post. OnPostSave
 * turns the ticked grid rows into an XML string for VaccinationLogMasterCommon, then rebuilds the
 * grid through GetEmployeeVaccinationLogMasterData. Import takes two posts in order:
 * OnPostProcessRequest stores the upload and puts its name in session. OnPostImport then reads the
 * file and checks its columns, ImportVaccineLogDatas turns each row into an XML element plus error
 * entries, and ImportVaccineLog saves only when no row failed.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System.Data;
using System.Text;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using static System.Net.Mime.MediaTypeNames;

using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace LordeFen.Web.Pages.Pages.Common.Master.VaccinationLogMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings read by clConnObj, _Common and EmployeeDetailsDBObject. The
        /// constructor fills it from getconnectionstring(configuration), not from the injected
        /// options it passes to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Title text that the constructor resolves through SetScreenTitle for the vaccination log
        /// screen id.
        /// </summary>
        public String ScreenName { get; set; }
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Create permission for this task, set by GetPermission. It stays false if that check
        /// throws.
        /// </summary>
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Selected vaccine, bound on posts. It filters the grid in
        /// GetEmployeeVaccinationLogMasterData, goes into the saved entity, and picks the type list
        /// when the dropdowns are rebuilt.
        /// </summary>
        [Required]
        [BindProperty]
        public int VaccineId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlVaccine { get; set; }

        /// <summary>
        /// Selected vaccine type. It is used like VaccineId and also picks the detail list that
        /// BindVaccineTypeDetailList rebuilds.
        /// </summary>
        [Required]
        [BindProperty]
        public int VaccineTypeId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlVaccineType { get; set; }

        /// <summary>
        /// Selected type detail. The grid lookup in GetEmployeeVaccinationLogMasterData runs only
        /// when this id and the two above are all above zero.
        /// </summary>
        [Required]
        [BindProperty]
        public int VaccineTypeDetailId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlVaccineTypeDetail { get; set; }

        [BindProperty]
        public Int64 EmployeeId { get; set; }

        /// <summary>
        /// Single code from the form. GetEmployeeVaccinationLogMasterData puts it ahead of
        /// MultiCode in one comma list.
        /// </summary>
        [Required]
        [BindProperty]
        public String EmployeeCode { get; set; }

        [BindProperty]
        public String EmployeeName { get; set; }

        /// <summary>
        /// Comma-separated codes, appended after EmployeeCode when the grid is built.
        /// OnGetEmpMultiCodeChange checks a list like this entry by entry.
        /// </summary>
        [BindProperty]
        public String MultiCode { get; set; }

        [Required]
        [BindProperty]
        public String VaccineDate { get; set; }

        /// <summary>
        /// Set by ImportVaccineLogDatas to the 1-based index of the row it processed last, so after
        /// a full pass it equals the row count.
        /// </summary>
        [BindProperty]
        public int RecordNo { get; set; }

        /// <summary>
        /// True once ImportVaccineLogDatas has logged at least one row error.
        /// </summary>
        [BindProperty]
        public bool IsFromValidation { get; set; }

        /// <summary>
        /// Count message that ImportVaccineLog sets when at least one imported record was saved.
        /// </summary>
        [BindProperty]
        public String listrecord { get; set; }

        /// <summary>
        /// Filled from the optional query value in OnGet.
        /// </summary>
        [BindProperty]
        public int _Id { get; set; }

        [Required]
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public bool IsCheck { get; set; }

        /// <summary>
        /// Holds the sheet last read by OnPostImport. Only the paths that fall through to the end
        /// of that handler clear it; the early returns leave it set for the page.
        /// </summary>
        [BindProperty]
        public DataSet ExcelData { get; set; }

        /// <summary>
        /// Accumulated validation text for an import. Any non-empty value stops ImportVaccineLog
        /// from saving, and the text is shown instead.
        /// </summary>
        public String ValidateVaccine { get; set; }

        /// <summary>
        /// Grid rows. They are posted back with IsCheck flags for OnPostSave and rebuilt by
        /// GetEmployeeVaccinationLogMasterData for the returned page.
        /// </summary>
        [BindProperty]
        public List<VaccinationLogMasterEntity> _listVaccinationLogMasterObj { get; set; }

        /// <summary>
        /// Per-row import errors filled by ImportVaccineLogDatas. ImportVaccineLog saves only when
        /// this list is empty, and it replaces the list with the save results when the store
        /// reports failures.
        /// </summary>
        [BindProperty]
        public List<ImportLog> _ImportLogObj { get; set; }

       
        /// <summary>
        /// A new connection helper is built on every read, so the two uses inside one import lookup
        /// statement get separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Likewise a fresh VaccinationLogMasterCommon on each access, bound to the field's
        /// connection settings.
        /// </summary>
        public VaccinationLogMasterCommon _Common
        {
            get
            {
                return new VaccinationLogMasterCommon(strConnectionString);
            }
        }

        /// <summary>
        /// Built anew on each access, like the two properties above.
        /// </summary>
        private EmployeeDetailsDB EmployeeDetailsDBObject => new EmployeeDetailsDB(strConnectionString);

        /// <summary>
        /// Any failure while reading settings, the title or the permission is only logged. The page
        /// is still constructed with whatever was set before the throw.
        /// </summary>
        public CreateModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString,
          IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                Environment = _environment;
                // Must run before SetScreenTitle and before any helper property is read, since all
                // of them use this field.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.SupportScreenId.Vaccination.VaccinationLogMaster, strConnectionString); 
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Asks SecurityHelper whether the current user may create on the vaccination log task. An
        /// exception leaves AllowCreate false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Support.VaccinationLogMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Convert.ToInt32 turns a missing id into 0 instead of throwing. Only the vaccine list
        /// loads here; the type lists arrive later through the change handlers.
        /// </summary>
        public async Task OnGet(int? _id)
        {
            try
            {
                _Id = Convert.ToInt32(_id);
                ddlVaccine = await _Common.BindVaccineDropDownList(); 
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }

        /// <summary>
        /// Called when the vaccine changes and returns that vaccine's type list as JSON. If loading
        /// throws, the property stays unset and the JSON body is null.
        /// </summary>
        public async Task<IActionResult> OnGetVaccineMasterChange(int VaccineMaster)
        {
            try
            {
                ddlVaccineType = await _Common.BindVaccineTypeMasterList(VaccineMaster);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(ddlVaccineType);
        }
        /// <summary>
        /// Same pattern one level down: the detail list for the chosen type, returned as JSON, or
        /// null after a failure.
        /// </summary>
        public async Task<IActionResult> OnGetVaccineTypeMasterChange(int VaccineTypeMasterId)
        {
            try
            {
                ddlVaccineTypeDetail = await _Common.BindVaccineTypeDetailList(VaccineTypeMasterId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(ddlVaccineTypeDetail);
        }

        /// <summary>
        /// Saves the ticked grid rows as vaccination logs and then always re-renders the page with
        /// a fresh grid and dropdowns.
        /// </summary>
        public async Task<IActionResult> OnPostSave()
        {
            // Only a post that carries a Save form field saves. Any other post to this handler
            // skips straight to rebuilding the grid and dropdowns below.
            if (Request.Form["Save"].Count > 0)
            {
                try
                {
                   
                    VaccinationLogMasterEntity objVaccinationLogMaster = new VaccinationLogMasterEntity();
                    StringBuilder StrXmlDoc = new StringBuilder();
                    bool hasValue = false;
                    bool Error = false;

                    // Each ticked row becomes one VaccinationLog element with EmployeeId and
                    // VaccineDate attributes. Unticked rows are left out, and if none are ticked
                    // hasValue stays false, so nothing is sent.
                    if (_listVaccinationLogMasterObj != null && _listVaccinationLogMasterObj.Count > 0)
                    {

                        StrXmlDoc.Append("<VaccinationLogs>");

                        foreach (var item in _listVaccinationLogMasterObj)
                        {

                            if (item.IsCheck)
                            {
                                StrXmlDoc.Append("<VaccinationLog EmployeeId = '" + item.EmployeeId.ToString() + "'");
                                // The row's date text is parsed by Convert.ToDateTime and written
                                // into the XML as yyyy-MM-dd.
                                StrXmlDoc.Append(" VaccineDate = '" + Convert.ToDateTime(item.VaccineDate).ToString("yyyy-MM-dd") + "'");
                                StrXmlDoc.Append(" />");

                                hasValue = true;
                            }
                        }
                        StrXmlDoc.Append("</VaccinationLogs>");
                    }

                    if (hasValue)
                    {
                        // Vaccine, type and detail come from the page selection, not from the
                        // rows, so every ticked employee is logged against the same three ids.
                        objVaccinationLogMaster.VaccineId = VaccineId;
                        objVaccinationLogMaster.VaccineTypeId = VaccineTypeId;
                        objVaccinationLogMaster.VaccineTypeDetailId = VaccineTypeDetailId;

                        Error = false;

                        var SaveCnt = 0;
                        var successMsg = new StringBuilder();
                        var errorMsg = new StringBuilder();
                        // The store answers with one ImportLog per record, and the counts below
                        // come from that list.
                        List<ImportLog> result = await _Common.CreateOrUpdateVaccinationLogMaster(objVaccinationLogMaster, StrXmlDoc.ToString());
                        if (result != null && result.Count > 0)
                        {
                            foreach (var item in result)
                            {
                                // A result counts as failed only when it has error text and
                                // IsSaved is false; every other result adds to SaveCnt. Example:
                                // three results with one failure give SaveCnt 2, the failure's
                                // text in errorMsg, and no "Created SuccessFully" line.
                                if (!string.IsNullOrEmpty(item.Error) && !item.IsSaved)
                                {
                                    errorMsg.Append(item.Error + "<br>");
                                    Error = true;
                                }
                                else
                                    SaveCnt = SaveCnt + 1;
                            }

                            if (!Error)
                            {
                                successMsg.Append("Created SuccessFully");
                            }

                            if (SaveCnt > 0)
                            {
                                successMsg.Append("<br>Total No Records Saved : " + SaveCnt.ToString());

                                // The audit entry is written once per save, not per record. It is
                                // written only when at least one record saved and a user profile
                                // is in session.
                                if (SecuritySession.UserProfile != null)
                                {
                                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SupportScreenId.Vaccination.VaccinationLogMaster, "Import", 0, "", 3, 2023);
                                }
                            }
                        }
                        else
                        {
                            errorMsg.Append("Error in Saving Data");
                        }

                        // Both messages are set even when empty, so the page can show successes
                        // and failures from the same save side by side.
                        TempData["Message"] = successMsg;
                        TempData["ValidationMessage"] = errorMsg;
                    }
                    else
                    {
                        _listVaccinationLogMasterObj = null;
                        TempData["ValidationMessage"] = "Please select Atleast One Record";
                    }
                    
                }
                catch (Exception ex)
                {
                    _listVaccinationLogMasterObj = null;
                    Log.Error(ex, ex.Message); 
                    TempData["ErrorMessage"] = "Error On Creation";
                }
                
            }
            // Runs after every post, saved or not, so the grid reflects the store after the save.
            // The dropdowns are rebuilt from the posted VaccineId and VaccineTypeId so the
            // selections stay filled.
            await GetEmployeeVaccinationLogMasterData();
            ddlVaccine = await _Common.BindVaccineDropDownList();
            ddlVaccineType = await _Common.BindVaccineTypeMasterList(VaccineId);
            ddlVaccineTypeDetail = await _Common.BindVaccineTypeDetailList(VaccineTypeId);
     
            return Page();
        }
         

        /// <summary>
        /// Builds the grid. When codes and all three vaccine ids are given, it fetches existing
        /// logs: employees already logged for the chosen vaccine, type and detail keep their rows,
        /// and every other employee is added once, dated today. Without such data it falls back to
        /// a plain employee list, all dated today.
        /// </summary>
        private async Task GetEmployeeVaccinationLogMasterData()
        {
            try
            {
                var lst = new List<VaccinationLogMasterEntity>();
                _listVaccinationLogMasterObj = new List<VaccinationLogMasterEntity>();

                VaccinationLogMasterEntity objVaccinationLogMasterEntity = new VaccinationLogMasterEntity();
                var EmployeeCodes = string.Empty;
                if (LordeFen.Core.Common.Common.CheckNullString(EmployeeCode) != "")
                {
                    EmployeeCodes = EmployeeCodes + EmployeeCode + ",";
                }
                if (LordeFen.Core.Common.Common.CheckNullString(MultiCode) != "")
                {
                    EmployeeCodes = EmployeeCodes + MultiCode + ",";
                }

                if (LordeFen.Core.Common.Common.CheckNullString(EmployeeCodes) != "")
                {
                    // Drops the trailing comma. Example: EmployeeCode "E1" and MultiCode "E2,E3"
                    // build "E1,E2,E3," and end as "E1,E2,E3". With both empty the string stays
                    // empty and the guarded lookup below is skipped.
                    EmployeeCodes = EmployeeCodes.Remove(EmployeeCodes.LastIndexOf(','));
                }

                objVaccinationLogMasterEntity.MultiCode = EmployeeCodes;
                objVaccinationLogMasterEntity.VaccineId = VaccineId;
                objVaccinationLogMasterEntity.VaccineTypeId = VaccineTypeId;
                objVaccinationLogMasterEntity.VaccineTypeDetailId = VaccineTypeDetailId;

                // All four filters are required. If any is missing, lst stays empty and the
                // fallback branch runs.
                if (!string.IsNullOrEmpty(objVaccinationLogMasterEntity.MultiCode) && objVaccinationLogMasterEntity.VaccineId > 0 && objVaccinationLogMasterEntity.VaccineTypeId > 0 && objVaccinationLogMasterEntity.VaccineTypeDetailId > 0)
                {
                    var result = await _Common.GetEmployeeVaccinationLogData(objVaccinationLogMasterEntity);
                    lst = result;
                }

                if (lst != null && lst.Count > 0)
                {
                    var lstempvaccinelog = new List<VaccinationLogMasterEntity>();
                    // Keeps the rows already logged for exactly the selected vaccine, type and
                    // detail.
                    lstempvaccinelog = lst.AsEnumerable().Where(e => e.VaccineId == VaccineId && e.VaccineTypeId == VaccineTypeId && e.VaccineTypeDetailId == VaccineTypeDetailId).ToList();

                    if (lstempvaccinelog != null && lstempvaccinelog.Count > 0)
                    {
                        // lstemployeelog is the same list object as lstempvaccinelog, so the
                        // additions below extend that list directly.
                        var lstemployeelog = lstempvaccinelog;

                        // Finds employees with no row in that set. GroupBy then keeps the first
                        // row per EmployeeId so each appears once. Example: employee 7 has rows
                        // for two other vaccines and none for the selection, so one of its rows is
                        // kept and dated today.
                        var lstemployeenotvaccinelog = lst.Where(a => !lstempvaccinelog.Any(b => a.EmployeeId == b.EmployeeId)).ToList();
                        lstemployeenotvaccinelog = lstemployeenotvaccinelog.GroupBy(x => x.EmployeeId).Select(g => g.First()).ToList();

                        if (lstemployeenotvaccinelog != null && lstemployeenotvaccinelog.Count > 0)
                        {
                            foreach (var item in lstemployeenotvaccinelog)
                            {
                                // Dates are written as dd/MM/yyyy text for display. OnPostSave
                                // later parses this text again when the row is saved.
                                item.VaccineDate = DateTime.Now.ToString("dd/MM/yyyy");
                                lstemployeelog.Add(item);
                            }
                        }

                      
                        _listVaccinationLogMasterObj = lstemployeelog;
                    }
                    else
                    {
                        // No employee has a log for the selection, so every employee is listed
                        // once with today's date.
                        lst = lst.GroupBy(x => x.EmployeeId).Select(g => g.First()).ToList();

                        foreach (VaccinationLogMasterEntity list in lst)
                        {
                            list.VaccineDate = DateTime.Now.ToString("dd/MM/yyyy");
                        }
                        
                        _listVaccinationLogMasterObj = lst;
                    }
                  

                }else
                {
                    // Reached when the filters were incomplete or the lookup returned nothing. The
                    // same entity, possibly with an empty code list, goes to the other lookup.
                    var result = await _Common.GetEmployeeVaccinationLogMasterData(objVaccinationLogMasterEntity);
                    lst = result;

                    foreach (VaccinationLogMasterEntity lists in lst)
                    {
                        lists.VaccineDate = DateTime.Now.ToString("dd/MM/yyyy");
                    }
                    
                    _listVaccinationLogMasterObj = lst;
                } 

                // Clearing ModelState makes the page render the rebuilt list instead of the
                // posted-back values, which Razor tag helpers otherwise prefer.
                ModelState.Clear();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Looks up one code for the current organisation and location and returns its details as
        /// JSON. It returns 0 for a null code or after a failure.
        /// </summary>
        public async Task<JsonResult> OnGetEmpCodeChange(string EmpCode)
        {
            try
            {
                if (EmpCode != null)
                {
                    EmployeeDetails result = await EmployeeDetailsDBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, 0, EmpCode,SecuritySession.UserProfile.LocationId);
                    return new JsonResult(result);
                }
                else
                {
                    return new JsonResult(0);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Returns the codes that found no employee, each followed by a comma, or an empty string
        /// when all match. Example: "A,B,C" with B unknown returns "B,". Entries are split on
        /// commas only, not trimmed, and each one is a separate database lookup.
        /// </summary>
        public async Task<JsonResult> OnGetEmpMultiCodeChange(string EmpCodes)
        {
            String InvalidCodes = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(EmpCodes))
                {
                    var lstemp = EmpCodes.Split(",");
                    if (lstemp != null && lstemp.Length > 0)
                    {
                        foreach (var lists in lstemp)
                        {
                            EmployeeDetails result = await EmployeeDetailsDBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, 0, lists, SecuritySession.UserProfile.LocationId);
                            if (result == null)
                            {
                                InvalidCodes = InvalidCodes + lists + ",";
                            }
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
 
            }
            return new JsonResult(InvalidCodes);
        }

        /// <summary>
        /// Returns true when FetchEmployeeSubLocationWise, run for the organisation, lists an
        /// employee matching the given id or code. Convert.ToInt64 turns a null EmployeeId into 0,
        /// so a call with only EmpCode "A1" searches with id 0 and matches by code. A non-numeric
        /// id throws, so the result is false.
        /// </summary>
        public async Task<JsonResult> OnGetIsvalidEmployeeLocationWise(string EmpCode,string EmployeeId)
        {
            var Flag = false;
            
            try
            {
                if (!string.IsNullOrEmpty(EmpCode) || (!string.IsNullOrEmpty(EmployeeId) && Convert.ToInt64(EmployeeId) > 0))
                {
                    EmployeeSearchViewEntitys emp = new EmployeeSearchViewEntitys();
                    emp.OrgId = SecuritySession.UserProfile.OrgId;
                    emp.EmployeeCode = EmpCode != null ? EmpCode : "";
                    emp.EmployeeId = Convert.ToInt64(EmployeeId);
                    var result = await _Common.FetchEmployeeSubLocationWise(emp);
                    Flag = result.Any(e => e.EmployeeId == Convert.ToInt64(EmployeeId) || e.EmployeeCode == EmpCode);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
            return new JsonResult(Flag);
        }

        /// <summary>
        /// Second step of the import. It reads the file named in session, deletes it at once,
        /// rejects more than 100 rows, and checks the columns against the list the database returns
        /// for "VaccineLog" before handing the data to ImportVaccineLog. Every exit rebuilds the
        /// three dropdowns from the posted ids.
        /// </summary>
        public async Task<ActionResult> OnPostImport()
        {
            try
            {
                var objVaccinationLogMaster = new VaccinationLogMasterEntity();
                var objVaccCatchUp = new List<VaccinationLogMasterEntity>();
                if (HttpContext.Session.GetString("VaccinationLogMasterFileName") != null)
                {
                    // Built from the web root, the organisation id and the session name.
                    // OnPostProcessRequest writes under the current directory's wwwroot, so the
                    // two paths match when the web root is that folder.
                    string path = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("VaccinationLogMasterFileName");

                    var isExists = System.IO.File.Exists(path);

                    if (isExists)
                    {
                        if (path != null)
                        {
                            DataTable dt = new DataTable();
                            DataSet dtExcelData = ExportToExcelCommon.ReadExcelDataSet(path);

                            // The file is removed right after reading, before any validation, so a
                            // rejected import needs a fresh upload.
                            System.IO.File.Delete(path);

                            var Error = string.Empty;

                            ExcelData = dtExcelData;

                            // Only the first table's row count is checked against the limit.
                            if (dtExcelData.Tables[0].Rows.Count > 100)
                            {
                                TempData["ValidationMessage"] = "You can not import more than 100  data";

                                // The session name is dropped only on this path. Other paths leave
                                // it set after the file is gone, and a later import then reports
                                // "Please upload file".
                                HttpContext.Session.Remove("VaccinationLogMasterFileName");

                                ddlVaccine = await _Common.BindVaccineDropDownList();
                                ddlVaccineType = await _Common.BindVaccineTypeMasterList(VaccineId);
                                ddlVaccineTypeDetail = await _Common.BindVaccineTypeDetailList(VaccineTypeId);
                                return Page();
                            }

                            if (dtExcelData.Tables[0].Rows.Count > 0)
                            {

                                // Command text comes from mr.aukx.s and runs as plain text with
                                // @rFunctionalityName set to "VaccineLog". The first column of its
                                // first table is read below as the list of mandatory column names.
                                string _sqlSP = mr.aukx.s;
                                DataSet ImportFactors = await clConnObj.getDataSetAsync(_sqlSP,CommandType.Text,new SqlParameter[] { clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "VaccineLog") });


                                // Both checks append their messages, so ValidateVaccine can carry
                                // text from each.
                                ValidateVaccine = ExportToExcelCommon.ValidateImportFields(ImportFactors, dtExcelData);

                                ValidateVaccine = ValidateVaccine + ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);

                                var strMandatoryColumnCheck = string.Empty;
                                // For an "Invalid File" result the message is replaced with the
                                // missing mandatory columns. Example: required A, B, C and a sheet
                                // with only A give "B, C Column(s) is mandatory". If none are
                                // missing, the original message stays.
                                if (!string.IsNullOrEmpty(ValidateVaccine) && ValidateVaccine.Trim().Contains("Invalid File"))
                                {
                                    var columnNames = dtExcelData.Tables[0].Columns.Cast<DataColumn>()
                                          .Select(x => x.ColumnName)
                                          .ToArray();

                                    var mandatoryColumn = ImportFactors.Tables[0].Rows.Cast<DataRow>()
                                          .Select(x => x.Field<string>(0))
                                          .ToArray();

                                    foreach (var Strs in mandatoryColumn)
                                    {
                                        if (!columnNames.Contains(Strs))
                                        {
                                            strMandatoryColumnCheck = strMandatoryColumnCheck + Strs + ", ";
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(strMandatoryColumnCheck))
                                    {
                                        // Removes the final ", " separator.
                                        strMandatoryColumnCheck = strMandatoryColumnCheck.Remove(strMandatoryColumnCheck.Length - 2);
                                        ValidateVaccine = strMandatoryColumnCheck + " Column(s) is mandatory";
                                    }


                                }

                                // ImportVaccineLog returns a page result, but only its side
                                // effects (TempData, the import log, the grid) are used; this
                                // handler returns its own Page.
                                if (string.IsNullOrEmpty(ValidateVaccine))
                                {
                                    // Save Excel Data
                                    await ImportVaccineLog(dtExcelData);

                                    ddlVaccine = await _Common.BindVaccineDropDownList();
                                    ddlVaccineType = await _Common.BindVaccineTypeMasterList(VaccineId);
                                    ddlVaccineTypeDetail = await _Common.BindVaccineTypeDetailList(VaccineTypeId);
                                    return Page();
                                }
                                else
                                {
                                    TempData["ValidationMessage"] = ValidateVaccine.ToString();
                                    ddlVaccine = await _Common.BindVaccineDropDownList();
                                    ddlVaccineType = await _Common.BindVaccineTypeMasterList(VaccineId);
                                    ddlVaccineTypeDetail = await _Common.BindVaccineTypeDetailList(VaccineTypeId);
                                    return Page();
                                }
                            }
                            else
                            {
                                // The first table had no rows, so nothing is validated or saved.
                                TempData["ValidationMessage"] = "Record not found";
                            }
                        }
                    }
                    else
                    {
                        TempData["ValidationMessage"] = "Please upload file";
                    }
                }
                else
                {
                    TempData["ValidationMessage"] = "Please import a file first";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            // Reached after failures and after the no-rows case. ExcelData is cleared here, while
            // the early returns above keep the sheet data.
            ExcelData = null;
            ddlVaccine = await _Common.BindVaccineDropDownList();
            ddlVaccineType = await _Common.BindVaccineTypeMasterList(VaccineId);
            ddlVaccineTypeDetail = await _Common.BindVaccineTypeDetailList(VaccineTypeId);
            return Page(); 
        }

        /// <summary>
        /// Converts the table through ImportVaccineLogDatas and sends the XML to
        /// CreateOrUpdateVaccinationLogMasterImport only when there is no validation text and no
        /// row error, so a single bad row blocks the whole import. Afterwards it removes the upload
        /// if still present and rebuilds the dropdowns and the grid.
        /// </summary>
        private async Task<IActionResult> ImportVaccineLog(DataSet dtExcelData)
        {
            string StrXmlDoc = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(ValidateVaccine) && dtExcelData != null && dtExcelData.Tables.Count > 0 && dtExcelData.Tables[0].Rows.Count > 0)
                {
                    // The returned XML, together with whatever this call leaves in _ImportLogObj
                    // and ValidateVaccine, decides below whether anything is saved.
                    var lsttransdata = await ImportVaccineLogDatas(dtExcelData.Tables[0]);
                    StrXmlDoc = lsttransdata;
                    if (!string.IsNullOrEmpty(StrXmlDoc) && string.IsNullOrEmpty(ValidateVaccine))
                    {
                        // _ImportLogObj now holds the row errors from ImportVaccineLogDatas. A
                        // non-empty list skips the save and stays for the page to show.
                        if (_ImportLogObj == null || _ImportLogObj.Count <= 0)
                        {
                            bool Error = false;
                            int SaveCnt = 0;
                            // Sent as one XML string, so all rows of the sheet reach the store
                            // together.
                            List<ImportLog> result = await _Common.CreateOrUpdateVaccinationLogMasterImport(StrXmlDoc);

                            foreach (var item in result)
                            {
                                // Same failure rule as OnPostSave: error text without IsSaved.
                                // When any record fails, the full result list replaces
                                // _ImportLogObj so the page shows the store's per-record outcome.
                                if (!string.IsNullOrEmpty(item.Error) && !item.IsSaved)
                                {
                                    Error = true;
                                }
                                else
                                {
                                    SaveCnt = SaveCnt + 1;
                                }
                            }

                            // An empty result list is reported as a save error.
                            if (result.Count > 0)
                            {
                                if (!Error)
                                {
                                    TempData["Message"] = "Vaccine data Successfully imported into system";
                                }
                                else
                                {
                                    _ImportLogObj = result;
                                }

                                if (SaveCnt > 0)
                                {
                                    listrecord = "Total No Records Import : " + SaveCnt.ToString();

                                    if (SecuritySession.UserProfile != null)
                                    {
                                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SupportScreenId.Vaccination.VaccinationLogMaster, "Import", 0, "", 3, 2023);
                                    }
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "Error in Saving Data";
                            }


                            
                        }

                    }
                    else if (!string.IsNullOrEmpty(ValidateVaccine))
                    {
                        TempData["ValidationMessage"] = ValidateVaccine.ToString();
                    }




                }
                else if (!string.IsNullOrEmpty(ValidateVaccine))
                {
                    TempData["ValidationMessage"] = ValidateVaccine.ToString();
                }



            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            StrXmlDoc = "";
            // DeleteUploadedFile checks for the file first, so it does nothing when OnPostImport
            // has already removed it.
            DeleteUploadedFile();

            ddlVaccine = await _Common.BindVaccineDropDownList();
            ddlVaccineType = await _Common.BindVaccineTypeMasterList(VaccineId);
            ddlVaccineTypeDetail = await _Common.BindVaccineTypeDetailList(VaccineTypeId);
            // Reloads the grid from the posted filters after the import.
            await GetEmployeeVaccinationLogMasterData();

            return Page();
        }

        /// <summary>
        /// Reads the sheet by column position: 0 employee code, 1 to 3 first, middle and last name,
        /// 4 vaccine, 5 type, 6 type detail, 7 date. Each row yields one VaccinationLog element
        /// carrying only the attributes whose lookups succeeded. If any check failed, the row also
        /// gets an ImportLog with all its errors joined by "&lt;br&gt;". Returns the whole XML
        /// string and leaves the errors in _ImportLogObj.
        /// </summary>
        private async Task<string> ImportVaccineLogDatas(DataTable dt)
        {

            List<ImportLog> importLogs = new List<ImportLog>();
            StringBuilder StrXmlDoc = new StringBuilder();
            var rowCnt = 1;

          
            var RootNode = "VaccinationLog";
            StrXmlDoc.Append("<VaccinationLogs>\r\n");

            ImportLog importLog;

            if (dt != null && dt.Rows.Count > 0)
            {

                // A table over 200 rows sets ValidateVaccine, which ImportVaccineLog checks and
                // shows instead of saving; the rows are still processed. OnPostImport turns away
                // more than 100 rows before this point.
                if (dt.Rows.Count > 200)
                {
                    ValidateVaccine = "you cannot import more than 100 records";
                }

                foreach (DataRow row in dt.Rows)
                {
                    importLog = new ImportLog();
                    long _EmployeeId = 0;
                    int _VaccineId = 0;
                    int _VaccineTypeId = 0;

                    bool HasVaccine = false;
                    bool HasVaccineType = false;

                    // Every row opens an element here and closes it at the end, even when some of
                    // its checks fail.
                    StrXmlDoc.Append("<" + RootNode + " ");

                    if (!string.IsNullOrEmpty(row[0].ToString().Trim()))
                    {
                        string EmpCode = row[0].ToString().Trim();
                        EmployeeDetails result = await EmployeeDetailsDBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, 0, EmpCode, SecuritySession.UserProfile.LocationId);
                        // The lookup must return exactly the code typed. Otherwise _EmployeeId
                        // stays 0 and no EmployeeId attribute is written.
                        if (result != null && result.Code == EmpCode)
                        {
                            _EmployeeId = result.EmployeeId;
                            StrXmlDoc.Append("EmployeeId = '" + _EmployeeId.ToString() + "' ");
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(importLog.Error))
                            {
                                importLog.Error = importLog.Error + "<br>Employee Code not Proper.";
                            }
                            else
                            {
                                importLog.Error = "Employee Code not Proper.";
                            }
                        }                                     
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(importLog.Error))
                        {
                            importLog.Error = importLog.Error + "<br>Employee Code Cannot be blank.";
                        }
                        else
                        {
                            importLog.Error = "Employee Code Cannot be blank.";
                        }
                    }
                    // Name columns are optional. A filled one must be at most 200 characters and
                    // must resolve to the same employee as column 0. Example: code E5 resolves to
                    // id 12, and first name "X" returns a first row with FirstName "X" and
                    // EmployeeId 12, so no error. Id 13 instead adds "First Name not Proper.".
                    if (!string.IsNullOrEmpty(row[1].ToString().Trim()))
                    {
                        var nameExists = false;
                        string EmpCode = row[1].ToString().Trim();
                    
                        if (EmpCode.Length > 200)
                        {
                            if (!string.IsNullOrEmpty(importLog.Error))
                            {
                                importLog.Error = importLog.Error + "<br>You cannot Enter First Name More then 200 character.";
                            }
                            else
                            {
                                importLog.Error = "You cannot Enter First Name More then 200 character.";
                            }
                            // nameExists here marks an over-long value so the lookup is skipped;
                            // it does not mean the name was found.
                            nameExists = true;
                        }

                        if (!nameExists)
                        {
                            // Runs the text from mr.aqnj.s with the organisation, the trimmed name
                            // and the location; only the first returned row is compared.
                            string _sqlSP = mr.aqnj.s;
                            DataSet result = await clConnObj.getDataSetAsync(_sqlSP, CommandType.Text, new SqlParameter[]
                            {
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,EmpCode.Trim()!=null ? EmpCode.Trim():""),
                                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString())
                            });

                            // Only the first row's FirstName and EmployeeId are checked, so when
                            // several employees share a name the result depends on which row comes
                            // first. If column 0 failed, _EmployeeId is 0 and any name found
                            // reports as not proper.
                            if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0 && result.Tables[0].Rows[0]["FirstName"].ToString().Trim() == EmpCode)
                            {
                                long EmpID = Convert.ToInt64(result.Tables[0].Rows[0]["EmployeeId"].ToString());
                                if (_EmployeeId != EmpID)
                                {
                                    if (!string.IsNullOrEmpty(importLog.Error))
                                    {
                                        importLog.Error = importLog.Error + "<br>First Name not Proper.";
                                    }
                                    else
                                    {
                                        importLog.Error = "First Name not Proper.";
                                    }
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(importLog.Error))
                                {
                                    importLog.Error = importLog.Error + "<br>First Name not Proper.";
                                }
                                else
                                {
                                    importLog.Error = "First Name not Proper.";
                                }
                            }
                        }
                    }

                    // Middle name gets the same length, lookup and same-employee checks as the
                    // first name, through mr.aqnl.s and the MiddleName column.
                    if (!string.IsNullOrEmpty(row[2].ToString().Trim()))
                    {
                        var nameExists = false;
                        string EmpCode = row[2].ToString().Trim();

                        if (EmpCode.Length > 200)
                        {
                            if (!string.IsNullOrEmpty(importLog.Error))
                            {
                                importLog.Error = importLog.Error + "<br>You cannot Enter Middle Name More then 200 character.";
                            }
                            else
                            {
                                importLog.Error = "You cannot Enter Middle Name More then 200 character.";
                            }
                            nameExists = true;
                        }

                        if (!nameExists)
                        {
                            string _sqlSP = mr.aqnl.s;
                            DataSet result = await clConnObj.getDataSetAsync(_sqlSP, CommandType.Text, new SqlParameter[]
                            {
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,EmpCode.Trim()!=null ? EmpCode.Trim():""),
                                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString())
                            });

                            if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0 && result.Tables[0].Rows[0]["MiddleName"].ToString().Trim() == EmpCode)
                            {
                                long EmpID = Convert.ToInt64(result.Tables[0].Rows[0]["EmployeeId"].ToString());
                                if (_EmployeeId != EmpID)
                                {
                                    if (!string.IsNullOrEmpty(importLog.Error))
                                    {
                                        importLog.Error = importLog.Error + "<br>Middle Name not Proper.";
                                    }
                                    else
                                    {
                                        importLog.Error = "Middle Name not Proper.";
                                    }
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(importLog.Error))
                                {
                                    importLog.Error = importLog.Error + "<br>Middle Name not Proper.";
                                }
                                else
                                {
                                    importLog.Error = "Middle Name not Proper.";
                                }
                            }
                        }
                    }

                    // Last name gets the same checks, through mr.aqnk.s and the LastName column.
                    if (!string.IsNullOrEmpty(row[3].ToString().Trim()))
                    {
                        var nameExists = false;
                        string EmpCode = row[3].ToString().Trim();

                        if (EmpCode.Length > 200)
                        {
                            if (!string.IsNullOrEmpty(importLog.Error))
                            {
                                importLog.Error = importLog.Error + "<br>You cannot Enter Last Name More then 200 character.";
                            }
                            else
                            {
                                importLog.Error = "You cannot Enter Last Name More then 200 character.";
                            }
                            nameExists = true;
                        }
                        if (!nameExists)
                        {
                            string _sqlSP = mr.aqnk.s;
                            DataSet result = await clConnObj.getDataSetAsync(_sqlSP, CommandType.Text, new SqlParameter[]
                            {
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,EmpCode.Trim()!=null ? EmpCode.Trim():""),
                                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString())
                            });

                            if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0 && result.Tables[0].Rows[0]["LastName"].ToString().Trim() == EmpCode)
                            {
                                long EmpID = Convert.ToInt64(result.Tables[0].Rows[0]["EmployeeId"].ToString());
                                if (_EmployeeId != EmpID)
                                {
                                    if (!string.IsNullOrEmpty(importLog.Error))
                                    {
                                        importLog.Error = importLog.Error + "<br>Last Name not Proper.";
                                    }
                                    else
                                    {
                                        importLog.Error = "Last Name not Proper.";
                                    }

                                }

                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(importLog.Error))
                                {
                                    importLog.Error = importLog.Error + "<br>Last Name not Proper.";
                                }
                                else
                                {
                                    importLog.Error = "Last Name not Proper.";
                                }
                            }
                        }
                    }
                    // Vaccine is required. FetchVaccineIdByVaccine must return an id above zero
                    // for the text, and that id both goes into the XML and unlocks the type check.
                    if (!string.IsNullOrEmpty(row[4].ToString().Trim()))
                    {
                        string _Vaccine = row[4].ToString().Trim();
                        _VaccineId = await _Common.FetchVaccineIdByVaccine(_Vaccine);
                        if (_VaccineId > 0)
                        {
                            HasVaccine = true;
                            StrXmlDoc.Append("VaccineId = '" + _VaccineId.ToString() + "' ");
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(importLog.Error))
                            {
                                importLog.Error = importLog.Error + "<br>Vaccine not Proper.";
                            }
                            else
                            {
                                importLog.Error = "Vaccine not Proper.";
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(importLog.Error))
                        {
                            importLog.Error = importLog.Error + "<br>Vaccine Cannot be blank.";
                        }
                        else
                        {
                            importLog.Error = "Vaccine Cannot be blank.";
                        }
                    }

                    // Type is checked only under a resolved vaccine, and detail only under a
                    // resolved type, so a bad vaccine yields one error instead of three.
                    if (HasVaccine)
                    {
                        if (!string.IsNullOrEmpty(row[5].ToString().Trim()))
                        {
                            string _VaccineType = row[5].ToString().Trim();
                            // The type lookup is scoped to the vaccine id, and the detail lookup
                            // below to both ids.
                            _VaccineTypeId = await _Common.FetchVaccineTypeIdByVaccineId(_VaccineType, _VaccineId);
                            if (_VaccineTypeId > 0)
                            {
                                HasVaccineType = true;
                                StrXmlDoc.Append("VaccineTypeId = '" + _VaccineTypeId.ToString() + "' ");
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(importLog.Error))
                                {
                                    importLog.Error = importLog.Error + "<br>Vaccine Type not Proper.";
                                }
                                else
                                {
                                    importLog.Error = "Vaccine Type not Proper.";
                                }
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(importLog.Error))
                            {
                                importLog.Error = importLog.Error + "<br>Vaccine Type Cannot be blank.";
                            }
                            else
                            {
                                importLog.Error = "Vaccine Type Cannot be blank.";
                            }
                        }
                    }
                   
                    if (HasVaccineType)
                    {
                        if (!string.IsNullOrEmpty(row[6].ToString().Trim()))
                        {
                            var _VaccineTypeDetailId = 0;
                            string _VaccineTypeDetail = row[6].ToString().Trim();
                            var result = await _Common.FetchVaccineTypeDetailIdByVaccineId(_VaccineTypeDetail, _VaccineId, _VaccineTypeId);
                            _VaccineTypeDetailId = result;
                            if (_VaccineTypeDetailId > 0)
                            {
                                StrXmlDoc.Append("VaccineTypeDetailId = '" + _VaccineTypeDetailId.ToString() + "' ");
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(importLog.Error))
                                {
                                    importLog.Error = importLog.Error + "<br>Vaccine Type Detail not Proper.";
                                }
                                else
                                {
                                    importLog.Error = "Vaccine Type Detail not Proper.";
                                }
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(importLog.Error))
                            {
                                importLog.Error = importLog.Error + "<br>Vaccine Type Detail Cannot be blank.";
                            }
                            else
                            {
                                importLog.Error = "Vaccine Type Detail Cannot be blank.";
                            }
                        }
                    }
                    // Date
                    if (!string.IsNullOrEmpty(row[7].ToString().Trim()))
                    {
                        DateTime dt2 = DateTime.UtcNow;
                        string _VaccineDate = row[7].ToString().Trim();

                        // TryParse uses the server's current culture, so the day and month order
                        // in the text is read by that culture.
                        if (!DateTime.TryParse(_VaccineDate, out dt2))
                        {

                            if (!string.IsNullOrEmpty(importLog.Error))
                            {
                                importLog.Error = importLog.Error + "<br>Vaccine Date must be Date.";
                            }
                            else
                            {
                                importLog.Error = "Vaccine Date must be Date.";
                            }
                        }
                        else
                        {
                            // 04/04/2019 12:00:00 AM

                            _VaccineDate = _VaccineDate.Trim().Split(" ")[0].Trim();


                            // After the text is cut at its first space above, Convert.ToDateTime
                            // parses the date part again and the XML gets it as yyyy-MM-dd.
                            DateTime dt1 = (DateTime)Convert.ToDateTime(_VaccineDate);
                            var _VacDate = dt1.ToString("yyyy-MM-dd");

                            StrXmlDoc.Append("VaccineDate = '" + _VacDate + "' ");
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(importLog.Error))
                        {
                            importLog.Error = importLog.Error + "<br>Vaccine Date Cannot be blank.";
                        }
                        else
                        {
                            importLog.Error = "Vaccine Date Cannot be blank.";
                        }
                    }

                    // Only rows with at least one error are logged.
                    if (!string.IsNullOrEmpty(importLog.Error))
                    {
                        // lineno is rowCnt + 1, so the first data row is reported as 2 and the
                        // tenth as 11.
                        importLog.lineno = rowCnt + 1;
                        importLogs.Add(importLog);
                    }

                    StrXmlDoc.Append("/>\r\n");
                    // RecordNo and rowCnt advance for every row, whether it passed or not.
                    RecordNo = rowCnt;
                    rowCnt = rowCnt + 1;

                }

                // Replaces any earlier list, so a sheet with no errors leaves _ImportLogObj empty,
                // which ImportVaccineLog treats as clear to save.
                _ImportLogObj = importLogs;

                if (_ImportLogObj != null && _ImportLogObj.Count > 0)
                {
                    IsFromValidation = true;
                }
            }
            // When dt is null or empty the result is just the opening and closing root tags;
            // ImportVaccineLog calls this only for a non-empty table.
            StrXmlDoc.Append("</" + "VaccinationLogs>");

            return StrXmlDoc.ToString();
        }

        /// <summary>
        /// Removes the organisation's upload named in session. Errors are logged and reported
        /// through TempData instead of thrown. With no session name the combined path names the
        /// folder, which File.Exists reports as false, so nothing is deleted.
        /// </summary>
        private void DeleteUploadedFile()
        {
            try
            {
                string path = Environment.WebRootPath + "/Content/";
                if (System.IO.File.Exists(path + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("VaccinationLogMasterFileName")))
                {
                    System.IO.File.Delete(path + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("VaccinationLogMasterFileName"));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Delete uploded file";
            }
        }

        /// <summary>
        /// First import step. It saves the first uploaded file under wwwroot/Content/{org id} with
        /// a new name and records that name in session for OnPostImport. Failures, including a post
        /// with no file, are logged and set TempData.
        /// </summary>
        public async Task OnPostProcessRequest()
        {
            try
            {
                string strPath = Directory.GetCurrentDirectory() + "/wwwroot/Content/";
                var form = await this.HttpContext.Request.ReadFormAsync();
                var file = form.Files[0];
                string filename = file.FileName;
                // Extension without its dot, kept in its original case, e.g. "XLSX" for
                // "data.XLSX".
                var east = System.IO.Path.GetExtension(filename).Replace(".", "");
                // Creates the organisation folder on first use; both branches leave strPath
                // pointing inside that folder.
                if (!Directory.Exists(strPath + SecuritySession.UserProfile.OrgId.ToString()))
                {
                    System.IO.Directory.CreateDirectory(strPath + SecuritySession.UserProfile.OrgId.ToString());
                    strPath = strPath + SecuritySession.UserProfile.OrgId.ToString() + "/";
                }
                else
                {
                    strPath = strPath + SecuritySession.UserProfile.OrgId.ToString() + "/";
                }
                // The new name is built from month, day, year, 12-hour time, seven fraction digits
                // and AM/PM, then the original extension. Repeated uploads from one organisation
                // therefore get distinct names unless they fall in the same tick.
                filename = "VaccinationLogMaster_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + east.ToString();


                // Lower-casing lets ".XLSX" pass; files with any other extension are not written
                // to disk.
                if (System.IO.Path.GetExtension(filename).ToLower() == ".xls" || System.IO.Path.GetExtension(filename).ToLower() == ".xlsx")
                {
                    using (var stream = new FileStream(strPath + filename, FileMode.Create))
                    {
                        await file.CopyToAsync(stream);
                    }
                }
                // The name is stored even when the file was not written, in which case
                // OnPostImport finds no file and reports "Please upload file".
                HttpContext.Session.SetString("VaccinationLogMasterFileName" , filename);
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading";
            }
            return;
        }

    }
}
