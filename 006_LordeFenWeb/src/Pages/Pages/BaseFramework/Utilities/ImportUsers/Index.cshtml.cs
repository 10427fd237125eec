/*
 * Imports user accounts in bulk from a spreadsheet on a Razor Page. The spreadsheet is found
 * through the file name stored in session under "FileName". OnPostImport reads it, deletes it,
 * checks the row limit and the column template, then hands the rows to CheckUserAvaliblity and/or
 * GetXmlString. GetXmlString validates every field and builds an XML document of ImportUser
 * elements, collecting error lines in the shared Validate string. UploadString calls
 * ImportUsersDB.ImportUsers only while Validate is still empty. Outcomes reach the page through
 * TempData, dsResult and listrecord.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Primitives;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportUsers
{
    /// <summary>
    /// Page model for the user-import screen. Razor Pages builds a new instance for each request,
    /// so the constructor's database calls and every field below are recomputed on each GET and
    /// POST.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value from getconnectionstring(configuration), not the injected options passed
        /// to the base constructor. Every clConn, SecurityDB and ImportUsersDB created here uses
        /// it.
        /// </summary>
        readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Env;
        public readonly Microsoft.Extensions.Configuration.IConfiguration Configuration;
        public bool AllowEdit;
        public bool AllowCreate;
        /// <summary>
        /// The rowCnt value after the last row GetXmlString emitted. Because rowCnt starts at 1,
        /// this is one more than the number of processed rows, which is why UploadString reports
        /// RecordNo - 1.
        /// </summary>
        private int RecordNo;
        public string ScreenName { get; set; }

        [BindProperty]
        public int _Id { get; set; }
        [BindProperty]
        public string Code { get; set; }
        /// <summary>
        /// Accumulates validation messages across OnPostImport, CheckUserAvaliblity and
        /// GetXmlString. Each failing check appends a "Line No" message, separated by
        /// Environment.NewLine once text is present. An empty value is the signal that lets the
        /// import proceed.
        /// </summary>
        public string Validate { get; set; }
        [BindProperty]
        public long UserId { get; set; }
        [BindProperty]
        public bool Permission { get; set; }
        [BindProperty]
        public List<GetEmployeeList> Employeelist { get; set; }
        /// <summary>
        /// After a successful import, holds the same DataSet that was imported, with cells
        /// rewritten by GetXmlString, so the page can display what was processed.
        /// </summary>
        [BindProperty]
        public DataSet dsResult { get; set; }
        [BindProperty]
        public string listrecord { get; set; }
        /// <summary>
        /// Computed in the constructor, but [BindProperty] lets a posted form field with this name
        /// replace it before a POST handler runs.
        /// </summary>
        [BindProperty]
        public bool IsLicencedUser { get; set; }
        /// <summary>
        /// Minimum password length read by MinimumPasswordCharactersConfigration. It is 0 until
        /// that method finds a configuration row, unless a posted value was bound.
        /// </summary>
        [BindProperty]
        public int MinimumCharacter { set; get; }
        /// <summary>
        /// Blocks on .Result for two async database calls. IsLicencedUser ends true only when the
        /// organisation's configuration flag is true and CheckLicencedUserLimit returns -104; every
        /// other combination leaves it false.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Env = _environment;
            strConnectionString = getconnectionstring(configuration);
            // Looks up the screen title with the connection string set on the line above, so the
            // assignment order matters.
            ScreenName = SetScreenTitle(BaseFrameworkBE.BaseframeworkScreenId.Utilities.ImportUsers, strConnectionString);
            Configuration= configuration;
            // Must run after strConnectionString is assigned, because SecurityServiceClient builds
            // its SecurityDB from that field.
            IsLicencedUser = GetLicensedUser().Result;
            var CheckLicencedUserLimit = SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId).Result;
            if (CheckLicencedUserLimit == -104 && IsLicencedUser)
            {
                IsLicencedUser = true;
            }
            else { IsLicencedUser = false; }
        }
        /// <summary>
        /// Expression-bodied, so each access creates a new clConn. Two uses in one statement get
        /// two separate instances.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Like clConnObj, a new SecurityDB is created on every access.
        /// </summary>
        public SecurityDB SecurityServiceClient => new SecurityDB(strConnectionString);
        public void OnGet()
        {

        }
        /// <summary>
        /// Reads the IsLicencedUser column of the first configuration row for the user's
        /// organisation. It returns false when the DataSet check fails or any exception is thrown;
        /// the exception is logged, not rethrown.
        /// </summary>
        public async Task<bool> GetLicensedUser()
        {
            bool IsLicencedUser = false;
            try
            {
                var dsConfiguration = await SecurityServiceClient.GetSystemConfiguration(LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId));
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsConfiguration))
                {
                    // Convert.ToBoolean on the string form accepts "True"/"False" in any case. Any
                    // other text throws, and the catch below then turns that into false.
                    IsLicencedUser = Convert.ToBoolean(dsConfiguration.Tables[0].Rows[0]["IsLicencedUser"].ToString());
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return IsLicencedUser;
        }
        /// <summary>
        /// Main import handler. It returns Page() on every path, so results are shown only through
        /// TempData and the bound properties. Exceptions are logged without setting a user-facing
        /// message.
        /// </summary>
        public async Task<ActionResult> OnPostImport()
        {


            try
            {
                ImportUser employeeBE = new ImportUser();
                List<ImportUser> employeeBEList = new List<ImportUser>();
                // Re-checks the licence limit at post time. If the limit is already at -104,
                // nothing is read and the warning is shown instead.
                if (IsLicencedUser)
                {
                    var CheckLicencedUserLimit = await SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId);
                    if (CheckLicencedUserLimit == -104)
                    {
                        TempData["WarningTitle"] = "Warning !";
                        TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                        return Page();
                    }
                }
                if (HttpContext.Session.GetString("FileName") != null)
                {

                    // The file is expected under wwwroot/Content/{OrgId}/{session FileName}. For
                    // example, OrgId 7 and FileName "users.xlsx" give
                    // <WebRootPath>/Content/7/users.xlsx.
                    string fileName = Env.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + HttpContext.Session.GetString("FileName");

                    if (System.IO.File.Exists(fileName))
                    {
                        if (fileName != null)
                        {
                            DataTable dt = new DataTable();
                            DataSet dtExcelData = new DataSet();
                            dtExcelData = ExportToExcelCommon.ReadExcelDataSet(fileName);
                            // The file is deleted right after it is read and before any
                            // validation. Any failure after this point means the user has to
                            // upload the spreadsheet again.
                            System.IO.File.Delete(fileName);
                            // Hard cap of 500 data rows in the first sheet. 501 rows are rejected
                            // outright with no per-row validation.
                            if (dtExcelData.Tables[0].Rows.Count > 500)
                            {
                                TempData["ErrorMessage"] = "You can not import more than 500 users data";
                                return Page();
                            }
                            if (dtExcelData.Tables[0].Rows.Count > 0)
                            {

                                string Strsql = Queries.CommonSpNameList.sGetInputTempletFields;
                                // Loads the expected template fields for the "ImportUser"
                                // functionality. ValidateImportFields compares them against the
                                // spreadsheet's columns.
                                DataSet dschecking = await clConnObj.getDataSetAsync(Strsql, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "ImportUser") });
                                // Validate is reset here by plain assignment, discarding any
                                // earlier text, before the file-level checks append to it.
                                Validate = ExportToExcelCommon.ValidateImportFields(dschecking, dtExcelData);
                                Validate += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                                if (Validate != "")
                                {
                                    TempData["ErrorMessage"] = Validate;
                                    return Page();
                                }
                                if (Validate == "")
                                {

                                    // With _Id 0 or 1, the flow runs through CheckUserAvaliblity.
                                    // That method calls GetXmlString itself only when the stored
                                    // procedure reports no conflict, so this branch always returns
                                    // before the direct GetXmlString call below.
                                    if (_Id == 1 || _Id == 0)
                                    {
                                        await CheckUserAvaliblity(dtExcelData);
                                        return Page();
                                    }
                                }
                                if (Validate == "")
                                {
                                    await GetXmlString(dtExcelData);
                                    return Page();
                                }

                                TempData["ErrorMessage"] = Validate;
                            }
                            else
                            {

                                // Reached when the first sheet has a header but zero data rows.
                                TempData["ErrorMessage"] = "No Record Found";
                            }

                        }

                    }
                    else
                    {
                        // Reached when the session names a file that no longer exists on disk, for
                        // example after an earlier post already deleted it.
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
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// Pre-checks login availability in the database. Rows with a non-empty UserName become
        /// &lt;ImportUser Id LoginTitle Password/&gt; elements, Id being the zero-based row index.
        /// [sHrm].[pImportUserValidate] receives them as one XML string, and any text in the first
        /// cell of its first result row is shown as the error. With no rows at all the procedure
        /// still receives "&lt;Table&gt;&lt;/Table&gt;", because the builder never stays empty.
        /// </summary>
        private async Task CheckUserAvaliblity(DataSet objDs)
        {
            XMLConversion objXMLConvert = new XMLConversion();
            string UserId = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder strDetailXmlDoc = new StringBuilder();
            string rootNodeDetail = "ImportUser";
            strDetailXmlDoc.Append("<Table>");
            for (int rowno = 0; rowno <= objDs.Tables[0].Rows.Count - 1; rowno++)
            {
                // Rows with a blank UserName are left out of this pre-check. GetXmlString reports
                // them later as "User Name Cannot be blank".
                if (objDs.Tables[0].Rows[rowno]["UserName"].ToString() != "" && objDs.Tables[0].Rows[rowno]["UserName"].ToString().Length > 0)
                {
                    strDetailXmlDoc.Append("<" + rootNodeDetail + " ");
                    strDetailXmlDoc.Append("Id = '" + rowno + "' ");
                    // Values are escaped with XMLConversion.ReplaceXMLSymbols here, not with
                    // ReplaceSpecialChar, because this XML goes to a different procedure than the
                    // import itself.
                    strDetailXmlDoc.Append("LoginTitle = '" + objXMLConvert.ReplaceXMLSymbols(objDs.Tables[0].Rows[rowno]["UserName"].ToString()) + "' ");
                    strDetailXmlDoc.Append(" Password  = '" + objXMLConvert.ReplaceXMLSymbols(objDs.Tables[0].Rows[rowno]["Password"].ToString()) + "' ");
                    strDetailXmlDoc.Append("/>");
                }
            }
            strDetailXmlDoc.Append("</Table>");
            strDetailXmlDoc.ToString();
            string ValidatedEmployeeAvaliblity = "";
            if (strDetailXmlDoc.ToString() != "" && strDetailXmlDoc.ToString() != null)
            {
                var dsResult = await clConnObj.getDataSetAsync("[sHrm].[pImportUserValidate]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rXml", SqlDbType.VarChar, strDetailXmlDoc.ToString()) });
                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    ValidatedEmployeeAvaliblity = dsResult.Tables[0].Rows[0][0].ToString();
                }
            }
            if (ValidatedEmployeeAvaliblity != "")
            {
                TempData["ErrorMessage"] = ValidatedEmployeeAvaliblity;

            }
            else
            {
                // Validate was empty when OnPostImport called this method, so this normally
                // continues to GetXmlString and the full per-row validation.
                if (Validate == "")
                {
                    await GetXmlString(objDs);
                }
                else
                {
                    TempData["ErrorMessage"] = Validate;
                }
            }

        }
        /// <summary>
        /// Rewrites markup characters into #-prefixed tokens: "&amp;#160;" is removed, and &amp;
        /// &gt; " &lt; ' become #amp; #gt; #quot; #lt; #39;. The &amp; replacement comes after the
        /// &amp;#160; removal so that sequence is still intact when it is stripped. Callers double
        /// apostrophes first, so "O'Neil" becomes "O''Neil" and then "O#39;#39;Neil".
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&#160;", "");
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");

            return str;
        }
        /// <summary>
        /// Turns &amp;amp; &amp;gt; &amp;quot; &amp;lt; and &amp;39; back into characters, then
        /// strips any remaining "amp;". Trace: "x&amp;amp;amp;y" becomes "x&amp;amp;y" after the
        /// first replacement and "x&amp;y" after the last. It does not reverse the #-tokens
        /// produced by ReplaceSpecialChar.
        /// </summary>
        private static string ReplaceReverseSpecialChar1(string str)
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
        /// Validates every spreadsheet row and builds the import XML. It then calls UploadString,
        /// which imports only if Validate is still empty. The expected column order is 0 user type,
        /// 1 employee code, 2 user name, 3 display name, 4 password, 5 role, 6 sub location, 7
        /// email, 8 mobile.
        /// </summary>
        private async Task<string> GetXmlString(DataSet objDs)
        {
            bool IsObsolete = false;
            string UserId = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder StrXmlDoc = new StringBuilder();
            System.Data.DataTable dt = objDs.Tables[0];
            // Active roles of the organisation, with columns RolId and Title; the role column is
            // looked up here by title. Despite its name, Dslocation holds roles.
            var Dslocation = await clConnObj.getDataSetAsync("select Id as RolId,Title from sSecurity.tRole where IsObsolete=@rIsObsolete and OrgId = @rOrgId", CommandType.Text, new SqlParameter[] { new clConn(strConnectionString).GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()) });

            // Existing users from the RoleDetails query. The filter below relies on it having
            // UserName and Code columns to detect names already taken by another employee code.
            var DsUser = await clConnObj.getDataSetAsync(Queries.CommonSpNameList.RoleDetails, CommandType.Text, new SqlParameter[] { new clConn(strConnectionString).GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()) });
            // Store locations of the organisation, with columns LocationMainId and Title; the sub
            // location column is looked up here by title.
            var Dslocation1 = await clConnObj.getDataSetAsync("select Id as LocationMainId,Title from sIp.tStoreLocationMaster where OrgId =@rOrgId", CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()) });
            // rowCnt is incremented before each row is processed, so the first data row is
            // reported as "Line No 2", matching the spreadsheet row below the header.
            int rowCnt = 1;
            string RootNode = "ImportUser";
            StrXmlDoc.Append("<Table>\r\n");

            if (dt != null)
            {
                string column7String = dt.Columns[0].ToString();
                foreach (DataRow row in dt.Rows)
                {

                    // Processing stops at the first row whose user type, user name, display name
                    // and password are all blank. Any rows after it are ignored even if they
                    // contain data.
                    if (string.IsNullOrEmpty(row[0].ToString().Trim()) && (string.IsNullOrEmpty(row[2].ToString().Trim()) && (string.IsNullOrEmpty(row[3].ToString().Trim())) && (string.IsNullOrEmpty(row[4].ToString().Trim()))))
                    {
                        break;
                    }
                    rowCnt = rowCnt + 1;
                    // Every processed row gets an element, even when some fields fail validation.
                    // Failed fields are left out of the element and reported through Validate
                    // instead.
                    StrXmlDoc.Append("<" + RootNode + " ");

                    if (row[0].ToString().Trim() != null && row[0].ToString().Trim() != "")
                    {
                        // User type is limited to 10 characters after trimming. Longer values are
                        // reported and not written to the XML.
                        if (row[0].ToString().Trim().Length > 10)
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " User Type cannot accept more than 10 characters.";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + " User Type cannot accept more than 10 characters.";
                            }
                        }
                        else { StrXmlDoc.Append("UserType = '" + ReplaceSpecialChar(row[0].ToString().Trim().Replace("'", "''")) + "' "); }

                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " User Type Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + rowCnt.ToString() + " User Type Cannot be blank.";
                        }

                    }

                    string EmployeeRow0 = "Employee";
                    // The comparison is case-insensitive, so "employee" or "EMPLOYEE" also make
                    // the employee code mandatory. For any other user type the code is optional
                    // and an empty EmployeeCode attribute is written.
                    if (EmployeeRow0.ToUpper() == row[0].ToString().Trim().ToUpper())
                    {

                        if (row[1].ToString().Trim() != null && row[1].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("EmployeeCode = '" + ReplaceSpecialChar(row[1].ToString().Trim().Replace("'", "''")) + "' ");
                            // The cell is rewritten after the attribute is appended, so dsResult
                            // shows the decoded text while the XML keeps the escaped form.
                            row[1] = ReplaceReverseSpecialChar1(row[1].ToString().Trim());
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Employee Code Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + "  Employee Code Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        if (row[1].ToString().Trim() != null && row[1].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("EmployeeCode = '" + ReplaceSpecialChar(row[1].ToString().Trim().Replace("'", "''")) + "' ");
                            
                        }
                        else
                        {
                            StrXmlDoc.Append("EmployeeCode = '' ");
                        }
                    }

                    if (row[2].ToString().Trim() != null && row[2].ToString().Trim() != "")
                    {
                        // DataTable.Select over the uploaded sheet itself. More than one match
                        // means the same user name appears on at least two rows. Each of those
                        // rows is reported, and none of them writes a UserName attribute.
                        var UserNameCheck = objDs.Tables[0].Select("UserName = '" + ReplaceSpecialChar(row[2].ToString().Trim().Replace("'", "''")) + "'");
                        // Matches an existing user with this name whose Code does not match the
                        // row's employee code. An existing login that belongs to the same employee
                        // code does not block the row.
                        var UserNameToCheck = DsUser.Tables[0].Select("UserName = '" + ReplaceSpecialChar(row[2].ToString().Trim().Replace("'", "''")) + "' AND Code NOT LIKE '" + ReplaceSpecialChar(row[1].ToString().Trim().Replace("'", "''")) + "'");
                        if (UserNameCheck.Length > 1)
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " User Name Cannot be same in list.";
                        }
                        else if (UserNameToCheck.Length > 0)
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " User Name already exists.";
                        }
                        else
                        {
                            StrXmlDoc.Append("UserName = '" + ReplaceSpecialChar(row[2].ToString().Trim().Replace("'", "''")) + "' ");
                            row[2] = ReplaceReverseSpecialChar1(row[2].ToString().Trim());
                        }
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " User Name Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + rowCnt.ToString() + "  User Name Cannot be blank.";
                        }
                    }
                    if (row[3].ToString().Trim() != null && row[3].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("DisplayName = '" + ReplaceSpecialChar(row[3].ToString().Trim().Replace("'", "''")) + "' ");
                        row[3] = ReplaceReverseSpecialChar1(row[3].ToString().Trim());
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Display Name Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + rowCnt.ToString() + "  Display Name Cannot be blank.";
                        }
                    }
                    if (row[4].ToString().Trim() != null && row[4].ToString().Trim() != "")
                    {
                        // Strong-password checking depends on the Security.IsEnableStrongPassword
                        // user configuration value. When it is off, any non-blank password is
                        // accepted.
                        if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Security.IsEnableStrongPassword")))
                        {
                            // ValidatePassword also refreshes MinimumCharacter, which the failure
                            // message on the following lines uses.
                            var CheckPassword = await ValidatePassword(row[4].ToString().Trim().Replace("'", "''"));
                            if (!CheckPassword)
                            {
                                var Message = " Line No " + rowCnt.ToString() + " Password should between " + MinimumCharacter + " to 15 characters, 1 Uppercase & 1 lowercase Alphabet, 1 Numeric & 1 Special character.";

                                if (!string.IsNullOrEmpty(Validate))
                                { Validate = Validate + Environment.NewLine + Message; }
                                else
                                {
                                    Validate = Message;
                                }

                            }
                            else
                            {
                                // Only a hash goes into the XML. It is computed from the trimmed
                                // text with apostrophes doubled and then passed through
                                // ReplaceReverseSpecialChar1. The cell is then overwritten, so
                                // dsResult shows the decoded plain text.
                                StrXmlDoc.Append("Password = '" + LordeFen.Core.Common.Common.EncryptToHashString(ReplaceReverseSpecialChar1(row[4].ToString().Trim().Replace("'", "''")), Configuration) + "' ");
                                row[4] = ReplaceReverseSpecialChar1(row[4].ToString().Trim());
                            }
                        }

                        else
                        {
                            StrXmlDoc.Append("Password = '" + LordeFen.Core.Common.Common.EncryptToHashString(ReplaceReverseSpecialChar1(row[4].ToString().Trim().Replace("'", "''")), Configuration) + "' ");
                            row[4] = ReplaceReverseSpecialChar1(row[4].ToString().Trim());
                        }
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Password Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + rowCnt.ToString() + "  Password Cannot be blank.";
                        }
                    }
                    if (row[5].ToString().Trim() != null && row[5].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("Role = '" + ReplaceSpecialChar(row[5].ToString().Trim().Replace("'", "''")) + "' ");
                        // The role cell is HTML-decoded in place. The title lookups further down
                        // use this decoded value.
                        row[5] = System.Web.HttpUtility.HtmlDecode(row[5].ToString().Trim());
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Role Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + rowCnt.ToString() + "  Role Cannot be blank.";
                        }
                    }

                    string ValidatedRow5 = "";

                    Dslocation.Tables[0].Select("Title = '" + ReplaceSpecialChar(row[5].ToString().Trim().Replace("'", "''")) + "'");
                    // Select returns no rows when the title is unknown, so the [0] index throws
                    // and the catch leaves the value empty. DataTable string comparisons ignore
                    // case by default, so "admin" finds a role titled "Admin".
                    try { ValidatedRow5 = Dslocation.Tables[0].Select("Title = '" + row[5].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[1].ToString(); }
                    catch { ValidatedRow5 = ""; }
                    string RolId = "";
                    Dslocation.Tables[0].Select("Title = '" + ReplaceSpecialChar(row[5].ToString().Trim().Replace("'", "''")) + "'");
                    try { RolId = Dslocation.Tables[0].Select("Title = '" + row[5].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[0].ToString(); }
                    catch { RolId = ""; }
                    // RolId is written only when the role was found. An unknown role has no RolId
                    // attribute and is reported by the check below.
                    if (RolId != "")
                    {
                        StrXmlDoc.Append("RolId = '" + Convert.ToInt64(RolId) + "' ");
                    }
                    // Compares the matched title with the cell, ignoring case. A blank role
                    // matches the empty fallback, so it produces only the "Role Cannot be blank"
                    // message and not a "Cannot be Found" one.
                    if (ValidatedRow5.ToUpper() != row[5].ToString().Trim().ToUpper())
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + "  " + row[5].ToString().Trim() + "  Cannot be Found.";
                        }
                        else
                        {
                            Validate = " Line No  " + rowCnt.ToString() + "  " + row[5].ToString().Trim() + "  Cannot be Found.";
                        }
                    }
                    if (row[6].ToString().Trim() != null && row[6].ToString().Trim() != "")
                    {
                        // The attribute value drops apostrophes entirely, while the lookups below
                        // escape them by doubling for the Select filter.
                        StrXmlDoc.Append("SubLocationName = '" + ReplaceSpecialChar(row[6].ToString().Trim().Replace("'", "")) + "' ");
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Sub Location Name Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + rowCnt.ToString() + "  Sub Location Name Cannot be blank.";
                        }
                    }

                    string SubLocationID = "";
                    Dslocation1.Tables[0].Select("Title = '" + row[6].ToString().Trim().Replace("'", "''") + "'");
                    // Same lookup pattern as for roles: the first store location with a matching
                    // title supplies LocationMainId, and no match leaves SubLocationID empty.
                    try { SubLocationID = Dslocation1.Tables[0].Select("Title = '" + row[6].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[0].ToString(); }
                    catch { SubLocationID = ""; }
                    if (SubLocationID != "")
                    {
                        StrXmlDoc.Append("SubLocationId = '" + Convert.ToInt64(SubLocationID) + "' ");
                    }

                    string ValidatedSubLocation = "";
                    Dslocation1.Tables[0].Select("Title = '" + row[6].ToString().Trim().Replace("'", "''") + "'");
                    try { ValidatedSubLocation = Dslocation1.Tables[0].Select("Title = '" + row[6].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[1].ToString(); }
                    catch { ValidatedSubLocation = ""; }
                    // As with roles, a blank sub location equals the empty fallback, so it is
                    // reported only as blank and not as not found.
                    if (ValidatedSubLocation.ToUpper() != row[6].ToString().Trim().ToUpper())
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + "  " + row[6].ToString().Trim().ToString() + "  Cannot be Found.";
                        }
                        else
                        {
                            Validate = " Line No  " + rowCnt.ToString() + "  " + row[6].ToString().Trim().ToString() + "  Cannot be Found.";
                        }
                    }
                    // Email is validated and written only for the OTHER user type with a non-empty
                    // cell. Email is optional, so a blank email on an OTHER row is simply omitted.
                    if (row[0].ToString().Trim().ToUpper() == "OTHER" && !string.IsNullOrEmpty(row[7].ToString()))
                    {
                        Regex regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
                        Match match = regex.Match(row[7].ToString().Trim());
                        if (!match.Success)
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + "  " + row[7].ToString().Trim().ToString() + " Email not in proper format.";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + "  " + row[7].ToString().Trim().ToString() + "   Email not in proper format.";
                            }
                        }
                        else
                        {
                            StrXmlDoc.Append("Email = '" + ReplaceSpecialChar(row[7].ToString().Trim().Replace("'", "''")) + "' ");
                        }
                    }

                    // For EMPLOYEE rows a provided email or mobile is not imported. An empty
                    // attribute is written instead, and nothing at all when the cell is blank.
                    if (row[0].ToString().Trim().ToUpper() == "EMPLOYEE" && !string.IsNullOrEmpty(row[7].ToString()))
                    {
                        StrXmlDoc.Append("Email = '' ");
                    }
                    if (row[0].ToString().Trim().ToUpper() == "EMPLOYEE" && !string.IsNullOrEmpty(row[8].ToString()))
                    {
                        StrXmlDoc.Append("Mobile = '' ");
                    }
                    // Mobile numbers for OTHER rows are written escaped, with no format check.
                    if (row[0].ToString().Trim().ToUpper() == "OTHER" && !string.IsNullOrEmpty(row[8].ToString()))
                    {
                        StrXmlDoc.Append("Mobile = '" + ReplaceSpecialChar(row[8].ToString().Trim().Replace("'", "''")) + "' ");
                    }
                    StrXmlDoc.Append("/>\r\n");
                    // Updated after each emitted row, so after N rows RecordNo is N + 1.
                    RecordNo = rowCnt;
                }
            }

            StrXmlDoc.Append("</Table>");

            await UploadString(StrXmlDoc.ToString(), objDs);
            return objDs.ToString();
        }
        /// <summary>
        /// Sends the XML to ImportUsersDB.ImportUsers only while Validate is empty. Otherwise
        /// Validate itself is shown as the error. Exceptions here set a user-facing error that
        /// includes the exception message, and are also logged.
        /// </summary>
        public async Task UploadString(string StrXmlDoc, DataSet objDs)
        {
            try
            {
                // Always true for the XML built by GetXmlString, because it begins with "<Table>".
                if (StrXmlDoc.Length > 0)
                {
                    ImportUsersDB objUpDwnLD = new ImportUsersDB(strConnectionString);
                    StatusInfo objStatus;
                    string Data = "";
                    System.Data.DataTable dt = objDs.Tables[0];
                    if (Validate == null || Validate == "")
                    {
                        Data = "1";
                    }
                    else
                    {
                        Data = "Validate";
                    }
                    if (Data == "1")
                    {

                        // Passes the caller's organisation, user and location from the session, so
                        // imported users are created in the importing user's organisation.
                        objStatus = await objUpDwnLD.ImportUsers(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, StrXmlDoc, SecuritySession.UserProfile.LocationId);

                        // -101 means an employee code in the XML has no matching employee;
                        // StatusText carries the offending code or codes. Every other StatusId is
                        // handled as success below.
                        if (Convert.ToInt32(objStatus.StatusId) == -101)
                        {
                            TempData["ErrorMessage"] = "Employee Code Not Found In Employee Please Check Employee Code Like " + objStatus.StatusText.ToString();
                        }
                        if (Convert.ToInt32(objStatus.StatusId) != -101)
                        {
                            dsResult = objDs;
                            // Rows.Count counts every sheet row, while RecordNo - 1 counts only
                            // rows processed before the first fully blank row. For example, 10
                            // sheet rows with row 8 blank report 10 total and 7 imported.
                            if (Convert.ToInt32(objDs.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                            { listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count.ToString() + "   ,  Total No Records Import : " + (RecordNo - 1).ToString();  }
                            else
                            { listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count.ToString() + "  ,  Total No Records Import : " + (RecordNo - 1).ToString(); }
                            // An audit entry is written only when the session has a non-zero user
                            // id.
                            if (SecuritySession.UserProfile.UserId != 0)
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.BaseframeworkScreenId.Utilities.ImportUsers, "Import", 0, "", (int)BaseFrameworkBE.LogTypes.CRUD, (int)BaseFrameworkBE.LogFeatures.User, false);
                            }
                            // The limit is checked again after the import. -104 here still means
                            // the save happened, hence the "Saved Successfully" title combined
                            // with the limit warning.
                            var CheckLicencedUserLimit = await SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId);
                            if (CheckLicencedUserLimit == -104)
                            {
                                TempData["WarningTitle"] = "Saved Successfully !";
                                TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                                return;
                            }
                            else
                            {

                                TempData["Message"] = "User Successfully imported into system";
                            }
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
                TempData["ErrorMessage"] = "Error on Import users Error is : " + ex.Message;
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Checks the password against a lookahead pattern, with the minimum length read from
        /// configuration on each call. It requires total length between the minimum and 15, at
        /// least one character from $@!%*?&amp;#, a digit, an uppercase and a lowercase letter, and
        /// no leading dot or newline. With a minimum of 8, "Abcdef1!" passes and "Abcdefg1" fails
        /// for lack of a special character.
        /// </summary>
        private async Task<bool> ValidatePassword(string password)
        {
            string input = password;
            int min = await MinimumPasswordCharactersConfigration();
            // The tripled braces in the interpolated string produce literal braces around min,
            // giving a quantifier such as {8,15}.
            string passwordRegex = $"(?=^.{{{min},15}}$)((?=.*\\d)|(?=.*\\W+))(?![.\\n])(?=.*[$@$!%*?&#])(?=.*[0-9])(?=.*[A-Z])(?=.*[a-z]).*$";
            Regex strongPassword = new Regex(@passwordRegex);

            var IsStrongPassword = strongPassword.IsMatch(input);
            if (!IsStrongPassword)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the first column of the first row returned for the organisation, falling back to
        /// Startup.DefaultOrgId when there is no user profile, and stores it in MinimumCharacter.
        /// With no rows or on any exception, the current MinimumCharacter is returned unchanged.
        /// </summary>
        public async Task<int> MinimumPasswordCharactersConfigration()
        {
            try
            {
                string sqlQuery = Queries.CommonSpNameList.Getsp_GetConfigurationWithParam;
                var RedirectScreenConfigration = await clConnObj.getDataSetAsync(sqlQuery, System.Data.CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt,
                                            SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : Startup.DefaultOrgId) });
                System.Data.DataTable MinimumPasswordCharactersConfigration = RedirectScreenConfigration.Tables[0];
                if (MinimumPasswordCharactersConfigration.Rows.Count > 0)
                {
                    // A DBNull or non-numeric value throws here; the catch then returns the
                    // previous MinimumCharacter.
                    MinimumCharacter = Convert.ToInt32(MinimumPasswordCharactersConfigration.Rows[0][0]);
                }
                return MinimumCharacter;
            }
            catch
            {
                return MinimumCharacter;
            }
        }
        /// <summary>
        /// Shape of the items in the bound Employeelist property: an employee id with code, photo
        /// and sign strings.
        /// </summary>
        public class GetEmployeeList
        {
            public long EmployeeId { get; set; }
            public string code { get; set; }
            public string photo { get; set; }
            public string sign { get; set; }
        }
    }
}
