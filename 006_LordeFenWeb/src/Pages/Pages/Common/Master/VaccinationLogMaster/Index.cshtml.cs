/*
 * Razor Page handler set for vaccination log records: it filters log entries by vaccine, type,
 * detail, date range and code, attaches certificate paths for files found on disk, serves
 * certificate downloads, exports a due list as a spreadsheet and deletes checked entries. The
 * constructor resolves the connection string, screen title, create and delete permissions and the
 * file root before any handler runs. The vaccine filters cascade: OnGet fills vaccines, then two
 * JSON GET handlers return the types for a vaccine and the details for a type. The search list is
 * posted back with the form, which is how OnPostDelete learns which rows were checked. Failures
 * are logged with Serilog and shown through TempData messages.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System.ComponentModel.DataAnnotations;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Options;
using Serilog;

using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Common.Master.VaccinationLogMaster
{
    /// <summary>
    /// Page model for the vaccination log screen; the base class supplies the connection-string,
    /// screen-title and permission helpers used in the constructor.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        #region Private Variable
        /// <summary>
        /// Set from configuration in the constructor, not from the injected options, and shared by
        /// both per-access helper properties below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Root folder on disk under which certificate files are looked up and downloads are
        /// confined.
        /// </summary>
        public readonly string AbsolutePath;
        #endregion
        #region Public Properties
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        
        [BindProperty]
        public int VaccineId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVaccine { get; set; }
        [BindProperty]
        public int VaccineTypeId { get; set; }
        [BindProperty]

        public List<SelectListItem> ddlVaccineType { get; set; }
        [BindProperty]
        public int VaccineTypeDetailId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVaccineTypeDetail { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? VaccineFromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? VaccineToDate { get; set; }
        [BindProperty]
        public string MultiCode { get; set; }
        /// <summary>
        /// Filled by a search and bound again on post, so the delete handler receives each row's
        /// VaccineLogId and IsCheck state from the form.
        /// </summary>
        [BindProperty]
        public List<VaccinationLogMasterEntity> _listVaccinationLogMasterObj { get; set; }
        /// <summary>
        /// Each access builds a new connection helper, so OnPostExport creates several instances
        /// within one call.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                clConn clConnDb = new clConn(strConnectionString);
                return clConnDb;
            }
        }
        /// <summary>
        /// A new data helper is created on every access; no instance is kept between calls.
        /// </summary>
        public VaccinationLogMasterCommon _Common
        {
            get
            {
                return new VaccinationLogMasterCommon(strConnectionString);
            }
        }
        #endregion



        /// <summary>
        /// Each step runs inside one try, so if an earlier step throws, the later ones are skipped
        /// and the page is built with default values, such as a null AbsolutePath or no
        /// permissions.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.SupportScreenId.Vaccination.VaccinationLogMaster, strConnectionString);
                GetPermission();
                AbsolutePath = (configuration["appSettings:AbsolutePath"]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #region "Permission"
        /// <summary>
        /// Reads create and delete rights for this screen; AllowDelete gates OnPostDelete, and
        /// AllowCreate is exposed to the page.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(
                                        BaseFrameworkBE.TaskId.Support.VaccinationLogMaster,
                                        BaseFrameworkBE.PermissionType.Create);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(
                                        BaseFrameworkBE.TaskId.Support.VaccinationLogMaster,
                                        BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return;
            }
        }
        #endregion
        #region Form Event
        /// <summary>
        /// Initial load fills only the vaccine list; the type and detail lists are fetched later
        /// through the JSON handlers.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlVaccine = await _Common.BindVaccineDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Runs the search, then rebinds the vaccine list whatever the outcome, because posted
        /// dropdown items are not rebuilt and the page needs them to render.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetVaccinationLogMasterData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            ddlVaccine = await _Common.BindVaccineDropDownList();
            return Page();
        }
        /// <summary>
        /// Razor Pages routes this as handler VaccineMasterChange with query value VaccineMaster;
        /// if the lookup throws, the property stays unassigned and the JSON body is null.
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
        /// Second step of the cascade: returns the detail items for the chosen type id as JSON, or
        /// null if the lookup throws.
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
        #endregion
        #region Private method
        /// <summary>
        /// Copies the bound filter values into one entity, runs the search and resolves certificate
        /// paths, leaving the result in _listVaccinationLogMasterObj for the page.
        /// </summary>
        private async Task GetVaccinationLogMasterData()
        {
            try
            {
                VaccinationLogMasterEntity _VaccinationLogMasterEntity = new VaccinationLogMasterEntity();
                _VaccinationLogMasterEntity.VaccineId = VaccineId;
                _VaccinationLogMasterEntity.VaccineTypeId = VaccineTypeId;
                _VaccinationLogMasterEntity.VaccineTypeDetailId = VaccineTypeDetailId;
                _VaccinationLogMasterEntity.VaccineFromDate = VaccineFromDate;
                _VaccinationLogMasterEntity.VaccineToDate = VaccineToDate;
                _VaccinationLogMasterEntity.MultiCode = MultiCode;

                List<VaccinationLogMasterEntity> listVaccineResult = new List<VaccinationLogMasterEntity>();
                listVaccineResult = await _Common.GetVaccinationLogMasterData(_VaccinationLogMasterEntity);
                // A null result and an empty list are treated alike: the bound list becomes null.
                if (listVaccineResult != null && listVaccineResult.Count > 0)
                {
                    foreach (VaccinationLogMasterEntity obj in listVaccineResult)
                    {
                        // Example: AbsolutePath "/data", OrgId 5, EmployeeId 12 and FileName
                        // "c.pdf" give "/data/Content/5/VaccinationCertificate/12/c.pdf".
                        string fullFilePath = AbsolutePath + @"/Content/" + SecuritySession.UserProfile.OrgId + @"/VaccinationCertificate/" + obj.EmployeeId + @"/" + obj.FileName;
                        // FilePath is set only when the file exists, so rows without a stored
                        // certificate keep whatever FilePath the search returned.
                        if(System.IO.File.Exists(fullFilePath))
                        {
                            obj.FilePath = fullFilePath.Trim().ToString();
                        }
                        
                    }
                    _listVaccinationLogMasterObj = listVaccineResult;
                    // Clearing ModelState makes the rendered inputs show the fresh list values
                    // instead of the values that were just posted.
                    ModelState.Clear();
                }
                else
                {
                    _listVaccinationLogMasterObj = null;
                    ModelState.Clear();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// FilePath comes from the posted form, so it is resolved and checked against the
        /// organisation's content root before any bytes are read.
        /// </summary>
        public IActionResult OnPostDownloadCertificate(string FileName, string FilePath)
        {
            try
            {
                // GetFullPath collapses any relative segments so both paths compare in the same
                // resolved form; the trailing slash means a sibling folder whose name only starts
                // with the org id does not match.
                string contentRoot = System.IO.Path.GetFullPath(AbsolutePath + @"/Content/" + SecuritySession.UserProfile.OrgId + @"/");
                string requestedPath = System.IO.Path.GetFullPath(FilePath);
                // Any path resolving outside the current organisation's Content folder is refused
                // with the same message as a read failure.
                if (!requestedPath.StartsWith(contentRoot, StringComparison.OrdinalIgnoreCase))
                {
                    TempData["ErrorMessage"] = "Error on downloading";
                    return RedirectToPage("./Index");
                }
                var files = System.IO.File.ReadAllBytes(requestedPath);
                // The whole file is loaded into memory and sent with the posted FileName as the
                // download name.
                return File(files, "application/octet-stream", FileName);               
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on downloading";
                return RedirectToPage("./Index");
            }
        }
        /// <summary>
        /// Builds the due list for the user's organisation and location straight from a stored
        /// procedure, independent of the on-screen filters.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                string strExportToExecelProcName = "[sSupport].[pVaccineDueGet]";

                // Session values are passed as strings and typed as SmallInt and Int by
                // GetSqlParam.
                System.Data.DataSet ds = await clConnObj.getDataSetAsync(strExportToExecelProcName,
                                    System.Data.CommandType.StoredProcedure,
                                    new SqlParameter[]
                                    {
                                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                                clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),
                                    });
                // Export goes ahead only when CheckDsIsNull returns true; otherwise the user is
                // redirected with "No Records Found".
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    try
                    {

                        byte[] m;
                        // Turns the data set into spreadsheet bytes; the file name carries the
                        // time of export in day_month_year_hour_minute_second form.
                        m = ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                        if (LordeFen.Core.Common.Common.CheckNullString(m) != "" && m.Length > 0)
                        {
                            return File(m, "application/text", "VaccinationDueList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        }
                        else
                        {
                            return File(m, "application/text", "VaccinationDueList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }

        /// <summary>
        /// Deletes the rows checked in the posted search list and always finishes with a redirect
        /// to Index, so the list is not shown again until a new search.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            // The permission check runs before the try, so a user without delete rights never
            // reaches the data layer.
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return RedirectToPage("./Index");
            }
            try
            {               
                if (_listVaccinationLogMasterObj != null && _listVaccinationLogMasterObj.Count > 0)
                {
                    string IdToDelete = string.Empty;
                  
                    int response;
                    // Builds a comma-separated id list; checked rows with ids 4 and 9 give "4,9,"
                    // which the trailing-comma removal turns into "4,9".
                    for (int i = 0; i < _listVaccinationLogMasterObj.Count; i++)
                    {
                      if(_listVaccinationLogMasterObj[i].IsCheck)
                        {
                            IdToDelete = IdToDelete + _listVaccinationLogMasterObj[i].VaccineLogId + ",";
                        }
                    }
                    response = 0;
                    if (!string.IsNullOrEmpty(IdToDelete))
                    {
                        // Removes the trailing comma; the empty-string guard above ensures there
                        // is at least one character to remove.
                        IdToDelete = IdToDelete.Remove(IdToDelete.Length - 1);
                        response = await _Common.DeleteVaccineLogs(IdToDelete);
                    }
                    // DeleteVaccineLogs returns 1 for success and 0 when nothing was deleted;
                    // response also stays 0 when no row was checked, so that case shows "No record
                    // found to delete".
                    if (response == 1)
                    {

                        TempData["Message"] = "Deleted Successfully";
                        if (SecuritySession.UserProfile != null)
                        {
                            // An audit entry is written only after a successful delete and only
                            // when a user profile is in session; it records the deleted id list.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                                        SecuritySession.UserProfile.UserId,
                                                                        SecuritySession.UserProfile.SessionId,
                                                                        (int)SupportScreenId.Vaccination.VaccinationLogMaster,
                                                                        "Delete",
                                                                        0,
                                                                        "Delete (Ids - " + IdToDelete + ")",
                                                                        3,
                                                                        2023,
                                                                        false);
                        }
                    }
                    else if (response == 0)
                    {
                        TempData["ErrorMessage"] = "No record found to delete";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error on deletion data";
                    }

                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./Index");


        }
        #endregion
    }
}
