/*
 * Imports employees from an uploaded spreadsheet, and also serves master-data lists as spreadsheet
 * downloads. An import handler finds the file named in session under the web root's Content folder
 * for the user's organisation. It reads the file into a DataSet, deletes it, caps it at 300 rows
 * and checks its columns. CheckEmployeeAvaliblity then sends the employee codes to the database
 * and, depending on Permission, passes the sheet to GetEmployeesDatas or
 * GetEmployeesDatasResticative. Both walkers append every row problem to ValidateEmp and call
 * ImportService only if that text stays empty. Outcomes reach the page through TempData, ExcelData
 * and listrecord.
 */
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Microsoft.AspNetCore.Hosting;
using System.Web;
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportEmployeesElvibex
{
    using ImportEmployees = LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees;
    /// <summary>
    /// Derives from MasterPageModel, which receives the context accessor and the injected
    /// connection options. This class then replaces its own strConnectionString with a value built
    /// from configuration. A new instance serves each request, so fields such as ValidateEmp,
    /// ExcelData and RecordNo carry state only between the handler and the helpers it calls in that
    /// request.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Runs for GET and for every POST handler, before model binding, so each request pays for
        /// the permission query at its end. Order matters: strConnectionString must be assigned
        /// before SetScreenTitle and GetPermission, because clConnObj builds its connection from
        /// that field on every access. context must be set before anything reaches SecurityService,
        /// which is built from it.
        /// </summary>
        public IndexModel(Microsoft.AspNetCore.Hosting.IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString,
                          IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Kept for WebRootPath, which both import handlers combine with the organisation id
            // and the session file name to find the uploaded sheet.
            Environment = _environment;
            // Overwrites the options passed to the constructor with the value getconnectionstring
            // returns from configuration. Every data-access property below reads this field on
            // each access, so this assignment decides which database every later query in the
            // request uses.
            strConnectionString = getconnectionstring(configuration);
            // The screen title is looked up with the import-employee screen id through the
            // connection just assigned. For that reason this line cannot move above the previous
            // one.
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportEmployee, strConnectionString);
            context = httpContextAccessor;
            // Blocks the constructor until the async permission check finishes, because a
            // constructor cannot await. If the query throws, construction fails and no handler
            // runs. Permission is a bound property, so binding after construction can replace the
            // value set here. CheckEmployeeAvaliblity therefore calls GetPermission again before
            // it branches on it.
            GetPermission().GetAwaiter().GetResult();
        }
        /// <summary>
        /// Each access constructs a new clConn from strConnectionString, so an expression such as
        /// clConnObj.getDataSetAsync(..., clConnObj.GetSqlParam(...)) uses several separate
        /// instances. Nothing is cached between queries, and changing strConnectionString takes
        /// effect on the next access.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// These properties, like clConnObj, create a fresh data-access object on every access from
        /// the current connection options. Each export handler uses one of them once per request.
        /// </summary>
        OrganizationDepartmentMasterDB dbObject { get { return new OrganizationDepartmentMasterDB(strConnectionString); } }
        EmployeeDesignationDB EDObject { get { return new EmployeeDesignationDB(strConnectionString); } }
        EmployeeDetailsDB GradeObject { get { return new EmployeeDetailsDB(strConnectionString); } }
        CommonMasterDB CommonMasterService { get { return new CommonMasterDB(strConnectionString); } }
        /// <summary>
        /// SecurityCommonFunctionsDB also receives the context accessor, so context must be
        /// assigned before this property is read; the constructor does that.
        /// </summary>
        SecurityCommonFunctionsDB SecurityService { get { return new SecurityCommonFunctionsDB(strConnectionString, context); } }
        ImportEmployeeDB ImportService { get { return new ImportEmployeeDB(strConnectionString); } }
        public string ScreenName { get; set; }
        /// <summary>
        /// Update and create rights for the import-employee task, as SecurityHelper reports them.
        /// GetPermission fills both on every call.
        /// </summary>
        public bool AllowEdit = false;
        public bool AllowCreate = false;
        /// <summary>
        /// Posted routing value for the import handlers. When it is 0, which it stays if the form
        /// does not send it, or 1, the handler goes through CheckEmployeeAvaliblity. Any other
        /// value skips the database code check and calls a walker directly.
        /// </summary>
        [BindProperty]
        public int _Id { get; set; }
        [BindProperty]
        public string Code { get; set; }
        /// <summary>
        /// Accumulated validation text, with messages separated by Environment.NewLine and each
        /// prefixed by its sheet line. The handlers assign it by string concatenation, which yields
        /// "" rather than null. The walkers depend on that, because they test != "" before
        /// importing, so a null on entry would count as an error.
        /// </summary>
        public string ValidateEmp { get; set; }
        [BindProperty]
        public long UserId { get; set; }
        /// <summary>
        /// Company switch read by GetPermission. CheckEmployeeAvaliblity sends rows to
        /// GetEmployeesDatasResticative when it is true, and to GetEmployeesDatas when it is false.
        /// The first resolves every master title to an id; the second resolves only location,
        /// status, marital status and reporting manager.
        /// </summary>
        [BindProperty]
        public bool Permission { get; set; }
        [BindProperty]
        public List<GetEmployeeList> Employeelist { get; set; }
        public class GetEmployeeList
        {
            public long EmployeeId { get; set; }
            public string code { get; set; }
            public string photo { get; set; }
            public string sign { get; set; }
        }
        /// <summary>
        /// The sheet being validated. Both walkers read their blank-row stop test from this
        /// property, not from their DataSet parameter, so it must refer to the same DataSet before
        /// a walker runs. It is set to null whenever validation, the code check or the import
        /// fails.
        /// </summary>
        [BindProperty]
        public DataSet ExcelData { get; set; }
        /// <summary>
        /// Number of rows the last walker accepted before it stopped at a blank row. It is compared
        /// with the sheet's row count after the loop to detect data that follows a blank row.
        /// </summary>
        int RecordNo;
        /// <summary>
        /// Summary text set after a successful import, such as "Total Record of Rows : 25   ,
        /// Total No Records Import : 25" for a 25-row sheet.
        /// </summary>
        [BindProperty]
        public string listrecord { get; set; }

        /// <summary>
        /// Connection options shared by every data-access property. It is assigned in the
        /// constructor and read afresh on each property access.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;
        private IWebHostEnvironment Environment;
        /// <summary>
        /// Context accessor passed to SecurityCommonFunctionsDB when SecurityService is read.
        /// </summary>
        IHttpContextAccessor context;

        /// <summary>
        /// Refreshes AllowEdit, AllowCreate and Permission. Permission comes from
        /// cCompany.tParameter, from the row whose Context is the user's store location id and
        /// whose ParameterId names the restricted-master-data import switch. isnull substitutes 0
        /// for a null value before Convert.ToBoolean reads the first cell.
        /// </summary>
        async Task GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Utilities.ImportEmployee, PermissionType.Update);
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Utilities.ImportEmployee, PermissionType.Create);

            // SET NOCOUNT ON and OFF bracket the single select, so the batch returns just its one
            // result set without row-count messages.
            string QueryStr = "SET NOCOUNT ON select isnull(ParameterValue,0) from cCompany.tParameter where Context=@rSourceId and ParameterId=@rItemKey SET NOCOUNT OFF";
            DataSet Getdr = await clConnObj.getDataSetAsync(QueryStr, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rItemKey", SqlDbType.VarChar,"sHrm.IsImportRestrictedMasterData"),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()) });
            // With no matching row, Permission keeps its current value: false on a fresh model, or
            // the posted value once binding has run. Only the first column of the first row is
            // read, so duplicate parameter rows are ignored beyond the first.
            if (Getdr.Tables[0].Rows.Count > 0)
            {
                Permission = Convert.ToBoolean(Getdr.Tables[0].Rows[0][0]);
            }
        }
        /// <summary>
        /// GET does no work of its own, because the constructor has already loaded the screen title
        /// and permissions.
        /// </summary>
        public void OnGet()
        {
        }
        /// <summary>
        /// Import handler that renders the page in place, so ExcelData, listrecord and TempData set
        /// during the request show on this response. The file name comes from session, the file is
        /// read and deleted, then come the row cap and column checks. After that the sheet goes to
        /// CheckEmployeeAvaliblity when _Id is 0 or 1, and to GetEmployeesDatas otherwise.
        /// </summary>
        public async Task<ActionResult> OnPostImport()
        {
            try
            {
                string filepath = string.Empty;
                ImportEmployees objmdl = new ImportEmployees();
                List<ImportEmployees> objEmp = new List<ImportEmployees>();
                //To get file path
                if (HttpContext.Session.GetString("FileName") != null)
                {
                    // The sheet path is WebRootPath/Content/<OrgId>/<session FileName>. The upload
                    // step must have saved the file there under the same organisation id and
                    // stored its name in the session key "FileName".
                    string file = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("FileName");
                    // A session name with no file behind it, for example after an earlier attempt
                    // already deleted the file, gives "Please upload file". A missing session key
                    // gives "Please import a file first".
                    if (System.IO.File.Exists(file))
                    {
                        if (file != null)
                        {
                            DataSet dtExcelData = new DataSet();
                            DataTable dt = new DataTable();
                            // ReadExcelDataSet returns the workbook as a DataSet. From here on
                            // only Tables[0] is used, so extra sheets are ignored and the first
                            // sheet must hold the data.
                            dtExcelData = ExportToExcelCommon.ReadExcelDataSet(file);
                            // The file is deleted as soon as it is read, before any validation, so
                            // every further attempt, successful or not, needs a fresh upload.
                            System.IO.File.Delete(file);
                            // Assigned before CheckEmployeeAvaliblity or GetEmployeesDatas can
                            // run, because those read their blank-row test from ExcelData.
                            ExcelData = dtExcelData;
                            filepath = string.Format(filepath, file);
                            // Row cap: a sheet with 300 data rows passes and one with 301 is
                            // refused. The early return keeps ExcelData set, so the refused sheet
                            // is still bound to the page.
                            if (dtExcelData.Tables[0].Rows.Count > 300)
                            {
                                TempData["ErrorMessage"] = "You can not import more than 300  data";
                                return Page();
                            }
                            else if (dtExcelData.Tables[0].Rows.Count > 0)
                            {
                                // Loads the non-obsolete import field definitions for the Employee
                                // functionality in DisplayOrder. ValidateImportFields compares
                                // them with the sheet's columns, and ValidateImportFile checks the
                                // sheet table itself.
                                string str = "select FieldDisplayName,DataFieldName,OrgId,IsMandatory,FunctionalityName,(sSystem.GetTranslation('fLibrary.tFunctionalityMaster','Title',FunctionalityId,@Lcid))as Functionality,IsObsolete,IsPHIField from sLibrary.tImportBulkField where FunctionalityName=@rFunctionalityName and IsObsolete =0 order by DisplayOrder ";
                                DataSet dss = await clConnObj.getDataSetAsync(str, CommandType.Text, new SqlParameter[]
                                                                    {
                                            clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "Employee")
                                                                    });
                                // The two results are concatenated, so ValidateEmp ends non-null
                                // even if either check returns null. The walkers' final != "" test
                                // depends on this.
                                ValidateEmp = ExportToExcelCommon.ValidateImportFields(dss, dtExcelData);
                                ValidateEmp = ValidateEmp + ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                                // Any column-level error stops here, before a single row is
                                // examined, and the page shows the text from TempData.
                                if (ValidateEmp != "")
                                {
                                    TempData["ErrorMessage"] = ValidateEmp;
                                    return Page();
                                }
                                else if (ValidateEmp == "")
                                {
                                    // Through this branch the handler returns Page whether the
                                    // code check, the walker or the import succeeds or fails.
                                    // Every outcome travels in TempData and ExcelData, which those
                                    // methods set.
                                    if (_Id == 1 || _Id == 0)
                                    {
                                        await CheckEmployeeAvaliblity(dtExcelData);
                                        return Page();
                                    }
                                }

                                if (ValidateEmp == "")
                                {

                                    // Reached only when _Id is neither 0 nor 1. Rows go straight
                                    // to GetEmployeesDatas, skipping the database code check,
                                    // whatever Permission holds.
                                    await GetEmployeesDatas(dtExcelData);
                                    return Page();
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = ValidateEmp;
                                }
                            }
                        }
                    }
                    else
                    {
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
                // Any exception, including one raised while reading the workbook, ends with a
                // generic message for the user. The exception itself goes only to the Serilog log.
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            // Also reached when the sheet has zero rows, which produces no message. ExcelData is
            // cleared so no partial sheet is bound back to the page.
            ExcelData = null;
            return Page();
        }


        /// <summary>
        /// Same pipeline as OnPostImport, with two differences: an empty sheet is reported
        /// explicitly, and error paths end in a redirect to Index. Because of the redirect,
        /// messages must survive in TempData. Only the paths that reach CheckEmployeeAvaliblity or
        /// the strict walker return Page.
        /// </summary>
        public async Task<ActionResult> OnPostImportResticated()
        {
            try
            {
                string filepath = string.Empty;
                ImportEmployees objmdl = new ImportEmployees();
                List<ImportEmployees> objEmp = new List<ImportEmployees>();
                //To get file path
                if (HttpContext.Session.GetString("FileName") != null)
                {
                    string file = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("FileName");
                    if (System.IO.File.Exists(file))
                    {
                        if (file != null)
                        {
                            DataSet dtExcelData = new DataSet();
                            DataTable dt = new DataTable();
                            dtExcelData = ExportToExcelCommon.ReadExcelDataSet(file);
                            // As in OnPostImport, the file is removed before validation, so a
                            // failed attempt needs a new upload.
                            System.IO.File.Delete(file);
                            filepath = string.Format(filepath, file);
                            // Zero rows yields "Sheet is empty" and a redirect, where OnPostImport
                            // gives no message for the same case.
                            if (dtExcelData.Tables[0].Rows.Count <= 0)
                            {
                                TempData["ErrorMessage"] = "Sheet is empty";
                            }
                            else if (dtExcelData.Tables[0].Rows.Count > 300)
                            {
                                // The cap is the same as in OnPostImport: 301 rows are refused and
                                // 300 pass.
                                TempData["ErrorMessage"] = "You can not import more than 300  data";
                            }
                            else if (dtExcelData.Tables[0].Rows.Count > 0)
                            {
                                string str = "select FieldDisplayName,DataFieldName,OrgId,IsMandatory,FunctionalityName,(sSystem.GetTranslation('fLibrary.tFunctionalityMaster','Title',FunctionalityId,@Lcid))as Functionality,IsObsolete,IsPHIField from sLibrary.tImportBulkField where FunctionalityName=@rFunctionalityName and IsObsolete =0 order by DisplayOrder ";
                                DataSet dss = await clConnObj.getDataSetAsync(str, CommandType.Text, new SqlParameter[]
                                                                    {
                                            clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "Employee")
                                                                    });

                                // The concatenation keeps ValidateEmp non-null, the same guarantee
                                // the walkers rely on in the other handler.
                                ValidateEmp = ExportToExcelCommon.ValidateImportFields(dss, dtExcelData);
                                ValidateEmp = ValidateEmp + ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                                if (ValidateEmp != "")
                                {
                                    TempData["ErrorMessage"] = ValidateEmp;
                                }
                                else if (ValidateEmp == "")
                                {
                                    // _Id 0, the default when not posted, or 1 goes through the
                                    // code check and the Permission branch; the result is rendered
                                    // with Page.
                                    if (_Id == 1 || _Id == 0)
                                    {
                                        await CheckEmployeeAvaliblity(dtExcelData);
                                        return Page();
                                    }
                                }

                                if (ValidateEmp == "")
                                {
                                    // ExcelData is assigned here, on the direct path only, because
                                    // the strict walker's blank-row test reads it. In the other
                                    // path CheckEmployeeAvaliblity assigns it instead.
                                    ExcelData = dtExcelData;
                                    // Reached when _Id is neither 0 nor 1. The strict walker runs
                                    // without the code check, whatever Permission holds.
                                    await GetEmployeesDatasResticative(dtExcelData);
                                    return Page();
                                }

                                TempData["ErrorMessage"] = ValidateEmp;
                            }
                        }
                    }
                    else
                    {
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
                // As in the other handler, the user sees a generic message while the exception
                // goes to the log.
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            // The redirect starts a new GET, so ExcelData and listrecord are lost. Only TempData
            // carries the outcome to the next request.
            return RedirectToPage("./Index");
        }

        /// <summary>
        /// Sends all non-blank employee codes to the database in one XML string and shows the
        /// procedure's message if it returns one. Otherwise it re-reads Permission and passes the
        /// sheet to the walker that Permission selects. The callers reach it only after the column
        /// checks left ValidateEmp empty.
        /// </summary>
        async Task CheckEmployeeAvaliblity(DataSet objDs)
        {
            // Stores the sheet where both walkers read their blank-row test.
            ExcelData = objDs;
            XMLConversion XMl = new XMLConversion();
            string UserID = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder EmpXML = new StringBuilder();
            string tablename = "ImportEmployee";
            EmpXML.Append("<Table>");
            // Builds one ImportEmployee element per non-blank code, with Id set to the zero-based
            // row index. Codes E1, blank and E3 give <Table><ImportEmployee Id = '0' Code = 'E1'
            // /><ImportEmployee Id = '2' Code = 'E3' /></Table>. The blank row is left out but its
            // index is still skipped.
            for (int i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
            {
                if (objDs.Tables[0].Rows[i]["Employee Code"].ToString() != "" && objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 0)
                {
                    EmpXML.Append("<" + tablename + " ");
                    EmpXML.Append("Id = '" + i + "' ");
                    EmpXML.Append("Code = '" + XMl.ReplaceXMLSymbols(objDs.Tables[0].Rows[i]["Employee Code"].ToString()) + "' ");
                    EmpXML.Append("/>");

                }

            }
            EmpXML.Append("</Table>");
            EmpXML.ToString();
            string ValidatedEmployeeAvaliblity = "";
            // The builder always holds at least <Table></Table>, so the procedure is called even
            // for a sheet without any codes.
            if (EmpXML.ToString() != "" && EmpXML.ToString() != null)
            {
                // The whole XML goes as one varchar parameter to
                // [sHrm].[pImportEmployeesValidate]. Any per-code problems come back as text, not
                // as rows to inspect.
                DataSet dtIS = await clConnObj.getDataSetAsync("[sHrm].[pImportEmployeesValidate]", System.Data.CommandType.StoredProcedure, new SqlParameter[]{clConnObj.GetSqlParam("@rXml",SqlDbType.VarChar,EmpXML.ToString())});

                if (dtIS.Tables[0].Rows.Count > 0)
                {

                    // Only the first cell of the first returned row is used. Its <br/> separators
                    // become newlines so the text matches ValidateEmp's format. A DBNull or empty
                    // cell becomes "" and counts as no problem.
                    ValidatedEmployeeAvaliblity = dtIS.Tables[0].Rows[0][0].ToString().Replace("<br/>", System.Environment.NewLine);
                }
            }
            // Re-reads Permission from the database just before the branch, which replaces a
            // posted value whenever the parameter row exists.
            await GetPermission();
            // Any message from the procedure blocks the import and clears ExcelData, and no row is
            // validated further.
            if (ValidatedEmployeeAvaliblity != "")
            {
                ExcelData = null;
                TempData["ErrorMessage"] = ValidatedEmployeeAvaliblity;
            }
            else if (Permission == true)
            {

                if (ValidateEmp == "")
                {
                    // The strict walker requires every master title on the row to resolve to an id
                    // in the organisation's master tables.
                    await GetEmployeesDatasResticative(ExcelData);
                }
                else
                {
                    TempData["ErrorMessage"] = ValidateEmp;
                    ExcelData = null;
                }
            }
            else
            {
                if (ValidateEmp == "")
                {
                    // The lighter walker checks presence and lengths and looks up only location,
                    // status, marital status and reporting manager.
                    await GetEmployeesDatas(ExcelData);
                }
                else
                {
                    TempData["ErrorMessage"] = ValidateEmp;
                    ExcelData = null;
                }
            }
        }
        /// <summary>
        /// Rewrites &amp;, &gt;, ", &lt; and ' into #amp;, #gt;, #quot;, #lt; and #39; before text
        /// goes into the import list; for example A&amp;B's becomes A#amp;B#39;s. Replacing &amp;
        /// first causes no double encoding, because the replacements begin with # rather than
        /// &amp;.
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        /// <summary>
        /// Turns &amp;-style entities back into characters before sheet text is compared with
        /// master titles. Only &amp;-prefixed forms are handled, so text produced by
        /// ReplaceSpecialChar passes through unchanged. The final step strips leftover amp;, so
        /// R&amp;amp;amp;D becomes R&amp;amp;D after the first replacement and then R&amp;D.
        /// </summary>
        public static string ReplaceReverseSpecialChar1(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            str = str.Replace("amp;", "");
            return str;
        }
        /// <summary>
        /// Lighter row walker. It checks required fields and lengths, reformats dates to
        /// yyyy-MM-dd, resolves location, status, marital status and reporting manager, and imports
        /// the whole list only if no row produced an error. A row error never stops the walk, so
        /// ValidateEmp ends up listing every problem in the sheet.
        /// </summary>
        async Task GetEmployeesDatas(DataSet objDs)
        {
            try
            {
                // Sent as the IsObsolete bit, so only non-obsolete employees and marital statuses
                // are loaded. The location query has no IsObsolete filter and returns all of the
                // organisation's locations.
                bool purge = false;
                DataSet ds = new DataSet();
                DataSet dr = new DataSet();
                ImportEmployees objImport = new ImportEmployees();
                List<ImportEmployees> objEmp = new List<ImportEmployees>();
                int NSWTableid = 1;
                int RecordNos = 0;

                // One batch returns three result sets, read by index below: Tables[0] holds
                // employee Id and Code for the reporting-manager lookup, Tables[1] location Id and
                // Title, and Tables[2] marital status Id and Title.
                string Query = " select Id,Code from sHrm.tEmployeeMaster where orgid=@rOrgId and IsObsolete=@rIsObsolete";
                Query = Query + " select Id,Title from sCommon.tLocationMaster where OrgId = @rOrgId ";
                Query = Query + " select Id,Title from sCommon.tMaritalStatusMaster where IsObsolete=@rIsObsolete";

                ds = await clConnObj.getDataSetAsync(Query, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, purge.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    }); ;

                // The sheet table must not already contain these column names, because
                // DataColumnCollection.Add throws DuplicateNameException on a duplicate name.
                // Running a walker twice on the same DataSet would fail here and land in the catch
                // at the end.
                objDs.Tables[0].Columns.Add("GradeId", typeof(long));
                objDs.Tables[0].Columns.Add("EMployeeGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("EmployeeTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("EmpSubTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("CompanyId", typeof(long));
                objDs.Tables[0].Columns.Add("DepartmentId", typeof(long));
                objDs.Tables[0].Columns.Add("DesignationId", typeof(long));
                objDs.Tables[0].Columns.Add("TargetGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("EmpGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("LocationID", typeof(long));
                objDs.Tables[0].Columns.Add("ProcessTypeId", typeof(long));
                // Declared outside the loop and reassigned only when Status is non-blank. A row
                // with a blank Status is therefore judged by the previous row's lookup result, and
                // on the first row flag is "", which adds Status Not Found.
                string flag = "";
                for (int i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
                {
                    // The walk stops at the first row whose code, first, middle and last names and
                    // birth date are all blank after trimming, and later rows are never read. The
                    // test reads ExcelData, which must be the same DataSet as objDs.
                    if ((String.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim()) && String.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["FirstName"].ToString().Trim()) && String.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["MiddleName"].ToString().Trim()) && String.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["LastName"].ToString().Trim()) && String.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["DateOfBirth"].ToString().Trim())))
                    {
                        break;
                    }
                    NSWTableid = NSWTableid + 1;
                    // RecordNos counts rows that passed the blank-row test, and RecordNo receives
                    // its value at the end of each row for the check after the loop.
                    RecordNos = RecordNos + 1;
                    // A new ImportEmployees object for each row. After the loop, objImport still
                    // refers to the last row's object, which is where Validate is written on
                    // failure.
                    objImport = new ImportEmployees();
                    objImport.OrgId = SecuritySession.UserProfile.OrgId;
                    objImport.CreatedUserId = SecuritySession.UserProfile.UserId;
                    // Every accepted row gets 0 in all eleven added id columns. This walker never
                    // fills them from lookups; only the strict walker writes real ids.
                    objDs.Tables[0].Rows[i]["GradeId"] = 0;
                    objDs.Tables[0].Rows[i]["EMployeeGroupId"] = 0;
                    objDs.Tables[0].Rows[i]["EmployeeTypeId"] = 0;
                    objDs.Tables[0].Rows[i]["EmpSubTypeId"] = 0;
                    objDs.Tables[0].Rows[i]["CompanyId"] = 0;
                    objDs.Tables[0].Rows[i]["DepartmentId"] = 0;
                    objDs.Tables[0].Rows[i]["DesignationId"] = 0;
                    objDs.Tables[0].Rows[i]["TargetGroupId"] = 0;
                    objDs.Tables[0].Rows[i]["EmpGroupId"] = 0;
                    objDs.Tables[0].Rows[i]["LocationID"] = 0;
                    objDs.Tables[0].Rows[i]["ProcessTypeId"] = 0;
                    // The employee code is required and may have at most 40 characters: 40 passes,
                    // while 41 adds an error and leaves EmpCode unset. Every error below follows
                    // the same pattern, setting ValidateEmp when it is empty and otherwise
                    // appending a newline and the message.
                    if (objDs.Tables[0].Rows[i]["Employee Code"].ToString() != "" && objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 0)
                    {
                        if (objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 40)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " You cannot Enter Employee code More than 40 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " You cannot Enter Employee code More than 40 character.";
                            }
                        }
                        else
                        {
                            objImport.EmpCode = objDs.Tables[0].Rows[i]["Employee Code"].ToString();
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Employee code Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Employee code Cannot be blank.";
                    }
                    // The first name is required, may have up to 200 characters and is stored as
                    // typed, without ReplaceSpecialChar.
                    if (objDs.Tables[0].Rows[i]["FirstName"].ToString() != "" && objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 0)
                    {
                        if (objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 200)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " You cannot Enter First Name More than 200 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " You cannot Enter First Name More than 200 character.";
                            }
                        }
                        else
                        {
                            objImport.FirstName = objDs.Tables[0].Rows[i]["FirstName"].ToString();
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " First Name Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + "  First Name Cannot be blank.";
                    }
                    // The middle name is optional. When present it is stored through
                    // ReplaceSpecialChar; when blank it is stored as null.
                    if (objDs.Tables[0].Rows[i]["MiddleName"].ToString() != "" && objDs.Tables[0].Rows[i]["MiddleName"].ToString().Length > 0)
                    {
                        objImport.MiddleName = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["MiddleName"].ToString());
                    }
                    else
                    {
                        objImport.MiddleName = null;
                    }
                    // The last name is optional and limited to 200 characters. A blank one is
                    // stored as a single space, not as null or empty.
                    if (objDs.Tables[0].Rows[i]["LastName"].ToString() != "" && objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 0)
                    {
                        if (objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 200)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " You cannot Enter Last Name More than 200 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " You cannot Enter Last Name More than 200 character.";
                            }
                        }
                        else
                        {
                            objImport.LastName = objDs.Tables[0].Rows[i]["LastName"].ToString();
                        }
                    }
                    else
                    {
                        objImport.LastName = " ";
                    }
                    string LocationTitle;
                    DataRow[] foundRowsLoc;
                    string Isterminate;
                    try
                    {
                        // The birth date is required and must match dd/MM/yyyy exactly under the
                        // invariant culture. It is stored reformatted as yyyy-MM-dd, so
                        // day-month-year text becomes year-month-day.
                        if (objDs.Tables[0].Rows[i]["DateOfBirth"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfBirth"].ToString().Length > 0)
                        {
                            System.DateTime date;
                            bool isValidDate = System.DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfBirth"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
                            if (isValidDate == true)
                            {
                                objImport.DateOfBirth = date.ToString("yyyy-MM-dd");
                            }
                            else if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Birth is not in correct format.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " Date Of Birth is not in correct format.";
                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Birth  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Date Of Birth Cannot be blank.";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Birth Cannot be Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Date Of Birth Cannot be Proper.";
                        }
                    }
                    try
                    {
                        // The joining date is required, follows the same dd/MM/yyyy rule and is
                        // stored in the same yyyy-MM-dd form as the birth date.
                        if (objDs.Tables[0].Rows[i]["DateOfJoining"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfJoining"].ToString().Length > 0)
                        {
                            System.DateTime date;
                            bool isValidDate = System.DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfJoining"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
                            if (isValidDate == true)
                            {
                                objImport.DateOfJoining = date.ToString("yyyy-MM-dd");
                            }
                            else if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Joining is not in correct format.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " Date Of Joining is not in correct format.";
                            }

                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Joining  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Date Of Joining Cannot be blank.";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Joining  is not Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Date Of Joining is not Proper.";
                        }
                    }

                    // Gender and the type group, type and sub type fields below are only checked
                    // for presence in this walker, and their text is passed on unresolved.
                    if (objDs.Tables[0].Rows[i]["Gender"].ToString() != "" && objDs.Tables[0].Rows[i]["Gender"].ToString().Length > 0)
                    {
                        objImport.Gender = objDs.Tables[0].Rows[i]["Gender"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Gender  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Gender Cannot be blank.";
                    }

                    if (objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Length > 0)
                    {
                        objImport.EmpTypeGroup = objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Employee Type Group  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Employee Type Group Cannot be blank.";
                    }
                    if (objDs.Tables[0].Rows[i]["EmpType"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpType"].ToString().Length > 0)
                    {
                        objImport.EmpType = objDs.Tables[0].Rows[i]["EmpType"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Employee Type  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Employee Type Cannot be blank.";
                    }
                    if (objDs.Tables[0].Rows[i]["EmpSubType"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Length > 0)
                    {
                        objImport.EmpSubType = objDs.Tables[0].Rows[i]["EmpSubType"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Employee Sub Type  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Employee Sub Type Cannot be blank.";
                    }

                    // Location is required, and the lookup that follows must also match a title in
                    // Tables[1].
                    if (objDs.Tables[0].Rows[i]["Location"].ToString() != "" && objDs.Tables[0].Rows[i]["Location"].ToString().Length > 0)
                    {
                        objImport.Location = objDs.Tables[0].Rows[i]["Location"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Location  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Location Cannot be blank.";
                    }
                    LocationTitle = "";
                    // The location text has &-entities reversed and apostrophes doubled for the
                    // Select filter. DataTable.Select compares strings without regard to case
                    // unless the table's CaseSensitive is set, so head office finds Head Office.
                    foundRowsLoc = ds.Tables[1].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Replace("'", "''")) + "'");
                    try
                    {
                        LocationTitle = ds.Tables[1].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Replace("'", "''")) + "'")[0].ItemArray[1].ToString();
                    }
                    catch
                    {
                        LocationTitle = "";
                    }
                    // The found title and the sheet text are compared upper-cased. On a match, the
                    // Id column of the first found row becomes LocationId; otherwise the message
                    // quotes the Location text from the sheet.
                    if (LocationTitle.ToUpper() == ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString()).ToUpper())
                    {
                        objImport.LocationId = int.Parse(foundRowsLoc[0].ItemArray[0].ToString());
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " " + objDs.Tables[0].Rows[i]["Location"].ToString() + " Location  Cannot be Found.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " " + objDs.Tables[0].Rows[i]["Location"].ToString() + " Location  Cannot be Found.";
                    }
                    // Company and legal entity are optional here and stored through
                    // ReplaceSpecialChar, without any lookup.
                    objImport.Company = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Company"].ToString());
                    objImport.LegalEntity = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["LegalEntity"].ToString());
                    // The department is required. Braces are rewritten, { as #40; and } as #41;,
                    // and the text is passed on unresolved.
                    if (objDs.Tables[0].Rows[i]["Department"].ToString() != "" && objDs.Tables[0].Rows[i]["Department"].ToString().Length > 0)
                    {
                        objImport.Department = objDs.Tables[0].Rows[i]["Department"].ToString().Replace("{", "#40;").Replace("}", "#41;");
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Department  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Department Cannot be blank.";
                    }
                    // Grade, target group, process type and employee group below are required but
                    // only checked for presence in this walker.
                    if (objDs.Tables[0].Rows[i]["Grade"].ToString() != "" && objDs.Tables[0].Rows[i]["Grade"].ToString().Length > 0)
                    {
                        objImport.Grade = objDs.Tables[0].Rows[i]["Grade"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Grade  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Grade Cannot be blank.";
                    }
                    // The designation is required and stored with apostrophes doubled, so Ops'Lead
                    // is sent as Ops''Lead.
                    if (objDs.Tables[0].Rows[i]["Designation"].ToString() != "" && objDs.Tables[0].Rows[i]["Designation"].ToString().Length > 0)
                    {
                        objImport.Designation = objDs.Tables[0].Rows[i]["Designation"].ToString().Replace("'", "''");
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Designation  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Designation Cannot be blank.";
                    }
                    if (objDs.Tables[0].Rows[i]["TargetGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Length > 0)
                    {
                        objImport.TargetGroup = objDs.Tables[0].Rows[i]["TargetGroup"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Target Group  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Target Group Cannot be blank.";
                    }
                    if (objDs.Tables[0].Rows[i]["ProcessType"].ToString() != "" && objDs.Tables[0].Rows[i]["ProcessType"].ToString().Length > 0)
                    {
                        objImport.ProcessType = objDs.Tables[0].Rows[i]["ProcessType"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Process Type  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Process Type Cannot be blank.";
                    }
                    if (objDs.Tables[0].Rows[i]["EmpGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Length > 0)
                    {
                        objImport.EmpGroup = objDs.Tables[0].Rows[i]["EmpGroup"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Employee Group  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Employee Group Cannot be blank.";
                    }
                    // EmpGroupCode, phone numbers and email are copied as typed with no checks.
                    // BloodGroup becomes "" when blank.
                    objImport.EmpGroupCode = objDs.Tables[0].Rows[i]["EmpGroupCode"].ToString();
                    if (objDs.Tables[0].Rows[i]["BloodGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["BloodGroup"].ToString().Length > 0)
                    {
                        objImport.BloodGroup = objDs.Tables[0].Rows[i]["BloodGroup"].ToString() ;
                    }
                    else
                    {
                        objImport.BloodGroup = "";
                    }
                    // Address lines, city, state and country go through ReplaceSpecialChar. The
                    // extension is read from the sheet column spelled Extention, so a template
                    // header must use that spelling.
                    objImport.Address1 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address1"].ToString());
                    objImport.Address2 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address2"].ToString());
                    objImport.Address3 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address3"].ToString());
                    objImport.City = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["City"].ToString());
                    objImport.State = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["State"].ToString());
                    objImport.Country = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Country"].ToString());
                    objImport.MobileNo = objDs.Tables[0].Rows[i]["MobileNo"].ToString();
                    objImport.Email = objDs.Tables[0].Rows[i]["Email"].ToString();
                    objImport.CompanyPhone = objDs.Tables[0].Rows[i]["CompanyPhone"].ToString();
                    objImport.Extension = objDs.Tables[0].Rows[i]["Extention"].ToString();
                    #region check status
                    // A non-blank Status costs one database query per row, with @rstatustypeid
                    // fixed at 4 and the sheet text as the title parameter.
                    if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0)
                    {
                        int Convert1 = 4;
                        String DepQry = mr.DataListItem.ListItemMasterGetData_for_CommonFunction;
                        DataSet DepDS1 = await clConnObj.getDataSetAsync(DepQry, CommandType.Text, new SqlParameter[] {
                                clConnObj.GetSqlParam("@rstatustypeid", SqlDbType.Int,Convert1.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,objDs.Tables[0].Rows[i]["Status"].ToString())});
                        dr = DepDS1;
                        if (dr.Tables[0] != null)
                        {
                            dr.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "''") + "'");
                        }
                        else
                        {
                            flag = "";
                        }
                        try
                        {
                            // The returned rows are filtered again by exact title, and the first
                            // column of the first match becomes flag. No match throws
                            // IndexOutOfRangeException, which is caught so that flag ends empty.
                            flag = dr.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                        }
                        catch
                        {
                            flag = "";
                        }

                    }
                    // A flag of "" or "0" adds Status Not Found. A blank Status can therefore
                    // collect both this message and the blank-status message below.
                    if (flag == "0" || flag == "")
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Status Not Found.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Status Not Found.";
                        }
                    }
                    if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0)
                    {
                        objImport.Status = objDs.Tables[0].Rows[i]["Status"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Status  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Status Cannot be blank.";
                    }
                    #endregion
                    // A status equal to LEFT, ignoring case, makes the leaving date required. Any
                    // other status, or none, accepts a blank leaving date and stores "". A leaving
                    // date that is present must be dd/MM/yyyy in every case and is stored as
                    // yyyy-MM-dd.
                    Isterminate = "LEFT";
                    if (objImport.Status != null)
                    {
                        if (Isterminate.ToUpper() == objImport.Status.ToUpper())
                        {
                            try
                            {
                                if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString().Length > 0)
                                {
                                    System.DateTime date;
                                    bool isValidDate = System.DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
                                    if (isValidDate == true)
                                    {
                                        objImport.DateOfLeaving = date.ToString("yyyy-MM-dd");
                                    }
                                    else if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving is not in correct format.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not in correct format.";
                                    }
                                }
                                else if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving  Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving Cannot be blank.";
                                }
                            }
                            catch
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving  is not Proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not Proper.";
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                                {
                                    System.DateTime date;
                                    bool isValidDate = System.DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
                                    if (isValidDate == true)
                                    {
                                        objImport.DateOfLeaving = date.ToString("yyyy-MM-dd");
                                    }
                                    else if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving is not in correct format.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not in correct format.";
                                    }
                                }
                                else
                                {
                                    objImport.DateOfLeaving = "";
                                }
                            }
                            catch
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving  is not Proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not Proper.";
                                }
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                            {
                                System.DateTime date;
                                bool isValidDate = System.DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
                                if (isValidDate == true)
                                {
                                    objImport.DateOfLeaving = date.ToString("yyyy-MM-dd");
                                }
                                else if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving is not in correct format.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not in correct format.";
                                }
                            }
                            else
                            {
                                objImport.DateOfLeaving = "";
                            }
                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving  is not Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not Proper.";
                            }
                        }
                    }
                    try
                    {
                        // ContractValidUpto is set to an empty string for every row, whatever the
                        // sheet holds.
                        objImport.ContractValidUpto = "";
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + "Date Contract Valid Upto is not Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Date Contract Valid Upto  is not Proper.";
                        }
                    }
                    // Marital status is optional and stored as 0 when blank. When given, it must
                    // match a title in Tables[2] after both sides are upper-cased, and the
                    // matching Id becomes MaritalStatusId.
                    if (objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() != "")
                    {
                        string st = "";
                        ds.Tables[2].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Trim().Replace("'", "''") + "'");
                        try
                        {
                            st = ds.Tables[2].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            st = "";
                        }
                        if (st.ToUpper() == objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().ToUpper())
                        {
                            objImport.MaritalStatusId = Convert.ToInt32(ds.Tables[2].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + "'")[0].ItemArray[0].ToString());
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " " + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + " Marital Status  Cannot be Found.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " " + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + " Marital Status Cannot be Found.";
                        }
                    }
                    else
                    {
                        objImport.MaritalStatusId = 0;
                    }
                    // The reporting manager code is optional and stored as 0 when blank. It is
                    // matched against employees loaded before the loop, so a manager added by an
                    // earlier row of this same sheet is reported as not found.
                    if (objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() != "")
                    {
                        string stt = "";
                        ds.Tables[0].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'");
                        try
                        {
                            stt = ds.Tables[0].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            stt = "";
                        }
                        if (stt.ToUpper() == objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().ToUpper())
                        {
                            objImport.ReportingManagerId = Convert.ToInt64(ds.Tables[0].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() + "'")[0].ItemArray[0].ToString());
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " " + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() + " Reporting Manager Code Cannot be Found.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " " + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() + " Reporting Manager Code Cannot be Found.";
                        }
                    }
                    else
                    {
                        objImport.ReportingManagerId = 0;
                    }
                    // The leaving reason is stored through ReplaceSpecialChar, and Contractor is
                    // always empty.
                    objImport.Reason = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["ReasonOfLeaving"].ToString());
                    objImport.Contractor = "";

                    try
                    {
                        // Apostrophes are removed before parsing, so '123 gives 123. A blank value
                        // gives 0, and text long.Parse cannot read throws and is caught to give 0.
                        objImport.ImportReferenceId = objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString().Replace("'", "") != "" ? long.Parse(objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString().Replace("'", "")) : 0;
                    }
                    catch
                    {
                        objImport.ImportReferenceId = 0;
                    }
                    // Rows with errors are still added to the list. The list is sent only when
                    // ValidateEmp is empty after the walk.
                    objEmp.Add(objImport);
                    RecordNo = RecordNos;
                }
                // An empty list, which happens when the very first row is blank, ends the method
                // with no message and no import.
                if (objEmp.Count > 0)
                {
                    // Any row error blocks the entire import, so nothing is saved in part. The
                    // text goes to TempData and to Validate on the last row's object.
                    if (ValidateEmp != "")
                    {
                        ExcelData = null;
                        objImport.Validate = ValidateEmp;
                        TempData["ErrorMessage"] = ValidateEmp;
                    }
                    else
                    {
                        // Fewer accepted rows than sheet rows means the walk stopped at a blank
                        // row. For example, 10 rows with index 4 blank give RecordNo 4 and the
                        // message Line No 6 canot be blank. Trailing blank rows in the sheet
                        // trigger it as well.
                        if (objDs.Tables[0].Rows.Count != RecordNo)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + ((RecordNo) + 2) + " canot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + ((RecordNo) + 2) + " canot be blank.";
                            }
                        }
                        if (ValidateEmp == "")
                        {
                            // The whole list is sent in one call to ImportService's add method,
                            // and its return value is not read here.
                            ImportService.ImportEmployeesAddElvibex(objEmp);
                            // Both branches build the same summary from the sheet row count and
                            // RecordNo, such as 25 and 25, and differ only in spacing.
                            if (Convert.ToInt32(objDs.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                            {
                                listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count + "   ,  Total No Records Import : " + RecordNo;
                            }
                            else
                            {
                                listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count + "  ,  Total No Records Import : " + RecordNo;
                            }
                            // An audit entry is written only for a non-zero user id, using the
                            // session's organisation, user and session ids with fixed activity
                            // arguments.
                            if (SecuritySession.UserProfile.UserId != 0)
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9001, "Import", 0, "", 3, 2023, false, false, null);
                            }
                            TempData["Message"] = "Imported successfully";
                        }
                        else
                        {
                            ExcelData = null;
                            objImport.Validate = ValidateEmp;
                            TempData["ErrorMessage"] = ValidateEmp;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the walk or the import clears ExcelData. It shows the
                // exception message to the user and also logs it.
                ExcelData = null;
                TempData["ErrorMessage"] = "Error on Import Employee Error is : " + ex.Message;
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Strict row walker, reached when Permission is true or when _Id sends the sheet here
        /// directly. Besides the presence checks, it resolves each master title to an id and writes
        /// that id into the added sheet columns, and it keeps birth and joining dates as typed.
        /// Leaving dates later than today are refused when Status is LEFT or blank.
        /// </summary>
        async Task GetEmployeesDatasResticative(DataSet objDs)

        {
            try
            {
                bool purge = false;
                DataSet ds = new DataSet();
                DataSet dr = new DataSet();
                ImportEmployees objImport = new ImportEmployees();
                List<ImportEmployees> objEmp = new List<ImportEmployees>();
                int NSWTableid = 1;
                int RecordNos = 0;
                // The lookups read these result sets by position, one per SELECT in the order they
                // are appended, with each appended fragment counted as one. Adding, removing or
                // reordering a part here, or a fragment that returns other than one result set,
                // shifts every later index used below.
                string Query = "select Id,Title from sCommon.tLocationMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                Query = Query + " select Id,Title from sHrm.tEmployeeGroupMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                Query = Query + mr.GET_EmployeeTypeGroup_MASTER_ByOrgId;
                Query = Query + " select Id,Title from sHrm.tEmployeeTypeMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                Query = Query + " select Id,Title from sHrm.tEmployeeSubTypeMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                Query = Query + " select Id,Title from sHrm.tEmployeeCompanyMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                Query = Query + mr.GET_DepartmentType_MASTER_ByOrgId;
                Query = Query + mr.GET_Department_MASTER_ByOrgId;
                Query = Query + " select Id,Title from sHrm.tTargetGroupMaster  where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                Query = Query + " select Id,Title from sHrm.tGradeMaster  where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                Query = Query + " select Id,Title from sCommon.tProcessTypeMaster  where IsObsolete=@rIsObsolete";
                Query = Query + " select Id,Title from sCommon.tMaritalStatusMaster where IsObsolete=@rIsObsolete";
                Query = Query + " select Id,Code from sHrm.tEmployeeMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                Query = Query + mr.getLegalEntityDetails;

                // The index map used below is: [0] location, [1] employee group, [2] type group,
                // [3] type, [4] sub type, [5] company, [6] department, [7] designation, [8] target
                // group, [9] grade, [10] process type, [11] marital status, [12] employee codes
                // and [13] legal entity.
                ds = await clConnObj.getDataSetAsync(Query, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, purge.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    }); ;

                // Twelve id columns are added, with LegalEntityId typed as int. Unlike in the
                // lighter walker they are not zeroed, so a column stays DBNull when its lookup
                // fails. Matched ids are assigned as strings and converted to the column type on
                // assignment.
                objDs.Tables[0].Columns.Add("GradeId", typeof(long));
                objDs.Tables[0].Columns.Add("EMployeeGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("EmployeeTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("EmpSubTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("CompanyId", typeof(long));
                objDs.Tables[0].Columns.Add("DepartmentId", typeof(long));
                objDs.Tables[0].Columns.Add("DesignationId", typeof(long));
                objDs.Tables[0].Columns.Add("TargetGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("EmpGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("LocationID", typeof(long));
                objDs.Tables[0].Columns.Add("ProcessTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("LegalEntityId", typeof(int));
                string flag = "";
                for (int i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
                {
                    // The same blank-row stop as in the lighter walker, also read from ExcelData
                    // rather than objDs.
                    if ((String.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim()) && String.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["FirstName"].ToString().Trim()) && String.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["MiddleName"].ToString().Trim()) && String.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["LastName"].ToString().Trim()) && String.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["DateOfBirth"].ToString().Trim())))
                    {
                        break;
                    }
                    NSWTableid = NSWTableid + 1;
                    RecordNos = RecordNos + 1;
                    objImport = new ImportEmployees();
                    objImport.OrgId = SecuritySession.UserProfile.OrgId;
                    objImport.CreatedUserId = SecuritySession.UserProfile.UserId;
                    // Code and name rules match the lighter walker: a required code of at most 40
                    // characters, a required first name of at most 200, an optional middle name
                    // and a last name that becomes a space when blank.
                    if (objDs.Tables[0].Rows[i]["Employee Code"].ToString() != "" && objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 0)
                    {
                        if (objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 40)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " You cannot Enter Employee code More than 40 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " You cannot Enter Employee code More than 40 character.";
                            }
                        }
                        else
                        {
                            objImport.EmpCode = objDs.Tables[0].Rows[i]["Employee Code"].ToString();
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Employee code Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Employee code Cannot be blank.";
                    }
                    if (objDs.Tables[0].Rows[i]["FirstName"].ToString() != "" && objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 0)
                    {
                        if (objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 200)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " You cannot Enter First Name More than 200 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " You cannot Enter First Name More than 200 character.";
                            }
                        }
                        else
                        {
                            objImport.FirstName = objDs.Tables[0].Rows[i]["FirstName"].ToString();
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " First Name Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + "  First Name Cannot be blank.";
                    }
                    if (objDs.Tables[0].Rows[i]["MiddleName"].ToString() != "" && objDs.Tables[0].Rows[i]["MiddleName"].ToString().Length > 0)
                    {
                        objImport.MiddleName = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["MiddleName"].ToString());
                    }
                    else
                    {
                        objImport.MiddleName = null;
                    }
                    if (objDs.Tables[0].Rows[i]["LastName"].ToString() != "" && objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 0)
                    {
                        if (objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 200)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " You cannot Enter Last Name More than 200 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " You cannot Enter Last Name More than 200 character.";
                            }
                        }
                        else
                        {
                            objImport.LastName = objDs.Tables[0].Rows[i]["LastName"].ToString();
                        }
                    }
                    else
                    {
                        objImport.LastName = " ";
                    }
                    System.DateTime datess;
                    bool isValidDateflag;
                    try
                    {
                        // Dates are validated as dd/MM/yyyy but stored exactly as typed, not
                        // reformatted to yyyy-MM-dd as GetEmployeesDatas does.
                        if (objDs.Tables[0].Rows[i]["DateOfBirth"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfBirth"].ToString().Length > 0)
                        {

                            isValidDateflag = System.DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfBirth"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out datess);
                            if (isValidDateflag == true)
                            {
                                objImport.DateOfBirth = objDs.Tables[0].Rows[i]["DateOfBirth"].ToString();
                            }
                            else if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Birth is not in correct format.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " Date Of Birth is not in correct format.";
                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Birth  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Date Of Birth Cannot be blank.";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Birth Cannot be Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Date Of Birth Cannot be Proper.";
                        }
                    }
                    try
                    {
                        if (objDs.Tables[0].Rows[i]["DateOfJoining"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfJoining"].ToString().Length > 0)
                        {
                            isValidDateflag = System.DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfJoining"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out datess);
                            if (isValidDateflag == true)
                            {
                                objImport.DateOfJoining = objDs.Tables[0].Rows[i]["DateOfJoining"].ToString();
                            }
                            else if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Joining is not in correct format.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " Date Of Joining is not in correct format.";
                            }

                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Joining  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Date Of Joining Cannot be blank.";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Joining  is not Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Date Of Joining is not Proper.";
                        }
                    }
                    if (objDs.Tables[0].Rows[i]["Gender"].ToString() != "" && objDs.Tables[0].Rows[i]["Gender"].ToString().Length > 0)
                    {

                        objImport.Gender = objDs.Tables[0].Rows[i]["Gender"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Gender  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Gender Cannot be blank.";
                    }
                    DataRow[] foundRowsEmpTypeGroup;
                    // Each master below follows the same lookup pattern. The text is trimmed,
                    // entities reversed and apostrophes doubled, then Select on Title runs against
                    // the indexed table. A found row is compared upper-cased, and a match writes
                    // its Id into the sheet's id column and the typed text onto objImport. No row,
                    // or a differing title, adds a not-found message.
                    if (objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Length > 0)
                    {
                        foundRowsEmpTypeGroup = ds.Tables[2].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsEmpTypeGroup.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsEmpTypeGroup[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Employee Type Group Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + " Employee Type Group Cannot be found.";
                                }
                            }
                            else
                            {
                                // The employee type group id goes into the EMployeeGroupId column,
                                // while the employee group below uses EmpGroupId.
                                objDs.Tables[0].Rows[i]["EMployeeGroupId"] = foundRowsEmpTypeGroup[0].ItemArray[0].ToString();
                                objImport.EmpTypeGroup = objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString();
                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Employee Type Group Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + " Employee Type Group Cannot be found.";
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Employee Type Group  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Employee Type Group Cannot be blank.";
                    }
                    DataRow[] foundRowsEmpType;
                    if (objDs.Tables[0].Rows[i]["EmpType"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpType"].ToString().Length > 0)
                    {
                        // Employee type is checked against Tables[3], and a match fills
                        // EmployeeTypeId.
                        foundRowsEmpType = ds.Tables[3].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpType"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsEmpType.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpType"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsEmpType[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Employee Type Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + " Employee Type Cannot be found.";
                                }
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["EmployeeTypeId"] = foundRowsEmpType[0].ItemArray[0].ToString();
                                objImport.EmpType = objDs.Tables[0].Rows[i]["EmpType"].ToString();
                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Employee Type Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + " Employee Type Cannot be found.";
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Employee Type  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Employee Type Cannot be blank.";
                    }
                    DataRow[] foundRowsEmpSubType;
                    if (objDs.Tables[0].Rows[i]["EmpSubType"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Length > 0)
                    {
                        // Employee sub type is checked against Tables[4], and a match fills
                        // EmpSubTypeId.
                        foundRowsEmpSubType = ds.Tables[4].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsEmpSubType.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsEmpSubType[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Employee Sub Type Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + " Employee Sub Type Cannot be found.";
                                }
                            }
                            else
                            {
                                objImport.EmpSubType = objDs.Tables[0].Rows[i]["EmpSubType"].ToString();
                                objDs.Tables[0].Rows[i]["EmpSubTypeId"] = foundRowsEmpSubType[0].ItemArray[0].ToString();
                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Employee Sub Type Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + " Employee Sub Type Cannot be found.";
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Employee Sub Type  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Employee Sub Type Cannot be blank.";
                    }

                    DataRow[] foundRowsLoc;
                    if (objDs.Tables[0].Rows[i]["Location"].ToString() != "" && objDs.Tables[0].Rows[i]["Location"].ToString().Length > 0)
                    {
                        // Location is checked against Tables[0]. On a match the Id fills
                        // LocationID in the sheet and is also parsed as an int into
                        // objImport.LocationId.
                        foundRowsLoc = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("'", "''")) + "'");
                        if (foundRowsLoc.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsLoc[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Locaion Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + " Location  Cannot be found.";
                                }
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["LocationID"] = foundRowsLoc[0].ItemArray[0].ToString();
                                objImport.Location = objDs.Tables[0].Rows[i]["Location"].ToString();
                                objImport.LocationId = int.Parse(foundRowsLoc[0].ItemArray[0].ToString());

                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Location  Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + " Location  Cannot be found.";
                        }

                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Location  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Location Cannot be blank.";
                    }
                    DataRow[] foundRowsCompany;
                    // Company is optional here. A blank value is stored through
                    // ReplaceSpecialChar, and a non-blank one must be found in Tables[5], whose Id
                    // fills CompanyId.
                    if (objDs.Tables[0].Rows[i]["Company"].ToString() != "" && objDs.Tables[0].Rows[i]["Company"].ToString().Length > 0)
                    {
                        foundRowsCompany = ds.Tables[5].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Company"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsCompany.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Company"].ToString()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsCompany[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Company Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + " Company  Cannot be found.";
                                }
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["CompanyId"] = foundRowsCompany[0].ItemArray[0].ToString();
                                objImport.Company = objDs.Tables[0].Rows[i]["Company"].ToString();
                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Company  Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + " Company  Cannot be found.";
                        }
                    }
                    else
                    {
                        objImport.Company = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Company"].ToString());
                    }
                    DataRow[] foundRowsDepartment;
                    if (objDs.Tables[0].Rows[i]["Department"].ToString() != "" && objDs.Tables[0].Rows[i]["Department"].ToString().Length > 0)
                    {
                        // Department is checked against Tables[6] and fills DepartmentId. The text
                        // is stored as typed, without the brace rewriting of the lighter walker.
                        foundRowsDepartment = ds.Tables[6].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Department"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsDepartment.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Department"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsDepartment[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Department Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + " Department  Cannot be found.";
                                }
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["DepartmentId"] = foundRowsDepartment[0].ItemArray[0].ToString();
                                objImport.Department = objDs.Tables[0].Rows[i]["Department"].ToString();
                            }

                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Department  Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + " Department  Cannot be found.";
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Department  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Department Cannot be blank.";
                    }
                    DataRow[] foundRowsGrade;
                    if (objDs.Tables[0].Rows[i]["Grade"].ToString() != "" && objDs.Tables[0].Rows[i]["Grade"].ToString().Length > 0)
                    {
                        // Grade is checked against Tables[9] and fills GradeId.
                        foundRowsGrade = ds.Tables[9].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Grade"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsGrade.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Grade"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsGrade[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Grade Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + " Grade Cannot be found.";
                                }
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["GradeId"] = foundRowsGrade[0].ItemArray[0].ToString();
                                objImport.Grade = objDs.Tables[0].Rows[i]["Grade"].ToString();

                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Grade Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + " Grade Cannot be found.";
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Grade  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Grade Cannot be blank.";
                    }
                    DataRow[] foundRowsDesignation;
                    if (objDs.Tables[0].Rows[i]["Designation"].ToString() != "" && objDs.Tables[0].Rows[i]["Designation"].ToString().Length > 0)
                    {
                        // Designation is checked against Tables[7] and fills DesignationId. The
                        // text is stored without the apostrophe doubling the lighter walker
                        // applies.
                        foundRowsDesignation = ds.Tables[7].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Designation"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsDesignation.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Designation"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsDesignation[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Designation Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + " Designation Cannot be found.";
                                }
                            }
                            else
                            {
                                objImport.Designation = objDs.Tables[0].Rows[i]["Designation"].ToString();
                                objDs.Tables[0].Rows[i]["DesignationId"] = foundRowsDesignation[0].ItemArray[0].ToString();

                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Designation Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + " Designation Cannot be found.";
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Designation  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Designation Cannot be blank.";
                    }
                    DataRow[] foundRowsTargetGroup;
                    if (objDs.Tables[0].Rows[i]["TargetGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Length > 0)
                    {
                        // Target group is checked against Tables[8] and fills TargetGroupId.
                        foundRowsTargetGroup = ds.Tables[8].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsTargetGroup.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsTargetGroup[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Target Group Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + " Target Group Cannot be found.";
                                }
                            }
                            else
                            {
                                objImport.TargetGroup = objDs.Tables[0].Rows[i]["TargetGroup"].ToString();
                                objDs.Tables[0].Rows[i]["TargetGroupId"] = foundRowsTargetGroup[0].ItemArray[0].ToString();

                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " Target Group Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + " Target Group Cannot be found.";
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Target Group  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Target Group Cannot be blank.";
                    }

                    DataRow[] foundRowsProcessType;
                    if (objDs.Tables[0].Rows[i]["ProcessType"].ToString() != "" && objDs.Tables[0].Rows[i]["ProcessType"].ToString().Length > 0)
                    {
                        // Process type is checked against Tables[10] and fills ProcessTypeId.
                        foundRowsProcessType = ds.Tables[10].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["ProcessType"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsProcessType.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["ProcessType"].ToString()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsProcessType[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + "  Process Type Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + "  Process Type Cannot be found.";
                                }
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["ProcessTypeId"] = foundRowsProcessType[0].ItemArray[0].ToString();
                                objImport.ProcessType = objDs.Tables[0].Rows[i]["ProcessType"].ToString();

                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + "  Process Type Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + "  Process Type Cannot be found.";
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Process Type  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Process Type Cannot be blank.";
                    }
                    DataRow[] foundRowsEmpGroup;
                    if (objDs.Tables[0].Rows[i]["EmpGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Length > 0)
                    {
                        // Employee group is checked against Tables[1] and fills EmpGroupId.
                        foundRowsEmpGroup = ds.Tables[1].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsEmpGroup.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsEmpGroup[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + "  Employee Group Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + "  Employee Group Cannot be found.";
                                }
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["EmpGroupId"] = foundRowsEmpGroup[0].ItemArray[0].ToString();
                                objImport.EmpGroup = objDs.Tables[0].Rows[i]["EmpGroup"].ToString();
                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + "  Employee Group Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + "  Employee Group Cannot be found.";
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Employee Group  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Employee Group Cannot be blank.";
                    }
                    DataRow[] foundRowsLegalEntity;
                    // Legal entity is optional, like Company. When given it is checked against
                    // Tables[13] and fills the int column LegalEntityId.
                    if (objDs.Tables[0].Rows[i]["LegalEntity"].ToString() != "" && objDs.Tables[0].Rows[i]["LegalEntity"].ToString().Length > 0)
                    {
                        foundRowsLegalEntity = ds.Tables[13].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["LegalEntity"].ToString().Trim()).Replace("'", "''") + "'");
                        if (foundRowsLegalEntity.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["LegalEntity"].ToString()).ToUpper() != ReplaceReverseSpecialChar1(foundRowsLegalEntity[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " LegalEntity Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + NSWTableid + " LegalEntity  Cannot be found.";
                                }
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["LegalEntityId"] = foundRowsLegalEntity[0].ItemArray[0].ToString();
                                objImport.LegalEntity = objDs.Tables[0].Rows[i]["LegalEntity"].ToString();
                            }
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + NSWTableid + " LegalEntity  Cannot be found.";
                        }
                        else
                        {
                            ValidateEmp = "  Line No  " + NSWTableid + " LegalEntity  Cannot be found.";
                        }
                    }
                    else
                    {
                        objImport.LegalEntity = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["LegalEntity"].ToString());
                    }
                    objImport.EmpGroupCode = objDs.Tables[0].Rows[i]["EmpGroupCode"].ToString();


                    if (objDs.Tables[0].Rows[i]["BloodGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["BloodGroup"].ToString().Length > 0)
                    {
                        objImport.BloodGroup = objDs.Tables[0].Rows[i]["BloodGroup"].ToString();
                    }
                    else
                    {
                        objImport.BloodGroup = "";
                    }
                      
                    objImport.Address1 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address1"].ToString());
                    objImport.Address2 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address2"].ToString());
                    objImport.Address3 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address3"].ToString());
                    objImport.City = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["City"].ToString());
                    objImport.State = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["State"].ToString());
                    objImport.Country = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Country"].ToString());
                    objImport.MobileNo = objDs.Tables[0].Rows[i]["MobileNo"].ToString();
                    objImport.Email = objDs.Tables[0].Rows[i]["Email"].ToString();
                    objImport.CompanyPhone = objDs.Tables[0].Rows[i]["CompanyPhone"].ToString();
                    objImport.Extension = objDs.Tables[0].Rows[i]["Extention"].ToString();
                    #region check status
                    // The status check is the same per-row query as in the lighter walker. flag is
                    // likewise shared across rows and reassigned only for a non-blank Status.
                    if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0)
                    {
                        int Convert1 = 4;
                        String DepQry = mr.DataListItem.ListItemMasterGetData_for_CommonFunction;
                        DataSet DepDS1 = await clConnObj.getDataSetAsync(DepQry, CommandType.Text, new SqlParameter[] {
                                clConnObj.GetSqlParam("@rstatustypeid", SqlDbType.Int,Convert1.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,objDs.Tables[0].Rows[i]["Status"].ToString())});
                        dr = DepDS1;
                        if (dr.Tables[0] != null)
                        {
                            dr.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "''") + "'");
                        }
                        else
                        {
                            flag = "";
                        }
                        try
                        {
                            flag = dr.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                        }
                        catch
                        {
                            flag = "";
                        }
                    }
                    if (flag == "0" || flag == "")
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Status Not Found.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Status Not Found.";
                        }
                    }
                    if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0)
                    {
                        objImport.Status = objDs.Tables[0].Rows[i]["Status"].ToString();
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Status  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + NSWTableid + " Status Cannot be blank.";
                    }
                    #endregion
                    // When the status is LEFT, a leaving date is required. It is read through
                    // ToSheetDate and stored as yyyy-MM-dd, and it must also parse as dd/MM/yyyy
                    // and be no later than DateTime.Today.
                    string Isterminate;
                    Isterminate = "LEFT";
                    if (objImport.Status != null)
                    {
                        if (Isterminate.ToUpper() == objImport.Status.ToUpper())
                        {
                            try
                            {
                                if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString().Length > 0)
                                {
                                    // ToSheetDate throws on text that neither dd/MM/yyyy nor
                                    // Convert.ToDateTime can read, and the catch below reports the
                                    // row as not proper.
                                    objImport.DateOfLeaving = ToSheetDate(objDs.Tables[0].Rows[i]["DateOfLeaving"]).ToString("yyyy-MM-dd");
                                    if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                                    {
                                        System.DateTime date;
                                        bool isValidDate = System.DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
                                        if (isValidDate == true)
                                        {
                                            // DateTime.Today is the server's local date, so a
                                            // leaving date equal to today passes and anything
                                            // after it is refused.
                                            if (date > DateTime.Today)
                                            {
                                                if (ValidateEmp != null && ValidateEmp != "")
                                                {
                                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Invalid Date of Leaving.";
                                                }
                                                else
                                                {
                                                    ValidateEmp = " Line No  " + NSWTableid + " Invalid Date of Leaving.";
                                                }
                                            }
                                        }
                                        else if (ValidateEmp != null && ValidateEmp != "")
                                        {
                                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving is not in correct format.";
                                        }
                                        else
                                        {
                                            ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not in correct format";
                                        }
                                    }
                                }
                                else if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving  Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving Cannot be blank.";
                                }
                            }
                            catch
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving  is not Proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not Proper.";
                                }
                            }
                        }
                        else
                        {
                            // For any other non-blank status the leaving date is optional. It
                            // accepts dd/MM/yyyy only, is stored as yyyy-MM-dd, and has no
                            // future-date check on this branch.
                            try
                            {
                                if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                                {
                                    System.DateTime date;
                                    bool isValidDate = System.DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
                                    if (isValidDate == true)
                                    {
                                        objImport.DateOfLeaving = date.ToString("yyyy-MM-dd");
                                    }
                                    else if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving is not in correct format.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not in correct format";
                                    }
                                }
                                else
                                {
                                    objImport.DateOfLeaving = "";
                                }
                            }
                            catch
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving  is not Proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not Proper.";
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a blank status the leaving date may be blank. When given it goes
                        // through ToSheetDate like the LEFT branch and is then checked against
                        // today.
                        try
                        {
                            if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                            {
                                objImport.DateOfLeaving = ToSheetDate(objDs.Tables[0].Rows[i]["DateOfLeaving"]).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                objImport.DateOfLeaving = "";
                            }
                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving  is not Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not Proper.";
                            }
                        }
                        if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" && ToSheetDate(objDs.Tables[0].Rows[i]["DateOfLeaving"]) > DateTime.Today)
                        {
                            System.DateTime date;
                            bool isValidDate = System.DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
                            if (isValidDate == true)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Invalid Date of Leaving.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + NSWTableid + " Invalid Date of Leaving.";
                                }
                            }
                            else if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " Date Of Leaving is not in correct format.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + NSWTableid + " Date Of Leaving is not in correct format";
                            }
                        }

                    }
                    try
                    {
                        objImport.ContractValidUpto = "";
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + "Date Contract Valid Upto is not Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " Date Contract Valid Upto  is not Proper.";
                        }
                    }
                    // Marital status is checked against Tables[11] and compared upper-cased, and
                    // it is stored as 0 when blank.
                    if (objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() != "")
                    {
                        string st = "";
                        ds.Tables[11].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'");
                        try
                        {
                            st = ds.Tables[11].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            st = "";
                        }
                        if (st.ToUpper() == objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().ToUpper())
                        {
                            objImport.MaritalStatusId = Convert.ToInt32(ds.Tables[11].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString());
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " " + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + " Marital Status Cannot be Found.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " " + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + " Marital Status  Cannot be Found.";
                        }
                    }
                    else
                    {
                        objImport.MaritalStatusId = 0;
                    }
                    // The reporting manager is checked against Tables[12], which holds employees
                    // saved before this request, and is stored as 0 when blank.
                    if (objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() != "")
                    {
                        string stt = "";
                        ds.Tables[12].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'");
                        try
                        {
                            stt = ds.Tables[12].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            stt = "";
                        }
                        if (stt.ToUpper() == objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().ToUpper())
                        {
                            objImport.ReportingManagerId = Convert.ToInt64(ds.Tables[12].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString());
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + NSWTableid + " " + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + " Reporting Manager Cannot be Found.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + NSWTableid + " " + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() + " Reporting Manager Cannot be Found.";
                        }
                    }
                    else
                    {
                        objImport.ReportingManagerId = 0;
                    }
                    objImport.Reason = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["ReasonOfLeaving"].ToString());
                    objImport.Contractor = "";
                    try
                    {
                        // Unlike the lighter walker, apostrophes are not removed, so '123 fails
                        // long.Parse and is caught as 0.
                        objImport.ImportReferenceId = objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString() != "" ? long.Parse(objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString()) : 0;
                    }
                    catch
                    {
                        objImport.ImportReferenceId = 0;
                    }
                    objEmp.Add(objImport);
                    RecordNo = RecordNos;
                }
                // This walker has no ValidateEmp check before the blank-row comparison, so row
                // errors and the blank-line message can end up in one text. The list is sent only
                // if ValidateEmp is still empty.
                if (objEmp.Count > 0)
                {
                    if (objDs.Tables[0].Rows.Count != RecordNo)
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + ((RecordNo) + 2) + " canot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + ((RecordNo) + 2) + " canot be blank.";
                        }
                    }
                    if (ValidateEmp == "")
                    {
                        // The same single add call as the lighter walker, but this path writes no
                        // audit entry.
                        ImportService.ImportEmployeesAddElvibex(objEmp);
                        if (Convert.ToInt32(objDs.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                        {
                            listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count + "   ,  Total No Records Import : " + RecordNo;
                        }
                        else
                        {
                            listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count + "  ,  Total No Records Import : " + RecordNo;
                        }
                        TempData["Message"] = "Imported successfully";

                    }
                    else
                    {
                        // On failure the sheet is cleared and the combined text goes to TempData
                        // and to the last row's Validate.
                        ExcelData = null;
                        objImport.Validate = ValidateEmp;
                        TempData["ErrorMessage"] = ValidateEmp;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are handled as in the lighter walker: ExcelData is cleared, the
                // message is shown and the exception is logged.
                ExcelData = null;
                TempData["ErrorMessage"] = "Error on Import Employee Error is : " + ex.Message;
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Exports every employee sub type with its type group and type as a three-column sheet. A
        /// failure redirects to Index with the message in TempData.
        /// </summary>
        public async Task<ActionResult> OnPostExportEST()
        {
            ActionResult returnValue;
            try
            {
                string Query = "sHrm.pEmployeeSubTypeMasterGet";
                // The procedure receives 0 for the id and for the group and type filters, "*" for
                // code and title, and the user's organisation.
                DataSet ds = await clConnObj.getDataSetAsync(Query, CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, "*"),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, "*"),
                clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, "0")
                });
                DataTable dt = new DataTable();
                dt = ds.Tables[0];
                DataTable dt2 = new DataTable();
                dt2.Columns.Add("Employee Type Group");
                dt2.Columns.Add("Employee Type");
                dt2.Columns.Add("Employee Sub Type");
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {

                    // Three result columns are copied by name. If the procedure renames any of
                    // them, the indexer throws and the catch redirects.
                    dt2.Rows.Add(dt.Rows[i]["EmployeeTypeGroupName"], dt.Rows[i]["EmployeetypeName"], dt.Rows[i]["Title"]);
                }
                DataSet data = new DataSet();
                data.Tables.Add(dt2);
                // GetByteData_FromDataSet_ForExport turns the DataSet into file bytes. They are
                // served as EmployeeSubTypeMaster.xls with content type application/text.
                var bytedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(data);
                returnValue = File(bytedata, "application/text", "EmployeeSubTypeMaster.xls");
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
                returnValue = RedirectToPage("./Index");
                return returnValue;
            }
            return returnValue;
        }
        /// <summary>
        /// Exports the organisation's departments with their department group as a two-column
        /// sheet.
        /// </summary>
        public async Task<ActionResult> OnPostExportDepartment()
        {
            ActionResult returnValue;
            try
            {
                string FileName = string.Empty;
                FileName = "DepartmentMaster.xls";
                StringBuilder stExport = new StringBuilder();
                OrganizationDepartmentMaster objmdl = new OrganizationDepartmentMaster();
                // Code and Title set to "*" with IsWildCardSearch, plus department group 0 and the
                // user's organisation, form the query GetOrganizationDepartmentInfo receives.
                objmdl.Code = "*";
                objmdl.Title = "*";
                objmdl.OrgId = SecuritySession.UserProfile.OrgId;
                objmdl.DepartmentGroupId = 0;
                objmdl.IsWildCardSearch = true;
                List<OrganizationDepartmentMaster> dtResult = await dbObject.GetOrganizationDepartmentInfo(objmdl);
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();

                dt.Columns.Add("Name");
                dt.Columns.Add("Department Group");
                foreach (var items in dtResult)
                {
                    // Each Â in a title or group becomes a space. A null Title or DepartmentGroup
                    // throws, and the catch redirects with the error message.
                    dt.Rows.Add(items.Title.Replace("Â", " "), items.DepartmentGroup.Replace("Â", " "));
                }
                ds.Tables.Add(dt);
                var bytedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                returnValue = File(bytedata, "application/text", FileName);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
                returnValue = RedirectToPage("./Index");
                return returnValue;
            }
            return returnValue;
        }
        /// <summary>
        /// Exports the organisation's designation titles as a one-column sheet.
        /// </summary>
        public async Task<ActionResult> OnPostExportDesignation()
        {
            ActionResult returnValue;
            try
            {

                string FileName = string.Empty;
                FileName = "DesignationMaster.xls";
                StringBuilder stExport = new StringBuilder();
                // The arguments are the organisation, 0, "*", "*" and 0. Only Title is taken from
                // each result.
                List<EmployeeDesignation> dtResult = await EDObject.GetEmployeeDesignationMasterDetails(SecuritySession.UserProfile.OrgId, 0, "*", "*", 0);
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();

                dt.Columns.Add("Title");
                foreach (EmployeeDesignation Cmaster in dtResult)
                {
                    dt.Rows.Add(Cmaster.Title);
                }
                ds.Tables.Add(dt);
                var bytedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                returnValue = File(bytedata, "application/text", FileName);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
                returnValue = RedirectToPage("./Index");
                return returnValue;
            }
            return returnValue;
        }
        /// <summary>
        /// Exports the organisation's grade titles as a one-column sheet.
        /// </summary>
        public async Task<ActionResult> OnPostExportGrade()
        {
            ActionResult returnValue;
            try {
                string FileName = string.Empty;
                FileName = "GradeMaster.xls";
                StringBuilder stExport = new StringBuilder();
                GradeMaster gradeMaster = new GradeMaster();
                // Title and Code are set to "*" with the user's organisation as the query object
                // for GetGradeMasterListDetaile.
                gradeMaster.Title = "*";
                gradeMaster.Code = "*";
                gradeMaster.OrgId = SecuritySession.UserProfile.OrgId;
                List<GradeMaster> dtResult = await GradeObject.GetGradeMasterListDetaile(gradeMaster);
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();

                dt.Columns.Add("Title");
                foreach (var items in dtResult)
                {
                    dt.Rows.Add(items.Title);
                }
                ds.Tables.Add(dt);
                var bytedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                returnValue = File(bytedata, "application/text", FileName);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
                returnValue = RedirectToPage("./Index");
                return returnValue;
            }
            return returnValue;
        }
        /// <summary>
        /// Exports a common master's rows as a one-column sheet. Unlike the other exports, failures
        /// here return Page instead of redirecting, and a missing master definition gives "No
        /// Record Found".
        /// </summary>
        public async Task<ActionResult> OnPostExportTargetGroup()
        {
            try
            {
                
                List<CommonMaster> CommonmasterList_MorePara = new List<CommonMaster>();
                List<CommonMaster> data = new List<CommonMaster>();
                CommonMaster Cmaster = new CommonMaster();
                // The screen is resolved from a fixed menu id, and its ScreenId selects the common
                // master that GetMasterDetails loads.
                Screen _Screen = await SecurityService.GetScreenByMenuId(221216, 0);
                // A null _Screen throws here and goes to the catch, which reports the generic
                // loading error.
                Cmaster.MenuID = _Screen.ScreenId;
                Cmaster = await CommonMasterService.GetMasterDetails(Cmaster);
                if(Cmaster != null)
                {
                    Cmaster.OrgId = SecuritySession.UserProfile.OrgId;
                    Cmaster.MasterCode = "*";
                    Cmaster.MasterDescription = "*";
                    // BuildQuery returns the master's rows for the user's organisation, with code
                    // and description set to "*".
                    List<CommonMaster> commonMasterList = await CommonMasterService.BuildQuery(Cmaster);
                    string FileName = string.Empty;
                    FileName = "TargetGroupMaster.xls";
                    StringBuilder stExport = new StringBuilder();
                
                    DataSet ds = new DataSet();
                    DataTable dt = new DataTable();
                    dt.Columns.Add("Title");
                    foreach (CommonMaster Commaster in commonMasterList)
                    {
                        // Each row's RemarkField fills the Title column of the exported sheet.
                        dt.Rows.Add(Commaster.RemarkField);
                    }
                    ds.Tables.Add(dt);
                    var bytedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                    return File(bytedata, "application/text", FileName);
                }
                TempData["ErrorMessage"] = "No Record Found";
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            // Reached after "No Record Found" or after a caught error, in both cases rendering
            // this page with the message in TempData.
            return Page();
        }

        /// <summary>
        /// A sheet date: dd/MM/yyyy as the template writes it, whatever the server culture; any other
        /// text as Convert.ToDateTime reads it.
        /// </summary>
        private static DateTime ToSheetDate(object value)
        {
            DateTime dt;
            // Callers only pass cells whose text is non-empty. A cell already holding a DateTime
            // fails the exact match because its default ToString includes the time, and
            // Convert.ToDateTime then returns it unchanged.
            if (DateTime.TryParseExact(value.ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt))
            {
                return dt;
            }
            // Strings are read here with the server's current culture. Text no format can read
            // throws FormatException, which each caller either turns into a row message or lets
            // reach its outer catch.
            return Convert.ToDateTime(value);
        }
    }
}
