/*
 * Lets a user paste doctor rows copied from a spreadsheet as tab-separated text (employee code,
 * registration number, sub location), checks them against the organisation's employees and store
 * locations, and imports them as an XML string. OnPostValidateAsync parses the paste with
 * PastToGridView into MainDS, and GetXmlString loads the lookup tables, checks each row into
 * ValidateList and sets flag. OnPostImportAsync then proceeds only while flag is true;
 * LoadDatasFromExcel turns MainDS into XML using the same lookup tables, and UploadString sends it
 * to the database. State between the two posts lives in static fields, so a validate post in the
 * same process must come before an import post. Results reach the page through TempData messages
 * and the bound properties.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Http;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportDoctor
{
    /// <summary>
    /// IndexModel Class :This class represents the page model for importing doctors
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// ConnectionStrings type property
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Title of the screen, resolved in the constructor from the ImportDoctor screen id.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission; AllowEdit and AllowDelete are never assigned here and keep their
        /// default of false.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Holds the string returned by the last GetXmlString call; it is cleared together with
        /// MainDS on page load, after an import and after any caught error.
        /// </summary>
        public static string MainXmlString;
        /// <summary>
        /// Validation gate shared between posts: GetXmlString sets it true on entry and false for
        /// any failing row, import and load errors reset it, and OnPostImportAsync refuses to run
        /// unless it is true.
        /// </summary>
        public static bool flag;

        /// <summary>
        /// Bound from the posted form; not read by the handlers here.
        /// </summary>
        [BindProperty] public int Id { get; set; }
        /// <summary>
        /// Raw pasted text bound from the form; the validate handler treats null or empty as no
        /// file.
        /// </summary>
        [BindProperty] public string ValidateTemplate { get; set; }
        /// <summary>
        /// Static, so one value is shared by every instance; the import path reaches the database
        /// only while it is null or empty, and UploadString copies it into
        /// TempData["ErrorMessage"].
        /// </summary>
        public static string Validation { get; set; }
        /// <summary>
        /// One entry per pasted data row with its error flags and messages, filled by GetXmlString
        /// for the page to show.
        /// </summary>
        [BindProperty] public List<GetValidateList> ValidateList { get; set; }
        /// <summary>
        /// Receives the imported rows after a successful database import.
        /// </summary>
        [BindProperty] public DataTable _dtAssetObj { get; private set; }
        /// <summary>
        /// Number of rows written into the XML by LoadDatasFromExcel; it stops at the row before
        /// the first blank one.
        /// </summary>
        [BindProperty] public int RecordNo { get; private set; }
        /// <summary>
        /// Summary text built after a successful import.
        /// </summary>
        [BindProperty] public string TotalNoImport { get; private set; }

        /// <summary>
        /// OnPostImportAsync uploads only while this is false.
        /// </summary>
        public bool IsErrorMsg { get; private set; }
        /// <summary>
        /// Each read builds a new clConn from strConnectionString, so every query in GetXmlString
        /// uses a fresh instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
       /// <summary>
       /// Each read builds a new ImportDoctorDB on the same connection string; UploadString uses it
       /// once per import.
       /// </summary>
       public ImportDoctorDB _importDoctorDB
        {
            get
            {
                return new ImportDoctorDB(strConnectionString);
            }
        }
        /// <summary>
        /// Instance buffer that LoadDatasFromExcel fills and OnPostImportAsync reads within the
        /// same request; it does not survive between posts.
        /// </summary>
        private StringBuilder StrXmlDoc = new StringBuilder();
        /// <summary>
        /// The injected options go to the base class, but this class keeps the connection string
        /// from getconnectionstring(configuration), and the screen title and permission lookups use
        /// that value.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)BaseframeworkScreenId.ImportDoctor, strConnectionString);
            GetPermission();

        }
        /// <summary>
        /// MainDS holds the parsed paste from validation until import. dsEmployee, dsLocation and
        /// dsEmployeeGet hold lookup data loaded by GetXmlString and read again by
        /// LoadDatasFromExcel. Being static, they persist across requests.
        /// </summary>
        public static System.Data.DataSet MainDS = new System.Data.DataSet();
        /// <summary>
        /// Employee rows with a Code column; the first column is taken as the employee id.
        /// </summary>
        public static System.Data.DataSet dsEmployee = new System.Data.DataSet();
        /// <summary>
        /// Store locations of the organisation as id and Title, with id first.
        /// </summary>
        public static System.Data.DataSet dsLocation = new System.Data.DataSet();
        /// <summary>
        /// Rows with an EmployeeId column whose first column is compared with the pasted
        /// registration number.
        /// </summary>
        public static System.Data.DataSet dsEmployeeGet = new System.Data.DataSet();

        /// <summary>
        /// Method to assign the  permission to user based on role 
        /// </summary>
        private void GetPermission()
        {
            // Only the Create permission for the ImportDoctor screen is evaluated.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseframeworkScreenId.ImportDoctor, PermissionType.Create);
        }
        /// <summary>
        /// Load page information and Clear the TempData
        /// </summary>
        public void OnGet()
        {
            try
            {
                // A fresh visit clears messages and the parsed paste. flag is left as it was, but
                // with MainDS null an import post reaches the "Please import a file first" branch.
                TempData["Message"] = null;
                TempData["ErrorMessage"] = null;
                MainDS = null;
                MainXmlString = null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Method to validate the pasted Excel template data.
        /// </summary>
        /// <returns>IActionResult</returns>
        public async Task<IActionResult> OnPostValidateAsync()
        {
            try
            {
                // Empty or missing pasted text is reported as no file imported.
                if (!string.IsNullOrEmpty(ValidateTemplate))
                {
                    // The first pasted line becomes the column names and each later non-empty line
                    // becomes a data row.
                    MainDS = PastToGridView(ValidateTemplate);
                    if (MainDS != null || MainDS.Tables.Count == 0)
                    {
                        // A paste holding only a header line yields a table with zero rows and is
                        // reported as an empty sheet.
                        if (MainDS.Tables[0].Rows.Count == 0)
                        {
                            TempData["ErrorMessage"] = "Sheet is Empty";

                            return Page();
                        }
                        else if (MainDS.Tables[0].Rows.Count > 0)
                        {
                            // The 100-row cap is checked here and again in GetXmlString; for
                            // example, 101 data lines get the copy-and-paste message without any
                            // database call.
                            if (MainDS.Tables[0].Rows.Count <= 100)
                            {
                                // GetXmlString returns text only for file-level problems such as
                                // missing template fields; per-row problems go into ValidateList
                                // and clear flag.
                                var XmlString = await GetXmlString(MainDS);
                                MainXmlString = XmlString;
                                // A non-empty result is shown as the error and blocks import by
                                // clearing flag.
                                if (!string.IsNullOrEmpty(XmlString))
                                {
                                    TempData["ErrorMessage"] = XmlString;
                                    flag = false;
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "Please Copy and Paste only 100 Records.";
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Invalid Sheet";
                        }
                    }
                    else
                    {
                        TempData["ErrorFullWidthMessage"] = "Please import a file first";
                    }
                }
                else
                {
                    TempData["ErrorFullWidthMessage"] = "Please import a file first";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure in parsing or validation drops the parsed data, so the user has to
                // paste and validate again.
                TempData["ErrorMessage"] = "Error on loading data";

                MainDS = null;
                MainXmlString = null;
            }
            return Page();
        }


       
        
        #region
        /// <summary>
        /// This method loads data from an Excel file into an XML document.
        /// </summary>
        /// <param name="dtExcelData">The Excel data to load into the XML document.</param>
        private void LoadDatasFromExcel(DataSet dtExcelData)
        {
            // Builds a Table element holding one ImportDoctor element per row, with attributes
            // only for values that resolved. It depends on dsEmployee and dsLocation having been
            // filled by GetXmlString in an earlier request.
            try
            {
                // One-based row counter; after the loop RecordNo equals the number of rows
                // written.
                int i = 1;
                DataTable dtData = dtExcelData.Tables[0];
                String StrTemplateName = "ImportDoctor";
                // Cleared first so the buffer holds exactly one Table root for this import.
                StrXmlDoc.Clear();
                StrXmlDoc.Append("<Table>\r\n");

                if (dtData != null)
                {
                    foreach (DataRow row in dtData.Rows)
                    {
                        // Stops at the first row whose first three cells are all blank, so any
                        // rows after it are dropped; PastToGridView keeps such a row when a line
                        // holds only tabs, for example "\t\t".
                        if (string.IsNullOrEmpty(row[0].ToString().Trim()) && string.IsNullOrEmpty(row[1].ToString().Trim()) && string.IsNullOrEmpty(row[2].ToString().Trim()))
                        {
                            break;
                        }
                        // The element is opened before any lookup, so a row whose values all fail
                        // to resolve still produces an empty ImportDoctor element.
                        StrXmlDoc.Append("<" + StrTemplateName + " ");
                        if (row[0].ToString().Trim() != null && row[0].ToString().Trim() != "")
                        {
                            DataSet ds = new DataSet();
                            ds = dsEmployee;
                            // Matches the pasted code against the Code column with a DataTable
                            // filter expression. Apostrophes are doubled so a code such as O'Brien
                            // stays inside the quoted literal, and non-breaking spaces become
                            // plain spaces.
                            DataRow[] RowEmployee = ds.Tables[0].Select("Code = '" + UndoReplace(row[0].ToString().Trim().ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''")) + "'");
                            if (RowEmployee.ToString() != null && RowEmployee.Length > 0)
                            {
                                if (RowEmployee[0].ItemArray[0].ToString().Trim() != null && RowEmployee[0].ItemArray[0].ToString().Trim() != "" && RowEmployee[0].ItemArray[0].ToString().Trim().Length > 0)
                                {
                                    // Uses the first column of the first matching employee row as
                                    // the EmployeeId attribute; if there is no match the attribute
                                    // is left out.
                                    StrXmlDoc.Append("EmployeeId = '" + RowEmployee[0].ItemArray[0].ToString().Replace("'", "''") + "' ");
                                }
                            }
                        }

                        if (row[1].ToString().Trim() != null && row[1].ToString().Trim() != "")
                        {
                            // Apostrophes are removed, then ReplaceSpecialChar rewrites markup
                            // characters, so "A&B" is written as "A#amp;B".
                            StrXmlDoc.Append("RegistrationNo = '" + ReplaceSpecialChar(UndoReplace(row[1].ToString().Trim().Replace("'", ""))) + "' ");
                        }
                        if (row[2].ToString().Trim() != null && row[2].ToString().Trim() != "")
                        {
                            DataSet dsLocation = new DataSet();
                            dsLocation = IndexModel.dsLocation;
                            // Looks up the sub location by its Title in the location table loaded
                            // during validation.
                            DataRow[] RowLocation = dsLocation.Tables[0].Select("Title = '" + UndoReplace(row[2].ToString().Trim().ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ".Replace("'", "''"))) + "'");
                            if (RowLocation.ToString() != null && RowLocation.Length > 0)
                            {
                                if (RowLocation[0].ItemArray[0].ToString().Trim() != null && RowLocation[0].ItemArray[0].ToString().Trim() != "" && RowLocation[0].ItemArray[0].ToString().Trim().Length > 0)
                                {
                                    // The location id, from the first column of the match, becomes
                                    // the Storelocationid attribute.
                                    StrXmlDoc.Append("Storelocationid = '" + RowLocation[0].ItemArray[0].ToString().Replace("'", "") + "' ");
                                }
                            }
                        }

                        StrXmlDoc.Append("/>\r\n");
                        RecordNo = i;
                        i++;
                    }
                }
                StrXmlDoc.Append("</Table>");
            }
            catch (Exception ex)
            {
                // After a failure here MainDS is null, which routes OnPostImportAsync to its
                // generic problem message, and flag is cleared so a new validation is needed.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
                flag = false;
            }

        }
        /// <summary>
        /// Loads the three lookup sets into the static fields, checks the pasted columns against
        /// the template, then checks each row. It returns a message for file-level problems, or ""
        /// when row checks ran. Row failures are recorded only in ValidateList and by clearing
        /// flag.
        /// </summary>
        private async Task<string> GetXmlString(DataSet ds)
        {
            bool IsObsolete = false;
            string ErrorMessage;
            int StatusId = 7;
            // Messages are cleared and flag is assumed valid until a row check fails.
            TempData["ErrorMessage"] = null;
            TempData["Message"] = null;
            flag = true;
            try
            {
                // Procedure names are resolved through CommonFuction and run with
                // CommandType.Text.
                var getDoctor = CommonFuction.GetStoredProcNameById(StoredProc.GetEmployee);
                // Employees of the user's organisation, filtered on the obsolete flag and the
                // fixed status value.
                DataSet dsEmp = await clConnObj.getDataSetAsync(getDoctor, CommandType.Text,
                new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                             clConnObj.GetSqlParam("@rStatusid", SqlDbType.Int, StatusId.ToString()) ,
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                dsEmployee = dsEmp;

                // Active store locations of the organisation, with id as the first column because
                // later lookups read ItemArray[0].
                string strQry = "select id,Title from sIp.tStoreLocationMaster where IsObsolete=@rIsObsolete and orgid=@rOrgId";
                DataSet dsLoca= await clConnObj.getDataSetAsync(strQry, CommandType.Text,
                     new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                dsLocation = dsLoca;

                string strQry2 = CommonFuction.GetStoredProcNameById(StoredProc.GetDetailsByEmployeeId);

                // Existing per-employee details for the organisation, used for the
                // registration-number comparison.
                DataSet dsEmpId = await clConnObj.getDataSetAsync(strQry2, CommandType.Text,
                     new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                dsEmployeeGet = dsEmpId;

                string strProcedure = CommonFuction.GetStoredProcNameById(StoredProc.GetXmlString);
                // Fetches the template definition for "ImportDoctor" to check the pasted header
                // against.
                DataSet dsFuncId = await clConnObj.getDataSetAsync(strProcedure, CommandType.Text,
                         new SqlParameter[] { clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.NVarChar, "ImportDoctor") });
                // Field and file checks are concatenated; any non-empty text ends validation
                // before the row checks.
                string validateField = ExportToExcelCommon.ValidateImportFields(dsFuncId, ds);
                validateField += ExportToExcelCommon.ValidateImportFile(ds.Tables[0]);
                if (validateField != "")
                {
                    return validateField;
                }
                if (ds.Tables[0].Rows.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count <= 100)
                    {
                        // Employeecode and RegistrationNo are read by column name, so the pasted
                        // header must contain them, and the sub location is read by position, so
                        // it must be the third column.
                        ValidateList = (from DataRow dr in ds.Tables[0].Rows
                                        select new GetValidateList()
                                        {
                                            Employeecode = dr["Employeecode"].ToString(),
                                            RegistrationNo = dr["RegistrationNo"].ToString(),
                                            SubLocation = dr[2].ToString(),
                                            ErrorMessage = "",
                                        }).ToList();

                        // Messages for a row are joined with new lines; for example, an unknown
                        // code with an unknown location gives "Employee code not found." then "Sub
                        // Location not found.".
                        for (int i = 0; i < ValidateList.Count; i++)
                        {
                            string employeeId = "";
                            string code = "";
                            string locationId = "";
                            // "&nbsp;" is treated like an empty cell.
                            if (ValidateList[i].Employeecode == "" || ValidateList[i].Employeecode == "&nbsp;")
                            {
                                ValidateList[i].EmployeeError = true;
                                ValidateList[i].ErrorMessage = "Enter Employee code.";
                                flag = false;
                            }
                            if (ValidateList[i].RegistrationNo == "" || ValidateList[i].RegistrationNo == "&nbsp;")
                            {
                                ValidateList[i].RegistrationError = true;
                                ValidateList[i].ErrorMessage = "Enter Registration No.";
                                flag = false;
                            }
                            if (ValidateList[i].Employeecode != "" || ValidateList[i].Employeecode != "&nbsp;")
                            {

                                // Employee lookup by Code as in LoadDatasFromExcel, taking the
                                // first match.
                                DataRow[] RowEmployee = dsEmployee.Tables[0].Select("Code = '" + UndoReplace(ValidateList[i].Employeecode.ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")) + "'");
                                if (RowEmployee.ToString() != null && RowEmployee.Length > 0)
                                {
                                    if (RowEmployee[0].ItemArray[0].ToString().Trim() != null && RowEmployee[0].ItemArray[0].ToString().Trim() != "" && RowEmployee[0].ItemArray[0].ToString().Trim().Length > 0)
                                    {
                                        employeeId = RowEmployee[0].ItemArray[0].ToString();
                                        // When the employee already has details, its first column
                                        // must equal the pasted registration number after
                                        // UndoReplace. For example, stored "R-12" against pasted
                                        // "R-13" fails, while an empty stored value passes.
                                        if (dsEmployeeGet.Tables[0].Rows.Count > 0)
                                        {
                                            DataRow[] RowEmployee1 = dsEmployeeGet.Tables[0].Select("EmployeeId = '" + UndoReplace(employeeId) + "'");
                                            if (RowEmployee1.ToString() != null && RowEmployee1.Length > 0)
                                            {
                                                code = RowEmployee1[0].ItemArray[0].ToString();
                                            }
                                            if (code != "" && code != null && UndoReplace(code.Trim().ToString()) != UndoReplace(ValidateList[i].RegistrationNo.Trim().ToString()))
                                            {
                                                ValidateList[i].RegistrationError = true;
                                                if (ValidateList[i].ErrorMessage != "")
                                                {
                                                    ValidateList[i].ErrorMessage = ValidateList[i].ErrorMessage + Environment.NewLine + " REGISTRATION NO. DOES NOT MATCH WITH EXISTING EMPLOYEE CODE."; flag = false;
                                                }
                                                else
                                                { ValidateList[i].ErrorMessage = " REGISTRATION NO. DOES NOT MATCH WITH EXISTING EMPLOYEE CODE."; flag = false; }
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(employeeId))
                                        {
                                      
                                          // Runs the employee validation procedure with the
                                          // organisation and employee id and converts the scalar
                                          // to bool.
                                          var ValidateEmp = CommonFuction.GetStoredProcNameById(StoredProc.ValidateEmployee);

                                            bool _IsValidate;

                                            var ValidateEmployee = await clConnObj.ExecuteSQLScalarAsync(ValidateEmp, CommandType.Text,
                                          new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                              clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString()) });
                                            // Convert.ToBoolean returns false for a null scalar,
                                            // so a procedure that returns no value marks the row
                                            // invalid.
                                            _IsValidate = Convert.ToBoolean(ValidateEmployee);

                                            if (!_IsValidate)
                                            {
                                                ValidateList[i].EmployeeError = true;
                                                if (ValidateList[i].ErrorMessage != "")
                                                {
                                                    ValidateList[i].ErrorMessage = ValidateList[i].ErrorMessage + Environment.NewLine + " Import valid Employee."; flag = false;
                                                }
                                                else
                                                { ValidateList[i].ErrorMessage = " Import valid Employee."; flag = false; }
                                            }

                                        }

                                    }
                                    else
                                    {
                                        // A matching row whose first column is blank is reported
                                        // the same way as no match.
                                        ValidateList[i].EmployeeError = true;
                                        if (ValidateList[i].ErrorMessage != "")
                                        { ValidateList[i].ErrorMessage = ValidateList[i].ErrorMessage + Environment.NewLine + "Employee code not found."; flag = false; }
                                        else
                                        { ValidateList[i].ErrorMessage = "Employee code not found."; flag = false; }
                                    }
                                }
                                else
                                {
                                    ValidateList[i].EmployeeError = true;
                                    if (ValidateList[i].ErrorMessage != "")
                                    {
                                        ValidateList[i].ErrorMessage = ValidateList[i].ErrorMessage + Environment.NewLine + "Employee code not found."; flag = false;
                                    }
                                    else
                                    { ValidateList[i].ErrorMessage = "Employee code not found."; flag = false; }
                                }
                            }
                            // A blank or "&nbsp;" sub location gets its own message.
                            if (ValidateList[i].SubLocation.Trim().ToString() == "" || ValidateList[i].SubLocation.Trim().ToString() == "&nbsp;")
                            {
                                ValidateList[i].SublocationError = true;
                                if (ValidateList[i].ErrorMessage != "")
                                {
                                    ValidateList[i].ErrorMessage = ValidateList[i].ErrorMessage + Environment.NewLine + "Enter Sub Location."; flag = false;
                                }
                                else
                                { ValidateList[i].ErrorMessage = "Enter Sub Location."; flag = false; }
                            }
                            if (ValidateList[i].SubLocation.Trim().ToString() != "" || ValidateList[i].SubLocation.ToString() != "&nbsp;")
                            {
                                // Location lookup by Title, taking the first match; a blank id or
                                // no match is reported as not found.
                                DataRow[] RowLocation = dsLocation.Tables[0].Select("Title = '" + UndoReplace(ValidateList[i].SubLocation.Trim().ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")) + "'");
                                if (RowLocation.ToString() != null && RowLocation.Length > 0)
                                {
                                    if (RowLocation[0].ItemArray[0].ToString().Trim() != null && RowLocation[0].ItemArray[0].ToString().Trim() != "" && RowLocation[0].ItemArray[0].ToString().Trim().Length > 0)
                                    {
                                        locationId = RowLocation[0].ItemArray[0].ToString();
                                    }
                                    else
                                    {
                                        ValidateList[i].SublocationError = true;
                                        if (ValidateList[i].ErrorMessage != "")
                                        { ValidateList[i].ErrorMessage = ValidateList[i].ErrorMessage + Environment.NewLine + "Sub Location not found."; flag = false; }
                                        else
                                        { ValidateList[i].ErrorMessage = "Sub Location not found."; flag = false; }
                                    }
                                }
                                else
                                {
                                    ValidateList[i].SublocationError = true;
                                    if (ValidateList[i].ErrorMessage != "")
                                    { ValidateList[i].ErrorMessage = ValidateList[i].ErrorMessage + Environment.NewLine + "Sub Location not found."; flag = false; }
                                    else
                                    { ValidateList[i].ErrorMessage = "Sub Location not found."; flag = false; }
                                }
                            }
                        }
                    }
                    else return "Please Copy and Paste only 100 Records.";
                }

                else return ErrorMessage = "No Record Found.";

            }
            catch (Exception ex)
            {
                // Returns "" so the caller does not replace the "Invalid Sheet" message it just
                // set.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Invalid Sheet";
                MainDS = null;
                MainXmlString = null;
                return "";
            }
            return "";
        }
        /// <summary>
        /// Method imports doctor data using XML document and updates UI elements with success and error messages
        /// </summary>
        /// <returns>IActionResult</returns>
        public async Task<IActionResult> OnPostImportAsync()
        {
            try
            {
                // MainDT refers to the static dataset kept from validation.
                DataSet MainDT = new DataSet();
                MainDT = MainDS;
                if (flag)
                {
                    // Import needs validated data with rows and no bound validation entries.
                    if (MainDT != null && ValidateList.Count == 0 && MainDT.Tables.Count != 0 && MainDT.Tables[0].Rows.Count > 0 && flag == true)
                    {

                        // Rebuilds the XML from the stored rows using the lookup tables loaded
                        // during validation.
                        LoadDatasFromExcel(MainDT);
                        // If LoadDatasFromExcel failed, it has already set MainDS to null, so this
                        // falls through to the generic Excel message.
                        if (Validation == null && StrXmlDoc.Length > 0 && MainDS != null && !IsErrorMsg)
                        {
                            await UploadString(StrXmlDoc.ToString(), MainDS);
                            // Clearing the stored data and flag means the same paste cannot be
                            // imported twice without validating again.
                            MainDS = null;
                            MainXmlString = null;
                            flag = false;
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Some Problem In Excel Data Please check Excel";

                        }
                    }
                    else
                    {
                        TempData["ErrorFullWidthMessage"] = "Please import a file first";

                    }

                }
                else
                {
                    // Reached when no successful validation has happened since the last reset.
                    TempData["ErrorMessage"] = "Please Validate file";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
                flag = false;
            }
            return Page();
        }
        /// <summary>
        /// This method uploads an XML string to the database and sets a status message indicating success or failure.
        /// </summary>
        /// <param name="StrXmlDoc">The XML string to be uploaded to the database.</param>
        /// <param name="objDs">The dataset holding the imported rows.</param>
        private async Task UploadString(string StrXmlDoc, DataSet objDs)
        {
            // Sends the XML to ImportDoctor for the current organisation and user, and on success
            // writes an audit entry and the success messages.
            try
            {
                String strSuccessFailure = "";
                StatusInfo _StatusInfoObj = new StatusInfo();
                // Only the row count of this table is used, for the summary and for _dtAssetObj.
                DataTable dt = objDs.Tables[0];
                if (StrXmlDoc.Length > 0)
                {
                    // The database call happens only when Validation is null or empty, which sets
                    // the marker to "1".
                    if (Validation == null || Validation == "")
                    {
                        strSuccessFailure = "1";
                    }
                    else
                    {
                        strSuccessFailure = "Validate";
                    }
                    if (String.IsNullOrEmpty(strSuccessFailure) || strSuccessFailure == "1")
                    {
                        StatusInfo objStatusInfo = await _importDoctorDB.ImportDoctor(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, StrXmlDoc);
                        _StatusInfoObj = objStatusInfo;

                        // A status of -101 is handled as a failed import: no audit entry and no
                        // success message, and the stored data is kept.
                        if (Convert.ToInt32(_StatusInfoObj.StatusId) != -101)
                        {
                            _dtAssetObj = dt;
                            // Records an Import activity for the ImportDoctor screen against the
                            // user's session.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.ImportDoctor, "Import", 0, "", 3, 2023, false, false, null);
                            // Both figures use the full pasted row count; for example, 40 rows
                            // give "Total Record of Rows 40  ,  Total No Records Import - 40".
                            TotalNoImport = " List- Total Record of Rows " + dt.Rows.Count.ToString() + "  ,  Total No Records Import - " + dt.Rows.Count.ToString();
                            TempData["Message"] = "Doctor Successfully imported into system";
                            MainDS = null;
                            MainXmlString = null;
                            flag = false;

                        }

                    }
                    // Runs after every attempt; on the path that reached the database Validation
                    // is null, so this clears the error message.
                    TempData["ErrorMessage"] = Validation;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
                MainDS = null;
                MainXmlString = null;
            }
        }

        /// <summary>
        /// This function replaces special characters in a string with their corresponding HTML entities.
        /// </summary>
        /// <param name="str">The string to replace special characters in.</param>
        /// <returns>A string with special characters replaced by their HTML entities.</returns>
        private string ReplaceSpecialChar(String str)
        {
            // Produces #-prefixed forms rather than standard HTML entities, for example "a<b"
            // becomes "a#lt;b". The caller strips apostrophes first, so the last replacement does
            // not apply to its input.
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }

        /// <summary>
        /// Replaces certain HTML entities in a string with their corresponding characters.
        /// </summary>
        /// <param name="str">The string to be modified.</param>
        /// <returns>A modified string with specific HTML entities replaced by their characters.</returns>
        private string UndoReplace(String str)
        {
            // Applied to pasted values before DataTable lookups and on both sides of the
            // registration comparison, so encoded and plain forms compare equal.
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">;");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            return str;
        }

        /// <summary>
        /// This method converts a copied string into a DataSet object by parsing the string and storing its contents in a DataTable object.
        /// </summary>
        /// <param name="copiedContent">The string containing the copied content.</param>
        /// <returns>A DataSet object containing the parsed content of the input string.</returns>
        private System.Data.DataSet PastToGridView(string copiedContent)
        {
            // Splits the text on '\n' into lines and on tabs into cells. Because only '\n' is
            // used, CRLF text leaves a trailing '\r' on each line's last cell; later code reads
            // cells by position and trims values.
            DataTable DT = new DataTable();
            System.Data.DataSet DS = new System.Data.DataSet();
            try
            {
                int rowIndex = 0;
                // Only the first line is used for the header; its non-empty cells become column
                // names in order.
                foreach (string row in copiedContent.Split('\n'))
                {
                    if (rowIndex == 0)
                    {
                        if (!string.IsNullOrEmpty(row))
                        {
                            int colIndex = 0;
                            foreach (string col in row.Split('\t'))
                            {
                                if (!string.IsNullOrEmpty(col))
                                {
                                    // A repeated header name makes Columns.Add throw; the catch
                                    // then returns DS without any table.
                                    DT.Columns.Add(col);
                                    colIndex = colIndex + 1;
                                }
                            }
                        }
                        rowIndex++;
                    }
                }

                int rowindex = 0;
                foreach (string row in copiedContent.Split('\n'))
                {
                    // Data starts at the second line, and empty lines are skipped.
                    if (rowindex > 0)
                    {
                        if (!string.IsNullOrEmpty(row))
                        {
                            // Cells are written by position into the new row, so a line with more
                            // cells than header columns throws and ends parsing through the catch.
                            DT.Rows.Add();
                            int colIndex = 0;
                            foreach (string col in row.Split('\t'))
                            {
                                DT.Rows[DT.Rows.Count - 1][colIndex] = col;
                                colIndex = colIndex + 1;
                            }
                        }
                    }
                    rowindex = rowindex + 1;
                }
                DS.Tables.Add(DT);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Invalid Sheet";
                MainDS = null;
                MainXmlString = null;
            }

            return DS;
        }

        #endregion
        /// <summary>
        /// One pasted row as shown on the page: its three values, a flag for each field that
        /// failed, and the joined error text.
        /// </summary>
        public class GetValidateList
        {
            public bool EmployeeError { get; set; }
            public string Employeecode { get; set; }
            public bool RegistrationError { get; set; }
            public string RegistrationNo { get; set; }
            public bool SublocationError { get; set; }
            public string SubLocation { get; set; }
            public string ErrorMessage { get; internal set; }
        }
    }
}
