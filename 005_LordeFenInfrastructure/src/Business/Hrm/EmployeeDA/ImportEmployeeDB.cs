/*
 * Sends imported employee rows to SQL Server stored procedures, either to validate them or to
 * write them. ValidateEmployees packs the rows into attribute-based XML and returns the
 * procedure's scalar result. ImportEmployeesAdd packs them into element-based XML, built by
 * BuildEmployeeDataXML with AppendXmlElement and FormatDate, then checks a status row.
 * ImportEmployeesAddForDynamic and ImportEmployeesAddElvibex instead make one call per row, and
 * ImportPreJoinee forwards XML the caller has already built. ImportEmployeesAdd logs and rethrows
 * failures, while the other database methods catch exceptions inside their try blocks, log them
 * with Serilog and return normally.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.SessionHelper;
using Serilog;
using System.Xml;
using System.Text;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    /// <summary>
    /// Keeps no state besides the injected options; every method builds its XML or parameters
    /// afresh from its arguments, and ImportEmployeesAdd also reads the current session.
    /// </summary>
    public class ImportEmployeeDB
    {
        /// <summary>
        /// Connection-string options supplied to the constructor and handed to each clConn created
        /// by the property below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ImportEmployeeDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every read, so two reads inside one method give two separate
        /// instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                clConn clConnObj = new clConn(strConnectionString);
                return clConnObj;
            }
        }
        /// <summary>
        /// Writes one self-closing ImportEmployee element per row inside a Table root and sends the
        /// whole string to the validation procedure in a single call. It returns whatever scalar
        /// the procedure produces. If anything inside the try block throws, it returns the empty
        /// string it started with.
        /// </summary>
        public async Task<string> ValidateEmployees(List<ImportEmployees> obj)
        {
            string Validate = "";
            string _ValidateEmployees = "sHrm.pImportEmployeesValidate_NEW";
            // Row counter for the Id attribute, following list order: the first row gets Id '1',
            // the second '2', the third '3'.
            int Id = 1;
            XMLConversion xML = new XMLConversion();
            string _rDrivePath = SecuritySession.UserProfile.UserId.ToString();
            var strBuilder = new System.Text.StringBuilder();
            string tblName = "ImportEmployee";
            // The verbatim literal includes the line break after <Table>, and each row ends with
            // '/>' plus \r\n, so the XML holds one element per line.
            strBuilder.Append(@"<Table>
");
            try
            {
                // Every attribute is written for every row, even when its value is empty, so all
                // elements carry the same attribute set in the same order.
                foreach (ImportEmployees import in obj)
                {
                    strBuilder.Append("<" + tblName + " ");
                    strBuilder.Append("Id = '" + Id.ToString() + "' ");
                    // Text values pass through xML.ReplaceXMLSymbols before they are placed inside
                    // single-quoted attributes. The numeric ids further down are written with
                    // ToString alone.
                    strBuilder.Append("EmpCode = '" + xML.ReplaceXMLSymbols(import.EmpCode) + "' ");
                    strBuilder.Append("EmpfName = '" + xML.ReplaceXMLSymbols(import.FirstName) + "' ");
                    strBuilder.Append("EmpmName = '" + xML.ReplaceXMLSymbols(import.MiddleName) + "' ");
                    strBuilder.Append("EmplName = '" + xML.ReplaceXMLSymbols(import.LastName) + "' ");
                    // Dates are rewritten from dd/MM/yyyy by ConvertDateToDateString. A date in
                    // any other shape becomes an empty attribute value, and an error is logged for
                    // it.
                    strBuilder.Append("EmpDOB = '" + ConvertDateToDateString(import.DateOfBirth) + "' ");
                    strBuilder.Append("EmpDOJ = '" + ConvertDateToDateString(import.DateOfJoining) + "' ");
                    strBuilder.Append("Gender = '" + xML.ReplaceXMLSymbols(import.Gender) + "' ");
                    strBuilder.Append("EmpTypeGroup = '" + xML.ReplaceXMLSymbols(import.EmpTypeGroup) + "' ");
                    strBuilder.Append("EmpType = '" + xML.ReplaceXMLSymbols(import.EmpType) + "' ");
                    strBuilder.Append("EmpSubType = '" + xML.ReplaceXMLSymbols(import.EmpSubType) + "' ");
                    strBuilder.Append("Location = '" + xML.ReplaceXMLSymbols(import.Location) + "' ");
                    strBuilder.Append("Company = '" + xML.ReplaceXMLSymbols(import.Company) + "' ");
                    strBuilder.Append("Department = '" + xML.ReplaceXMLSymbols(import.Department) + "' ");
                    strBuilder.Append("Grade = '" + xML.ReplaceXMLSymbols(import.Grade) + "' ");
                    strBuilder.Append("EmpDesignation = '" + xML.ReplaceXMLSymbols(import.Designation) + "' ");
                    strBuilder.Append("TargetGroup = '" + xML.ReplaceXMLSymbols(import.TargetGroup) + "' ");
                    strBuilder.Append("ProcessType = '" + xML.ReplaceXMLSymbols(import.ProcessType) + "' ");
                    strBuilder.Append("EmpGroup = '" + xML.ReplaceXMLSymbols(import.EmpGroup) + "' ");
                    strBuilder.Append("EmpGroupCode = '" + xML.ReplaceXMLSymbols(import.EmpGroupCode) + "' ");
                    strBuilder.Append("BloodGroup = '" + xML.ReplaceXMLSymbols(import.BloodGroup) + "' ");
                    strBuilder.Append("Address1 = '" + xML.ReplaceXMLSymbols(import.Address1) + "' ");
                    strBuilder.Append("Address2 = '" + xML.ReplaceXMLSymbols(import.Address2) + "' ");
                    strBuilder.Append("Address3 = '" + xML.ReplaceXMLSymbols(import.Address3) + "' ");
                    strBuilder.Append("City = '" + xML.ReplaceXMLSymbols(import.City) + "' ");
                    strBuilder.Append("State = '" + xML.ReplaceXMLSymbols(import.State) + "' ");
                    strBuilder.Append("Country = '" + xML.ReplaceXMLSymbols(import.Country) + "' ");
                    strBuilder.Append("Mobile = '" + xML.ReplaceXMLSymbols(import.MobileNo) + "' ");
                    strBuilder.Append("Email = '" + xML.ReplaceXMLSymbols(import.Email) + "' ");
                    strBuilder.Append("CompanyPhone = '" + xML.ReplaceXMLSymbols(import.CompanyPhone) + "' ");
                    strBuilder.Append("Extension = '" + xML.ReplaceXMLSymbols(import.Extension) + "' ");
                    strBuilder.Append("Status = '" + xML.ReplaceXMLSymbols(import.Status) + "' ");
                    strBuilder.Append("DateOfLeaving = '" + ConvertDateToDateString(import.DateOfLeaving) + "' ");
                    strBuilder.Append("Reason = '" + xML.ReplaceXMLSymbols(import.Reason) + "' ");
                    strBuilder.Append("Contractor = '" + xML.ReplaceXMLSymbols(import.Contractor) + "' ");
                    // OrgId and CreatedUserId come from the row itself here, whereas
                    // ImportEmployeesAdd takes the procedure's org and user ids from the session.
                    strBuilder.Append("OrgId = '" + import.OrgId.ToString() + "' ");
                    strBuilder.Append("CreatedUserId = '" + import.CreatedUserId.ToString() + "' ");
                        // The row's ContractValidUpto is written under the attribute name
                        // ValidUpto.
                        strBuilder.Append("ValidUpto = '" + ConvertDateToDateString(import.ContractValidUpto) + "' ");
                    strBuilder.Append("ImportReferenceId = '" + import.ImportReferenceId.ToString() + "' ");
                    strBuilder.Append("/>" + "\r\n");
                    Id = Id + 1;
                }

                // The root is closed only after the loop, so an empty list still sends '<Table>',
                // a line break and '</Table>'.
                strBuilder.Append(@"</Table>");
                string _validate = strBuilder.ToString();

                // The XML travels as an NVarChar parameter named @rXml, not as the Xml-typed
                // parameter that ImportEmployeesAdd uses.
                Validate = await clConnObj.ExecuteSQLScalarAsync(_ValidateEmployees,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rXml", SqlDbType.NVarChar, _validate));
            }
            catch (Exception ex)
            {
                // The failure is only logged. The caller then receives the empty string that
                // Validate was initialised with.
                Log.Error(ex, ex.Message);
            }
            return Validate;
        }

        /// <summary>
        /// Parses exactly dd/MM/yyyy with the invariant culture and reformats the date as
        /// yyyy/MM/dd; for example, 25/12/1990 becomes 1990/12/25. Null, empty or differently
        /// shaped input such as 1990-12-25 throws inside ParseExact, is logged, and yields an empty
        /// string.
        /// </summary>
        public static string ConvertDateToDateString(string StrDate)
        {
            string _strDate = string.Empty;
            try
            {
                // In the output pattern '/' stands for the current culture's date separator, so
                // the text written depends on the thread culture. Parsing, by contrast, always
                // uses the invariant culture.
                _strDate = DateTime.ParseExact(StrDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy/MM/dd");
            }
            catch (Exception ex)
            {
                // Logged at error level on every failure, so a blank optional date such as
                // DateOfLeaving adds one log entry per row.
                Log.Error(ex, ex.Message);
            }
            return _strDate;
        }

        /// <summary>
        /// Calls the update procedure once per row, awaiting each call before the next, so rows are
        /// sent in list order. If one call throws, the loop stops at that row, and rows before it
        /// have already been sent by their own calls.
        /// </summary>
        public async Task ImportEmployeesAddForDynamic(List<ImportEmployees> obj)
        {

            string _ImportDependent = "[sHrm].[pImportEmployees_Update_Dynamicly]";
            try
            {
  
                // Text fields are passed as they are, so a null one goes to the procedure as a
                // database null; only the numeric fields use .ToString().
                foreach (var c in obj)
                {
                    // Dates go to the procedure as the raw strings from the row, without the
                    // reformatting the other methods apply. Parameters are bound by name, so their
                    // spelling must match the procedure's declaration exactly.
                    await clConnObj.ExecuteDMLSQLAsync(_ImportDependent, CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, c.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, c.CreatedUserId.ToString()),
                                            clConnObj.GetSqlParam("@rEmpCode", SqlDbType.NVarChar, c.EmpCode),
                                            clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, c.FirstName),
                                            clConnObj.GetSqlParam("@rMiddleName", SqlDbType.NVarChar, c.MiddleName),
                                            clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, c.LastName),
                                            clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.NVarChar, c.DateOfBirth),
                                            clConnObj.GetSqlParam("@rDateOfJoining", SqlDbType.NVarChar, c.DateOfJoining),
                                            clConnObj.GetSqlParam("@rGender", SqlDbType.NVarChar, c.Gender),
                                            clConnObj.GetSqlParam("@rEmpTypeGroup", SqlDbType.NVarChar, c.EmpTypeGroup),
                                            clConnObj.GetSqlParam("@rEmpType", SqlDbType.NVarChar, c.EmpType),
                                            clConnObj.GetSqlParam("@rEmpSubType", SqlDbType.NVarChar, c.EmpSubType),
                                            clConnObj.GetSqlParam("@rLocation", SqlDbType.NVarChar, c.Location),
                                            clConnObj.GetSqlParam("@rCompany", SqlDbType.NVarChar, c.Company),
                                            clConnObj.GetSqlParam("@rDepartment", SqlDbType.NVarChar, c.Department),
                                            clConnObj.GetSqlParam("@rGrade", SqlDbType.NVarChar, c.Grade),
                                            clConnObj.GetSqlParam("@rDesignation", SqlDbType.NVarChar, c.Designation),
                                            clConnObj.GetSqlParam("@rTargetGroup", SqlDbType.NVarChar, c.TargetGroup),
                                            clConnObj.GetSqlParam("@rProcessType", SqlDbType.NVarChar, c.ProcessType),
                                            clConnObj.GetSqlParam("@rEmpGroup", SqlDbType.NVarChar, c.EmpGroup),
                                            clConnObj.GetSqlParam("@rEmpGroupCode", SqlDbType.NVarChar, c.EmpGroupCode),
                                            clConnObj.GetSqlParam("@rBloodGroup", SqlDbType.NVarChar, c.BloodGroup),
                                            clConnObj.GetSqlParam("@rAddress1", SqlDbType.NVarChar, c.Address1),
                                            clConnObj.GetSqlParam("@rAddress2", SqlDbType.NVarChar, c.Address2),
                                            clConnObj.GetSqlParam("@rAddress3", SqlDbType.NVarChar, c.Address3),
                                            clConnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, c.City),
                                            clConnObj.GetSqlParam("@rState", SqlDbType.NVarChar, c.State),
                                            clConnObj.GetSqlParam("@rCountry", SqlDbType.NVarChar, c.Country),
                                            clConnObj.GetSqlParam("@rMobile", SqlDbType.NVarChar, c.MobileNo),
                                            clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, c.Email),
                                            clConnObj.GetSqlParam("@rCompanyPhone", SqlDbType.NVarChar, c.CompanyPhone),
                                            clConnObj.GetSqlParam("@rExtension", SqlDbType.NVarChar, c.Extension),
                                            clConnObj.GetSqlParam("@rStatus", SqlDbType.NVarChar, c.Status),
                                            clConnObj.GetSqlParam("@rDateOfLeaving", SqlDbType.NVarChar, c.DateOfLeaving),
                                            clConnObj.GetSqlParam("@rReason", SqlDbType.NVarChar, c.Reason),
                                            clConnObj.GetSqlParam("@rContractor", SqlDbType.NVarChar, c.Contractor),
                                            clConnObj.GetSqlParam("@rContractValidUpto", SqlDbType.NVarChar, c.ContractValidUpto),
                                            clConnObj.GetSqlParam("@rImprotReferenceId", SqlDbType.BigInt, c.ImportReferenceId.ToString()),
                                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, c.LocationId.ToString()),

                                            clConnObj.GetSqlParam("@rColorVision", SqlDbType.NVarChar, c.Colorvision),
                                            clConnObj.GetSqlParam("@rFirstAidTraining", SqlDbType.NVarChar, c.FirstAidTraning),
                                            clConnObj.GetSqlParam("@rFirstAidTrainingDate", SqlDbType.NVarChar, c.FirstAidDate),
                                            clConnObj.GetSqlParam("@rDisablity", SqlDbType.NVarChar, c.Disablity),
                                            clConnObj.GetSqlParam("@rDisabilityRemark", SqlDbType.NVarChar, c.DisabilityRemark),
                                            clConnObj.GetSqlParam("@rDisabilityCeritified", SqlDbType.NVarChar, c.DisabilityCeritified),
                                            clConnObj.GetSqlParam("@rDisabilityCertifiedRemark", SqlDbType.NVarChar, c.DisabilityCertifiedRemark),
                                            clConnObj.GetSqlParam("@rWorkinginShift", SqlDbType.NVarChar, c.WorkinginShift),
                                            clConnObj.GetSqlParam("@rMaritalStatusId", SqlDbType.Int, c.MaritalStatusId.ToString()),
                                            clConnObj.GetSqlParam("@rReportingMangerEmployeeId", SqlDbType.BigInt, c.ReportingManagerId.ToString()),
                                            clConnObj.GetSqlParam("@rUID", SqlDbType.Int, c.UID),
                                            clConnObj.GetSqlParam("@rLegalEntity", SqlDbType.NVarChar, c.LegalEntity),
                                            clConnObj.GetSqlParam("@rNationality", SqlDbType.NVarChar, c.Nationality),
                                            clConnObj.GetSqlParam("@rEmployeePrefix", SqlDbType.NVarChar, c.EmployeePrefix));


                }

            }
            catch (Exception ex)
            {
                // Not rethrown, so the returned task completes successfully even when a row failed
                // and later rows were never sent.
                Log.Error(ex, ex.Message);
            }
        }

        public async Task ImportEmployeesAdd(List<ImportEmployees> obj)
        {
            string _ImportDependent = "[sHrm].[pAutoBulkImportEmployees_New]";
            try
            {

                // Convert your list to XML format
                string employeeXmlData = BuildEmployeeDataXML(obj);

                // Call the stored procedure with XML data
                var result = await clConnObj.getLongDataSetAsync(_ImportDependent, CommandType.StoredProcedure, 3000,
                    new SqlParameter[] {
                clConnObj.GetSqlParam("@rEmployeeXmlData", SqlDbType.Xml, employeeXmlData),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    });

                // Check result
                if (result != null && result.Tables != null && result.Tables.Count > 0 &&
                    result.Tables[0] != null && result.Tables[0].Rows.Count > 0)
                {
                    // For example, statusCode 1 returns normally, while 0 or -2 throws. A DBNull
                    // statusCode makes Convert.ToInt32 throw InvalidCastException, which also ends
                    // in the catch below.
                    if (Convert.ToInt32(result.Tables[0].Rows[0]["statusCode"]) <= 0)
                    {
                        // The procedure's statusMsg becomes the exception message, so the caller
                        // sees the text the procedure reported.
                        throw new Exception(Convert.ToString(result.Tables[0].Rows[0]["statusMsg"]));
                    }
                }
                else
                {
                    // A null result, no tables or an empty first table is treated as a failure
                    // too, with a fixed message.
                    throw new Exception("Some error occurred while importing employees.");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging, so every failure above, including both exceptions thrown
                // here, reaches the caller.
                throw;
            }
        }

        /// <summary>
        /// Produces &lt;Employees&gt; with one &lt;Employee&gt; per row and writes every child
        /// element for every row in a fixed order, so empty values still get their element. An
        /// empty list gives &lt;Employees&gt;&lt;/Employees&gt;. All escaping happens inside
        /// AppendXmlElement.
        /// </summary>
        private string BuildEmployeeDataXML(List<ImportEmployees> employees)
        {
            try
            {
                System.Text.StringBuilder xmlBuilder = new System.Text.StringBuilder();
                xmlBuilder.Append("<Employees>");

                foreach (var emp in employees)
                {
                    xmlBuilder.Append("<Employee>");
                
                    // Required fields
                    AppendXmlElement(xmlBuilder, "OrgId", emp.OrgId);
                    AppendXmlElement(xmlBuilder, "CreatedUserId", emp.CreatedUserId);
                    AppendXmlElement(xmlBuilder, "EmpCode", emp.EmpCode);
                    AppendXmlElement(xmlBuilder, "FirstName", emp.FirstName);
                    AppendXmlElement(xmlBuilder, "MiddleName", emp.MiddleName);
                    AppendXmlElement(xmlBuilder, "LastName", emp.LastName);
                    // Dates pass through FormatDate, so birth, joining, leaving and contract dates
                    // end up either as yyyy-MM-dd or as empty elements.
                    AppendXmlElement(xmlBuilder, "DateOfBirth", FormatDate(emp.DateOfBirth));
                    AppendXmlElement(xmlBuilder, "Gender", emp.Gender);
                    AppendXmlElement(xmlBuilder, "BloodGroup", emp.BloodGroup);
                    AppendXmlElement(xmlBuilder, "MaritalStatusId", emp.MaritalStatusId);
                    AppendXmlElement(xmlBuilder, "Nationality", emp.Nationality);
                    AppendXmlElement(xmlBuilder, "EmployeePrefix", emp.EmployeePrefix);
                    AppendXmlElement(xmlBuilder, "UID", emp.UID);

                    // Dates
                    AppendXmlElement(xmlBuilder, "DateOfJoining", FormatDate(emp.DateOfJoining));
                    AppendXmlElement(xmlBuilder, "DateOfLeaving", FormatDate(emp.DateOfLeaving));

                    // Employee Classification
                    AppendXmlElement(xmlBuilder, "EmpTypeGroup", emp.EmpTypeGroup);
                    AppendXmlElement(xmlBuilder, "EmpType", emp.EmpType);
                    AppendXmlElement(xmlBuilder, "EmpSubType", emp.EmpSubType);
                    AppendXmlElement(xmlBuilder, "Status", emp.Status);
                    // The row's Reason is written under the element name ReasonOfLeaving.
                    AppendXmlElement(xmlBuilder, "ReasonOfLeaving", emp.Reason);

                    // Organization Structure
                    AppendXmlElement(xmlBuilder, "LocationId", emp.LocationId);
                    AppendXmlElement(xmlBuilder, "WorkLocationId", emp.WorkLocationId);
                    AppendXmlElement(xmlBuilder, "Location", emp.Location);
                    AppendXmlElement(xmlBuilder, "Company", emp.Company);
                    AppendXmlElement(xmlBuilder, "Department", emp.Department);
                    AppendXmlElement(xmlBuilder, "Grade", emp.Grade);
                    AppendXmlElement(xmlBuilder, "Designation", emp.Designation);
                    AppendXmlElement(xmlBuilder, "ReportingManagerId", emp.ReportingManagerId);
                    AppendXmlElement(xmlBuilder, "TargetGroup", emp.TargetGroup);
                    AppendXmlElement(xmlBuilder, "ProcessType", emp.ProcessType);
                    AppendXmlElement(xmlBuilder, "EmpGroup", emp.EmpGroup);
                    AppendXmlElement(xmlBuilder, "EmpGroupCode", emp.EmpGroupCode);
                    AppendXmlElement(xmlBuilder, "LegalEntity", emp.LegalEntity);

                    // Contact Info
                    AppendXmlElement(xmlBuilder, "Address1", emp.Address1);
                    AppendXmlElement(xmlBuilder, "Address2", emp.Address2);
                    AppendXmlElement(xmlBuilder, "Address3", emp.Address3);
                    AppendXmlElement(xmlBuilder, "City", emp.City);
                    AppendXmlElement(xmlBuilder, "State", emp.State);
                    AppendXmlElement(xmlBuilder, "Country", emp.Country);
                    AppendXmlElement(xmlBuilder, "MobileNo", emp.MobileNo);
                    AppendXmlElement(xmlBuilder, "Email", emp.Email);
                    AppendXmlElement(xmlBuilder, "CompanyPhone", emp.CompanyPhone);
                    AppendXmlElement(xmlBuilder, "Extension", emp.Extension);

                    // Contract Info
                    AppendXmlElement(xmlBuilder, "Contractor", emp.Contractor);
                    AppendXmlElement(xmlBuilder, "ContractValidUpto", FormatDate(emp.ContractValidUpto));

                    // System Fields
                    AppendXmlElement(xmlBuilder, "ImportReferenceId", emp.ImportReferenceId);
                    AppendXmlElement(xmlBuilder, "IdentificationMark1", emp.IdentificationMark1);
                    AppendXmlElement(xmlBuilder, "ColorVisionId", emp.ColorVisionId);

                    xmlBuilder.Append("</Employee>");
                }

                xmlBuilder.Append("</Employees>");
                return xmlBuilder.ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown, so ImportEmployeesAdd's own catch logs the same exception a second
                // time before passing it on.
                throw;
            }
        }
        /// <summary>
        /// Writes &lt;name&gt;value&lt;/name&gt;, or an empty &lt;name&gt;&lt;/name&gt; when the
        /// value is null or its ToString is empty. SecurityElement.Escape replaces &lt;, &gt;,
        /// &amp;, " and ' with entities; for example, A&amp;B becomes A&amp;amp;B. Numbers arrive
        /// boxed, so 0 is written as 0 rather than as an empty element. The element name is
        /// inserted unescaped, exactly as given.
        /// </summary>
        private void AppendXmlElement(StringBuilder sb, string elementName, object value)
        {
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                string cleanValue = System.Security.SecurityElement.Escape(value.ToString());
                sb.Append($"<{elementName}>{cleanValue}</{elementName}>");
            }
            else
            {
                sb.Append($"<{elementName}></{elementName}>");
            }
        }
        /// <summary>
        /// Returns the date as yyyy-MM-dd text or as an empty string. Null or empty input returns
        /// an empty string straight away.
        /// </summary>
        private string FormatDate(object dateValue)
        {
            if (dateValue == null || string.IsNullOrEmpty(dateValue.ToString()))
                return string.Empty;
         
            try
            {
                // Convert.ToDateTime parses text with the current culture, so whether 03/04/2020
                // means 3 April or 4 March depends on the thread culture.
                DateTime date = Convert.ToDateTime(dateValue);
                // Here '-' is a literal character, so this separator never varies with culture,
                // unlike the '/' pattern in ConvertDateToDateString.
                return date.ToString("yyyy-MM-dd");
            }
            catch
            {
                // Any parse failure is swallowed without a log entry and becomes an empty string,
                // which AppendXmlElement then writes as an empty element.
                return string.Empty;
            }
        }

        /// <summary>
        /// Makes one procedure call per row in list order, like ImportEmployeesAddForDynamic, but
        /// converts dates first. Because it returns void, the caller cannot await it and regains
        /// control at the first await while the loop continues afterwards. Exceptions never reach
        /// the caller.
        /// </summary>
        public async void ImportEmployeesAddElvibex(List<ImportEmployees> obj)
        {
            string _ImportDependent = "sHrm.pImportEmployees_Elvibex";
            try
            {
                foreach (var c in obj)
                {

                    // Null EmpCode or FirstName throws on ToString and ends the loop through the
                    // catch. Birth and joining dates use Convert.ToDateTime with the current
                    // culture and are sent as yyyy-MM-dd: null becomes 0001-01-01, and empty or
                    // unparseable text throws. For the leaving and contract dates, only an exact
                    // empty string is sent as null.
                    await clConnObj.ExecuteDMLSQLAsync(_ImportDependent, CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, c.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, c.CreatedUserId.ToString()),
                                            clConnObj.GetSqlParam("@rEmpCode", SqlDbType.NVarChar, c.EmpCode.ToString()),
                                            clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, c.FirstName.ToString()),
                                            clConnObj.GetSqlParam("@rMiddleName", SqlDbType.NVarChar, c.MiddleName),
                                            clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, c.LastName),
                                            clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.DateTime, Convert.ToDateTime(c.DateOfBirth).ToString("yyyy-MM-dd")),
                                            clConnObj.GetSqlParam("@rDateOfJoining", SqlDbType.DateTime, Convert.ToDateTime(c.DateOfJoining).ToString("yyyy-MM-dd")),
                                            clConnObj.GetSqlParam("@rGender", SqlDbType.NVarChar, c.Gender),
                                            clConnObj.GetSqlParam("@rEmpTypeGroup", SqlDbType.NVarChar, c.EmpTypeGroup),
                                            clConnObj.GetSqlParam("@rEmpType", SqlDbType.NVarChar, c.EmpType),
                                            clConnObj.GetSqlParam("@rEmpSubType", SqlDbType.NVarChar, c.EmpSubType),
                                            clConnObj.GetSqlParam("@rLocation", SqlDbType.NVarChar, c.Location),
                                            clConnObj.GetSqlParam("@rCompany", SqlDbType.NVarChar, c.Company),
                                            clConnObj.GetSqlParam("@rDepartment", SqlDbType.NVarChar, c.Department),
                                            clConnObj.GetSqlParam("@rGrade", SqlDbType.NVarChar, c.Grade),
                                            clConnObj.GetSqlParam("@rDesignation", SqlDbType.NVarChar, c.Designation),
                                            clConnObj.GetSqlParam("@rTargetGroup", SqlDbType.NVarChar, c.TargetGroup),
                                            clConnObj.GetSqlParam("@rProcessType", SqlDbType.NVarChar, c.ProcessType),
                                            clConnObj.GetSqlParam("@rEmpGroup", SqlDbType.NVarChar, c.EmpGroup),
                                            clConnObj.GetSqlParam("@rEmpGroupCode", SqlDbType.NVarChar, c.EmpGroupCode),
                                            clConnObj.GetSqlParam("@rBloodGroup", SqlDbType.NVarChar, c.BloodGroup),
                                            clConnObj.GetSqlParam("@rAddress1", SqlDbType.NVarChar, c.Address1),
                                            clConnObj.GetSqlParam("@rAddress2", SqlDbType.NVarChar, c.Address2),
                                            clConnObj.GetSqlParam("@rAddress3", SqlDbType.NVarChar, c.Address3),
                                            clConnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, c.City),
                                            clConnObj.GetSqlParam("@rState", SqlDbType.NVarChar, c.State),
                                            clConnObj.GetSqlParam("@rCountry", SqlDbType.NVarChar, c.Country),
                                            clConnObj.GetSqlParam("@rMobile", SqlDbType.NVarChar, c.MobileNo),
                                            clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, c.Email),
                                            clConnObj.GetSqlParam("@rCompanyPhone", SqlDbType.NVarChar, c.CompanyPhone),
                                            clConnObj.GetSqlParam("@rExtension", SqlDbType.NVarChar, c.Extension),
                                            clConnObj.GetSqlParam("@rStatus", SqlDbType.NVarChar, c.Status),
                                            clConnObj.GetSqlParam("@rDateOfLeaving", SqlDbType.NVarChar, c.DateOfLeaving != "" ? Convert.ToDateTime(c.DateOfLeaving).ToString("yyyy-MM-dd") : null),
                                            clConnObj.GetSqlParam("@rReason", SqlDbType.NVarChar, c.Reason),
                                            clConnObj.GetSqlParam("@rContractor", SqlDbType.NVarChar, c.Contractor),
                                            clConnObj.GetSqlParam("@rContractValidUpto", SqlDbType.NVarChar, c.ContractValidUpto != "" ? Convert.ToDateTime(c.ContractValidUpto).ToString("yyyy-MM-dd") : null),
                                            clConnObj.GetSqlParam("@rImprotReferenceId", SqlDbType.BigInt, c.ImportReferenceId.ToString()),
                                             clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, c.LocationId.ToString()),
                                             clConnObj.GetSqlParam("@rMaritalStatusId", SqlDbType.Int, c.MaritalStatusId.ToString()),
                                            clConnObj.GetSqlParam("@rReportingMangerEmployeeId", SqlDbType.BigInt, c.ReportingManagerId.ToString()),
                                            clConnObj.GetSqlParam("@rIdentityFicationMark1", SqlDbType.NVarChar, c.IdentificationMark1),
                                             clConnObj.GetSqlParam("@rColorVisionId", SqlDbType.Int, c.ColorVisionId.ToString()),
                                               clConnObj.GetSqlParam("@rWorkLocationId", SqlDbType.Int, c.WorkLocationId.ToString()),
                                                clConnObj.GetSqlParam("@rLegalEntity", SqlDbType.NVarChar, c.LegalEntity)
                                               
                                            );
                   
                }

            }
            catch (Exception ex)
            {
                // Logged only; since the method returns void, nothing signals the failure to the
                // caller.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Forwards XML the caller has already built, as NVarChar, together with the user, org and
        /// location ids, in a single call. Unlike ImportEmployeesAdd, it reads no session values.
        /// </summary>
        public async Task ImportPreJoinee(string strXML, long UserId, int OrgId, int LocationId)
        {
            string _ImportDependent = "[sHrm].[pImportPreJoinee]";
            try
            {
                await clConnObj.ExecuteDMLSQLAsync(_ImportDependent, CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, strXML),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()));
            }
            catch (Exception ex)
            {
                // Not rethrown, so the returned task completes normally even when the import
                // failed.
                Log.Error(ex, ex.Message);
            }
        }
    }
}
