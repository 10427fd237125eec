/*
 * Imports rows of one chosen kind of master data from an uploaded spreadsheet, shows them for
 * checking, and then writes them to the database one row at a time through stored procedures.
 * OnPostImport reads the file named in session key FileName, validates it and hands it to
 * GetEmployeesDatas, which maps the rows into GetMasterList objects and stores them as JSON under
 * session key MasterList. OnPostSave reads that JSON back, builds per-row SQL parameters for the
 * chosen kind and passes each row to CommonInserAndSuccessMessage. The GET handlers return JSON
 * for dependent drop-downs, whose selected ids come back on save through the Hdn properties.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure.Helper;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
//-- App Lib --//
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using static LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon;

using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Configuration.ImportMaster
{
    /// <summary>
    /// Page model for the import screen. Razor Pages create a new instance for each request, so the
    /// import post and the later save post do not share property values. Anything that must survive
    /// between them travels through session or through posted hidden fields.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Title text for the screen, filled in the constructor by SetScreenTitle using the screen
        /// id and the connection options.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission from the Update permission on the import task; OnPostSave refuses
        /// to write anything while it is false.
        /// </summary>
        public bool AllowEdit;
        public bool AllowCreate;
        /// <summary>
        /// Connection options produced by getconnectionstring from configuration in the
        /// constructor; every database call in this class goes through clConnObj built from these
        /// options, not from the options handed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Hosting environment whose WebRootPath roots both the uploaded file path and the path
        /// removed by DeleteUploadedFile.
        /// </summary>
        private readonly IWebHostEnvironment Environmente;

        /// <summary>
        /// Id of the master kind picked in the drop-down; 0 is the "---Select---" entry.
        /// OnPostImport branches on it directly, while OnPostSave overwrites it with
        /// HdnMasterDataId before branching.
        /// </summary>
        [BindProperty]
        public int ddlMasterDataId { get; set; }

        /// <summary>
        /// Display name of the chosen master kind; it is only used inside the JSON text written to
        /// the audit log on save.
        /// </summary>
        [BindProperty]
        public string ddlMasterDataName { get; set; }

        /// <summary>
        /// Hidden-field copy of the master kind chosen at import time, posted back with the save.
        /// OnPostSave copies it into ddlMasterDataId, and CommonInserAndSuccessMessage resets it to
        /// 0 after each row call.
        /// </summary>
        [BindProperty]
        public int HdnMasterDataId { get; set; }

        [BindProperty]
        public int HdnCityId { get; set; }

        /// <summary>
        /// City name posted with the save; it appears only in the audit JSON of an Area import.
        /// </summary>
        [BindProperty]
        public string ddlCityName { get; set; }

        [BindProperty]
        public int HdnCountryId { get; set; }

        /// <summary>
        /// Country name posted with the save, included in the audit JSON for State, City and Area
        /// imports.
        /// </summary>
        [BindProperty]
        public string ddlCountryName { get; set; }

        [BindProperty]
        public int HdnStateId { get; set; }

        /// <summary>
        /// State name posted with the save, included in the audit JSON for City and Area imports.
        /// </summary>
        [BindProperty]
        public string ddlStateName { get; set; }

        [BindProperty]
        public int HdnSubBusinessId { get; set; }

        /// <summary>
        /// Sub business name posted with the save, included in the audit JSON of a Company Group
        /// import.
        /// </summary>
        [BindProperty]
        public string ddlSubBusinessName { get; set; }

        [BindProperty]
        public int HdnFunctionGroupId { get; set; }

        /// <summary>
        /// Function group name posted with the save, included in the audit JSON of a Department
        /// Group import.
        /// </summary>
        [BindProperty]
        public string ddlFunctionGroupName { get; set; }

        [BindProperty]
        public int HdnDepartmentGroupId { get; set; }

        /// <summary>
        /// Department group name posted with the save, included in the audit JSON of a Department
        /// import.
        /// </summary>
        [BindProperty]
        public string ddlDepartmentGroupName { get; set; }


        [BindProperty]
        public int HdnBusinessGroupId { get; set; }

        /// <summary>
        /// Business group name posted with the save, included in the audit JSON of a Sub Business
        /// import.
        /// </summary>
        [BindProperty]
        public string ddlBusinessGroupName { get; set; }


        [BindProperty]
        public int HdnEmployeeGroupId { get; set; }

        /// <summary>
        /// Employee group name posted with the save, included in the audit JSON of Employee Type
        /// and Employee Sub Type imports.
        /// </summary>
        [BindProperty]
        public string ddlEmployeeGroupName { get; set; }


        [BindProperty]
        public int HdnEmployeeTypeId { get; set; }

        /// <summary>
        /// Employee type name posted with the save, included in the audit JSON of an Employee Sub
        /// Type import.
        /// </summary>
        [BindProperty]
        public string ddlEmployeeTypeName { get; set; }


        /// <summary>
        /// Options of the master-kind drop-down, rebuilt by LoadDropDowns on GET and at the end of
        /// each post handler so the rendered page has them.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlMasterDataList { get; set; }
        /// <summary>
        /// Country used while saving; OnPostSave assigns it from HdnCountryId before any row is
        /// processed.
        /// </summary>
        [BindProperty]
        public int ddlCountryId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCountryList { get; set; }

        [BindProperty]
        public int ddlStateId { get; set; }
        /// <summary>
        /// Accumulated validation text for the current request. Empty or null means no errors so
        /// far; once anything is appended, CommonInserAndSuccessMessage skips the insert for that
        /// row and for every later row.
        /// </summary>
        public string ValidateEmp { get; set; }
        public string Status { get; set; }

        /// <summary>
        /// Spreadsheet contents read in OnPostImport; only the first table is used. It is set to
        /// null before the page is returned.
        /// </summary>
        [BindProperty]
        public System.Data.DataSet dtExcelData { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStateList { get; set; }

        [BindProperty]
        public int ddlCityId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCityList { get; set; }

        /// <summary>
        /// Rows shown on the page: after an import, the mapped rows with an empty or sheet-supplied
        /// Status; after a save, the processed rows carrying the result text from the stored
        /// procedure.
        /// </summary>
        [BindProperty]
        public List<GetMasterList> Masterlist { get; set; }

        public static List<GetMasterList> MasterStaticlist { get; set; }

        [BindProperty]
        public int hdnSessionid { get; set; }

        [BindProperty]
        public int hdnSessionMasterDataid { get; set; }

        [BindProperty]
        public int ddlSubBusinessId { get; set; }

        [BindProperty]
        public int ddlFunctionGroupId { get; set; }

        [BindProperty]
        public int ddlDepartmentGroupId { get; set; }

        [BindProperty]
        public int ddlBusinessGroupId { get; set; }

        [BindProperty]
        public int ddlEmployeeGroupId { get; set; }

        [BindProperty]
        public int ddlEmployeeTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSubBusinessList { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFunctionGroupList { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroupList { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlBusinessGroupList { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeGroupList { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeList { get; set; }

        /// <summary>
        /// Each access builds a new clConn from strConnectionString, so nothing is cached between
        /// accesses, even within one statement.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }

        }


        /// <summary>
        /// Reads the Update permission for the import task into AllowEdit; called once per request
        /// from the constructor.
        /// </summary>
        void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Configuration.ImportMaster, PermissionType.Update);
        }

        /// <summary>
        /// Runs on every request, including the AJAX GET handlers. It resolves the connection
        /// options, sets the screen title, reads the permission and removes the Master_data.xls
        /// file in the organisation's ImportData folder. SecuritySession.UserProfile must already
        /// be available here because both the title lookup path and DeleteUploadedFile read it.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Environmente = _environment;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Configuration.ImportMaster, strConnectionString);
            GetPermission();
            DeleteUploadedFile();
        }

        /// <summary>
        /// Initial page load; only the master-kind list is needed, since the dependent lists are
        /// fetched later through the GET handlers.
        /// </summary>
        public void OnGet()
        {
            LoadDropDowns();
        }
        /// <summary>
        /// Builds the fixed list of importable master kinds. The first entry, value 0, is the
        /// placeholder that OnPostSave treats as no selection. Values are the ids that OnGetMaster
        /// and the save branches compare against, so changing a value here changes which handler
        /// branch serves that kind.
        /// </summary>
        void LoadDropDowns()
        {
            // A single variable is reused, but each entry is created with new before its Text and
            // Value are set, so every list item is a separate object.
            SelectListItem slCommonForExamination = new SelectListItem();
            List<SelectListItem> ddlGeneric = new List<SelectListItem>();
            slCommonForExamination.Text = "---Select---";
            slCommonForExamination.Value = "0";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Country";
            slCommonForExamination.Value = "1";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "State";
            slCommonForExamination.Value = "2";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "City";
            slCommonForExamination.Value = "3";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Area";
            slCommonForExamination.Value = "4";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Designation";
            slCommonForExamination.Value = "6";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Qualification";
            slCommonForExamination.Value = "7";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Target Group";
            slCommonForExamination.Value = "8";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Grade";
            slCommonForExamination.Value = "9";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Company";
            slCommonForExamination.Value = "10";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Disease System";
            slCommonForExamination.Value = "11";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Stock Category";
            slCommonForExamination.Value = "12";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Stock Sub Group";
            slCommonForExamination.Value = "13";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Legal Entity";
            slCommonForExamination.Value = "14";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Function Master";
            slCommonForExamination.Value = "15";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Company Group";
            slCommonForExamination.Value = "16";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Department Group";
            slCommonForExamination.Value = "17";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Department";
            slCommonForExamination.Value = "18";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Business";
            slCommonForExamination.Value = "19";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Sub Business";
            slCommonForExamination.Value = "20";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Employee Group";
            slCommonForExamination.Value = "21";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Employee Type";
            slCommonForExamination.Value = "22";
            ddlGeneric.Add(slCommonForExamination);
            slCommonForExamination = new SelectListItem();
            slCommonForExamination.Text = "Employee Sub Type";
            slCommonForExamination.Value = "23";
            ddlGeneric.Add(slCommonForExamination);
            // Replaces the whole list, so calling this after a post discards any list values that
            // model binding may have filled.
            ddlMasterDataList = ddlGeneric;
        }


        /// <summary>
        /// Removes the fixed Master_data.xls file under the organisation's ImportData folder when
        /// it exists. Called from the constructor and again after a save, so a stale file of that
        /// name does not outlive one request.
        /// </summary>
        void DeleteUploadedFile()
        {
            // Path example: with WebRootPath "/app/wwwroot" and OrgId 7 this becomes
            // "/app/wwwroot/Content/7/ImportData/Master_data.xls".
            string strPathBaseDir = Environmente.WebRootPath + @"/Content/" + SecuritySession.UserProfile.OrgId + @"/ImportData/" + "Master_data.xls";
            // Check if file exists with its full path    
            if (System.IO.File.Exists(strPathBaseDir))
            {
                // If file found, delete it    
                System.IO.File.Delete(strPathBaseDir);
            }
        }

        /// <summary>
        /// AJAX handler returning the first dependent drop-down list for a master kind. Each branch
        /// runs a SELECT mapped straight to SelectListItem, filtered to non-obsolete rows of the
        /// user's organisation. Kinds that have no parent list, and any failure, yield a JSON empty
        /// string, which the page receives instead of an array.
        /// </summary>
        public async Task<JsonResult> OnGetMaster(string ddlMasterDataId)
        {
            try
            {
                // Convert.ToInt32 returns 0 for a null string, which falls through to the empty
                // result; a non-numeric string throws FormatException and is handled by the catch
                // below.
                int Master_Data_Id = Convert.ToInt32(ddlMasterDataId);
                // State, City and Area (2, 3 and 4 in LoadDropDowns) all start from the country
                // list; State and City lists then come from OnGetCountry and OnGetState.
                if (Master_Data_Id == 2 || Master_Data_Id == 3 || Master_Data_Id == 4)
                {
                    bool isobsolete = false;
                    string Selectquery = Sql.IIasSess.vCountry.SelectQuery;
                    // @rIsObsolete receives "False" from bool.ToString, so only rows not marked
                    // obsolete are returned.
                    var ddlMaster = await clConnObj.ExecuteSQLAsync<SelectListItem>(Selectquery,
                    CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isobsolete.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).ConfigureAwait(false);
                    return new JsonResult(ddlMaster);
                }
                else if (Master_Data_Id == 16)
                {
                    // Company Group (16) gets its parent list from the company group query, which
                    // takes an extra @rId parameter fixed at 1.
                    string Selectquery = Sql.Common.iCompanyGroupMaster.SelectQuery;
                    bool isobsolete = false;
                    var ddlMaster = await clConnObj.ExecuteSQLAsync<SelectListItem>(Selectquery,
                    CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isobsolete.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int,  1)}).ConfigureAwait(false);
                    return new JsonResult(ddlMaster);
                }
                else if (Master_Data_Id == 17)
                {
                    // Department Group (17) loads its parent list with the department group query;
                    // these two parameters use the GetSqlParam overload that takes an extra size
                    // argument.
                    string Selectquery = Sql.Common.iDepartmentGroupMaster.SelectQuery;
                    var ddlMaster = await clConnObj.ExecuteSQLAsync<SelectListItem>(Selectquery,
                    CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())}).ConfigureAwait(false);
                    return new JsonResult(ddlMaster);
                }
                else if (Master_Data_Id == 18)
                {
                    // Department (18) loads its parent list with the department query.
                    string Selectquery = Sql.Common.iDepartment.SelectQuery;
                    var ddlMaster = await clConnObj.ExecuteSQLAsync<SelectListItem>(Selectquery,
                    CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).ConfigureAwait(false);
                    return new JsonResult(ddlMaster);
                }
                else if (Master_Data_Id == 20)
                {
                    // Sub Business (20) loads its parent list with the sub business query.
                    string Selectquery = Sql.Common.iSubBusinessMaster.SelectQuery;
                    var ddlMaster = await clConnObj.ExecuteSQLAsync<SelectListItem>(Selectquery,
                    CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).ConfigureAwait(false);
                    return new JsonResult(ddlMaster);
                }
                else if (Master_Data_Id == 22 || Master_Data_Id == 23)
                {
                    // Employee Type and Employee Sub Type (22 and 23) both load with the employee
                    // type query; unlike OnGetEmployeeType, no @rEmployeeTypeGroupId filter is
                    // passed here.
                    string Selectquery = Sql.Common.iEmployeeType.SelectQuery;
                    var ddlMaster = await clConnObj.ExecuteSQLAsync<SelectListItem>(Selectquery,
                    CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).ConfigureAwait(false);
                    return new JsonResult(ddlMaster);
                }
                else
                {
                    // Kinds with no parent list, including the 0 placeholder, return a JSON empty
                    // string rather than an empty array.
                    return new JsonResult("");
                }
               
            }
            catch (Exception ex)
            {
                // Failures are logged and reported to the caller only as the same empty result as
                // an unknown kind, so the page cannot tell them apart.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// AJAX handler returning the states of the chosen country, for State, City and Area
        /// imports. Ids of 0 or below return a JSON empty string without querying.
        /// </summary>
        public async Task<JsonResult> OnGetCountry(string ddlCountryId)
        {
            try
            {
                int CountryId = Convert.ToInt32(ddlCountryId);
                // Example: "0" from the placeholder gives CountryId 0, so no query runs; "5" loads
                // the non-obsolete states of country 5 in the user's organisation.
                if (CountryId > 0)
                {
                    bool isobsolete = false;
                    string Selectquery = Sql.IIasSess.vState.SelectQuery;
                    var ddlMaster = await clConnObj.ExecuteSQLAsync<SelectListItem>(Selectquery,
                    CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isobsolete.ToString()),
                                                            clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, CountryId.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).ConfigureAwait(false);
                    return new JsonResult(ddlMaster);
                }
                else
                {
                    return new JsonResult("");
                }
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// AJAX handler returning the cities of the chosen state, needed for Area imports. Ids of 0
        /// or below return a JSON empty string; failures are logged and return the same.
        /// </summary>
        public async Task<IActionResult> OnGetState(string ddlStateId)
        {
            try
            {
                int StateId = Convert.ToInt32(ddlStateId);
                if (StateId > 0)
                {
                    bool isobsolete = false;
                    string Selectquery = Sql.IIasSess.vCity.SelectQuery;
                    var ddlMaster = await clConnObj.ExecuteSQLAsync<SelectListItem>(Selectquery,
                    CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isobsolete.ToString()),
                                                            clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, StateId.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).ConfigureAwait(false);
                    return new JsonResult(ddlMaster);
                }
                else
                {
                    return new JsonResult("");
                }
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }

        public async Task<IActionResult> OnGetEmployeeType(string ddlEmployeeGroupId)
        {

            try
            {
                int EmployeeTypeGroupId = Convert.ToInt32(ddlEmployeeGroupId);
                if (EmployeeTypeGroupId > 0)
                {
                    bool isobsolete = false;
                    string Selectquery = Sql.Common.iEmployeeType.SelectQuery;
                    var ddlMaster = await clConnObj.ExecuteSQLAsync<SelectListItem>(Selectquery,
                    CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isobsolete.ToString()),
                                                            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, EmployeeTypeGroupId.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())}).ConfigureAwait(false);
                    return new JsonResult(ddlMaster);
                }
                else
                {
                    return new JsonResult("");
                }
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }


        /// <summary>
        /// First post of the two-step flow. Reads the previously uploaded file named in session,
        /// deletes it, checks the row count and the columns for the chosen kind, then maps the rows
        /// through GetEmployeesDatas so they can be shown and saved later. Nothing is written to
        /// the master tables here, which is why the success path only sets an "ImportMessage"
        /// asking the user to press Save.
        /// </summary>
        public async Task<ActionResult> OnPostImport()
        {
            try
            {
                // Session key FileName must hold the uploaded file name; without it the user is
                // asked to import a file first.
                if (HttpContext.Session.GetString("FileName") != null)
                {
                    // Example: OrgId 7 and FileName "data.xlsx" give WebRootPath +
                    // "/Content/7/data.xlsx", a different location from the ImportData file
                    // removed in DeleteUploadedFile.
                    string filePath = Environmente.WebRootPath + @"/Content/" + SecuritySession.UserProfile.OrgId + @"/" + HttpContext.Session.GetString("FileName");

                    bool Exists = System.IO.File.Exists(filePath);
                    if (Exists == true)
                    {
                        if (filePath != null)
                        {
                            // The whole workbook is read into a DataSet; every check below uses
                            // only its first table.
                            dtExcelData = ExportToExcelCommon.ReadExcelDataSet(filePath);

                            // The file is deleted as soon as it is read, so a second import post
                            // finds no file and reports "Please upload file" until a new upload is
                            // made.
                            System.IO.File.Delete(filePath);

                            // At most 300 rows are accepted: 300 passes, 301 is rejected with
                            // nothing mapped and the DataSet discarded.
                            if (dtExcelData.Tables[0].Rows.Count > 300)
                            {
                                TempData["ErrorMessage"] = "You can not import more than 300  data";
                                dtExcelData = null;

                                return Page();
                            }

                            // A sheet with zero data rows leaves no message at all and no rows
                            // mapped.
                            if (dtExcelData.Tables[0].Rows.Count > 0)
                            {
                                // Each master kind fetches a query result that
                                // ValidateImportFields compares against the sheet; a non-empty
                                // returned string is shown as the error and stops the mapping
                                // step. The Oil kind uses the country master query for this check.
                                if (ddlMasterDataId == (int)ImportMasterData.Oil)
                                {
                                    string Strsqlquery = Sql.Common.iCountryMaster.SelectQuery;
                                    var dsRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                    ValidateEmp = ValidateImportFields(dsRequiredFields, dtExcelData);
                                    if (ValidateEmp != "")
                                    {
                                        TempData["ErrorMessage"] = ValidateEmp;
                                    }
                                    else
                                    {
                                        // Only reached when column validation returned an empty
                                        // string; GetEmployeesDatas repeats that check, adds
                                        // ValidateImportFile and stores the mapped rows in
                                        // session.
                                        await GetEmployeesDatas(dtExcelData, ddlMasterDataId);
                                        TempData["ImportMessage"] = "Without clicking on Save button your change will not save";
                                    }
                                }
                                else if (ddlMasterDataId == (int)ImportMasterData.StockSub_Group)
                                {
                                    // Stock sub group imports validate against the stock sub group
                                    // query before mapping.
                                    string Strsqlquery = Sql.Common.iStockSubGroupMaster.SelectQuery;
                                    var dsRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                    ValidateEmp = ValidateImportFields(dsRequiredFields, dtExcelData);
                                    if (ValidateEmp != "")
                                    {
                                        TempData["ErrorMessage"] = ValidateEmp;
                                    }
                                    else
                                    {
                                        await GetEmployeesDatas(dtExcelData, ddlMasterDataId);
                                        TempData["ImportMessage"] = "Without clicking on Save button your change will not save";
                                    }
                                }
                                else if (ddlMasterDataId == (int)ImportMasterData.City || ddlMasterDataId == (int)ImportMasterData.State
                                     || ddlMasterDataId == (int)ImportMasterData.Area)
                                {
                                    // City, State and Area share one query result for the column
                                    // check, matching their shared mapping and save branches.
                                    string Strsqlquery = Sql.Common.iCityMaster.SelectQuery;
                                    var dataSetRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                    ValidateEmp = ValidateImportFields(dataSetRequiredFields, dtExcelData);
                                    if (ValidateEmp != "")
                                    {
                                        TempData["ErrorMessage"] = ValidateEmp;
                                    }
                                    else
                                    {
                                        await GetEmployeesDatas(dtExcelData, ddlMasterDataId);
                                        TempData["ImportMessage"] = "Without clicking on Save button your change will not save";
                                    }
                                }
                                else if (ddlMasterDataId == (int)ImportMasterData.Country)
                                {
                                    // The Country kind validates its columns against the
                                    // qualification query result before mapping.
                                    string Strsqlquery = Sql.Common.iQualification.SelectQuery;
                                    var dataSetRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                    ValidateEmp = ValidateImportFields(dataSetRequiredFields, dtExcelData);
                                    if (ValidateEmp != "")
                                    {
                                        TempData["ErrorMessage"] = ValidateEmp;
                                    }
                                    else
                                    {
                                        await GetEmployeesDatas(dtExcelData, ddlMasterDataId);
                                        TempData["ImportMessage"] = "Without clicking on Save button your change will not save";
                                    }
                                }
                                else if (ddlMasterDataId == (int)ImportMasterData.Grade)
                                {
                                    // Grade imports validate against the grade query, whose
                                    // columns include GradeNumber.
                                    string Strsqlquery = Sql.Common.iGradeMaster.SelectQuery;
                                    var dataSetRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                    ValidateEmp = ValidateImportFields(dataSetRequiredFields, dtExcelData);
                                    if (ValidateEmp != "")
                                    {
                                        TempData["ErrorMessage"] = ValidateEmp;
                                    }
                                    else
                                    {
                                        await GetEmployeesDatas(dtExcelData, ddlMasterDataId);
                                        TempData["ImportMessage"] = "Without clicking on Save button your change will not save";
                                    }
                                }
                                else
                                {
                                    // Every other kind is checked against the generic data master
                                    // query and mapped with the No, Code, Title and Status
                                    // columns.
                                    string Strsqlquery = Sql.Common.iGenericDataMaster.SelectQuery;
                                    var dataSetRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                    ValidateEmp = ValidateImportFields(dataSetRequiredFields, dtExcelData);
                                    if (ValidateEmp != "")
                                    {
                                        TempData["ErrorMessage"] = ValidateEmp;
                                    }
                                    else
                                    {
                                        await GetEmployeesDatas(dtExcelData, ddlMasterDataId);
                                        TempData["ImportMessage"] = "Without clicking on Save button your change will not save";
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        // The session named a file but it is no longer on disk, for example after
                        // a previous import post removed it.
                        TempData["ErrorMessage"] = "Please upload file";
                    }
                }
                else
                {
                    // Also reached when a previous import removed the session value, if any other
                    // code does so.
                    TempData["ErrorMessage"] = "Please import a file first";
                }
            }
            catch (Exception ex)
            {
                // Any exception during read, lookup or mapping ends up here with a generic
                // message; details only go to the log.
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            // Dropping the DataSet keeps the raw spreadsheet out of the rendered page; the mapped
            // rows are already in Masterlist and in session.
            dtExcelData = null;
            LoadDropDowns();

            return Page();
        }

        /// <summary>
        /// Builds the three parameters every save procedure call starts with: organisation,
        /// creating user and the table code. A new list is made for each row so one row's optional
        /// parameters never leak into the next row's call.
        /// </summary>
        public List<SqlParameter> CommonSqlParameters(int Table_Name)
        {
            List<SqlParameter> sqlParameters = new List<SqlParameter>();

            // OrgId is typed SmallInt here while the lookup queries use Int; values above 32767
            // would not fit this parameter type.
            SqlParameter sqlParameter = clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString());
            sqlParameters.Add(sqlParameter);

            sqlParameter = clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString());
            sqlParameters.Add(sqlParameter);

            sqlParameter = clConnObj.GetSqlParam("@rTable_Name", System.Data.SqlDbType.Int, Table_Name.ToString());
            sqlParameters.Add(sqlParameter);

            return sqlParameters;
        }

        /// <summary>
        /// Runs one save procedure call for a row and turns its first returned value into a status
        /// text. When ValidateEmp already holds errors, no call is made, the errors become the page
        /// message, and null is returned, which callers turn into an empty Status.
        /// </summary>
        public async Task<string> CommonInserAndSuccessMessage(string Sp, string ValidateEmp, SqlParameter[] sqlParameters, int ddlMasterDataId, string activityJson)
        {
            GetMasterList getMasterList = new GetMasterList();
            long Result = 0;
            // Because callers pass the accumulated ValidateEmp, one failed row stops every later
            // row from being inserted, even rows that are valid on their own.
            if (string.IsNullOrEmpty(ValidateEmp))
            {
                DataSet ds = await clConnObj.getDataSetAsync(Sp, CommandType.StoredProcedure, sqlParameters.ToArray());
                if (ds != null)
                {
                    if ((ds.Tables[0] != null))
                    {
                        if ((ds.Tables[0].Rows.Count > 0))
                        {
                            // The procedure's result is the first column of the first row of its
                            // first result set; if nothing comes back, Result stays 0 and no
                            // status is set.
                            Result = long.Parse(ds.Tables[0].Rows[0][0].ToString());

                        }
                    }
                }

                // Known result codes map to status text: -103 "Data Exists", -104 a de-activate
                // refusal, -105 an update error, 1 "New". Any other value leaves Status null.
                if ((Result == -103))
                {
                    getMasterList.Status = "Data Exists";
                }
                if ((Result == -104))
                {
                    getMasterList.Status = "Cannot De-activate Data because it's reffered somewhere";
                }
                if ((Result == -105))
                {
                    getMasterList.Status = "Error while updating the data";
                }
                // A result of 1 is the only case that writes an audit entry, so each newly created
                // row produces one "Save" log entry with the caller's JSON.
                if (Result == 1)
                {
                    getMasterList.Status = "New";
                    TempData["Message"] = "Save Successfully";


                    // The audit entry carries the caller's activityJson, which holds the selected
                    // display names for the row's kind.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                            (int)BaseframeworkScreenId.Configuration.ImportMaster, "Save", 0, activityJson, (int)LordeFen.Core.Framework.BaseFrameworkBE.ModuleId.BaseFramework, (int)ScreenId.Employee_Selection);
                }

                // -1 sets an error message but leaves Status null, so the row shows an empty
                // status.
                if ((Result == -1))
                {
                    TempData["ErrorMessage"] = "Error On Saving";
                }

                // These resets only touch the bound hidden-field properties; OnPostSave copied
                // their values into the ddl ids before the loop began, so later rows in the same
                // save still use the original selections.
                HdnMasterDataId = 0;
                HdnCountryId = 0;
                HdnStateId = 0;
                HdnCityId = 0;
                HdnBusinessGroupId = 0;
                HdnDepartmentGroupId = 0;
                HdnEmployeeGroupId = 0;
                HdnEmployeeTypeId = 0;
                HdnSubBusinessId = 0;
                HdnFunctionGroupId = 0;
                hdnSessionid = 0;
                hdnSessionMasterDataid = 0;

            }
            else
            {
                // The full accumulated text replaces any earlier page error message each time a
                // row is skipped.
                TempData["ErrorMessage"] = ValidateEmp;
            }
            // Returns null whenever none of the known status codes matched, including the
            // skipped-insert case.
            return getMasterList.Status;
        }


        /// <summary>
        /// Second stage of an import. Validates the first table again, maps each row into a
        /// GetMasterList using the columns expected for the chosen kind, logs an "Import" audit
        /// entry and always writes Masterlist to session key MasterList. A missing column makes the
        /// DataRow indexer throw, which the catch reports with the exception message.
        /// </summary>
        private async Task GetEmployeesDatas(System.Data.DataSet Ds, int ddlMasterDataId)
        {
            try
            {
                if ((Ds != null))
                {
                    if ((Ds.Tables[0] != null))
                    {
                        if ((Ds.Tables[0].Rows.Count > 0))
                        {
                            // ValidateImportFile's message is appended to ValidateEmp, which is
                            // empty on arrival from OnPostImport because that handler only calls
                            // here after its own check passed.
                            ValidateEmp = ValidateEmp + ValidateImportFile(Ds.Tables[0]);

                            // For the Oil kind rows carry Title, ItemSubGroup and Dosage; the save
                            // step checks the sub group against existing item sub groups and the
                            // dosage as a number.
                            if (ddlMasterDataId == (int)ImportMasterData.Oil)
                            {
                                string Strsqlquery = Sql.Common.iCountryMaster.SelectQuery;
                                var dataSetRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                ValidateEmp = ValidateEmp + ValidateImportFields(dataSetRequiredFields, Ds);
                                if (ValidateEmp == "")
                                {
                                    List<GetMasterList> FChangeReasonlistsObj = new List<GetMasterList>();
                                    for (int i = 0; i < Ds.Tables[0].Rows.Count; i++)
                                    {
                                        GetMasterList getMasterList = new GetMasterList();

                                        // DataRow.ToString of an empty cell (DBNull) gives an
                                        // empty string, so mapped fields are empty rather than
                                        // null for blank cells.
                                        getMasterList.Title = Ds.Tables[0].Rows[i]["Title"].ToString();
                                        getMasterList.ItemSubGroup = Ds.Tables[0].Rows[i]["ItemSubGroup"].ToString();
                                        getMasterList.Dosage = Ds.Tables[0].Rows[i]["Dosage"].ToString();

                                        // Status starts empty for this kind; the save step later
                                        // replaces it with the procedure's result text.
                                        getMasterList.Status = "";
                                        FChangeReasonlistsObj.Add(getMasterList);
                                    }
                                    // Masterlist is only replaced when validation passed;
                                    // otherwise it keeps whatever value it had and the errors go
                                    // to TempData.
                                    Masterlist = FChangeReasonlistsObj;
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = ValidateEmp;
                                }
                            }
                            else if (ddlMasterDataId == (int)ImportMasterData.StockSub_Group)
                            {
                                // Stock sub group rows carry No, Code, Title and ItemMainGroup;
                                // the main group name is checked later against existing item main
                                // groups.
                                string Strsqlquery = Sql.Common.iStockSubGroupMaster.SelectQuery;
                                var dataSetRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                ValidateEmp = ValidateEmp + ValidateImportFields(dataSetRequiredFields, Ds);
                                if (ValidateEmp == "")
                                {
                                    List<GetMasterList> FChangeReasonlistsObj = new List<GetMasterList>();
                                    for (int i = 0; i < Ds.Tables[0].Rows.Count; i++)
                                    {
                                        GetMasterList getMasterList = new GetMasterList();

                                        getMasterList.No = Ds.Tables[0].Rows[i]["No"].ToString();
                                        getMasterList.Code = Ds.Tables[0].Rows[i]["Code"].ToString();
                                        getMasterList.Title = Ds.Tables[0].Rows[i]["Title"].ToString();
                                        getMasterList.ItemMainGroup = Ds.Tables[0].Rows[i]["ItemMainGroup"].ToString();

                                        getMasterList.Status = "";
                                        FChangeReasonlistsObj.Add(getMasterList);
                                    }
                                    Masterlist = FChangeReasonlistsObj;
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = ValidateEmp;
                                }
                            }
                            else if (ddlMasterDataId == (int)ImportMasterData.City || ddlMasterDataId == (int)ImportMasterData.State
                                 || ddlMasterDataId == (int)ImportMasterData.Area)
                            {
                                // City, State and Area rows only carry Title; their parent ids
                                // come from the drop-downs chosen on the page, not from the sheet.
                                string Strsqlquery = Sql.Common.iCityMaster.SelectQuery;
                                var dataSetRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                ValidateEmp = ValidateEmp + ValidateImportFields(dataSetRequiredFields, Ds);
                                if (ValidateEmp == "")
                                {
                                    List<GetMasterList> FChangeReasonlistsObj = new List<GetMasterList>();
                                    for (int i = 0; i < Ds.Tables[0].Rows.Count; i++)
                                    {
                                        GetMasterList getMasterList = new GetMasterList();
                                        getMasterList.Title = Ds.Tables[0].Rows[i]["Title"].ToString();
                                        getMasterList.Status = "";
                                        FChangeReasonlistsObj.Add(getMasterList);
                                    }
                                    Masterlist = FChangeReasonlistsObj;
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = ValidateEmp;
                                }
                            }
                            else if (ddlMasterDataId == (int)ImportMasterData.Country)
                            {
                                // Country rows carry Title, No and Nationality; the save step
                                // sends Nationality as the code parameter.
                                string Strsqlquery = Sql.Common.iQualification.SelectQuery;
                                var dataSetRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                ValidateEmp = ValidateEmp + ValidateImportFields(dataSetRequiredFields, Ds);
                                if (ValidateEmp == "")
                                {
                                    List<GetMasterList> FChangeReasonlistsObj = new List<GetMasterList>();
                                    for (int i = 0; i < Ds.Tables[0].Rows.Count; i++)
                                    {
                                        GetMasterList getMasterList = new GetMasterList();

                                        getMasterList.Title = Ds.Tables[0].Rows[i]["Title"].ToString();

                                        getMasterList.No = Ds.Tables[0].Rows[i]["No"].ToString();
                                        getMasterList.Nationality = Ds.Tables[0].Rows[i]["Nationality"].ToString();

                                        getMasterList.Status = "";
                                        FChangeReasonlistsObj.Add(getMasterList);
                                    }
                                    Masterlist = FChangeReasonlistsObj;
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = ValidateEmp;
                                }
                            }
                            else if (ddlMasterDataId == (int)ImportMasterData.Grade)
                            {
                                // Grade rows carry No, Code, Title and GradeNumber; GradeNumber
                                // stays text here and is parsed during save.
                                string Strsqlquery = Sql.Common.iGradeMaster.SelectQuery;
                                var dataSetRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                ValidateEmp = ValidateEmp + ValidateImportFields(dataSetRequiredFields, Ds);
                                if (ValidateEmp == "")
                                {
                                    List<GetMasterList> FChangeReasonlistsObj = new List<GetMasterList>();
                                    for (int i = 0; i < Ds.Tables[0].Rows.Count; i++)
                                    {
                                        GetMasterList getMasterList = new GetMasterList();
                                        getMasterList.No = Ds.Tables[0].Rows[i]["No"].ToString();
                                        getMasterList.Code = Ds.Tables[0].Rows[i]["Code"].ToString();
                                        getMasterList.Title = Ds.Tables[0].Rows[i]["Title"].ToString();
                                        getMasterList.GradeNumber = Ds.Tables[0].Rows[i]["GradeNumber"].ToString();
                                        getMasterList.Status = "";
                                        FChangeReasonlistsObj.Add(getMasterList);
                                    }
                                    Masterlist = FChangeReasonlistsObj;
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = ValidateEmp;
                                }
                            }
                            else
                            {
                                // All other kinds take their Status from the sheet's Status
                                // column, which the save branches later translate into the
                                // obsolete flag.
                                string Strsqlquery = Sql.Common.iGenericDataMaster.SelectQuery;
                                var dataSetRequiredFields = await clConnObj.getDataSetAsync(Strsqlquery, CommandType.Text);
                                ValidateEmp = ValidateEmp + ValidateImportFields(dataSetRequiredFields, Ds);
                                if (ValidateEmp == "")
                                {
                                    List<GetMasterList> FChangeReasonlistsObj = new List<GetMasterList>();
                                    for (int i = 0; i < Ds.Tables[0].Rows.Count; i++)
                                    {
                                        GetMasterList getMasterList = new GetMasterList();
                                        getMasterList.No = Ds.Tables[0].Rows[i]["No"].ToString();
                                        getMasterList.Code = Ds.Tables[0].Rows[i]["Code"].ToString();
                                        getMasterList.Title = Ds.Tables[0].Rows[i]["Title"].ToString();
                                        getMasterList.Status = Ds.Tables[0].Rows[i]["Status"].ToString();
                                        FChangeReasonlistsObj.Add(getMasterList);
                                    }
                                    Masterlist = FChangeReasonlistsObj;
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = ValidateEmp;
                                }
                            }
                            // Logged whenever the first table has rows, whether or not validation
                            // passed, with the master kind id as the activity text.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                            (int)BaseframeworkScreenId.Configuration.ImportMaster, "Import", 0, "MasterDataId - " + ddlMasterDataId.ToString(), (int)LordeFen.Core.Framework.BaseFrameworkBE.ModuleId.BaseFramework, (int)ScreenId.Employee_Selection);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The raw DataSet is dropped so it is not rendered back after a failure.
                dtExcelData = null;
                TempData["ErrorMessage"] = "Error on Import Employee Error is : " + ex.Message;
                Serilog.Log.Error(ex, ex.Message);
            }
            // Written after the try/catch, so session always holds the outcome of the latest
            // import attempt. Serializing a null Masterlist stores the JSON text null.
            HttpContext.Session.SetString("MasterList", JsonConvert.SerializeObject(Masterlist));
        }

        /// <summary>
        /// Reads back the rows stored by GetEmployeesDatas. It returns null both when the session
        /// key is absent and when the stored JSON is the literal null.
        /// </summary>
        private List<GetMasterList> GetImportedRows()
        {
            string json = HttpContext.Session.GetString("MasterList");
            return json == null ? null : JsonConvert.DeserializeObject<List<GetMasterList>>(json);
        }

        /// <summary>
        /// Second post of the flow. Restores the selections from hidden fields, picks the table
        /// code for the chosen kind, then walks the rows from session, building parameters and
        /// collecting validation text per row before handing each row to
        /// CommonInserAndSuccessMessage. Rows are saved one at a time, so rows before the first
        /// failing row stay saved. The processed rows replace Masterlist for display.
        /// </summary>
        public async Task<IActionResult> OnPostSave()
        {
            // Without Update permission nothing is read or written; the page is rebuilt with its
            // master-kind list and an error message.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission denied";
                LoadDropDowns();
                return Page();
            }
            try
            {
                // The ddl ids posted with this form may not reflect the import step, so the values
                // captured in hidden fields at import time are used instead.
                ddlMasterDataId = HdnMasterDataId;
                ddlCountryId = HdnCountryId;
                ddlStateId = HdnStateId;
                ddlCityId = HdnCityId;
                ddlSubBusinessId = HdnSubBusinessId;
                ddlDepartmentGroupId = HdnDepartmentGroupId;
                ddlBusinessGroupId = HdnBusinessGroupId;
                ddlEmployeeGroupId = HdnEmployeeGroupId;
                ddlEmployeeTypeId = HdnEmployeeTypeId;
                ddlFunctionGroupId = HdnFunctionGroupId;
                // A 0 here means no master kind was carried over, so the user is asked to import
                // first.
                if (ddlMasterDataId > 0)
                {
                    // Starts at 0; a kind that matches none of the checks below keeps 0, which
                    // then goes to the fallback branch and is sent as @rTable_Name 0.
                    int Table_Name = 0;
                    if (ddlMasterDataId == (int)ImportMasterData.Country)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iCountry;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.City)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iCity;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.State)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iState;
                    }
                    if (ddlMasterDataId == (int)ImportMasterData.Area)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iArea;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Oil)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iSc;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Disease_System)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iDiseaseSystem;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Designation)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iDesignation;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Stock_Category)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iStockCategory;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.StockSub_Group)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iStockSubGroup;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Qualification)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iQualification;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Target_Group)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iTargetGroup;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Grade)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iGrade;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Company)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iCompany;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.LegalEntity)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iLegalEntity;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Function_Master)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iFunctionMaster;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.CompanyGroup)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iCompanyGroup;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.DepartmentGroup)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iDepartmentGroup;
                    }
                    if (ddlMasterDataId == (int)ImportMasterData.Department)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iDepartment;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Business)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iBusiness;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Sub_Business)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iSubBusiness;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Employee_Group)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iEmployeeGroup;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Employee_Type)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iEmployeeType;
                    }

                    if (ddlMasterDataId == (int)ImportMasterData.Employee_Sub_Type)
                    {
                        Table_Name = (int)iGenericEnums.iGeneriCodes.iEmployeeSubType;
                    }


                    // Rows come from session, not from the posted form, so the save uses exactly
                    // what the last import mapped.
                    List<GetMasterList> importedRows = GetImportedRows();
                    // Lookup table for the stock sub group and Oil branches; other branches leave
                    // it empty.
                    DataSet DsSubGroup = new DataSet();
                    List<GetMasterList> getMasterLists = new List<GetMasterList>();
                    // Branches on the table code: stock sub groups and the Oil kind validate names
                    // against lookup tables, State/City/Area and the Company Group, Department
                    // Group, Department, Sub Business, Employee Type and Employee Sub Type kinds
                    // need a parent id from the page, Country and Grade have their own columns,
                    // and everything else uses the generic branch.
                    if (Table_Name == (int)iGenericEnums.iGeneriCodes.iStockSubGroup)
                    {
                        // Loads the titles of existing item main groups for the organisation once,
                        // before the loop, so each row's ItemMainGroup can be checked without
                        // another query.
                        string Selectsqry = "select Title from  sIp.tItemMainGroupMaster WITH (NOLOCK) where OrgId = @rOrgId";

                        DsSubGroup = await clConnObj.getDataSetAsync(Selectsqry, CommandType.Text, new SqlParameter[]
                        {
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        });

                        int linecounter = 0;
                        // linecounter numbers the rows from 1 in the order they were imported, and
                        // is used in messages and in the "Only n records" count.
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.Code = objGetMasterList.Code;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;
                            getMasterList.ItemMainGroup = objGetMasterList.ItemMainGroup;
                            getMasterList.No = objGetMasterList.No;


                            // Every row gets its own parameter list, starting with organisation,
                            // user and table code.
                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);

                            linecounter = linecounter + 1;

                            // Blank Code, Title or ItemMainGroup adds a line-numbered message and
                            // omits that parameter; messages after the first are separated by a
                            // new line.
                            if (!string.IsNullOrEmpty(getMasterList.Code))
                            {

                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, getMasterList.Code);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + linecounter.ToString() + " Code Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Line No  " + linecounter.ToString() + " Code Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {

                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + linecounter.ToString() + " Title Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Line No  " + linecounter.ToString() + " Title Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.ItemMainGroup))
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rMainGroupName", System.Data.SqlDbType.NVarChar, getMasterList.ItemMainGroup);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + linecounter.ToString() + " Item Main Group cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Line No  " + linecounter.ToString() + " Item Main Group cannot be blank.";
                                }
                            }

                            string StockSubGroupId = "";

                            try
                            {
                                // Select returns matching rows of the lookup; ItemArray[0] is the
                                // Title column, the only one selected. Doubling single quotes
                                // keeps a name such as "Men's Wear" a valid quoted filter literal.
                                // With no match, indexing the empty result throws and the catch
                                // leaves the value empty.
                                StockSubGroupId = DsSubGroup.Tables[0].Select("Title = '" + getMasterList.ItemMainGroup?.Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                            }
                            catch
                            {
                                StockSubGroupId = "";
                            }

                            // The found title and the sheet value are compared in upper case.
                            // Example: sheet "tablets" finds "Tablets", so no error; an unknown
                            // group yields "" against "TABLETS" and adds "Cannot be Found".
                            if (StockSubGroupId.ToUpper() != getMasterList.ItemMainGroup.ToUpper())
                            {

                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + linecounter.ToString() + " " + getMasterList.ItemMainGroup + "  Cannot be Found.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + linecounter.ToString() + " " + getMasterList.ItemMainGroup + "  Cannot be Found.";
                                }
                            }
                            // The loop only stops on a row where Code, Title and ItemMainGroup are
                            // all blank and errors exist. Example: five good rows then an empty
                            // sixth row produce "Only 5 records will be Saved Successfully", and
                            // rows 1 to 5 were already saved in earlier iterations.
                            if (ValidateEmp != "" && ValidateEmp != null && string.IsNullOrEmpty(getMasterList.Code) && string.IsNullOrEmpty(getMasterList.Title)
                                               && string.IsNullOrEmpty(getMasterList.ItemMainGroup))
                            {
                                TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                break;
                            }


                            // The audit JSON for stock sub groups holds only the master kind name.
                            var jobj = new
                            {
                                ddlMasterDataName
                            };
                            // Stock sub groups use their own procedure, which receives
                            // @rMainGroupName in place of a parent id.
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataStocksubGroupAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));

                            // An empty or null result, including a skipped insert, is shown as an
                            // empty status.
                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }

                            // Rows are added in processing order, so the displayed list ends at
                            // the row where the loop stopped.
                            getMasterLists.Add(getMasterList);

                        }

                    }
                    else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iSc)
                    {
                        // For the Oil kind the lookup holds the titles of existing item sub groups
                        // in the organisation, fetched once before the loop.
                        string Selectsqry = "select Title from  sIp.tItemSubGroupMaster WITH (NOLOCK)where OrgId = @rOrgId";

                        DsSubGroup = await clConnObj.getDataSetAsync(Selectsqry, CommandType.Text, new SqlParameter[]
                        {
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        });

                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();

                            getMasterList.ItemSubGroup = objGetMasterList.ItemSubGroup;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Dosage = objGetMasterList.Dosage;
                            getMasterList.Status = objGetMasterList.Status;
                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);

                            linecounter = linecounter + 1;
                            // ItemSubGroup is sent by name as @rItemSubGroupName; the procedure
                            // receives the name, not an id.
                            if (!string.IsNullOrEmpty(getMasterList.ItemSubGroup))
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rItemSubGroupName", System.Data.SqlDbType.NVarChar, getMasterList.ItemSubGroup);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + linecounter.ToString() + " Item Sub Group Name Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Line No  " + linecounter.ToString() + " Item Sub Group Name Cannot be blank.";
                                }
                            }

                            string StockSubGroupId = "";

                            try
                            {
                                // Same lookup pattern as for main groups: the Title column of the
                                // first matching row, or empty when no row matches.
                                StockSubGroupId = DsSubGroup.Tables[0].Select("Title = '" + getMasterList.ItemSubGroup.ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                            }
                            catch
                            {
                                StockSubGroupId = "";
                            }

                            if (StockSubGroupId.ToUpper() != getMasterList.ItemSubGroup.ToUpper())
                            {

                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + linecounter.ToString() + " " + getMasterList.ItemSubGroup + "  Cannot be Found.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + linecounter.ToString() + " " + getMasterList.ItemSubGroup + "  Cannot be Found.";
                                }
                            }
                            // Dosage is optional: a blank cell is sent as 0, a numeric text is
                            // sent as a decimal, and any other text adds "Invalid Dosage on line"
                            // without sending the parameter.
                            if (!string.IsNullOrEmpty(getMasterList.Dosage))
                            {

                                // float.TryParse uses the current culture, so the accepted decimal
                                // separator depends on the server's culture setting.
                                if (!float.TryParse(getMasterList.Dosage, out float result))
                                {
                                    if (ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + linecounter.ToString() + " Invalid Dosage on line.";
                                    }
                                    else
                                    {
                                        ValidateEmp = ValidateEmp + " Line No  " + linecounter.ToString() + " Invalid Dosage on line.";
                                    }
                                }
                                else
                                {
                                    // Convert.ToDecimal also parses with the current culture;
                                    // example: "2.5" under an invariant-style culture becomes 2.5
                                    // and is sent as the text "2.5".
                                    decimal Dosage = Convert.ToDecimal(getMasterList.Dosage);
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDosage", System.Data.SqlDbType.Decimal, Dosage.ToString());
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDosage", System.Data.SqlDbType.Decimal, "0");
                                sqlParameters.Add(sqlParameter);
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + linecounter.ToString() + " Title Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Line No  " + linecounter.ToString() + " Title Cannot be blank.";
                                }
                            }
                            // For this kind the loop stops at the first row with a blank
                            // ItemSubGroup once any error exists, reporting the count of rows
                            // before it.
                            if (ValidateEmp != "" && string.IsNullOrEmpty(getMasterList.ItemSubGroup))
                            {
                                TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                break;
                            }

                            var jobj = new
                            {
                                ddlMasterDataName
                            };
                            // The Oil kind is saved through the sub-group-wise procedure with the
                            // dosage and sub group name parameters.
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataSubgrupWiseAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));

                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }

                            getMasterLists.Add(getMasterList);

                        }

                    }

                    else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iState || Table_Name == (int)iGenericEnums.iGeneriCodes.iCity
                       || Table_Name == (int)iGenericEnums.iGeneriCodes.iArea)
                    {
                        // State, City and Area rows take their parents from the selections carried
                        // over from the page: State needs a country, City a country and a state,
                        // Area a country, a state and a city.
                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;

                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);

                            linecounter = linecounter + 1;
                            if (Table_Name == (int)iGenericEnums.iGeneriCodes.iState || Table_Name == (int)iGenericEnums.iGeneriCodes.iCity || Table_Name == (int)iGenericEnums.iGeneriCodes.iArea)
                            {

                                // A missing country is reported on every row, and @rDependId 0 is
                                // still added so the parameter set stays complete, though the
                                // insert is skipped because errors exist.
                                if (ddlCountryId > 0)
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, ddlCountryId);
                                    sqlParameters.Add(sqlParameter);
                                }
                                else
                                {
                                    if (ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + "Country Cannot be blank.";
                                    }
                                    else
                                    {
                                        ValidateEmp = ValidateEmp + " Country Cannot be blank.";
                                    }
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, "0");
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            if (Table_Name == (int)iGenericEnums.iGeneriCodes.iCity || Table_Name == (int)iGenericEnums.iGeneriCodes.iArea)
                            {
                                // City and Area rows pass the state separately as @rStateId;
                                // example: country 5 and state 12 give @rDependId 5 and @rStateId
                                // 12.
                                if (ddlStateId > 0)
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rStateId", System.Data.SqlDbType.Int, ddlStateId);
                                    sqlParameters.Add(sqlParameter);
                                }
                                else
                                {
                                    if (ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + "State Cannot be blank.";
                                    }
                                    else
                                    {
                                        ValidateEmp = ValidateEmp + " State Cannot be blank.";
                                    }
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rStateId", System.Data.SqlDbType.Int, "0");
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            if (Table_Name == (int)iGenericEnums.iGeneriCodes.iArea)
                            {
                                // Only Area rows add the city, under the parameter name @CityId.
                                if (ddlCityId > 0)
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@CityId", System.Data.SqlDbType.Int, ddlCityId);
                                    sqlParameters.Add(sqlParameter);
                                }
                                else
                                {
                                    if (ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + "City Cannot be blank.";
                                    }
                                    else
                                    {
                                        ValidateEmp = ValidateEmp + " City Cannot be blank.";
                                    }
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@CityId", System.Data.SqlDbType.Int, "0");
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Title Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be blank.";
                                }
                            }
                            // Stops at the first row with a blank Title once any error exists;
                            // example: rows 1 to 3 saved, row 4 blank, message "Only 3 records
                            // will be Saved Successfully".
                            if (ValidateEmp != "" && string.IsNullOrEmpty(getMasterList.Title))
                            {
                                TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                break;
                            }

                            // The audit JSON grows with the level: State logs the country name,
                            // City adds the state name, Area adds the city name.
                            object jsonValue;
                            if (Table_Name == (int)iGenericEnums.iGeneriCodes.iState)
                            {
                                jsonValue = new
                                   {
                                       ddlMasterDataName, ddlCountryName
                                   };
                            }
                            else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iCity)
                            {
                                jsonValue = new
                                    {
                                        ddlMasterDataName, ddlCountryName, ddlStateName
                                    };
                            }
                            else
                            {
                                jsonValue = new
                                  {
                                      ddlMasterDataName, ddlCountryName, ddlStateName, ddlCityName
                                  };
                            }
                            // State, City and Area share one procedure, which tells them apart by
                            // @rTable_Name.
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataAddCityState", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jsonValue));
                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }
                            getMasterLists.Add(getMasterList);
                        }
                    }

                    else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iCompanyGroup)
                    {
                        // Company Group rows need a sub business chosen on the page; Code and
                        // Title must be present and at most 100 characters.
                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.No = objGetMasterList.No;
                            getMasterList.Code = objGetMasterList.Code;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;


                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);

                            linecounter = linecounter + 1;

                            // A missing sub business adds a message and sends @rDependId 0, which
                            // blocks the insert for this and every later row.
                            if (ddlSubBusinessId > 0)
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, ddlSubBusinessId);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Sub Business Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Sub Business Cannot be blank.";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, "0");
                                sqlParameters.Add(sqlParameter);


                            }
                            if (!string.IsNullOrEmpty(getMasterList.Code))
                            {
                                // Over-long values add a message without a leading new line and
                                // omit the parameter; example: a 101-character Code fails, 100
                                // characters pass.
                                if (getMasterList.Code.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, getMasterList.Code);
                                    sqlParameters.Add(sqlParameter);
                                }

                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Code Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                if (getMasterList.Title.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Title Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Status))
                            {
                                // Status text becomes the obsolete flag: "Active", "Yes", "Y" or
                                // "0" give "0" (kept active), anything else gives "1". A blank
                                // Status sends no @rIsObsolete at all.
                                if (getMasterList.Status == "Active" || getMasterList.Status == "Yes" || getMasterList.Status == "Y" || getMasterList.Status == "0")
                                {
                                    getMasterList.Status = "0";
                                }
                                else
                                {
                                    getMasterList.Status = "1";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, getMasterList.Status);
                                sqlParameters.Add(sqlParameter);
                            }
                            // Stops at the first row with a blank Title once errors exist; rows
                            // before it were already processed.
                            if (ValidateEmp != "" && string.IsNullOrEmpty(getMasterList.Title))
                            {
                                TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                break;
                            }

                            var jobj = new
                            {
                                ddlMasterDataName, ddlSubBusinessName
                            };

                            // Company groups and most other kinds below share the generic add
                            // procedure, distinguished by @rTable_Name and @rDependId.
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));
                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }
                            getMasterLists.Add(getMasterList);

                        }

                    }

                    else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iDepartmentGroup)
                    {
                        // Department Group rows need a function group chosen on the page and
                        // follow the same Code, Title and Status rules as Company Group.
                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.No = objGetMasterList.No;
                            getMasterList.Code = objGetMasterList.Code;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;

                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);

                            linecounter = linecounter + 1;

                            if (ddlFunctionGroupId > 0)
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, ddlFunctionGroupId);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Function Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Function Cannot be blank.";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, "0");
                                sqlParameters.Add(sqlParameter);


                            }
                            if (!string.IsNullOrEmpty(getMasterList.Code))
                            {
                                if (getMasterList.Code.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, getMasterList.Code);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Code Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                if (getMasterList.Title.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Title Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Status))
                            {
                                // In this branch the accepted active values are "Active", "Yes",
                                // "Y" and "1", so "1" maps to flag "0" and "0" maps to flag "1".
                                if (getMasterList.Status == "Active" || getMasterList.Status == "Yes" || getMasterList.Status == "Y" || getMasterList.Status == "1")
                                {
                                    getMasterList.Status = "0";
                                }
                                else
                                {
                                    getMasterList.Status = "1";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, getMasterList.Status);
                                sqlParameters.Add(sqlParameter);
                            }
                            if (ValidateEmp != "" && string.IsNullOrEmpty(getMasterList.Title))
                            {
                                TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                break;
                            }

                            var jobj = new
                            {
                                ddlMasterDataName, ddlFunctionGroupName
                            };
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));
                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }
                            getMasterLists.Add(getMasterList);

                        }

                    }

                    else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iDepartment)
                    {
                        // Department rows need a department group chosen on the page, sent as
                        // @rDependId, with the same Code and Title length rules.
                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.No = objGetMasterList.No;
                            getMasterList.Code = objGetMasterList.Code;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;


                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);

                            linecounter = linecounter + 1;

                            if (ddlDepartmentGroupId > 0)
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, ddlDepartmentGroupId);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Department Group Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Department Group Cannot be blank.";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, "0");
                                sqlParameters.Add(sqlParameter);


                            }
                            if (!string.IsNullOrEmpty(getMasterList.Code))
                            {
                                if (getMasterList.Code.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, getMasterList.Code);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Code Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                if (getMasterList.Title.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Title Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Status))
                            {
                                // Here too "Active", "Yes", "Y" and "1" give flag "0"; any other
                                // non-blank text gives "1".
                                if (getMasterList.Status == "Active" || getMasterList.Status == "Yes" || getMasterList.Status == "Y" || getMasterList.Status == "1")
                                {
                                    getMasterList.Status = "0";
                                }
                                else
                                {
                                    getMasterList.Status = "1";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, getMasterList.Status);
                                sqlParameters.Add(sqlParameter);
                            }
                            if (ValidateEmp != "" && string.IsNullOrEmpty(getMasterList.Title))
                            {
                                TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                break;
                            }

                            var jobj = new
                            {
                                ddlMasterDataName, ddlDepartmentGroupName
                            };
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));
                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }
                            getMasterLists.Add(getMasterList);

                        }

                    }

                    else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iSubBusiness)
                    {
                        // Sub Business rows need a business group chosen on the page, sent as
                        // @rDependId.
                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.No = objGetMasterList.No;
                            getMasterList.Code = objGetMasterList.Code;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;


                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);

                            linecounter = linecounter + 1;

                            if (ddlBusinessGroupId > 0)
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, ddlBusinessGroupId);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Business Group Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Business Group Cannot be blank.";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, "0");
                                sqlParameters.Add(sqlParameter);


                            }
                            if (!string.IsNullOrEmpty(getMasterList.Code))
                            {
                                if (getMasterList.Code.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, getMasterList.Code);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Code Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                if (getMasterList.Title.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Title Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Status))
                            {
                                // "Active", "Yes", "Y" and "1" give flag "0"; any other non-blank
                                // text, including "0", gives "1".
                                if (getMasterList.Status == "Active" || getMasterList.Status == "Yes" || getMasterList.Status == "Y" || getMasterList.Status == "1")
                                {
                                    getMasterList.Status = "0";
                                }
                                else
                                {
                                    getMasterList.Status = "1";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, getMasterList.Status);
                                sqlParameters.Add(sqlParameter);
                            }
                            if (ValidateEmp != "" && string.IsNullOrEmpty(getMasterList.Title))
                            {
                                TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                break;
                            }

                            var jobj = new
                           {
                               ddlMasterDataName, ddlBusinessGroupName
                           };
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));

                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }

                            getMasterLists.Add(getMasterList);

                        }

                    }

                    else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iEmployeeType)
                    {
                        // Employee Type rows need an employee group chosen on the page, sent as
                        // @rDependId.
                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.No = objGetMasterList.No;
                            getMasterList.Code = objGetMasterList.Code;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;


                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);

                            linecounter = linecounter + 1;

                            if (ddlEmployeeGroupId > 0)
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, ddlEmployeeGroupId);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Employee Type Group Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Employee Type Group Cannot be blank.";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, "0");
                                sqlParameters.Add(sqlParameter);


                            }
                            if (!string.IsNullOrEmpty(getMasterList.Code))
                            {
                                if (getMasterList.Code.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, getMasterList.Code);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Code Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                if (getMasterList.Title.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Title Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be blank.";
                                }
                            }
                            // In this branch the stop check runs before the Status parameter is
                            // added, so a stopping row never reaches the Status mapping.
                            if (ValidateEmp != "" && string.IsNullOrEmpty(getMasterList.Title))
                            {
                                TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                break;
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Status))
                            {
                                // "Active", "Yes", "Y" and "0" give flag "0"; any other non-blank
                                // text gives "1".
                                if (getMasterList.Status == "Active" || getMasterList.Status == "Yes" || getMasterList.Status == "Y" || getMasterList.Status == "0")
                                {
                                    getMasterList.Status = "0";
                                }
                                else
                                {
                                    getMasterList.Status = "1";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, getMasterList.Status);
                                sqlParameters.Add(sqlParameter);
                            }
                            var jobj = new
                           {
                               ddlMasterDataName, ddlEmployeeGroupName
                           };
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));

                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }

                            getMasterLists.Add(getMasterList);

                        }

                    }

                    else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iEmployeeSubType)
                    {
                        // Employee Sub Type rows need an employee type chosen on the page, sent as
                        // @rDependId.
                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.No = objGetMasterList.No;
                            getMasterList.Code = objGetMasterList.Code;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;


                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);

                            linecounter = linecounter + 1;


                            if (ddlEmployeeTypeId > 0)
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, ddlEmployeeTypeId);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Employee Type Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Employee Type Cannot be blank.";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, "0");
                                sqlParameters.Add(sqlParameter);


                            }
                            if (!string.IsNullOrEmpty(getMasterList.Code))
                            {
                                if (getMasterList.Code.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, getMasterList.Code);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Code Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                if (getMasterList.Title.Length > 100)
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be more than 100 character";
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Title Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Title Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Status))
                            {
                                // "Active", "Yes", "Y" and "1" give flag "0"; any other non-blank
                                // text gives "1".
                                if (getMasterList.Status == "Active" || getMasterList.Status == "Yes" || getMasterList.Status == "Y" || getMasterList.Status == "1")
                                {
                                    getMasterList.Status = "0";
                                }
                                else
                                {
                                    getMasterList.Status = "1";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, getMasterList.Status);
                                sqlParameters.Add(sqlParameter);
                            }
                            if (ValidateEmp != "" && string.IsNullOrEmpty(getMasterList.Title))
                            {
                                TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                break;
                            }
                            // The audit JSON names both the employee group and the employee type
                            // selected on the page.
                            var jobj = new
                                 {
                                    ddlMasterDataName, ddlEmployeeGroupName, ddlEmployeeTypeName
                                 };
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));

                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }

                            getMasterLists.Add(getMasterList);

                        }

                    }

                    else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iCountry)
                    {
                        // Country rows send Nationality as @rCode and Title as @rTitle; no parent
                        // id or obsolete flag is sent.
                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.Nationality = objGetMasterList.Nationality;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;
                            getMasterList.No = objGetMasterList.No;


                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);

                            linecounter = linecounter + 1;
                            if (!string.IsNullOrEmpty(getMasterList.Nationality))
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, getMasterList.Nationality);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Nationality Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Nationality Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Name Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Name Cannot be blank.";
                                }
                            }
                            if (ValidateEmp != null)
                            {
                                if (ValidateEmp != "")
                                {
                                    // Stops at the first row missing either Title or Nationality
                                    // once errors exist, reporting the rows before it.
                                    if (string.IsNullOrEmpty(getMasterList.Title) || string.IsNullOrEmpty(getMasterList.Nationality))
                                    {
                                        TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                        break;
                                    }
                                }
                            }

                            var jobj = new
                            {
                                ddlMasterDataName
                            };
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));

                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }

                            getMasterLists.Add(getMasterList);

                        }

                    }

                    else if (Table_Name == (int)iGenericEnums.iGeneriCodes.iGrade)
                    {
                        // Grade rows add a numeric @rNumber from GradeNumber along with Code and
                        // Title; no obsolete flag is sent.
                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.No = objGetMasterList.No;
                            getMasterList.Code = objGetMasterList.Code;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;
                            getMasterList.GradeNumber = objGetMasterList.GradeNumber;

                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);
                            linecounter = linecounter + 1;
                            if (Table_Name == (int)iGenericEnums.iGeneriCodes.iGrade)
                            {
                                try
                                {
                                    // Example: "5" sends 5; "0" or "-2" sends 0; "abc" or a blank
                                    // cell throws in int.Parse, the catch sets a message and the
                                    // row continues without @rNumber.
                                    if (int.Parse(getMasterList.GradeNumber) > 0)
                                    {
                                        SqlParameter sqlParameter = clConnObj.GetSqlParam("@rNumber", System.Data.SqlDbType.Int, int.Parse(getMasterList.GradeNumber));
                                        sqlParameters.Add(sqlParameter);
                                    }
                                    else
                                    {
                                        SqlParameter sqlParameter = clConnObj.GetSqlParam("@rNumber", System.Data.SqlDbType.Int, "0");
                                        sqlParameters.Add(sqlParameter);
                                    }
                                }
                                catch
                                {
                                    // This message goes only to TempData and not to ValidateEmp,
                                    // so it does not block the insert for this row or later rows.
                                    TempData["ErrorMessage"] = "Please Enter valid data in Grade Number";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Code))
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, getMasterList.Code);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {

                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Code Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {

                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Name Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Name Cannot be blank.";
                                }
                            }
                            if (ValidateEmp != null)
                            {
                                if (ValidateEmp != "")
                                {
                                    // Stops at the first row missing Title or Code once errors
                                    // exist.
                                    if (string.IsNullOrEmpty(getMasterList.Title) || string.IsNullOrEmpty(getMasterList.Code))
                                    {
                                        TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                        break;
                                    }
                                }
                            }

                            var jobj = new
                            {
                                ddlMasterDataName
                            };
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));
                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }

                            getMasterLists.Add(getMasterList);


                        }

                    }
                    else
                    {
                        // Fallback for all remaining kinds, including a Table_Name of 0: Code and
                        // Title are required, and Status text becomes the obsolete flag.
                        int linecounter = 0;
                        foreach (GetMasterList objGetMasterList in importedRows)
                        {
                            GetMasterList getMasterList = new GetMasterList();
                            getMasterList.Code = objGetMasterList.Code;
                            getMasterList.Title = objGetMasterList.Title;
                            getMasterList.Status = objGetMasterList.Status;
                            getMasterList.No = objGetMasterList.No;

                            List<SqlParameter> sqlParameters = CommonSqlParameters(Table_Name);
                            linecounter = linecounter + 1;
                            // For the listed table codes the city selection is sent as @rDependId,
                            // or 0 when none was chosen; unlike the branches above, no message is
                            // added when it is missing.
                            if (Table_Name == (int)iGenericEnums.iGeneriCodes.iSc || Table_Name == (int)iGenericEnums.iGeneriCodes.iArea
                                || Table_Name == (int)iGenericEnums.iGeneriCodes.iDesignation
                                || Table_Name == (int)iGenericEnums.iGeneriCodes.iStockSubGroup)
                            {
                                if (ddlCityId > 0)
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, ddlCityId);
                                    sqlParameters.Add(sqlParameter);
                                }
                                else
                                {
                                    SqlParameter sqlParameter = clConnObj.GetSqlParam("@rDependId", System.Data.SqlDbType.Int, "0");
                                    sqlParameters.Add(sqlParameter);
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Code))
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, getMasterList.Code);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Code Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Code Cannot be blank.";
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Title))
                            {
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, getMasterList.Title);
                                sqlParameters.Add(sqlParameter);
                            }
                            else
                            {
                                if (ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Name Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = ValidateEmp + " Name Cannot be blank.";
                                }
                            }
                            if (ValidateEmp != null)
                            {
                                if (ValidateEmp != "")
                                {
                                    // Stops at the first row missing Title or Code once errors
                                    // exist, before the Status mapping runs.
                                    if (string.IsNullOrEmpty(getMasterList.Title) || string.IsNullOrEmpty(getMasterList.Code))
                                    {
                                        TempData["ErrorMessage"] = "Only " + (linecounter - 1).ToString() + " records will be Saved Successfully";
                                        break;
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(getMasterList.Status))
                            {
                                // "Active", "Yes", "Y" and "0" give flag "0"; any other non-blank
                                // text gives "1".
                                if (getMasterList.Status == "Active" || getMasterList.Status == "Yes" || getMasterList.Status == "Y" || getMasterList.Status == "0")
                                {
                                    getMasterList.Status = "0";
                                }
                                else
                                {
                                    getMasterList.Status = "1";
                                }
                                SqlParameter sqlParameter = clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, getMasterList.Status);
                                sqlParameters.Add(sqlParameter);
                            }
                            var jobj = new
                            {
                                ddlMasterDataName
                            };
                            string Result = await CommonInserAndSuccessMessage("sCommon.pMasterDataAdd", ValidateEmp, sqlParameters.ToArray(), ddlMasterDataId, JsonConvert.SerializeObject(jobj));
                            if (!string.IsNullOrEmpty(Result))
                            {
                                getMasterList.Status = Result;
                            }
                            else
                            {
                                getMasterList.Status = "";
                            }
                            getMasterLists.Add(getMasterList);
                        }
                    }
                    // The displayed list holds only the rows processed before any stop, each with
                    // its result text.
                    Masterlist = getMasterLists;
                }
                else
                {
                    // Reached when no master kind was carried through the hidden field.
                    TempData["ErrorMessage"] = "Please import a file first";
                }
                // Clears the fixed ImportData file after the save attempt, matching the cleanup
                // done in the constructor.
                DeleteUploadedFile();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // This exact message is the one ADO.NET raises when an Int parameter is given text
                // it cannot convert, so it is reported as a Grade Number problem; every other
                // failure gets the generic message.
                if (ex.Message == "Failed to convert parameter value from a String to a Int32.")
                {
                    TempData["ErrorMessage"] = "Please Enter Proper Value In Grade Number";
                }
                else
                {

                    TempData["ErrorMessage"] = "Error on loading data";
                }
            }
            // Runs after both success and failure so the returned page always has its master-kind
            // options.
            LoadDropDowns();
            return Page();
        }

        /// <summary>
        /// Row shape for imported master data. All values are strings so spreadsheet cells pass
        /// through unchanged and survive the JSON round trip through session; each kind uses only
        /// the members its branch reads, and Status is first the sheet value and later the save
        /// result.
        /// </summary>
        public class GetMasterList
        {
            public string No { get; set; }
            public string Code { get; set; }
            public string Title { get; set; }
            public string GradeNumber { get; set; }
            public string Status { get; set; }

            public string ItemSubGroup { get; set; }
            public string ItemMainGroup { get; set; }
            public string Dosage { get; set; }

            public string CommonForExamination { get; set; }

            public string Genetic { get; set; }
            public string Common { get; set; }
            public string Reminder { get; set; }
            public string DiseaseSystem { get; set; }

            public string Nationality { get; set; }
            public GetMasterList()
            {

            }

        }
    }
}
