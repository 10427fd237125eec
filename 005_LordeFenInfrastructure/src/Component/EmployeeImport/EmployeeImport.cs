/*
 * Imports employee records into the HR database from JSON payloads and, separately, from an XML
 * web service. Each *sapintegration method first stores the raw payload with prc_SaveTemplate and
 * uses the returned scalar as a template id that tags every later row and message. SQLBulkCopy
 * then splits the rows by required-field filters and bulk-writes both halves to
 * tWebApiImportMissingEmployee. The rows that pass are checked column by column against lookup
 * rows from GetAllDDl or GetAllDDlEvveTra. Valid data is turned into an <Employees> XML string by
 * a GenerateXMLString variant and passed to an import stored procedure. Validation text and
 * exceptions are saved with prc_SaveValidation. ImportEmployee_normefen calls a REST endpoint,
 * converts its XML reply through JSON and maps each entry to an EmployeeDataNormeFen.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.EmployeeImportBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using RestSharp;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace LordeFen.Infrastructure.Component.EmployeeImport
{
    /// <summary>
    /// Keeps only the injected options between calls. Every method holds its working data in locals
    /// and reaches the database through clConnObj or its own SqlConnection.
    /// </summary>
    public class EmployeeImport
    {
        /// <summary>
        /// Read in two ways: clConnObj builds a clConn from it on each access, and SQLBulkCopy
        /// reads its DefaultConnection value directly to open SqlConnection objects for the bulk
        /// inserts.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Supplies DefaultOrgId, which every import converts with Convert.ToInt32 and passes as
        /// the organisation, and LongCommandTimeOut, which only adanisapintegration passes to the
        /// import call. Each access goes through .Value.
        /// </summary>
        private readonly IOptions<AppSettings> appSettings;
        /// <summary>
        /// Assigned only by the three-argument constructor. ImportEmployee_normefen reads all of
        /// its endpoint settings from here. On an instance built with the two-argument constructor
        /// this stays null, so that method throws a NullReferenceException inside its try, which is
        /// logged and rethrown.
        /// </summary>
        private readonly IConfiguration Configuration;

        /// <summary>
        /// Leaves Configuration null. This is enough for the payload-based imports, which use only
        /// the connection strings and appSettings.
        /// </summary>
        public EmployeeImport(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettings)
        {
            strConnectionString = _strConnectionString;
            appSettings = _appSettings;
        }

        /// <summary>
        /// The only constructor that sets Configuration, so ImportEmployee_normefen needs an
        /// instance built this way.
        /// </summary>
        public EmployeeImport(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettings, IConfiguration _configuration)
        {
            strConnectionString = _strConnectionString;
            appSettings = _appSettings;
            Configuration = _configuration;
        }

        /// <summary>
        /// Builds a new clConn from the connection-string options on every get and caches nothing.
        /// A statement such as clConnObj.ExecuteSQLScalarAsync(..., clConnObj.GetSqlParam(...))
        /// therefore touches several separate instances.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Import path that uses the "calterio" filters. It saves the payload as a template, then
        /// either returns the caller's validation text or bulk-logs the rows, validates them and
        /// runs prc_AutoImportEmployees. StatusCode is 1 when the procedure returns something other
        /// than "0". It is 0 for a procedure result of "0", for validation errors and for
        /// caller-supplied validation, and -1 when any exception is caught.
        /// </summary>
        public async Task<EmployeeDatasOut> adanisapintegration(EmployeeDatas LoggedInUserInObj)
        {
            EmployeeDatasOut employeeImport = new EmployeeDatasOut();
            // Starts at 0 so the catch block still has a value to send as @rTemplateId if
            // prc_SaveTemplate itself throws. In that case the exception message is saved under
            // template id 0.
            object templateid = 0;
            try
            {
                var key = appSettings.Value.Encrypted;
                // Turning null into "" lets the Replace calls and the == "" test below run without
                // a NullReferenceException.
                if (LoggedInUserInObj.Validation == null)
                {
                    LoggedInUserInObj.Validation = "";
                }
                // Stores the raw JSON together with the caller's validation text, with newlines
                // turned into <br/>, and keeps the returned scalar as the template id.
                // Convert.ToInt32 is applied to it later; a value that is not numeric throws into
                // the catch block.
                templateid = (await clConnObj.ExecuteSQLScalarAsync("prc_SaveTemplate", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rstrXML", SqlDbType.VarChar, -1, LoggedInUserInObj.JSONValues),
                    clConnObj.GetSqlParam("@rstrValidation", SqlDbType.VarChar, -1, LoggedInUserInObj.Validation.Replace("\n", "<br/>"))));


                // Rows are processed only when the caller reported no validation text. Any other
                // text skips bulk copy and import entirely and is echoed back in the else branch.
                if (LoggedInUserInObj.Validation == "")
                {

                    // Side effect first: SQLBulkCopy writes every payload row, failing and
                    // passing, to tWebApiImportMissingEmployee under this template id. It returns
                    // only the rows that passed the "calterio" filter, so every check below sees
                    // the filtered set.
                    DataTable objDs = SQLBulkCopy(LoggedInUserInObj, Convert.ToInt32(templateid), Convert.ToInt32(appSettings.Value.DefaultOrgId), "calterio");

                    string ValidateStr = string.Empty;
                    // The position of each name is what ValidateFieldsStaticCalterio receives as
                    // Index. Index 5 is DateOfBirth, index 6 is DateOfJoining and index 11 is
                    // Gender. Inserting or reordering entries changes which columns get the date
                    // and gender checks.
                    string[] ReqColumnList = { "PersonalNumber",
                                                "EmployementStatus",
                                                "FirstName",
                                                "Business",
                                                "CompanyName",
                                                "DateOfBirth",
                                                "DateOfJoining",
                                                "Designation",
                                                "Grade",
                                                "Location",
                                                "Function_",
                                                "Gender"};

                    // Loads the lookup table (Id, Title, Type, IsObsolete) once for the whole
                    // batch. The validator uses its gender rows and the XML builder uses its other
                    // types.
                    DataSet theddlDataSet = await GetAllDDl(Convert.ToInt32(appSettings.Value.DefaultOrgId));

                    DataColumnCollection coll = objDs.Columns;
                    for (int i = 0; i < ReqColumnList.Length; i++)
                    {
                        // A missing column adds one message for the whole column and skips its
                        // per-row checks. Later columns are still examined, so one payload can
                        // collect several messages.
                        if (!coll.Contains(ReqColumnList[i].ToString()))
                        {

                            // For these two required columns the message names Strategic_BU and
                            // Department_1_0 instead of Business and Function_.
                            if (ReqColumnList[i] == "Business")
                            {
                                ValidateStr += "Strategic_BU Column must be required <br />";
                            }
                            else if (ReqColumnList[i] == "Function_")
                            {
                                ValidateStr += " Department_1_0 Column must be required <br />";
                            }
                            else
                            {
                                ValidateStr = ValidateStr + ReqColumnList[i].ToString() + " Column must be required <br />";
                            }


                        }
                        else
                        {
                            ReqColumnList[i].ToString();

                            // Loops over every returned row for this column, so messages
                            // accumulate row by row under each column in ReqColumnList order.
                            for (int RowNo = 0; RowNo < objDs.Rows.Count; RowNo++)
                            {
                                string strValue = string.Empty;
                                strValue = objDs.Rows[RowNo][ReqColumnList[i].ToString()].ToString();

                                // In this list an empty value in Designation, Grade or CompanyName
                                // is not reported as missing. It goes to the validator, which has
                                // no check for their indexes (7, 8 and 4) and returns "" for them.
                                if (strValue == string.Empty && ReqColumnList[i].ToString() != "Date of Leaving" && ReqColumnList[i].ToString() != "Reporting Manager" && ReqColumnList[i].ToString() != "Designation" && ReqColumnList[i].ToString() != "Grade" && ReqColumnList[i].ToString() != "CompanyName")
                                {
                                    if (ReqColumnList[i] == "Business")
                                    {
                                        ValidateStr = ValidateStr + " Strategic_BU Should not be empty, it is empty on line " + (RowNo + 2) + "<br />";
                                    }
                                    else if (ReqColumnList[i] == "Function_")
                                    {
                                        ValidateStr = ValidateStr + " Department_1_0 Should not be empty, it is empty on line " + (RowNo + 2) + "<br />";
                                    }
                                    else
                                    {
                                        ValidateStr = ValidateStr + ReqColumnList[i].ToString() + " Should not be empty, it is empty on line " + (RowNo + 2) + "<br />";
                                    }

                                }
                                else
                                {
                                    ValidateStr += EmployeeImport.ValidateFieldsStaticCalterio(i, strValue, RowNo + 1, ReqColumnList[i].ToString(), theddlDataSet);
                                }

                            }

                        }

                    }

                    // With no messages the rows are converted to XML and imported. Otherwise the
                    // accumulated text is saved and returned with StatusCode 0.
                    if (ValidateStr == string.Empty)
                    {
                        string XMLString = GenerateXMLStringStaticCalterio(objDs, theddlDataSet);

                        // Uses ExecuteLongSQLScalarAsync with LongCommandTimeOut, unlike the other
                        // imports. @rCreatedUserId is always the literal "1" and @rTemplateId
                        // links the import to the saved payload.
                        var result = await clConnObj.ExecuteLongSQLScalarAsync("[prc_AutoImportEmployees]", CommandType.StoredProcedure, appSettings.Value.LongCommandTimeOut,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, appSettings.Value.DefaultOrgId.ToString()),
                                clConnObj.GetSqlParam("@rStrXML", SqlDbType.VarChar, -1, XMLString),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 8, "1"),
                                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                        // A procedure result of "0" becomes StatusCode 0 with "Fail". Every other
                        // result is treated as success.
                        if (result == "0")
                        {
                            employeeImport.StatusCode = 0;
                            employeeImport.ValidationMessage = "Fail";
                            return employeeImport;
                        }
                        employeeImport.StatusCode = 1;
                        employeeImport.ValidationMessage = "Success";
                        return employeeImport;
                    }

                    // Saves the accumulated HTML message against the template so the failure can
                    // be traced to the stored payload.
                    await clConnObj.ExecuteDMLSQLAsync("[prc_SaveValidation]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, -1, ValidateStr),
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                    employeeImport.ValidationMessage = ValidateStr;
                    employeeImport.StatusCode = 0;
                    return employeeImport;
                }
                else
                {
                    // Caller-supplied validation is echoed back with <br/> line breaks and
                    // StatusCode 0. Nothing is bulk-copied or imported, and the text was already
                    // stored by prc_SaveTemplate.
                    employeeImport.ValidationMessage = LoggedInUserInObj.Validation.Replace("\n", "<br/>");
                    employeeImport.StatusCode = 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including failures from SQLBulkCopy, GetAllDDl or the XML builder,
                // is logged. The full exception text is then saved and returned with StatusCode
                // -1.
                Log.Error(ex, ex.Message);
                // If this save also throws, that exception leaves the method and the caller gets
                // no EmployeeDatasOut.
                await clConnObj.ExecuteDMLSQLAsync("[prc_SaveValidation]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, -1, ex.ToString()),
                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                employeeImport.ValidationMessage = ex.ToString();
                employeeImport.StatusCode = -1;
            }
            return employeeImport;
        }



        /// <summary>
        /// Same flow as adanisapintegration with the default filters. It checks a thirteen-column
        /// list, uses ValidateFieldsStatic and GenerateXMLStringStatic, and calls
        /// prc_AutoImportEmployees with the ordinary ExecuteSQLScalarAsync. Its messages use the
        /// column names as they are.
        /// </summary>
        public async Task<EmployeeDatasOut> adanisapintegration_old(EmployeeDatas LoggedInUserInObj)
        {
            EmployeeDatasOut employeeImport = new EmployeeDatasOut();
            object templateid = 0;
            try
            {
                var key = appSettings.Value.Encrypted;
                if (LoggedInUserInObj.Validation == null)
                {
                    LoggedInUserInObj.Validation = "";
                }
                templateid = (await clConnObj.ExecuteSQLScalarAsync("prc_SaveTemplate", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rstrXML", SqlDbType.VarChar, -1, LoggedInUserInObj.JSONValues),
                    clConnObj.GetSqlParam("@rstrValidation", SqlDbType.VarChar, -1, LoggedInUserInObj.Validation.Replace("\n", "<br/>"))));


                if (LoggedInUserInObj.Validation == "")
                {

                    // An empty sapStr matches neither "Torlalor" nor "calterio" in SQLBulkCopy, so
                    // the default filters and the default column mappings are used.
                    DataTable objDs = SQLBulkCopy(LoggedInUserInObj, Convert.ToInt32(templateid), Convert.ToInt32(appSettings.Value.DefaultOrgId), "");

                    string ValidateStr = string.Empty;
                    // ValidateFieldsStatic relies on these positions: index 6 DateOfBirth, index 7
                    // DateOfJoining, index 12 Gender. aemlsapintegration uses the same list for
                    // the same reason.
                    string[] ReqColumnList = { "PersonalNumber",
                                                    "EmployementStatus",
                                                    "FirstName",
                                                    "Business",
                                                    "SubBusiness",
                                                    "CompanyName",
                                                    "DateOfBirth",
                                                    "DateOfJoining",
                                                    "Designation",
                                                    "Grade",
                                                    "Location",
                                                    "Department",
                                                    "Gender"};

                    DataSet theddlDataSet = await GetAllDDl(Convert.ToInt32(appSettings.Value.DefaultOrgId));

                    DataColumnCollection coll = objDs.Columns;
                    for (int i = 0; i < ReqColumnList.Length; i++)
                    {
                        if (!coll.Contains(ReqColumnList[i].ToString()))
                        {
                            ValidateStr = ValidateStr + ReqColumnList[i].ToString() + " Column must be required <br />";
                        }
                        else
                        {
                            ReqColumnList[i].ToString();

                            for (int RowNo = 0; RowNo < objDs.Rows.Count; RowNo++)
                            {
                                string strValue = string.Empty;
                                strValue = objDs.Rows[RowNo][ReqColumnList[i].ToString()].ToString();

                                // Department joins Designation, Grade and CompanyName as columns
                                // whose empty values pass through to the validator without a
                                // "Should not be empty" message.
                                if (strValue == string.Empty && ReqColumnList[i].ToString() != "Date of Leaving" && ReqColumnList[i].ToString() != "Reporting Manager" && ReqColumnList[i].ToString() != "Designation" && ReqColumnList[i].ToString() != "Grade" && ReqColumnList[i].ToString() != "Department" && ReqColumnList[i].ToString() != "CompanyName")
                                {
                                    ValidateStr = ValidateStr + ReqColumnList[i].ToString() + " Should not be empty, it is empty on line " + (RowNo + 2) + "<br />";

                                }
                                else
                                {
                                    ValidateStr += EmployeeImport.ValidateFieldsStatic(i, strValue, RowNo + 1, ReqColumnList[i].ToString(), theddlDataSet);
                                }

                            }

                        }

                    }

                    if (ValidateStr == string.Empty)
                    {
                        // GenerateXMLStringStatic reads MiddleName, LastName, BloodGroup, Address1
                        // and other optional columns by name, so the payload must contain all of
                        // them even though they are not required here.
                        string XMLString = GenerateXMLStringStatic(objDs, theddlDataSet);
                        var result = await clConnObj.ExecuteSQLScalarAsync("[prc_AutoImportEmployees]", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, appSettings.Value.DefaultOrgId.ToString()),
                                clConnObj.GetSqlParam("@rStrXML", SqlDbType.VarChar, -1, XMLString),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 8, "1"),
                                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                        if (result == "0")
                        {
                            employeeImport.StatusCode = 0;
                            employeeImport.ValidationMessage = "Fail";
                            return employeeImport;
                        }
                        employeeImport.StatusCode = 1;
                        employeeImport.ValidationMessage = "Success";
                        return employeeImport;
                    }

                    await clConnObj.ExecuteDMLSQLAsync("[prc_SaveValidation]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, -1, ValidateStr),
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                    employeeImport.ValidationMessage = ValidateStr;
                    employeeImport.StatusCode = 0;
                    return employeeImport;
                }
                else
                {
                    employeeImport.ValidationMessage = LoggedInUserInObj.Validation.Replace("\n", "<br/>");
                    employeeImport.StatusCode = 0;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                await clConnObj.ExecuteDMLSQLAsync("[prc_SaveValidation]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, -1, ex.ToString()),
                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                employeeImport.ValidationMessage = ex.ToString();
                employeeImport.StatusCode = -1;
            }
            return employeeImport;
        }


        /// <summary>
        /// Fetches employees changed on or for the given date from a REST service, converts the XML
        /// reply to JSON and maps each entry to EmployeeDataNormeFen. It writes nothing to the
        /// database. An empty list means the reply had no entry element.
        /// </summary>
        public async Task<List<EmployeeDataNormeFen>> ImportEmployee_normefen(string date)
        {
            List<EmployeeDataNormeFen> EmployeeData_normefenobj = new List<EmployeeDataNormeFen>();
            try
            {
                if (string.IsNullOrEmpty(date))
                {
                    // A null or empty argument becomes today's local date, for example
                    // "2024-03-05" in yyyy-MM-dd form, before it is appended to the URL.
                    date = DateTime.Now.ToString("yyyy-MM-dd");
                }
                // Gets a bearer token from Common.GetTokenFornormefen using tenant, client and
                // user credentials read from Configuration. The token is sent with the x-api-key
                // header on the single GET below.
                var token = await LordeFen.Core.Common.Common.GetTokenFornormefen(Configuration["AppSettings:NorroMexSAPTenantId"], Configuration["AppSettings:NorroMexSAPClientId"], Configuration["AppSettings:NorroMexSAPClientSecret"], Configuration["AppSettings:NorroMexSAPUserName"], Configuration["AppSettings:NorroMexSAPPassword"]);
                // The date is appended straight onto the configured base URL with no separator, so
                // the configured value must already end where the date belongs.
                var client11 = new RestClient(Configuration["AppSettings:NorroMexSAPURL"] + date);

                var request11 = new RestRequest("", Method.Get);
                request11.AddHeader("x-api-key", Configuration["AppSettings:NorroMexSAPKey"]);
                request11.AddHeader("Authorization", "Bearer " + token);
                // Execute runs synchronously inside this async method. LoadXml throws if Content
                // is null or not well-formed XML, and the outer catch logs and rethrows that.
                RestResponse response11 = client11.Execute(request11);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(response11.Content);


                // The third argument true drops the root element from the JSON, so the document's
                // top-level child properties become the JSON object's properties.
                string jsonText = Newtonsoft.Json.JsonConvert.SerializeXmlNode(xmldoc, Newtonsoft.Json.Formatting.None, true);
                // Elements carrying m:null="true" serialize as {"@m:null":"true"}. Replacing that
                // text with "" turns, for example, "DDob":{"@m:null":"true"} into "DDob":"", so
                // the string-typed properties deserialize cleanly.
                jsonText = jsonText.Replace("{\"@m:null\":\"true\"}", "\"\"");
                EmployeeData_NormeFen EmployeeData_normefen = new EmployeeData_NormeFen();

                try
                {
                    // Newtonsoft writes repeated XML elements as a JSON array but a single element
                    // as an object. With one entry this list-shaped deserialization throws and
                    // control moves to the fallback.
                    EmployeeData_normefen = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeData_NormeFen>(jsonText.ToString());
                }
                catch
                {
                    // The fallback reads the same JSON as a single entry and wraps it in a
                    // one-item list, so the mapping below always sees a list. If this also throws,
                    // the exception reaches the outer catch.
                    EmployeeData_NormeFen_singleobj EmployeeData_normefensingleobj = new EmployeeData_NormeFen_singleobj();
                    EmployeeData_normefensingleobj = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeData_NormeFen_singleobj>(jsonText.ToString());

                    List<LordeFen.Core.Components.EmployeeImportBE.Entry> enlst = new List<LordeFen.Core.Components.EmployeeImportBE.Entry>(); ;
                    enlst.Add(EmployeeData_normefensingleobj.entry);
                    EmployeeData_normefen.entry = enlst;

                }



                // No entry element in the reply leaves entry null, and the method returns the
                // empty list created at the start.
                if (EmployeeData_normefen.entry != null)
                {
                    // Name parts, address lines, MaritalStatus and Band are always "", and
                    // WorkerType is always "Regular". Business, SubBusiness, CompanyName, Grade,
                    // Department and Designation pass through Common.CheckNullString, while
                    // Location, BloodGroup, manager, country, mobile and email are copied as they
                    // are.
                    var enlst = EmployeeData_normefen.entry;

                    // Gender becomes "Female" when the source equals FEMALE ignoring case, "Male"
                    // for any other non-empty value, and "Not Known" when empty. Status becomes
                    // "Working" for ACTIVE ignoring case, "Left" for any other non-empty value,
                    // and "" when empty. The three dates go through FormateDate.
                    EmployeeData_normefenobj = enlst.Select(x => new EmployeeDataNormeFen()
                    {
                        PersonalNumber = x.content.MProperties.DEmpUsrid,
                        LastName = "",
                        MiddleName = "",
                        FirstName = x.content.MProperties.DEname,
                        Business = Common.CheckNullString(x.content.MProperties.DBunit),
                        SubBusiness = Common.CheckNullString(x.content.MProperties.DSbunit),
                        CompanyName = Common.CheckNullString(x.content.MProperties.DBukrsText),
                        DateOfBirth = FormateDate(x.content.MProperties.DDob),
                        DateOfJoining = FormateDate(x.content.MProperties.DHiredate),
                        WorkerType = "Regular",
                        Grade = Common.CheckNullString(x.content.MProperties.DPersk),
                        Location = x.content.MProperties.DWerksText ,
                        Department = Common.CheckNullString(x.content.MProperties.DOrgehText),
                        BloodGroup = x.content.MProperties.DBldGrp,
                        ReportingManager = x.content.MProperties.DManagerUsrid,
                        MaritalStatus = "",
                        Gender = (!string.IsNullOrEmpty(x.content.MProperties.DGesch) ? (x.content.MProperties.DGesch.ToUpper() == "FEMALE" ? "Female" : "Male") : "Not Known"),
                        Address1 = "",
                        Address2 = "",
                        Address3 = "",
                        State = "",
                        City = "",
                        Country = x.content.MProperties.DMisCountry,
                        CorporateMobileNumber = x.content.MProperties.DMob,
                        CorporateEmailId = x.content.MProperties.DMEmail,
                        DateOfLeaving = FormateDate(x.content.MProperties.DResigDate),
                        Designation = Common.CheckNullString(x.content.MProperties.DPlansText),
                        Band = "",
                        EmployementStatus = (!string.IsNullOrEmpty(x.content.MProperties.DIstat) ? (x.content.MProperties.DIstat.ToUpper() == "ACTIVE" ? "Working" : "Left") : "")
                    }).ToList();
                }



            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                // Rethrowing with throw e makes the stack trace start here, although the full
                // exception was already logged on the line above.
                throw e;
            }
            return EmployeeData_normefenobj;
        }

        /// <summary>
        /// Reorders a dot-separated day.month.year value into year-month-day text without parsing
        /// or range checks. For example, "31.12.1990" becomes "1990-12-31".
        /// </summary>
        public string FormateDate(object date)
        {
            try
            {
                var str = date.ToString().Split(".");
                if (str.Length == 3)
                {
                    return str[2] + "-" + str[1] + "-" + str[0];
                }
            }
            catch { return ""; }

            // Values without exactly three dot-separated parts, including "", become "1900-01-01".
            // A null date throws inside ToString and returns "" from the catch instead.
            return "1900-01-01";
        }


        /// <summary>
        /// Returns "" when the value passes, or one HTML-terminated message per failed check. Index
        /// is the position in the caller's thirteen-column ReqColumnList (6 DateOfBirth, 7
        /// DateOfJoining, 12 Gender). ColumName and RowNo only feed the message text.
        /// </summary>
        public static string ValidateFieldsStatic(int Index, string strValue, int RowNo, string ColumName, DataSet ds)
        {
            string strValidation = string.Empty;
            // && binds tighter than ||, so index 6 is checked even when empty, while index 7 is
            // checked only when non-empty. The callers send empty dates through the "Should not be
            // empty" branch, so the validator normally sees them filled.
            if (Index == 6 || Index == 7 && strValue != string.Empty)
            {
                DateTime dtm;
                // Any value the current culture can parse is rewritten as dd/MM/yyyy with literal
                // slashes. For example, "1990-12-31" becomes "31/12/1990", which then passes the
                // exact parse below.
                if (DateTime.TryParse(strValue, out dtm))
                {
                    strValue = (DateTime.Parse(strValue)).ToString("dd'/'MM'/'yyyy");
                }

                DateTime dtm1;
                // Only text matching exactly two-digit day, two-digit month and four-digit year
                // under the invariant culture passes. A value TryParse rejected, such as
                // "31/13/1990", stays unchanged and fails here.
                if (!DateTime.TryParseExact(strValue, "dd/MM/yyyy",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out dtm1))
                {
                    strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                }
            }

            // Gender must match a lookup row of Type 6 from GetAllDDl. No match at all, or a first
            // match whose title differs after trimming and upper-casing, each give the same
            // message.
            if (Index == 12)
            {
                // Looks up rows with DataTable.Select on the first table of the lookup set. Column
                // 1 of the returned rows is Title, because GetAllDDl selects Id, Title, Type,
                // IsObsolete in that order.
                DataRow[] result6 = ds.Tables[0].Select("Title = '" + strValue + "' and Type=6");
                if (result6.Length != 0)
                {
                    // The empty branch means success. Only a mismatch between the upper-cased
                    // input and the trimmed, upper-cased Title of the first match adds a message.
                    if (strValue.ToUpper() == result6[0].ItemArray[1].ToString().Trim().ToUpper())
                    {

                    }
                    else
                    {
                        strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                    }
                }
                else
                {
                    strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                }
            }

            return strValidation;
        }

        /// <summary>
        /// Same checks as ValidateFieldsStatic, keyed to the twelve-column calterio list: indexes 5
        /// and 6 are the dates and index 11 is Gender. Each date check is also written to the log.
        /// </summary>
        public static string ValidateFieldsStaticCalterio(int Index, string strValue, int RowNo, string ColumName, DataSet ds)
        {
            string strValidation = string.Empty;
            // The same precedence applies: index 5 (DateOfBirth) is checked even when empty, index
            // 6 only when non-empty.
            if (Index == 5 || Index == 6 && strValue != string.Empty)
            {
                // Writes the index, raw value and row at Error level on every date check, so a
                // large batch adds two log entries per row.
                Log.Error("Index =" + Index + " Date = " + strValue + " Line No = " + RowNo);
                DateTime dtm;
                if (DateTime.TryParse(strValue, out dtm))
                {
                    strValue = (DateTime.Parse(strValue)).ToString("dd'/'MM'/'yyyy");
                }

                DateTime dtm1;
                if (!DateTime.TryParseExact(strValue, "dd/MM/yyyy",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out dtm1))
                {
                    strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                }
            }

            // Index 11 is Gender in the calterio list. The lookup against Type 6 rows works as in
            // ValidateFieldsStatic.
            if (Index == 11)
            {
                DataRow[] result6 = ds.Tables[0].Select("Title = '" + strValue + "' and Type=6");
                if (result6.Length != 0)
                {
                    if (strValue.ToUpper() == result6[0].ItemArray[1].ToString().Trim().ToUpper())
                    {

                    }
                    else
                    {
                        strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                    }
                }
                else
                {
                    strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                }
            }

            return strValidation;
        }

        /// <summary>
        /// Variant for the seventeen-column evvetra list. The indexes match ValidateFieldsStatic,
        /// and a ProcessType check matched by column name is added.
        /// </summary>
        public static string ValidateFieldsStaticEvveTra(int Index, string strValue, int RowNo, string ColumName, DataSet ds)
        {
            string strValidation = string.Empty;
            // Indexes 6 and 7 are DateOfBirth and DateOfJoining here too, with index 6 checked
            // even when empty because && binds first.
            if (Index == 6 || Index == 7 && strValue != string.Empty)
            {
                Log.Error("Index =" + Index + " Date = " + strValue + " Line No = " + RowNo);
                DateTime dtm;
                if (DateTime.TryParse(strValue, out dtm))
                {
                    strValue = (DateTime.Parse(strValue)).ToString("dd'/'MM'/'yyyy");
                }

                DateTime dtm1;
                if (!DateTime.TryParseExact(strValue, "dd/MM/yyyy",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out dtm1))
                {
                    strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                }
            }

            if (Index == 12)
            {
                DataRow[] result6 = ds.Tables[0].Select("Title = '" + strValue + "' and Type=6");
                if (result6.Length != 0)
                {
                    if (strValue.ToUpper() == result6[0].ItemArray[1].ToString().Trim().ToUpper())
                    {

                    }
                    else
                    {
                        strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                    }
                }
                else
                {
                    strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                }
            }

            // Matched by the column name rather than an index, and skipped for empty values. The
            // caller exempts ProcessType from the empty check, so an empty ProcessType produces no
            // message anywhere.
            if (ColumName == "ProcessType" && !string.IsNullOrEmpty(strValue))
            {
                // Type 11 rows come from sCommon.tProcessTypeMaster, which GetAllDDlEvveTra loads
                // for every organisation.
                DataRow[] result = ds.Tables[0].Select("Title = '" + strValue + "' and Type=11");
                if (result.Length != 0)
                {
                    if (strValue.ToUpper() == result[0].ItemArray[1].ToString().Trim().ToUpper())
                    {

                    }
                    else
                    {
                        strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                    }

                }
                else
                {
                    strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                }

            }

            return strValidation;
        }


        /// <summary>
        /// Builds one &lt;Employee&gt; element per row of the filtered calterio table, with
        /// single-quoted attributes. Each *Id attribute is added only when the matching lookup row
        /// is found, so a missing Id tells the import procedure that no lookup matched. A table
        /// with no rows yields "&lt;Employees&gt;&lt;/Employees&gt;".
        /// </summary>
        public string GenerateXMLStringStaticCalterio(System.Data.DataTable ExcelDs, DataSet ds)
        {
            // The encryption key value is read but no later statement in this method uses it.
            var key = appSettings.Value.Encrypted;
            var PersonalNumber = string.Empty;
            var EmployementStatus = string.Empty;
            var FirstName = string.Empty;
            var MiddleName = string.Empty;
            var LastName = string.Empty;
            var Business = string.Empty;
            var SubBusiness = string.Empty;
            var CompanyGroup = string.Empty;
            var Company = string.Empty;
            var CompanyName = string.Empty;
            var Department = string.Empty;
            var DepartmentGroup = string.Empty;
            var Function_ = string.Empty;
            var DateOfBirth = string.Empty;
            var DateOfJoining = string.Empty;
            var Designation = string.Empty;
            var Grade = string.Empty;
            var Location = string.Empty;
            var SubLocation = string.Empty;
            var BloodGroup = string.Empty;
            var ReportingManager = string.Empty;
            var MaritalStatus = string.Empty;
            var Gender = string.Empty;
            var Address1 = string.Empty;
            var Address2 = string.Empty;
            var Address3 = string.Empty;
            var City = string.Empty;
            var State = string.Empty;
            var Country = string.Empty;
            var CorporateMobileNumber = string.Empty;
            var CorporateEmailId = string.Empty;
            var DateOfLeaving = string.Empty;
            var AppType = string.Empty;
            // The XML is assembled by string concatenation rather than an XML writer, so each
            // value's escaping depends on the Replace calls and RemoveAllSpecialCharacters below.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<Employees>");
            for (int i = 0; i <= ExcelDs.Rows.Count - 1; i++)
            {
                // Every attribute is delimited with single quotes, so apostrophes are stripped
                // from each value; "O'Neil" is written as "ONeil". Every column read here must
                // exist in the table, or the row indexer throws and the caller's catch returns
                // StatusCode -1.
                PersonalNumber = ExcelDs.Rows[i]["PersonalNumber"].ToString().Replace("'", "");
                EmployementStatus = ExcelDs.Rows[i]["EmployementStatus"].ToString().Replace("'", "");
                FirstName = ExcelDs.Rows[i]["FirstName"].ToString().Replace("'", "");
                MiddleName = ExcelDs.Rows[i]["MiddleName"].ToString().Replace("'", "");
                LastName = ExcelDs.Rows[i]["LastName"].ToString().Replace("'", "");
                // DataColumnCollection falls back to a case-insensitive name match, so "business"
                // finds a column named Business.
                Business = ExcelDs.Rows[i]["business"].ToString().Replace("'", "");
                SubBusiness = ExcelDs.Rows[i]["subbusiness"].ToString().Replace("'", "");
                // Empty optional hierarchy values become "-", so the attribute is always written
                // with some text.
                if (string.IsNullOrEmpty(SubBusiness))
                {
                    SubBusiness = "-";
                }
                CompanyGroup = ExcelDs.Rows[i]["CompanyGroup"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(CompanyGroup))
                {
                    CompanyGroup = "-";
                }
                Company = ExcelDs.Rows[i]["Company"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Company))
                {
                    Company = "-";
                }
                Function_ = ExcelDs.Rows[i]["Function_"].ToString().Replace("'", "");
                DepartmentGroup = ExcelDs.Rows[i]["DepartmentGroup"].ToString().Replace("'", "");
                Department = ExcelDs.Rows[i]["Department"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Department))
                {
                    Department = "-";
                }
                if (string.IsNullOrEmpty(DepartmentGroup))
                {
                    DepartmentGroup = "-";
                }
                CompanyName = ExcelDs.Rows[i]["CompanyName"].ToString().Replace("'", "");
                DateOfBirth = ExcelDs.Rows[i]["DateOfBirth"].ToString().Replace("'", "");
                DateOfJoining = ExcelDs.Rows[i]["DateOfJoining"].ToString().Replace("'", "");
                Designation = ExcelDs.Rows[i]["Designation"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Designation))
                {
                    Designation = "-";
                }
                Grade = ExcelDs.Rows[i]["Grade"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Grade))
                {
                    Grade = "-";
                }
                Location = ExcelDs.Rows[i]["Location"].ToString().Replace("'", "");
                SubLocation = ExcelDs.Rows[i]["SubLocation"].ToString().Replace("'", "");
                BloodGroup = ExcelDs.Rows[i]["BloodGroup"].ToString().Replace("'", "");
                ReportingManager = ExcelDs.Rows[i]["ReportingManager"].ToString().Replace("'", "");
                // Expands three abbreviated status codes before the Type 7 lookup. For example,
                // "MRRIED" becomes "Married" and can then match a marital-status title.
                MaritalStatus = ExcelDs.Rows[i]["MaritalStatus"].ToString().Replace("'", "").Replace("MRRIED", "Married").Replace("WIDOWD", "Widowed").Replace("DIVRCD", "Divorced");
                Gender = ExcelDs.Rows[i]["Gender"].ToString().Replace("'", "");
                Address1 = ExcelDs.Rows[i]["Address1"].ToString().Replace("'", "");
                Address2 = ExcelDs.Rows[i]["Address2"].ToString().Replace("'", "");
                Address3 = ExcelDs.Rows[i]["Address3"].ToString().Replace("'", "");
                City = ExcelDs.Rows[i]["City"].ToString().Replace("'", "");
                State = ExcelDs.Rows[i]["State"].ToString().Replace("'", "");
                Country = ExcelDs.Rows[i]["Country"].ToString().Replace("'", "");
                CorporateMobileNumber = ExcelDs.Rows[i]["CorporateMobileNumber"].ToString().Replace("'", "");
                CorporateEmailId = ExcelDs.Rows[i]["CorporateEmailId"].ToString().Replace("'", "");
                DateOfLeaving = ExcelDs.Rows[i]["DateOfLeaving"].ToString().Replace("'", "");



                // Attributes are written in a fixed order. Each *Id attribute follows its text
                // attribute only when the lookup succeeds.
                stringBuilder.Append("<Employee");
                stringBuilder.Append(" EmpCode='" + PersonalNumber + "'");
                stringBuilder.Append(" EmployementStatus='" + EmployementStatus + "'");
                stringBuilder.Append(" FirstName='" + FirstName + "'");
                stringBuilder.Append(" MiddleName='" + MiddleName + "'");
                stringBuilder.Append(" LastName='" + LastName + "'");
                // The text attribute carries the #-encoded value, while the lookup below uses the
                // value with &-entities turned back into characters.
                stringBuilder.Append(" Business='" + RemoveAllSpecialCharacters(Business) + "'");
                // Lookup pattern used throughout: Select rows of one Type whose Title equals the
                // decoded value, then confirm the first row's trimmed Title matches ignoring case
                // before writing its Id from column 0. Type 9 comes from sHrm.tSectorMaster.
                DataRow[] result8 = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Business) + "' and Type=9");
                if (result8.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Business).ToUpper() == result8[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" BusinessId='" + result8[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" SubBusiness='" + RemoveAllSpecialCharacters(SubBusiness) + "'");
                stringBuilder.Append(" CompanyGroup='" + RemoveAllSpecialCharacters(CompanyGroup) + "'");
                stringBuilder.Append(" Company='" + RemoveAllSpecialCharacters(Company) + "'");
                stringBuilder.Append(" CompanyName='" + RemoveAllSpecialCharacters(CompanyName) + "'");
                // The title is upper-cased before the Select. Type 8 rows include only legal
                // entities that GetAllDDl loaded with IsObsolete equal to false.
                DataRow[] result8c = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(CompanyName).ToUpper() + "' and Type=8");
                if (result8c.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(CompanyName).ToUpper() == result8c[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" CompanyId='" + result8c[0].ItemArray[0].ToString() + "'");
                    }
                }
                // FormatDateValid turns any value the current culture parses into yyyy-MM-dd, so
                // "31/12/1990" under a day-first culture becomes "1990-12-31". Unparseable text is
                // written unchanged.
                stringBuilder.Append(" DateOfBirth='" + FormatDateValid(DateOfBirth) + "'");
                stringBuilder.Append(" DateOfJoining='" + FormatDateValid(DateOfJoining) + "'");
                stringBuilder.Append(" Designation='" + RemoveAllSpecialCharacters(Designation) + "'");
                // Turns &amp; into & before decoding, so a designation sent as "R&amp;D Lead" is
                // looked up as "R&D Lead" among the Type 1 titles.
                DataRow[] result7d = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Designation.ToString().Replace("&amp;", "&").Replace("'", "")) + "' and Type=1");
                if (result7d.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Designation).ToUpper() == result7d[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" DesignationId='" + result7d[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Grade='" + RemoveAllSpecialCharacters(Grade) + "'");
                DataRow[] result7e = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Grade) + "' and Type=2");
                if (result7e.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Grade).ToUpper() == result7e[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" GradeId='" + result7e[0].ItemArray[0].ToString() + "'");
                    }
                }
                // Type 3 rows come from sCommon.tLocationMaster and are loaded with IsObsolete 0
                // regardless of the stored flag.
                stringBuilder.Append(" Location='" + RemoveAllSpecialCharacters(Location) + "'");
                DataRow[] result7ef = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Location) + "' and Type=3");
                if (result7ef.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Location).ToUpper() == result7ef[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" LocationId='" + result7ef[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" SubLocation='" + RemoveAllSpecialCharacters(SubLocation) + "'");
                // The attribute is named Function while the source column is Function_. Function,
                // DepartmentGroup and Department are written as text only, with no Id lookups in
                // this variant.
                stringBuilder.Append(" Function='" + RemoveAllSpecialCharacters(Function_.ToString().Replace("'", "")) + "'");
                stringBuilder.Append(" DepartmentGroup='" + RemoveAllSpecialCharacters(DepartmentGroup.ToString().Replace("'", "")) + "'");
                stringBuilder.Append(" Department='" + RemoveAllSpecialCharacters(Department.ToString().Replace("'", "")) + "'");
                // Blood group, marital status and gender are matched without entity decoding and
                // are not written as text attributes, only as *Id attributes when found.
                DataRow[] result7g = ds.Tables[0].Select("Title = '" + BloodGroup + "' and Type=5");
                if (result7g.Length != 0)
                {
                    if (BloodGroup.ToUpper() == result7g[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" BloodGroupId='" + result7g[0].ItemArray[0].ToString() + "'");
                    }
                }
                // ReportingManager, Country, mobile and email are written after apostrophe removal
                // only, without the # encoding.
                stringBuilder.Append(" ReportingManager='" + ReportingManager + "'");
                DataRow[] result7c = ds.Tables[0].Select("Title = '" + MaritalStatus + "' and Type=7");
                if (result7c.Length != 0)
                {
                    if (MaritalStatus.ToUpper() == result7c[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" MaritalStatusId='" + result7c[0].ItemArray[0].ToString() + "'");
                    }
                }
                DataRow[] result7b = ds.Tables[0].Select("Title = '" + Gender + "' and Type=6");
                if (result7b.Length != 0)
                {
                    if (Gender.ToUpper() == result7b[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" GenderId='" + result7b[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Address1='" + RemoveAllSpecialCharacters(Address1) + "'");
                stringBuilder.Append(" Address2='" + RemoveAllSpecialCharacters(Address2) + "'");
                stringBuilder.Append(" Address3='" + RemoveAllSpecialCharacters(Address3) + "'");
                stringBuilder.Append(" City='" + RemoveAllSpecialCharacters(City) + "'");
                stringBuilder.Append(" State='" + RemoveAllSpecialCharacters(State) + "'");
                stringBuilder.Append(" Country='" + Country + "'");
                stringBuilder.Append(" CorporateMobile='" + CorporateMobileNumber + "'");
                stringBuilder.Append(" CorporateEmail='" + CorporateEmailId + "'");
                // A blank or whitespace-only leaving date skips formatting and is written as read,
                // so "   " produces LeavingDate='   '.
                if (DateOfLeaving != string.Empty && DateOfLeaving.Trim() != "")
                {
                    stringBuilder.Append(" LeavingDate='" + FormatDateValid(DateOfLeaving) + "'");
                }
                else
                {
                    stringBuilder.Append(" LeavingDate='" + DateOfLeaving + "'");
                }

                // Each employee is a self-closing element, so all data lives in attributes.
                stringBuilder.Append(" />");
            }
            stringBuilder.Append("</Employees>");
            return stringBuilder.ToString();

        }

        /// <summary>
        /// Default XML builder, used by adanisapintegration_old and torlalorsapintegration.
        /// Compared with the calterio builder it adds VerticalId from SubBusiness and DepartmentId
        /// from Department. It omits Company, CompanyGroup, Function, DepartmentGroup and
        /// SubLocation.
        /// </summary>
        public string GenerateXMLStringStatic(System.Data.DataTable ExcelDs, DataSet ds)
        {
            var key = appSettings.Value.Encrypted;
            var PersonalNumber = string.Empty;
            var EmployementStatus = string.Empty;
            var FirstName = string.Empty;
            var MiddleName = string.Empty;
            var LastName = string.Empty;
            var Business = string.Empty;
            var SubBusiness = string.Empty;
            var CompanyName = string.Empty;
            var Department = string.Empty;
            var DateOfBirth = string.Empty;
            var DateOfJoining = string.Empty;
            var Designation = string.Empty;
            var Grade = string.Empty;
            var Location = string.Empty;
            var BloodGroup = string.Empty;
            var ReportingManager = string.Empty;
            var MaritalStatus = string.Empty;
            var Gender = string.Empty;
            var Address1 = string.Empty;
            var Address2 = string.Empty;
            var Address3 = string.Empty;
            var City = string.Empty;
            var State = string.Empty;
            var Country = string.Empty;
            var CorporateMobileNumber = string.Empty;
            var CorporateEmailId = string.Empty;
            var DateOfLeaving = string.Empty;
            var AppType = string.Empty;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<Employees>");
            for (int i = 0; i <= ExcelDs.Rows.Count - 1; i++)
            {
                PersonalNumber = ExcelDs.Rows[i]["PersonalNumber"].ToString().Replace("'", "");
                EmployementStatus = ExcelDs.Rows[i]["EmployementStatus"].ToString().Replace("'", "");
                FirstName = ExcelDs.Rows[i]["FirstName"].ToString().Replace("'", "");
                MiddleName = ExcelDs.Rows[i]["MiddleName"].ToString().Replace("'", "");
                LastName = ExcelDs.Rows[i]["LastName"].ToString().Replace("'", "");
                Business = ExcelDs.Rows[i]["business"].ToString().Replace("'", "");
                SubBusiness = ExcelDs.Rows[i]["subbusiness"].ToString().Replace("'", "");
                CompanyName = ExcelDs.Rows[i]["CompanyName"].ToString().Replace("'", "");
                DateOfBirth = ExcelDs.Rows[i]["DateOfBirth"].ToString().Replace("'", "");
                DateOfJoining = ExcelDs.Rows[i]["DateOfJoining"].ToString().Replace("'", "");
                Designation = ExcelDs.Rows[i]["Designation"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Designation))
                {
                    Designation = "-";
                }
                Grade = ExcelDs.Rows[i]["Grade"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Grade))
                {
                    Grade = "-";
                }
                Location = ExcelDs.Rows[i]["Location"].ToString().Replace("'", "");
                Department = ExcelDs.Rows[i]["Department"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Department))
                {
                    Department = "-";
                }
                BloodGroup = ExcelDs.Rows[i]["BloodGroup"].ToString().Replace("'", "");
                ReportingManager = ExcelDs.Rows[i]["ReportingManager"].ToString().Replace("'", "");
                MaritalStatus = ExcelDs.Rows[i]["MaritalStatus"].ToString().Replace("'", "").Replace("MRRIED", "Married").Replace("WIDOWD", "Widowed").Replace("DIVRCD", "Divorced");
                Gender = ExcelDs.Rows[i]["Gender"].ToString().Replace("'", "");
                Address1 = ExcelDs.Rows[i]["Address1"].ToString().Replace("'", "");
                Address2 = ExcelDs.Rows[i]["Address2"].ToString().Replace("'", "");
                Address3 = ExcelDs.Rows[i]["Address3"].ToString().Replace("'", "");
                City = ExcelDs.Rows[i]["City"].ToString().Replace("'", "");
                State = ExcelDs.Rows[i]["State"].ToString().Replace("'", "");
                Country = ExcelDs.Rows[i]["Country"].ToString().Replace("'", "");
                CorporateMobileNumber = ExcelDs.Rows[i]["CorporateMobileNumber"].ToString().Replace("'", "");
                CorporateEmailId = ExcelDs.Rows[i]["CorporateEmailId"].ToString().Replace("'", "");
                DateOfLeaving = ExcelDs.Rows[i]["DateOfLeaving"].ToString().Replace("'", "");


                stringBuilder.Append("<Employee");
                stringBuilder.Append(" EmpCode='" + PersonalNumber + "'");
                stringBuilder.Append(" EmployementStatus='" + EmployementStatus + "'");
                stringBuilder.Append(" FirstName='" + FirstName + "'");
                stringBuilder.Append(" MiddleName='" + MiddleName + "'");
                stringBuilder.Append(" LastName='" + LastName + "'");
                stringBuilder.Append(" Business='" + RemoveAllSpecialCharacters(Business) + "'");
                DataRow[] result8 = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Business) + "' and Type=9");
                if (result8.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Business).ToUpper() == result8[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" BusinessId='" + result8[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" SubBusiness='" + RemoveAllSpecialCharacters(SubBusiness) + "'");
                // SubBusiness is matched against Type 10 rows from sHrm.tVerticalMaster, and the
                // match is written as VerticalId.
                DataRow[] result7cb = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubBusiness) + "' and Type=10");
                if (result7cb.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(SubBusiness).ToUpper() == result7cb[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" VerticalId='" + result7cb[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" CompanyName='" + RemoveAllSpecialCharacters(CompanyName) + "'");
                DataRow[] result8c = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(CompanyName).ToUpper() + "' and Type=8");
                if (result8c.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(CompanyName).ToUpper() == result8c[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" CompanyId='" + result8c[0].ItemArray[0].ToString() + "'");
                    }
                }

                stringBuilder.Append(" DateOfBirth='" + FormatDateValid(DateOfBirth) + "'");
                stringBuilder.Append(" DateOfJoining='" + FormatDateValid(DateOfJoining) + "'");
                stringBuilder.Append(" Designation='" + RemoveAllSpecialCharacters(Designation) + "'");
                DataRow[] result7d = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Designation.ToString().Replace("&amp;", "&").Replace("'", "")) + "' and Type=1");
                if (result7d.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Designation).ToUpper() == result7d[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" DesignationId='" + result7d[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Grade='" + RemoveAllSpecialCharacters(Grade) + "'");
                DataRow[] result7e = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Grade) + "' and Type=2");
                if (result7e.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Grade).ToUpper() == result7e[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" GradeId='" + result7e[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Location='" + RemoveAllSpecialCharacters(Location) + "'");
                DataRow[] result7ef = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Location) + "' and Type=3");
                if (result7ef.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Location).ToUpper() == result7ef[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" LocationId='" + result7ef[0].ItemArray[0].ToString() + "'");
                    }
                }
                // Apostrophes were already removed when Department was read, so the second Replace
                // leaves the value unchanged.
                stringBuilder.Append(" Department='" + RemoveAllSpecialCharacters(Department.ToString().Replace("'", "")) + "'");
                // Type 4 rows come from sCommon.tOrganizationDepartmentMaster. The filter decodes
                // &amp; first, as the designation lookup does.
                DataRow[] result7f = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Department.ToString().Replace("&amp;", "&").Replace("'", "")) + "' and Type=4");
                if (result7f.Length != 0)
                {
                    // This comparison uses Department as read, without ReplaceReverseSpecialChar1,
                    // so DepartmentId is written only when that raw text equals the found Title
                    // ignoring case.
                    if (Department.ToUpper() == result7f[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" DepartmentId='" + result7f[0].ItemArray[0].ToString() + "'");
                    }
                }
                DataRow[] result7g = ds.Tables[0].Select("Title = '" + BloodGroup + "' and Type=5");
                if (result7g.Length != 0)
                {
                    if (BloodGroup.ToUpper() == result7g[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" BloodGroupId='" + result7g[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" ReportingManager='" + ReportingManager + "'");
                DataRow[] result7c = ds.Tables[0].Select("Title = '" + MaritalStatus + "' and Type=7");
                if (result7c.Length != 0)
                {
                    if (MaritalStatus.ToUpper() == result7c[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" MaritalStatusId='" + result7c[0].ItemArray[0].ToString() + "'");
                    }
                }
                DataRow[] result7b = ds.Tables[0].Select("Title = '" + Gender + "' and Type=6");
                if (result7b.Length != 0)
                {
                    if (Gender.ToUpper() == result7b[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" GenderId='" + result7b[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Address1='" + RemoveAllSpecialCharacters(Address1) + "'");
                stringBuilder.Append(" Address2='" + RemoveAllSpecialCharacters(Address2) + "'");
                stringBuilder.Append(" Address3='" + RemoveAllSpecialCharacters(Address3) + "'");
                stringBuilder.Append(" City='" + RemoveAllSpecialCharacters(City) + "'");
                stringBuilder.Append(" State='" + RemoveAllSpecialCharacters(State) + "'");
                stringBuilder.Append(" Country='" + Country + "'");
                stringBuilder.Append(" CorporateMobile='" + CorporateMobileNumber + "'");
                stringBuilder.Append(" CorporateEmail='" + CorporateEmailId + "'");
                if (DateOfLeaving != string.Empty && DateOfLeaving.Trim() != "")
                {
                    stringBuilder.Append(" LeavingDate='" + FormatDateValid(DateOfLeaving) + "'");
                }
                else
                {
                    stringBuilder.Append(" LeavingDate='" + DateOfLeaving + "'");
                }

                stringBuilder.Append(" />");
            }
            stringBuilder.Append("</Employees>");
            return stringBuilder.ToString();

        }

        /// <summary>
        /// Builder for aemlsapintegration. It produces the same attributes as
        /// GenerateXMLStringStatic plus EmployeeGroup, so the payload must carry an EmployeeGroup
        /// column.
        /// </summary>
        public string GenerateXMLStringStaticMELLETO(System.Data.DataTable ExcelDs, DataSet ds)
        {
            var key = appSettings.Value.Encrypted;
            var PersonalNumber = string.Empty;
            var EmployementStatus = string.Empty;
            var FirstName = string.Empty;
            var MiddleName = string.Empty;
            var LastName = string.Empty;
            var Business = string.Empty;
            var SubBusiness = string.Empty;
            var CompanyName = string.Empty;
            var Department = string.Empty;
            var DateOfBirth = string.Empty;
            var DateOfJoining = string.Empty;
            var Designation = string.Empty;
            var Grade = string.Empty;
            var Location = string.Empty;
            var BloodGroup = string.Empty;
            var ReportingManager = string.Empty;
            var MaritalStatus = string.Empty;
            var Gender = string.Empty;
            var Address1 = string.Empty;
            var Address2 = string.Empty;
            var Address3 = string.Empty;
            var City = string.Empty;
            var State = string.Empty;
            var Country = string.Empty;
            var CorporateMobileNumber = string.Empty;
            var CorporateEmailId = string.Empty;
            var DateOfLeaving = string.Empty;
            var EmployeeGroup = string.Empty;
            var AppType = string.Empty;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<Employees>");
            for (int i = 0; i <= ExcelDs.Rows.Count - 1; i++)
            {
                PersonalNumber = ExcelDs.Rows[i]["PersonalNumber"].ToString().Replace("'", "");
                EmployementStatus = ExcelDs.Rows[i]["EmployementStatus"].ToString().Replace("'", "");
                FirstName = ExcelDs.Rows[i]["FirstName"].ToString().Replace("'", "");
                MiddleName = ExcelDs.Rows[i]["MiddleName"].ToString().Replace("'", "");
                LastName = ExcelDs.Rows[i]["LastName"].ToString().Replace("'", "");
                Business = ExcelDs.Rows[i]["business"].ToString().Replace("'", "");
                SubBusiness = ExcelDs.Rows[i]["subbusiness"].ToString().Replace("'", "");
                CompanyName = ExcelDs.Rows[i]["CompanyName"].ToString().Replace("'", "");
                DateOfBirth = ExcelDs.Rows[i]["DateOfBirth"].ToString().Replace("'", "");
                DateOfJoining = ExcelDs.Rows[i]["DateOfJoining"].ToString().Replace("'", "");
                Designation = ExcelDs.Rows[i]["Designation"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Designation))
                {
                    Designation = "-";
                }
                Grade = ExcelDs.Rows[i]["Grade"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Grade))
                {
                    Grade = "-";
                }
                Location = ExcelDs.Rows[i]["Location"].ToString().Replace("'", "");
                Department = ExcelDs.Rows[i]["Department"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Department))
                {
                    Department = "-";
                }
                BloodGroup = ExcelDs.Rows[i]["BloodGroup"].ToString().Replace("'", "");
                ReportingManager = ExcelDs.Rows[i]["ReportingManager"].ToString().Replace("'", "");
                MaritalStatus = ExcelDs.Rows[i]["MaritalStatus"].ToString().Replace("'", "").Replace("MRRIED", "Married").Replace("WIDOWD", "Widowed").Replace("DIVRCD", "Divorced");
                Gender = ExcelDs.Rows[i]["Gender"].ToString().Replace("'", "");
                Address1 = ExcelDs.Rows[i]["Address1"].ToString().Replace("'", "");
                Address2 = ExcelDs.Rows[i]["Address2"].ToString().Replace("'", "");
                Address3 = ExcelDs.Rows[i]["Address3"].ToString().Replace("'", "");
                City = ExcelDs.Rows[i]["City"].ToString().Replace("'", "");
                State = ExcelDs.Rows[i]["State"].ToString().Replace("'", "");
                Country = ExcelDs.Rows[i]["Country"].ToString().Replace("'", "");
                CorporateMobileNumber = ExcelDs.Rows[i]["CorporateMobileNumber"].ToString().Replace("'", "");
                CorporateEmailId = ExcelDs.Rows[i]["CorporateEmailId"].ToString().Replace("'", "");
                DateOfLeaving = ExcelDs.Rows[i]["DateOfLeaving"].ToString().Replace("'", "");
                // Read by name like the others. Without an EmployeeGroup column the row indexer
                // throws and aemlsapintegration returns StatusCode -1.
                EmployeeGroup = ExcelDs.Rows[i]["EmployeeGroup"].ToString().Replace("'", "");


                stringBuilder.Append("<Employee");
                stringBuilder.Append(" EmpCode='" + PersonalNumber + "'");
                stringBuilder.Append(" EmployementStatus='" + EmployementStatus + "'");
                stringBuilder.Append(" FirstName='" + FirstName + "'");
                stringBuilder.Append(" MiddleName='" + MiddleName + "'");
                stringBuilder.Append(" LastName='" + LastName + "'");
                stringBuilder.Append(" Business='" + RemoveAllSpecialCharacters(Business) + "'");
                DataRow[] result8 = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Business) + "' and Type=9");
                if (result8.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Business).ToUpper() == result8[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" BusinessId='" + result8[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" SubBusiness='" + RemoveAllSpecialCharacters(SubBusiness) + "'");
                DataRow[] result7cb = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubBusiness) + "' and Type=10");
                if (result7cb.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(SubBusiness).ToUpper() == result7cb[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" VerticalId='" + result7cb[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" CompanyName='" + RemoveAllSpecialCharacters(CompanyName) + "'");
                DataRow[] result8c = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(CompanyName).ToUpper() + "' and Type=8");
                if (result8c.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(CompanyName).ToUpper() == result8c[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" CompanyId='" + result8c[0].ItemArray[0].ToString() + "'");
                    }
                }

                stringBuilder.Append(" DateOfBirth='" + FormatDateValid(DateOfBirth) + "'");
                stringBuilder.Append(" DateOfJoining='" + FormatDateValid(DateOfJoining) + "'");
                stringBuilder.Append(" Designation='" + RemoveAllSpecialCharacters(Designation) + "'");
                DataRow[] result7d = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Designation.ToString().Replace("&amp;", "&").Replace("'", "")) + "' and Type=1");
                if (result7d.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Designation).ToUpper() == result7d[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" DesignationId='" + result7d[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Grade='" + RemoveAllSpecialCharacters(Grade) + "'");
                DataRow[] result7e = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Grade) + "' and Type=2");
                if (result7e.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Grade).ToUpper() == result7e[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" GradeId='" + result7e[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Location='" + RemoveAllSpecialCharacters(Location) + "'");
                DataRow[] result7ef = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Location) + "' and Type=3");
                if (result7ef.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Location).ToUpper() == result7ef[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" LocationId='" + result7ef[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Department='" + RemoveAllSpecialCharacters(Department.ToString().Replace("'", "")) + "'");
                DataRow[] result7f = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Department.ToString().Replace("&amp;", "&").Replace("'", "")) + "' and Type=4");
                if (result7f.Length != 0)
                {
                    if (Department.ToUpper() == result7f[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" DepartmentId='" + result7f[0].ItemArray[0].ToString() + "'");
                    }
                }
                DataRow[] result7g = ds.Tables[0].Select("Title = '" + BloodGroup + "' and Type=5");
                if (result7g.Length != 0)
                {
                    if (BloodGroup.ToUpper() == result7g[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" BloodGroupId='" + result7g[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" ReportingManager='" + ReportingManager + "'");
                DataRow[] result7c = ds.Tables[0].Select("Title = '" + MaritalStatus + "' and Type=7");
                if (result7c.Length != 0)
                {
                    if (MaritalStatus.ToUpper() == result7c[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" MaritalStatusId='" + result7c[0].ItemArray[0].ToString() + "'");
                    }
                }
                DataRow[] result7b = ds.Tables[0].Select("Title = '" + Gender + "' and Type=6");
                if (result7b.Length != 0)
                {
                    if (Gender.ToUpper() == result7b[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" GenderId='" + result7b[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Address1='" + RemoveAllSpecialCharacters(Address1) + "'");
                stringBuilder.Append(" Address2='" + RemoveAllSpecialCharacters(Address2) + "'");
                stringBuilder.Append(" Address3='" + RemoveAllSpecialCharacters(Address3) + "'");
                stringBuilder.Append(" City='" + RemoveAllSpecialCharacters(City) + "'");
                stringBuilder.Append(" State='" + RemoveAllSpecialCharacters(State) + "'");
                stringBuilder.Append(" Country='" + Country + "'");
                stringBuilder.Append(" CorporateMobile='" + CorporateMobileNumber + "'");
                stringBuilder.Append(" CorporateEmail='" + CorporateEmailId + "'");
                if (DateOfLeaving != string.Empty && DateOfLeaving.Trim() != "")
                {
                    stringBuilder.Append(" LeavingDate='" + FormatDateValid(DateOfLeaving) + "'");
                }
                else
                {
                    stringBuilder.Append(" LeavingDate='" + DateOfLeaving + "'");
                }
                // Written last, after LeavingDate, as #-encoded text with no lookup.
                stringBuilder.Append(" EmployeeGroup='" + RemoveAllSpecialCharacters(EmployeeGroup) + "'");

                stringBuilder.Append(" />");
            }
            stringBuilder.Append("</Employees>");
            return stringBuilder.ToString();

        }

        /// <summary>
        /// Builder for wecaresapintegration. It matches GenerateXMLStringStatic and adds
        /// ProcessTypeId, EmployeeGroup, EmployeeType and EmployeeSubType, so those four columns
        /// must exist in the table.
        /// </summary>
        public string GenerateXMLStringStaticEvveTra(System.Data.DataTable ExcelDs, DataSet ds)
        {
            var key = appSettings.Value.Encrypted;
            var PersonalNumber = string.Empty;
            var EmployementStatus = string.Empty;
            var FirstName = string.Empty;
            var MiddleName = string.Empty;
            var LastName = string.Empty;
            var Business = string.Empty;
            var SubBusiness = string.Empty;
            var CompanyName = string.Empty;
            var Department = string.Empty;
            var DateOfBirth = string.Empty;
            var DateOfJoining = string.Empty;
            var Designation = string.Empty;
            var Grade = string.Empty;
            var Location = string.Empty;
            var BloodGroup = string.Empty;
            var ReportingManager = string.Empty;
            var MaritalStatus = string.Empty;
            var Gender = string.Empty;
            var Address1 = string.Empty;
            var Address2 = string.Empty;
            var Address3 = string.Empty;
            var City = string.Empty;
            var State = string.Empty;
            var Country = string.Empty;
            var CorporateMobileNumber = string.Empty;
            var CorporateEmailId = string.Empty;
            var DateOfLeaving = string.Empty;
            var ProcessType = string.Empty;
            var EmployeeGroup = string.Empty;
            var EmployeeType = string.Empty;
            var EmployeeSubType = string.Empty;

            var AppType = string.Empty;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<Employees>");
            for (int i = 0; i <= ExcelDs.Rows.Count - 1; i++)
            {
                PersonalNumber = ExcelDs.Rows[i]["PersonalNumber"].ToString().Replace("'", "");
                EmployementStatus = ExcelDs.Rows[i]["EmployementStatus"].ToString().Replace("'", "");
                FirstName = ExcelDs.Rows[i]["FirstName"].ToString().Replace("'", "");
                MiddleName = ExcelDs.Rows[i]["MiddleName"].ToString().Replace("'", "");
                LastName = ExcelDs.Rows[i]["LastName"].ToString().Replace("'", "");
                Business = ExcelDs.Rows[i]["business"].ToString().Replace("'", "");
                SubBusiness = ExcelDs.Rows[i]["subbusiness"].ToString().Replace("'", "");
                CompanyName = ExcelDs.Rows[i]["CompanyName"].ToString().Replace("'", "");
                DateOfBirth = ExcelDs.Rows[i]["DateOfBirth"].ToString().Replace("'", "");
                DateOfJoining = ExcelDs.Rows[i]["DateOfJoining"].ToString().Replace("'", "");
                Designation = ExcelDs.Rows[i]["Designation"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Designation))
                {
                    Designation = "-";
                }
                Grade = ExcelDs.Rows[i]["Grade"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Grade))
                {
                    Grade = "-";
                }
                Location = ExcelDs.Rows[i]["Location"].ToString().Replace("'", "");
                Department = ExcelDs.Rows[i]["Department"].ToString().Replace("'", "");
                if (string.IsNullOrEmpty(Department))
                {
                    Department = "-";
                }
                BloodGroup = ExcelDs.Rows[i]["BloodGroup"].ToString().Replace("'", "");
                ReportingManager = ExcelDs.Rows[i]["ReportingManager"].ToString().Replace("'", "");
                MaritalStatus = ExcelDs.Rows[i]["MaritalStatus"].ToString().Replace("'", "").Replace("MRRIED", "Married").Replace("WIDOWD", "Widowed").Replace("DIVRCD", "Divorced");
                Gender = ExcelDs.Rows[i]["Gender"].ToString().Replace("'", "");
                Address1 = ExcelDs.Rows[i]["Address1"].ToString().Replace("'", "");
                Address2 = ExcelDs.Rows[i]["Address2"].ToString().Replace("'", "");
                Address3 = ExcelDs.Rows[i]["Address3"].ToString().Replace("'", "");
                City = ExcelDs.Rows[i]["City"].ToString().Replace("'", "");
                State = ExcelDs.Rows[i]["State"].ToString().Replace("'", "");
                Country = ExcelDs.Rows[i]["Country"].ToString().Replace("'", "");
                CorporateMobileNumber = ExcelDs.Rows[i]["CorporateMobileNumber"].ToString().Replace("'", "");
                CorporateEmailId = ExcelDs.Rows[i]["CorporateEmailId"].ToString().Replace("'", "");
                DateOfLeaving = ExcelDs.Rows[i]["DateOfLeaving"].ToString().Replace("'", "");
                // The four extra values are read only here, and they are optional in the caller's
                // empty check.
                ProcessType = ExcelDs.Rows[i]["ProcessType"].ToString().Replace("'", "");
                EmployeeGroup = ExcelDs.Rows[i]["EmployeeGroup"].ToString().Replace("'", "");
                EmployeeType = ExcelDs.Rows[i]["EmployeeType"].ToString().Replace("'", "");
                EmployeeSubType = ExcelDs.Rows[i]["EmployeeSubType"].ToString().Replace("'", "");


                stringBuilder.Append("<Employee");
                stringBuilder.Append(" EmpCode='" + PersonalNumber + "'");
                stringBuilder.Append(" EmployementStatus='" + EmployementStatus + "'");
                stringBuilder.Append(" FirstName='" + FirstName + "'");
                stringBuilder.Append(" MiddleName='" + MiddleName + "'");
                stringBuilder.Append(" LastName='" + LastName + "'");
                stringBuilder.Append(" Business='" + RemoveAllSpecialCharacters(Business) + "'");
                DataRow[] result8 = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Business) + "' and Type=9");
                if (result8.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Business).ToUpper() == result8[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" BusinessId='" + result8[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" SubBusiness='" + RemoveAllSpecialCharacters(SubBusiness) + "'");
                DataRow[] result7cb = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubBusiness) + "' and Type=10");
                if (result7cb.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(SubBusiness).ToUpper() == result7cb[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" VerticalId='" + result7cb[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" CompanyName='" + RemoveAllSpecialCharacters(CompanyName) + "'");
                DataRow[] result8c = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(CompanyName).ToUpper() + "' and Type=8");
                if (result8c.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(CompanyName).ToUpper() == result8c[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" CompanyId='" + result8c[0].ItemArray[0].ToString() + "'");
                    }
                }

                stringBuilder.Append(" DateOfBirth='" + FormatDateValid(DateOfBirth) + "'");
                stringBuilder.Append(" DateOfJoining='" + FormatDateValid(DateOfJoining) + "'");
                stringBuilder.Append(" Designation='" + RemoveAllSpecialCharacters(Designation) + "'");
                DataRow[] result7d = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Designation.ToString().Replace("&amp;", "&").Replace("'", "")) + "' and Type=1");
                if (result7d.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Designation).ToUpper() == result7d[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" DesignationId='" + result7d[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Grade='" + RemoveAllSpecialCharacters(Grade) + "'");
                DataRow[] result7e = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Grade) + "' and Type=2");
                if (result7e.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Grade).ToUpper() == result7e[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" GradeId='" + result7e[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Location='" + RemoveAllSpecialCharacters(Location) + "'");
                DataRow[] result7ef = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Location) + "' and Type=3");
                if (result7ef.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(Location).ToUpper() == result7ef[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" LocationId='" + result7ef[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Department='" + RemoveAllSpecialCharacters(Department.ToString().Replace("'", "")) + "'");
                DataRow[] result7f = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Department.ToString().Replace("&amp;", "&").Replace("'", "")) + "' and Type=4");
                if (result7f.Length != 0)
                {
                    if (Department.ToUpper() == result7f[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" DepartmentId='" + result7f[0].ItemArray[0].ToString() + "'");
                    }
                }
                DataRow[] result7g = ds.Tables[0].Select("Title = '" + BloodGroup + "' and Type=5");
                if (result7g.Length != 0)
                {
                    if (BloodGroup.ToUpper() == result7g[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" BloodGroupId='" + result7g[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" ReportingManager='" + ReportingManager + "'");
                DataRow[] result7c = ds.Tables[0].Select("Title = '" + MaritalStatus + "' and Type=7");
                if (result7c.Length != 0)
                {
                    if (MaritalStatus.ToUpper() == result7c[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" MaritalStatusId='" + result7c[0].ItemArray[0].ToString() + "'");
                    }
                }
                DataRow[] result7b = ds.Tables[0].Select("Title = '" + Gender + "' and Type=6");
                if (result7b.Length != 0)
                {
                    if (Gender.ToUpper() == result7b[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" GenderId='" + result7b[0].ItemArray[0].ToString() + "'");
                    }
                }
                stringBuilder.Append(" Address1='" + RemoveAllSpecialCharacters(Address1) + "'");
                stringBuilder.Append(" Address2='" + RemoveAllSpecialCharacters(Address2) + "'");
                stringBuilder.Append(" Address3='" + RemoveAllSpecialCharacters(Address3) + "'");
                stringBuilder.Append(" City='" + RemoveAllSpecialCharacters(City) + "'");
                stringBuilder.Append(" State='" + RemoveAllSpecialCharacters(State) + "'");
                stringBuilder.Append(" Country='" + Country + "'");
                stringBuilder.Append(" CorporateMobile='" + CorporateMobileNumber + "'");
                stringBuilder.Append(" CorporateEmail='" + CorporateEmailId + "'");
                if (DateOfLeaving != string.Empty && DateOfLeaving.Trim() != "")
                {
                    stringBuilder.Append(" LeavingDate='" + FormatDateValid(DateOfLeaving) + "'");
                }
                else
                {
                    stringBuilder.Append(" LeavingDate='" + DateOfLeaving + "'");
                }
                // ProcessType is matched against Type 11 rows without entity decoding. An empty or
                // unmatched value simply omits ProcessTypeId.
                DataRow[] result7h = ds.Tables[0].Select("Title = '" + ProcessType + "' and Type=11");
                if (result7h.Length != 0)
                {
                    if (ProcessType.ToUpper() == result7h[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        stringBuilder.Append(" ProcessTypeId='" + result7h[0].ItemArray[0].ToString() + "'");
                    }
                }
                // The three group and type values are written as #-encoded text only, with no Id
                // lookups.
                stringBuilder.Append(" EmployeeGroup='" + RemoveAllSpecialCharacters(EmployeeGroup) + "'");
                stringBuilder.Append(" EmployeeType='" + RemoveAllSpecialCharacters(EmployeeType) + "'");
                stringBuilder.Append(" EmployeeSubType='" + RemoveAllSpecialCharacters(EmployeeSubType) + "'");

                stringBuilder.Append(" />");
            }
            stringBuilder.Append("</Employees>");
            return stringBuilder.ToString();

        }


        /// <summary>
        /// Replaces the five XML-sensitive characters with #-prefixed tokens rather than real
        /// entities, so they cannot end an attribute or start a tag in the built string. For
        /// example, "R&amp;D &lt;A&gt;" becomes "R#amp;D #lt;A#gt;". A null argument throws
        /// NullReferenceException.
        /// </summary>
        private static string RemoveAllSpecialCharacters(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        /// <summary>
        /// Turns &amp;-entities that arrive in the payload back into characters before lookup
        /// filters and comparisons. For example, "Sales &amp;amp; Ops" becomes "Sales &amp; Ops".
        /// </summary>
        private static string ReplaceReverseSpecialChar1(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            // Matches the literal text "&39;", so the usual numeric form "&#39;" is left as it is.
            str = str.Replace("&39;", "'");

            // Runs last and removes any leftover "amp;". For example, "A&amp;amp;B" becomes
            // "A&amp;B" after the first Replace, then "A&B" here.
            str = str.Replace("amp;", "");
            return str;


        }

        /// <summary>
        /// Import path for sapStr "Torlalor". It reports HTTP-style StatusCode values: 200 success,
        /// 207 partial, 500 failure or validation errors, 504 socket timeout. The checks cover nine
        /// columns with no empty-value exemptions, and the rows go to
        /// prc_AutoImportEmployees_Torlalor.
        /// </summary>
        public async Task<EmployeeDatasOut> torlalorsapintegration(EmployeeDatas LoggedInUserInObj)
        {
            EmployeeDatasOut employeeImport = new EmployeeDatasOut();
            object templateid = 0;
            try
            {
                var key = appSettings.Value.Encrypted;
                if (LoggedInUserInObj.Validation == null)
                {
                    LoggedInUserInObj.Validation = "";
                }
                templateid = (await clConnObj.ExecuteSQLScalarAsync("prc_SaveTemplate", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rstrXML", SqlDbType.VarChar, -1, LoggedInUserInObj.JSONValues),
                    clConnObj.GetSqlParam("@rstrValidation", SqlDbType.VarChar, -1, LoggedInUserInObj.Validation.Replace("\n", "<br/>"))));


                if (LoggedInUserInObj.Validation == "")
                {

                    // "Torlalor" is the only sapStr whose filters also restrict Location to the
                    // set returned by pAllLocationOutputGet. Rows outside it are bulk-logged with
                    // IsSuccess false and never reach the checks below.
                    DataTable objDs = SQLBulkCopy(LoggedInUserInObj, Convert.ToInt32(templateid), Convert.ToInt32(appSettings.Value.DefaultOrgId), "Torlalor");

                    string ValidateStr = string.Empty;
                    // ValidateFieldsStaticTorlalor relies on these positions: index 3 is
                    // DateOfBirth and index 4 is Gender. DateOfJoining is not required here, but
                    // GenerateXMLStringStatic still reads it by name.
                    string[] ReqColumnList = { "PersonalNumber",
                                                    "EmployementStatus",
                                                    "FirstName",
                                                    "DateOfBirth",
                                                    "Gender",
                                                    "Business",
                                                    "SubBusiness",
                                                    "Location",
                                                    "Department"
                    };

                    DataSet theddlDataSet = await GetAllDDl(Convert.ToInt32(appSettings.Value.DefaultOrgId));

                    DataColumnCollection coll = objDs.Columns;
                    for (int i = 0; i < ReqColumnList.Length; i++)
                    {
                        if (!coll.Contains(ReqColumnList[i].ToString()))
                        {
                            ValidateStr = ValidateStr + ReqColumnList[i].ToString() + " Column must be required <br />";
                        }
                        else
                        {
                            ReqColumnList[i].ToString();

                            for (int RowNo = 0; RowNo < objDs.Rows.Count; RowNo++)
                            {
                                string strValue = string.Empty;
                                strValue = objDs.Rows[RowNo][ReqColumnList[i].ToString()].ToString();

                                // Every listed column must be non-empty in every returned row,
                                // with no exemptions. Each empty cell adds a message naming the
                                // column and RowNo + 2.
                                if (strValue == string.Empty)
                                {
                                    ValidateStr = ValidateStr + ReqColumnList[i].ToString() + " Should not be empty, it is empty on line " + (RowNo + 2) + "<br />";

                                }
                                else
                                {
                                    ValidateStr += EmployeeImport.ValidateFieldsStaticTorlalor(i, strValue, RowNo + 1, ReqColumnList[i].ToString(), theddlDataSet);
                                }

                            }

                        }

                    }

                    if (ValidateStr == string.Empty)
                    {
                        // Reuses GenerateXMLStringStatic, so CompanyName, Designation, Grade,
                        // MiddleName and the other columns it reads must be present even though
                        // they are not in ReqColumnList.
                        string XMLString = GenerateXMLStringStatic(objDs, theddlDataSet);

                        var result = await clConnObj.ExecuteSQLScalarAsync("[prc_AutoImportEmployees_Torlalor]", CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, appSettings.Value.DefaultOrgId.ToString()),
                            clConnObj.GetSqlParam("@rStrXML", SqlDbType.VarChar, -1, XMLString),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 8, "1"),
                            clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                        // A procedure result of "0" maps to 500 with a generic message. The
                        // procedure's own details are not returned.
                        if (result == "0")
                        {
                            employeeImport.StatusCode = 500;
                            employeeImport.ValidationMessage = "Something Went Wrong!";
                            return employeeImport;
                        }

                        // "-101" maps to 207 with the "Some data is not proceed." text. Any other
                        // result counts as full success (200).
                        if (result == "-101")
                        {
                            employeeImport.StatusCode = 207;
                            employeeImport.ValidationMessage = "Some data is not proceed.";
                            return employeeImport;
                        }
                        employeeImport.StatusCode = 200;
                        employeeImport.ValidationMessage = "Success";
                        return employeeImport;
                    }

                    await clConnObj.ExecuteDMLSQLAsync("[prc_SaveValidation]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, -1, ValidateStr),
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                    employeeImport.ValidationMessage = ValidateStr;
                    employeeImport.StatusCode = 500;
                    return employeeImport;
                }
                else
                {
                    employeeImport.ValidationMessage = LoggedInUserInObj.Validation.Replace("\n", "<br/>");
                    employeeImport.StatusCode = 500;
                }
            }

            catch (Exception ex)
            {
                // Only an HttpRequestException whose inner exception is a SocketException gets
                // special handling: TimedOut gives 504, any other socket error gives 500. Every
                // other exception returns the generic 500 message, while the full text is logged
                // and saved.
                if (ex is HttpRequestException httpRequestException && httpRequestException.InnerException is SocketException socketException)
                {
                    if (socketException.SocketErrorCode == SocketError.TimedOut)
                    {
                        employeeImport.ValidationMessage = "Connection Timeout: The request timed out.";
                        employeeImport.StatusCode = 504;
                    }
                    else
                    {
                        employeeImport.ValidationMessage = "SocketException Error"; ;
                        employeeImport.StatusCode = 500;
                    }
                }
                else
                {
                    employeeImport.ValidationMessage = "Something Went Wrong!";
                    employeeImport.StatusCode = 500;
                }
                // Logging and saving happen after the response fields are set, so the fields are
                // already filled if prc_SaveValidation then throws out of the method.
                Log.Error(ex, ex.Message);
                await clConnObj.ExecuteDMLSQLAsync("[prc_SaveValidation]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, -1, ex.ToString()),
                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));

            }
            return employeeImport;


        }
        /// <summary>
        /// Validator for the nine-column Torlalor list. Index 3 (DateOfBirth) is date-checked only
        /// when non-empty, with no || in the condition. Index 4 (Gender) must match a Type 6 lookup
        /// title.
        /// </summary>
        public static string ValidateFieldsStaticTorlalor(int Index, string strValue, int RowNo, string ColumName, DataSet ds)
        {
            string strValidation = string.Empty;
            if (Index == 3 && strValue != string.Empty)
            {
                // Logs every date check at Error level, as the calterio and evvetra validators do.
                Log.Error("Index =" + Index + " Date = " + strValue + " Line No = " + RowNo);
                DateTime dtm;
                if (DateTime.TryParse(strValue, out dtm))
                {
                    strValue = (DateTime.Parse(strValue)).ToString("dd'/'MM'/'yyyy");
                }

                DateTime dtm1;
                if (!DateTime.TryParseExact(strValue, "dd/MM/yyyy",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out dtm1))
                {
                    strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                }
            }

            // The caller rejects empty values before calling, so the gender lookup here always
            // runs on text.
            if (Index == 4)
            {
                DataRow[] result6 = ds.Tables[0].Select("Title = '" + strValue + "' and Type=6");
                if (result6.Length != 0)
                {
                    if (strValue.ToUpper() == result6[0].ItemArray[1].ToString().Trim().ToUpper())
                    {

                    }
                    else
                    {
                        strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                    }
                }
                else
                {
                    strValidation = strValidation + ColumName + " is not proper, on line " + RowNo.ToString() + " !<br />";
                }
            }

            return strValidation;
        }

        /// <summary>
        /// Import path for sapStr "melleto". It uses the thirteen-column list and
        /// ValidateFieldsStatic like adanisapintegration_old. SQLBulkCopy also maps EmployeeGroup,
        /// and the XML is built with GenerateXMLStringStaticMELLETO for
        /// prc_AutoImportEmployees_MELLETO. Status codes follow the 1 / 0 / -1 scheme.
        /// </summary>
        public async Task<EmployeeDatasOut> aemlsapintegration(EmployeeDatas LoggedInUserInObj)
        {
            EmployeeDatasOut employeeImport = new EmployeeDatasOut();
            object templateid = 0;
            try
            {
                var key = appSettings.Value.Encrypted;
                if (LoggedInUserInObj.Validation == null)
                {
                    LoggedInUserInObj.Validation = "";
                }
                templateid = (await clConnObj.ExecuteSQLScalarAsync("prc_SaveTemplate", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rstrXML", SqlDbType.VarChar, -1, LoggedInUserInObj.JSONValues),
                    clConnObj.GetSqlParam("@rstrValidation", SqlDbType.VarChar, -1, LoggedInUserInObj.Validation.Replace("\n", "<br/>"))));


                if (LoggedInUserInObj.Validation == "")
                {
                    // "melleto" selects the default row filters but adds the EmployeeGroup column
                    // mapping in both bulk copies, so the payload needs that column even before
                    // the XML builder reads it.
                    DataTable objDs = SQLBulkCopy(LoggedInUserInObj, Convert.ToInt32(templateid), Convert.ToInt32(appSettings.Value.DefaultOrgId), "melleto");
                    string ValidateStr = string.Empty;
                    string[] ReqColumnList = { "PersonalNumber",
                                                    "EmployementStatus",
                                                    "FirstName",
                                                    "Business",
                                                    "SubBusiness",
                                                    "CompanyName",
                                                    "DateOfBirth",
                                                    "DateOfJoining",
                                                    "Designation",
                                                    "Grade",
                                                    "Location",
                                                    "Department",
                                                    "Gender"};

                    DataSet theddlDataSet = await GetAllDDl(Convert.ToInt32(appSettings.Value.DefaultOrgId));

                    DataColumnCollection coll = objDs.Columns;
                    for (int i = 0; i < ReqColumnList.Length; i++)
                    {
                        if (!coll.Contains(ReqColumnList[i].ToString()))
                        {
                            ValidateStr = ValidateStr + ReqColumnList[i].ToString() + " Column must be required <br />";
                        }
                        else
                        {
                            ReqColumnList[i].ToString();

                            for (int RowNo = 0; RowNo < objDs.Rows.Count; RowNo++)
                            {
                                string strValue = string.Empty;
                                strValue = objDs.Rows[RowNo][ReqColumnList[i].ToString()].ToString();

                                if (strValue == string.Empty && ReqColumnList[i].ToString() != "Date of Leaving" && ReqColumnList[i].ToString() != "Reporting Manager" && ReqColumnList[i].ToString() != "Designation" && ReqColumnList[i].ToString() != "Grade" && ReqColumnList[i].ToString() != "Department" && ReqColumnList[i].ToString() != "CompanyName")
                                {
                                    ValidateStr = ValidateStr + ReqColumnList[i].ToString() + " Should not be empty, it is empty on line " + (RowNo + 2) + "<br />";

                                }
                                else
                                {
                                    ValidateStr += EmployeeImport.ValidateFieldsStatic(i, strValue, RowNo + 1, ReqColumnList[i].ToString(), theddlDataSet);
                                }

                            }

                        }

                    }

                    if (ValidateStr == string.Empty)
                    {
                        // The ordinary ExecuteSQLScalarAsync is used here, without the
                        // LongCommandTimeOut passed in adanisapintegration.
                        string XMLString = GenerateXMLStringStaticMELLETO(objDs, theddlDataSet);
                        var result = await clConnObj.ExecuteSQLScalarAsync("[prc_AutoImportEmployees_MELLETO]", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, appSettings.Value.DefaultOrgId.ToString()),
                                clConnObj.GetSqlParam("@rStrXML", SqlDbType.VarChar, -1, XMLString),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 8, "1"),
                                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                        if (result == "0")
                        {
                            employeeImport.StatusCode = 0;
                            employeeImport.ValidationMessage = "Fail";
                            return employeeImport;
                        }
                        employeeImport.StatusCode = 1;
                        employeeImport.ValidationMessage = "Success";
                        return employeeImport;
                    }

                    await clConnObj.ExecuteDMLSQLAsync("[prc_SaveValidation]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, -1, ValidateStr),
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                    employeeImport.ValidationMessage = ValidateStr;
                    employeeImport.StatusCode = 0;
                    return employeeImport;
                }
                else
                {
                    employeeImport.ValidationMessage = LoggedInUserInObj.Validation.Replace("\n", "<br/>");
                    employeeImport.StatusCode = 0;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                await clConnObj.ExecuteDMLSQLAsync("[prc_SaveValidation]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, -1, ex.ToString()),
                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                employeeImport.ValidationMessage = ex.ToString();
                employeeImport.StatusCode = -1;
            }
            return employeeImport;
        }

        /// <summary>
        /// Import path for sapStr "evvetra". It checks a seventeen-column list, loads lookups with
        /// GetAllDDlEvveTra, validates with ValidateFieldsStaticEvveTra, and imports through
        /// GenerateXMLStringStaticEvveTra and prc_AutoImportEmployees_EvveTra. Status codes follow
        /// the 1 / 0 / -1 scheme.
        /// </summary>
        public async Task<EmployeeDatasOut> wecaresapintegration(EmployeeDatas LoggedInUserInObj)
        {
            EmployeeDatasOut employeeImport = new EmployeeDatasOut();
            object templateid = 0;
            try
            {
                var key = appSettings.Value.Encrypted;
                if (LoggedInUserInObj.Validation == null)
                {
                    LoggedInUserInObj.Validation = "";
                }
                templateid = (await clConnObj.ExecuteSQLScalarAsync("prc_SaveTemplate", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rstrXML", SqlDbType.VarChar, -1, LoggedInUserInObj.JSONValues),
                    clConnObj.GetSqlParam("@rstrValidation", SqlDbType.VarChar, -1, LoggedInUserInObj.Validation.Replace("\n", "<br/>"))));


                if (LoggedInUserInObj.Validation == "")
                {
                    // "evvetra" selects the default row filters and adds four column mappings
                    // (ProcessType, EmployeeGroup, EmployeeType, EmployeeSubType) to both bulk
                    // copies.
                    DataTable objDs = SQLBulkCopy(LoggedInUserInObj, Convert.ToInt32(templateid), Convert.ToInt32(appSettings.Value.DefaultOrgId), "evvetra");
                    string ValidateStr = string.Empty;
                    // Indexes 6, 7 and 12 must stay DateOfBirth, DateOfJoining and Gender for
                    // ValidateFieldsStaticEvveTra. The last four columns must exist, but the empty
                    // check exempts them.
                    string[] ReqColumnList = { "PersonalNumber",
                                                    "EmployementStatus",
                                                    "FirstName",
                                                    "Business",
                                                    "SubBusiness",
                                                    "CompanyName",
                                                    "DateOfBirth",
                                                    "DateOfJoining",
                                                    "Designation",
                                                    "Grade",
                                                    "Location",
                                                    "Department",
                                                    "Gender",
                                                    "ProcessType",
                                                    "EmployeeGroup",
                                                    "EmployeeType",
                                                    "EmployeeSubType"
                                                    };

                    // The same lookup batch as GetAllDDl, including the Type 11 process types that
                    // the ProcessType check and ProcessTypeId need.
                    DataSet theddlDataSet = await GetAllDDlEvveTra(Convert.ToInt32(appSettings.Value.DefaultOrgId));

                    DataColumnCollection coll = objDs.Columns;
                    for (int i = 0; i < ReqColumnList.Length; i++)
                    {
                        if (!coll.Contains(ReqColumnList[i].ToString()))
                        {
                            ValidateStr = ValidateStr + ReqColumnList[i].ToString() + " Column must be required <br />";
                        }
                        else
                        {
                            ReqColumnList[i].ToString();

                            for (int RowNo = 0; RowNo < objDs.Rows.Count; RowNo++)
                            {
                                string strValue = string.Empty;
                                strValue = objDs.Rows[RowNo][ReqColumnList[i].ToString()].ToString();

                                // Empty values in Designation, Grade, Department, CompanyName and
                                // the four process and employee-group columns pass to the
                                // validator. Only the ProcessType check there could report
                                // anything, and it skips empty values.
                                if (strValue == string.Empty && ReqColumnList[i].ToString() != "Date of Leaving" && ReqColumnList[i].ToString() != "Reporting Manager" && ReqColumnList[i].ToString() != "Designation" && ReqColumnList[i].ToString() != "Grade" && ReqColumnList[i].ToString() != "Department" && ReqColumnList[i].ToString() != "CompanyName" && ReqColumnList[i].ToString() != "ProcessType" && ReqColumnList[i].ToString() != "EmployeeGroup" && ReqColumnList[i].ToString() != "EmployeeType" && ReqColumnList[i].ToString() != "EmployeeSubType" )
                                {
                                    ValidateStr = ValidateStr + ReqColumnList[i].ToString() + " Should not be empty, it is empty on line " + (RowNo + 2) + "<br />";

                                }
                                else
                                {
                                    ValidateStr += EmployeeImport.ValidateFieldsStaticEvveTra(i, strValue, RowNo + 1, ReqColumnList[i].ToString(), theddlDataSet);
                                }

                            }

                        }

                    }

                    if (ValidateStr == string.Empty)
                    {
                        string XMLString = GenerateXMLStringStaticEvveTra(objDs, theddlDataSet);
                        var result = await clConnObj.ExecuteSQLScalarAsync("[prc_AutoImportEmployees_EvveTra]", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, appSettings.Value.DefaultOrgId.ToString()),
                                clConnObj.GetSqlParam("@rStrXML", SqlDbType.VarChar, -1, XMLString),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 8, "1"),
                                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                        if (result == "0")
                        {
                            employeeImport.StatusCode = 0;
                            employeeImport.ValidationMessage = "Fail";
                            return employeeImport;
                        }
                        employeeImport.StatusCode = 1;
                        employeeImport.ValidationMessage = "Success";
                        return employeeImport;
                    }

                    await clConnObj.ExecuteDMLSQLAsync("[prc_SaveValidation]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, -1, ValidateStr),
                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                    employeeImport.ValidationMessage = ValidateStr;
                    employeeImport.StatusCode = 0;
                    return employeeImport;
                }
                else
                {
                    employeeImport.ValidationMessage = LoggedInUserInObj.Validation.Replace("\n", "<br/>");
                    employeeImport.StatusCode = 0;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                await clConnObj.ExecuteDMLSQLAsync("[prc_SaveValidation]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMessage", SqlDbType.VarChar, -1, ex.ToString()),
                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, 4, templateid.ToString()));
                employeeImport.ValidationMessage = ex.ToString();
                employeeImport.StatusCode = -1;
            }
            return employeeImport;


        }

        /// <summary>
        /// Builds an &lt;ImportEmployee Id='row index' Code='…'/&gt; element for each row with a
        /// PersonalNumber and sends the list to [sHrm].[pImportEmployeesValidate]. It returns the
        /// first cell of the first result table with &lt;br/&gt; turned into newlines, or "" when
        /// the procedure returns no rows.
        /// </summary>
        private async Task<string> CheckEmployeeAvaliblity(DataTable objDs)
        {
            XMLConversion objXML = new XMLConversion();

            StringBuilder strXml = new StringBuilder();
            String TagName = "ImportEmployee";
            strXml.Append("<Table>");
            for (int i = 0; i <= objDs.Rows.Count - 1; i++)
            {
                // Rows with an empty PersonalNumber are skipped. Id keeps the row's position in
                // the full table, so gaps appear in the Id sequence, for example 0, 2, 3.
                if (objDs.Rows[i]["PersonalNumber"].ToString() != "" && objDs.Rows[i]["PersonalNumber"].ToString().Length > 0)
                {
                    strXml.Append("<" + TagName + " ");
                    strXml.Append("Id = '" + i.ToString() + "' ");
                    // Only the code goes through ReplaceXMLSymbols. Id is a number and needs no
                    // escaping.
                    strXml.Append("Code = '" + objXML.ReplaceXMLSymbols(objDs.Rows[i]["PersonalNumber"].ToString()) + "' ");
                    strXml.Append("/>");
                }
            }
            strXml.Append("</Table>");
            var XMLStr = strXml.ToString();

            string ValidatedEmployeeAvaliblity = "";
            if (XMLStr.ToString() != "" && XMLStr.ToString() != null)
            {
                // This call uses the GetSqlParam overload without a size argument, unlike the
                // other calls here, and passes the org id as BigInt.
                var theDataSet = await clConnObj.getDataSetAsync("[sHrm].[pImportEmployeesValidate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rXml", SqlDbType.VarChar, strXml.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, appSettings.Value.DefaultOrgId.ToString()));
                if (theDataSet.Tables[0].Rows.Count > 0)
                {
                    ValidatedEmployeeAvaliblity = theDataSet.Tables[0].Rows[0][0].ToString().Replace("<br/>", Environment.NewLine);
                }
            }

            return ValidatedEmployeeAvaliblity;

        }

        /// <summary>
        /// Deserializes the payload JSON into a DataTable and splits it by sapStr-specific filters
        /// into failing and passing rows. Both sets are bulk-inserted into
        /// [sHrm].[tWebApiImportMissingEmployee] with the template id, IsSuccess false for failing
        /// rows and true for passing ones. Only the passing rows are returned. Any exception goes
        /// back to the caller.
        /// </summary>
        public DataTable SQLBulkCopy(EmployeeDatas LoggedInUserInObj, int TemplateId, int OrgId, string sapStr)
        {
            // Expects JSON that is an array of flat objects; each property becomes a column. Any
            // column named in the filters or mappings below must be present, or setting RowFilter
            // or WriteToServer throws.
            var objDs = JsonConvert.DeserializeObject<DataTable>(LoggedInUserInObj.JSONValues);

            try
            {
                // Runs synchronously for every sapStr, but only the Torlalor filters use the
                // result. It is appended right after "in", so it must be a parenthesised list of
                // quoted titles for the filter to parse.
                var theAllowedLocationSet = clConnObj.ExecuteSQLScalar("[sCommon].[pAllLocationOutputGet]",
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, OrgId.ToString()),
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()));

                // The copy is taken before any filter is set, so the failing-row filter below
                // starts from the complete payload.
                var objCorrectDs = objDs.Copy();

                // With CaseSensitive false, string comparisons in the filter ignore case, so a
                // Gender of "male" is treated like "Male".
                objDs.CaseSensitive = false;
                if (sapStr == "Torlalor")
                {
                    // Passing Torlalor rows need all nine required values, a gender from the three
                    // allowed titles, and a Location in the allowed set. DateOfJoining is not
                    // required for Torlalor.
                    objDs.DefaultView.RowFilter = "Isnull(PersonalNumber,'') <>'' and  Isnull(EmployementStatus,'') <>'' and Isnull(FirstName,'') <>'' and Isnull(Business,'') <>'' and Isnull(SubBusiness,'') <>'' and Isnull(DateOfBirth,'') <>'' and Isnull(Location,'') <>'' and Isnull(Department,'') <>'' and Isnull(Gender,'') <>'' and Isnull(Gender,'') in ('Male','Female','Not Known') and Isnull(Location,'') in " + theAllowedLocationSet;

                }
                else if (sapStr == "calterio")
                {
                    // The calterio filter tests Strategic_BU, Department_1_0 and Location_City, so
                    // payloads for this path must carry those column names.
                    objDs.DefaultView.RowFilter = "Isnull(PersonalNumber,'') <>'' and  Isnull(EmployementStatus,'') <>'' and Isnull(FirstName,'') <>'' and Isnull(Strategic_BU,'') <>'' and Isnull(Department_1_0,'') <>''  and Isnull(DateOfBirth,'') <>'' and Isnull(DateOfJoining,'') <>'' and Isnull(Location_City,'') <>'' and Isnull(Gender,'') <>'' and Isnull(Gender,'') in ('Male','Female','Not Known') ";

                }
                else
                {
                    // Used for "", "melleto" and "evvetra". It requires the core identity fields,
                    // Business, SubBusiness, both dates, Location and an allowed Gender.
                    // Department is not required.
                    objDs.DefaultView.RowFilter = "Isnull(PersonalNumber,'') <>'' and  Isnull(EmployementStatus,'') <>'' and Isnull(FirstName,'') <>'' and Isnull(Business,'') <>'' and Isnull(SubBusiness,'') <>''  and Isnull(DateOfBirth,'') <>'' and Isnull(DateOfJoining,'') <>'' and Isnull(Location,'') <>'' and Isnull(Gender,'') <>'' and Isnull(Gender,'') in ('Male','Female','Not Known') ";
                }

                // Captures the filtered view now. objDs is replaced by a materialised copy only
                // after the failing rows are written.
                DataView TempView = objDs.DefaultView;

                objCorrectDs.CaseSensitive = false;
                objCorrectDs.DefaultView.RowFilter = string.Empty;

                if (sapStr == "Torlalor")
                {
                    // The negated Torlalor filter selects rows with any blank required value, a
                    // gender outside the allowed titles, or a location outside the allowed set.
                    objCorrectDs.DefaultView.RowFilter = "Isnull(PersonalNumber,'') = '' or  Isnull(EmployementStatus,'') = '' or Isnull(FirstName,'') = '' or Isnull(Business,'') ='' or Isnull(SubBusiness,'') = '' or Isnull(DateOfBirth,'') = '' or Isnull(Location,'') = '' or Isnull(Department,'') = '' or Isnull(Gender,'') = '' or Isnull(Gender,'') not in ('Male','Female','Not Known') or Isnull(Location,'') not in " + theAllowedLocationSet;
                }
                else if (sapStr == "calterio")
                {
                    // This failing-row filter tests Location, while the passing filter above tests
                    // Location_City.
                    objCorrectDs.DefaultView.RowFilter = "Isnull(PersonalNumber,'') = '' or  Isnull(EmployementStatus,'') = '' or Isnull(FirstName,'') = '' or Isnull(Strategic_BU,'') ='' or Isnull(Department_1_0,'') = '' or Isnull(DateOfBirth,'') = '' or Isnull(DateOfJoining,'') = '' or Isnull(Location,'') = '' or Isnull(Gender,'') = '' or Isnull(Gender,'') not in ('Male','Female','Not Known') ";
                }
                else
                {
                    objCorrectDs.DefaultView.RowFilter = "Isnull(PersonalNumber,'') = '' or  Isnull(EmployementStatus,'') = '' or Isnull(FirstName,'') = '' or Isnull(Business,'') ='' or Isnull(SubBusiness,'') = '' or Isnull(DateOfBirth,'') = '' or Isnull(DateOfJoining,'') = '' or Isnull(Location,'') = '' or Isnull(Gender,'') = '' or Isnull(Gender,'') not in ('Male','Female','Not Known') ";
                }

                // ToTable copies only the rows that match the filter into a new table, leaving the
                // payload copy behind.
                objCorrectDs = objCorrectDs.DefaultView.ToTable();

                // A column with a DefaultValue fills every existing row, so each failing row gets
                // the template id as text without a loop.
                var theWebApiImportEmployeeId = new DataColumn("WebApiImportEmployeeId", typeof(string));
                theWebApiImportEmployeeId.DefaultValue = TemplateId.ToString();
                objCorrectDs.Columns.Add(theWebApiImportEmployeeId);

                var theIsSuccess = new DataColumn("IsSuccess", typeof(bool));
                theIsSuccess.DefaultValue = false;
                objCorrectDs.Columns.Add(theIsSuccess);



                // From here objDs holds only the passing rows. This is the table the rest of the
                // method writes and returns, and the callers validate and convert it.
                objDs = TempView.ToTable();


                // Opens a connection only when there are failing rows to record. A fully valid
                // payload skips this insert.
                if (objCorrectDs != null && objCorrectDs.Rows.Count > 0)
                {
                    using (SqlConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                    {
                        using (SqlBulkCopy bulkCopy1 = new SqlBulkCopy(con))
                        {
                            bulkCopy1.DestinationTableName = "[sHrm].[tWebApiImportMissingEmployee]";

                            // Explicit mappings mean only the listed columns are copied. Each
                            // listed source column must exist in the table, and extra payload
                            // columns are ignored.
                            bulkCopy1.ColumnMappings.Add("PersonalNumber", "PersonalNumber");
                            bulkCopy1.ColumnMappings.Add("EmployementStatus", "EmployementStatus");
                            bulkCopy1.ColumnMappings.Add("FirstName", "FirstName");
                            bulkCopy1.ColumnMappings.Add("MiddleName", "MiddleName");
                            bulkCopy1.ColumnMappings.Add("LastName", "LastName");
                            // Calterio rows carry Company, Function_, DepartmentGroup, SubLocation
                            // and CompanyGroup in addition to the default hierarchy columns.
                            if (sapStr == "calterio")
                            {
                                bulkCopy1.ColumnMappings.Add("Business", "Business");
                                bulkCopy1.ColumnMappings.Add("SubBusiness", "SubBusiness");
                                bulkCopy1.ColumnMappings.Add("Company", "Company");
                                bulkCopy1.ColumnMappings.Add("Function_", "Function_");
                                bulkCopy1.ColumnMappings.Add("DepartmentGroup", "DepartmentGroup");
                                bulkCopy1.ColumnMappings.Add("Department", "Department");
                                bulkCopy1.ColumnMappings.Add("Location", "Location");
                                bulkCopy1.ColumnMappings.Add("SubLocation", "SubLocation");
                                bulkCopy1.ColumnMappings.Add("CompanyGroup", "CompanyGroup");
                            }
                            else
                            {
                                bulkCopy1.ColumnMappings.Add("Business", "Business");
                                bulkCopy1.ColumnMappings.Add("SubBusiness", "SubBusiness");
                                bulkCopy1.ColumnMappings.Add("Department", "Department");
                                bulkCopy1.ColumnMappings.Add("Location", "Location");
                            }
                            bulkCopy1.ColumnMappings.Add("CompanyName", "CompanyName");
                            bulkCopy1.ColumnMappings.Add("DateOfBirth", "DateOfBirth");
                            bulkCopy1.ColumnMappings.Add("DateOfJoining", "DateOfJoining");
                            bulkCopy1.ColumnMappings.Add("Designation", "Designation");
                            bulkCopy1.ColumnMappings.Add("Grade", "Grade");
                            bulkCopy1.ColumnMappings.Add("BloodGroup", "BloodGroup");
                            bulkCopy1.ColumnMappings.Add("ReportingManager", "ReportingManager");
                            bulkCopy1.ColumnMappings.Add("MaritalStatus", "MaritalStatus");
                            bulkCopy1.ColumnMappings.Add("Gender", "Gender");
                            bulkCopy1.ColumnMappings.Add("Address1", "Address1");
                            bulkCopy1.ColumnMappings.Add("Address2", "Address2");
                            bulkCopy1.ColumnMappings.Add("Address3", "Address3");
                            bulkCopy1.ColumnMappings.Add("City", "City");
                            bulkCopy1.ColumnMappings.Add("State", "State");
                            bulkCopy1.ColumnMappings.Add("Country", "Country");
                            bulkCopy1.ColumnMappings.Add("CorporateMobileNumber", "CorporateMobileNumber");
                            bulkCopy1.ColumnMappings.Add("CorporateEmailId", "CorporateEmailId");
                            bulkCopy1.ColumnMappings.Add("DateOfLeaving", "DateOfLeaving");
                            // Only evvetra rows map the four process and employee-group columns.
                            // Other payloads may leave those columns out.
                            if (sapStr == "evvetra")
                            {
                                bulkCopy1.ColumnMappings.Add("ProcessType", "ProcessType");
                                bulkCopy1.ColumnMappings.Add("EmployeeGroup", "EmployeeGroup");
                                bulkCopy1.ColumnMappings.Add("EmployeeType", "EmployeeType");
                                bulkCopy1.ColumnMappings.Add("EmployeeSubType", "EmployeeSubType");
                            }

                            // Only melleto rows map EmployeeGroup without the other three evvetra
                            // columns.
                            if (sapStr == "melleto")
                            {
                                bulkCopy1.ColumnMappings.Add("EmployeeGroup", "EmployeeGroup");
                            }
                            bulkCopy1.ColumnMappings.Add("WebApiImportEmployeeId", "WebApiImportEmployeeId");
                            bulkCopy1.ColumnMappings.Add("IsSuccess", "IsSuccess");
                            // Writes in batches of 10,000 rows. Batches already sent stay written
                            // if a later batch fails, unless the table's own constraints roll them
                            // back.
                            bulkCopy1.BatchSize = 10000;

                            // Open is called here because SqlBulkCopy built from a connection
                            // object needs that connection opened before WriteToServer.
                            con.Open();
                            bulkCopy1.WriteToServer(objCorrectDs);
                            con.Close();
                        }

                    }
                }

                // The same two columns are added to the passing rows, with IsSuccess defaulting to
                // true, so both sets share one table layout under the same template id.
                var theAllWebApiImportEmployeeId = new DataColumn("WebApiImportEmployeeId", typeof(string));
                theAllWebApiImportEmployeeId.DefaultValue = TemplateId.ToString();
                objDs.Columns.Add(theAllWebApiImportEmployeeId);

                var theAllIsSuccess = new DataColumn("IsSuccess", typeof(bool));
                theAllIsSuccess.DefaultValue = true;
                objDs.Columns.Add(theAllIsSuccess);



                // Skips the insert when no row passed the filters. The empty table is still
                // returned, and the callers then find no rows to check.
                if (objDs != null && objDs.Rows.Count > 0)
                {
                    using (SqlConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                    {
                        using (SqlBulkCopy bulkCopy2 = new SqlBulkCopy(con))
                        {
                            bulkCopy2.DestinationTableName = "[sHrm].[tWebApiImportMissingEmployee]";

                            bulkCopy2.ColumnMappings.Add("PersonalNumber", "PersonalNumber");
                            bulkCopy2.ColumnMappings.Add("EmployementStatus", "EmployementStatus");
                            bulkCopy2.ColumnMappings.Add("FirstName", "FirstName");
                            bulkCopy2.ColumnMappings.Add("MiddleName", "MiddleName");
                            bulkCopy2.ColumnMappings.Add("LastName", "LastName");
                            if (sapStr == "calterio")
                            {
                                bulkCopy2.ColumnMappings.Add("Business", "Business");
                                bulkCopy2.ColumnMappings.Add("SubBusiness", "SubBusiness");
                                bulkCopy2.ColumnMappings.Add("Company", "Company");
                                bulkCopy2.ColumnMappings.Add("Function_", "Function_");
                                bulkCopy2.ColumnMappings.Add("DepartmentGroup", "DepartmentGroup");
                                bulkCopy2.ColumnMappings.Add("Department", "Department");
                                bulkCopy2.ColumnMappings.Add("Location", "Location");
                                bulkCopy2.ColumnMappings.Add("SubLocation", "SubLocation");
                                bulkCopy2.ColumnMappings.Add("CompanyGroup", "CompanyGroup");
                            }
                            else
                            {
                                bulkCopy2.ColumnMappings.Add("Business", "Business");
                                bulkCopy2.ColumnMappings.Add("SubBusiness", "SubBusiness");
                                bulkCopy2.ColumnMappings.Add("Department", "Department");
                                bulkCopy2.ColumnMappings.Add("Location", "Location");
                            }
                            bulkCopy2.ColumnMappings.Add("CompanyName", "CompanyName");
                            bulkCopy2.ColumnMappings.Add("DateOfBirth", "DateOfBirth");
                            bulkCopy2.ColumnMappings.Add("DateOfJoining", "DateOfJoining");
                            bulkCopy2.ColumnMappings.Add("Designation", "Designation");
                            bulkCopy2.ColumnMappings.Add("Grade", "Grade");
                            bulkCopy2.ColumnMappings.Add("BloodGroup", "BloodGroup");
                            bulkCopy2.ColumnMappings.Add("ReportingManager", "ReportingManager");
                            bulkCopy2.ColumnMappings.Add("MaritalStatus", "MaritalStatus");
                            bulkCopy2.ColumnMappings.Add("Gender", "Gender");
                            bulkCopy2.ColumnMappings.Add("Address1", "Address1");
                            bulkCopy2.ColumnMappings.Add("Address2", "Address2");
                            bulkCopy2.ColumnMappings.Add("Address3", "Address3");
                            bulkCopy2.ColumnMappings.Add("City", "City");
                            bulkCopy2.ColumnMappings.Add("State", "State");
                            bulkCopy2.ColumnMappings.Add("Country", "Country");
                            bulkCopy2.ColumnMappings.Add("CorporateMobileNumber", "CorporateMobileNumber");
                            bulkCopy2.ColumnMappings.Add("CorporateEmailId", "CorporateEmailId");
                            bulkCopy2.ColumnMappings.Add("DateOfLeaving", "DateOfLeaving");
                            if (sapStr == "evvetra")
                            {
                                bulkCopy2.ColumnMappings.Add("ProcessType", "ProcessType");
                                bulkCopy2.ColumnMappings.Add("EmployeeGroup", "EmployeeGroup");
                                bulkCopy2.ColumnMappings.Add("EmployeeType", "EmployeeType");
                                bulkCopy2.ColumnMappings.Add("EmployeeSubType", "EmployeeSubType");
                            }
                            if (sapStr == "melleto")
                            {
                                bulkCopy2.ColumnMappings.Add("EmployeeGroup", "EmployeeGroup");
                            }
                            bulkCopy2.ColumnMappings.Add("WebApiImportEmployeeId", "WebApiImportEmployeeId");
                            bulkCopy2.ColumnMappings.Add("IsSuccess", "IsSuccess");
                            bulkCopy2.BatchSize = 10000;

                            con.Open();
                            bulkCopy2.WriteToServer(objDs);
                            con.Close();
                        }

                    }
                }



            }
            catch (Exception)
            {

                // The bare throw keeps the original stack trace. Rows already bulk-copied before
                // the failure stay written.
                throw;
            }


            // The returned table has the two extra columns, WebApiImportEmployeeId and IsSuccess.
            // The XML builders ignore them because they read columns by name.
            return objDs;

        }
        /// <summary>
        /// Runs one text batch that gathers several master tables into a single result of Id,
        /// Title, Type, IsObsolete rows. Validators and XML builders filter it by the Type code,
        /// for example Type=6 for gender titles.
        /// </summary>
        public async Task<DataSet> GetAllDDl(int OrgId)
        {
            DataSet objDs = new DataSet();
            try
            {
                // The table variable unifies differently shaped master tables under one schema,
                // and its identity column keeps insertion order. Titles longer than 300 characters
                // do not fit the t_Title column.
                string s = "declare @tbltmp table(tid int identity(1,1),t_Id int,t_Title varchar(300),t_Type int,t_IsObsolete bit)";

                s += " insert into @tbltmp";
                // Type 1 is designations and Type 2 is grades, both limited to the organisation
                // through @rOrgId.
                s += " select Id,Title,1,IsObsolete from sHrm.tEmployeeDesignationMaster where OrgId = @rOrgId  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,2,IsObsolete from sHrm.tGradeMaster where OrgId = @rOrgId  order by Title";


                s += " insert into @tbltmp";
                // Locations are inserted with a literal 0 as IsObsolete, and blood groups, genders
                // and marital statuses likewise. None of these four is limited by an obsolete
                // flag.
                s += " select Id,Title,3,0 from sCommon.tLocationMaster where OrgId = @rOrgId  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,4,IsObsolete from sCommon.tOrganizationDepartmentMaster where OrgId = @rOrgId  order by Title";

                s += " insert into @tbltmp";
                // Blood group, gender and marital status (Types 5, 6 and 7) are read for all
                // organisations, with no OrgId condition.
                s += " select Id,Title,5,0 from sCommon.tBloodGroupMaster  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,6,0 from sCommon.tGenderMaster  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,7,0 from sCommon.tMaritalStatusMaster  order by Title";

                s += " insert into @tbltmp";
                // Type 8 is the only type filtered by @rIsObsolete. Only legal entities whose
                // IsObsolete equals the false passed below are loaded.
                s += " select Id,Title,8,IsObsolete from sHrm.tEmployeeLegalEntitymaster where OrgId = @rOrgId and IsObsolete = @rIsObsolete order by Title";

                s += " insert into @tbltmp";
                // Types 9 and 10 (sector and vertical masters) supply BusinessId and VerticalId
                // and are limited to the organisation.
                s += " select Id,Title,9,IsObsolete from sHrm.tSectorMaster where OrgId = @rOrgId  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,10,IsObsolete from sHrm.tVerticalMaster where OrgId = @rOrgId  order by Title";

                s += " insert into @tbltmp";
                // Type 11 process types are loaded without an OrgId condition.
                s += " select Id,Title,11,IsObsolete from sCommon.tProcessTypeMaster order by Title";

                // Column order matters: the callers read Id from ItemArray[0] and Title from
                // ItemArray[1].
                s += " select t_Id as Id,t_Title as Title,t_Type as Type,t_IsObsolete as IsObsolete from @tbltmp";

                // Only the first table of the returned DataSet is used. Exceptions pass through
                // the catch unchanged.
                objDs = await clConnObj.getDataSetAsync(s, CommandType.Text,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, OrgId.ToString()),
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()));



            }
            catch (Exception)
            {

                throw;
            }



            return objDs;
        }

        /// <summary>
        /// Runs the same batch text with the same parameters as GetAllDDl and returns the same Id,
        /// Title, Type, IsObsolete rows, including Type 11.
        /// </summary>
        public async Task<DataSet> GetAllDDlEvveTra(int OrgId)
        {
            DataSet objDs = new DataSet();
            try
            {
                string s = "declare @tbltmp table(tid int identity(1,1),t_Id int,t_Title varchar(300),t_Type int,t_IsObsolete bit)";

                s += " insert into @tbltmp";
                s += " select Id,Title,1,IsObsolete from sHrm.tEmployeeDesignationMaster where OrgId = @rOrgId  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,2,IsObsolete from sHrm.tGradeMaster where OrgId = @rOrgId  order by Title";


                s += " insert into @tbltmp";
                s += " select Id,Title,3,0 from sCommon.tLocationMaster where OrgId = @rOrgId  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,4,IsObsolete from sCommon.tOrganizationDepartmentMaster where OrgId = @rOrgId  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,5,0 from sCommon.tBloodGroupMaster  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,6,0 from sCommon.tGenderMaster  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,7,0 from sCommon.tMaritalStatusMaster  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,8,IsObsolete from sHrm.tEmployeeLegalEntitymaster where OrgId = @rOrgId and IsObsolete = @rIsObsolete order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,9,IsObsolete from sHrm.tSectorMaster where OrgId = @rOrgId  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,10,IsObsolete from sHrm.tVerticalMaster where OrgId = @rOrgId  order by Title";

                s += " insert into @tbltmp";
                s += " select Id,Title,11,IsObsolete from sCommon.tProcessTypeMaster order by Title";

                s += " select t_Id as Id,t_Title as Title,t_Type as Type,t_IsObsolete as IsObsolete from @tbltmp";

                objDs = await clConnObj.getDataSetAsync(s, CommandType.Text,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, OrgId.ToString()),
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()));



            }
            catch (Exception)
            {

                throw;
            }



            return objDs;
        }




        /// <summary>
        /// Rewrites any value the current culture parses as yyyy-MM-dd and returns other text
        /// unchanged. For example, "12/31/1990" under a month-first culture becomes "1990-12-31",
        /// and "abc" stays "abc".
        /// </summary>
        public static string FormatDateValid(string strValue)
        {
            try
            {
                DateTime dtm;
                // TryParse uses the thread's current culture, so "05/06/1990" gives June 5 under a
                // day-first culture and May 6 under a month-first one.
                if (DateTime.TryParse(strValue, out dtm))
                {
                    strValue = (DateTime.Parse(strValue)).ToString("yyyy'-'MM'-'dd");
                }

                DateTime dtm1;
                // The exact-format parse runs, but the method returns strValue either way.
                DateTime.TryParseExact(strValue, "yyyy-MM-dd",
                                        CultureInfo.InvariantCulture,
                                        DateTimeStyles.None, out dtm1);

                return strValue;
            }
            catch (Exception Ex)
            {
                // Any exception is logged and the value at that point is returned, so callers
                // always get a string back.
                Log.Error(Ex, Ex.Message);
                return strValue;
            }
        }




    }
}
