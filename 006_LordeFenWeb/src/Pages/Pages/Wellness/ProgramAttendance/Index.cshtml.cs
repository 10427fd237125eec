/*
 * Razor page model for recording attendance at wellness programs. Users pick a program and date,
 * load an attendance grid, and mark employees attended or not attended, either by ticking grid
 * rows (JSON handlers), by typing comma-separated employee codes, or by importing a spreadsheet.
 * The spreadsheet route takes two requests: OnPostUploadFile saves the file and stores its
 * original name in session under "ProgramAttendance", then OnPostImportFile reads that name back,
 * validates the sheet against the program's parameter columns and loads it. Every write goes
 * through ProgramAttendanceDA.LoadImport and is audited on success. Most post handlers finish by
 * rebuilding the program list and grid so Page() renders a full screen.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Text;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using System.Linq;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Wellness.ProgramAttendance
{
    /// <summary>
    /// Page model for program attendance. Permission flags and the screen title are set once in the
    /// constructor, and the bound ProgramId and ProgramDate drive every query and write.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        private IWebHostEnvironment Environment;
        IOptions<ConnectionStrings> _strConnectionString;
        private IHttpContextAccessor httpContextAccessor;
        #region "constructor"
        /// <summary>
        /// The order matters: the connection string must be set before SetScreenTitle and the
        /// data-access properties can work. The empty catch discards any exception, so the
        /// assignments after a failing step are skipped without any log.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessors, IWebHostEnvironment _environment) : base(httpContextAccessors, strConnectionString)
        {
            {
                try
                {
                    _strConnectionString = getconnectionstring(configuration);
                    //Screen Name
                    ScreenName = SetScreenTitle(WellnessScreenId.Program.ProgramAttendance, _strConnectionString);
                    //get permission
                    GetPermission();
                    httpContextAccessor = httpContextAccessors;
                    Environment = _environment;
                }
                catch
                {
                }
            }

        }
        #endregion
        #region "object  declaration"
        /// <summary>
        /// Expression-bodied members create a new data-access object on each access, each built
        /// from the connection string set in the constructor.
        /// </summary>
        clConn clConnObj => new clConn(_strConnectionString);
        ProgramAttendanceDA _programAttendanceDA => new ProgramAttendanceDA(_strConnectionString);
        ProgramAttendanceParameterDA _programAttendanceParameterDA => new ProgramAttendanceParameterDA(_strConnectionString);
        #endregion
        #region "property"
        public string ScreenName { get; set; }
        //permission
        public bool AllowEdit { get; set; }
        public bool AllowUpdate { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        #endregion

        #region "Bind Property"
        /// <summary>
        /// Dates bind and display in day/month/year form in edit mode.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ProgramDate { get; set; }
        [BindProperty]
        public string ProgramId { get; set; }
        [BindProperty]
        public List<ProgramAttendanceOut> programAttendancesList { get; set; }
        [BindProperty]
        public List<SelectListItem> ProgramList { get; set; }
        [BindProperty]
        public string SourceTypeCheckBoxList { get; set; }
        #endregion

        [BindProperty]
        public string EmpCodeLike { get; set; }
        [BindProperty]
        public string EmpCodeLikeCustom { get; set; }
        [BindProperty]
        public bool ViewParameterDetails { get; set; }
        [BindProperty]
        public DataTable programAttendancesDataTable { get; set; }
        //Started OnGt
        public async Task OnGet()
        {
            try
            {

                // A plain GET only fills the program dropdown; the grid stays empty until a post.
                await ProgramMasterList();


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Called from the constructor. Only the create and edit flags are set here, and AllowEdit
        /// comes from the Update permission type.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Wellness.ProgramAttendance, PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Wellness.ProgramAttendance, PermissionType.Update);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Fills the program dropdown. On failure the error is logged and ProgramList keeps its
        /// previous value.
        /// </summary>
        public async Task ProgramMasterList()
        {
            List<CommonIDTitle<int, string>> specialityList = new List<CommonIDTitle<int, string>>();
            try
            {
                //Load Program name

                ProgramList = await _programAttendanceParameterDA.GetProgramMasterList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Builds the grid from the bound filter values. Other handlers call it before returning
        /// Page() so the screen is repopulated after their own work.
        /// </summary>
        public async Task OnPostAttendanceList()
        {

            ProgramAttendanceIn programAttendanceIn = new ProgramAttendanceIn();
            try
            {

                programAttendanceIn.ProgramId = ProgramId;
                programAttendanceIn.ProgramDate = ProgramDate;
                programAttendanceIn.EmpCodeLike = EmpCodeLike;
                // IsExport false selects the on-screen listing rather than the export shape.
                programAttendanceIn.IsExport = false;
                programAttendanceIn.ViewParameterDetails = ViewParameterDetails;

                // Only the first table of the returned DataSet is used. Its internal key columns
                // are dropped so they do not show as grid columns.
                var dataSet = await _programAttendanceDA.GetProgramAttendanceList(programAttendanceIn);

                if (dataSet.Tables[0].Columns.Contains("EmployeeId"))
                {
                    dataSet.Tables[0].Columns.Remove("EmployeeId");
                }
                if (dataSet.Tables[0].Columns.Contains("ProgramAttendanceId"))
                {
                    dataSet.Tables[0].Columns.Remove("ProgramAttendanceId");
                }
                if (dataSet.Tables[0].Columns.Contains("ProgramId"))
                {
                    dataSet.Tables[0].Columns.Remove("ProgramId");
                }

                // Renames ProgramName to Program for the grid header. If the column is missing
                // this throws, the catch logs it, and programAttendancesDataTable stays unset.
                dataSet.Tables[0].Columns["ProgramName"].ColumnName = "Program";

                // SetOrdinal(0) makes the checkbox the first column, and each row starts
                // unchecked.
                dataSet.Tables[0].Columns.Add("IsChecked", typeof(bool)).SetOrdinal(0);
                foreach (DataRow item in dataSet.Tables[0].Rows)
                {
                    item["IsChecked"] = false;
                }

                // Marks all rows as unchanged after the edits above.
                dataSet.AcceptChanges();
                programAttendancesDataTable = dataSet.Tables[0];
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            ////Load Program name
            ProgramList = await _programAttendanceParameterDA.GetProgramMasterList();
        }

        /// <summary>
        /// AJAX handler that returns the date of the chosen program and whether it has parameters.
        /// </summary>
        public async Task<IActionResult> OnGetProgramDate(int ProgramId)
        {
            string Result = string.Empty;
            try
            {
                string strSql = mr.auka.s;

                // The program id is passed as an int SQL parameter.
                var dataSet = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]{
                    clConnObj.GetSqlParam( "@rProgramId",System.Data.SqlDbType.Int, ProgramId),
                    });
                // Reads the first row only. If no row comes back, the indexer throws and the
                // caller gets an empty string.
                ProgramDate = Convert.ToDateTime(dataSet.Tables[0].Rows[0]["ProgramDate"]);
                // The JSON text is built by concatenation, and HasParameters is inserted unquoted.
                // Because it is wrapped in JsonResult as a string, the client receives a JSON
                // string literal that must be parsed a second time.
                Result = "{ \"ProgramDate\": \"" + dataSet.Tables[0].Rows[0]["ProgramDate"].ToString() + "\",  \"HasParameters\": " + dataSet.Tables[0].Rows[0]["HasParameters"].ToString() + " }";
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
            }

            return new JsonResult(Result);

        }
        #region ShowReport  

        /// <summary>
        /// Downloads attendance for the bound program and date. If there are no rows, or an error
        /// occurs, it falls back to re-rendering the page with the grid.
        /// </summary>
        public async Task<IActionResult> OnPostExportExcel()
        {

            ProgramAttendanceIn programAttendanceIn = new ProgramAttendanceIn();
            try
            {

                programAttendanceIn.ProgramId = ProgramId;
                programAttendanceIn.ProgramDate = ProgramDate;
                // Unlike the grid query, this uses the export query and does not pass EmpCodeLike
                // or ViewParameterDetails.
                programAttendanceIn.IsExport = true;
                var dataSet = await _programAttendanceParameterDA.GetProgramAttendanceListForExport(programAttendanceIn);
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 && dataSet.Tables[0] != null)
                {
                    DataTable getSaveData = new DataTable();
                    getSaveData = dataSet.Tables[0];
                    byte[] bytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dataSet);
                    // The bytes come from the shared export helper and are sent with an .xls name.
                    return File(bytes, "application/text", "Attendance.xls");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            await OnPostAttendanceList();
            return Page();
        }
        #endregion
        /// <summary>
        /// First half of the import flow: it saves the uploaded spreadsheet and records its name in
        /// session for OnPostImportFile.
        /// </summary>
        public async Task<IActionResult> OnPostUploadFile(IFormFile postedFile)
        {
            IActionResult Result;

            // Only the first posted form file is used, and it replaces the bound postedFile
            // argument.
            if (Request.Form.Files.Count > 0)
            {
                try
                {
                    postedFile = Request.Form.Files[0];
                    string filename = postedFile.FileName;
                    string fileExtension = Path.GetExtension(filename);
                    // Files are kept in a per-organisation folder under
                    // wwwroot/Content/{OrgId}/ProgramAttendance.
                    string FileBasepath = "wwwroot" + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ProgramAttendance";
                    filename = "Attendance_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + fileExtension.ToString();
                    // OnPostImportFile rebuilds the file path from this session value. If the name
                    // is null, an empty string is stored, and the import then does nothing.
                    HttpContext.Session.SetString("ProgramAttendance", postedFile.FileName == null ? "" : postedFile.FileName);
                    LordeFen.Core.Common.Common com = new LordeFen.Core.Common.Common(_strConnectionString, null);
                    // The file is written under its original name, so a later upload with the same
                    // name lands at the same path that the import reads.
                    await com.UploadImage(postedFile.FileName, postedFile, FileBasepath);


                    // TransactionCode 1 means success and -1 means failure or no file, for the
                    // calling script.
                    return new JsonResult(new { TransactionCode = 1, Description = "File Uploaded Succcessfully" });
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    return new JsonResult(new { TransactionCode = -1, Description = "Error in Uploading File" });

                }
            }
            else
            {

                Result = new JsonResult(new { TransactionCode = -1, Description = "Please Select File" });
            }
            return Result;
        }
        /// <summary>
        /// Second half of the import flow: it reads the file named in session, validates it and
        /// loads the rows.
        /// </summary>
        public async Task<IActionResult> OnPostImportFile()
        {
            try
            {
                DataSet dtExcelData = new DataSet();
                int Result = 0;
                // With no uploaded file recorded in session, nothing is imported and no message is
                // set, and the page is simply redrawn.
                if (HttpContext.Session.GetString("ProgramAttendance") != null && HttpContext.Session.GetString("ProgramAttendance").Length > 0)
                {
                    // The path mirrors the folder used by OnPostUploadFile, rooted at the web
                    // root.
                    string fileName = "" + Environment.WebRootPath + "/" + "Content/" + SecuritySession.UserProfile.OrgId + "/ProgramAttendance/" + HttpContext.Session.GetString("ProgramAttendance") + "";
                    bool haveFile = System.IO.File.Exists(fileName);
                    if (haveFile)
                    {
                        // If the file does not exist, dtExcelData stays an empty DataSet, so the
                        // next check reports "File Not Found".
                        dtExcelData = ExportToExcelCommon.ReadExcelDataSet(fileName);


                    }
                    // An empty first sheet is reported the same way as a missing file.
                    if (dtExcelData.Tables.Count == 0 || dtExcelData.Tables[0].Rows.Count < 1)
                    {
                        TempData["ErrorMessage"] = "File Not Found";
                    }
                    else if (dtExcelData.Tables[0].Rows.Count > 500)
                    {
                        // The row limit is inclusive: 500 rows import, 501 are rejected with no
                        // partial load.
                        TempData["ErrorMessage"] = "More than 500 records cannot be imported";
                    }
                    else
                    {
                        //GetParameterListByProgram
                        List<ProgramParameterViewModel> parameterList = await _programAttendanceDA.GetProgramParameterList(Convert.ToInt64(ProgramId));
                        //Validation
                        DataSet dss = GetFieldDataSet();
                        // Expected headers are the three fixed fields plus one per program
                        // parameter. For example, parameters Weight and Height give five expected
                        // fields, in the same order as the template from OnPostCreateTemplate.
                        dss = GetFieldDataSetDynamic(dss, parameterList);
                        var validate = "";
                        // Both validators return message text that is appended together, so an
                        // empty result means both checks passed.
                        validate = ExportToExcelCommon.ValidateImportFields(dss, dtExcelData);
                        validate += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                        if (validate == "")
                        {
                            // The parameter list is passed so parameter columns can be loaded with
                            // the attendance rows.
                            Result = await _programAttendanceDA.LoadImport(dtExcelData, ProgramId, ProgramDate, parameterList);
                        }
                        else
                        {
                            TempData["ErrorMessage"] = validate;

                        }
                        // 515 is reported as an unknown employee code. Other positive results
                        // count as success and are audited, negatives ask the user to contact an
                        // administrator, and zero sets no message.
                        if (Result > 0 && Result != 515)
                        {
                            TempData["Message"] = "Updated Successfully";
                            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)WellnessScreenId.Program.ProgramAttendance, "Update", Convert.ToInt64(ProgramId), "Id-" + ProgramId.ToString(), 3, 2023, false);
                            }
                        }
                        else if (Result == 515)
                        {
                            TempData["ErrorMessage"] = "Employee code doesn't exist";
                        }
                        else if (Result < 0)
                        {
                            TempData["ErrorMessage"] = "Please Contact Your Administrator";
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Updating";
            }
            // Both the dropdown and the grid are rebuilt whether or not the import succeeded.
            ProgramList = await _programAttendanceParameterDA.GetProgramMasterList();
            await OnPostAttendanceList();
            return Page();
        }
        /// <summary>
        /// AJAX handler for marking ticked grid rows as attended. It expects a JSON array of
        /// ProgramAttendanceOut and replies with a JSON string holding Id and Value keys.
        /// </summary>
        public async Task<IActionResult> OnPostAttend([FromBody] object DataList)
        {

            Dictionary<string, string> getKeyValues = new Dictionary<string, string>();
            List<ProgramAttendanceOut> itemUpdates = new List<ProgramAttendanceOut>();
            int Result = 0;
            try
            {

                // If the body is not a valid array, deserialization fails and the catch returns Id
                // -1.
                itemUpdates = JsonConvert.DeserializeObject<List<ProgramAttendanceOut>>(DataList.ToString());
                string Strmsg = string.Empty;
                DataSet dtExcelData = new DataSet();
                DataTable dtExcelTable = new DataTable();
                dtExcelTable.Columns.Add("EmployeeCode", typeof(String));
                dtExcelTable.Columns.Add("EmployeeName", typeof(String));
                dtExcelTable.Columns.Add("HasAttended", typeof(String));
                for (int i = 0; i < itemUpdates.Count; i++)
                {
                    // A row is kept only when its HasAttended text uppercases to TRUE or YES. For
                    // example, True and yes are kept, while Y and false are skipped.
                    if (itemUpdates[i].HasAttended.ToString().ToUpper() == "TRUE" || itemUpdates[i].HasAttended.ToString().ToUpper() == "YES")
                    {
                        DataRow dr = dtExcelTable.NewRow();
                        dr["EmployeeCode"] = itemUpdates[i].EmployeeCode;
                        dr["EmployeeName"] = itemUpdates[i].EmployeeName;
                        // Kept rows are written with the same Y flag that the spreadsheet import
                        // uses, so LoadImport treats both sources alike.
                        dr["HasAttended"] = "Y";
                        dtExcelTable.Rows.Add(dr);
                    }
                }
                dtExcelData.Tables.Add(dtExcelTable);
                // Program id and date come from the first posted item, so all items are assumed to
                // belong to one program. An empty array throws here and returns Id -1.
                Result = await _programAttendanceDA.LoadImport(dtExcelData, itemUpdates[0].ProgramId.ToString(), itemUpdates[0].ProgramDate);
                // A result of zero adds no keys, so the client receives an empty object.
                if (Result > 0)
                {
                    getKeyValues.Add("Id", Result.ToString());
                    getKeyValues.Add("Value", "Updated Successfully");
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)WellnessScreenId.Program.ProgramAttendance, "Update", Convert.ToInt64(itemUpdates[0].ProgramId.ToString()), "Id-" + itemUpdates[0].ProgramId.ToString(), 3, 2023, false);
                    }
                }
                else if (Result < 0)
                {
                    getKeyValues.Add("Id", Result.ToString());
                    getKeyValues.Add("Value", "Please Contact Your Administrator");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                getKeyValues.Add("Id", "-1");
                // The full exception text, including the stack trace, is returned to the client in
                // Value.
                getKeyValues.Add("Value", "Error in Updating-" + (ex == null ? "" : ex.ToString()));
            }
            return new JsonResult(JsonConvert.SerializeObject(getKeyValues));



        }
        /// <summary>
        /// Same flow as OnPostAttend, but the selected rows are written with HasAttended set to N.
        /// </summary>
        public async Task<IActionResult> OnPostUnAttend([FromBody] object DataList)
        {

            Dictionary<string, string> getKeyValues = new Dictionary<string, string>();
            List<ProgramAttendanceOut> itemUpdates = new List<ProgramAttendanceOut>();
            int Result = 0;
            try
            {

                itemUpdates = JsonConvert.DeserializeObject<List<ProgramAttendanceOut>>(DataList.ToString());
                string Strmsg = string.Empty;
                DataSet dtExcelData = new DataSet();
                DataTable dtExcelTable = new DataTable();
                dtExcelTable.Columns.Add("EmployeeCode", typeof(String));
                dtExcelTable.Columns.Add("EmployeeName", typeof(String));
                dtExcelTable.Columns.Add("HasAttended", typeof(String));
                for (int i = 0; i < itemUpdates.Count; i++)
                {
                    // Selection uses the same TRUE/YES test as OnPostAttend, so only rows whose
                    // HasAttended reads true are flipped to N.
                    if (itemUpdates[i].HasAttended.ToString().ToUpper() == "TRUE" || itemUpdates[i].HasAttended.ToString().ToUpper() == "YES")
                    {
                        DataRow dr = dtExcelTable.NewRow();
                        dr["EmployeeCode"] = itemUpdates[i].EmployeeCode;
                        dr["EmployeeName"] = itemUpdates[i].EmployeeName;
                        dr["HasAttended"] = "N";
                        dtExcelTable.Rows.Add(dr);
                    }
                }
                dtExcelData.Tables.Add(dtExcelTable);
                // As in OnPostAttend, the first item supplies the program and date, and an empty
                // array ends in the catch with Id -1.
                Result = await _programAttendanceDA.LoadImport(dtExcelData, itemUpdates[0].ProgramId.ToString(), itemUpdates[0].ProgramDate);
                if (Result > 0)
                {
                    getKeyValues.Add("Id", Result.ToString());
                    getKeyValues.Add("Value", "Updated Successfully");
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)WellnessScreenId.Program.ProgramAttendance, "Update", Convert.ToInt64(itemUpdates[0].ProgramId.ToString()), "Id-" + itemUpdates[0].ProgramId.ToString(), 3, 2023, false);
                    }
                }
                else if (Result < 0)
                {
                    getKeyValues.Add("Id", Result.ToString());
                    getKeyValues.Add("Value", "Please Contact Your Administrator");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                getKeyValues.Add("Id", "-1");
                getKeyValues.Add("Value", "Error in Updating-" + (ex == null ? "" : ex.ToString()));
            }
            return new JsonResult(JsonConvert.SerializeObject(getKeyValues));



        }
        /// <summary>
        /// Marks attendance from a typed comma-separated list of employee codes for the bound
        /// program and date.
        /// </summary>
        public async Task<IActionResult> OnPostAttendCustom()
        {
            try
            {
                int Result = 0;
                // A null value passes this test and then throws at Split, which the catch reports
                // as "Error in Updating". An empty string skips the load, leaving Result at 0 with
                // no message.
                if (EmpCodeLikeCustom != "")
                {

                    string Strmsg = string.Empty;
                    DataSet dtExcelData = new DataSet();
                    DataTable dtExcelTable = new DataTable();
                    dtExcelTable.Columns.Add("EmployeeCode", typeof(string));
                    dtExcelTable.Columns.Add("EmployeeName", typeof(string));
                    dtExcelTable.Columns.Add("HasAttended", typeof(string));
                    // Codes are split on commas only, without trimming. For example, "A1,A2" gives
                    // two rows, and "A1, A2" gives A1 and " A2".
                    foreach (var item in EmpCodeLikeCustom.Split(','))
                    {
                        DataRow dr = dtExcelTable.NewRow();
                        dr["EmployeeCode"] = item;
                        // The code also fills the name column because only codes are typed.
                        dr["EmployeeName"] = item;
                        dr["HasAttended"] = "Y";
                        dtExcelTable.Rows.Add(dr);

                    }
                    dtExcelData.Tables.Add(dtExcelTable);
                    Result = await _programAttendanceDA.LoadImport(dtExcelData, ProgramId, ProgramDate);
                }
                if (Result > 0)
                {
                    TempData["Message"] = "Updated Successfully";
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)WellnessScreenId.Program.ProgramAttendance, "Update", Convert.ToInt64(ProgramId), "Id-" + ProgramId.ToString(), 3, 2023, false);
                    }
                }
                else if (Result == -101)
                {
                    TempData["ErrorMessage"] = "Employee code doen't exist";
                }
                else if (Result < 0)
                {
                    TempData["ErrorMessage"] = "Please Contact Your Administrator";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Updating";
            }
            ProgramList = await _programAttendanceParameterDA.GetProgramMasterList();
            await OnPostAttendanceList();
            return Page();
        }
        #region fields
        /// <summary>
        /// Fixed header list for import validation: one FieldName column holding the three
        /// mandatory field names.
        /// </summary>
        public DataSet GetFieldDataSet()
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            try
            {
                dt.Columns.Add("FieldName", typeof(string));
                dt.Rows.Add("EmployeeCode");
                dt.Rows.Add("EmployeeName");
                dt.Rows.Add("HasAttended");
                ds.Tables.Add(dt);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Adds each parameter name as a further expected field, modifying the passed DataSet in
        /// place and returning the same instance. It expects GetFieldDataSet's single table to
        /// exist.
        /// </summary>
        public DataSet GetFieldDataSetDynamic(DataSet ds, List<ProgramParameterViewModel> parameterList)
        {
            for (int i = 0; i < parameterList.Count; i++)
            {
                ds.Tables[0].Rows.Add(parameterList[i].ParameterName);
            }
            return ds;
        }
        /// <summary>
        /// Renders the first table as an HTML table string and returns an empty string on error.
        /// </summary>
        public static string GetReportData_FromDataSet_ForExport(DataSet ds)
        {
            try
            {
                string strHTMLTable = "<table cellspacing='0' border='0' style='border-style:None; border-collapse:collapse;'>";
                string strHTMLTableHeaders = "<tr>";
                //Get Table Headers
                for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                {
                    if (!ds.Tables[0].Columns.ToString().ToUpper().Contains("ID"))
                    {
                        strHTMLTableHeaders = strHTMLTableHeaders.ToString() + "<td>" + Convert.ToString(ds.Tables[0].Columns[j].ColumnName) + "</td>";
                    }
                }
                strHTMLTableHeaders = strHTMLTableHeaders.ToString() + "</tr>";
                strHTMLTable = strHTMLTable + strHTMLTableHeaders;
                string[] arrChar;
                // Non-numeric cell values that begin with one of these characters have all leading
                // characters from the set removed.
                arrChar = new string[] { "=", "-", "@", "%", "|" };
                //Get Table Rows
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    string strHTMLTableRow = "<tr>";
                    for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                    {
                        if (!ds.Tables[0].Columns.ToString().ToUpper().Contains("ID"))
                        {
                            string colName = ds.Tables[0].Columns[j].ColumnName;
                            string value = ds.Tables[0].Rows[i][colName].ToString();
                            // Numeric text is left alone. For example, "-5" parses and stays "-5",
                            // while "=A1" becomes "A1" and "@-x" becomes "x".
                            if (!string.IsNullOrEmpty(value) && !double.TryParse(value, out _))
                            {
                                var firstChar = value.Substring(0, 1);
                                for (int t = 0; t < arrChar.Length; t++)
                                {
                                    if (firstChar == arrChar[t])
                                    {
                                        string editValue = value;
                                        editValue = editValue.TrimStart(string.Concat(arrChar).ToCharArray());
                                        // The trimmed value is written back into the passed
                                        // DataSet, so the caller's data is changed as well as the
                                        // HTML.
                                        ds.Tables[0].Rows[i][colName] = editValue;

                                    }
                                }
                            }
                            // Cells are read by index after the trim above, so the emitted value
                            // is the trimmed one. CRLF pairs are removed to keep each row on one
                            // line.
                            strHTMLTableRow = strHTMLTableRow.ToString() + "<td>" + Convert.ToString(ds.Tables[0].Rows[i][j].ToString().Replace("\r\n", "")) + "</td>";
                        }
                    }
                    strHTMLTableRow = strHTMLTableRow.ToString() + "</tr>";
                    if (LordeFen.Core.Common.Common.CheckNullString(strHTMLTableRow) != "")
                    {
                        strHTMLTable = strHTMLTable + strHTMLTableRow;
                    }

                }
                strHTMLTable = strHTMLTable + "</table>";
                return strHTMLTable;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Builds an empty spreadsheet whose headers match what the import validation expects for
        /// the bound program.
        /// </summary>
        public async Task<IActionResult> OnPostCreateTemplate()
        {

            try
            {
                //GetParameterListByProgram
                List<ProgramParameterViewModel> parameterList = await _programAttendanceDA.GetProgramParameterList(Convert.ToInt64(ProgramId));

                DataTable dt = new DataTable();
                dt.Columns.Add("EmployeeCode");
                dt.Columns.Add("EmployeeName");
                dt.Columns.Add("HasAttended");
                for (int i = 0; i < parameterList.Count; i++)
                {
                    // One column per program parameter, in the order GetProgramParameterList
                    // returns them.
                    dt.Columns.Add(parameterList[i].ParameterName);
                }
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                if (ds.Tables.Count > 0 && ds.Tables[0] != null)
                {
                    byte[] bytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                    return File(bytes, "application/text", "ProgramAttendanceManagement.xls");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // On any failure the page is redrawn with the grid instead of a download.
            await OnPostAttendanceList();
            return Page();

        }
        #endregion
        /// <summary>
        /// The default post reloads the grid with the current filter values.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            await OnPostAttendanceList();

            return Page();
        }
    }

}
