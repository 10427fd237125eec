/*
 * Imports one day's employee spreadsheet from a folder path stored in the facets table, checks
 * each row, and records the outcome in ImportLog. LoadDatasFromExcel builds the dated file name
 * and refuses a name that already has a successful ImportLog row. It then opens the workbook
 * through OLE DB, rejects empty sheets and sheets over 500 rows, and passes the rows to
 * GetEmployeesDatas. That method builds one ImportEmployees per row, collects every validation
 * message in the ValidateEmp field and writes a single success or failure log row. The fields
 * fileName, ValidateEmp, Msg, RecordNo and ReturnMsgFormail are shared by both methods and only
 * set at declaration, so a second call on the same instance starts with whatever the first left in
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Component.Alert.AlertProcessor
{
    /// <summary>
    /// Holds per-run state in plain instance fields, so an import run and the return message it
    /// produces depend on that instance's earlier calls.
    /// </summary>
    public class AutoImportEmployee

    { private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// The options object is kept, and each helper below builds a new object from it whenever
        /// it is used.
        /// </summary>
        public AutoImportEmployee(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Expression-bodied, so every use of clConnObj constructs a new clConn from the stored
        /// options; no connection object is shared between queries.
        /// </summary>
        clConn clConnObj => new (strConnectionString);
        /// <summary>
        /// Also rebuilt on every access; it is read once, to choose the OLE DB provider.
        /// </summary>
        Core.Helper helperObj => new(strConnectionString);
        /// <summary>
        /// Set to the number of rows GetEmployeesDatas processed, counting up to the first blank
        /// row; public so a caller can read it after the import.
        /// </summary>
        public int RecordNo = 0;
        /// <summary>
        /// Holds the method's return value; it changes only when IsEmail or IsSMS is true,
        /// otherwise the earlier value (initially empty) is returned.
        /// </summary>
        string ReturnMsgFormail = "";
        /// <summary>
        /// Collects validation text, with one entry per problem joined by "&lt;/br&gt;"; an empty
        /// string is what the SMS text treats as success.
        /// </summary>
        string? ValidateEmp = "";
        /// <summary>
        /// Set by GetEmployeesDatas only when at least one row was processed, so with zero rows it
        /// keeps its previous value.
        /// </summary>
        string? Msg = "";
        /// <summary>
        /// Assigned only when ReportName is "Employees"; it is the value written to ImportMsg in
        /// every log row and used for the duplicate check.
        /// </summary>
        string fileName = "";
        /// <summary>
        /// Validation failures are written to ImportLog with Status 0 and not thrown, while
        /// exceptions raised by the lookups or the OLE DB calls in this method are not caught here.
        /// Date picks the file, ReportName picks the facet row, and IsEmail/IsSMS decide the
        /// returned text.
        /// </summary>
        public async Task<string> LoadDatasFromExcel(DateTime Date, string ReportName, int OrgId, long UserId, bool IsSMS, bool IsEmail)
        {

            // Filled by the OLE DB adapter; the sheet's rows end up in Tables[0], which the
            // row-count checks and GetEmployeesDatas read.
            System.Data.DataSet dtExcelData = new System.Data.DataSet();

            // A null or empty ReportName skips all file work and goes to the branch that logs
            // "Please Enter Report Name."
            if (ReportName != "" && ReportName != null)
            {
                string ExcelPath = "";
                ImportEmployees objBE = new ImportEmployees();
                List<ImportEmployees> lstBE = new List<ImportEmployees>();
                // Stays an empty table when the lookup does not run, which it always does inside
                // this branch.
                DataTable dtPath = new DataTable();
                if (ReportName != null)
                {
                    // Reads the folder path for the enabled facet whose name equals ReportName;
                    // parameterised, so the name needs no escaping.
                    var SelectQry = "select [Path] from facets where FacetName=@FacetName and [Isenable]=1";
                    dtPath = (await clConnObj.getDataSetAsync(SelectQry, CommandType.Text, new SqlParameter("@FacetName", ReportName))).Tables[0];
                }

                // Only "Employees" gives a file name and path; the name follows the pattern
                // Import_Employees_ddMMyyyy.xls, with two-digit day, two-digit month and
                // four-digit year and no separators.
                if (ReportName == "Employees")
                {
                    fileName = "Import_Employees_" + Convert.ToDateTime(Date).ToString("ddMMyyyy") + ".xls";
                    // The stored Path is joined to the name directly, so it must end with a
                    // directory separator. Rows[0] requires at least one enabled facet row, or an
                    // exception is thrown.
                    ExcelPath = dtPath.Rows[0][0].ToString() + fileName.ToString();
                }


                // Only log rows with Status '1' count, which GetEmployeesDatas writes only after a
                // clean import, so a file whose earlier attempts all failed can be imported again.
                var SelectQry1 = "select ImportMsg from ImportLog where ImportMsg =@FileName and [Status]='1'";

                DataTable dtPath1 = (await clConnObj.getDataSetAsync(SelectQry1, CommandType.Text, new SqlParameter("@FileName", fileName))).Tables[0];
                string ExistingFile = "";
                // Any failure while reading the lookup result falls back to an empty ExistingFile,
                // which lets the import continue.
                try
                {
                    if (dtPath1.Rows.Count > 0)
                    {
                        ExistingFile = dtPath1.Rows[0][0].ToString();
                    }
                    else
                    {
                        ExistingFile = "";
                    }
                }
                catch
                {
                    ExistingFile = "";
                }
                // Plain string equality, so an empty fileName with no matching log row also equals
                // the empty ExistingFile and takes this branch.
                if (fileName == ExistingFile)
                {
                    ValidateEmp = "Please Import another File Its alrady Import file Name like : " + fileName;
                    if ((ValidateEmp != "") && (ValidateEmp != null))
                    {
                        //  this ValidateEmp  string Insert in Log file in Db also 
                        var InsDateTimeLog = "Insert into ImportLog(ImportId, ImportStatusDateTime, ImportMsg, ImportStatusMsg,[Status],Msg)" +
                                   "values(Newid(),Getdate(),@FileName,'Faild',0,@Msg)";
                        // The same query helper runs the insert; ImportMsg receives the file name
                        // and Msg the explanatory text.
                        await clConnObj.getDataSetAsync(InsDateTimeLog, CommandType.Text, new SqlParameter("@FileName", fileName), new SqlParameter("@Msg", ValidateEmp));
                    }
                }
                /*****Chaeck alrady Import file****************************/
                else
                {
                    if ((ExcelPath != null) && (ExcelPath != ""))
                    {
                        if (File.Exists(ExcelPath))
                        {
                            string ConnectionString;
                            // The value "Excel 03" selects the Jet provider and any other value
                            // selects ACE. In both strings HDR=YES makes the first sheet row the
                            // column names that GetEmployeesDatas indexes, such as "Employee Code"
                            // and "FirstName".
                            if ((helperObj.GetUserConfigurationValue("Common.ExcelImportEngine") == "Excel 03"))
                            {
                                ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;" + ";Data Source=" + ExcelPath + ";" + "Extended Properties=" + "\'Excel 4.0;HDR=YES\';";
                            }
                            else
                            {
                                ConnectionString = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + ExcelPath + ";Extended Properties='Excel 8.0;HDR=YES'";
                            }

                            string filename = string.Empty;
                            string extension = Path.GetExtension("Import_Employee_Template.xls");
                            switch (extension)
                            {
                                case ".xls":  // Excel 1997-2003
                                    break;
                                case ".xlsx":  // Excel 2007
                                    break;
                            }
                            //Get the name of current excel sheet

                            using (OleDbConnection excel_con = new OleDbConnection((ConnectionString)))
                            {
                                // Open throws if the chosen provider is not installed or the file
                                // cannot be read; nothing in this method catches that.
                                excel_con.Open();
                                // Only the first table in the provider's schema list is read, so
                                // any other sheets in the workbook are ignored.
                                string Sheetname = excel_con.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,
                                    null).Rows[0]["TABLE_NAME"].ToString();
                                // The sheet name is wrapped in brackets because names returned by
                                // the schema often contain "$" or spaces.
                                using (OleDbDataAdapter oda = new OleDbDataAdapter("SELECT * FROM [" + Convert.ToString(Sheetname) + "]", excel_con))
                                {
                                    oda.Fill(dtExcelData);
                                }
                                // The spreadsheet connection is closed before any database writes;
                                // the using block would also dispose it.
                                excel_con.Close();
                                // The header row is not counted because of HDR=YES, so 500 data
                                // rows pass and 501 reject the whole file without checking any
                                // row.
                                if ((dtExcelData.Tables[0].Rows.Count > 500))
                                {
                                    ValidateEmp = "You can not import more then 500 Employee data";
                                    if (((ValidateEmp != "") && (ValidateEmp != null)))
                                    {
                                        //  this ValidateEmp  string Insert in Log file in Db also 
                                        var InsDateTimeLog = "Insert into ImportLog(ImportId, ImportStatusDateTime, ImportMsg, ImportStatusMsg,[Status],Msg)" +
                                                   "values(Newid(),Getdate(),@FileName,'Faild',0,@Msg)";
                                        await clConnObj.getDataSetAsync(InsDateTimeLog, CommandType.Text, new SqlParameter("@FileName", fileName), new SqlParameter("@Msg", ValidateEmp));
                                    }
                                }

                                else
                                {
                                    // A sheet with a header but no data rows is logged as "No Data
                                    // Found".
                                    if ((dtExcelData.Tables[0].Rows.Count > 0))
                                    {
                                        if ((ReportName == "Employees"))
                                        {
                                            // This is the only path that reaches row validation;
                                            // GetEmployeesDatas writes its own success or failure
                                            // log row and does not throw.
                                            await GetEmployeesDatas(dtExcelData, OrgId, UserId);
                                        }
                                    }
                                    else
                                    {
                                        ValidateEmp = "No Data Found";
                                        if (((ValidateEmp != "") && (ValidateEmp != null)))
                                        {
                                            //  this ValidateEmp  string Insert in Log file in Db also 
                                            var InsDateTimeLog = "Insert into ImportLog(ImportId, ImportStatusDateTime, ImportMsg, ImportStatusMsg,[Status],Msg)" +
                                                       "values(Newid(),Getdate(),@FileName,'Faild',0,@Msg)";
                                            await clConnObj.getDataSetAsync(InsDateTimeLog, CommandType.Text, new SqlParameter("@FileName", fileName), new SqlParameter("@Msg", ValidateEmp));
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The path was built but nothing exists there yet, so the attempt is
                            // logged and can be retried once the file is placed.
                            ValidateEmp = "Please Put file In Folder File Not Found";
                            var InsDateTimeLog = "Insert into ImportLog(ImportId, ImportStatusDateTime, ImportMsg, ImportStatusMsg,[Status],Msg)" +
                                       "values(Newid(),Getdate(),@FileName,'Faild',0,@Msg)";
                            await clConnObj.getDataSetAsync(InsDateTimeLog, CommandType.Text, new SqlParameter("@FileName", fileName), new SqlParameter("@Msg", ValidateEmp));
                        }
                    }
                    else
                    {
                        // This message is logged when ExcelPath is empty. When ExcelPath is set
                        // but the file does not exist, the same message is logged by the branch
                        // above.
                        ValidateEmp = "Please Put file In Folder File Not Found";
                        if (((ValidateEmp != "") && (ValidateEmp != null)))
                        {
                            //  this ValidateEmp  string Insert in Log file in Db also 
                            var InsDateTimeLog = "Insert into ImportLog(ImportId, ImportStatusDateTime, ImportMsg, ImportStatusMsg,[Status],Msg)" +
                                       "values(Newid(),Getdate(),@FileName,'Faild',0,@Msg)";
                            await clConnObj.getDataSetAsync(InsDateTimeLog, CommandType.Text, new SqlParameter("@FileName", fileName), new SqlParameter("@Msg", ValidateEmp));
                        }
                    }
                }
            }
            else
            {
                if ((ReportName == null) || (ReportName == ""))
                {
                    // Earlier text left in the field by a previous call on this instance is kept,
                    // and the new message is appended after a "</br>".
                    if ((ValidateEmp != ""))
                    {
                        ValidateEmp = ValidateEmp + ("</br>" + "Please Enter Report Name.");
                    }
                    else
                    {
                        ValidateEmp = ("Please Enter Report Name.");
                    }
                }
                if (((ValidateEmp != "") && (ValidateEmp != null)))
                {
                    //  this ValidateEmp  string Insert in Log file in Db also 
                    var InsDateTimeLog = "Insert into ImportLog(ImportId, ImportStatusDateTime, ImportMsg, ImportStatusMsg,[Status],Msg)" +
                               "values(Newid(),Getdate(),@FileName,'Faild',0,@Msg)";
                    await clConnObj.getDataSetAsync(InsDateTimeLog, CommandType.Text, new SqlParameter("@FileName", fileName), new SqlParameter("@Msg", ValidateEmp));
                }
            }
            // The date's default string form becomes the return value, but the SMS check below
            // runs afterwards and overwrites it when both flags are true.
            if (IsEmail == true)
            {
                ReturnMsgFormail = Convert.ToDateTime(Date).ToString();
            }
            if (IsSMS == true)
            {
                // Any non-empty ValidateEmp, including the duplicate and not-found messages, gives
                // the failure text; with no file name both texts start with an empty name.
                if (ValidateEmp == "")
                {
                    ReturnMsgFormail = fileName + " Successfully to import.";
                }
                else
                {
                    ReturnMsgFormail = fileName + " Faild to import.";
                }
            }

            // Returns the e-mail or SMS text chosen above, or the field's previous value when
            // neither flag is set.
            return ReturnMsgFormail;
        }
        // To Get AutoImport Employees Data
        private async Task GetEmployeesDatas(System.Data.DataSet objDs, int OrgId, long UserId)
        {
            // All row handling is inside this try, so a missing column, an unparseable date or a
            // non-numeric ImportReferenceId ends the loop and is logged as a generic failure
            // instead of being thrown.
            try
            {
                // Receives one ImportEmployees per processed row, whether or not that row passed
                // validation.
                List<ImportEmployees> objEmp = new List<ImportEmployees>();
                // Incremented before any message uses it, so the first data row is reported as
                // "Line No 2", matching its spreadsheet row when the header sits on row 1.
                int LineNo = 1;
                // Counts processed rows and is copied into RecordNo after each row.
                int rNo = 0;

                // All location titles for the organisation are fetched once before the loop, and
                // each row's Location is matched against this in-memory table.
                string SelectQry = "select Title from sCommon.tLocationMaster where OrgId = '" + OrgId.ToString() + "'";
                DataSet objDs1 = (await clConnObj.getDataSetAsync(SelectQry, CommandType.Text));

                // Walks the rows in sheet order; i is the table index, and LineNo is the number
                // shown in messages.
                for (int i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
                {
                    // The first row whose code, first, middle and last names and date of birth are
                    // all blank after trimming ends the import; populated rows after it are never
                    // read.
                    if (string.IsNullOrEmpty(objDs.Tables[0].Rows[i]["Employee Code"].ToString().Trim()) && string.IsNullOrEmpty(objDs.Tables[0].Rows[i]["FirstName"].ToString().Trim()) && string.IsNullOrEmpty(objDs.Tables[0].Rows[i]["MiddleName"].ToString().Trim()) && string.IsNullOrEmpty(objDs.Tables[0].Rows[i]["LastName"].ToString().Trim()) && string.IsNullOrEmpty(objDs.Tables[0].Rows[i]["DateOfBirth"].ToString().Trim()))

                    { break; }
                    else
                    {
                        int I;

                        // With i = 0, LineNo goes from 1 to 2 and rNo from 0 to 1.
                        I = LineNo;
                        LineNo = I + 1;

                        I = rNo;
                        rNo = I + 1;
                        ImportEmployees objBE = new ImportEmployees();
                        objBE.OrgId = Convert.ToInt32(OrgId);
                        objBE.CreatedUserId = Convert.ToInt64(UserId);
                        // Every check below follows one pattern: a valid value is copied onto
                        // objBE, and a problem is appended to ValidateEmp, joined by "</br>" when
                        // text is already present. Validation continues after an error, so one row
                        // can add several messages.
                        if ((objDs.Tables[0].Rows[i]["Employee Code"].ToString() != "" ))
                        {
                            // A 41-character code is rejected and left unset on objBE; exactly 40
                            // is accepted. The value is not trimmed, so a code of only spaces
                            // passes the blank test.
                            if (objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 40)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " You cannot Enter Employee code More then 40 character.");
                                }
                                else
                                {
                                    ValidateEmp = (" Line No  " + LineNo.ToString() + " You cannot Enter Employee code More then 40 character.");
                                }
                            }
                            else
                            {
                                // The code is stored as read, without the special-character
                                // escaping applied to the address fields.
                                objBE.EmpCode = (objDs.Tables[0].Rows[i]["Employee Code"].ToString());
                            }
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Employee code Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Employee code Cannot be blank.");
                            }
                        }
                        if ((objDs.Tables[0].Rows[i]["FirstName"].ToString() != "" ))
                        {
                            // The limit is 200 characters; an over-long first name is reported and
                            // not copied.
                            if ((objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 200))
                            {
                                if ((ValidateEmp != null && ValidateEmp != ""))
                                {
                                    ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " You cannot Enter First Name More then 200 character.");
                                }
                                else
                                {
                                    ValidateEmp = (" Line No  " + LineNo.ToString() + " You cannot Enter First Name More then 200 character.");
                                }
                            }
                            else
                            {
                                objBE.FirstName = (objDs.Tables[0].Rows[i]["FirstName"].ToString());
                            }
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != ""))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " First Name Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + "  First Name Cannot be blank.");
                            }
                        }
                        // Middle name is optional and escaped through ReplaceSpecialChar; blank
                        // becomes null rather than an empty string.
                        if ((objDs.Tables[0].Rows[i]["MiddleName"].ToString() != "" ))
                        {
                            objBE.MiddleName = (ReplaceSpecialChar(objDs.Tables[0].Rows[i]["MiddleName"].ToString()));
                        }
                        else
                        {
                            objBE.MiddleName = null;
                        }
                        if ((objDs.Tables[0].Rows[i]["LastName"].ToString() != "" ))
                        {
                            // Same 200-character limit as the first name.
                            if ((objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 200))
                            {
                                if ((ValidateEmp != null && ValidateEmp != "" ))
                                {
                                    ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " You cannot Enter Last Name More then 200 character.");
                                }
                                else
                                {
                                    ValidateEmp = (" Line No  " + LineNo.ToString() + " You cannot Enter Last Name More then 200 character.");
                                }
                            }
                            else
                            {
                                objBE.LastName = (objDs.Tables[0].Rows[i]["LastName"].ToString());
                            }
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Last Name  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + "  Last Name  Cannot be blank.");
                            }
                        }
                        // Stored as the cell's text without converting it to a date, unlike
                        // DateOfLeaving and ContractValidUpto below.
                        if ((objDs.Tables[0].Rows[i]["DateOfBirth"].ToString() != "" ))
                        {
                            objBE.DateOfBirth = (objDs.Tables[0].Rows[i]["DateOfBirth"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Date Of Birth  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Date Of Birth Cannot be blank.");
                            }
                        }
                        // Also kept as raw cell text; only blankness is checked.
                        if ((objDs.Tables[0].Rows[i]["DateOfJoining"].ToString() != "" ))
                        {
                            objBE.DateOfJoining = (objDs.Tables[0].Rows[i]["DateOfJoining"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Date Of Joining  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Date Of Joining Cannot be blank.");
                            }
                        }
                        if ((objDs.Tables[0].Rows[i]["Gender"].ToString() != "" ))
                        {
                            objBE.Gender = (objDs.Tables[0].Rows[i]["Gender"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Gender  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Gender Cannot be blank.");
                            }
                        }
                        if ((objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString() != "" ))
                        {
                            objBE.EmpTypeGroup = (objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != ""))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Employee Type Group  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Employee Type Group Cannot be blank.");
                            }
                        }
                        if ((objDs.Tables[0].Rows[i]["EmpType"].ToString() != "" ))
                        {
                            objBE.EmpType = (objDs.Tables[0].Rows[i]["EmpType"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Employee Type  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Employee Type Cannot be blank.");
                            }
                        }
                        if ((objDs.Tables[0].Rows[i]["EmpSubType"].ToString() != "" ))
                        {
                            objBE.EmpSubType = (objDs.Tables[0].Rows[i]["EmpSubType"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Employee Sub Type  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Employee Sub Type Cannot be blank.");
                            }
                        }
                        // A blank location is reported here. The lookup below then finds nothing,
                        // and the empty result equals the empty cell, so no second "Cannot be
                        // Found" message is added.
                        if ((objDs.Tables[0].Rows[i]["Location"].ToString() != "" ))
                        {
                            objBE.Location = (objDs.Tables[0].Rows[i]["Location"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Location  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Location Cannot be blank.");
                            }
                        }
                        string Loc;
                        Loc = "";
                        objDs1.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Location"].ToString().Replace("'", "''") + "'");
                        try
                        {
                            // Single quotes are doubled so a title such as O'Neil stays a valid
                            // DataTable filter literal. Indexing [0] throws when there is no
                            // match, and the catch turns that into an empty Loc.
                            Loc = objDs1.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Location"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                        }
                        catch
                        {
                            Loc = "";
                        }
                        // Compared in upper case, so "pune" in the sheet matches a stored "Pune";
                        // a mismatch adds a "Cannot be Found" message naming the location.
                        if ((Loc.ToUpper() == objDs.Tables[0].Rows[i]["Location"].ToString().ToUpper()))
                        {
                            // A match adds no message; the existing text is only kept, with null
                            // turned into empty.
                            ValidateEmp = ValidateEmp ?? string.Empty;
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "" )
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " " + objDs.Tables[0].Rows[i]["Location"].ToString() + "  Cannot be Found.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " " + objDs.Tables[0].Rows[i]["Location"].ToString() + "  Cannot be Found.");
                            }
                        }
                        // Company is optional and escaped; no blank check.
                        objBE.Company = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Company"].ToString());
                        if ((objDs.Tables[0].Rows[i]["Department"].ToString() != "" ))
                        {
                            objBE.Department = (objDs.Tables[0].Rows[i]["Department"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Department  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Department Cannot be blank.");
                            }
                        }
                        if ((objDs.Tables[0].Rows[i]["Grade"].ToString() != "" ))
                        {
                            objBE.Grade = (objDs.Tables[0].Rows[i]["Grade"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Grade  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Grade Cannot be blank.");
                            }
                        }
                        if ((objDs.Tables[0].Rows[i]["Designation"].ToString() != "" ))
                        {
                            objBE.Designation = (objDs.Tables[0].Rows[i]["Designation"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != "" ))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Designation  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Designation Cannot be blank.");
                            }
                        }
                        if ((objDs.Tables[0].Rows[i]["TargetGroup"].ToString() != "" ))
                        {
                            objBE.TargetGroup = (objDs.Tables[0].Rows[i]["TargetGroup"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != ""))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Target Group  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Target Group Cannot be blank.");
                            }
                        }
                        if ((objDs.Tables[0].Rows[i]["ProcessType"].ToString() != "" ))
                        {
                            objBE.ProcessType = (objDs.Tables[0].Rows[i]["ProcessType"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != ""))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Process Type  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Process Type Cannot be blank.");
                            }
                        }
                        if ((objDs.Tables[0].Rows[i]["EmpGroup"].ToString() != "" ))
                        {
                            objBE.EmpGroup = (objDs.Tables[0].Rows[i]["EmpGroup"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != ""))
                            {
                                ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Employee Group  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Employee Group Cannot be blank.");
                            }
                        }
                        // The following fields are optional and copied without checks; only the
                        // address parts are escaped.
                        objBE.EmpGroupCode = (objDs.Tables[0].Rows[i]["EmpGroupCode"].ToString());
                        objBE.BloodGroup = (objDs.Tables[0].Rows[i]["BloodGroup"].ToString());
                        objBE.Address1 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address1"].ToString());
                        objBE.Address2 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address2"].ToString());
                        objBE.Address3 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address3"].ToString());
                        objBE.City = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["City"].ToString());
                        objBE.State = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["State"].ToString());
                        objBE.Country = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Country"].ToString());
                        objBE.MobileNo = (objDs.Tables[0].Rows[i]["MobileNo"].ToString());
                        objBE.Email = (objDs.Tables[0].Rows[i]["Email"].ToString());
                        objBE.CompanyPhone =(objDs.Tables[0].Rows[i]["CompanyPhone"].ToString());
                        // Reads the column headed "Extention" as it is spelled in the sheet, so
                        // the spreadsheet header must use that spelling.
                        objBE.Extension =(objDs.Tables[0].Rows[i]["Extention"].ToString());
                        // Status is required, and its value decides below whether DateOfLeaving is
                        // required.
                        if ((objDs.Tables[0].Rows[i]["Status"].ToString() != "" ))
                        {
                            objBE.Status = (objDs.Tables[0].Rows[i]["Status"].ToString());
                        }
                        else
                        {
                            if ((ValidateEmp != null && ValidateEmp != ""))
                            {
                                ValidateEmp = ValidateEmp + ("</br>"+" Line No  " + LineNo + " Status  Cannot be blank.");
                            }
                            else
                            {
                                ValidateEmp = (" Line No  " + LineNo + " Status Cannot be blank.");
                            }
                        }
                        string MsgLEFT;
                        MsgLEFT = "LEFT";
                        if ((objBE.Status != null))
                        {
                            // A status of "LEFT" in any letter case makes DateOfLeaving required.
                            // For other statuses the date is optional and is stored only when
                            // present.
                            if ((MsgLEFT.ToUpper() == objBE.Status.ToUpper()))
                            {
                                if ((objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" ))
                                {
                                    // Convert.ToDateTime parses using the current culture and
                                    // throws on unparseable text, which the outer catch logs as a
                                    // general failure. Valid dates are stored as dd-MMM-yyyy text.
                                    objBE.DateOfLeaving = Convert.ToDateTime(objDs.Tables[0].Rows[i]["DateOfLeaving"]).ToString("dd-MMM-yyyy");
                                }
                                else
                                {
                                    if ((ValidateEmp != null && ValidateEmp != "" ))
                                    {
                                        ValidateEmp = ValidateEmp + ("</br>" + " Line No  " + LineNo + " Date Of Leaving  Cannot be blank.");
                                    }
                                    else
                                    {
                                        ValidateEmp = (" Line No  " + LineNo + " Date Of Leaving Cannot be blank.");
                                    }
                                }
                            }
                            else if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                            {
                                objBE.DateOfLeaving = Convert.ToDateTime(objDs.Tables[0].Rows[i]["DateOfLeaving"]).ToString("dd-MMM-yyyy");
                            }
                            else
                            {
                                objBE.DateOfLeaving = "";
                            }
                        }
                        else if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                        {
                            objBE.DateOfLeaving = Convert.ToDateTime(objDs.Tables[0].Rows[i]["DateOfLeaving"]).ToString("dd-MMM-yyyy");
                        }
                        else
                        {
                            objBE.DateOfLeaving = "";
                        }
                        // Optional; converted to the same dd-MMM-yyyy text when present, and empty
                        // otherwise.
                        if ((objDs.Tables[0].Rows[i]["ContractValidUpto"].ToString() != ""))
                        {
                            objBE.ContractValidUpto = Convert.ToDateTime(objDs.Tables[0].Rows[i]["ContractValidUpto"]).ToString("dd-MMM-yyyy");
                        }
                        else
                        {
                            objBE.ContractValidUpto = "";
                        }
                        // Read from the column headed "ReasonOfLeaving" and escaped.
                        objBE.Reason = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["ReasonOfLeaving"].ToString());
                        objBE.Contractor = (objDs.Tables[0].Rows[i]["Contractor"].ToString());
                        // A blank cell gives 0, while a non-numeric value makes long.Parse throw
                        // into the outer catch.
                        objBE.ImportReferenceId = objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString() != "" ? long.Parse(objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString()) : 0;
                        // Always 0 here; the matched location title is not turned into an id in
                        // this method.
                        objBE.LocationId = 0;
                        objEmp.Add(objBE);
                        // Overwritten on every row, so after the loop it equals the number of rows
                        // processed before the first blank row.
                        RecordNo = rNo;
                    }
                }
                // With zero processed rows, because the first row was blank, Msg is not changed
                // here and the decision below uses its earlier value.
                if ((objEmp.Count > 0))
                {
                    if ((ValidateEmp == ""))
                    {
                        Msg = "Successfully";
                    }
                    else
                    {
                        Msg = "Falid";
                    }
                }

                // Only an exact "Successfully" writes Status 1, which is the status the duplicate
                // check in LoadDatasFromExcel looks for; one log row is written per file.
                if (Msg == "Successfully")
                {
                    var InsDateTimeLog1 = "Insert into ImportLog(ImportId, ImportStatusDateTime, ImportMsg, ImportStatusMsg,[Status],Msg)" +
                                          "values(Newid(),Getdate(),@FileName,'Successfully',1,'Import Data Successfully')";
                    await clConnObj.getDataSetAsync(InsDateTimeLog1, CommandType.Text, new SqlParameter("@FileName", fileName));

                }
                else
                {
                    var InsDateTimeLog1 = "Insert into ImportLog(ImportId, ImportStatusDateTime, ImportMsg, ImportStatusMsg,[Status],Msg)" +
                                          "values(Newid(),Getdate(),@FileName,'Faild',0,@Msg)";
                    // Every collected message goes into a single Msg value, still joined by
                    // "</br>".
                    await clConnObj.getDataSetAsync(InsDateTimeLog1, CommandType.Text, new SqlParameter("@FileName", fileName), new SqlParameter("@Msg", ValidateEmp ?? ""));
                }
            }
            catch (Exception ex)
            {
                // The table gets a fixed text; the exception itself goes only to Serilog below.
                var InsDateTimeLog1 = "Insert into ImportLog(ImportId, ImportStatusDateTime, ImportMsg, ImportStatusMsg,[Status],Msg)" +
                                          "values(Newid(),Getdate(),@FileName,'Faild',0,'Error on Import Employee Error is')";
                await clConnObj.getDataSetAsync(InsDateTimeLog1, CommandType.Text, new SqlParameter("@FileName", fileName));
                // A non-empty ValidateEmp makes LoadDatasFromExcel return the failure text when
                // IsSMS is set.
                ValidateEmp = "Error on Import Employee";
                Log.Error(ex, ex.Message);

            }
        }
        /// <summary>
        /// Replaces five characters with "#"-prefixed tokens, for example "A&amp;B's" becomes
        /// "A#amp;B#39;s". The tokens contain none of the replaced characters, so no replacement is
        /// applied twice. Callers pass cell ToString() results, which are empty rather than null
        /// for blank cells.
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
    }
}
