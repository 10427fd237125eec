/*
 * Imports employee dependents from a spreadsheet the user has already uploaded, as a Razor Pages
 * handler. OnPostImport finds the file from the organisation id and the file name kept in session,
 * reads it into a DataSet and deletes it. It then caps the sheet at 500 rows and checks the column
 * headers against the field names stored for the "Dependent" import model. GetDependentDatas loads
 * employee codes and relationship titles once, then checks each row and builds one ImportDependent
 * per row. The whole list is saved in one call only when no row produced a message. Validation is
 * shared state: OnPostImport leaves it empty before the row checks, and GetDependentDatas appends
 * every row error to it.
 */
#nullable disable
using LordeFen.Core;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using static LordeFen.SessionHelper.SecuritySession;
using Path = System.IO.Path;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportDependent
{
    using ImportDependent = LordeFen.Core.Business.Hrm.EmployeeBE.ImportDependent;

    /// <summary>
    /// Page model for the dependent import screen; results and errors reach the view through
    /// TempData, listrecord and dtResultData, and every path returns Page() rather than
    /// redirecting.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        public bool AllowEdit, AllowCreate;
        /// <summary>
        /// Rows processed by the last GetDependentDatas run, up to the first fully blank row; used
        /// for the import summary.
        /// </summary>
        private int RecordNo = 0;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set in the constructor from configuration rather than from the injected options, and
        /// passed to every database helper this page creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Accumulated error text, one " Line No  n ..." entry per problem joined by new lines; an
        /// empty string is what allows the save to go ahead.
        /// </summary>
        public string Validation { get; set; }

        /// <summary>
        /// Summary text shown after a successful save, comparing sheet rows with imported rows.
        /// </summary>
        [BindProperty]
        public string listrecord { get; set; }

        /// <summary>
        /// Holds the imported sheet after a successful save, so the page can show what was loaded.
        /// </summary>
        [BindProperty]
        public DataSet dtResultData { get; set; }

        /// <summary>
        /// Supplies WebRootPath, the root under which uploaded files are looked up.
        /// </summary>
        private readonly IWebHostEnvironment Env;

        #region Constructor
        /// <summary>
        /// The injected connection options go only to the base class; this page builds its own from
        /// configuration.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Env = _environment;
            // Must run before SetScreenTitle on the next line, which reads this field.
            strConnectionString = getconnectionstring(configuration);
            // Looks up the display title for the import-dependent screen id using the connection
            // just built.
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportDependent, strConnectionString);

        }
        #endregion Constructor

        #region Declaration
        /// <summary>
        /// Returns a new connection helper on every access, so each query below uses its own
        /// instance.
        /// </summary>
        clConn clConnObj
        {
            get { return new(strConnectionString); }
        }
        /// <summary>
        /// Also created fresh per access; only used for the final bulk save.
        /// </summary>
        ImportDependentDB ImportService
        {
            get { return new(strConnectionString); }
        }
        [BindProperty]
        public DataSet ResultDs { get; set; }
        #endregion Declaration

        #region Methods

        #region OnGet
        public void OnGet()
        {
        }
        #endregion OnGet

        #region Import
        /// <summary>
        /// Entry point for the Import button; it only reads a file that an earlier request uploaded
        /// and recorded in session under "FileName".
        /// </summary>
        public async Task<ActionResult> OnPostImport()
        {
            try
            {
                ImportDependent objExam = new();
                List<ImportDependent> objExamination = new List<ImportDependent>();
                // With no file name in session the user is told to import a file first, and
                // nothing is read.
                if (HttpContext.Session.GetString("FileName") != null)
                {
                    // The path combines the web root, the organisation id and the file name kept
                    // in session, joined with '/'.
                    string filePath = Env.WebRootPath + "/Content/" + UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("FileName");
                    // A name in session whose file no longer exists, for example because an
                    // earlier import already deleted it, gives "Please upload file".
                    if (System.IO.File.Exists(filePath))
                    {
                        if (filePath != null)
                        {

                            DataTable dt = new();
                            // Only the first table of the workbook is used by every check below.
                            DataSet dtExcelData = ExportToExcelCommon.ReadExcelDataSet(filePath);
                            // The file is removed as soon as it is read, before any check, so a
                            // rejected or failed import needs a fresh upload.
                            System.IO.File.Delete(filePath);
                            string IsActive = string.Empty;
                            // A sheet of 501 rows or more is refused outright; exactly 500 passes.
                            if (dtExcelData.Tables[0].Rows.Count > 500)
                            {
                                TempData["ErrorMessage"] = "You can not import more then 500  data";
                                return Page();
                            }
                            if (dtExcelData.Tables[0].Rows.Count > 0)
                            {
                                // Reads the expected column names configured for the functionality
                                // named "Dependent"; these come from the database, not from this
                                // code.
                                string strDependentfieldname = "select b.Name from sBase.tImportModelMaster as a inner join sBase.tImportModelDetail as b on a.ID = b.ImportModelID where FunctionalityName = @rFunctionalityName";

                                var dtDependentImportField = await clConnObj.getDataSetAsync(strDependentfieldname, CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "Dependent"));

                                // Header check and general file check are concatenated; either one
                                // returning text blocks the row-level import.
                                Validation = ExportToExcelCommon.ValidateImportFields(dtDependentImportField, dtExcelData);
                                Validation += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                                // Relies on both helpers returning empty strings when all is well,
                                // so Validation is empty when GetDependentDatas starts appending.
                                if (Validation == "")
                                {
                                    // GetDependentDatas sets its own TempData messages; this
                                    // handler then falls through to the final Page().
                                    await GetDependentDatas(dtExcelData);
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = Validation;
                                    return Page();
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "Record not found";
                                return Page();
                            }
                        }
                    }
                    else
                    {
                        // This branch does not return early but reaches the same Page() at the
                        // end.
                        TempData["ErrorMessage"] = "Please upload file";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please import a file first";
                }

            }
            catch (Exception ex)
            {
                // Any exception, including a workbook with no tables, ends here with a generic
                // message and a log entry; the file may already be deleted by then.
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }

            return Page();
        }
        #endregion Import

        #region Dependent
        /// <summary>
        /// Validates every row before saving anything: a single bad row anywhere in the sheet stops
        /// the whole import, and all row errors are reported together.
        /// </summary>
        public async Task GetDependentDatas(DataSet dtExcelData)
        {
            try
            {
                bool IsObsolete = false;
                string EmployeeQry, relationshipqry;
                List<ImportDependent> objExamination = new List<ImportDependent>();
                // Starts at 1 and is increased before use, so the first data row is reported as
                // "Line No  2", matching the spreadsheet row under a header in row 1.
                int clientcout = 1;
                int SlNo = 0;
                // All employee codes of the current organisation are loaded once and searched in
                // memory for each row instead of querying per row.
                EmployeeQry = "select Code from sHrm.tEmployeeMaster where OrgId = @rOrgId";
                DataSet Dscode = await clConnObj.getDataSetAsync(EmployeeQry, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString()));

                // Active relationship titles, excluding the row with ID 1, are likewise loaded
                // once; column 1 of each result row is the title.
                relationshipqry = "select ID,Title from sCommon.tRelationshipMaster where IsObsolete = @rIsObsolete  AND ID NOT IN(1)";
                var dsRelationShip = await clConnObj.getDataSetAsync(relationshipqry, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()));


                // Reading stops at the first row whose five key columns are all blank, so anything
                // below a blank row is ignored and not counted.
                for (int i = 0; i <= dtExcelData.Tables[0].Rows.Count - 1; i++)               
                {

                    // Blood Group and Status are not part of this test; a row with only those
                    // filled is still treated as data.
                    if (string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim()) && string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["Relation"].ToString().Trim()) && string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["Name"].ToString().Trim()) && string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["Gender"].ToString().Trim()) &&
                        string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["Date Of Birth"].ToString().Trim()))
                    {
                        break;
                    }
                    clientcout++;

                    SlNo++;
                    ImportDependent objExam = new();

                    objExam.OrgId = UserProfile.OrgId;
                    objExam.CreatedUserId = UserProfile.UserId;

                    if (dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim() != "")
                    {
                        // Apostrophes are stripped from the stored value, which is trimmed as in
                        // the lookup below.
                        objExam.EmployeeCode = dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim().Replace("'", "");
                    }
                    else
                    {
                        // Each message is either the first entry or appended after a new line; the
                        // same pattern repeats for every check below.
                        if (Validation != null && Validation != "")
                        {
                            Validation = Validation + System.Environment.NewLine + " Line No  " + clientcout.ToString() + " Employee Code Cannot be blank.";
                        }
                        else
                        {
                            Validation = " Line No  " + clientcout.ToString() + " Employee Code Cannot be blank.";
                        }
                    }
                   

                    string EmployeeCode = "";


                    var foundRows = Dscode.Tables[0].Select("Code = '" + dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Replace("'", "''") +
                         "'");
                    try
                    {
                        // Indexing [0] throws when no employee has the code; the catch turns that
                        // into an empty code, which the next check reports as not found.
                        EmployeeCode = Dscode.Tables[0].Select("Code = '" + dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim().Replace("'", "''") +
                         "'")[0].ItemArray[0].ToString();

                    }
                    catch
                    {
                        EmployeeCode = "";
                    }
                    // The row counts as matched only when the stored code equals the trimmed
                    // cell text, ignoring case. A blank code therefore fails here too, in
                    // addition to the blank-code message above.
                    if (EmployeeCode == "" || !string.Equals(EmployeeCode, dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        if (Validation != null && Validation != "")
                        {
                            Validation = Validation + System.Environment.NewLine + " Line No  " + clientcout.ToString() + " " + dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString() + "  Cannot be Found.";
                        }
                        else
                        {
                            Validation = " Line No  " + clientcout.ToString() + "  " + dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString() + "  Cannot be Found.";
                        }
                    }

                    // Relation is checked untrimmed, so a cell holding only spaces is looked up
                    // rather than reported as blank.
                    if (dtExcelData.Tables[0].Rows[i]["Relation"].ToString() != null && dtExcelData.Tables[0].Rows[i]["Relation"].ToString() != "")
                    {
                        string relation = "";

                        var foundRows1 = dsRelationShip.Tables[0].Select("Title = '" + dtExcelData.Tables[0].Rows[i]["Relation"].ToString().Replace("'", "''") +
                             "'");
                        try
                        {
                            // Picks the Title column of the first matching relationship; no match
                            // throws and leaves relation empty.
                            relation = dsRelationShip.Tables[0].Select("Title = '" + dtExcelData.Tables[0].Rows[i]["Relation"].ToString().Replace("'", "''") +
                             "'")[0].ItemArray[1].ToString();

                        }
                        catch
                        {
                            relation = "";
                        }

                        // The stored title and the cell must match ignoring case; on a match the
                        // cell text, not the stored title, is kept.
                        if (relation.ToUpper() == dtExcelData.Tables[0].Rows[i]["Relation"].ToString().ToUpper())
                        {
                            objExam.Relation = dtExcelData.Tables[0].Rows[i]["Relation"].ToString();
                        }
                        else if (Validation != null && Validation != "")
                        {
                            Validation = Validation + System.Environment.NewLine + " Line No  " + clientcout.ToString() + " Relation Cannot found.";
                        }
                        else
                        {
                            Validation = " Line No  " + clientcout.ToString() + " Relation Cannot Found.";
                        }
                    }
                    else
                    {
                        if (Validation != null && Validation != "")
                        {
                            Validation = Validation + System.Environment.NewLine + " Line No  " + clientcout.ToString() + " Relation Cannot be blank.";
                        }
                        else
                        {
                            Validation = " Line No  " + clientcout.ToString() + " Relation Cannot be blank.";
                        }
                    }


                    // The name is stored with apostrophes removed but without trimming.
                    if (dtExcelData.Tables[0].Rows[i]["Name"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[i]["Name"].ToString().Trim() != "")
                    {
                        objExam.Name = dtExcelData.Tables[0].Rows[i]["Name"].ToString().Replace("'", "");

                    }
                    else
                    {
                        if (Validation != null && Validation != "")
                        {
                            Validation = Validation + System.Environment.NewLine + " Line No  " + clientcout.ToString() + " Name Cannot be blank.";
                        }
                        else
                        {
                            Validation = " Line No  " + clientcout.ToString() + " Name Cannot be blank.";
                        }
                    }

                    if (dtExcelData.Tables[0].Rows[i]["Gender"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[i]["Gender"].ToString().Trim() != "")
                    {

                        // Gender is stored upper-cased, so "m" and "M" both become "M".
                        objExam.Gender = dtExcelData.Tables[0].Rows[i]["Gender"].ToString().ToUpper().Replace("'", "");


                    }
                    else
                    {
                        if (Validation != null && Validation != "")
                        {
                            Validation = Validation + System.Environment.NewLine + " Line No  " + clientcout.ToString() + " Gender Cannot be blank.";
                        }
                        else
                        {
                            Validation = " Line No  " + clientcout.ToString() + " Gender Cannot be blank.";
                        }
                    }  


                    if (dtExcelData.Tables[0].Rows[i]["Date Of Birth"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[i]["Date Of Birth"].ToString().Trim() != "")
                    {
                        try
                        {
                            // A parsable date is stored as text such as "05-Mar-2010"; a value
                            // that cannot be converted adds a message and leaves DateOfBirth
                            // unassigned here.
                            objExam.DateOfBirth = Convert.ToDateTime(dtExcelData.Tables[0].Rows[i]["Date Of Birth"]).ToString("dd-MMM-yyyy").Replace("'", "");
                        }
                        catch
                        {
                            if (Validation != null && Validation != "")
                            {
                                Validation = Validation + System.Environment.NewLine + " Line No  " + clientcout.ToString() + " Please enter a valid date range.";
                            }
                            else
                            {
                                Validation = " Line No  " + clientcout.ToString() + " Please enter a valid date range.";
                            }
                        }
                    }
                    else
                    {
                        // A blank date of birth is allowed and skips the birth-date comparisons
                        // below.
                        objExam.DateOfBirth = string.Empty;
                    }

                    // The employee's own birth date is only fetched for rows whose code was found,
                    // one query per such row.
                    if (EmployeeCode != "" && EmployeeCode != null)
                    {
                        var employeebirthdaetqry = "select DOB from sHrm.tEmployeeMaster where OrgId = @rOrgId and Code=@rEmployeeCode ";
                        var dtemployeedatasets = await clConnObj.getDataSetAsync(employeebirthdaetqry, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, EmployeeCode.ToString()));

                        string EmployeeBirthDate = "";
                        try
                        {
                            // No matching row throws and is caught, and a database null converts
                            // to an empty string; either way the comparisons are skipped.
                            EmployeeBirthDate = dtemployeedatasets.Tables[0].Rows[0][0].ToString();
                        }
                        catch
                        {
                            EmployeeBirthDate = "";
                        }

                        if (EmployeeBirthDate !="")
                        {
                          // A child must not be born before the employee: an employee born
                          // 1990-05-01 with a son dated 1985-01-01 makes the employee date greater
                          // and adds a message.
                          if (dtExcelData.Tables[0].Rows[i]["Relation"].ToString().ToUpper() == "SON" || dtExcelData.Tables[0].Rows[i]["Relation"].ToString().ToUpper()=="DAUGHTER")
                            {
                                if (!string.IsNullOrEmpty(objExam.DateOfBirth))
                                {
                                    if (Convert.ToDateTime(EmployeeBirthDate) > Convert.ToDateTime(objExam.DateOfBirth))
                                    {
                                        if (Validation != null && Validation != "")
                                        {
                                            Validation = Validation + System.Environment.NewLine + " Line No  " + clientcout.ToString() + " Date Cannot be Less then Employee birthDate.";
                                        }
                                        else
                                        {
                                            Validation = " Line No  " + clientcout.ToString() + " Date Cannot be Less then Employee birthDate.";
                                        }
                                    }
                                }
                        
                            }

                          // A parent must not be born after the employee; the comparison is
                          // strict, so an equal date passes here.
                          if (dtExcelData.Tables[0].Rows[i]["Relation"].ToString().ToUpper() == "MOTHER" || dtExcelData.Tables[0].Rows[i]["Relation"].ToString().ToUpper()=="FATHER")
                            {
                                if (!string.IsNullOrEmpty(objExam.DateOfBirth))
                                {
                                    if (Convert.ToDateTime(EmployeeBirthDate) < Convert.ToDateTime(objExam.DateOfBirth))
                                    {
                                        if (Validation != null && Validation != "")
                                        {
                                            Validation = Validation + System.Environment.NewLine + " Line No  " + clientcout.ToString() + " Date Of Birth Of Father Or Mother Cannot Be Lesser Than Or Equal To Date Of Birth Of The Employee.";
                                        }
                                        else
                                        {
                                            Validation = " Line No  " + clientcout.ToString() + " Date Of Birth Of Father Or Mother Cannot Be Lesser Than Or Equal To Date Of Birth Of The Employee.";
                                        }
                                    }
                                }

                            }
                        }
                       
                    }
                   

                    // Blood group is optional; blank becomes null instead of an error.
                    if (dtExcelData.Tables[0].Rows[i]["Blood Group"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[i]["Blood Group"].ToString().Trim() != "")
                    {
                        objExam.BloodGroup = dtExcelData.Tables[0].Rows[i]["Blood Group"].ToString().Replace("'", "");
                    }
                    else
                    {
                        objExam.BloodGroup = null;
                    }

                    // Status is required like Name and Gender, but unlike Relation it is not
                    // checked against any master list.
                    if (dtExcelData.Tables[0].Rows[i]["Status"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[i]["Status"].ToString().Trim() != "")
                    {
                        objExam.Status = dtExcelData.Tables[0].Rows[i]["Status"].ToString().Replace("'", "");

                    }
                    else
                    {
                        if (Validation != null && Validation != "")
                        {
                            Validation = Validation + System.Environment.NewLine + " Line No  " + clientcout.ToString() + " Status Cannot be blank.";
                        }
                        else
                        {
                            Validation = " Line No  " + clientcout.ToString() + " Status Cannot be blank.";
                        }
                    }


                    // Rows are added even when they produced errors; the Validation check after
                    // the loop decides whether any of them are saved.
                    objExamination.Add(objExam);
                    // Overwritten on each pass, so after the loop it equals the number of rows
                    // handled before the first blank row.
                    RecordNo = SlNo;
                }

                // Any single message from any row blocks the save of every row.
                if (Validation == "")
                {
                    if (objExamination.Count > 0)
                    {
                        // All dependents go to ImportDependentDB in one call; what happens on a
                        // partial failure is up to that method.
                        await ImportService.ImportDependentAdd(objExamination);
                        dtResultData = dtExcelData;


                        // Equality means the sheet had no blank row cutting the import short; for
                        // 10 rows with a blank row 7 the summary reads 10 against 6.
                        if (Convert.ToInt32(dtExcelData.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                        {
                            listrecord = "Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count + "   ,  Total No Records Import : " + RecordNo.ToString();

                        }
                        else
                        {
                            listrecord = "Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count + "  ,  Total No Records Import : " + RecordNo.ToString();
                        }
                        // The audit entry is written only for a signed-in user, after the data has
                        // been saved.
                        if (UserProfile.UserId != 0)
                        {
                            await AuditHelper.CreateAuditActivityLog(UserProfile.OrgId, UserProfile.UserId, UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportDependent, "Import", 0, "", (int)AuditActivityMaster.PageMaster, (int)AuditLogStatus.Success);
                        }
                        TempData["Message"] = "Imported Successfully";
                    }

                }
                else
                {
                    // Shows every collected row message at once; nothing from the sheet has been
                    // saved at this point.
                    TempData["ErrorMessage"] = Validation;
                }

            }
            catch (Exception ex)
            {
                // Unlike OnPostImport, the exception text itself is shown to the user as well as
                // logged.
                TempData["ErrorMessage"] = "Error on Import Dependent Error is : " + ex.Message;
                Log.Error(ex, ex.Message);
            }
        }
        #endregion Dependent
        #endregion Methods
    }
}
