/*
 * Reads and writes OCR examination data through stored procedures, and turns OCR results into
 * export DataSets with one row per employee. There are two export paths. GetMappingParameterData
 * and GetBulkMappingParameterData call an HTTP endpoint configured under OCRReader and pivot its
 * medical results by test import code. GetOCRDataForExportAndValidate pivots JSON stored in the
 * database by normalized test name, then renames columns to standard names through
 * FindStandardNameAndPrepareFinalDataSet. Each database call gets a new clConn from clConnObj, and
 * many calls take the organization and user from SecuritySession. ExportStaticParameterWithRange
 * and the two Excel validation methods rethrow after logging; every other handler logs and returns
 * a fallback value.
 */
namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Web;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using LordeFen.Core;
    using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
    using LordeFen.Core.Business.OcrBE;
    using LordeFen.Core.Business.RevenueCycleManagementBE;
    using TestParameter = LordeFen.Core.Business.RevenueCycleManagementBE.TestParameter;
    using LordeFen.Core.Common;
    using LordeFen.SessionHelper;
    using Serilog;


    /// <summary>
    /// An instance holds only the injected configuration. No query result is cached between calls,
    /// because the connection helper is rebuilt each time clConnObj is read.
    /// </summary>
    public class OCRReaderDB
    {
        /// <summary>
        /// Connection strings passed to every clConn that clConnObj creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString = null;


        private readonly IOptions<AppSettings> _appSettings = null;
        /// <summary>
        /// Supplies the OCRReader:GetFile and OCRReader:GetMultipleFile endpoint addresses read by
        /// the two HTTP export methods.
        /// </summary>
        private readonly IConfiguration _configuration = null;

        /// <summary>
        /// Stored procedure names passed to clConn. Some are shared by more than one method, as
        /// noted where they are called.
        /// </summary>
        private const string _AddOCRData = "[sOCR].[pAddOCRData]";
        private const string _UpdateOCRData = "[sOCR].[pUpdateOCRData]";
        private const string _GetOCRDocumentFromRequestId = "[sOCR].[pGetOCRDocumentFromRequestId]";
        private const string _GetOCRDocument = "[sOCR].[pGetOCRDocument]";
        private const string _GetAllOCRDocuments = "[sOCR].[pGetAllOCRDocuments]";

        /// <summary>
        /// Called by both GetMappingForOCR (raw DataSet, request id only) and GetOCRExportData
        /// (typed OCRExport rows, with the session organization added).
        /// </summary>
        private const string _GetMappingForOCR = "[sOCR].[pGetMappingForOCR]";

        /// <summary>
        /// Shared by CheckStandardValueType and TestParameterMasterList, which pass identical
        /// arguments to it.
        /// </summary>
        private const string _GetTestParameterMaster = "[sOrderEntry].[pTestParameterGet]";
        private const string _GetOCRTestParameterDetail = "[sOCR].[pGetOCRTestParameterDetail]";

        private const string _DeleteOCRSimilarName = "[sOCR].[pDeleteOCRSimilarName]";
        private const string _DeleteOCRListParam = "[sOCR].[pDeleteOCRListParam]";

        private const string _UpsertOCRSimilarName = "[sOCR].[pUpsertOCRSimilarName]";
        private const string _UpsertOCRListParam = "[sOCR].[pUpsertOCRListParam]";

        private const string _FindStandardNameOfOCRTest = "[sOCR].[pFindStandardNameOfOCRTest]";

        #region Constructor

        public OCRReaderDB(IOptions<ConnectionStrings> strConnectionString, IOptions<AppSettings> appSettings, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _appSettings = appSettings;
            _configuration = configuration;
        }
        /// <summary>
        /// Builds a new clConn on every read, so two uses inside one method work on two separate
        /// instances made from the same connection strings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }
        #endregion Constructor

        /// <summary>
        /// Runs the static test parameter procedure and returns an indented JSON object that maps
        /// each parameter Code to its Importcode. Failures are logged and rethrown to the caller
        /// instead of being swallowed.
        /// </summary>
        public async Task<string> ExportStaticParameterWithRange()
        {
            string SP = "[sOrderEntry].[pStaticTestParameterDetailGet]";
            Dictionary<string, string> parameterDict = new Dictionary<string, string>();
            try
            {
                Dictionary<string, string> testParameterMapper = new Dictionary<string, string>
                {
                    { "UCode", "StaticCode" },
                    { "SampleName", "Sample" },
                    { "ValueType", "ListValue" },
                    { "Diagnosis", "DiagnosisRemark" },
                    { "Recommendation", "RecommendationRemark" }
                };
                clConnObj.customMapper<TestParameter>(testParameterMapper);
                var response = await clConnObj.ExecuteSQLAsync<TestParameter>(SP, CommandType.StoredProcedure);
                // Rows are written through the dictionary indexer, so a Code that appears twice
                // keeps the Importcode of the later row instead of throwing on the duplicate key.
                foreach (var item in response.ToList())
                {
                    parameterDict[item.Code] = item.Importcode;
                }
                // Example: rows with Code A1 / Importcode X9 and Code B2 / Importcode Y3 give
                // {"A1": "X9", "B2": "Y3"} spread over indented lines. An empty result gives {}.
                return Newtonsoft.Json.JsonConvert.SerializeObject(parameterDict, Formatting.Indented);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Fetches OCR results for one employee file from the OCRReader:GetFile endpoint and pivots
        /// them into a DataTable named with a fresh GUID. The table has the fixed columns Round,
        /// SubLocation, Code and Examination_Date, then one column per distinct test import code. A
        /// non-success status returns the DataSet with no tables. An exception is logged and also
        /// leaves the DataSet without tables, because the table is attached only after every row is
        /// built.
        /// </summary>
        public async Task<DataSet> GetMappingParameterData(ExportParameterRequest exportParameterRequest, string storeLocationName, long userId)
        {
            // The same GUID names both the DataSet and its table.
            Guid guid = Guid.NewGuid();
            DataSet dataSet = new DataSet(guid.ToString());
            try
            {
                string apiUrl = _configuration["OCRReader:GetFile"];
                UriBuilder uriBuilder = new UriBuilder(apiUrl);
                // Path.Combine with a single argument returns that argument, so the configured
                // path stays as it is.
                uriBuilder.Path = Path.Combine(uriBuilder.Path);
                // ParseQueryString on an empty string gives a collection whose ToString
                // URL-encodes each value, so file names with spaces or ampersands stay intact in
                // the query string.
                var queryParameters = HttpUtility.ParseQueryString(string.Empty);
                queryParameters["empID"] = exportParameterRequest.EmployeeID;
                queryParameters["requestID"] = exportParameterRequest.RequestID;
                queryParameters["fileName"] = exportParameterRequest.FileName;
                queryParameters["isformated"] = exportParameterRequest.IsFormated;
                uriBuilder.Query = queryParameters.ToString();
                // Construct the URL
                string url = uriBuilder.ToString();

                using (var httpClientHandler = new HttpClientHandler())
                {
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls13;
                    using (HttpClient httpClient = new HttpClient(httpClientHandler))
                    {
                        HttpResponseMessage response = await httpClient.GetAsync(url);

                        // Check if the request was successful
                        if (response.IsSuccessStatusCode)
                        {
                            // The body is expected to deserialize into ExportParameterMapping with
                            // a Data list. A null list or a null MedicalData makes the loops below
                            // throw, which the outer catch logs.
                            string serlizeData = await response.Content.ReadAsStringAsync();
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ExportParameterMapping>(serlizeData);

                            DataTable dataTable = new DataTable(guid.ToString());
                            dataTable.Columns.Add("Round", typeof(string));
                            dataTable.Columns.Add("SubLocation", typeof(string));
                            dataTable.Columns.Add("Code", typeof(string));
                            dataTable.Columns.Add("Examination_Date", typeof(string));

                            // The first pass collects every import code across all items, so each
                            // row has the same columns. A test an employee lacks stays DBNull in
                            // that row. Because Where runs lazily against the growing column list,
                            // a code repeated within one item is also added only once.
                            foreach (var item in data.Data)
                            {
                                foreach (var medicalData in item.MedicalData.Where(medicalData => !dataTable.Columns.Contains(medicalData.TestImportCode)))
                                {
                                    dataTable.Columns.Add(medicalData.TestImportCode.ToString(), typeof(string));
                                }
                            }

                            // The second pass builds one row per item. When an item lists the same
                            // import code twice, the later Result overwrites the earlier one.
                            foreach (var item in data.Data)
                            {
                                // The mapping procedure is queried with the same request id for
                                // every item, and only the first row of its first table is read.
                                // Round, SubLocation and Examination_Date are therefore identical
                                // on all rows. An empty mapping result throws here and ends in the
                                // outer catch.
                                DataSet dataSet1 = await GetMappingForOCR(exportParameterRequest.RequestID);
                                DataRow row = dataTable.NewRow();
                                row["Round"] = dataSet1.Tables[0].Rows[0]["RoundName"].ToString();
                                var maintypeid = dataSet1.Tables[0].Rows[0]["MainTypeId"].ToString();
                                // SubLocation comes from the mapping row's StoreLocation only when
                                // MainTypeId reads "1". For any other value, including an empty
                                // one, the caller's storeLocationName is used.
                                row["SubLocation"] = maintypeid == "1" ? dataSet1.Tables[0].Rows[0]["StoreLocation"].ToString() : storeLocationName;
                                row["Code"] = item.EmployeeDetail.EmployeeCode.ToString();
                                // CreatedDateTime is turned into text and parsed back with the
                                // current culture, then written as day/month/four-digit year with
                                // the time of day dropped.
                                DateTime examDate = DateTime.Parse(dataSet1.Tables[0].Rows[0]["CreatedDateTime"].ToString());
                                row["Examination_Date"] = examDate.ToString("dd/MM/yyyy");
                                foreach (var medicalData in item.MedicalData)
                                {
                                    row[medicalData.TestImportCode.ToString()] = medicalData.Result.ToString();
                                }
                                dataTable.Rows.Add(row);
                            }
                            dataSet.Tables.Add(dataTable);
                        }
                        // Reached after both successful and unsuccessful responses; only a
                        // successful one adds a table.
                        return dataSet;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataSet;
        }

        /// <summary>
        /// Same pivot as GetMappingParameterData, but for every file of a request. Only requestID
        /// is sent, to OCRReader:GetMultipleFile, and each item in the response becomes one row.
        /// Mapping values come from that request's first mapping row, so all rows share Round,
        /// SubLocation and Examination_Date. Failures are logged and return a DataSet without
        /// tables.
        /// </summary>
        public async Task<DataSet> GetBulkMappingParameterData(string requestID, string storeLocationName, long userId)
        {
            Guid guid = Guid.NewGuid();
            DataSet dataSet = new DataSet(guid.ToString());
            try
            {
                string apiUrl = _configuration["OCRReader:GetMultipleFile"];
                UriBuilder uriBuilder = new UriBuilder(apiUrl);
                uriBuilder.Path = Path.Combine(uriBuilder.Path);
                var queryParameters = HttpUtility.ParseQueryString(string.Empty);
                queryParameters["requestID"] = requestID;
                uriBuilder.Query = queryParameters.ToString();
                // Construct the URL
                string url = uriBuilder.ToString();

                using (var httpClientHandler = new HttpClientHandler())
                {
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls13;
                    using (HttpClient httpClient = new HttpClient(httpClientHandler))
                    {
                        HttpResponseMessage response = await httpClient.GetAsync(url);

                        // Check if the request was successful
                        if (response.IsSuccessStatusCode)
                        {
                            string serlizeData = await response.Content.ReadAsStringAsync();
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ExportParameterMapping>(serlizeData);

                            DataTable dataTable = new DataTable(guid.ToString());
                            dataTable.Columns.Add("Round", typeof(string));
                            dataTable.Columns.Add("SubLocation", typeof(string));
                            dataTable.Columns.Add("Code", typeof(string));
                            dataTable.Columns.Add("Examination_Date", typeof(string));

                            // Builds the union of import codes across all employees in the
                            // response, adding each column once, as in the single-file path.
                            foreach (var item in data.Data)
                            {
                                foreach (var medicalData in item.MedicalData.Where(medicalData => !dataTable.Columns.Contains(medicalData.TestImportCode)))
                                {
                                    dataTable.Columns.Add(medicalData.TestImportCode.ToString(), typeof(string));
                                }
                            }

                            foreach (var item in data.Data)
                            {
                                // Re-queried for every item with the same requestID, so each
                                // iteration reads the same first mapping row.
                                DataSet dataSet1 = await GetMappingForOCR(requestID);
                                DataRow row = dataTable.NewRow();
                                row["Round"] = dataSet1.Tables[0].Rows[0]["RoundName"].ToString();
                                var maintypeid = dataSet1.Tables[0].Rows[0]["MainTypeId"].ToString();
                                row["SubLocation"] = maintypeid == "1" ? dataSet1.Tables[0].Rows[0]["StoreLocation"].ToString() : storeLocationName;
                                row["Code"] = item.EmployeeDetail.EmployeeCode.ToString();
                                DateTime examDate = DateTime.Parse(dataSet1.Tables[0].Rows[0]["CreatedDateTime"].ToString());
                                row["Examination_Date"] = examDate.ToString("dd/MM/yyyy");
                                foreach (var medicalData in item.MedicalData)
                                {
                                    row[medicalData.TestImportCode.ToString()] = medicalData.Result.ToString();
                                }
                                dataTable.Rows.Add(row);
                            }
                            dataSet.Tables.Add(dataTable);
                        }
                        return dataSet;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataSet;
        }

        /// <summary>
        /// Builds the export from OCR JSON already stored in the database, not from the HTTP
        /// service. Each record from GetOCRExportData with non-blank JsonData becomes one row. Its
        /// test columns are named by trimmed, lower-cased TestName and renamed to standard names at
        /// the end. Any exception, including the one from a null record list, is logged, and the
        /// DataSet is returned with or without its table depending on where the failure happened.
        /// </summary>
        public async Task<DataSet> GetOCRDataForExportAndValidate(string requestID)
        {
            var dataSet = new DataSet();
            DataTable dataTable = new DataTable(Guid.NewGuid().ToString());
            try
            {
                List<OCRExport> ocrExportData = new List<OCRExport>();
                ocrExportData = await GetOCRExportData(requestID);
                dataTable.Columns.Add("Round", typeof(string));
                dataTable.Columns.Add("SubLocation", typeof(string));
                dataTable.Columns.Add("Code", typeof(string));
                dataTable.Columns.Add("Examination_Date", typeof(string));


                foreach (var item in ocrExportData)
                {
                    // Records with blank JsonData produce no row at all.
                    if (!string.IsNullOrWhiteSpace(item.JsonData))
                    {
                        List<OCRMedicalData> myDataRows = new List<OCRMedicalData>();
                        myDataRows = ParseOCRMedicalDatas(item.JsonData);
                        if (myDataRows.Count > 0)
                        {
                            // Columns are added as records are read, so earlier rows hold DBNull
                            // in test columns that first appear in later records.
                            AddUniqueOcrColumns(dataTable, myDataRows);
                        }
                        DataRow row = dataTable.NewRow();
                        row["Round"] = item.RoundName;
                        row["SubLocation"] = item.StoreLocation;
                        row["Code"] = item.EmployeeCode;
                        // The stored value is turned into text and parsed back with the current
                        // culture before being formatted as day/month/year.
                        DateTime examDate = DateTime.Parse(item.CreatedDateTime.ToString());
                        row["Examination_Date"] = examDate.ToString("dd/MM/yyyy");
                        foreach (var medicalData in myDataRows)
                        {
                            if (string.IsNullOrWhiteSpace(medicalData.TestName))
                                continue;
                            // Uses the same trim-and-lower-case key as AddUniqueOcrColumns, so "
                            // HB " and "hb" both land in column "hb". A name repeated within one
                            // record keeps its last Result.
                            row[medicalData.TestName.Trim().ToLower()] = medicalData.Result.ToString();
                        }
                        dataTable.Rows.Add(row);
                    }
                }
                dataSet.Tables.Add(dataTable);
                // The renaming works on the table in place, and the returned reference is the same
                // DataSet.
                dataSet = await FindStandardNameAndPrepareFinalDataSet(dataSet);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataSet;
        }

        /// <summary>
        /// Flattens a JSON object whose properties hold arrays of test results into one list, in
        /// property order. Properties whose value is not an array contribute nothing, null array
        /// entries are dropped, and JSON that is not an object makes JObject.Parse throw. Example:
        /// {"A":[r1,r2],"B":"note","C":[null,r3]} yields r1, r2, r3.
        /// </summary>
        public List<OCRMedicalData> ParseOCRMedicalDatas(string json)
        {
            return JObject.Parse(json)
                .Properties()
                .SelectMany(p => p.Value as JArray ?? new JArray())
                .Select(j => j.ToObject<OCRMedicalData>())
                .Where(t => t != null)  // Filter out null values
                .ToList();
        }

        /// <summary>
        /// Adds one string column per distinct non-blank TestName, keyed by trimmed lower-case
        /// text. Existing columns are left alone, so calling it once per record grows the table to
        /// the union of every name seen.
        /// </summary>
        public void AddUniqueOcrColumns(DataTable dt, List<OCRMedicalData> ocrMedicalDatas)
        {
            foreach (var medicalData in ocrMedicalDatas)
            {
                if (!string.IsNullOrWhiteSpace(medicalData.TestName))
                {
                    string trimmed = medicalData.TestName.Trim().ToLower();

                    if (!dt.Columns.Contains(trimmed))
                    {
                        dt.Columns.Add(trimmed, typeof(string));
                    }
                }
            }
        }

        /// <summary>
        /// Renames the test columns of the first table to the standard names returned by
        /// FindStandardNameOfOCRTest; the four fixed columns are left out of the lookup. The table
        /// changes in place, and the same DataSet reference is returned on every path: null input,
        /// no tables, no rows, no conversions, or a logged exception.
        /// </summary>
        public async Task<DataSet> FindStandardNameAndPrepareFinalDataSet(DataSet preparedDataset)
        {
            try
            {
                if (preparedDataset == null || preparedDataset.Tables.Count == 0 || preparedDataset.Tables[0].Rows.Count == 0)
                    return preparedDataset;

                var preparadDataTable = preparedDataset.Tables[0];

                var exclude = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    "Round", "SubLocation", "Code", "Examination_Date"
                };

                // Example: columns Round, SubLocation, Code, Examination_Date, hb and wbc give the
                // list hb, wbc and the argument "hb,wbc".
                var testNameList = preparadDataTable.Columns
                    .Cast<DataColumn>()
                    .Where(c => !exclude.Contains(c.ColumnName))
                    .Where(c => !string.IsNullOrWhiteSpace(c.ColumnName))
                    .Select(c => c.ColumnName)
                    .ToList();

                string commaSeparated = string.Join(",", testNameList);

                List<OCRTestNameConversion> ocrTestNameConversion = new List<OCRTestNameConversion>();

                ocrTestNameConversion = await FindStandardNameOfOCRTest(commaSeparated);

                // An empty conversion list leaves every column name as it is.
                if (ocrTestNameConversion.Count > 0)
                {
                    // Keys are trimmed lower-case TestName values. ToDictionary throws when two
                    // rows share a key, which lands in the catch before any column is renamed.
                    var rename = ocrTestNameConversion
                    .Where(x => !string.IsNullOrWhiteSpace(x.TestName))
                    .ToDictionary(x => x.TestName.Trim().ToLowerInvariant(),
                                  x => (x.StandardName ?? string.Empty).Trim(),
                                  StringComparer.OrdinalIgnoreCase);

                    // Tracks every current column name, the fixed ones included, so a rename never
                    // reuses an existing name, which DataTable would reject.
                    var used = new HashSet<string>(
                        preparadDataTable.Columns.Cast<DataColumn>()
                            .Select(c => (c.ColumnName ?? string.Empty).Trim().ToLowerInvariant()),
                        StringComparer.OrdinalIgnoreCase);

                    // Columns are visited by index; changing ColumnName does not reorder the
                    // collection, so the loop visits each column once.
                    for (int i = 0; i < preparadDataTable.Columns.Count; i++)
                    {
                        var col = preparadDataTable.Columns[i];
                        var originalRaw = (col.ColumnName ?? string.Empty).Trim();
                        if (string.IsNullOrWhiteSpace(originalRaw)) continue;

                        var originalKey = originalRaw.ToLowerInvariant();

                        // Columns with no conversion, or with a blank StandardName, keep their
                        // name.
                        if (rename.TryGetValue(originalKey, out var desiredRaw) &&
                            !string.IsNullOrWhiteSpace(desiredRaw))
                        {
                            var desired = desiredRaw.Trim();
                            var desiredKey = desired.ToLowerInvariant();

                            // The comparison uses lower-case keys, so a standard name that differs
                            // only in letter case leaves the column untouched.
                            if (desiredKey != originalKey)
                            {
                                // Example: hb and haemoglobin both map to Hemoglobin. hb is
                                // renamed Hemoglobin first. haemoglobin then finds that key taken,
                                // tries Hemoglobin_1, which is free, and takes it. If Hemoglobin_1
                                // were also taken, Hemoglobin_2 would come next.
                                if (used.Contains(desiredKey))
                                {
                                    string candidate = desired;
                                    int suffix = 1;
                                    while (used.Contains(candidate.Trim().ToLowerInvariant()))
                                    {
                                        candidate = $"{desired}_{suffix}";
                                        suffix++;
                                    }
                                    col.ColumnName = candidate;
                                    // Freeing the old key lets a later column take that name.
                                    used.Remove(originalKey);
                                    used.Add(candidate.Trim().ToLowerInvariant());
                                }
                                else
                                {
                                    col.ColumnName = desired;
                                    used.Remove(originalKey);
                                    used.Add(desiredKey);
                                }
                            }
                        }
                    }
                }
                else
                {
                    return preparedDataset;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return preparedDataset;
        }

        /// <summary>
        /// Sends the Excel examination table to [sExamination].[pValidateExaminationDataTable] as a
        /// table-valued parameter of type [sExamination].[ExaminationAllParameterList], and returns
        /// the procedure's result sets. Examination, organization, entry type, doctor flag and
        /// setup group are sent alongside it. The DataTable's columns must line up with that table
        /// type. Errors are logged and rethrown.
        /// </summary>
        public async Task<DataSet> ValidateOCRExcelData(DataTable rExaminationDt, int examinationId, int rOrgId, string entryType, int SetupGroupId, bool IsMandatoryDoctor)
        {
            DataSet dataSet = new DataSet();
            try
            {
                var SP = "[sExamination].[pValidateExaminationDataTable]";
                // IsMandatoryDoctor is sent as the text True or False on a Bit parameter.
                dataSet = await clConnObj.getLongDataSetAsync(SP, CommandType.StoredProcedure, 3000,
                    clConnObj.GetSqlParamDt("@rExaminationDt", rExaminationDt, "[sExamination].[ExaminationAllParameterList]"),
                    clConnObj.GetSqlParam("@examinationId", SqlDbType.Int, examinationId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, rOrgId),
                clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, entryType),
                clConnObj.GetSqlParam("@rIsMandatoryDoctor", SqlDbType.Bit, IsMandatoryDoctor.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dataSet;
        }

        /// <summary>
        /// Works like ValidateOCRExcelData, with two differences: the procedure is
        /// [sExamination].[pValidateContractorExaminationDataTable] and the table type is
        /// [sExamination].[ContractorExaminationAllParameterList]. Errors are likewise logged and
        /// rethrown.
        /// </summary>
        public async Task<DataSet> ValidateContractorExcelData(DataTable rExaminationDt, int examinationId, int rOrgId, string entryType, int SetupGroupId, bool IsMandatoryDoctor)
        {
            DataSet dataSet = new DataSet();
            try
            {
                var SP = "[sExamination].[pValidateContractorExaminationDataTable]";
                dataSet = await clConnObj.getLongDataSetAsync(SP, CommandType.StoredProcedure, 3000,
                    clConnObj.GetSqlParamDt("@rExaminationDt", rExaminationDt, "[sExamination].[ContractorExaminationAllParameterList]"),
                    clConnObj.GetSqlParam("@examinationId", SqlDbType.Int, examinationId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, rOrgId),
                clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, entryType),
                clConnObj.GetSqlParam("@rIsMandatoryDoctor", SqlDbType.Bit, IsMandatoryDoctor.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dataSet;
        }

        // Helper method to add a leading zero if the string has less than 9 characters
        public static string AddLeadingZeroIfLessThanNineCharacters(string input)
        {
            // Pads on the left with '0' to exactly nine characters, so "12345" becomes
            // "000012345". Inputs of nine or more characters come back unchanged, and a null input
            // throws.
            if (input.Length < 9)
            {
                // Adding a leading zero
                return input.PadLeft(9, '0');
            }

            // No modification needed
            return input;
        }

        /// <summary>
        /// Runs the test parameter master procedure with Id 0, an empty code and title, and the
        /// session organization, then returns its raw DataSet. On failure it logs and returns an
        /// empty DataSet.
        /// </summary>
        public async Task<DataSet> CheckStandardValueType()
        {
            DataSet dataSet = new DataSet();
            try
            {
                dataSet = await clConnObj.getDataSetAsync(_GetTestParameterMaster, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataSet;
        }

        /// <summary>
        /// Turns the flat rows of the test parameter detail procedure into one view per test
        /// parameter, each with its distinct similar names and list parameters. paramId is passed
        /// straight through and defaults to 0. A failure is logged and returns the views built up
        /// to that point.
        /// </summary>
        public async Task<List<ViewOCRTestParameter>> ListOCRTestParameterDetail(int paramId = 0)
        {
            var viewOCRTestParameters = new List<ViewOCRTestParameter>();

            List<OCRTestParameter> oCRTestParameters;

            try
            {
                var executed = await clConnObj.ExecuteSQLAsync<OCRTestParameter>(
                    _GetOCRTestParameterDetail,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParamId", SqlDbType.Int, paramId),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId)
                );

                // A null result from ExecuteSQLAsync becomes an empty list, so the method returns
                // no views instead of failing.
                oCRTestParameters = executed?.ToList() ?? new List<OCRTestParameter>();

                if (oCRTestParameters.Count > 0)
                {
                    // Example: rows (param 1 HB, similar 5, list 0), (1 HB, 5, 7) and (1 HB, 6, 7)
                    // give one view for HB with similar names 5 and 6 and a single list parameter
                    // 7.
                    var groupedTestParameters = oCRTestParameters
                        .GroupBy(x => new { x.TestParamId, x.TestParamName })
                        .Select(g => g.Key)
                        .ToList();

                    foreach (var grouped in groupedTestParameters)
                    {
                        var view = new ViewOCRTestParameter
                        {
                            TestParamId = grouped.TestParamId,
                            TestParamName = grouped.TestParamName,
                            SimilarValue = new List<ViewSimilarValue>(),
                            ListParam = new List<ViewListParams>()
                        };

                        // Rows with SimilarTestId 0 or less carry no similar name. Grouping on the
                        // three similar fields and taking the first row removes the repeats that
                        // list-parameter rows introduce.
                        foreach (var sv in oCRTestParameters
                                     .Where(x => x.TestParamId == grouped.TestParamId && x.SimilarTestId > 0)
                                     .GroupBy(x => new { x.SimilarTestId, x.SimilarTestParamId, x.SimilarTestName })
                                     .Select(g => g.First())
                                     .ToList())
                        {
                            view.SimilarValue.Add(new ViewSimilarValue
                            {
                                SimilarTestId = sv.SimilarTestId,
                                SimilarTestParamId = sv.SimilarTestParamId,
                                SimilarTestName = sv.SimilarTestName ?? string.Empty
                            });
                        }

                        // Removes repeated list parameters the same way, keyed on id, owning
                        // parameter, standard text and similar text. Rows with ListParamId 0 or
                        // less are ignored.
                        foreach (var lp in oCRTestParameters
                                     .Where(x => x.TestParamId == grouped.TestParamId && x.ListParamId > 0)
                                     .GroupBy(x => new { x.ListParamId, x.ListParamTestParamId, x.StandardParam, x.SimilarParam })
                                     .Select(g => g.First())
                                     .ToList())
                        {
                            view.ListParam.Add(new ViewListParams
                            {
                                ListParamId = lp.ListParamId,
                                ListParamTestParamId = lp.ListParamTestParamId,
                                StandardParam = lp.StandardParam ?? string.Empty,
                                SimilarParam = lp.SimilarParam ?? string.Empty
                            });
                        }

                        viewOCRTestParameters.Add(view);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return viewOCRTestParameters;
        }

        /// <summary>
        /// Builds dropdown items from the test parameter master, with Value taken from Id and Text
        /// from Code. Rows with a DBNull Code are skipped. No result table, no Code column or a
        /// logged failure each give an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> TestParameterMasterList()
        {
            List<SelectListItem> codelist = new List<SelectListItem>();
            try
            {
                var testParameter = await clConnObj.getDataSetAsync(_GetTestParameterMaster, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId));
                if (testParameter.Tables.Count > 0)
                {
                    DataTable myTable = testParameter.Tables[0];
                    if (myTable.Columns.Contains("Code"))
                    {
                        foreach (DataRow row in myTable.Rows)
                        {
                            if (row["Code"] != DBNull.Value)
                            {
                                codelist.Add(new SelectListItem
                                {
                                    Value = row["Id"].ToString(),
                                    Text = row["Code"].ToString()
                                });
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return codelist;
        }
        /// <summary>
        /// Returns the delete procedure's scalar result as an int. A null scalar converts to 0, and
        /// a logged exception also returns 0.
        /// </summary>
        public async Task<int> DeleteOCRSimilarName(int standardNameId, short type)
        {
            int ReturnCode = 0;
            try
            {
                var response = await clConnObj.ExecuteSQLScalarAsync(_DeleteOCRSimilarName, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStandardNameId", SqlDbType.BigInt, standardNameId.ToString()), clConnObj.GetSqlParam("@rType", SqlDbType.BigInt, type.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                ReturnCode = Convert.ToInt32(response);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Same pattern as DeleteOCRSimilarName without the type argument; a logged exception
        /// returns 0.
        /// </summary>
        public async Task<int> DeleteOCRListParam(int standardNameId)
        {
            int ReturnCode = 0;
            try
            {
                var response = await clConnObj.ExecuteSQLScalarAsync(_DeleteOCRListParam, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStandardNameId", SqlDbType.BigInt, standardNameId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                ReturnCode = Convert.ToInt32(response);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        public async Task<int> UpsertOCRSimilarName(int standarndNameId, int similarId, string similarName)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_UpsertOCRSimilarName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, similarId.ToString()), clConnObj.GetSqlParam("@rStandardNameId", SqlDbType.Int, standarndNameId.ToString()),
                clConnObj.GetSqlParam("@rSimilarName", SqlDbType.NVarChar, 250, similarName),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ReturnCode = -101;
            }
            return ReturnCode;
        }

        public async Task<int> UpsertOCRListParam(int standarndNameId, int listParamId, string standardParam, string similarName)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_UpsertOCRListParam, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, listParamId.ToString()), clConnObj.GetSqlParam("@rStandardNameId", SqlDbType.Int, standarndNameId.ToString()),
                clConnObj.GetSqlParam("@rStandardParam", SqlDbType.NVarChar, 2000, standardParam),
                clConnObj.GetSqlParam("@rSimilarName", SqlDbType.NVarChar, 2000, similarName),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ReturnCode = -101;
            }
            return ReturnCode;
        }

        /// <summary>
        /// Records an OCR request. Request, main type, setup, employee, file name and config type
        /// come from the argument, while store location, organization and user come from the
        /// session. Returns the scalar result, or -101 on failure.
        /// </summary>
        public async Task<int> AddOCRData(AddOCRData addOCRData)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_AddOCRData, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rRequestId", SqlDbType.Int, addOCRData.RequestId.ToString()), clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.SmallInt, addOCRData.MainTypeId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, addOCRData.SetupId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, addOCRData.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rFilename", SqlDbType.NVarChar, addOCRData.Filename),
                clConnObj.GetSqlParam("@rConfigType", SqlDbType.SmallInt, addOCRData.ConfigType.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ReturnCode = -101;
            }
            return ReturnCode;
        }

        /// <summary>
        /// Sends the update type, request id and JSON text with no session values. Returns the
        /// scalar result, or -101 on failure.
        /// </summary>
        public async Task<int> UpdateOCRData(UpdateOCRData updateOCRData)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_UpdateOCRData, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rUpdateType", SqlDbType.SmallInt, updateOCRData.UpdateType.ToString()), clConnObj.GetSqlParam("@rRequestId", SqlDbType.Int, updateOCRData.RequestId.ToString()),
                clConnObj.GetSqlParam("@rJsonData", SqlDbType.NVarChar, updateOCRData.JsonData)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ReturnCode = -101;
            }
            return ReturnCode;
        }

        /// <summary>
        /// Here the organization comes from the search object, not the session. On failure it logs
        /// and returns an empty DataSet.
        /// </summary>
        public async Task<DataSet> GetAllOCRDocuments(SearchOCRData searchOCRData)
        {
            DataSet dataSet = new DataSet();
            try
            {
                dataSet = await clConnObj.getDataSetAsync(_GetAllOCRDocuments, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, searchOCRData.FromDate), clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, searchOCRData.ToDate), clConnObj.GetSqlParam("@rStatus", SqlDbType.SmallInt, searchOCRData.Status.ToString()), clConnObj.GetSqlParam("@rConfigType", SqlDbType.SmallInt, searchOCRData.ConfigType.ToString()), clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, searchOCRData.SetupId.ToString()), clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.SmallInt, searchOCRData.MainTypeId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, searchOCRData.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataSet;
        }
        /// <summary>
        /// empCode is sent as NVarChar of up to 100 characters. On failure it logs and returns an
        /// empty DataSet.
        /// </summary>
        public async Task<DataSet> GetOCRDocuments(string empCode, int setupId, short configType)
        {
            DataSet dataSet = new DataSet();
            try
            {
                dataSet = await clConnObj.getDataSetAsync(_GetOCRDocument, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmpCode", SqlDbType.NVarChar, 100, empCode), clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setupId.ToString()), clConnObj.GetSqlParam("@rConfigType", SqlDbType.SmallInt, configType.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataSet;
        }
        /// <summary>
        /// configType defaults to 0 and is passed through unchanged. On failure it logs and returns
        /// an empty DataSet.
        /// </summary>
        public async Task<DataSet> GetOCRDocumentFromRequestId(int requestId, short configType = 0)
        {
            DataSet dataSet = new DataSet();
            try
            {
                dataSet = await clConnObj.getDataSetAsync(_GetOCRDocumentFromRequestId, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rRequestId", SqlDbType.Int, requestId.ToString()), clConnObj.GetSqlParam("@rConfigType", SqlDbType.SmallInt, configType.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataSet;
        }

        /// <summary>
        /// Returns the raw mapping DataSet. The two HTTP pivot methods read RoundName, MainTypeId,
        /// StoreLocation and CreatedDateTime from the first row of its first table. On failure it
        /// logs and returns an empty DataSet.
        /// </summary>
        public async Task<DataSet> GetMappingForOCR(string requestId)
        {
            DataSet dataSet = new DataSet();
            try
            {
                dataSet = await clConnObj.getDataSetAsync(_GetMappingForOCR, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rRequestId", SqlDbType.NVarChar, requestId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataSet;
        }

        /// <summary>
        /// Uses the same procedure as GetMappingForOCR, adds the session organization and maps rows
        /// onto OCRExport. It returns null, not an empty list, when the call throws.
        /// </summary>
        public async Task<List<OCRExport>> GetOCRExportData(string requestId)
        {
            List<OCRExport> ocrExportData = null;
            try
            {
                ocrExportData = (await clConnObj.ExecuteSQLAsync<OCRExport>(_GetMappingForOCR, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rRequestId", SqlDbType.NVarChar, requestId), clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ocrExportData;
        }
        /// <summary>
        /// Sends the whole comma-separated name list as one NVarChar value and maps each returned
        /// row to an OCRTestNameConversion. On failure it logs and returns an empty list.
        /// </summary>
        public async Task<List<OCRTestNameConversion>> FindStandardNameOfOCRTest(string testName)
        {
            List<OCRTestNameConversion> ocrTestNameConversion = new List<OCRTestNameConversion>();
            try
            {
                ocrTestNameConversion = (await clConnObj.ExecuteSQLAsync<OCRTestNameConversion>(_FindStandardNameOfOCRTest, CommandType.StoredProcedure, clConnObj.GetSqlParam("@testNames", SqlDbType.NVarChar, testName))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ocrTestNameConversion;
        }

    }
}
