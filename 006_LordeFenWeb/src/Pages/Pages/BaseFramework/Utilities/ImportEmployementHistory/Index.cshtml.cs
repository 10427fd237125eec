/*
 * Imports employment history rows from a spreadsheet that was already saved on the server. The
 * file sits under the web root's Content folder, in a subfolder named after the signed-in user's
 * organisation, and its name is held in session under "FileName". OnPostImport reads the file into
 * a DataSet, deletes the file, caps the sheet at 500 rows and runs two shared validators against
 * field definitions fetched for "Employment_History". When both pass, GetEmployementHistoryDatas
 * checks each row, builds one XML document of Employee elements and sends it to a stored procedure
 * in a single call. The private Validate field carries error text from the validators into the
 * per-row checks, and TempData carries messages back to the page.
 */
#region Directives
using Microsoft.AspNetCore.Mvc;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using Microsoft.AspNetCore.Hosting;
using System.Data;
using System.Text;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;

#endregion


namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportEmployementHistory
{
    public class IndexModel : MasterPageModel
    {
        #region Constructor and Variables


        /// <summary>
        /// Connection settings used by both lazily built helpers below; assigned in the constructor
        /// from configuration, separately from the options instance handed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;



        public string? ScreenName { get; set; }

        [BindProperty]
        public IFormFile? Upload { get; set; }
        /// <summary>
        /// Summary text of rows read versus rows imported, set only after the stored procedure
        /// call.
        /// </summary>
        [BindProperty]
        public string? TotalNoImport { get; set; }
        /// <summary>
        /// Count of rows turned into XML elements before the first fully blank row; rewritten on
        /// each loop pass.
        /// </summary>
        [BindProperty]
        public int RecordNo { get; set; }

        /// <summary>
        /// Receives the first sheet's table after a successful import.
        /// </summary>
        [BindProperty]
        public DataTable _dtEmployeeHistoryObj { get; set; }
        private readonly IWebHostEnvironment Env;
        public readonly IHttpContextAccessor _httpContextAccessor;


        /// <summary>
        /// Accumulated error text; the empty string means no errors, and every check compares
        /// against "", so it must start empty rather than null. Razor Pages build a new page model
        /// per request, so errors do not carry across posts.
        /// </summary>
        private string Validate = "";
        #endregion

        #region Constructors

        /// <summary>
        /// Any exception is logged and not rethrown. Because the accessor and environment are
        /// assigned after the connection and title lookups, a failure in either lookup leaves those
        /// two members unset.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment environment, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportEmployeementHistory, strConnectionString);
                _httpContextAccessor = httpContextAccessor;
                Env = environment;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Common Objects

        /// <summary>
        /// Each access builds a fresh clConn over the same connection settings, so no connection
        /// object is kept between calls.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }


        /// <summary>
        /// Same pattern: a new security helper per access, sharing the connection settings and
        /// request accessor.
        /// </summary>
        public SecurityCommonFunctionsDB SecurityCommonFunctionsDBObj
        {
            get
            {
                return new SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
            }
        }

        #endregion

        #region Events

        public void OnGet()
        {

        }

        public ActionResult OnPost()
        {
            return Page();
        }

        /// <summary>
        /// Returns the organisation id as JSON, or "0" when the profile check yields an empty
        /// string.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile) != "")
            {
                return new JsonResult((SecuritySession.UserProfile.OrgId.ToString()));

            }
            else
            {
                return new JsonResult("0");
            }
        }

        /// <summary>
        /// Requires an uploaded file name in session; without one the page returns with a prompt
        /// and nothing is read.
        /// </summary>
        public async Task<IActionResult> OnPostImport()
        {

            if (HttpContext.Session.GetString("FileName") != null)
            {
                try
                {

                    // Example: web root "/app/wwwroot", organisation 12 and session name
                    // "hist.xlsx" give "/app/wwwroot/Content/12/hist.xlsx"; DeleteUploadedFile
                    // rebuilds the same path.
                    string filePath = Env.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("FileName");

                    Boolean blnFile = System.IO.File.Exists(filePath);
                    if (blnFile)
                    {
                        DataSet dsExcelData = ExportToExcelCommon.ReadExcelDataSet(filePath);

                        // The file is removed straight after reading, before any validation, so a
                        // failed import requires the file to be uploaded again.
                        DeleteUploadedFile();



                        // The limit counts every row of the first table, trailing blank rows
                        // included, even though the row loop later stops at the first blank row.
                        if (dsExcelData.Tables[0].Rows.Count > 500)
                        {
                            TempData["ErrorMessage"] = "You can not import more then 500 examination data";
                        }
                        else
                        {
                            // An empty sheet sets no message and falls through to the final
                            // Page().
                            if (dsExcelData.Tables[0].Rows.Count > 0)
                            {
                                string strQuery = LordeFen.Infrastructure.StoredProcedures.WebspRetrievePortalData;
                                // Fetches the field definitions that ValidateImportFields compares
                                // the sheet against.
                                DataSet? dt = await clConnObj.getDataSetAsync(strQuery, CommandType.Text,
                                    clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.NVarChar, "Employment_History"));



                                // Plain assignment resets Validate for this request, and the
                                // file-level check is then appended; only an empty result lets the
                                // row import run.
                                Validate = ExportToExcelCommon.ValidateImportFields(dt, dsExcelData);
                                Validate += ExportToExcelCommon.ValidateImportFile(dsExcelData.Tables[0]);
                                if (Validate == "")
                                {
                                    await GetEmployementHistoryDatas(dsExcelData);
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = Validate;
                                }
                            }
                        }
                    }
                    else if (!blnFile)
                    {
                        TempData["ErrorMessage"] = "File not found !! Check file is uploaded to server and have proper permission to access it";
                        return Page();
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Please upload file";
                        return Page();
                    }

                }
                catch (Exception ex)
                {
                    // Errors are logged but no message is put in TempData, so the page reloads
                    // without explaining the failure.
                    Log.Error(ex, ex.Message);
                    return Page();
                }
            }
            else
            {
                TempData["ErrorMessage"] = "Please import a file first";
                return Page();
            }


            return Page();

        }


        //Get the Data from Excel
        private async Task<ActionResult> GetEmployementHistoryDatas(DataSet dtExcelData)
        {

            try
            {
                // All rows go into one XML string under an Employees root, so the stored procedure
                // receives the whole batch in a single parameter.
                StringBuilder strEmployementHistoryXML = new StringBuilder();
                strEmployementHistoryXML.Append("<Employees>");
                // i starts at 1 and is incremented before use, so the first data row (k = 0) is
                // reported as Line No 2, matching a sheet whose first row is the header.
                int i = 1;
                int j = 0;
                // Loads every employee code of the current organisation once, so each row's code
                // can be checked in memory.
                string strQuery = "select Code from sHrm.tEmployeeMaster where OrgId = @rOrgId";

                DataSet? ds = await clConnObj.getDataSetAsync(strQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


                for (int k = 0; k <= dtExcelData.Tables[0].Rows.Count - 1; k++)
                {

                    //Checking for Last Row
                    if (string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[k]["Employee Code"].ToString().Trim()) &&
                        string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[k]["Previous Company Name"].ToString().Trim()) &&
                        string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[k]["Duration"].ToString().Trim()) &&
                        string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[k]["Nature Of Work"].ToString().Trim()) &&
                        string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[k]["Exposure History"].ToString().Trim()))
                    {
                        // Stops at the first row whose five required columns are all blank; filled
                        // rows after it are ignored, and Job Description is not part of this test.
                        break;
                    }





                    i++;
                    j++;
                    strEmployementHistoryXML.Append("<Employee");
                    // Organisation and creating user come from the session profile, not from the
                    // sheet.
                    strEmployementHistoryXML.Append(" OrgId='" + SecuritySession.UserProfile.OrgId.ToString() + "'");
                    strEmployementHistoryXML.Append(" CreatedUserId='" + (SecuritySession.UserProfile.UserId).ToString() + "'");

                    //Employee Code
                    if(dtExcelData.Tables[0].Rows[k]["Employee Code"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[k]["Employee Code"].ToString().Trim() != "")
                    {

                        // The code is first unescaped by ReplaceReverseSpecialChar1, then stripped
                        // of single quotes, then XML-escaped. For example, "A&amp;B" becomes "A&B"
                        // and is written as "A&amp;B". The other text fields below only have
                        // single quotes removed.
                        strEmployementHistoryXML.Append(" EmployeeCode='" + System.Security.SecurityElement.Escape(ReplaceReverseSpecialChar1(dtExcelData.Tables[0].Rows[k]["Employee Code"].ToString()).Replace("'", "")) + "'");

                    }
                    else
                    {
                        // A blank code still lets the row be appended without an EmployeeCode
                        // attribute, but the non-empty Validate then stops the stored procedure
                        // call.
                        if(Validate != null && Validate != "")
                        {
                            Validate = Validate + System.Environment.NewLine + " Line No  " + i.ToString() + " Employee Code Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + i.ToString() + " Employee Code Cannot be blank.";
                        }
                    }
                    String filteredrow = "";
                    ds.Tables[0].Select("Code = '" + ReplaceReverseSpecialChar1(dtExcelData.Tables[0].Rows[k]["Employee Code"].ToString()).Replace("'", "''") + "'");
                    try
                    {
                        // Single quotes are doubled because DataTable.Select filter strings use
                        // quote-delimited literals. With no match, indexing [0] throws and the
                        // catch leaves filteredrow empty.
                        filteredrow = ds.Tables[0].Select("Code = '" + ReplaceReverseSpecialChar1(dtExcelData.Tables[0].Rows[k]["Employee Code"].ToString()).Replace("'", "''") + "'")[0].ItemArray[0].ToString();

                    }
                    catch
                    {
                        filteredrow = "";
                    }

                    // DataTable string comparison ignores case by default, and both sides are
                    // upper-cased here, so "e001" in the sheet matches "E001" in the master. A
                    // completely empty code gives "" on both sides and adds no not-found message.
                    if (filteredrow.ToUpper() != ReplaceReverseSpecialChar1(dtExcelData.Tables[0].Rows[k]["Employee Code"].ToString()).ToUpper())
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + System.Environment.NewLine + " Line No  Employee Code - " + i.ToString() + " " + dtExcelData.Tables[0].Rows[k]["Employee Code"].ToString() + "  Cannot be Found.";
                        }
                        else
                        {
                            Validate = " Line No  Employee Code -" + i.ToString() + "  " + dtExcelData.Tables[0].Rows[k]["Employee Code"].ToString() + "  Cannot be Found.";
                        }
                    }

                    //Previous Company Name
                    if (dtExcelData.Tables[0].Rows[k]["Previous Company Name"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[k]["Previous Company Name"].ToString().Trim() != "")
                    {
                        strEmployementHistoryXML.Append(" PreviousCompanyName='" + dtExcelData.Tables[0].Rows[k]["Previous Company Name"].ToString().Replace("'", "") + "'");
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + System.Environment.NewLine + " Line No  " + i.ToString() + " Previous Company Name Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + i.ToString() + " Previous Company Name Cannot be blank.";
                        }
                    }

                    //Duration
                    if (dtExcelData.Tables[0].Rows[k]["Duration"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[k]["Duration"].ToString().Trim() != "")
                    {
                        strEmployementHistoryXML.Append(" Duration='" + dtExcelData.Tables[0].Rows[k]["Duration"].ToString().Replace("'", "") + "'");
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + System.Environment.NewLine + " Line No  " + i.ToString() + " Duration Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + i.ToString() + " Duration Cannot be blank.";
                        }
                    }

                    //Nature Of Work
                    if (dtExcelData.Tables[0].Rows[k]["Nature Of Work"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[k]["Nature Of Work"].ToString().Trim() != "")
                    {
                        strEmployementHistoryXML.Append(" NatureOfWork='" + dtExcelData.Tables[0].Rows[k]["Nature Of Work"].ToString().Replace("'", "") + "'");
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + System.Environment.NewLine + " Line No  " + i.ToString() + " Nature Of Work Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + i.ToString() + " Nature Of Work Cannot be blank.";
                        }
                    }

                    //Exposure History
                    if (dtExcelData.Tables[0].Rows[k]["Exposure History"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[k]["Exposure History"].ToString().Trim() != "")
                    {
                        strEmployementHistoryXML.Append(" ExposureHistory='" + dtExcelData.Tables[0].Rows[k]["Exposure History"].ToString().Replace("'", "") + "'");
                    }
                    else
                    {
                        if (Validate != null && Validate != "")
                        {
                            Validate = Validate + System.Environment.NewLine + " Line No  " + i.ToString() + " Exposure History Cannot be blank.";
                        }
                        else
                        {
                            Validate = " Line No  " + i.ToString() + " Exposure History Cannot be blank.";
                        }
                    }

                    //Job Description
                    if (dtExcelData.Tables[0].Rows[k]["Job Description"].ToString().Trim().Length > 0 && dtExcelData.Tables[0].Rows[k]["Job Description"].ToString().Trim() != "")
                    {
                        // Job Description is optional; a blank value is still written as an empty
                        // attribute.
                        strEmployementHistoryXML.Append(" JobDescription='" + dtExcelData.Tables[0].Rows[k]["Job Description"].ToString().Replace("'", "") + "'");
                    }
                    else 
                    {
                        strEmployementHistoryXML.Append(" JobDescription=''");
                    }

                    strEmployementHistoryXML.Append(" />");
                    // With 10 sheet rows and the first blank row at k = 7, RecordNo ends at 7.
                    RecordNo = j;


                }
                strEmployementHistoryXML.Append("</Employees>");

                // Rows are saved only when neither the validators nor any row check added text, so
                // one bad row blocks the whole batch.
                if (Validate == "")
                {
                    if (strEmployementHistoryXML.Length > 0)
                    {

                        // The XML goes in a single VarChar parameter; the returned DataSet is not
                        // read afterwards.
                        DataSet? dsresult = await clConnObj.getDataSetAsync("[sHrm].[pImportEmployementHistory]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rXml", SqlDbType.VarChar, strEmployementHistoryXML.ToString()));
                        _dtEmployeeHistoryObj = dtExcelData.Tables[0];
                        // Both branches build the same wording apart from spacing. Example: 10
                        // rows read and 7 imported gives "Total Record of Rows : 10 , Total No
                        // Records Import : 7".
                        if (Convert.ToInt32(dtExcelData.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                        {
                            TotalNoImport = "List- Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count.ToString()
                                  + "   ,  Total No Records Import : " + RecordNo.ToString();
                        }
                        else
                        {
                            TotalNoImport = "List- Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count.ToString()
                                  + "  ,  Total No Records Import : " + RecordNo.ToString();
                        }





                        //Audit Trail Starts
                        if (SecuritySession.UserProfile != null)
                        {
                            // The audit entry is written only when a profile is present; the
                            // numeric arguments are passed exactly as they are.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20295, "Import", 0, "", (int)AuditCategory.Others, 2023);
                        }
                        //Audit Trail Ends

                        TempData["Message"] = "Imported Successfully";
                    }
                }
                else
                {
                    // Sends back every collected message, separated by newlines, so the user sees
                    // all failing rows at once.
                    TempData["ErrorMessage"] = Validate;
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                // The caller has normally deleted the file already; the existence check in
                // DeleteUploadedFile keeps this second attempt from failing.
                DeleteUploadedFile();
                TempData["ErrorMessage"] = "Error on Import Employement History Error is :"+System.Environment.NewLine+ ex.Message;
                
            }

            return Page();
        }




        /// <summary>
        /// Reverses HTML entity encoding. "&amp;amp;" is replaced first, so a double-encoded
        /// "&amp;amp;lt;" becomes "&amp;lt;" and then "&lt;". The final step drops any leftover
        /// "amp;", so "Tom&amp;amp;amp;Co" ends as "Tom&amp;Co".
        /// </summary>
        private string ReplaceReverseSpecialChar1(string str)
        {
            // Replacing Special HTML Charecter
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            // Maps the literal text "&39;" to an apostrophe.
            str = str.Replace("&39;", "'");
            str = str.Replace("amp;", "");
            return str;
        }


        //Deleting Uploaded File
        private void DeleteUploadedFile()
        {
            try
            {
                string filePath = Env.WebRootPath + "/Content/";

                // Deletes only when the file exists, so repeated calls after a successful delete
                // do nothing.
                if (System.IO.File.Exists(filePath + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("FileName")))
                {
                    System.IO.File.Delete(filePath + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("FileName"));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A failed delete is logged and sets an error message, which can replace a message
                // set earlier in the same request.
                TempData["ErrorMessage"] = "Error on Delete uploded file";
            }


        }








        #endregion
    }

}
