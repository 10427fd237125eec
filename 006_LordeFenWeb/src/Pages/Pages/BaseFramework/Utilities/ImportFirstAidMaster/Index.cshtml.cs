/*
 * Imports first-aid master rows from an uploaded spreadsheet and lets the user download the
 * department list as a file. OnPostImport reads the file named in session from the organisation's
 * Content folder, deletes it, and checks the row count and column layout. It then calls
 * GetXmlString, which walks the rows, looks up each sub-location and department by title, builds
 * an XML string of ImportFirstAid elements and appends per-line messages to the Validate field.
 * GetXmlString ends by calling UploadString, which sends the XML to the import call only when
 * Validate is still empty. Validate, RecordNo and AddedRecordLabel are instance state passed
 * between these methods within one post, so this call order matters. OnPostExportDepartment builds
 * a two-column table of departments and returns it as a download.
 */
#pragma warning disable 219
#region(Using)
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Core;
using System;
using System.Collections.Generic;
using System.Data;

using Microsoft.Extensions.Options;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Configuration;

using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;

using Microsoft.AspNetCore.Hosting;

using LordeFen.Core.Business.Hrm.EmployeeBE;
using Microsoft.AspNetCore.Mvc;
using System.Net.Http;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Helper;
#endregion
namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportFirstAidMaster
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set only by UploadString after a successful import call. It is seen only when
        /// OnPostImport returns Page() rather than a redirect.
        /// </summary>
        [BindProperty]
        public string AddedRecordLabel { get; private set; } = null;
        /// <summary>
        /// Holds the organisation id and current screen id joined by a comma, so org 12 on screen
        /// 345 gives "12,345". It is fixed once in the constructor.
        /// </summary>
        public readonly string hdnSessionid;
        [BindProperty]
        public DataSet dtExcelData { get; set; }
        /// <summary>
        /// The 1-based number of the last row GetXmlString processed. UploadString compares it with
        /// the sheet's row count to report how many rows were imported.
        /// </summary>
        int RecordNo;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }

        private readonly IOptions<ConnectionStrings> strConnectionString = null;
        public readonly string StorageConnection = null;
        private readonly IWebHostEnvironment environment;
        public readonly string UploadConfiguration = null;
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IWebHostEnvironment _environment, IConfiguration configuration, IOptions<AppSettings> appSetting)
            : base(httpContextAccessor, _strConnectionString)
        {
            // The injected options go only to the base constructor. This field takes what
            // getconnectionstring returns from configuration, and every database helper below uses
            // it.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportFirstAid, strConnectionString);
            environment = _environment;
            StorageConnection = configuration["appSettings:StorageConnection"];
            UploadConfiguration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            // Reads the session user profile while the page model is being constructed, so a
            // profile must already be present at that point.
            hdnSessionid = SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "," + SessionHelper.SecuritySession.UserProfile.CurrentScreenId.ToString();
        }
        /// <summary>
        /// Each access creates a new clConn, so the two queries in GetXmlString use two separate
        /// instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        private OrganizationDepartmentMasterDB dbObject { get { return new OrganizationDepartmentMasterDB(strConnectionString); } }
        #region "if New Record"
        /// <summary>
        /// A new ImportFirstAidDB is created on each access; only UploadString uses it.
        /// </summary>
        private ImportFirstAidDB obj { get { return new ImportFirstAidDB(strConnectionString); } }
        #endregion   
        /// <summary>
        /// Collects every error text for one import. OnPostImport fills it from the two validators,
        /// GetXmlString appends line errors, and UploadString imports only when it is empty.
        /// </summary>
        private string Validate = "";

        /// <summary>
        /// Does nothing, so the page first renders with its default values.
        /// </summary>
        public void OnGet()
        {         
           
        }

        /// <summary>
        /// Post Method for Importing First Aid Master data from Sheet
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPostImport()
        {

            try
            {

                LordeFen.Core.Business.Hrm.EmployeeBE.ImportFirstAidMaster objCrew = new LordeFen.Core.Business.Hrm.EmployeeBE.ImportFirstAidMaster();
                List<LordeFen.Core.Business.Hrm.EmployeeBE.ImportFirstAidMaster> lstDMMaster = new List<LordeFen.Core.Business.Hrm.EmployeeBE.ImportFirstAidMaster>();
                // Writes the "Import Template" audit entry before any file checks, so it is
                // recorded for every import post that reaches this point.
                await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20337, "Import Template", 0, "", (int)Screens.ImportFirtAidMaster, (int)ModuleName.BaseFramework, false, false, null);

                // Without the FileName session value, the request ends with ErrorFullWidthMessage
                // instead of ErrorMessage.
                if (HttpContext.Session.GetString("FileName") != null)
                {
                    // Builds WebRootPath/Content/{OrgId}/{FileName}, so org 7 with file "a.xls"
                    // reads ".../Content/7/a.xls".
                    string sourcePath = environment.WebRootPath + "/Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("FileName");
                    bool fileExists = System.IO.File.Exists(sourcePath);

                    if (fileExists)
                    {
                        if (sourcePath != null)
                        {
                            DataTable dt = new DataTable();
                            dtExcelData = ExportToExcelCommon.ReadExcelDataSet(sourcePath);
                            // The upload is deleted as soon as it is read, so any retry after a
                            // failure needs a fresh upload.
                            System.IO.File.Delete(sourcePath);
                            string sABCD = string.Empty;
                            // 500 rows are accepted and 501 are rejected. The count covers every
                            // row in the first table, including blank rows.
                            if (dtExcelData.Tables[0].Rows.Count > 500)
                            {
                                TempData["ErrorMessage"] = "You can not import more then 500 First Aid Master data";
                                return RedirectToPage("./Index");

                            }
                            else
                            {
                                if (dtExcelData.Tables[0].Rows.Count > 0)
                                {
                                    // Fetches the field definitions stored for "ImportFirstAid".
                                    // The two validators check the sheet's layout against them.
                                    string sSQLnew = Queries.getJoininedQuery(Queries.getFORDAI("ImportFirstAid"));
                                    DataSet ds1 = await clConnObj.getDataSetAsync(sSQLnew, CommandType.Text,
                                        clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "ImportFirstAid"));
                                    // Plain assignment clears any earlier text before the second
                                    // validator appends its own result.
                                    Validate = ExportToExcelCommon.ValidateImportFields(ds1, dtExcelData);
                                    Validate += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                                    if (Validate != "")
                                    {
                                        TempData["ErrorMessage"] = Validate;
                                        dtExcelData = null;
                                        return RedirectToPage("./Index");
                                    }
                                    else
                                    {
                                        // The returned XML string is not used here, because
                                        // GetXmlString hands it to UploadString itself. Returning
                                        // Page() keeps AddedRecordLabel and dtExcelData for the
                                        // render, while TempData carries the messages.
                                        await GetXmlString(dtExcelData);
                                        return Page();
                                    };
                                }
                                else
                                {
                                    // An empty sheet falls through to the redirect below.
                                    TempData["ErrorMessage"] = "Date not found in imported file";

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
                else
                {
                    TempData["ErrorFullWidthMessage"] = "Please Import File";
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a sheet with no tables, ends here with a generic message
                // and the error is logged.
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            dtExcelData = null;
            return RedirectToPage("./Index");
        }

        /// <summary>
        /// Returns the XML it builds, but any exception is only logged: no TempData message is set,
        /// and OnPostImport still returns Page().
        /// </summary>
        private async Task<string> GetXmlString(DataSet objDs)
        {
            StringBuilder StrXmlDoc = new StringBuilder();
            try
            {
                // Passed as @rIsObsolete to the query whose results are later matched against the
                // Department cell.
                bool bActive = false;

                string sUserID = SessionHelper.SecuritySession.UserProfile.UserId.ToString();
                DataTable dt = objDs.Tables[0];
                string sSQLnewq = Queries.getJoininedQuery(Queries.getSIPLocationMaster());
                DataSet Dslocation = await clConnObj.getDataSetAsync(sSQLnewq, CommandType.Text,
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bActive.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                // Loads the store-location ids and titles for the organisation. They are matched
                // against the first cell (sub-location) of each row.
                string sSQL = "select Id as LocationMainId,Title from sIp.tStoreLocationMaster where OrgId = @rOrgId";
                DataSet DsMainlocation = await clConnObj.getDataSetAsync(sSQL, CommandType.Text,
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                int lineno = 1;

                var tableName = "ImportFirstAid";
                StrXmlDoc.Append("<Table>\r\n");
                if (dt != null)
                {
                    string rf = dt.Columns[0].ToString();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Stops at the first row whose first four cells are all blank, so later
                        // rows are never read. Filled rows 1 to 3, a blank row 4 and a filled row
                        // 5 give RecordNo 3.
                        if (string.IsNullOrEmpty(dr[0].ToString().Trim()) && string.IsNullOrEmpty(dr[1].ToString().Trim())
                            && string.IsNullOrEmpty(dr[2].ToString().Trim()) && string.IsNullOrEmpty(dr[3].ToString().Trim()))
                        {
                            break;
                        }
                        // Opens one element per row. Each attribute below is appended only when
                        // its cell passes its check.
                        StrXmlDoc.Append("<" + tableName + " ");
                        string iLocationMainId = "";
                        // Single quotes are doubled for the DataTable.Select filter syntax, so
                        // O'Brien becomes 'O''Brien'.
                        DataRow[] drDepartmant = DsMainlocation.Tables[0].Select("Title = '" + dr[0].ToString().Trim().Replace("'", "''") + "'");
                        try
                        {
                            // When no title matches, indexing [0] throws and the catch leaves the
                            // id empty, so no SubLocationId attribute is written.
                            iLocationMainId = DsMainlocation.Tables[0].Select("Title = '" + dr[0].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                        }
                        catch
                        {
                            iLocationMainId = "";
                        }

                        if (iLocationMainId != "")
                        {
                            StrXmlDoc.Append("SubLocationId = '" + Convert.ToInt64(iLocationMainId).ToString() + "' ");
                        }
                        string sLocationMain = "";
                        DataRow[] drDepartmant1 = DsMainlocation.Tables[0].Select("Title = '" + dr[0].ToString().Trim().Replace("'", "''") + "'");
                        try
                        {
                            sLocationMain = DsMainlocation.Tables[0].Select("Title = '" + dr[0].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            sLocationMain = "";
                        }
                        // With no match, sLocationMain stays "", so any non-blank cell gets
                        // "Cannot be Found". A blank cell compares "" with "" and is reported as
                        // blank further down instead.
                        if ((sLocationMain.ToUpper() != dr[0].ToString().Trim().ToUpper()))
                        {

                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + lineno.ToString() + "  " + dr[0].ToString().Trim().ToString() + "  Cannot be Found.";
                            }
                            else
                            {
                                Validate = " Line No  " + lineno.ToString() + "  " + dr[0].ToString().Trim().ToString() + "  Cannot be Found.";
                            }
                        }
                        // A blank cell adds a "cannot be blank" line. A cell over 100 characters
                        // adds a message and omits the attribute.
                        if (dr[0].ToString().Trim() != "" && dr[0].ToString().Trim() != null)
                        {
                            if (dr[0].ToString().Trim().Length > 100)
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + Environment.NewLine + " Line No  " + lineno.ToString() + " You cannot Sub Location then 100 character.";
                                }
                                else
                                {
                                    Validate = " Line No  " + lineno.ToString() + " You cannot Sub Location then 100 character.";
                                }
                            }
                            else
                            {
                                // SecurityElement.Escape writes standard XML entities, so "A&B"
                                // becomes "A&amp;B". The other text fields use ReplaceSpecialChar
                                // instead.
                                StrXmlDoc.Append("SubLocation = '" + System.Security.SecurityElement.Escape(dr[0].ToString().Trim()) + "' ");
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + lineno.ToString() + " Sub Location  Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + lineno.ToString() + " Sub Location Cannot be blank.";
                            }
                        }
                        if (dr[1].ToString().Trim() != "" && dr[1].ToString().Trim() != null)
                        {
                            // Single quotes are removed before ReplaceSpecialChar, so "A'B&C"
                            // becomes "AB#amp;C".
                            StrXmlDoc.Append("Code = '" + ReplaceSpecialChar(dr[1].ToString().Trim().Replace("'", "")) + "' ");
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + lineno.ToString() + " Code Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + lineno.ToString() + " Code Cannot be blank.";
                            }
                        }
                        if (dr[2].ToString().Trim() != "" && dr[2].ToString().Trim() != null)
                        {
                            StrXmlDoc.Append("Name = '" + ReplaceSpecialChar(dr[2].ToString().Trim().Replace("'", "")) + "' ");
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + lineno.ToString() + " Name  Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + lineno.ToString() + " Name Cannot be blank.";
                            }
                        }
                        if (dr[3].ToString().Trim() != "" && dr[3].ToString().Trim() != null)
                        {
                            // The attribute keeps the raw cell text, so "R&amp;D" is written as
                            // "R#amp;amp;D", while the lookup below uses "R&D".
                            StrXmlDoc.Append("Department = '" + ReplaceSpecialChar(dr[3].ToString().Trim().Replace("'", "")) + "' ");
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + lineno.ToString() + " Department  Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + lineno.ToString() + " Department Cannot be blank.";
                            }

                        }
                        string iDept = "";
                        // A cell holding "&amp;" is matched as "&", so "R&amp;D" finds the title
                        // "R&D".
                        DataRow[] dr1 = Dslocation.Tables[0].Select("Title = '" + dr[3].ToString().Trim().Replace("'", "").Replace("&amp;", "&") + "'");
                        try
                        {
                            // Unlike the filter just above, which strips quotes, this lookup
                            // doubles them. DeptId is written only when a title matches.
                            iDept = Dslocation.Tables[0].Select("Title = '" + dr[3].ToString().Trim().Replace("'", "''").Replace("&amp;", "&") + "'")[0].ItemArray[0].ToString();
                        }
                        catch
                        {
                            iDept = "";
                        }

                        if (iDept != "")
                        {
                            StrXmlDoc.Append("DeptId = '" + Convert.ToInt64(iDept).ToString() + "' ");
                        }
                        string sDept = "";
                        DataRow[] drDepartmant2 = Dslocation.Tables[0].Select("Title = '" + dr[3].ToString().Trim().Replace("'", "''").Replace("&amp;", "&") + "'");
                        try
                        {
                            sDept = Dslocation.Tables[0].Select("Title = '" + dr[3].ToString().Trim().Replace("'", "''").Replace("&amp;", "&") + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            sDept = "";
                        }
                        // Compares after the same "&amp;" to "&" change and upper-casing, so
                        // "r&amp;d" passes against the title "R&D".
                        if ((sDept.ToUpper() != dr[3].ToString().Trim().Replace("&amp;", "&").ToUpper()))
                        {

                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + lineno.ToString() + "  " + dr[3].ToString().Trim().ToString() + "  Cannot be Found.";
                            }
                            else
                            {
                                Validate = " Line No  " + lineno.ToString() + "  " + dr[3].ToString().Trim().ToString() + "  Cannot be Found.";
                            }
                        }

                        // CustodianCode is optional and is written empty when blank. Quotes are
                        // not stripped here, so ' becomes #39;.
                        if (dr[4].ToString().Trim() != "" && dr[4].ToString().Trim() != null)
                        {
                            StrXmlDoc.Append("CustodianCode = '" + ReplaceSpecialChar(dr[4].ToString().Trim()) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("CustodianCode = '' ");
                        }

                        // The element is closed even when the row added errors. The XML is still
                        // built, but UploadString will not send it while Validate holds text.
                        StrXmlDoc.Append("/>\r\n");


                        // Updated only for rows that reach this line, so it stays 0 when the first
                        // row is blank.
                        RecordNo = lineno;
                        lineno++;
                    }
                }
                StrXmlDoc.Append("</Table>");

                // Called inside this try, but UploadString catches and logs its own exceptions.
                await UploadString((StrXmlDoc).ToString(),objDs);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

            return StrXmlDoc.ToString();
        }

/// <summary>
/// Imports the XML when Validate is empty, and otherwise shows Validate as the error message.
/// Either way, its outcome reaches the user only through TempData and AddedRecordLabel.
/// </summary>
private async Task UploadString(string StrXmlDoc, DataSet objDs)
        {          
                try
            {
                    if (StrXmlDoc.Length > 0)
                    {
                       
                        string getdate = "";
                        // getdate is only a flag: "1" means there are no validation errors.
                        if ((Validate == null || Validate == "") )
                        {
                            getdate = "1";
                        }
                        else
                        {
                            getdate = "Validate";
                        }
                        if (getdate == "1")
                        {
                            StatusInfo objRet;
                            // Sends organisation, user, XML and the user's location in one call,
                            // so the whole sheet is imported in a single database request.
                            objRet = await obj.ImportFirstAid(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId,
                                StrXmlDoc, SessionHelper.SecuritySession.UserProfile.LocationId);
                            // The message for StatusId -101 refers to employee codes and appends
                            // StatusText. In that case no success label or audit entry is written.
                            if (Convert.ToInt32(objRet.StatusId) == -101)
                            {
                                TempData["ErrorMessage"] = "Employee Code Not Found In Employee Please Check Employee Code Like " + objRet.StatusText.ToString();
                            }
                            if (Convert.ToInt32(objRet.StatusId) != -101)
                            {
                                // Both branches build the same text, apart from spacing. A blank
                                // row that stops the loop early makes them differ: 10 rows with
                                // row 8 blank give "Rows 10" and "Import - 7".
                                if (Convert.ToInt32(objDs.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                                {
                                    AddedRecordLabel = "List- Total Record of Rows " + objDs.Tables[0].Rows.Count.ToString()
                               + "   ,  Total No Records Import - " + RecordNo.ToString() + "";

                                }
                                else
                                {
                                    AddedRecordLabel = "List- Total Record of Rows " + objDs.Tables[0].Rows.Count.ToString()
                               + "  ,  Total No Records Import - " + RecordNo.ToString() + "";
                                }

                                // The "Import" audit entry is written only for a positive user id.
                                if (SessionHelper.SecuritySession.UserProfile.UserId > 0)
                                {
                                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20337, "Import", 0, "", (int)Screens.ImportFirtAidMaster, (int)ModuleName.BaseFramework, false, false, null);
                                }
                                TempData["Message"] = "First Aid Master Successfully imported into system";
                                // Removes the fixed-name template files; the session-named upload
                                // was already deleted in OnPostImport.
                                DeleteUploadedFile();
                            }
                            else
                            {
                                DeleteUploadedFile();
                            }
                            
                        }
                        else
                        {
                            TempData["ErrorMessage"] = Validate;
                        }
                    }

                }
                catch (Exception ex)
                {

                    Serilog.Log.Error(ex, ex.Message);
                }
          
        }
        /// <summary>
        /// Deletes ImportFirstAidMaster.xls and Import_FirstAidMaster.csv from the organisation's
        /// Content folder, each only if it exists.
        /// </summary>
        private void DeleteUploadedFile()
        {
            if (System.IO.File.Exists(environment.WebRootPath + "/Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + @"/ImportFirstAidMaster.xls"))
            {
                System.IO.File.Delete(environment.WebRootPath + "/Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + @"/ImportFirstAidMaster.xls");
            }
            if (System.IO.File.Exists(environment.WebRootPath + "/Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + @"/Import_FirstAidMaster.csv"))
            {
                System.IO.File.Delete(environment.WebRootPath + "/Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + @"/Import_FirstAidMaster.csv");
            }
        }

        /// <summary>
        /// Replaces markup characters with "#"-prefixed forms. "&amp;" goes first, and none of the
        /// replacements contain "&amp;", so nothing is replaced twice: "a&lt;b" gives "a#lt;b".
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
        /// Post Method for downloading the Department list as Excel File
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPostExportDepartment()
        {
            try
            {
                string FileName = string.Empty;
                FileName = "DepartmentMaster.xls";

                StringBuilder strXmlDoc = new StringBuilder();
                OrganizationDepartmentMaster objOrgDeptOb = new OrganizationDepartmentMaster();
                // Requests departments with "*" for code and title, wildcard search on and group
                // id 0, for the user's organisation.
                objOrgDeptOb.Code = "*";
                objOrgDeptOb.Title = "*";
                objOrgDeptOb.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                objOrgDeptOb.DepartmentGroupId = 0;
                objOrgDeptOb.IsWildCardSearch = true;
                List<OrganizationDepartmentMaster> ListData = await dbObject.GetOrganizationDepartmentInfo(objOrgDeptOb);
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                dt.Columns.Add("Name");
                dt.Columns.Add("Department Group");
                await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20337, "Download Template", 0, "", (int)Screens.ImportFirtAidMaster, (int)ModuleName.BaseFramework, false, false, null);
                foreach (OrganizationDepartmentMaster org in ListData)
                {
                    // Replaces "Â" with a space in both columns. A null Title or DepartmentGroup
                    // makes Replace throw, and the outer catch shows "Error on loading data".
                    dt.Rows.Add(org.Title.Replace("Â", " "), org.DepartmentGroup.Replace("Â", " "));
                }
                ds.Tables.Add(dt);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    try
                    {
                        byte[] xlsData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                        // Returns the bytes as DepartmentMaster.xls with content type
                        // "application/text"; only this path avoids the redirect.
                        return File(xlsData, "application/text", FileName);
                    }

                    catch (Exception ex)
                    {
                        TempData["ErrorMessage"] = "Error on loading data";
                        Serilog.Log.Error(ex, ex.Message);
                    }
                }
                else
                {
                    // An empty department list shows this message and redirects.
                    TempData["ErrorMessage"] = "No Records Found";

                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            // Every outcome without a file, including errors, returns to the index page with its
            // TempData message.
            return RedirectToPage("./Index");
        }


    }

}

#pragma warning restore 219
