/*
 * Imports pre-joining employee records from a spreadsheet already saved under the web root for the
 * user's organisation. OnPostValidateDetails reads the sheet, checks that the required columns
 * exist and checks each cell against master tables loaded from the database, collecting every
 * problem into one message. When no problem is found, meargeDataTable turns titles into ids, fills
 * the remaining ids from defaults and stores the rows as JSON in session under "dtPrejoinee".
 * OnPostImport then builds an XML batch from that JSON for ImportPreJoinee. The session key
 * "FileName" links the steps and is cleared when validation fails, when an exception is caught and
 * after a save, while TempData carries the outcome back to the page.
 */
using Microsoft.AspNetCore.Mvc;
using System.Data;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using Serilog;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Http.Extensions;
using LordeFen.Infrastructure.Helper;
using Quartz;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using OfficeOpenXml;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Localization;
using System.Text;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using SkiaSharp;
using System.Text.RegularExpressions;
using System.Globalization;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportPreJoinEmployee
{
    /// <summary>
    /// Razor page model whose licence flag is worked out in the constructor and checked again
    /// before validation and after an import.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        public bool AllowEdit = false;
        public bool AllowCreate = false;

        /// <summary>
        /// Options passed to every data-access helper below. They are assigned in the constructor
        /// from getconnectionstring, while the injected options go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Supplies WebRootPath, the root under which the uploaded file is looked up.
        /// </summary>
        private readonly IWebHostEnvironment Env;
        public string ScreenName { get; set; }

        /// <summary>
        /// Set to true by OnGet when the company-required setting is on. The same setting decides
        /// whether a Company column is demanded and how CompanyId is filled.
        /// </summary>
        [BindProperty]
        public bool Permission { get; set; }

        /// <summary>
        /// Set to true once a file passes validation and has been merged. It goes back to false
        /// after a save that reaches the user check, or when validation throws.
        /// </summary>
        [BindProperty]
        public bool isHidden { get; set; }

		/// <summary>
		/// Receives the single merged table built by meargeDataTable. It stays null until that
		/// method runs.
		/// </summary>
		[BindProperty]
		public DataSet ResultDs { get; set; } = null!;

        /// <summary>
        /// True only when the organisation is configured for licensed employees and the limit check
        /// returned -104 at construction. See the constructor.
        /// </summary>
        [BindProperty]
        public bool IsLicensedEmployee { get; set; } = false;
        public IndexModel(
            IWebHostEnvironment _environment,
            IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            Env = _environment;
            // Every helper property below reads these options, so they must be assigned before
            // GetLicensedEmployee and GradeObject are used on the following lines.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.ImportPreJOIN, strConnectionString);
            // Both asynchronous calls are waited on with .Result because a constructor cannot
            // await. The organisation's configuration flag is read first, and then the limit is
            // checked for the same OrgId.
            IsLicensedEmployee = GetLicensedEmployee().Result;
            var licenseDetails = GradeObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId).Result;
            // The flag stays true only when both conditions hold: the configuration says licensed
            // and the check returns -104. Every other pair of results falls through to set it
            // false.
            if (licenseDetails == -104 && IsLicensedEmployee)
            {
                IsLicensedEmployee = true;
                return;
            }
            IsLicensedEmployee = false;
        }
        /// <summary>
        /// Each of these properties builds a new helper object on every read, so no connection or
        /// state is shared between two uses.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get { return new Core.Common.clConn(strConnectionString); }
        }
        private EmployeeDetailsDB GradeObject
        {
            get { return new EmployeeDetailsDB(strConnectionString); }
        }
        private ImportEmployeeDB ImportService
        {
            get { return new ImportEmployeeDB(strConnectionString); }
        }
        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }
        /// <summary>
        /// Handles GET. Permission becomes true when the user configuration value
        /// "sHrm.IsImportPreJoineeCompanyRequired" converts to true, and otherwise stays false.
        /// </summary>
        public void OnGet()
        {
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsImportPreJoineeCompanyRequired")))
            {
                Permission = true;
            }
            return;
        }
        /// <summary>
        /// Reads the IsLicensedEmployee column from the first row of the organisation's system
        /// configuration. If CheckDsIsNull does not pass, or any exception is logged, the result is
        /// false.
        /// </summary>
        public async Task<bool> GetLicensedEmployee()
        {
            bool IsLicensedEmployee = false;
            try
            {
                DataSet dsSystemConfigurationDetails = await SecurityServiceClient.GetSystemConfiguration(Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId));
                if (Core.Common.Common.CheckDsIsNull(dsSystemConfigurationDetails))
                {
                    IsLicensedEmployee = Convert.ToBoolean(dsSystemConfigurationDetails.Tables[0].Rows[0]["IsLicensedEmployee"].ToString());
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return IsLicensedEmployee;
        }
        /// <summary>
        /// Handles the validate post. Messages are appended to ValidateStr rather than returned
        /// early, so one submission reports every faulty cell. Only when the string is still empty
        /// after all checks are the rows merged and imported in the same request. Every path ends
        /// by returning the page.
        /// </summary>
        public async Task<ActionResult> OnPostValidateDetails()
        {
            try
            {
                string ValidateStr = "";
                // This step requires an earlier step to have stored the file name in session.
                // Without it, the message is set here and written out by the check at the end of
                // the method.
                if (string.IsNullOrEmpty(HttpContext.Session.GetString("FileName")))
                {
                    ValidateStr = "File not exists, Please import file again";
                }
                else
                {
                    if (IsLicensedEmployee)
                    {
                        // Re-checks the limit for licensed organisations before the file is read.
                        // On -104 the method returns with a warning and leaves FileName in
                        // session.
                        var licenseDetails = await GradeObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                        if (licenseDetails == -104)
                        {
                            TempData["WarningTitle"] = "Warning !";
                            TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                            return Page();
                        }
                    }
                    // The file is expected under the web root at Content/<OrgId>/<FileName>, with
                    // the name taken from session.
                    var FilePath = Env.WebRootPath + "/Content/"
                                               + SecuritySession.UserProfile.OrgId.ToString() + "/"
                                               + HttpContext.Session.GetString("FileName");

                    // If the file is absent, control goes to the else branch further down, which
                    // sets the "File not exists" message.
                    if (System.IO.File.Exists(FilePath) && !(string.IsNullOrEmpty(FilePath)))
                    {
                        DataTable dtDetails = new DataTable();
                        DataSet dtExcelData = ExportToExcelCommon.ReadExcelDataSet(FilePath);
                        // Any message from ValidateImportFile stops the method here, before the
                        // column and cell checks, and clears the file name.
                        ValidateStr += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                        if (!string.IsNullOrEmpty(ValidateStr))
                        {
                            TempData["ErrorMessage"] = ValidateStr;
                            HttpContext.Session.Remove("FileName");
                            return Page();
                        }
                        // An empty first sheet gets its own message. The data-row checks below
                        // depend on Tables[0] having rows.
                        if (dtExcelData == null || dtExcelData.Tables.Count <= 0 || dtExcelData.Tables[0].Rows.Count <= 0)
                        {
                            TempData["ErrorMessage"] = "File data not exists, Please import valid file";
                            HttpContext.Session.Remove("FileName");
                            return Page();
                        }
                        // One batch returns four result sets in a fixed order: gender (table 0),
                        // blood group (table 1), the company query from Query (table 2) and
                        // nationality (table 3). The literal Type column repeats that position, so
                        // the later filters can confirm it with "Type = n".
                        var sqlcmdstr = @"select Id,Title,1 as Type from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";
                        sqlcmdstr += @" select Id,Title,2 as Type from sCommon.tBloodGroupMaster where IsObsolete = @rIsObsolete";
                        sqlcmdstr += Query.GetCompanyDetailQueryActive();
                        sqlcmdstr += @" select Id,Nationality as Title,4 as Type from sCommon.tNationalityMaster where IsObsolete = @rIsObsolete";
						// @rIsObsolete is passed as false, so only non-obsolete master rows are
						// returned. @rorgid is not used by the three inline selects and is passed
						// along with the batch.
						var strValue = new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                            clConnObj.GetSqlParam("@rorgid", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())
                        };
                        var ds = await clConnObj.getDataSetAsync(sqlcmdstr, CommandType.Text, strValue);
                        // "-" is the title under which pGetDefaultValue is asked for defaults.
                        // meargeDataTable filters its rows on the same "-" title.
                        string Title = "-";
                        var sparam = new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, 10, Title)
                        };
                        DataSet DefaultDs = await clConnObj.getDataSetAsync("[sHrm].[pGetDefaultValue]", CommandType.StoredProcedure, sparam);
						string[] Cols;
                        // When the company setting is on, Company joins the ten always-required
                        // columns. Without it, a Company column in the sheet is neither required
                        // nor checked.
                        if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsImportPreJoineeCompanyRequired")))
                        {
                            Cols = new string[] { "FirstName", "MiddleName", "LastName", "DateOfBirth", "Gender", "BloodGroup", "MobileNo", "Email", "MedicalDate", "Company", "Nationality" };
                        }
                        else
                        {
                            Cols = new string[] { "FirstName", "MiddleName", "LastName", "DateOfBirth", "Gender", "BloodGroup", "MobileNo", "Email", "MedicalDate", "Nationality" };
                        }
                        var colmanNames = dtExcelData.Tables[0].Columns;
                        // Checks run column by column and then row by row. The messages therefore
                        // come out grouped by column, not by spreadsheet line.
                        for (int i = 0; i < Cols.Length; i++)
                        {
                            // A missing column adds one message, and none of its cells are
                            // checked. Other columns are still checked, so several missing columns
                            // are all reported.
                            if (!colmanNames.Contains(Cols[i].ToString()))
                            {
                                ValidateStr = ValidateStr + Cols[i].ToString() + " Column must be required" + System.Environment.NewLine;
                            }
                            else
                            {
                                string Col = Cols[i].ToString();
                                for (int num = 0; num < dtExcelData.Tables[0].Rows.Count; num++)
                                {
                                    string value = dtExcelData.Tables[0].Rows[num][Col].ToString();
                                    // Empty cells are allowed in MiddleName, LastName, BloodGroup,
                                    // MobileNo, Email and Nationality. An empty FirstName,
                                    // DateOfBirth, Gender, MedicalDate or listed Company is an
                                    // error.
                                    if (value == string.Empty && (Col != "MiddleName" && Col != "LastName" && Col != "BloodGroup" && Col != "MobileNo" && Col != "Email" && Col != "Nationality"))
                                    {
                                        ValidateStr = ValidateStr + Cols[i].ToString() + " Column should not be empty in line " + (num + 2).ToString()+ System.Environment.NewLine;
                                    }
                                    // A mobile number must parse as a long and be at most 12
                                    // characters long. For example, "9876543210" passes, "98 765"
                                    // fails the parse, and "98765432101234" parses but fails the
                                    // length check.
                                    if (Col == "MobileNo" && value != string.Empty)
                                    {
                                        long Result;
                                        if (!long.TryParse(value, out Result))
                                        {
                                            ValidateStr = ValidateStr + " MobileNo is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                        }
                                        else if (value.Length > 12)
                                        {
                                            ValidateStr = ValidateStr + " MobileNo is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                        }
                                    }
                                    // DateOfBirth starts an if/else-if chain that runs through
                                    // Email. Every branch skips empty values, and the MobileNo
                                    // check above stands outside the chain.
                                    if (Col == "DateOfBirth" && value != string.Empty)
                                    {
                                        // Only the text before the first space is parsed, which
                                        // drops a time part such as "05/03/1990 00:00:00". The
                                        // exact "dd/MM/yyyy" format rejects "5/3/1990" and
                                        // month-first dates such as "12/31/1990".
                                        var dt = value.Split(" ")[0];
                                        DateTime Dt;
                                        bool ValidDate = DateTime.TryParseExact(dt, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out Dt);
                                        if (!ValidDate)
                                        {
                                            ValidateStr = ValidateStr + "DateOfBirth is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                        }
                                    }
                                    else if (Col == "MedicalDate" && value != string.Empty)
                                    {
                                        var dt = value.Split(" ")[0];
                                        DateTime Dt;
                                        bool ValidDate = DateTime.TryParseExact(dt, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out Dt);
                                        if (!ValidDate)
                                        {
                                            ValidateStr = ValidateStr + " MedicalDate is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                        }
                                    }
                                    else if (Col == "Gender" && value != string.Empty)
                                    {
                                        // Single quotes are doubled so the value fits inside the
                                        // DataTable filter literal; for example, "O'Neil" becomes
                                        // 'O''Neil'. If the filter finds no row, the cell is
                                        // reported.
                                        var drows = ds.Tables[0].Select("Title = '" + value.Replace("'", "''") + "' and Type = 1");
                                        if (drows.Length != 0)
                                        {
                                            // A row found by the filter must also equal the cell
                                            // when both are upper-cased and the title is trimmed.
                                            // Otherwise the cell is still reported.
                                            if (value.ToUpper() != drows[0].ItemArray[1].ToString().Trim().ToUpper())
                                            {
                                                ValidateStr = ValidateStr + "Gender is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                            }
                                        }
                                        else
                                        {
                                            ValidateStr = ValidateStr + " Gender is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                        }
                                    }
                                    else if (Col == "BloodGroup" && value != string.Empty)
                                    {
                                        // Same two-stage match as Gender, this time against table
                                        // 1 with Type 2.
                                        var drows = ds.Tables[1].Select("Title = '" + value.Replace("'", "''") + "' and Type = 2");
                                        if (drows.Length != 0)
                                        {
                                            if (value.ToUpper() != drows[0].ItemArray[1].ToString().Trim().ToUpper())
                                            {
                                                ValidateStr = ValidateStr + " Blood Group is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                            }
                                        }
                                        else
                                        {
                                            ValidateStr = ValidateStr + " Blood Group is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                        }
                                    }
                                    else if (Col == "Company" && value != string.Empty)
                                    {
                                        // Entity-encoded text is turned back into characters
                                        // before the lookup, so "A &amp; B" is matched against a
                                        // master title "A & B".
                                        var drows = ds.Tables[2].Select("Title = '" + ReplaceReverseSpecialChar1(value).Trim().Replace("'", "''") + "' and Type = 3");
                                        if (drows.Length != 0)
                                        {
                                            // The decoded value is compared with the trimmed title
                                            // without being trimmed itself. Surrounding spaces
                                            // that pass the trimmed filter are therefore still
                                            // reported.
                                            if (ReplaceReverseSpecialChar1(value).ToUpper() != drows[0].ItemArray[1].ToString().Trim().ToUpper())
                                            {
                                                ValidateStr = ValidateStr + " Company is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                            }
                                        }
                                        else
                                        {
                                            ValidateStr = ValidateStr + " Company is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                        }
                                    }
                                    else if (Col == "Nationality" && value != string.Empty)
                                    {
                                        // Same two-stage match as Gender, against table 3, where
                                        // the nationality name has been aliased to Title.
                                        var drows = ds.Tables[3].Select("Title = '" + value.Replace("'", "''") + "' and Type = 4");
                                        if (drows.Length != 0)
                                        {
                                            if (value.ToUpper() != drows[0].ItemArray[1].ToString().Trim().ToUpper())
                                            {
                                                ValidateStr = ValidateStr + " Nationality is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                            }
                                        }
                                        else
                                        {
                                            ValidateStr = ValidateStr + " Nationality is not proper in line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                        }
                                    }
                                    else if (Col == "Email" && value != string.Empty)
                                    {
                                        Regex Re = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
                                        Match match = Re.Match(value);
                                        if (!match.Success)
                                        {
                                            ValidateStr = ValidateStr + " Email is not proper on line " + (num + 2).ToString() + " !" + System.Environment.NewLine;
                                        }
                                    }
                                }
                            }
                        }
                        // No messages means every check passed. The rows are merged into session
                        // JSON and OnPostImport runs in the same request, and its returned page is
                        // discarded here.
                        if (ValidateStr == "")
                        {
							isHidden = true;
							meargeDataTable(dtExcelData, ds, DefaultDs);
                            await OnPostImport();
						}
						else
                        {
                            // This message and the removal are repeated by the check after this
                            // block, which also catches the "File not exists" paths.
                            HttpContext.Session.Remove("FileName");
                            TempData["ErrorMessage"] = ValidateStr;
                        }
                    }
                    else
                    {
                        ValidateStr = "File not exists, Please import file again";
                    }
                }
				if (!string.IsNullOrEmpty(ValidateStr))
				{
                    HttpContext.Session.Remove("FileName");
					TempData["ErrorMessage"] = ValidateStr;
				}
			}
            catch (Exception ex)
            {
                // Any exception during validation, merging or the import call lands here. The file
                // name is dropped, so the user must upload again.
                isHidden = false;
                HttpContext.Session.Remove("FileName");
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }   
            return Page();
        }
        /// <summary>
        /// Builds the table that OnPostImport saves. It copies the sheet's columns as strings,
        /// appends id columns that default to "0" (StatusId to "10"), resolves gender, blood group,
        /// nationality and, when the setting is on, company ids from ds, and takes the other ids
        /// from the default rows in DefaultDs.
        /// </summary>
        public void meargeDataTable(DataSet ExcelDs, DataSet ds, DataSet DefaultDs)
        {
            var Ds = new DataSet();
            var dtDetails = new DataTable();
            // Holds the company-required setting. When it is true, CompanyId comes from the
            // sheet's Company column; when false, it comes from the default rows.
            var IsLicenseValueOff = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsImportPreJoineeCompanyRequired"));
			foreach (DataColumn dc in ExcelDs.Tables[0].Columns)
            {
                // The sheet's columns are copied first, in their original order. Rows.Add below
                // fills values by position, so each sheet value lands in the column of the same
                // name.
                dtDetails.Columns.Add(new DataColumn(dc.ColumnName, typeof(System.String)));
            }
            // The id columns are appended after the sheet columns. The shorter ItemArray from each
            // sheet row never reaches them, so they start at their DefaultValue.
            DataColumn Genderid = new DataColumn("GenderId", typeof(System.String));
			Genderid.DefaultValue = "0";
            dtDetails.Columns.Add(Genderid);
            DataColumn Bloodgroup = new DataColumn("BloodGroupId", typeof(System.String));
			Bloodgroup.DefaultValue = "0";
			dtDetails.Columns.Add(Bloodgroup);
            DataColumn Statusid = new DataColumn("StatusId", typeof(System.String));
			Statusid.DefaultValue = "10";
			dtDetails.Columns.Add(Statusid);
            DataColumn Deptid = new DataColumn("DeptId", typeof(System.String));
			Deptid.DefaultValue = "0";
			dtDetails.Columns.Add(Deptid);
            DataColumn Coompanyid = new DataColumn("CompanyId", typeof(System.String));
			Coompanyid.DefaultValue = "0";
			dtDetails.Columns.Add(Coompanyid);
            DataColumn Grouptypeid = new DataColumn("TypeGroupId", typeof(System.String));
			Grouptypeid.DefaultValue = "0";
			dtDetails.Columns.Add(Grouptypeid);
            DataColumn Typeid = new DataColumn("TypeId", typeof(System.String));
			Typeid.DefaultValue = "0";
			dtDetails.Columns.Add(Typeid);
            DataColumn SubTypeid = new DataColumn("SubTypeId", typeof(System.String));
			SubTypeid.DefaultValue = "0";
			dtDetails.Columns.Add(SubTypeid);
            DataColumn Gradeid = new DataColumn("GradeId", typeof(System.String));
			Gradeid.DefaultValue = "0";
			dtDetails.Columns.Add(Gradeid);
            DataColumn DesignationId = new DataColumn("DesignationId", typeof(System.String));
			DesignationId.DefaultValue = "0";
			dtDetails.Columns.Add(DesignationId);
            DataColumn Targetid = new DataColumn("TargetId", typeof(System.String));
			Targetid.DefaultValue = "0";
			dtDetails.Columns.Add(Targetid);
            DataColumn Employeeid = new DataColumn("EmpGroupId", typeof(System.String));
			Employeeid.DefaultValue = "0";
			dtDetails.Columns.Add(Employeeid);
			DataColumn Nationalityid = new DataColumn("NationalityId", typeof(System.String));
			Nationalityid.DefaultValue = "0";
			dtDetails.Columns.Add(Nationalityid);
			foreach (DataRow dr in ExcelDs.Tables[0].Rows)
            {
                // Each row's ItemArray has exactly as many values as the sheet columns, which come
                // first in dtDetails.
                dtDetails.Rows.Add(dr.ItemArray);
            }            
            for (int i = 0; i < dtDetails.Rows.Count; i++)
            {
                // StatusId is written again per row, with the same "10" as its column default.
                dtDetails.Rows[i]["StatusId"] = "10";
                // Uses the same two-stage match as validation. A row with no matching title keeps
                // GenderId "0", and the same holds for BloodGroupId and NationalityId below.
                var drows = ds.Tables[0].Select("Title = '" + dtDetails.Rows[i]["Gender"].ToString().Replace("'", "''") + "' and Type = 1");
                if (drows.Length != 0)
                {
                    if (dtDetails.Rows[i]["Gender"].ToString().ToUpper() == drows[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        dtDetails.Rows[i]["GenderId"] = drows[0].ItemArray[0];
                    }
                }
                var dr1 = ds.Tables[1].Select("Title = '" + dtDetails.Rows[i]["BloodGroup"].ToString().Replace("'", "''") + "' and Type = 2");
                if (dr1.Length != 0)
                {
                    if (dtDetails.Rows[i]["BloodGroup"].ToString().ToUpper() == dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        dtDetails.Rows[i]["BloodGroupId"] = dr1[0].ItemArray[0];
                    }
                }
                var dr4 = ds.Tables[3].Select("Title = '" + dtDetails.Rows[i]["Nationality"].ToString().Replace("'", "''") + "' and Type = 4");
                if (dr4.Length != 0)
                {
                    if (dtDetails.Rows[i]["Nationality"].ToString().ToUpper() == dr4[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        dtDetails.Rows[i]["NationalityId"] = dr4[0].ItemArray[0];
                    }
                }
                {
                    // Default rows are selected by t_Type, and the id is read from the second
                    // column (ItemArray[1]). Types 1 to 9 map to DeptId, CompanyId (setting off),
                    // TypeGroupId, TypeId, SubTypeId, GradeId, DesignationId, TargetId and
                    // EmpGroupId. A type with no row leaves that column at "0".
                    string DefaultTitle = "-";
                    var DefaultRows = DefaultDs.Tables[0].Select("t_Title = '" + DefaultTitle + "' and t_Type = 1");
                    if (DefaultRows.Length != 0)
                    {
                        dtDetails.Rows[i]["DeptId"] = DefaultRows[0].ItemArray[1];
                    }
                    if (!IsLicenseValueOff)
                    {
                        var DefaultRow = DefaultDs.Tables[0].Select("t_Title = '" + DefaultTitle + "' and t_Type = 2");
                        if (DefaultRow.Length != 0)
                        {
                            dtDetails.Rows[i]["CompanyId"] = DefaultRow[0].ItemArray[1];
                        }
                    }
                    else
                    {
                        // The Company text is decoded before the lookup, just as in validation, so
                        // "A &amp; B" matches the title "A & B".
                        var dr2 = ds.Tables[2].Select("Title = '" + ReplaceReverseSpecialChar1(dtDetails.Rows[i]["Company"].ToString()).Replace("'", "''") + "' and Type = 3");
                        if (dr2.Length != 0)
                        {
                            if (ReplaceReverseSpecialChar1(dtDetails.Rows[i]["Company"].ToString()).ToUpper() == dr2[0].ItemArray[1].ToString().Trim().ToUpper())
                            {
                                dtDetails.Rows[i]["CompanyId"] = dr2[0].ItemArray[0];
                            }
                        }
                    }
                    var dr3 = DefaultDs.Tables[0].Select("t_Title = '" + DefaultTitle + "' and t_Type = 3");
                    if (dr3.Length != 0)
                    {
                        dtDetails.Rows[i]["TypeGroupId"] = dr3[0].ItemArray[1];
                    }
                    var drTypeId = DefaultDs.Tables[0].Select("t_Title = '" + DefaultTitle + "' and t_Type = 4");
                    if (drTypeId.Length != 0)
                    {
                        dtDetails.Rows[i]["TypeId"] = drTypeId[0].ItemArray[1];
                    }
                    var dr5 = DefaultDs.Tables[0].Select("t_Title = '" + DefaultTitle + "' and t_Type = 5");
                    if (dr5.Length != 0)
                    {
                        dtDetails.Rows[i]["SubTypeId"] = dr5[0].ItemArray[1];
                    }
                    var dr6 = DefaultDs.Tables[0].Select("t_Title = '" + DefaultTitle + "' and t_Type = 6");
                    if (dr6.Length != 0)
                    {
                        dtDetails.Rows[i]["GradeId"] = dr6[0].ItemArray[1];
                    }
                    var dr7 = DefaultDs.Tables[0].Select("t_Title = '" + DefaultTitle + "' and t_Type = 7");
                    if (dr7.Length != 0)
                    {
                        dtDetails.Rows[i]["DesignationId"] = dr7[0].ItemArray[1];
                    }
                    var dr8 = DefaultDs.Tables[0].Select("t_Title = '" + DefaultTitle + "' and t_Type = 8");
                    if (dr8.Length != 0)
                    {
                        dtDetails.Rows[i]["TargetId"] = dr8[0].ItemArray[1];
                    }
                    var dr9 = DefaultDs.Tables[0].Select("t_Title = '" + DefaultTitle + "' and t_Type = 9");
                    if (dr9.Length != 0)
                    {
                        dtDetails.Rows[i]["EmpGroupId"] = dr9[0].ItemArray[1];
                    }
                }
            }
            Ds.Tables.Add(dtDetails);
            // The JSON keys are the dtDetails column names. OnPostImport reads them back into
            // GetSelectList by these names.
            string jsonDetails2 = clConnObj.DataTableToJSONArray(dtDetails, false);

            LordeFen.SessionHelper.SessionExtensions.SetObject(HttpContext.Session, "dtPrejoinee", jsonDetails2);
            // The same table is also kept on the page as ResultDs.
            ResultDs = Ds;
        }
        /// <summary>
        /// Saves the rows stored under "dtPrejoinee". Each row becomes one &lt;Employee&gt; element
        /// with attribute values, all wrapped in &lt;Employees&gt;, and the batch is passed to
        /// ImportPreJoinee with the user, organisation and location ids. Afterwards the licence
        /// limit is checked again to choose between a warning and a plain success message.
        /// </summary>
        public async Task<ActionResult> OnPostImport()
        {
            var ValidateReturnStr = string.Empty;
            var sbSbXMLDetails = new StringBuilder();
            var xmlDetails = string.Empty;
            var dtResult = LordeFen.SessionHelper.SessionExtensions.GetObject<object>(HttpContext.Session, "dtPrejoinee");
            // Sheet columns without a GetSelectList property, such as any extra column, are
            // dropped here. Only Company and the listed fields survive.
            var details = JsonConvert.DeserializeObject<List<GetSelectList>>(dtResult.ToString());
            try
            {
                // An empty row list is reported as a missing file and nothing is saved.
                if (details.Count <= 0)
                {
                        ValidateReturnStr = "File not exists, Please import file again";
                        HttpContext.Session.Remove("FileName");
                        TempData["ErrorMessage"] = ValidateReturnStr;
                }
                else
                {
                    sbSbXMLDetails.Append("<Employees>");
                    for (int i = 0; i < details.Count; i++)
                    {
                        sbSbXMLDetails.Append("<Employee");
                        // Each text value passes through XmlAttributeValue. Without it, a quote or
                        // ampersand would break the single-quoted attribute.
                        sbSbXMLDetails.Append(" FirstName='" + XmlAttributeValue(details[i].FirstName) + "'");
                        sbSbXMLDetails.Append(" MiddleName='" + XmlAttributeValue(details[i].MiddleName) + "'");
                        sbSbXMLDetails.Append(" LastName='" + XmlAttributeValue(details[i].LastName) + "'");
                        // Dates, validated as dd/MM/yyyy (a time part dropped), are written as yyyy-MM-dd.
                        sbSbXMLDetails.Append(" DateOfBirth='" + DateTime.ParseExact(details[i].DateOfBirth.Split(" ")[0], "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") + "'");
                        sbSbXMLDetails.Append(" Gender='" + XmlAttributeValue(details[i].Gender) + "'");
                        sbSbXMLDetails.Append(" BloodGroup='" + XmlAttributeValue(details[i].BloodGroup) + "'");
                        sbSbXMLDetails.Append(" MobileNo='" + XmlAttributeValue(details[i].MobileNo) + "'");
                        sbSbXMLDetails.Append(" Email='" + XmlAttributeValue(details[i].Email) + "'");
                        // Both dates were required non-empty and checked as dd/MM/yyyy during
                        // validation, so ParseExact succeeds for rows that passed. A failure there
                        // would be handled by the catch block.
                        sbSbXMLDetails.Append(" MedicalDate='" + DateTime.ParseExact(details[i].MedicalDate.Split(" ")[0], "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") + "'");
                        sbSbXMLDetails.Append(" GenderId='" + XmlAttributeValue(details[i].GenderId) + "'");
                        sbSbXMLDetails.Append(" BloodGroupId='" + XmlAttributeValue(details[i].BloodGroupId) + "'");
                        sbSbXMLDetails.Append(" StatusId='" + XmlAttributeValue(details[i].StatusId) + "'");
                        // Several attributes are renamed on the way out: DeptId becomes
                        // DepartmentId, TypeGroupId becomes EmployeeTypeGroupId, TypeId becomes
                        // EmployeeTypeId, TargetId becomes TargetGroupId and EmpGroupId becomes
                        // EmployeeGroupId. The Company text itself is not written, only CompanyId.
                        sbSbXMLDetails.Append(" DepartmentId='" + XmlAttributeValue(details[i].DeptId) + "'");
                        sbSbXMLDetails.Append(" CompanyId='" + XmlAttributeValue(details[i].CompanyId) + "'");
                        sbSbXMLDetails.Append(" EmployeeTypeGroupId='" + XmlAttributeValue(details[i].TypeGroupId) + "'");
                        sbSbXMLDetails.Append(" EmployeeTypeId='" + XmlAttributeValue(details[i].TypeId) + "'");
                        sbSbXMLDetails.Append(" SubTypeId='" + XmlAttributeValue(details[i].SubTypeId) + "'");
                        sbSbXMLDetails.Append(" GradeId='" + XmlAttributeValue(details[i].GradeId) + "'");
                        sbSbXMLDetails.Append(" DesignationId='" + XmlAttributeValue(details[i].DesignationId) + "'");
                        sbSbXMLDetails.Append(" TargetGroupId='" + XmlAttributeValue(details[i].TargetId) + "'");
                        sbSbXMLDetails.Append(" EmployeeGroupId='" + XmlAttributeValue(details[i].EmpGroupId) + "'");
                        sbSbXMLDetails.Append(" Nationality='" + XmlAttributeValue(details[i].Nationality) + "'");
                        sbSbXMLDetails.Append(" NationalityId='" + XmlAttributeValue(details[i].NationalityId) + "'");
                        sbSbXMLDetails.Append(" />");
                    }
                    sbSbXMLDetails.Append("</Employees>");
                    xmlDetails = sbSbXMLDetails.ToString();
                        await ImportService.ImportPreJoinee(xmlDetails, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.LocationId);
                    // Messages, audit logging, clearing the file name and resetting isHidden
                    // happen only when the session user id is non-zero.
                    if(SecuritySession.UserProfile.UserId != 0)
                    {
                        var licenseDetails = await GradeObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                        // -104 after the save still reports the save. The title changes to "Saved
                        // Successfully !" and the limit warning is shown instead of the plain
                        // success message.
                        if (licenseDetails == -104)
                        {
                            TempData["WarningTitle"] = "Saved Successfully !";
                            TempData["WarningMessage"] = "Your extra employee limit has been exceeded please contact your Administrator";
                        }
                        else
                        {
                            TempData["Message"] = "Save Successfully";
                        }
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.ImportPreJOIN, "Import", 0, "", 3, 2023);
                        HttpContext.Session.Remove("FileName");
                        isHidden= false;
					}                    
                }
            }
            catch (Exception ex)
            {
                // Errors while building the XML or saving are shown as a generic message, with the
                // detail going to the log.
                TempData["ErrorMessage"] = "Error on loading data";
                HttpContext.Session.Remove("FileName");
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// A null value becomes empty. &lt;, &gt;, &amp;, " and ' are replaced by XML entities, so
        /// "O'Neil" is written as "O&amp;apos;Neil".
        /// </summary>
        private static string XmlAttributeValue(string value)
        {
            return System.Security.SecurityElement.Escape(value ?? string.Empty);
        }
        /// <summary>
        /// Turns entity text back into characters before company titles are compared. Each Replace
        /// makes one left-to-right pass, and the final step removes any leftover "amp;". For
        /// example, "A &amp;amp;amp; B" becomes "A &amp;amp; B" after the first step and "A &amp;
        /// B" after the last.
        /// </summary>
        static string ReplaceReverseSpecialChar1(string str)
        {
            str = str.Replace(@"&amp;", "&");
            str = str.Replace(@"&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            str = str.Replace("amp;", "");
            return str;
        }
        /// <summary>
        /// Row shape for the JSON stored under "dtPrejoinee". Its property names must match the
        /// dtDetails column names for the values to come back, and every value is kept as a string.
        /// </summary>
        public class GetSelectList
        {
            public string FirstName { get; set; }
            public string MiddleName { get; set; }
            public string LastName { get; set; }
            public string DateOfBirth { get; set; }
            public string Gender { get; set; }
            public string BloodGroup { get; set; }
            public string MobileNo { get; set; }
            public string Email { get; set; }
            public string MedicalDate { get; set; }
            public string Company { get; set; }
            public string GenderId { get; set; }
            public string EmpGroupId { get; set; }
            public string BloodGroupId { get; set; }
            public string StatusId { get; set; }
            public string DeptId { get; set; }
            public string CompanyId { get; set; }
            public string TypeGroupId { get; set; }
            public string TypeId { get; set; }
            public string SubTypeId { get; set; }
            public string GradeId { get; set; }
            public string DesignationId { get; set; }
            public string TargetId { get; set; }
            public string NationalityId { get; set; }
            public string Nationality { get; set; }
        }
    }
}
