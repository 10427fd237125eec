/*
 * Backs a page for viewing and editing per-employee health data: tobacco, smoker and alcohol
 * flags, BMI, blood pressure, FBS, cholesterol, triglyceride, LDL, HDL, and whether the employee
 * is on sugar or BP medication. The constructor resolves the connection settings, the screen title
 * and the AllowEdit flag before any handler runs. GET fills the company, department and
 * designation lists. Script on the page then posts JSON to three handlers: search returns one page
 * of employees, save writes edited rows and one audit entry, and import reads an uploaded
 * spreadsheet and returns its rows for review. Database work goes through helper objects that are
 * built fresh from the stored connection settings on each access.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeLSDDataUpdate
{
    /// <summary>
    /// Razor page model whose handlers share state only through the fields set in the constructor;
    /// bound filter properties are refilled per request.
    /// </summary>
    public class IndexModel : MasterPageModel
    {

        #region CommonProperties
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public List<CommonEmployeeLSDDataUpdate.LSDDataUpdate> EmployeeLSDDetailslist;
        /// <summary>
        /// Set from configuration in the constructor, not from the injected options, which go only
        /// to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        #region Bindproperties
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public int DesignationId { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        #endregion

        [BindProperty]
        public long PageNumber { get; set; }
        [BindProperty]
        public long? FromValue { get; set; }
        [BindProperty]
        public long? ToValue { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        public List<SelectListItem> ddlBMI { get; set; }
        public List<SelectListItem> ddlBP { get; set; }
        public List<SelectListItem> ddlFBS { get; set; }
        public List<SelectListItem> ddlCholesterol { get; set; }
        public List<SelectListItem> ddlTriglyceride { get; set; }
        public List<SelectListItem> ddlLDL { get; set; }
        public List<SelectListItem> ddlHDL { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        public List<EmployeeSearchResultData> _ListEmployeeSearch { get; set; }
        /// <summary>
        /// Builds a new helper on every read, so each use gets its own instance over the same
        /// connection settings.
        /// </summary>
        public clConn clConnObj { get { return new clConn(this.strConnectionString); } }
        public CommonEmployeeLSDDataUpdate _Common { get { return new CommonEmployeeLSDDataUpdate(this.strConnectionString); } }

        /// <summary>
        /// Any failure here is logged and swallowed, so the page still builds with ScreenName null
        /// and AllowEdit false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = base.SetScreenTitle((int)HRScreenId.EmployeeManagement.EmployeeLSDDataUpdate, this.strConnectionString); ;
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// AllowEdit stays false if the permission lookup throws, which makes the save handler
        /// refuse every request.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.EmployeeManagement.EmployeeLSDDataUpdate, PermissionType.Update);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads only the three filter lists; the results grid is filled later by the search
        /// handler.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                this.ddlCompany = await _Common.BindCompanyDropDownList();
                this.ddlDepartment = await _Common.BindDepartmentDropDownList();
                this.ddlDesignation = await _Common.BindDesignationDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The redirect makes the browser issue a fresh GET, and OnGet then fills the lists again
        /// for that request.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                //Get PageDDL
                this.ddlCompany = await _Common.BindCompanyDropDownList();
                this.ddlDepartment = await _Common.BindDepartmentDropDownList();
                this.ddlDesignation = await _Common.BindDesignationDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index");
        }

        #region filesearch

        /// <summary>
        /// Expects a JSON object carrying every filter key; a missing key makes the dynamic .Value
        /// access throw, which lands in the catch and returns null.
        /// </summary>
        public async Task<JsonResult> OnPostEmployeeLSDSearchData([FromBody] object Obj)
        {
            DataSet ds = new DataSet();
            try
            {
                dynamic jsonData = JObject.Parse(Obj.ToString());
                // An empty string means no filter, e.g. DepartmentId "" becomes 0, while "12"
                // becomes 12.
                this.DepartmentId = jsonData["DepartmentId"].Value != "" ? Convert.ToInt32(jsonData["DepartmentId"].Value) : 0;
                this.DesignationId = jsonData["DesignationId"].Value != "" ? Convert.ToInt32(jsonData["DesignationId"].Value) : 0;
                this.CompanyId = jsonData["CompanyId"].Value != "" ? Convert.ToInt32(jsonData["CompanyId"].Value) : 0;
                // Empty dates widen to DateTime.MinValue and DateTime.MaxValue, giving an
                // open-ended range on that side.
                this.FromDate = jsonData["FromDate"].Value != "" ? Convert.ToDateTime(jsonData["FromDate"].Value) : DateTime.MinValue;
                this.ToDate = jsonData["ToDate"].Value != "" ? Convert.ToDateTime(jsonData["ToDate"].Value) : DateTime.MaxValue;
                this.Code = jsonData["Code"].Value ?? "";
                // Empty range values become 0, so the later Convert.ToInt64 calls never see null.
                this.FromValue = jsonData["FromValue"].Value != "" ? Convert.ToInt64(jsonData["FromValue"].Value) : 0;
                this.ToValue = jsonData["ToValue"].Value != "" ? Convert.ToInt64(jsonData["ToValue"].Value) : 0;
                // A null PageNumber falls back to 0 before conversion.
                this.PageNumber = Convert.ToInt64(jsonData["PageNumber"].Value ?? 0);


                ds = await _Common.GetEmployeeDetails(this.DepartmentId, this.DesignationId, this.CompanyId, this.FromDate, this.ToDate, this.Code, this.PageNumber, Convert.ToInt64(this.FromValue), Convert.ToInt64(this.ToValue));

                // Only the first result table is sent back, as a JSON array; a null DataSet falls
                // through to a null result.
                if (ds != null)
                    return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // TempData carries the message to the next page render; the JSON caller itself
                // gets null.
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return new JsonResult(null);
        }

        /// <summary>
        /// Expects a body shaped like {"DataList":[...]}, one object per edited employee row.
        /// </summary>
        public async Task<JsonResult> OnPostSaveRecord([FromBody] object DataList)
        {
            // Checked before anything is parsed, using the flag set in the constructor for this
            // request.
            if (!AllowEdit)
            {
                return new JsonResult(new { status = 0, Message = "You do not have permission to update" });
            }
            dynamic jsonData = JsonConvert.DeserializeObject(DataList.ToString());
            // One object is reused for every row; every property is overwritten before each update
            // call, so no values carry over between rows.
            CommonEmployeeLSDDataUpdate.LSDDataUpdate LSDDataObj = new CommonEmployeeLSDDataUpdate.LSDDataUpdate();
            List<CommonEmployeeLSDDataUpdate.LSDDataUpdate> list = new List<CommonEmployeeLSDDataUpdate.LSDDataUpdate>();
            string statusMessage = string.Empty;
            try
            {

                foreach (dynamic data in jsonData.DataList)
                {

                    // Rows without an Id are skipped silently.
                    if (data.Id != null)
                    {


                        LSDDataObj.Id = Convert.ToInt64(data.Id);
                        // Each flag is true only when the posted value equals "true"; any other
                        // value or a missing key gives false. The posted keys are read as Tobaco
                        // and Smokar exactly.
                        LSDDataObj.Tobacco = (data.Tobaco == "true") ? true : false;
                        LSDDataObj.Smoker = (data.Smokar == "true") ? true : false;
                        LSDDataObj.Alcohol = (data.Alcohol == "true") ? true : false;
                        // Measurements are copied from the dynamic values and converted at run
                        // time to the property types; a value that cannot convert throws and ends
                        // the loop.
                        LSDDataObj.BMI = data.BMI;
                        LSDDataObj.BloodPressure = data.BP;
                        LSDDataObj.FBS = data.FBS;
                        LSDDataObj.Cholesterol = data.Cholesterol;
                        LSDDataObj.Triglyceride = data.Triglyceride;
                        LSDDataObj.LDL = data.LDL;
                        LSDDataObj.HDL = data.HDL;
                        LSDDataObj.IsonSugarMedication = (data.IsonSugarMedication == "true") ? true : false;
                        LSDDataObj.IsonBPMedication = (data.IsonBPMedication == "true") ? true : false;

                        // Rows go to the database one call at a time in posted order; an exception
                        // stops at that row and returns the error result.
                        list = await _Common.UpdateEmployeeDetailsList(LSDDataObj);
                        // Stays empty when no row had an Id, so such a request still returns
                        // status 1 with an empty message.
                        statusMessage = "Record Updated Successfully";
                    }

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(new { status = 0, Message = "Error on saving data" });
            }
            // Written once per request, after the loop, and only when no row failed.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)HRScreenId.EmployeeManagement.EmployeeLSDDataUpdate, UserDefinedAuditJourney.Save, 0, "", (int)AuditLogClass.Common, (int)IntegrationPointId.HRManagement, false);
            return new JsonResult(new { status = 1, Message = statusMessage });

        }
        #endregion

        #region FileUpload_Excel

        /// <summary>
        /// Replies use status false with a message on failure, but on success send the raw rows as
        /// a bare array.
        /// </summary>
        public async Task<JsonResult> OnPostImportFromExcelRecord()
        {
            JsonResult response;
            string statusMessage = string.Empty;
            try
            {
                DataSet ds = new DataSet();
                DataTable table = new DataTable();
                // With no file, table stays empty and the request ends at the "File data not
                // found" check.
                if (Request.Form.Files.Count > 0)
                {
                    var file = Request.Form.Files[0];
                    var fileName = file.FileName;
                    var path = LordeFen.Core.Common.Common.CommonUploadDirectory();
                    var isvalid = LordeFen.Core.Common.Common.ValidateDefaultExtension(fileName);
                    if (isvalid == true)
                    {
                        // Relative path under the web root, one folder per organisation.
                        var FolderPath = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId + "/";
                        var common = new LordeFen.Core.Common.Common(strConnectionString, null);
                        // A timestamp with seven fraction digits and an AM/PM marker keeps uploads
                        // distinct; the original extension is kept for the reader.
                        string EmployeeLSDUpdate = "EmployeeLSDUpdate" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + System.IO.Path.GetExtension(fileName);

                        await common.UploadImage(EmployeeLSDUpdate, file, FolderPath);

                        var filefullpath = FolderPath + EmployeeLSDUpdate;

                        // Resolved against the process working directory, as the path is relative.
                        bool exists = System.IO.File.Exists(filefullpath);

                        if (exists == true)
                        {
                            // The finally deletes the upload even when reading fails; the
                            // exception then reaches the outer catch.
                            try
                            {
                                ds = ExportToExcelCommon.ReadExcelDataSet(filefullpath);
                                table = ds.Tables[0];
                            }
                            finally
                            {
                                System.IO.File.Delete(filefullpath);
                            }
                        }
                    }
                }

                // Also covers a failed extension check and an upload that was not found on disk.
                if (table.Rows.Count == 0)
                    return new JsonResult(new { status = false, Message = "File data not found" });

                string found = string.Empty;
                if (ds.Tables.Count > 0)
                {
                   
                    // Returns text describing data-type problems; an empty result is treated as
                    // valid.
                    found = ExportToExcelCommon.ValidateImportFileCheckDataType(table);

                    
                }
                else
                {
                    return new JsonResult(new { status = false, Message = "File not found" });
                }

                if (found == "")
                {
                    // Rows are only returned for review here; nothing is saved until the save
                    // handler is called.
                    return new JsonResult(clConnObj.DataTableToJSONArray(table, false));
                }
                else
                {
                    response = new JsonResult(new { status = false, Message = found });
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Every exception in this handler, including database or file errors, is reported
                // as this sheet-name message.
                response = new JsonResult(new { status = false, Message = "Please checked sheetName.it's must be Sheet1" });
            }
            return response;

        }
        
        #endregion
    }
}
